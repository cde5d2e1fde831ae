using System;                          // for Exception
using System.IO;                       // for Stream, StreamReader
using System.Threading.Tasks;          // for Task, async/await
using System.Collections.Generic;      // for Dictionary<TKey,TValue>, IEnumerable<>, etc.
using System.Linq;                     // for ToDictionary and LINQ extensions
using System.Collections.Concurrent;

using RalbeNor;


namespace RalbeNor
{
    public static class  FileOperations
    {
        private static ConcurrentDictionary<string, Dictionary<string, string>> cachedDictionaries
                = new ConcurrentDictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// The first call for each list file loads and caches it; later calls only do a lookup.
        /// </summary>
        public static async Task<bool> IsTermInList(string listFileName, string term)
        {
            // try get existing, else load and add
            if (!cachedDictionaries.TryGetValue(listFileName, out var dict))
            {
                dict = await LoadSimpleDictionaryFromFile(listFileName);
                // Concurrent first calls may each load the file, and TryAdd keeps whichever result
                // arrives first. An empty result from a failed load is cached too, so it is not
                // retried.
                cachedDictionaries.TryAdd(listFileName, dict);
            }
            return ContainsTerm(dict, term);
        }

        /// <summary>
        /// The match ignores case because the dictionary was built with an ignore-case comparer.
        /// </summary>
        private static bool ContainsTerm(Dictionary<string, string> dictionary, string term)
        {
            return dictionary.ContainsKey(term);
        }

        private static async Task<Dictionary<string, string>> LoadSimpleDictionaryFromFile(string assetFileName)
        {
            string fileContent = string.Empty;

            try
            {
                // Open the asset stream
                using Stream stream = await Microsoft.Maui.Storage.FileSystem.OpenAppPackageFileAsync(Config.assetsPath + assetFileName);
                using StreamReader reader = new StreamReader(stream);
                fileContent = reader.ReadToEnd();
                // An empty file yields an empty list, so every term reports false.
                if (fileContent.Length == 0)
                    return new Dictionary<string, string>();

                // Each comma- or line-separated entry becomes a case-insensitive key mapped to itself
                var result = fileContent
                    .Split(new[] { TextStrings.commaToken, TextStrings.lineFeed }, StringSplitOptions.RemoveEmptyEntries)
                    .Distinct(StringComparer.InvariantCultureIgnoreCase)
                    .ToDictionary(entry => entry, StringComparer.InvariantCultureIgnoreCase);
                return result;
            }
            catch (Exception ex)
            {
            }

            // Any exception lands here, including a missing asset, and gives an empty list.
            return new Dictionary<string, string>();
        }

    }
}
