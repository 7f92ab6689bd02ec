/*
 * Keeps a directory-backed cache of per-symbol, per-day data provider snapshots, each stored as a
 * binary file named from the upper-cased symbol and a yyMMdd date. The single shared instance must
 * be created through Init before Instance returns anything but null. EnsureRecord writes today's
 * snapshot only when the file is absent or overwriting is allowed, then raises ContentChanged. Get
 * loads a file back into a new provider, and GetRecords rebuilds record keys by parsing the file
 * names found in the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Melsator.Finance.DataProvider;

namespace TALNONOR.Services
{
    public class SymbolCache
    {
        private static SymbolCache _instance = null;
        private string _directory = null;

        public static SymbolCache Instance {
            get { return _instance; }
        }

        public event EventHandler ContentChanged;

        private SymbolCache(string directory)
        {
            _directory = directory;
        }

        /// <summary>
        /// A second call throws, and the lock keeps concurrent calls from both creating an
        /// instance.
        /// </summary>
        public static void Init(string cacheDirectory)
        {
            lock (typeof(SymbolCache))
            {
                if (_instance != null)
                    throw new InvalidOperationException("Cache is already initialized");

                if (!Directory.Exists(cacheDirectory))
                    Directory.CreateDirectory(cacheDirectory);

                _instance = new SymbolCache(cacheDirectory);
            }
        }

        public void EnsureRecord(CommonDataProvider provider, string symbol, bool canOverwrite)
        {
            // The key always uses today's date, so at most one snapshot per symbol per day is
            // kept.
            SymbolCacheRecord record = new SymbolCacheRecord(symbol, DateTime.Today);
            if (!Contains(record) || canOverwrite)
            {
                provider.SaveBinary(GetFileName(record));
                OnContentChanged();
            }
        }

        public void EnsureRecord(CommonDataProvider provider, string symbol)
        {
            EnsureRecord(provider, symbol, false);
        }

        protected virtual void OnContentChanged()
        {
        	// Copying the delegate first keeps an unsubscribe between the check and the call from
        	// invoking null.
        	EventHandler handler = ContentChanged;
			if (handler != null) handler(this, EventArgs.Empty);
        }

        private string GetFileName(SymbolCacheRecord record)
        {
            // Upper-casing makes symbols that differ only in case share one file, e.g. "abc" and
            // "ABC" both map to "ABC_" plus six date digits.
            return Path.Combine(_directory, String.Format("{0}_{1:yyMMdd}.cache", record.Symbol.ToUpper(), record.Date));
        }

        public bool Contains(SymbolCacheRecord record)
        {
            return File.Exists(GetFileName(record));
        }

        public CommonDataProvider Get(SymbolCacheRecord record)
        {
            if (!Contains(record)) return null;
            else return Load(record);
        }

        private CommonDataProvider Load(SymbolCacheRecord record)
        {
            CommonDataProvider provider = new CommonDataProvider(null);
            provider.LoadBinary(GetFileName(record));
            return provider;
        }

        public IList<SymbolCacheRecord> GetRecords()
        {
            IList<SymbolCacheRecord> list = new List<SymbolCacheRecord>();
            foreach (string fileName in Directory.GetFiles(_directory))
                list.Add(CreateSymbolCacheRecord(fileName));
            return list;
        }

        private SymbolCacheRecord CreateSymbolCacheRecord(string fileName)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            // The symbol is the text before the first underscore; a name without six digits after
            // it leaves the date empty, and ParseExact then throws.
            Match m = Regex.Match(name, @"(?<code>[^_]+)_(?<date>\d{6})");
            string symbol = m.Groups["code"].Value;
            string dateStr = m.Groups["date"].Value;
            DateTime date = DateTime.ParseExact(dateStr, "yyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            return new SymbolCacheRecord(symbol, date);
        }
    }
}
