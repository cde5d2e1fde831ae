/*
 * Wraps one shared PelneBexEngine index in static methods for four kinds of record: scan history,
 * business card contacts, ID cards with their activities, and verification log entries. Add and
 * update methods copy a model's properties into a list of stored AsField name/value pairs and hand
 * that list to the engine. Where a record is created, they stamp it with DateTime.Now.Ticks
 * written as a string. Search methods rewrite the user's term into a query string, then pass a
 * per-kind list of field names and int.MaxValue as the result limit. Delete methods remove
 * documents by a key field and then delete the files the records point to.
 */
using LanreviaLogHandler;
using WeltaTra.BindingConverters;
using WeltaTra.Models;
using PelneBex;
using Microsoft.Maui.ApplicationModel;

namespace WeltaTra.Utilities
{
    /// <summary>
    /// Holds no instance state. Every member is static and uses the one engine below, so calls from
    /// different screens read and write the same index.
    /// </summary>
    public class SearchUtility
    {
        /// <summary>
        /// Created by the field initializer, which runs before the static constructor body, so the
        /// engine object already exists when Initilaize is called on it there.
        /// </summary>
        private static PelneBexEngine _pelneBexEngine = new();
        /// <summary>
        /// Fields that scan history text searches pass to the engine. FilePath, DocumentTag and the
        /// other stored fields written by AddScanHistory are not in this list, so they are not
        /// handed over as search fields. IsBizCardDuplicateByName also passes this list when its
        /// caller gives null.
        /// </summary>
        private static List<string> _scanHistorySearchFields = new()
        {
            "FileName",
            "FileContent",
            "Destination"
        };

        /// <summary>
        /// The contact fields that business card searches match against until the contacts screen's
        /// filters replace them, and again after a reset.
        /// </summary>
        public static readonly string[] ContactSearchFields =
        [
            "FirstName",
            "LastName",
            "Title",
            "Company",
            "Address",
            "Email",
            "OfficePhone",
            "MobilePhone",
            "Fax",
            "Website",
            "Notes"
        ];

        /// <summary>
        /// A separate List copy of the array, so code that clears or refills this public list
        /// leaves ContactSearchFields intact for a later reset.
        /// </summary>
        public static List<string> BizCardSearchFields = [.. ContactSearchFields];

        /// <summary>
        /// Passed to every ID card search here and to SearchIDCardActivities. Rest, Iss,
        /// BanDuration, Incidents, LastVisit, AdditionalNotes, CustomAlertMessage and CreatedDate
        /// are written by AddIDCardIndexFile but are not listed. The list is public and mutable, so
        /// a change made anywhere affects every later search.
        /// </summary>
        public static List<string> IDCardSearchFields =
        [

            "PortraitImagePath",
            "Sex",
            "Expiration",
            "Eyes",
            "Status",
            "LIC",
            "LastName",
            "FirstName",
            "DOB",
            "DD",
            "FullIDImageFrontPath",
            "FullIDImageBackPath",
            "Address",
            "City",
            "State",
            "Zip",
            "Height",
            "Weight",
            "Class",
            "ClassEnd",
            "ReasonForBan"
        ];

        /// <summary>
        /// Text fields for SearchLogEntries. IDMatchStatus, Module, DateTime, SearchType and Id are
        /// stored by AddLogEntry but are not searched as text.
        /// </summary>
        private static List<string> _verificationEntrySearchFields =
        [
            "Input",
            "Entry",
            "Station",
            "Operator",
            "Check",
            "IDVerificationStatus"
        ];

        /// <summary>
        /// Runs once, before the first access to any static member, and points the engine at the
        /// SearchIndex folder resolved by GlobalUtility. If it throws, the runtime raises
        /// TypeInitializationException on that access and every later one, and the class stays
        /// unusable for the rest of the process.
        /// </summary>
        static SearchUtility()
        {
            _pelneBexEngine.Initilaize(GlobalUtility.GetRootFolderPath("SearchIndex"));
        }

