/*
 * Stores and queries several record kinds (business-card contacts, scan histories, ID cards, ID
 * activities and log entries) in one Lucene.Net index kept in a single filesystem directory.
 * Initilaize must run first, because it sets the directory that both the writer and the searcher
 * open. Every write method opens a writer, adds, replaces or deletes documents, commits and
 * disposes the writer, and then drops the cached searcher so that the next search reads the new
 * commit. Searches build a query, run it through Search with an optional sort, and copy each hit's
 * stored fields into a model object.
 */
using LanreviaLogHandler;
using PelneBex.FieldComparers;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;
namespace PelneBex
{
    /// <summary>
    /// All state lives in instance fields with no locking: one writer reference and one cached
    /// searcher. The mapping methods read documents through whatever searcher is cached when they
    /// run, so a search and its mapping must run with no write happening in between.
    /// </summary>
    public class PelneBexEngine
    {


        private string[] AllowedExtensions = new[] { ".pdf", ".xls", ".xlsx", ".doc", ".docx", ".jpg", ".tif", ".csv" };
        /// <summary>
        /// Set only by Initilaize. While it is null, CreateIndexSearcher does nothing, so every
        /// search returns an empty result or null.
        /// </summary>
        DirectoryInfo _indexDirectoryInfo;
        /// <summary>
        /// Non-null only between CreateIndexWriter and CloseWriter. Each write method opens and
        /// closes it within the same call, so no writer stays open from one public call to the
        /// next.
        /// </summary>
        IndexWriter _indexWriter;
        /// <summary>
        /// Cached across searches and cleared by CloseSearcher. The mappers call Doc on it with the
        /// document numbers from a TopDocs, and those numbers are valid only for the reader that
        /// produced them.
        /// </summary>
        private IndexSearcher _indexSearcher { get; set; }
        /// <summary>
        /// Shared by both directory opens in CreateIndexWriter, so the lock check and the writer
        /// use the same file-based lock.
        /// </summary>
        SimpleFSLockFactory _lockFactory;

