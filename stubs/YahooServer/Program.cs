// Stand-in for the Yahoo price history server, which this machine cannot reach. It answers
// the address that YahooDataManager.FormatUrl writes from data/SYMBOL.csv (made-up prices):
// the rows of the asked date range, newest first, under the header line; 404 for a symbol it
// has no file for. Start it as: mono YahooServer.exe PORT
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace YahooServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string dataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + args[0] + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context, dataFolder);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        /// <summary>
        /// Writes the rows of the symbol's file between the start (a, b, c) and end (d, e, f)
        /// dates; months count from 0.
        /// </summary>
        private static void Answer(HttpListenerContext context, string dataFolder)
        {
            var query = context.Request.QueryString;
            string file = Path.Combine(dataFolder, Path.GetFileName(query["s"] ?? string.Empty) + ".csv");
            if (context.Request.Url.AbsolutePath != "/table.csv" || !File.Exists(file))
            {
                context.Response.StatusCode = 404;
                return;
            }
            DateTime start = new DateTime(int.Parse(query["c"]), int.Parse(query["a"]) + 1, int.Parse(query["b"]));
            DateTime end = new DateTime(int.Parse(query["f"]), int.Parse(query["d"]) + 1, int.Parse(query["e"]));

            string[] lines = File.ReadAllLines(file);
            List<string> rows = new List<string>();
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length == 0)
                    continue;
                DateTime date = DateTime.ParseExact(lines[i].Split(',')[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                if (date >= start && date <= end)
                    rows.Add(lines[i]);
            }
            // ISO dates sort as text.
            rows.Sort();
            rows.Reverse();
            rows.Insert(0, lines[0]);

            byte[] body = Encoding.UTF8.GetBytes(string.Join("\n", rows.ToArray()) + "\n");
            context.Response.ContentType = "text/csv";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