        #region ScanHistory
        /// <summary>
        /// Indexes one scan as a new document. The Id is always a fresh Guid in N format (32 hex
        /// digits, no hyphens), so adding the same scan twice gives two documents rather than
        /// replacing one. The creation time goes under CreationDate, while the other record kinds
        /// here use CreatedDate.
        /// </summary>
        public static void AddScanHistory(SearchModelScanHistory modelScanHistory)
        {
            // Every value is stored as a string, which is why Pages and FileSize go through
            // ToString() and the current time is written as its tick count.
            List<AsField> fields =
            [
                new AsField(){ Name = "FileName", Value = modelScanHistory.FileName, FieldStore = true },
                new AsField(){ Name = "FileContent", Value = modelScanHistory.FileContent, FieldStore = true },
                new AsField(){ Name = "Destination", Value = modelScanHistory.Destination, FieldStore = true },
                new AsField(){ Name = "DocumentTag", Value = modelScanHistory.DocumentTag, FieldStore = true },
                new AsField(){ Name = "CreationDate", Value = DateTime.Now.Ticks.ToString(), FieldStore = true },
                new AsField(){ Name = "Pages", Value = modelScanHistory.Pages.ToString(), FieldStore = true },
                new AsField(){ Name = "FilePath", Value = modelScanHistory.FilePath, FieldStore = true },
                new AsField(){ Name = "FileType", Value = modelScanHistory.FileType, FieldStore = true },
                new AsField(){ Name = "FileSize", Value = modelScanHistory.FileSize.ToString(), FieldStore = true },
                new AsField(){ Name = "CloudFilePath", Value= modelScanHistory.CloudFilePath, FieldStore = true },
                new AsField(){ Name = "SearchType", Value = modelScanHistory.SearchType, FieldStore = true },
                new AsField(){ Name = "Id", Value = Guid.NewGuid().ToString("N"),  FieldStore = true }
            ];

            // Not wrapped in try/catch, so an engine failure reaches the caller, unlike the search
            // methods below, which return empty lists.
            _pelneBexEngine.PridaLioHistoryIndexDb(fields);
        }

        /// <summary>
        /// Removes the given scans from the index in one bulk call keyed on Id, then deletes the
        /// file at each scan's FilePath.
        /// </summary>
        public static void DeleteScanHistoryFromIndex(IEnumerable<ScanHistoryModel> scanHistories)
        {
            try
            {
                // The sequence is enumerated here and again in the loop below. A lazily built
                // IEnumerable therefore runs twice, and both passes only agree if its source does
                // not change in between.
                var ids = scanHistories.Select(e => e.Id).ToList();

                // The index is cleared before any file is touched. If this call throws, the catch
                // logs the error and no files are deleted, so no record is left pointing at a
                // removed file.
                _pelneBexEngine.DeleteDocumentsFromIndexBulk("Id", ids);


                // A failure on one file jumps to the catch. Files later in the sequence then stay
                // on disk, while their index entries are already gone.
                foreach (var history in scanHistories)
                {
                    GlobalUtility.DeleteFile(history.FilePath);
                }

            }
            catch (Exception e)
            {
                // The error is logged and swallowed, so the caller gets no signal that the delete
                // stopped part way.
                LogHandler.LogError(e);
            }
        }

        /// <summary>
        /// Searches scans created between startDate and endDate, across _scanHistorySearchFields.
        /// </summary>
        public static List<SearchModelScanHistory> SearchScanHistoryByCustomDate(string searchTerm, DateTime startDate, DateTime endDate)
        {
            try
            {
                // Only the exact empty string maps to the match-all "*". Any other term gets a
                // trailing "~", so "invoice" is sent as "invoice~". A null term is not equal to
                // string.Empty and interpolates to just "~", and a blank " " becomes " ~".
                var modifiedSearchTerm = (searchTerm == string.Empty) ? "*" : $"{searchTerm}~";

                return _pelneBexEngine.SearchScanHistoriesByCustomDate(modifiedSearchTerm, _scanHistorySearchFields, startDate, endDate, int.MaxValue);
            }
            catch
            {
                // Any exception, including one from the engine, yields an empty list, so callers
                // cannot tell "no matches" apart from a failed search.
                return new List<SearchModelScanHistory>();
            }
        }


        /// <summary>
        /// Same as the custom-date search, except the window is the integer dateRange handed to the
        /// engine as it is.
        /// </summary>
        public static List<SearchModelScanHistory> SearchScanHistoryByDateRange(string searchTerm, int dateRange)
        {
            try
            {
                // Date-range searches append "*" instead of "~", so "inv" is sent as "inv*". An
                // empty string still becomes "*".
                var modifiedSearchTerm = (searchTerm == string.Empty) ? "*" : $"{searchTerm}*";

                return _pelneBexEngine.SearchScanHistoriesByDateRange(modifiedSearchTerm, _scanHistorySearchFields, dateRange, int.MaxValue);
            }
            catch
            {
                return new List<SearchModelScanHistory>();
            }
        }

