using System.Collections.Generic;
using System.IO;

namespace Melsator.Finance.DataProvider
{
    /// <summary>
    /// The price series of one symbol, each a column of doubles under its name (DATE, OPEN, HIGH,
    /// LOW, CLOSE, VOLUME, ADJCLOSE). DATE holds OLE automation dates.
    /// </summary>
    public class CommonDataProvider
    {
        private readonly DataManagerBase manager;
        private readonly Dictionary<string, double[]> series = new Dictionary<string, double[]>();

        public CommonDataProvider(DataManagerBase manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// The series of the given name.
        /// </summary>
        public double[] this[string name]
        {
            get { return series[name]; }
            set { series[name] = value; }
        }

        /// <summary>
        /// The number of rows, taken from the DATE series; 0 when there is none.
        /// </summary>
        public int Count
        {
            get
            {
                double[] dates;
                return series.TryGetValue("DATE", out dates) ? dates.Length : 0;
            }
        }

        /// <summary>
        /// Writes every series: its name, its length, then its values.
        /// </summary>
        public void SaveBinary(string fileName)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
            {
                writer.Write(series.Count);
                foreach (KeyValuePair<string, double[]> pair in series)
                {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value.Length);
                    foreach (double value in pair.Value)
                        writer.Write(value);
                }
            }
        }

        /// <summary>
        /// Replaces the series with those of a file written by SaveBinary.
        /// </summary>
        public void LoadBinary(string fileName)
        {
            series.Clear();
            using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string name = reader.ReadString();
                    double[] values = new double[reader.ReadInt32()];
                    for (int j = 0; j < values.Length; j++)
                        values[j] = reader.ReadDouble();
                    series[name] = values;
                }
            }
        }
    }
}