        /// <summary>
        /// Creates the directory if it is missing, then opens and closes a writer. The close
        /// commits, so a committed index exists on disk before any DirectoryReader is opened over
        /// it. Any exception is written to the console and swallowed, which can leave
        /// _indexDirectoryInfo or _lockFactory unset.
        /// </summary>
        public void Initilaize(string indexDirectory = "")
        {
            try
            {
                if (!System.IO.Directory.Exists(indexDirectory))
                    System.IO.Directory.CreateDirectory(indexDirectory);

                _indexDirectoryInfo = new DirectoryInfo(indexDirectory);
                _lockFactory = new SimpleFSLockFactory();

                // Opening and then closing the writer at once writes an empty commit into a new
                // directory. An existing index is left as it is, because the writer config keeps
                // Lucene's default open mode.
                CreateIndexWriter();

                CloseWriter();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Does nothing if a writer is already open, so a write method can call it without first
        /// checking the field.
        /// </summary>
        public void CreateIndexWriter()
        {
            try
            {
                if (_indexWriter == null)
                {

                    var directory = FSDirectory.Open(_indexDirectoryInfo, _lockFactory);
                    // A lock file still present in the directory would make the IndexWriter
                    // constructor fail. Unlocking removes it first so that the writer can be
                    // created.
                    if (IndexWriter.IsLocked(directory))
                    {
                        IndexWriter.Unlock(directory);
                    }


                    // StandardAnalyzer applies only to TextField values: it splits and lowercases
                    // them, so "Smith-Jones" is indexed as "smith" and "jones". StringField and
                    // Int64Field values are indexed without analysis.
                    _indexWriter = new IndexWriter(FSDirectory.Open(_indexDirectoryInfo, _lockFactory), new IndexWriterConfig(Lucene.Net.Util.LuceneVersion.LUCENE_48, new StandardAnalyzer(Lucene.Net.Util.LuceneVersion.LUCENE_48)));
                }
            }
            catch
            {
                // Any exception is swallowed here. If the constructor threw, _indexWriter is still
                // null, and that null is what every write method checks before using the writer.
                _indexWriter?.Commit();
                _indexWriter?.Dispose();
            }
        }

        /// <summary>
        /// Opens a point-in-time reader that sees only committed changes. For that reason each
        /// write commits in CloseWriter before CloseSearcher clears the cache.
        /// </summary>
        public void CreateIndexSearcher()
        {
            if (_indexSearcher == null && _indexDirectoryInfo != null)
            {
                // This open passes no lock factory, because a reader takes no write lock.
                _indexSearcher = new IndexSearcher(DirectoryReader.Open(FSDirectory.Open(_indexDirectoryInfo.FullName)));
            }
        }

        /// <summary>
        /// Commit makes the changes durable and visible to readers opened later. Dispose releases
        /// the write lock. Setting the field to null lets the next CreateIndexWriter open a fresh
        /// writer.
        /// </summary>
        public void CloseWriter()
        {
            if (_indexWriter != null)
            {
                _indexWriter.Commit();
                _indexWriter.Dispose();
                _indexWriter = null;
            }
        }

        /// <summary>
        /// Called at the end of every write method, so searches never keep reading a reader opened
        /// before the latest commit.
        /// </summary>
        public void CloseSearcher()
        {
            if (_indexSearcher != null)
            {
                // The reader is closed and the reference cleared, so the next Search opens a new
                // reader over the latest commit.
                _indexSearcher.IndexReader.Dispose();
                _indexSearcher = null;
            }
        }

        /// <summary>
        /// Returns null only when no searcher could be opened, for example when Initilaize was
        /// never run. When sort is null, hits come back in relevance order. maxResults caps the
        /// number of ScoreDocs returned, not the total hit count.
        /// </summary>
        private TopDocs Search(Query query, Sort sort, int maxResults = 1000)
        {
            CreateIndexSearcher();
            if (_indexSearcher == null)
            {
                return null;
            }
            if (sort != null)
            {
                 return _indexSearcher?.Search(query, maxResults, sort);
            }
            return _indexSearcher?.Search(query, maxResults);
        }
        private string GetPromptedTag(string fileName)
        {
            return string.Empty;
        }

        /// <summary>
        /// Looks up documents whose field name holds exactly the given value. The TermQuery is not
        /// analyzed, so it matches StringField values in their original case, such as Id, DD or
        /// IDActivityGuid. Any exception produces null instead of a result.
        /// </summary>
        public TopDocs QuickSearch(string name, string value)
        {
            try
            {
                var parser = new Lucene.Net.QueryParsers.Classic.QueryParser(LuceneVersion.LUCENE_48, name, new StandardAnalyzer(LuceneVersion.LUCENE_48));
                parser.DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR;
                parser.AllowLeadingWildcard = true;
                // Parse still runs, and its result is not what gets searched. A value that the
                // classic query syntax rejects therefore throws here, and the method returns null.
                var query = parser.Parse(value);

                // Passing no sort means that among several matches the first hit is simply the one
                // with the best score.
                return Search(new TermQuery(new Lucene.Net.Index.Term(name, value)), null);
            }
            catch
            {
                return null;
            }
        }

        public void DeleteDocumentsFromIndex(string name, string value)
        {
            CreateIndexWriter();

            if (_indexWriter == null)
            {
                return;
            }
            _indexWriter.DeleteDocuments(new Lucene.Net.Index.Term(name, value));
            CloseWriter();
            CloseSearcher();
        }

        public void DeleteDocumentsFromIndexBulk(string name, List<string> values)
        {
            CreateIndexWriter();

            if (_indexWriter == null)
            {
                return;
            }
            foreach(var itm in values)
            {
                _indexWriter.DeleteDocuments(new Lucene.Net.Index.Term(name, itm));
            }
            
            
            CloseWriter();
            CloseSearcher();
        }

        /// <summary>
        /// Returns null when no searcher is open, when the search failed, or when no document holds
        /// this Id. Otherwise it reads only the first hit.
        /// </summary>
        public SearchModelBizCardContact? GetBizCardContactById(string id)
        {
            var getRes = QuickSearch("Id", id);

            // QuickSearch has just opened or reused _indexSearcher through Search, and Doc below
            // must go through that same searcher.
            if (_indexSearcher != null && getRes != null)
            {
                if (getRes.ScoreDocs.Length > 0)
                {
                    // Because adds never check for an existing Id, several documents can share
                    // one. Only the first of them is read here.
                    var doc = _indexSearcher.Doc(getRes.ScoreDocs[0].Doc);

                    // Doc returns stored fields only. A field written with FieldStore false comes
                    // back as null in the model.
                    return new SearchModelBizCardContact
                    {
                        FirstName = doc.Get("FirstName"),
                        LastName = doc.Get("LastName"),
                        CreatedDate = doc.Get("CreatedDate"),
                        MobilePhone = doc.Get("MobilePhone"),
                        Company = doc.Get("Company"),
                        Notes = doc.Get("Notes"),
                        Address = doc.Get("Address"),
                        PathFront = doc.Get("PathFront"),
                        PathBack = doc.Get("PathBack"),
                        Fax = doc.Get("Fax"),
                        Email = doc.Get("Email"),
                        Website = doc.Get("Website"),
                        OfficePhone = doc.Get("OfficePhone"),
                        Title = doc.Get("Title"),
                        Id = doc.Get("Id")
                    };
                }
                else
                {
                    return null;
                }
            }

            return null;
        }
        /// <summary>
        /// Returns the newest contact, by CreatedDate, whose Email term matches searchTerm. There
        /// is no SearchType filter, so any record carrying this Email field can match. The return
        /// is an empty object when no searcher is open and null when nothing matches.
        /// </summary>
        public SearchModelBizCardContact? GetBizCardByEmail(string searchTerm, int maxResults = 1000)
        {
            // Sorting CreatedDate as INT64 with reverse set to true puts the largest tick value,
            // the latest record, first.
            List<SortField> sortFields = new()
            {
                    new SortField("CreatedDate", SortFieldType.INT64, true),
            };

            // KeywordAnalyzer keeps the whole term as one token, so the query matches the
            // unanalyzed Email StringField exactly, including its case.
            var parser = new Lucene.Net.QueryParsers.Classic.QueryParser(LuceneVersion.LUCENE_48, "Email", new KeywordAnalyzer());
            parser.DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR;
            parser.AllowLeadingWildcard = true;

            Sort sort = null;
            // sortFields is built just above, so this test and the one on sort are both true and
            // the sorted branch always runs.
            if (sortFields != null)
            {
                sort = new Sort(sortFields.ToArray());
            }
            var query = parser.Parse(searchTerm);
            if (sort != null)
            {
                 var resultResp = Search(query, sort, maxResults);
                if (resultResp == null)
                {
                    return new SearchModelBizCardContact();
                }

                // Only the first mapped contact is returned. With the descending sort, that is the
                // newest match.
                var returnRes = MapLuceneDocToBizCardContact(resultResp);

                if (returnRes != null)
                {
                    if (returnRes.Count > 0)
                    {
                        return returnRes[0];
                    }
                }
            }
            return null;

        }

        /// <summary>
        /// Replaces every document whose name field equals value with one document built from
        /// fieldValues. Fields left out of the list are not carried over from the old document, so
        /// the caller must pass the full record.
        /// </summary>
        public void UpdateBizCardContactData(List<AsField> fieldValues, string name, string value)
        {
            CreateIndexWriter();

            if (_indexWriter == null)
            {
                return;
            }

            Document contactDocument = new Document();

            foreach (var field in fieldValues)
            {
                // Id and Email become StringFields: one exact, case-sensitive term each. That is
                // what TermQuery lookups and the KeywordAnalyzer email query need.
                if (field.Name == "Id" || field.Name == "Email")
                {
                    contactDocument.Add(new StringField(field.Name, field.Value != null ? field.Value : string.Empty, field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }
                else if (field.Name == "CreatedDate")
                {
                    // Convert.ToInt64 turns a null value into 0. A non-numeric string throws
                    // FormatException out of this method before anything is written.
                    contactDocument.Add(new Int64Field(field.Name, Convert.ToInt64(field.Value), field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }
                else
                {
                    // Every other field, including SearchType, is analyzed. A digit string such as
                    // "3" stays one token, so the TermQuery filters on SearchType still match it.
                    contactDocument.Add(new TextField(field.Name, field.Value != null ? field.Value : string.Empty, field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                    // The doc values give the FirstName sort in SearchBizCardContacts a
                    // per-document value. The indexed TextField alone only holds lowercased
                    // tokens.
                    if (field.Name == "FirstName")
                        contactDocument.Add(new SortedDocValuesField(field.Name, new BytesRef(field.Value ?? string.Empty)));
                }


            }


            


            // UpdateDocument deletes all documents matching the term and adds the new one as a
            // single operation. If nothing matches, this acts as a plain add.
            _indexWriter.UpdateDocument(new Term(name, value), contactDocument);



            // The order matters: the commit must happen before the searcher is dropped, so that
            // the reader opened next includes this change.
            CloseWriter();
            CloseSearcher();

        }
        /// <summary>
        /// Adds a new contact document without checking for an existing one with the same Id.
        /// Calling it twice with the same Id leaves two documents, and GetBizCardContactById reads
        /// only the first.
        /// </summary>
        public void AddBizCardContactIndexDb(List<AsField> fieldValues)
        {
            CreateIndexWriter();

            if (_indexWriter == null)
            {
                return;
            }

            Document contactDocument = new Document();

            foreach (var field in fieldValues)
            {
                if (field.Name == "Id" || field.Name == "Email")
                {
                    contactDocument.Add(new StringField(field.Name, field.Value != null ? field.Value : string.Empty, field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }
                else if (field.Name == "CreatedDate")
                {
                    contactDocument.Add(new Int64Field(field.Name, Convert.ToInt64(field.Value), field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }
                else
                {
                    // A null value is indexed as an empty TextField, so the field name exists on
                    // the document but holds no tokens.
                    contactDocument.Add(new TextField(field.Name, field.Value != null ? field.Value : "", field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                    if (field.Name == "FirstName")
                        contactDocument.Add(new SortedDocValuesField(field.Name, new BytesRef(field.Value ?? string.Empty)));
                }


            }

            _indexWriter.AddDocument(contactDocument);

            CloseWriter();
            CloseSearcher();
        }

       /// <summary>
       /// Finds contacts matching searchTerm in any of indexFields whose CreatedDate falls between
       /// the start of startDate's day and the end of endDate's day, both ends included. The range
       /// is in DateTime ticks, so CreatedDate must have been written as ticks for any record to
       /// match.
       /// </summary>
       public List<SearchModelBizCardContact> SearchBizCardContactsByCustomDate(
                string searchTerm,
                List<string> indexFields,
                DateTime startDate, DateTime endDate,
                int maxResults = int.MaxValue)
        {
            // With string elements ToString returns each string unchanged, so this only turns the
            // list into the array the parser needs.
            var fields = indexFields.Select(field => field.ToString()).ToArray();


            // Move EndDate to the last moment of its day to cover the entire day
            endDate = endDate.Date.AddDays(1).AddTicks(-1);


            // Define search fields and query parser
            var parser = new MultiFieldQueryParser(LuceneVersion.LUCENE_48, fields, new StandardAnalyzer(LuceneVersion.LUCENE_48))
            {
                DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR,
                AllowLeadingWildcard = true,
                AnalyzeRangeTerms = true
            };
            // Every clause is added with MUST, so a hit has to satisfy the type filter, the text
            // query and the date range together.
            var searchTypeQuery = new BooleanQuery();
            // Restricts hits to documents whose SearchType term is the contact enum value written
            // as a decimal string.
            searchTypeQuery.Add(new TermQuery(new Term("SearchType", ((int)SearchType.BizCardContact).ToString())), Occur.MUST);

            // With the OR operator, "ann smith" matches a document containing either word in any
            // listed field. Malformed query syntax throws a ParseException, which is not caught
            // here.
            var termQuery = parser.Parse(searchTerm);
            var startOfDay = startDate.Date;


            // Example: an end date of 15:30 on some day was moved above to 23:59:59.9999999 of
            // that day. Records created any time that day therefore fall inside the inclusive
            // upper bound.
            var dateRange = NumericRangeQuery.NewInt64Range("CreatedDate", startOfDay.Date.Ticks, endDate.Ticks, true, true);

            searchTypeQuery.Add(termQuery, Occur.MUST);
            searchTypeQuery.Add(dateRange, Occur.MUST);


            // Perform search
            var results = Search(searchTypeQuery, null, maxResults);
            if (results == null)
            {
               return new();
            }

            return MapLuceneDocToBizCardContact(results);
        }

        /// <summary>
        /// Reads each hit through the cached searcher that Search used. If an exception occurs, it
        /// is logged and the contacts mapped so far are returned, so the list can be shorter than
        /// the hit count.
        /// </summary>
        private List<SearchModelBizCardContact> MapLuceneDocToBizCardContact(TopDocs searchResults)
        {
            List<SearchModelBizCardContact> contacts = new();

            try
            {
                // A null searcher means no reader is available to load the documents from, so an
                // empty list is returned.
                if (_indexSearcher == null)
                {
                    return contacts;
                }

                foreach (var match in searchResults.ScoreDocs)
                {
                    Document doc = _indexSearcher.Doc(match.Doc);
                    contacts.Add(new()
                    {
                        FirstName = doc.Get("FirstName"),
                        LastName = doc.Get("LastName"),
                        CreatedDate = doc.Get("CreatedDate"),
                        MobilePhone = doc.Get("MobilePhone"),
                        Company = doc.Get("Company"),
                        Notes = doc.Get("Notes"),
                        Address = doc.Get("Address"),
                        PathFront = doc.Get("PathFront"),
                        PathBack = doc.Get("PathBack"),
                        Fax = doc.Get("Fax"),
                        Email = doc.Get("Email"),
                        Website = doc.Get("Website"),
                        OfficePhone = doc.Get("OfficePhone"),
                        Title = doc.Get("Title"),
                        Id = doc.Get("Id")
                    });
                }
            }catch(Exception ex)
            {
                LogHandler.LogError(ex);
            }

            
            return contacts;
        }

        /// <summary>
        /// Matches contacts from midnight Range days ago up to the current moment, in local time.
        /// Example: with Range 7 at 10:00 today, the window runs from 00:00 seven days back to
        /// 10:00 today. Range 0 covers only today up to now.
        /// </summary>
        public List<SearchModelBizCardContact> SearchBizCardContactsByDateRange(string searchTerm,
                List<string> indexFields,
                int Range,
                int maxResults = int.MaxValue)
        {
            DateTime fromDate = DateTime.Now;
            fromDate = fromDate.AddDays(-Range);
            // Taking Date drops the time of day, so the window begins at midnight rather than
            // exactly Range×24 hours ago.
            var startDate = fromDate.Date;
            var endDate = DateTime.Now;
             var fields = indexFields.Select(field => field.ToString()).ToArray();


            // Define search fields and query parser
            var parser = new MultiFieldQueryParser(LuceneVersion.LUCENE_48, fields, new StandardAnalyzer(LuceneVersion.LUCENE_48))
            {
                DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR,
                AllowLeadingWildcard = true,
                AnalyzeRangeTerms = true
            };
            var searchTypeQuery = new BooleanQuery();
            searchTypeQuery.Add(new TermQuery(new Term("SearchType", ((int)SearchType.BizCardContact).ToString())), Occur.MUST);

            var termQuery = parser.Parse(searchTerm);

            // The upper bound is the moment of the call, so a record stamped later than that
            // moment is excluded.
            var query = NumericRangeQuery.NewInt64Range("CreatedDate", startDate.Ticks, endDate.Ticks, true, true);
            
            searchTypeQuery.Add(termQuery, Occur.MUST);
            searchTypeQuery.Add(query, Occur.MUST);

            // Perform search
            var results = Search(searchTypeQuery, null, maxResults);
            if (results == null)
            {
                return new();
            }

            return MapLuceneDocToBizCardContact(results);
        }

        /// <summary>
        /// Text search over indexFields, limited to contacts and ordered by sortOption. MostRecent
        /// sorts CreatedDate descending. The two name options sort FirstName through
        /// CaseIgnoreCompareSource, ascending or reversed. Any other option value leaves sort null,
        /// which gives relevance order.
        /// </summary>
        public List<SearchModelBizCardContact> SearchBizCardContacts(string searchTerm,
                List<string> indexFields, 
                SortOption sortOption = SortOption.MostRecent,
                int maxResults = int.MaxValue)
        {
            var fields  = indexFields.Select(field => field.ToString()).ToArray();
            List<SortField> sortFields = null;
            switch (sortOption)
            {
                case SortOption.MostRecent:
                    sortFields = new()
                    {
                        new SortField("CreatedDate", SortFieldType.INT64, true),
                    };
                    break;

                case SortOption.NameAToZ:
                    sortFields = new()
                    {
                        new SortField("FirstName", new CaseIgnoreCompareSource()),
                    };
                    break;

                case SortOption.NameZToA:
                    sortFields = new()
                    {
                        new SortField("FirstName", new CaseIgnoreCompareSource(),true),
                    };
                    break;
            }

            // Define search fields and query parser
            var parser = new MultiFieldQueryParser(LuceneVersion.LUCENE_48, fields, new StandardAnalyzer(LuceneVersion.LUCENE_48))
            {
                DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR,
                AllowLeadingWildcard = true,
                AnalyzeRangeTerms = true
            };

            var booleanQuery = new BooleanQuery();
            booleanQuery.Add(new TermQuery(new Lucene.Net.Index.Term("SearchType", ((int)SearchType.BizCardContact).ToString())), Occur.MUST);


            var termQuery = parser.Parse(searchTerm);
            booleanQuery.Add(termQuery,Occur.MUST);

            // sort stays null only when sortOption matched none of the cases, and Search then
            // orders hits by score.
            Sort sort = null;
            if (sortFields != null)
            {
                sort = new Lucene.Net.Search.Sort(sortFields.ToArray());
            }

            // Perform Search
            var results = Search(booleanQuery, sort, maxResults);
            if(results == null) {
                return new();
            }

            return MapLuceneDocToBizCardContact(results);
        }

        /// <summary>
        /// True when FindDuplicateByName returns at least one hit. Hits are not limited to
        /// contacts, because that search has no SearchType filter.
        /// </summary>
        public bool IsDuplicateContactFoundByName(string firstName, string lastName, List<string> searchFields)
        {
            var res = FindDuplicateByName(firstName, lastName, searchFields);

            return res.Any();

        }
        /// <summary>
        /// True when any indexed record holds exactly this Email term, whatever its record type.
        /// </summary>
        public bool IsDuplicateContactFoundByEmail(string searchTerm)
        {
            var res = FindDuplicateByEmail(searchTerm);
            return res.Any();

        }

        /// <summary>
        /// An exact, case-sensitive match on the Email StringField through KeywordAnalyzer,
        /// returning up to maxResults records mapped as contacts.
        /// </summary>
        public List<SearchModelBizCardContact> FindDuplicateByEmail(string searchTerm, int maxResults = 1000)
        {

            // Define search fields and query parser
            var parser = new Lucene.Net.QueryParsers.Classic.QueryParser(
                LuceneVersion.LUCENE_48, "Email", new KeywordAnalyzer())
            {
                DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR,
                AllowLeadingWildcard = true,
            };
            var searchQuery = parser.Parse(searchTerm);
            var searchResults = Search(searchQuery, null, maxResults);
            if (searchResults == null)
            {
                return new();
            }

            return MapLuceneDocToBizCardContact(searchResults);
        }

        /// <summary>
        /// Each name is parsed across all indexFields, and both parsed names must match. Example:
        /// with fields FirstName and LastName, the first name "Ann Marie" becomes +(FirstName:ann
        /// LastName:ann) +(FirstName:marie LastName:marie). So the words may sit in either field,
        /// and each word is required.
        /// </summary>
        public List<SearchModelBizCardContact> FindDuplicateByName(string firstName, string lastName,
            List<string> indexFields ,int maxResults = 1000)
        {
            var fields = indexFields.Select(field => field.ToString()).ToArray();

            // Define search fields and query parser
            var parser = new MultiFieldQueryParser(
                LuceneVersion.LUCENE_48, fields, new StandardAnalyzer(LuceneVersion.LUCENE_48))
            {
                DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.AND,
                AllowLeadingWildcard = true,
            };

            var searchTypeQuery = new BooleanQuery();

            var firstNameQuery = parser.Parse(firstName);
            var lastNameQuery = parser.Parse(lastName);

            // Both name clauses are MUST, so a record with the right first name but a different
            // last name does not count as a duplicate.
            searchTypeQuery.Add(firstNameQuery, Occur.MUST);
            searchTypeQuery.Add(lastNameQuery, Occur.MUST);

            var searchResults = Search(searchTypeQuery, null, maxResults);

            if (searchResults == null)
            {
                return new();
            }

            return MapLuceneDocToBizCardContact(searchResults);
        }
        /// <summary>
        /// Adds one scan-history document built from fieldValues. Id and Destination are indexed as
        /// exact terms. CreationDate becomes a numeric field, where null becomes 0 and a
        /// non-numeric string throws FormatException. Everything else is analyzed text.
        /// </summary>
        public void PridaLioHistoryIndexDb(List<AsField> fieldValues)
        {
            CreateIndexWriter();

            if (_indexWriter == null)
            {
                return;
            }

            Document contactDocument = new Document();

            foreach (var field in fieldValues)
            {

                if (field.Name == "Id" || field.Name == "Destination")
                {
                    contactDocument.Add(new StringField(field.Name, field.Value != null ? field.Value : string.Empty, field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }
                else if (field.Name == "CreationDate")
                {
                    contactDocument.Add(new Int64Field(field.Name, Convert.ToInt64(field.Value), field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }
                else
                {
                    contactDocument.Add(new TextField(field.Name, field.Value != null ? field.Value : string.Empty, field.FieldStore == true ? Field.Store.YES : Field.Store.NO));

                    // The FileName doc values give the name-based sort in SearchScanHistories a
                    // per-document value.
                    if (field.Name == "FileName")
                        contactDocument.Add(new SortedDocValuesField(field.Name, new BytesRef(field.Value ?? string.Empty)));

                }

            }


            // This is a plain add: an existing history with the same Id is not replaced.
            _indexWriter.AddDocument(contactDocument);



            CloseWriter();
            CloseSearcher();

        }

        /// <summary>
        /// Same flow as SearchBizCardContacts, limited to scan histories. It sorts on CreationDate
        /// for MostRecent and on FileName for the two name options, through
        /// CaseIgnoreCompareSource.
        /// </summary>
        public List<SearchModelScanHistory> SearchScanHistories(string searchTerm,
                List<string> indexFields,
                SortOption sortOption = SortOption.MostRecent,
                int maxResults = int.MaxValue)
        {
            var fields = indexFields.Select(field => field.ToString()).ToArray();
            List<SortField> sortFields = null;
            switch (sortOption)
            {
                case SortOption.MostRecent:
                    sortFields = new()
                    {
                        new SortField("CreationDate", SortFieldType.INT64, true),
                    };
                    break;

                case SortOption.NameAToZ:
                    sortFields = new()
                    {
                        new SortField("FileName", new CaseIgnoreCompareSource()),
                    };
                    break;

                case SortOption.NameZToA:
                    sortFields = new()
                    {
                        new SortField("FileName", new CaseIgnoreCompareSource(),true),
                    };
                    break;
            }

            // Define search fields and query parser
            var parser = new MultiFieldQueryParser(LuceneVersion.LUCENE_48, fields, new StandardAnalyzer(LuceneVersion.LUCENE_48))
            {
                DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR,
                AllowLeadingWildcard = true,
                AnalyzeRangeTerms = true
            };

            var booleanQuery = new BooleanQuery();
            // Keeps contact, ID-card and other records out of the results, even when they share
            // field names with scan histories.
            booleanQuery.Add(new TermQuery(new Lucene.Net.Index.Term("SearchType", ((int)SearchType.ScanHistory).ToString())), Occur.MUST);


            var termQuery = parser.Parse(searchTerm);
            booleanQuery.Add(termQuery, Occur.MUST);

            Sort sort = null;
            if (sortFields != null)
            {
                sort = new Lucene.Net.Search.Sort(sortFields.ToArray());
            }

            // Perform Search
            var result = Search(booleanQuery, sort, maxResults);

            if (result == null)
            {
                return new();
            }

            return MapLuceneDocToScanHistory(result);
        }

        /// <summary>
        /// Matches histories whose CreationDate ticks fall between midnight range days ago and now.
        /// Example: with range 1 at 09:00, the window starts at 00:00 yesterday and ends at 09:00
        /// today.
        /// </summary>
        public List<SearchModelScanHistory> SearchScanHistoriesByDateRange(string searchTerm,
                List<string> indexFields,
                int range,
                int maxResults = int.MaxValue)
        {
            DateTime fromDate = DateTime.Now;
            fromDate = fromDate.AddDays(-range);
            var startDate = fromDate.Date;
            var endDate = DateTime.Now;
            var fields = indexFields.Select(field => field.ToString()).ToArray();


            // Define search fields and query parser
            var parser = new MultiFieldQueryParser(LuceneVersion.LUCENE_48, fields, new StandardAnalyzer(LuceneVersion.LUCENE_48))
            {
                DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR,
                AllowLeadingWildcard = true,
                AnalyzeRangeTerms = true
            };

            var termQuery = parser.Parse(searchTerm);

            var rangeQuery = NumericRangeQuery.NewInt64Range("CreationDate", startDate.Ticks, endDate.Ticks, true, true);
            var searchTypeQuery = new BooleanQuery();
            searchTypeQuery.Add(new TermQuery(new Lucene.Net.Index.Term("SearchType", ((int)SearchType.ScanHistory).ToString())), Occur.MUST);
            searchTypeQuery.Add(termQuery, Occur.MUST);
            searchTypeQuery.Add(rangeQuery, Occur.MUST);

            // Perform search
            var result = Search(searchTypeQuery, null, maxResults);

            if (result == null)
            {
                return new();
            }

            return MapLuceneDocToScanHistory(result);
        }

        /// <summary>
        /// Builds SearchModelScanHistory objects from stored fields. CreationDate is turned back
        /// into a DateTime from ticks, and Pages into an int. On any exception it logs the error
        /// and returns the histories mapped so far.
        /// </summary>
        private List<SearchModelScanHistory> MapLuceneDocToScanHistory(TopDocs searchResults)
        {
            var resultList = new List<SearchModelScanHistory>();
            try
            {
                if (_indexSearcher == null)
                {
                    return resultList;
                }
                foreach (var match in searchResults.ScoreDocs)
                {
                    Document doc = _indexSearcher.Doc(match.Doc);
                    // A missing CreationDate gives Convert.ToInt64(null) = 0, which maps to
                    // DateTime.MinValue. A non-numeric string throws and ends the mapping at this
                    // hit.
                    var creationDate = Convert.ToInt64(doc.Get("CreationDate"));
                    // A missing Pages value converts to 0 in the same way. Other fields that were
                    // not stored come back as null.
                    SearchModelScanHistory history = new()
                    {
                        FilePath = doc.Get("FilePath"),
                        FileSize = doc.Get("FileSize"),
                        FileType = doc.Get("FileType"),
                        CreationDate = new DateTime(creationDate),
                        Destination = doc.Get("Destination"),
                        DocumentTag = doc.Get("DocumentTag"),
                        FileName = doc.Get("FileName"),
                        Pages = Convert.ToInt32(doc.Get("Pages")),
                        CloudFilePath = doc.Get("CloudFilePath"),
                        Id = doc.Get("Id")
                    };

                    resultList.Add(history);
                }
            }
            catch(Exception ex)
            {
                LogHandler.LogError(ex);
            }
            
            return resultList;
        }

        /// <summary>
        /// Like SearchBizCardContactsByCustomDate, but for scan histories filtered on CreationDate.
        /// The window runs from the start of startDate's day to the last tick of endDate's day.
        /// </summary>
        public List<SearchModelScanHistory> SearchScanHistoriesByCustomDate(string searchTerm,
                List<string> indexFields,
                DateTime startDate, DateTime endDate,
                int maxResults = int.MaxValue)
        {
            var fields = indexFields.Select(field => field.ToString()).ToArray();


            // Move EndDate to the last moment of its day to cover the entire day
            endDate = endDate.Date.AddDays(1).AddTicks(-1);


            // Define search fields and query parser
            var parser = new MultiFieldQueryParser(LuceneVersion.LUCENE_48, fields, new StandardAnalyzer(LuceneVersion.LUCENE_48))
            {
                DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR,
                AllowLeadingWildcard = true,
                AnalyzeRangeTerms = true
            };

            
            var termQuery = parser.Parse(searchTerm);

            var rangeQuery = NumericRangeQuery.NewInt64Range("CreationDate", startDate.Date.Ticks, endDate.Ticks, true, true);

            var booleanQuery = new BooleanQuery();
            booleanQuery.Add(termQuery, Occur.MUST);
            booleanQuery.Add(rangeQuery, Occur.MUST);


            // This refers to the same BooleanQuery as booleanQuery, so the SearchType clause joins
            // the two clauses already added. Clause order does not change which documents match.
            var searchTypeQuery = booleanQuery;
            searchTypeQuery.Add(new TermQuery(new Lucene.Net.Index.Term("SearchType", ((int)SearchType.ScanHistory).ToString())), Occur.MUST);
            
            // Perform search
            var result = Search(searchTypeQuery, null, maxResults);

            if (result == null)
            {
                return new();
            }

            return MapLuceneDocToScanHistory(result);
        }

        /// <summary>
        /// Looks up an ID card by its exact DD value. It returns null when no searcher is open, the
        /// lookup failed, or nothing matched, and reads only the first hit.
        /// </summary>
        public SearchModelIDCard GetIDCardById(string id)
        {
            // The exact TermQuery matches the StringField copy of DD, which keeps the value's
            // original case. The analyzed TextField copy would only match single lowercased
            // tokens.
            var getRes = QuickSearch("DD", id);

            if (_indexSearcher != null && getRes != null)
            {
                if (getRes.ScoreDocs.Length > 0)
                {
                    var doc = _indexSearcher.Doc(getRes.ScoreDocs[0].Doc);
                

                    // This single-record mapping does not read AdditionalNotes or
                    // CustomAlertMessage, although MapLuceneDocToIDCard does, so those properties
                    // keep their defaults here.
                    return new SearchModelIDCard
                    {
                        FirstName = doc.Get("FirstName"),
                        LastName = doc.Get("LastName"),
                        Status = doc.Get("Status"),
                        DOB = doc.Get("DOB"),
                        Address = doc.Get("Address"),
                        State = doc.Get("State"),
                        Zip = doc.Get("Zip"),
                        LIC = doc.Get("LIC"),
                        Expiration = doc.Get("Expiration"),
                        PortraitImagePath = doc.Get("PortraitImagePath"),
                        FullIDImageFrontPath = doc.Get("FullIDImageFrontPath"),
                        FullIDImageBackPath = doc.Get("FullIDImageBackPath"),
                        Sex = doc.Get("Sex"),
                        Height = doc.Get("Height"),
                        Weight = doc.Get("Weight"),
                        Eyes = doc.Get("Eyes"),
                        Class = doc.Get("Class"),
                        ClassEnd = doc.Get("ClassEnd"),
                        Rest = doc.Get("Rest"),                       
                        Iss = doc.Get("Iss"),
                        City = doc.Get("City"),
                        DD = doc.Get("DD"),
                        Scans = doc.Get("Scans"),
                        Incidents = doc.Get("Incidents"),
                        LastVisit = doc.Get("LastVisit"),
                        ReasonForBan = doc.Get("ReasonForBan"),
                        BanDuration = doc.Get("BanDuration"),
                        CreatedDate = doc.Get("CreatedDate"),

                    };
                }
                else
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns ID cards matching searchTerm across indexFields whose CreatedDate ticks fall
        /// from midnight of startDate through the last tick of endDate's day.
        /// </summary>
        public List<SearchModelIDCard> SearchIDCardsByCustomDate(string searchTerm,
               List<string> indexFields,
               DateTime startDate, DateTime endDate,
               int maxResults = int.MaxValue)
        {
            var fields = indexFields.Select(field => field.ToString()).ToArray();

             // Move EndDate to the last moment of its day to cover the entire day
             endDate = endDate.Date.AddDays(1).AddTicks(-1);

            // Define search fields and query parser
            var parser = new MultiFieldQueryParser(LuceneVersion.LUCENE_48, fields, new StandardAnalyzer(LuceneVersion.LUCENE_48))
            {
                DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR,
                AllowLeadingWildcard = true,
                AnalyzeRangeTerms = true
            };

            var booleanQuery = new BooleanQuery();
            booleanQuery.Add(new TermQuery(new Lucene.Net.Index.Term("SearchType", ((int)SearchType.IDCard).ToString())), Occur.MUST);


            var termQuery = parser.Parse(searchTerm);

            // startDate.Date moves the lower bound to midnight, so a start of 14:00 still includes
            // records from earlier that morning.
            var rangeQuery = NumericRangeQuery.NewInt64Range("CreatedDate", startDate.Date.Ticks, endDate.Ticks, true, true);


            booleanQuery.Add(termQuery, Occur.MUST);
            booleanQuery.Add(rangeQuery, Occur.MUST);


            var result = Search(booleanQuery, null, maxResults);

            if (result == null)
            {
                return new();
            }

            return MapLuceneDocToIDCard(result);
        }

        /// <summary>
        /// Builds SearchModelIDCard objects from stored fields through the cached searcher. Fields
        /// that were not stored map to null. An exception is logged, and the cards mapped before it
        /// are returned.
        /// </summary>
        private List<SearchModelIDCard> MapLuceneDocToIDCard(TopDocs searchResults)
        {
            List<SearchModelIDCard> contacts = new();

            try
            {
                if (_indexSearcher == null)
                {
                    return contacts;
                }

                foreach (var match in searchResults.ScoreDocs)
                {
                    Document doc = _indexSearcher.Doc(match.Doc);
                    contacts.Add(new()
                    {
                        FirstName = doc.Get("FirstName"),
                        LastName = doc.Get("LastName"),
                        Status = doc.Get("Status"),
                        DOB = doc.Get("DOB"),
                        Address = doc.Get("Address"),
                        State = doc.Get("State"),
                        Zip = doc.Get("Zip"),
                        LIC = doc.Get("LIC"),
                        Expiration = doc.Get("Expiration"),
                        PortraitImagePath = doc.Get("PortraitImagePath"),
                        FullIDImageFrontPath = doc.Get("FullIDImageFrontPath"),
                        FullIDImageBackPath = doc.Get("FullIDImageBackPath"),
                        Sex = doc.Get("Sex"),
                        Height = doc.Get("Height"),
                        Weight = doc.Get("Weight"),
                        Eyes = doc.Get("Eyes"),
                        Class = doc.Get("Class"),
                        ClassEnd = doc.Get("ClassEnd"),
                        Rest = doc.Get("Rest"),
                        City = doc.Get("City"),
                        Iss = doc.Get("Iss"),
                        DD = doc.Get("DD"),
                        Scans = doc.Get("Scans"),
                        Incidents = doc.Get("Incidents"),
                        LastVisit = doc.Get("LastVisit"),
                        ReasonForBan = doc.Get("ReasonForBan"),
                        BanDuration = doc.Get("BanDuration"),
                        CreatedDate = doc.Get("CreatedDate"),
                        AdditionalNotes = doc.Get("AdditionalNotes"),
                        CustomAlertMessage = doc.Get("CustomAlertMessage"),
                    });
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return contacts;
        }

        /// <summary>
        /// Same window as the other range searches: from midnight Range days back to the current
        /// moment, filtered on CreatedDate and limited to ID cards.
        /// </summary>
        public List<SearchModelIDCard> SearchIDCardsByDateRange(string searchTerm,
                List<string> indexFields,
                int Range,
                int maxResults = int.MaxValue)
        {
            DateTime fromDate = DateTime.Now;
            fromDate = fromDate.AddDays(-Range);
            var startDate = fromDate.Date;
            var endDate = DateTime.Now;
            var fields = indexFields.Select(field => field.ToString()).ToArray();


            // Define search fields and query parser
            var parser = new MultiFieldQueryParser(LuceneVersion.LUCENE_48, fields, new StandardAnalyzer(LuceneVersion.LUCENE_48))
            {
                DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR,
                AllowLeadingWildcard = true,
                AnalyzeRangeTerms = true
            };
            var searchTypeQuery = new BooleanQuery();
            searchTypeQuery.Add(new TermQuery(new Lucene.Net.Index.Term("SearchType", ((int)SearchType.IDCard).ToString())), Occur.MUST);

            var termQuery = parser.Parse(searchTerm);

            var rangeQuery = NumericRangeQuery.NewInt64Range("CreatedDate", startDate.Ticks, endDate.Ticks, true, true);
            searchTypeQuery.Add(termQuery, Occur.MUST);
            searchTypeQuery.Add(rangeQuery, Occur.MUST);
            // Perform search

            
            var result = Search(searchTypeQuery, null, maxResults);

            if (result == null)
            {
                return new();
            }

            return MapLuceneDocToIDCard(result);
        }

        /// <summary>
        /// Text search over indexFields limited to ID cards, with an optional Status filter and a
        /// sort chosen by sortOption. A sortOption outside the three handled cases gives relevance
        /// order.
        /// </summary>
        public List<SearchModelIDCard> SearchIDCards(string searchTerm,
                List<string> indexFields,
                SortOption sortOption = SortOption.MostRecent,
                int statusValue = -1,
                int maxResults = int.MaxValue)
        {
            var fields = indexFields.Select(field => field.ToString()).ToArray();
            List<SortField> sortFields = null;
            switch (sortOption)
            {
                case SortOption.MostRecent:
                    sortFields = new()
                    {
                        new SortField("CreatedDate", SortFieldType.INT64, true),
                    };
                    break;

                case SortOption.NameAToZ:
                    sortFields = new()
                    {
                        new SortField("FirstName", new CaseIgnoreCompareSource()),
                    };
                    break;

                case SortOption.NameZToA:
                    sortFields = new()
                    {
                        new SortField("FirstName", new CaseIgnoreCompareSource(),true),
                    };
                    break;
            }

            // Define search fields and query parser
            var parser = new MultiFieldQueryParser(LuceneVersion.LUCENE_48, fields, new StandardAnalyzer(LuceneVersion.LUCENE_48))
            {
                DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR,
                AllowLeadingWildcard = true,
                AnalyzeRangeTerms = true
            };

            BooleanQuery searchTypeQuery = new BooleanQuery();
            searchTypeQuery.Add(new TermQuery(new Lucene.Net.Index.Term("SearchType", ((int)SearchType.IDCard).ToString())), Occur.MUST);


            // -1 means no status filter. Any other value must equal the Status term exactly.
            // Status is indexed as analyzed text, and a digit string such as "2" stays one token,
            // so the TermQuery still matches.
            if (statusValue != -1)
            {
                searchTypeQuery.Add(new TermQuery(new Lucene.Net.Index.Term("Status", ((int)statusValue).ToString())), Occur.MUST);
            }


            var termQuery = parser.Parse(searchTerm);
        
            searchTypeQuery.Add(termQuery,Occur.MUST);
     
            Sort sort = null;
            if (sortFields != null)
            {
                sort = new Lucene.Net.Search.Sort(sortFields.ToArray());
            }

            // Perform Search
            var result = Search(searchTypeQuery, sort, maxResults);

            if (result == null)
            {
                return new();
            }

            return MapLuceneDocToIDCard(result);
        }

        /// <summary>
        /// Adds one ID-card document. DD and SearchType are exact terms. CreatedDate and LastVisit
        /// are numeric, where null becomes 0 and a non-numeric string throws FormatException. All
        /// other fields are analyzed text. Existing cards with the same DD are not replaced.
        /// </summary>
        public void AddIDCardIndexDb(List<AsField> fieldValues)
        {
            CreateIndexWriter();

            if (_indexWriter == null)
            {
                return;
            }

            Document contactDocument = new Document();

            foreach (var field in fieldValues)
            {

                if (field.Name == "DD" || field.Name == "SearchType")
                {
                    contactDocument.Add(new StringField(field.Name, field.Value != null ? field.Value : string.Empty, field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                    // DD is indexed a second time as unstored analyzed text. Parsed queries, whose
                    // terms are lowercased, can then match its tokens, while the StringField keeps
                    // the exact whole value for GetIDCardById.
                    if(field.Name== "DD")
                    {
                        contactDocument.Add(new TextField(field.Name, field.Value != null ? field.Value : string.Empty, Field.Store.NO));
                    }
                }
                else if(field.Name=="CreatedDate" || field.Name == "LastVisit")
                {
                    // Both date fields need numeric values so that NumericRangeQuery and the INT64
                    // sort on CreatedDate can compare them.
                    contactDocument.Add(new Int64Field(field.Name,Convert.ToInt64(field.Value), field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }
                else
                {
                    contactDocument.Add(new TextField(field.Name, field.Value != null ? field.Value : "", field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }

            }


            _indexWriter.AddDocument(contactDocument);



            CloseWriter();
            CloseSearcher();

        }

        /// <summary>
        /// Replaces all documents whose name field equals value with a document built from
        /// fieldValues. Field handling is the same as in AddIDCardIndexDb, and any field missing
        /// from the list is lost from the record.
        /// </summary>
        public void UpdateIDCard(List<AsField> fieldValues, string name, string value)
        {
            CreateIndexWriter();

            if (_indexWriter == null)
            {
                return;
            }

            Document idCardDocument = new Document();

            foreach (var field in fieldValues)
            {
                if (field.Name == "DD" || field.Name == "SearchType")
                {
                    idCardDocument.Add(new StringField(field.Name, field.Value != null ? field.Value : string.Empty, field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                    if (field.Name == "DD")
                    {
                        idCardDocument.Add(new TextField(field.Name, field.Value != null ? field.Value : string.Empty, Field.Store.NO));
                    }
                }
                else if (field.Name == "CreatedDate" || field.Name == "LastVisit")
                {
                    idCardDocument.Add(new Int64Field(field.Name, Convert.ToInt64(field.Value), field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }
                else
                {
                    idCardDocument.Add(new TextField(field.Name, field.Value != null ? field.Value : "", field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }

            }


            // If no document matches the term, UpdateDocument simply adds this one.
            _indexWriter.UpdateDocument(new Term(name, value), idCardDocument);



            CloseWriter();
            CloseSearcher();

        }

        /// <summary>
        /// Builds IDActivity objects from stored fields, returning an empty list when no searcher
        /// is open. An exception is logged, and the activities mapped so far are returned.
        /// </summary>
        private List<IDActivity> MapLuceneDocToIDActivity(TopDocs searchResults)
        {
            List<IDActivity> contacts = new();

            try
            {
                if (_indexSearcher == null)
                {
                    return contacts;
                }

                foreach (var match in searchResults.ScoreDocs)
                {
                    Document doc = _indexSearcher.Doc(match.Doc);
                    contacts.Add(new()
                    {
                        ActivityCreatedDate = doc.Get("ActivityCreatedDate"),
                        ActivityLog = doc.Get("ActivityLog"),
                        ActivityExpiryTime = doc.Get("ActivityExpiryTime"),
                        ActivityNote = doc.Get("ActivityNote"),
                        IDActivityDD = doc.Get("IDActivityDD"),
                        ActivityType = doc.Get("ActivityType"),
                        IDActivityGuid = doc.Get("IDActivityGuid"),
                    });
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return contacts;
        }

        /// <summary>
        /// Adds one ID-activity document. The four identifying and type fields become exact terms,
        /// so the TermQuery lookups in SearchIDActivities and GetIDActivityById can match them.
        /// </summary>
        public void AddIDCardActivityIndexDb(List<AsField> fieldValues)
        {
            CreateIndexWriter();

            if (_indexWriter == null)
            {
                return;
            }

            Document contactDocument = new Document();

            foreach (var field in fieldValues)
            {

                if (field.Name == "IDActivityDD" || field.Name == "SearchType" || field.Name == "IDActivityGuid" || field.Name == "ActivityType")
                {
                    contactDocument.Add(new StringField(field.Name, field.Value ?? string.Empty, field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }
                else if (field.Name == "ActivityCreatedDate")
                {
                    // A null or blank ActivityCreatedDate leaves the field off the document
                    // completely. That record then falls outside any range on that field and gets
                    // no value for the MostRecent sort.
                    if (!string.IsNullOrWhiteSpace(field.Value))
                    {
                        contactDocument.Add(new Int64Field(field.Name, Convert.ToInt64(field.Value), field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                    }

                }
                else
                {
                    contactDocument.Add(new TextField(field.Name, field.Value ?? string.Empty, field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }

            }


            _indexWriter.AddDocument(contactDocument);

            CloseWriter();
            CloseSearcher();

        }

        /// <summary>
        /// Replaces activities whose name field equals value with a document built from
        /// fieldValues. Fields missing from the list are dropped from the stored record.
        /// </summary>
        public void UpdateIDCardActivityIndexDb(List<AsField> fieldValues,string name, string value)
        {
            CreateIndexWriter();

            if (_indexWriter == null)
            {
                return;
            }

            Document contactDocument = new Document();

            foreach (var field in fieldValues)
            {

                if (field.Name == "IDActivityDD" || field.Name == "SearchType" || field.Name== "IDActivityGuid" || field.Name=="ActivityType")
                {
                    contactDocument.Add(new StringField(field.Name, field.Value ?? string.Empty, field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }
                else if (field.Name == "ActivityCreatedDate")
                {
                    // Unlike the add path, blank values are not skipped here: null becomes 0, and
                    // an empty or whitespace string throws FormatException.
                    contactDocument.Add(new Int64Field(field.Name, Convert.ToInt64(field.Value), field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }
                else
                {
                    contactDocument.Add(new TextField(field.Name, field.Value ?? string.Empty, field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }

            }

            
            _indexWriter.UpdateDocument(new Term(name,value),contactDocument);


            CloseWriter();
            CloseSearcher();

        }

        /// <summary>
        /// Lists the activities of one ID. searchTerm is compared exactly, without parsing or
        /// analysis, to the IDActivityDD term, and results are filtered to the activity record
        /// type.
        /// </summary>
        public List<IDActivity> SearchIDActivities(string searchTerm,
                List<string> indexFields,
                SortOption sortOption = SortOption.MostRecent,
                int maxResults = int.MaxValue)
        {
            var fields = indexFields.Select(field => field.ToString()).ToArray();
            List<SortField> sortFields = null;
            // Only MostRecent sets a sort, newest ActivityCreatedDate first. Every other option
            // gives relevance order.
            switch (sortOption)
            {

                case SortOption.MostRecent:
                    sortFields = new()
                    {
                        new SortField("ActivityCreatedDate", SortFieldType.INT64, true),
                    };
                    break;
            }

            // Define search fields and query parser
            var parser = new MultiFieldQueryParser(LuceneVersion.LUCENE_48, fields, new StandardAnalyzer(LuceneVersion.LUCENE_48))
            {
                DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR,
                AllowLeadingWildcard = true,
                AnalyzeRangeTerms = true
            };

            var booleanQuery = new BooleanQuery();
            booleanQuery.Add(new TermQuery(new Lucene.Net.Index.Term("SearchType", ((int)SearchType.IDVerificationActivity).ToString())), Occur.MUST);
            // The exact term match means searchTerm must equal the stored IDActivityDD value
            // character for character, including case.
            booleanQuery.Add(new TermQuery(new Lucene.Net.Index.Term("IDActivityDD",  searchTerm)), Occur.MUST);

            Sort sort = null;
            if (sortFields != null)
            {
                sort = new Lucene.Net.Search.Sort(sortFields.ToArray());
            }

            // Perform Search
            var result = Search(booleanQuery, sort, maxResults);

            if (result == null)
            {
                return new();
            }

            return MapLuceneDocToIDActivity(result);
        }

        /// <summary>
        /// Finds one activity by its exact IDActivityGuid through QuickSearch and maps the first
        /// hit. It returns null when no searcher is open, the lookup failed, or nothing matched.
        /// </summary>
        public IDActivity GetIDActivityById(string id)
        {
            var getRes = QuickSearch("IDActivityGuid", id);

            if (_indexSearcher != null && getRes != null)
            {
                if (getRes.ScoreDocs.Length > 0)
                {
                    var doc = _indexSearcher.Doc(getRes.ScoreDocs[0].Doc);


                    return new IDActivity
                    {
                        IDActivityGuid = doc.Get("IDActivityGuid"),
                        ActivityCreatedDate = doc.Get("ActivityCreatedDate"),
                        ActivityLog = doc.Get("ActivityLog"),                       
                        ActivityExpiryTime = doc.Get("ActivityExpiryTime"),
                        ActivityNote = doc.Get("ActivityNote"),
                        IDActivityDD = doc.Get("IDActivityDD"),
                        ActivityType = doc.Get("ActivityType"),
                    };
                }
                else
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds one log-entry document. Id, IDVerificationStatus and SearchType are exact terms, so
        /// the status filter in SearchLogEntries can match them. DateTime is numeric, where null
        /// becomes 0 and a non-numeric string throws FormatException.
        /// </summary>
        public void AddLogEntryIndexDb(List<AsField> fieldValues)
        {
            CreateIndexWriter();

            if (_indexWriter == null)
            {
                return;
            }

            Document contactDocument = new Document();

            foreach (var field in fieldValues)
            {

                if (field.Name == "Id" || field.Name== "IDVerificationStatus" || field.Name== "SearchType")
                {
                    contactDocument.Add(new StringField(field.Name, field.Value ?? string.Empty, field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }
                else if (field.Name == "DateTime")
                {
                    contactDocument.Add(new Int64Field(field.Name, Convert.ToInt64(field.Value), field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }
                else
                {
                    contactDocument.Add(new TextField(field.Name, field.Value ?? string.Empty, field.FieldStore == true ? Field.Store.YES : Field.Store.NO));
                }

            }


            _indexWriter.AddDocument(contactDocument);


            CloseWriter();
            CloseSearcher();

        }

        /// <summary>
        /// Parsed text search over indexFields, limited to log entries. It can also be narrowed to
        /// the last dayRange days and to one exact IDVerificationStatus. The sort uses DateTime for
        /// MostRecent and Entry through CaseIgnoreCompareSource for the name options.
        /// </summary>
        public List<SearchModelLogEntry> SearchLogEntries(string searchTerm,
                 List<string> indexFields,
                 SortOption sortOption = SortOption.MostRecent,
                 int? dayRange = null,
                 string result = null,
                 int maxResults = int.MaxValue)
        {
            var fields = indexFields.Select(field => field.ToString()).ToArray();
            List<SortField> sortFields = null;
            switch (sortOption)
            {
                case SortOption.MostRecent:
                    sortFields = new()
                    {
                        new SortField("DateTime", SortFieldType.INT64, true),
                    };
                    break;

                case SortOption.NameAToZ:
                    sortFields = new()
                    {
                        new SortField("Entry", new CaseIgnoreCompareSource()),
                    };
                    break;

                case SortOption.NameZToA:
                    sortFields = new()
                    {
                        new SortField("Entry", new CaseIgnoreCompareSource(), true),
                    };
                    break;
            }

            // Define search fields and query parser
            var parser = new MultiFieldQueryParser(LuceneVersion.LUCENE_48, fields, new StandardAnalyzer(LuceneVersion.LUCENE_48))
            {
                DefaultOperator = Lucene.Net.QueryParsers.Classic.Operator.OR,
                AllowLeadingWildcard = true,
                AnalyzeRangeTerms = true
            };

            var termQuery = parser.Parse(searchTerm);

            BooleanQuery booleanQuery = new BooleanQuery();
            booleanQuery.Add(termQuery, Occur.MUST);

            // null means no date limit. Otherwise the window runs from midnight dayRange days ago
            // to now. With dayRange 0, only entries from today up to this moment match.
            if (dayRange != null)
            {
                DateTime fromDate = DateTime.Now;
                fromDate = fromDate.AddDays(-dayRange.Value);
                var startDate = fromDate.Date;
                var endDate = DateTime.Now;
                var rangeQuery = NumericRangeQuery.NewInt64Range("DateTime", startDate.Ticks, endDate.Ticks, true, true);
                booleanQuery.Add(rangeQuery, Occur.MUST);
            }

            // An empty or null result adds no status filter. A non-empty one must equal the stored
            // IDVerificationStatus term exactly, including case.
            if (!string.IsNullOrEmpty(result))
            {
                booleanQuery.Add(new TermQuery(new Lucene.Net.Index.Term("IDVerificationStatus", result)), Occur.MUST);
            }


            // Added after the other MUST clauses, but since every clause is required, clause order
            // does not affect which entries match.
            booleanQuery.Add(new TermQuery(new Lucene.Net.Index.Term("SearchType", ((int)SearchType.LogEntry).ToString())), Occur.MUST);


            Sort sort = null;
            if (sortFields != null)
            {
                sort = new Lucene.Net.Search.Sort(sortFields.ToArray());
            }

            // Perform Search
            var searchResults = Search(booleanQuery, sort, maxResults);

            if (searchResults == null)
            {
                return new();
            }

            return MapLuceneDocToLogEntry(searchResults);
        }

        /// <summary>
        /// Builds SearchModelLogEntry objects from stored fields through the cached searcher.
        /// DateTime is kept as the stored numeric string, not converted. An exception is logged,
        /// and the entries mapped before it are returned.
        /// </summary>
        private List<SearchModelLogEntry> MapLuceneDocToLogEntry(TopDocs searchResults)
        {
            List<SearchModelLogEntry> resultList = new();

            try
            {
                if (_indexSearcher == null)
                {
                    return resultList;
                }

                foreach (var match in searchResults.ScoreDocs)
                {
                    Document doc = _indexSearcher.Doc(match.Doc);
                    var result = new SearchModelLogEntry
                    {
                        Id = doc.Get("Id"),
                        Entry = doc.Get("Entry"),
                        DateTime = doc.Get("DateTime"),
                        Station = doc.Get("Station"),
                        Operator = doc.Get("Operator"),
                        Check = doc.Get("Check"),
                        IDVerificationStatus = doc.Get("IDVerificationStatus"),
                        IDMatchStatus = doc.Get("IDMatchStatus"),
                        Input = doc.Get("Input"),
                    };

                    resultList.Add(result);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return resultList;
        }
    }
}