        /// <summary>
        /// Searches all scans with no date filter, in the order sortOption gives the engine. The
        /// term is rewritten as in SearchScanHistoryByCustomDate.
        /// </summary>
        public static List<SearchModelScanHistory> SearchScanHistory(string searchTerm, SortOption sortOption)
        {
            try
            {
                var modifiedSearchTerm = (searchTerm == string.Empty) ? "*" : $"{searchTerm}~";

                return _pelneBexEngine.SearchScanHistories(modifiedSearchTerm, _scanHistorySearchFields, sortOption, int.MaxValue);

            }
            catch
            {
                return new List<SearchModelScanHistory>();
            }
        }

        #endregion

        #region Business Cards

        /// <summary>
        /// Indexes a new business card. A null, empty or whitespace id produces a fresh Guid in N
        /// format; any other id is reused as given.
        /// </summary>
        public static void AddBizCardIndexFile(SearchModelBizCardContact bizCard, string id = "")
        {
            // The id is written back to bizCard.Id before indexing, so the caller can read the key
            // from its own object after the call.
            bizCard.Id = string.IsNullOrWhiteSpace(id) ? Guid.NewGuid().ToString("N") : id;

            // PathBack and PathFront are normalised so that null or whitespace paths are stored as
            // an empty string. Every other value is passed as read from the model. CreatedDate is
            // stamped with the current ticks.
            var fields = new List<AsField>
            {
                new AsField()
                {
                    Name = "Address",
                    Value = bizCard.Address,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "SearchType",
                    Value = bizCard.SearchType,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Email",
                    Value = bizCard.Email,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Fax",
                    Value = bizCard.Fax,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "OfficePhone",
                    Value = bizCard.OfficePhone.ToString(),
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "MobilePhone",
                    Value = bizCard.MobilePhone,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "FirstName",
                    Value = bizCard.FirstName,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Notes",
                    Value = bizCard.Notes,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "CreatedDate",
                    Value = DateTime.Now.Ticks.ToString(),
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "LastName",
                    Value = bizCard.LastName,
                    FieldStore = true
                },
                new AsField()
                {
                    Name = "Company",
                    Value = bizCard.Company,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Title",
                    Value = bizCard.Title,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Website",
                    Value = bizCard.Website,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "PathBack",
                    Value = string.IsNullOrWhiteSpace(bizCard.PathBack) == false ? bizCard.PathBack : string.Empty,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "PathFront",
                    Value = string.IsNullOrWhiteSpace(bizCard.PathFront) == false ? bizCard.PathFront : string.Empty,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Id",
                    Value = bizCard.Id,
                    FieldStore = true,
                }

            };

            // Engine exceptions propagate to the caller here, as in AddScanHistory.
            _pelneBexEngine.AddBizCardContactIndexDb(fields);
        }

        /// <summary>
        /// Rewrites the stored card whose Id field equals bizCard.Id, sending the full field set
        /// again. CreatedDate comes from the model rather than being restamped, so an edit keeps
        /// the original creation time only if the model carries the value read from the index.
        /// Paths are sent unchanged, without the empty-string normalisation that
        /// AddBizCardIndexFile applies.
        /// </summary>
        public static void UpdateBizCardIndexFile(SearchModelBizCardContact bizCard)
        {
            var fields = new List<AsField>
            {
                new AsField()
                {
                    Name = "Address",
                    Value = bizCard.Address,
                    FieldStore = true
                },
                new AsField()
                {
                    Name = "SearchType",
                    Value = bizCard.SearchType,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Email",
                    Value = bizCard.Email,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Fax",
                    Value = bizCard.Fax,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "OfficePhone",
                    Value = bizCard.OfficePhone.ToString(),
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "MobilePhone",
                    Value = bizCard.MobilePhone,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "FirstName",
                    Value = bizCard.FirstName,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Notes",
                    Value = bizCard.Notes,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "CreatedDate",
                    Value = bizCard.CreatedDate,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "LastName",
                    Value = bizCard.LastName,
                    FieldStore = true
                },
                new AsField()
                {
                    Name = "Company",
                    Value = bizCard.Company,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Title",
                    Value = bizCard.Title,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Website",
                    Value = bizCard.Website,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "PathBack",
                    Value = bizCard.PathBack,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "PathFront",
                    Value = bizCard.PathFront,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Id",
                    Value = bizCard.Id.ToString(),
                    FieldStore = true,
                }
            };

            // Id is both the field the engine matches on and one of the fields written, so the
            // stored key stays the same across updates.
            _pelneBexEngine.UpdateBizCardContactData(fields, "Id", bizCard.Id.ToString());
        }

