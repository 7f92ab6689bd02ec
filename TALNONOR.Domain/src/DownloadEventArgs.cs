/*
 * DownloadCompleteEventArgs carries whether a download succeeded. StockDownloadStartedEventArgs
 * carries the stock about to be fetched and inherits Cancel from CancelEventArgs.
 */
using System;
using System.ComponentModel;

namespace TALNONOR.Domain
{
    public class DownloadCompleteEventArgs : EventArgs
    {
        private readonly bool success;

        public DownloadCompleteEventArgs(bool success)
        {
            this.success = success;
        }

        public bool Success
        {
            get { return success; }
        }
    }

    /// <summary>
    /// A handler may set Cancel to stop the download.
    /// </summary>
    public class StockDownloadStartedEventArgs : CancelEventArgs
    {
        private readonly Stock stock;

        public StockDownloadStartedEventArgs(Stock stock)
        {
            this.stock = stock;
        }

        public Stock Stock
        {
            get { return stock; }
        }
    }
}
