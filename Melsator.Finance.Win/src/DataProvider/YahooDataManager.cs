using System;
using System.Configuration;
using System.Globalization;

namespace Melsator.Finance.DataProvider
{
    /// <summary>
    /// Data manager of the Yahoo daily price history, served as CSV.
    /// </summary>
    public class YahooDataManager : DataManagerBase
    {
        /// <summary>
        /// Used when the YahooServer key of appSettings is absent.
        /// </summary>
        private const string DefaultServer = "http://ichart.finance.yahoo.com";

        /// <summary>
        /// The address of the daily price history of the symbol from start to end. The server is
        /// the YahooServer key of appSettings in the running program's .config.
        /// </summary>
        public static string FormatUrl(string symbol, DateTime start, DateTime end)
        {
            string server = ConfigurationManager.AppSettings["YahooServer"];
            if (string.IsNullOrEmpty(server))
                server = DefaultServer;
            // Months are counted from 0.
            return string.Format(CultureInfo.InvariantCulture,
                "{0}/table.csv?s={1}&a={2}&b={3}&c={4}&d={5}&e={6}&f={7}&g=d&ignore=.csv",
                server.TrimEnd('/'), Uri.EscapeDataString(symbol),
                start.Month - 1, start.Day, start.Year, end.Month - 1, end.Day, end.Year);
        }
    }
}
