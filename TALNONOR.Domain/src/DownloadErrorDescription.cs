/*
 * Pairs a stock that failed to download with the exception raised, exposing the stock's code,
 * company name and exchange and the exception message as flat read-only values.
 */
using System;

namespace TALNONOR.Domain
{
    public class DownloadErrorDescription
    {
        private readonly Stock _stock;
        private readonly Exception _exception;

        public Stock Stock
        {
            get { return _stock; }
        }

        public string Code
        {
            get { return _stock.Code; }
        }

        public string Name
        {
            get { return _stock.CompanyName; }
        }

        public string Exchange
        {
            get { return _stock.Exchange;  }
        }

        public string Error
        {
            get { return _exception.Message; }
        }

        /// <summary>
        /// Both arguments must be non-null, because every getter dereferences them on each call.
        /// </summary>
        public DownloadErrorDescription(Stock stock, Exception exception)
        {
            _stock = stock;
            _exception = exception;
        }
    }
}
