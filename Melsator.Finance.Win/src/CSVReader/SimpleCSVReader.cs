using System;
using System.Globalization;
using System.Text;
using Melsator.Finance.DataProvider;

namespace Melsator.Finance.CSVReader
{
    /// <summary>
    /// Reads price history in CSV form into a data provider.
    /// </summary>
    public class SimpleCSVReader
    {
        private static readonly string[] SeriesNames = { "DATE", "OPEN", "HIGH", "LOW", "CLOSE", "VOLUME", "ADJCLOSE" };

        /// <summary>
        /// Parses the Yahoo history CSV (header Date,Open,High,Low,Close,Volume,Adj Close, one row
        /// a day, newest first) into a new provider. With ascending the rows are put oldest first.
        /// </summary>
        public static CommonDataProvider LoadYahooCSV(byte[] csv, DataManagerBase manager, bool ascending)
        {
            string[] lines = Encoding.UTF8.GetString(csv).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            int rows = Math.Max(lines.Length - 1, 0);
            double[][] values = new double[SeriesNames.Length][];
            for (int s = 0; s < values.Length; s++)
                values[s] = new double[rows];

            for (int r = 0; r < rows; r++)
            {
                string[] fields = lines[r + 1].Split(',');
                int row = ascending ? rows - 1 - r : r;
                values[0][row] = DateTime.ParseExact(fields[0].Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture).ToOADate();
                for (int s = 1; s < SeriesNames.Length; s++)
                    values[s][row] = double.Parse(fields[s], CultureInfo.InvariantCulture);
            }

            CommonDataProvider provider = new CommonDataProvider(manager);
            for (int s = 0; s < SeriesNames.Length; s++)
                provider[SeriesNames[s]] = values[s];
            return provider;
        }
    }
}