        /// <summary>
        /// Returns the engine's result directly. The nullable return type allows for no card being
        /// found.
        /// </summary>
        public static SearchModelBizCardContact? GetBizCardContactById(string id)
        {
            return _pelneBexEngine.GetBizCardContactById(id);
        }

        /// <summary>
        /// Looks up a card by email through the engine, with no rewriting of the address and no
        /// try/catch.
        /// </summary>
        public static SearchModelBizCardContact? GetBizCardContactByEmail(string email)
        {
            return _pelneBexEngine.GetBizCardByEmail(email);
        }

        /// <summary>
        /// Removes the cards from the index by Id in one bulk call, then deletes each card's front
        /// and back image files.
        /// </summary>
        public static void DeleteBusinessCardContact(List<BizCardContactModel> bizCardContacts)
        {
            try
            {
                var ids = bizCardContacts.Select(e => e.Id).ToList();

                // As with scan history, files are only touched after this bulk delete succeeds. An
                // exception at any point stops the loop and is logged, not rethrown.
                _pelneBexEngine.DeleteDocumentsFromIndexBulk("Id", ids);


                foreach (var contact in bizCardContacts)
                {
                    GlobalUtility.DeleteFile(contact.PathFront, contact.PathBack);
                }

            }
            catch (Exception e)
            {
                LogHandler.LogError(e);
            }
        }

        /// <summary>
        /// Searches cards created between the two dates across BizCardSearchFields as they stand at
        /// call time, so a filter set on that list changes what this matches.
        /// </summary>
        public static List<SearchModelBizCardContact> SearchBizCardContactsCustomDate(string searchTerm, DateTime startDate, DateTime endDate)
        {
            try
            {
                // Only string.Empty becomes "*". Other terms get "~", so "acme" becomes "acme~".
                var modifiedSearchTerm = (searchTerm == string.Empty) ? "*" : $"{searchTerm}~";

                return _pelneBexEngine.SearchBizCardContactsByCustomDate(modifiedSearchTerm, BizCardSearchFields, startDate, endDate, int.MaxValue);
            }
            catch
            {
                return new List<SearchModelBizCardContact>();
            }
        }

        /// <summary>
        /// Date-range variant for cards. Non-empty terms get "*" appended, so "ann" becomes "ann*".
        /// </summary>
        public static List<SearchModelBizCardContact> SearchBizCardContactsByDateRange(string searchTerm, int dateRange)
        {
            try
            {
                var modifiedSearchTerm = (searchTerm == string.Empty) ? "*" : $"{searchTerm}*";

                return _pelneBexEngine.SearchBizCardContactsByDateRange(modifiedSearchTerm, BizCardSearchFields, dateRange, int.MaxValue);
            }
            catch
            {
                return new List<SearchModelBizCardContact>();
            }
        }

        /// <summary>
        /// Unlike the date-based card searches, this one also turns null or whitespace terms into
        /// "*". A term of "  " therefore lists every card instead of being sent as "  ~".
        /// </summary>
        public static List<SearchModelBizCardContact> SearchBizCardContacts(string searchTerm, SortOption sortOption)
        {
            try
            {
                var modifiedSearchTerm = string.IsNullOrWhiteSpace(searchTerm) ? "*" : $"{searchTerm}~";

                return _pelneBexEngine.SearchBizCardContacts(modifiedSearchTerm, BizCardSearchFields, sortOption, int.MaxValue);
            }
            catch
            {
                return new List<SearchModelBizCardContact>();
            }
        }

        public static bool IsBizCardDuplicateByEmail(string email)
        {
            var duplicateResult = _pelneBexEngine.FindDuplicateByEmail(email);
            // This parses as (Count is 0) == false, so the result is true when the engine returns
            // one or more matches and false when it returns none.
            return duplicateResult.Count is 0 == false;
        }

        /// <summary>
        /// Checks for existing cards with the given first and last name over indexFields, or over
        /// _scanHistorySearchFields when the caller passes null. Returns true for one or more
        /// matches.
        /// </summary>
        public static bool IsBizCardDuplicateByName(string firstName, string lastName, List<string>? indexFields)
        {
            var duplicateResult = _pelneBexEngine.FindDuplicateByName(firstName, lastName, indexFields ?? _scanHistorySearchFields);
            return duplicateResult.Count > 0;
        }

