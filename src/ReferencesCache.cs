/*
 * Process-wide store that keeps results in this runtime while callers hold only string ids.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Ralvevex.Netcore.Core
{
    public class ReferencesCache
    {
        /// <summary>
        /// The dictionary is static, so every instance shares the same entries.
        /// </summary>
        private static Dictionary<string, object> ReferencesCacheDict = new Dictionary<string, object>();
        private static ReferencesCache _instance;

        public static ReferencesCache GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ReferencesCache();
            }
            return _instance;
        }

        public String CacheReference(Object reference)
        {
            // Each call creates a fresh GUID key, so caching the same object twice gives two ids,
            // and each id must be deleted separately.
            Guid referenceId = Guid.NewGuid();
            String guidString = referenceId.ToString();
            ReferencesCacheDict.Add(guidString, reference);
            return guidString;
        }

        public Object ResolveReference(String guidString)
        {
            // An unknown id makes the indexer throw KeyNotFoundException.
            return ReferencesCacheDict[guidString];
        }

        public Boolean DeleteReference(String guidString)
        {
            // Returns false when the id is not present.
            return ReferencesCacheDict.Remove(guidString);
        }
    }
}
