/*
 * Integration tests that drive StockDownloadService.Instance against a local history server
 * started by the class fixture, then check what lands in SymbolCache.Instance. The service and the
 * cache are both process-wide singletons, so each test instance hooks the service's Started and
 * Complete events in its constructor and unhooks them in Dispose. The handlers keep an ordered
 * log, store the last success flag and set a reset event. Tests wait on that event because a
 * download's outcome arrives through these events rather than through DownloadStock's return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Melsator.Finance.DataProvider;
using TALNONOR.Actions;
using TALNONOR.Domain;
using TALNONOR.Services;
using Xunit;

namespace TALNONOR.Tests
{
    /// <summary>
    /// Downloads against the stand-in server. WebClient raises its events on the caller's
    /// SynchronizationContext, so each test runs without xunit's.
    /// </summary>
    public class DownloadTests : IClassFixture<YahooServerFixture>, IDisposable
    {
        /// <summary>
        /// Handlers add to the log under a lock because completions can run on threads other than
        /// the test's.
        /// </summary>
        private readonly List<string> events = new List<string>();
        /// <summary>
        /// Set by the Complete handler; a timed wait on it that returns false shows that no
        /// completion arrived.
        /// </summary>
        private readonly ManualResetEvent completed = new ManualResetEvent(false);
        /// <summary>
        /// Stays null until a Complete event arrives, then holds that event's Success value.
        /// </summary>
        private bool? success;

        public DownloadTests()
        {
            // With no context, completion events do not need to be posted back to the test thread,
            // which may be blocked waiting for them.
            SynchronizationContext.SetSynchronizationContext(null);
            StockDownloadService.Instance.DownloadStarted += Service_DownloadStarted;
            StockDownloadService.Instance.DownloadComplete += Service_DownloadComplete;
        }

        public void Dispose()
        {
            // Handlers left on the shared service would keep writing into the log and reset event
            // of a finished test instance.
            StockDownloadService.Instance.DownloadStarted -= Service_DownloadStarted;
            StockDownloadService.Instance.DownloadComplete -= Service_DownloadComplete;
        }

        void Service_DownloadStarted(object sender, StockDownloadStartedEventArgs e)
        {
            lock (events) events.Add("Started " + e.Stock.Code);
        }

        void Service_DownloadComplete(object sender, DownloadCompleteEventArgs e)
        {
            lock (events) events.Add("Complete");
            success = e.Success;
            completed.Set();
        }

        [Fact]
        public void DownloadStockFillsTheSymbolCache()
        {
            // The second download starts before the first completes, and each is cached under its own code.
            CountdownEvent both = new CountdownEvent(2);
            // Counts both completions separately, because the single reset event cannot tell one
            // completion from two.
            EventHandler<DownloadCompleteEventArgs> count = delegate { both.Signal(); };
            StockDownloadService.Instance.DownloadComplete += count;
            try
            {
                StockDownloadService.Instance.DownloadStock(new Stock { Code = "BHP" }, DateTime.Today, false);
                StockDownloadService.Instance.DownloadStock(new Stock { Code = "CBA" }, DateTime.Today, false);
                // A 10-second upper bound; false means at least one completion never arrived.
                Assert.True(both.Wait(10000));
            }
            finally
            {
                StockDownloadService.Instance.DownloadComplete -= count;
            }
            // Both Started entries come before either Complete, so DownloadStock returns before
            // its download finishes and the two downloads overlap.
            Assert.Equal(new[] { "Started BHP", "Started CBA", "Complete", "Complete" }, events);
            Assert.True(success);
            Assert.Equal(3, SymbolCache.Instance.Get(new SymbolCacheRecord("CBA", DateTime.Today)).Count);
            // A lower-case symbol finds the record downloaded under the upper-case code, so cache
            // lookups ignore case.
            CommonDataProvider provider = SymbolCache.Instance.Get(new SymbolCacheRecord("bhp", DateTime.Today));
            Assert.Equal(5, provider.Count);
            // DATE holds OLE Automation dates as doubles, which FromOADate turns back into a
            // DateTime.
            Assert.Equal(new DateTime(2026, 12, 7), DateTime.FromOADate(provider["DATE"][0]));
            // Columns are looked up by name and hold one double per row, in row order.
            Assert.Equal(new[] { 39.60, 40.00, 40.70, 41.10, 41.50 }, provider["CLOSE"]);
            Assert.Equal(new[] { 39.90, 39.70, 40.10, 40.60, 41.20 }, provider["OPEN"]);
            Assert.Equal(4410000, provider["VOLUME"][1]);
            // The last row's ADJCLOSE equals that row's CLOSE, 41.50.
            Assert.Equal(41.50, provider["ADJCLOSE"][4]);
        }

        [Fact]
        public void UnknownSymbolCompletesWithoutSuccessAndThrowsItsError()
        {
            Stock stock = new Stock { Code = "NONE", CompanyName = "No Such Ltd", Exchange = "ASX" };
            // Waiting in the handler lets the error be recorded before DownloadStock returns.
            EventHandler<StockDownloadStartedEventArgs> wait = delegate { completed.WaitOne(10000); };
            StockDownloadService.Instance.DownloadStarted += wait;
            try
            {
                // The server's 404 comes back twice: as Success false in the Complete event, and
                // as the WebException that DownloadStock throws once the blocking handler returns.
                WebException error = Assert.Throws<WebException>(() => StockDownloadService.Instance.DownloadStock(stock, DateTime.Today, false));
                Assert.False(success);
                // The description's error text is the exception message, which carries the status
                // code.
                Assert.Contains("404", new DownloadErrorDescription(stock, error).Error);
                // A failed download leaves nothing in the cache for that symbol and day.
                Assert.False(SymbolCache.Instance.Contains(new SymbolCacheRecord("NONE", DateTime.Today)));
            }
            finally
            {
                StockDownloadService.Instance.DownloadStarted -= wait;
            }
        }

        [Fact]
        public void SymbolCacheSavesWhenAbsentOrOverwriting()
        {
            Assert.True(Directory.Exists(YahooServerFixture.CacheFolder));
            // The fixture's static constructor has already run Init, and a second Init throws, so
            // the cache can be set up only once per process.
            Assert.Throws<InvalidOperationException>(() => SymbolCache.Init(YahooServerFixture.CacheFolder));

            SymbolCache cache = SymbolCache.Instance;
            SymbolCacheRecord record = new SymbolCacheRecord("WES", DateTime.Today);
            // For an absent record, Contains is false and Get returns null rather than throwing.
            Assert.False(cache.Contains(record));
            Assert.Null(cache.Get(record));
            int changes = 0;
            EventHandler count = delegate { changes++; };
            cache.ContentChanged += count;
            try
            {
                CommonDataProvider oneRow = new CommonDataProvider(null);
                oneRow["DATE"] = new[] { 1.0 };
                CommonDataProvider twoRows = new CommonDataProvider(null);
                twoRows["DATE"] = new[] { 1.0, 2.0 };

                // Without the overwrite flag, a record already held for the symbol and day is
                // kept: "wes" and "WES" address the same record, the two-row data is ignored and
                // ContentChanged fires only for the first store.
                cache.EnsureRecord(oneRow, "wes");
                cache.EnsureRecord(twoRows, "WES");
                Assert.Equal(1, changes);
                Assert.Equal(1, cache.Get(record).Count);
                // Passing true replaces the record and raises ContentChanged again.
                cache.EnsureRecord(twoRows, "WES", true);
                Assert.Equal(2, changes);
                Assert.Equal(new[] { 1.0, 2.0 }, cache.Get(record)["DATE"]);
                // GetRecords lists each stored record by symbol and date.
                Assert.Contains(cache.GetRecords(), r => r.Symbol == "WES" && r.Date == DateTime.Today);
            }
            finally
            {
                cache.ContentChanged -= count;
            }
        }

        [Fact]
        public void CachedRecordIsUsedWithoutRequest()
        {
            CommonDataProvider provider = new CommonDataProvider(null);
            provider["DATE"] = new[] { 1.0 };
            // Stored under today's date, which is the date the DownloadStock call below asks for.
            SymbolCache.Instance.EnsureRecord(provider, "CACHED");

            // Unlike the other tests, this call omits the third argument, and the cached record
            // means no Started or Complete event is raised.
            StockDownloadService.Instance.DownloadStock(new Stock { Code = "CACHED" }, DateTime.Today);

            // A full second with no completion is taken to show that no request was made.
            Assert.False(completed.WaitOne(1000));
            Assert.Empty(events);
        }

        [Fact]
        public void CancelledDownloadThrowsAndCompletesNothing()
        {
            // Setting Cancel in a Started handler stops the download: DownloadStock throws
            // CancelException and no Complete event follows.
            EventHandler<StockDownloadStartedEventArgs> cancel = delegate(object sender, StockDownloadStartedEventArgs e) { e.Cancel = true; };
            StockDownloadService.Instance.DownloadStarted += cancel;
            try
            {
                Assert.Throws<CancelException>(() => StockDownloadService.Instance.DownloadStock(new Stock { Code = "CBA" }, DateTime.Today, false));
                // A full second with no completion shows that the cancelled download never ran.
                Assert.False(completed.WaitOne(1000));
            }
            finally
            {
                StockDownloadService.Instance.DownloadStarted -= cancel;
            }
        }
    }
}