        #endregion


        #region ID Cards

        /// <summary>
        /// Indexes a new ID card, stamping CreatedDate with the current ticks and starting Scans at
        /// the string "1". No Id field is written; cards are keyed by DD, which
        /// UpdateIDCardIndexFile, DeleteIDCards and the activity records all use. This method does
        /// not look for an existing DD before adding.
        /// </summary>
        public static void AddIDCardIndexFile(SearchModelIDCard idCard)
        {
            var fields = new List<AsField>()
            {
                new AsField()
                {
                    Name = "PortraitImagePath",
                    Value = idCard.PortraitImagePath,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Sex",
                    Value = idCard.Sex,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Expiration",
                    Value = idCard.Expiration,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Eyes",
                    Value = idCard.Eyes,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Status",
                    Value = idCard.Status,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "LIC",
                    Value = idCard.LIC,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "LastName",
                    Value = idCard.LastName,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "FirstName",
                    Value = idCard.FirstName,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "DOB",
                    Value = idCard.DOB,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "DD",
                    Value = idCard.DD,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "FullIDImageFrontPath",
                    Value = idCard.FullIDImageFrontPath,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "FullIDImageBackPath",
                    Value = idCard.FullIDImageBackPath,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Address",
                    Value = idCard.Address,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "State",
                    Value = idCard.State,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "City",
                    Value = idCard.City,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Zip",
                    Value = idCard.Zip.ToString(),
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Height",
                    Value = idCard.Height,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Weight",
                    Value = idCard.Weight,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Rest",
                    Value = idCard.Rest,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Class",
                    Value = idCard.Class,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "ClassEnd",
                    Value = idCard.ClassEnd,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "ReasonForBan",
                    Value = idCard.ReasonForBan,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "BanDuration",
                    Value = idCard.BanDuration,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Incidents",
                    Value = idCard.Incidents,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "LastVisit",
                    Value = idCard.LastVisit,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "AdditionalNotes",
                    Value = idCard.AdditionalNotes,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "CustomAlertMessage",
                    Value = idCard.CustomAlertMessage,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "CreatedDate",
                    Value = DateTime.Now.Ticks.ToString(),
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "SearchType",
                    Value = idCard.SearchType,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Iss",
                    Value = idCard.Iss,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Scans",
                    Value = "1",
                    FieldStore = true,
                },

            };

            // Engine errors propagate to the caller.
            _pelneBexEngine.AddIDCardIndexDb(fields);
        }

        /// <summary>
        /// Rewrites the card whose DD field equals idCard.DD. CreatedDate and Scans are both taken
        /// from the model, and this method does not increment Scans. A caller that wants to count
        /// another scan must set it before calling.
        /// </summary>
        public static void UpdateIDCardIndexFile(SearchModelIDCard idCard)
        {
            var fields = new List<AsField>()
            {
                new AsField()
                {
                    Name = "PortraitImagePath",
                    Value = idCard.PortraitImagePath,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Sex",
                    Value = idCard.Sex,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Expiration",
                    Value = idCard.Expiration,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Eyes",
                    Value = idCard.Eyes,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Status",
                    Value = idCard.Status,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "LIC",
                    Value = idCard.LIC,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "LastName",
                    Value = idCard.LastName,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "FirstName",
                    Value = idCard.FirstName,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "DOB",
                    Value = idCard.DOB,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "DD",
                    Value = idCard.DD,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "FullIDImageFrontPath",
                    Value = idCard.FullIDImageFrontPath,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "FullIDImageBackPath",
                    Value = idCard.FullIDImageBackPath,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Address",
                    Value = idCard.Address,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "State",
                    Value = idCard.State,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "City",
                    Value = idCard.City,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Zip",
                    Value = idCard.Zip.ToString(),
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Height",
                    Value = idCard.Height,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Weight",
                    Value = idCard.Weight,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Rest",
                    Value = idCard.Rest,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Class",
                    Value = idCard.Class,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "ClassEnd",
                    Value = idCard.ClassEnd,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "ReasonForBan",
                    Value = idCard.ReasonForBan,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "BanDuration",
                    Value = idCard.BanDuration,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Incidents",
                    Value = idCard.Incidents,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "LastVisit",
                    Value = idCard.LastVisit,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "AdditionalNotes",
                    Value = idCard.AdditionalNotes,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "CustomAlertMessage",
                    Value = idCard.CustomAlertMessage,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "CreatedDate",
                    Value = idCard.CreatedDate,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "SearchType",
                    Value = idCard.SearchType,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Iss",
                    Value = idCard.Iss,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Scans",
                    Value = idCard.Scans,
                    FieldStore = true,
                },
            };

            // The match uses the DD value currently on the model. If a caller changes DD before
            // updating, the engine looks up the new value, not the card stored under the old one.
            _pelneBexEngine.UpdateIDCard(fields, "DD", idCard.DD);
        }

