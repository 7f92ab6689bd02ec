/*
 * Downloads a stock's price history from the web and stores the parsed result in the symbol cache,
 * through one shared instance. Each DownloadStock call replaces the stored stock, client and
 * error, starts an asynchronous request for the full history up to now, and then raises
 * DownloadStarted so a handler can cancel. The completion handler parses a successful response
 * into the cache, records any error and raises DownloadComplete unless the request was cancelled.
 * Progress events pass straight through.
 */
using System;
using System.Net;
using Melsator.Finance;
using Melsator.Finance.DataProvider;

namespace TALNONOR
{
    public class StockDownloadService
    {
        #region Singleton

        private static StockDownloadService _instance = new StockDownloadService();

        public static StockDownloadService Instance
        {
            get { return _instance; }
        }

        #endregion

        private YahooDataManager _dataManager;
        private WebClient _webClient;
        private Domain.Stock _stock;
        private Exception _error;

        public event EventHandler<Domain.DownloadCompleteEventArgs> DownloadComplete;
        public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;
        public event EventHandler<Domain.StockDownloadStartedEventArgs> DownloadStarted;

        public void DownloadStock(Domain.Stock stock, DateTime date)
        {
            DownloadStock(stock, date, true);
        }

        /// <summary>
        /// The date only forms the cache key; a cache hit returns before any request or event,
        /// after a new client has already been created.
        /// </summary>
        public void DownloadStock(Domain.Stock stock, DateTime date, bool useCache)
        {
            _stock = stock;
            _dataManager = new YahooDataManager();
            _webClient = new WebClient();
            _webClient.Proxy = DownloadService.Instance.ProxyFactory.CreateProxy();
            _webClient.DownloadDataCompleted += _webClient_DownloadDataCompleted;
            _webClient.DownloadProgressChanged += _webClient_DownloadProgressChanged;
            _error = null;

            if (useCache && Services.SymbolCache.Instance.Get(new Services.SymbolCacheRecord(stock.Code, date)) != null)
                return;

            // The request always spans DateTime.MinValue to now, whatever date is passed.
            Uri uri = new Uri(YahooDataManager.FormatUrl(stock.Code.Trim(), DateTime.MinValue, DateTime.Now));
            _webClient.DownloadDataAsync(uri, _stock);

            // Raised after the request has started, so a handler sees a download already in
            // flight.
            var downloadStartedEvent = new Domain.StockDownloadStartedEventArgs(stock);
            OnDownloadStarted(downloadStartedEvent);

            // Cancelling aborts the request and throws CancelException to the caller; an error
            // already recorded by completion is thrown instead.
            if (downloadStartedEvent.Cancel && _error == null)
            {
                _webClient.CancelAsync();
                throw new Actions.CancelException();
            }

            if (_error != null)
                throw _error;
        }

        void _webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            OnDownloadProgressChanged(e);
        }

        protected virtual void OnDownloadProgressChanged(DownloadProgressChangedEventArgs e)
        {
            EventHandler<DownloadProgressChangedEventArgs> handler = DownloadProgressChanged;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnDownloadStarted(Domain.StockDownloadStartedEventArgs e)
        {
            EventHandler<Domain.StockDownloadStartedEventArgs> handler = DownloadStarted;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnDownloadComplete(bool success)
        {
            EventHandler<Domain.DownloadCompleteEventArgs> handler = DownloadComplete;
            if (handler != null)
                handler(this, new Domain.DownloadCompleteEventArgs(success));
        }

        void _webClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            // Only a successful result is parsed into the symbol cache, under the code of the stock
            // that this request was made for.
            if (!e.Cancelled && e.Error == null)
            {
                var provider = Melsator.Finance.CSVReader.SimpleCSVReader.LoadYahooCSV(e.Result, null, true);
                // Reading UserState instead of _stock keeps that key right even if another call
                // has since replaced _stock.
                Services.SymbolCache.Instance.EnsureRecord(provider, ((Domain.Stock)e.UserState).Code, true);
            }

            _error = e.Error;

            // A cancelled request raises no DownloadComplete; otherwise success is true exactly
            // when there was no error.
            if(!e.Cancelled)
                OnDownloadComplete(e.Error == null && !e.Cancelled);
        }
    }
}