        public static SearchModelIDCard? GetIDCardContactById(string id)
        {
            return _pelneBexEngine.GetIDCardById(id);
        }

        /// <summary>
        /// Deletes the cards by DD in one bulk call. Then, for each card, it deletes the front,
        /// back and portrait images and every activity whose IDActivityDD equals that DD.
        /// </summary>
        public static void DeleteIDCards(List<SearchModelIDCard> iDCards)
        {
            try
            {
                // DD is the key here because ID card documents carry no Id field.
                var ids = iDCards.Select(e => e.DD).ToList();

                _pelneBexEngine.DeleteDocumentsFromIndexBulk("DD", ids);


                foreach (var card in iDCards)
                {
                    GlobalUtility.DeleteFile(card.FullIDImageFrontPath, card.FullIDImageBackPath, card.PortraitImagePath);
                    // DeleteIDCardActivitiesByDD swallows its own exceptions, so a failed activity
                    // delete does not stop the loop. A failing image delete on the line above does
                    // stop it.
                    DeleteIDCardActivitiesByDD(card.DD);
                }

            }
            catch (Exception e)
            {
                LogHandler.LogError(e);
            }
        }

        /// <summary>
        /// Custom-date ID card search. Only string.Empty becomes "*", and other terms get "~".
        /// </summary>
        public static List<SearchModelIDCard> SearchIDCardsCustomDate(string searchTerm, DateTime startDate, DateTime endDate)
        {
            try
            {
                var modifiedSearchTerm = (searchTerm == string.Empty) ? "*" : $"{searchTerm}~";

                return _pelneBexEngine.SearchIDCardsByCustomDate(modifiedSearchTerm, IDCardSearchFields, startDate, endDate, int.MaxValue);
            }
            catch
            {
                return new List<SearchModelIDCard>();
            }
        }

        /// <summary>
        /// Date-range ID card search. Non-empty terms get "*" appended.
        /// </summary>
        public static List<SearchModelIDCard> SearchIDCardsByDateRange(string searchTerm, int dateRange)
        {
            try
            {
                var modifiedSearchTerm = (searchTerm == string.Empty) ? "*" : $"{searchTerm}*";

                return _pelneBexEngine.SearchIDCardsByDateRange(modifiedSearchTerm, IDCardSearchFields, dateRange, int.MaxValue);
            }
            catch
            {
                return new List<SearchModelIDCard>();
            }
        }

        /// <summary>
        /// statusValue defaults to -1 and is passed to the engine unchanged. Null or whitespace
        /// terms become "*", and other terms get "~".
        /// </summary>
        public static List<SearchModelIDCard> SearchIDCards(string searchTerm, SortOption sortOption, int statusValue = -1)
        {
            try
            {
                var modifiedSearchTerm = (string.IsNullOrWhiteSpace(searchTerm)) ? "*" : $"{searchTerm}~";

                return _pelneBexEngine.SearchIDCards(modifiedSearchTerm, IDCardSearchFields, sortOption, statusValue, int.MaxValue);
            }
            catch
            {
                return new List<SearchModelIDCard>();
            }
        }



        /// <summary>
        /// Searches activities. The term is sent exactly as typed, with no suffix, and blank or
        /// null terms become "*". The field list passed is IDCardSearchFields.
        /// </summary>
        public static List<IDActivity> SearchIDCardActivities(string searchTerm, SortOption sortOption)
        {
            try
            {
                var modifiedSearchTerm = (string.IsNullOrWhiteSpace(searchTerm)) ? "*" : $"{searchTerm}";

                return _pelneBexEngine.SearchIDActivities(modifiedSearchTerm, IDCardSearchFields, sortOption, int.MaxValue);
            }
            catch
            {
                return new List<IDActivity>();
            }
        }





        /// <summary>
        /// Removes every activity whose IDActivityDD equals the given value, which DeleteIDCards
        /// supplies as a card's DD. Exceptions are swallowed without logging, so callers never
        /// learn of a failure.
        /// </summary>
        public static void DeleteIDCardActivitiesByDD(string id)
        {
            try
            {

                _pelneBexEngine.DeleteDocumentsFromIndex("IDActivityDD", id);

            }
            catch
            {

            }
        }


        /// <summary>
        /// Removes one activity by its Guid. Failures are ignored without logging, as in
        /// DeleteIDCardActivitiesByDD.
        /// </summary>
        public static void DeleteIDCardActivitiesById(string id)
        {
            try
            {

                // Deletes by the IDActivityGuid field that AddIDCardActivityIndexFile writes on
                // each activity.
                _pelneBexEngine.DeleteDocumentsFromIndex("IDActivityGuid", id);

            }
            catch
            {

            }
        }

        /// <summary>
        /// Adds an activity linked to its ID card through IDActivityDD. DeleteIDCardActivitiesByDD
        /// removes activities by that same field.
        /// </summary>
        public static void AddIDCardActivityIndexFile(IDActivity activity)
        {
            var fields = new List<AsField>()
            {
                new AsField()
                {
                    // The assignment expression writes a new Guid into activity.IDActivityGuid and
                    // uses the same value for the field. After the call, the caller's object holds
                    // the key that UpdaeIDCardActivity and DeleteIDCardActivitiesById match on.
                    // Any Guid already on the object is replaced.
                    Name = "IDActivityGuid",
                    Value = activity.IDActivityGuid = Guid.NewGuid().ToString("N"),
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "ActivityExpiryTime",
                    Value = activity.ActivityExpiryTime,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "CreatedDate",
                    Value = DateTime.Now.Ticks.ToString(),
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "IDActivityDD",
                    Value = activity.IDActivityDD,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "ActivityLog",
                    Value = activity.ActivityLog,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "ActivityNote",
                    Value = activity.ActivityNote,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "ActivityType",
                    Value = activity.ActivityType,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "SearchType",
                    Value = activity.SearchType,
                    FieldStore = true,
                },
            };

            // Engine errors propagate to the caller.
            _pelneBexEngine.AddIDCardActivityIndexDb(fields);
        }

        /// <summary>
        /// Rewrites the activity whose IDActivityGuid matches, so the object must carry the Guid
        /// set by AddIDCardActivityIndexFile. CreatedDate is written from ActivityCreatedDate, so
        /// the original time is kept only if the caller loaded it into that property.
        /// </summary>
        public static void UpdaeIDCardActivity(IDActivity activity)
        {
            var fields = new List<AsField>()
            {
                new AsField()
                {
                    Name = "IDActivityGuid",
                    Value = activity.IDActivityGuid,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "CreatedDate",
                    Value = activity.ActivityCreatedDate,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "ActivityType",
                    Value = activity.ActivityType,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "ActivityNote",
                    Value = activity.ActivityNote,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "ActivityExpiryTime",
                    Value = activity.ActivityExpiryTime,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "SearchType",
                    Value = activity.SearchType,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "ActivityLog",
                    Value = activity.ActivityLog,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "IDActivityDD",
                    Value = activity.IDActivityDD,
                    FieldStore = true,
                },
            };

            // IDActivityGuid is both the match key and a rewritten field, so its value stays the
            // same across updates.
            _pelneBexEngine.UpdateIDCardActivityIndexDb(fields, "IDActivityGuid", activity.IDActivityGuid);
        }

        /// <summary>
        /// Passes the id straight to the engine. Unlike the card getters, the return type is not
        /// marked nullable.
        /// </summary>
        public static IDActivity GetIDActivityById(string id)
        {
            return _pelneBexEngine.GetIDActivityById(id);
        }


        #endregion

        #region Log Entries

        /// <summary>
        /// Indexes one verification log entry with a fresh N-format Guid as Id and the current time
        /// in ticks under DateTime. Both status values are written with ToString().
        /// </summary>
        public static void AddLogEntry(SearchModelLogEntry logEntry)
        {
            var fields = new List<AsField>()
            {
                new AsField()
                {
                    // Module is always the integer value of LogModule.ID as a string, and
                    // DeleteLogEntries removes entries by that same value.
                    Name = "Entry",
                    Value = logEntry.Entry,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "DateTime",
                    Value = DateTime.Now.Ticks.ToString(),
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Station",
                    Value = logEntry.Station,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Operator",
                    Value = logEntry.Operator,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Check",
                    Value = logEntry.Check,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "IDVerificationStatus",
                    Value = logEntry.IDVerificationStatus.ToString(),
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "IDMatchStatus",
                    Value = logEntry.IDMatchStatus.ToString(),
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Input",
                    Value = logEntry.Input,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Module",
                    Value = ((int)LogModule.ID).ToString(),
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "SearchType",
                    Value = logEntry.SearchType,
                    FieldStore = true,
                },
                new AsField()
                {
                    Name = "Id",
                    Value = Guid.NewGuid().ToString("N"),
                    FieldStore = true,
                }
            };

            _pelneBexEngine.AddLogEntryIndexDb(fields);
        }

        /// <summary>
        /// Deletes every document whose Module field equals the LogModule.ID number, which includes
        /// each entry written by AddLogEntry. Errors are logged, not thrown.
        /// </summary>
        public static void DeleteLogEntries()
        {
            try
            {
                _pelneBexEngine.DeleteDocumentsFromIndex("Module", ((int)LogModule.ID).ToString());
            }
            catch (Exception e)
            {
                LogHandler.LogError(e);
            }
        }

        /// <summary>
        /// dayRange and result default to null and are passed through to the engine as optional
        /// filters. Only an exact empty term maps to "*", and other terms get "~".
        /// </summary>
        public static List<SearchModelLogEntry> SearchLogEntries(string searchTerm, SortOption sortOption, int? dayRange = default, string? result = default)
        {
            try
            {
                var modifiedSearchTerm = (searchTerm == string.Empty) ? "*" : $"{searchTerm}~";

                return _pelneBexEngine.SearchLogEntries(modifiedSearchTerm, _verificationEntrySearchFields, sortOption, dayRange, result, int.MaxValue);
            }
            catch
            {
                return new List<SearchModelLogEntry>();
            }
        }

        /// <summary>
        /// An empty term becomes "*", with MostRecent ordering and no day or result filter. Returns
        /// an empty list on failure, because SearchLogEntries catches every exception.
        /// </summary>
        public static List<SearchModelLogEntry> GetAllLogEntries()
        {
            return SearchLogEntries(string.Empty, SortOption.MostRecent);
        }

        public static List<VerificationEntry> GetAllVerificationEntries(SortOption sortOption = SortOption.MostRecent, int? dayRange = default, string? result = default)
        {
            // DateTime holds ticks as a string. When it parses, it is shown with the "g" pattern
            // (short date plus short time in the current culture); otherwise the raw string is
            // kept. A status that does not parse as an int falls back to 3 for verification and 2
            // for match before the cast.
            return SearchLogEntries(string.Empty, sortOption, dayRange, result)
                .Select(e => new VerificationEntry()
                {
                    Entry = e.Entry,
                    DateTime = long.TryParse(e.DateTime, out var ticks) ? new DateTime(ticks).ToString("g") : e.DateTime,
                    Station = e.Station,
                    Operator = e.Operator,
                    Check = e.Check,
                    IDVerificationStatus = (IDVerificationStatus)(int.TryParse(e.IDVerificationStatus, out var verificationStatusInt) ? verificationStatusInt : 3),
                    IDMatchStatus = (IDMatchStatus)(int.TryParse(e.IDMatchStatus, out var matchStatus) ? matchStatus : 2),
                    Input = e.Input,
                }).ToList();
        }

        /// <summary>
        /// Deletes log entries stamped before now minus days. With days = 30, an entry 31 days old
        /// is deleted and one 29 days old is kept. days = 0 removes everything stamped before this
        /// moment, and a negative value moves the threshold into the future.
        /// </summary>
        public static void DeleteLogEntriesOlderThan(int days)
        {
            try
            {
                var thresholdDate = DateTime.Now.AddDays(-days);
                // Loads every entry through the search path, so a failed search yields an empty
                // list and nothing is deleted. Entries whose DateTime is not a tick number fail
                // the TryParse and are never selected.
                var idsToDelete = GetAllLogEntries()
                    .Where(e => long.TryParse(e.DateTime, out var ticks) && new DateTime(ticks) < thresholdDate)
                    .Select(e => e.Id)
                    .ToList();

                // Skips the engine call when no entry is old enough.
                if (!idsToDelete.Any()) return;

                // Bulk delete by the Id that each entry received in AddLogEntry.
                _pelneBexEngine.DeleteDocumentsFromIndexBulk("Id", idsToDelete);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }


        #endregion



    }
}
