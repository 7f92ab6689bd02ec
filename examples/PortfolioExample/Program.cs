/*
 * Builds a model with two stocks and one portfolio holding two buys and a sell, then saves and
 * reloads it through ObjectSerializer. Each portfolio's buys are grouped by stock into
 * StockPositions and printed with the model's alerts. Then StockDownloadService fetches the first
 * stock's history, and the program waits for DownloadComplete and reads the rows back through
 * SymbolCache. The exit code is 0 on success and 1 on a failed or timed-out download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Melsator.Finance.DataProvider;
using TALNONOR;
using TALNONOR.Domain;
using TALNONOR.Domain.SerializationHelpers;
using TALNONOR.Services;

namespace PortfolioExample
{
    /// <summary>
    /// Uses the libraries as the program does: builds, saves and loads a model, prints its stock
    /// positions and alerts, then downloads one symbol's history into the symbol cache.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            string folder = Path.Combine(Path.GetTempPath(), "talnonor-example");
            SymbolCache.Init(Path.Combine(folder, "cache"));

            Model model = new Model();
            Stock bhp = new Stock { Code = "BHP", CompanyName = "BHP Group", Exchange = "ASX", LastPrice = 40m };
            Stock cba = new Stock { Code = "CBA", CompanyName = "Commonwealth Bank", Exchange = "ASX", LastPrice = 110m };
            model.UserStocks.Add(bhp);
            model.UserStocks.Add(cba);
            Portfolio portfolio = new Portfolio { Name = "Main" };
            model.Portfolios.Add(portfolio);
            // BuyPrice is (100*30+10)/100 = 30.10. With LastPrice 40 at or below the stop loss of
            // 45, this buy passes Portfolio.GetAlerts' price test while it holds units; CBA at 110
            // stays above its 90.
            EnterTradeTransaction buyBhp = new EnterTradeTransaction { Stock = bhp, Quantity = 100, UnitPrice = 30m, Brokerage = 10m, StopLossValue = 45m, Portfolio = portfolio };
            EnterTradeTransaction buyCba = new EnterTradeTransaction { Stock = cba, Quantity = 10, UnitPrice = 100m, StopLossValue = 90m, Portfolio = portfolio };
            // A sell has no quantity of its own; its Quantity is the total of the Spec entry added
            // below.
            ExitTradeTransaction sellBhp = new ExitTradeTransaction { Stock = bhp, UnitPrice = 38m, Portfolio = portfolio };
            portfolio.Transactions.AddRange(new Transaction[] { buyBhp, buyCba, sellBhp });
            // If this entry's 40 units count against buyBhp, 60 stay held and ProfitToDate adds
            // 40*(38-30.10) = 316.
            sellBhp.Spec.Add(new ExitTradeSpecString(buyBhp, sellBhp));
            sellBhp.Spec[0].Quantity = 40;

            string file = Path.Combine(folder, "model.xml");
            ObjectSerializer.Save(model, file);
            model = (Model)ObjectSerializer.Load(typeof(Model), file);
            // Loaded objects start in the loading state and have no Portfolio links, because those
            // are not saved. Without a Portfolio, ProfitToDate finds no exit trades, so this call
            // must come before the figures are printed.
            model.ResumeValidation();
            Console.WriteLine("Saved and loaded " + file);

            foreach (Portfolio p in model.Portfolios)
            {
                Dictionary<Stock, StockPosition> positions = new Dictionary<Stock, StockPosition>();
                foreach (Transaction t in p.Transactions)
                {
                    // Only buys open positions; sells reach them through each buy's Portfolio.
                    if (!(t is EnterTradeTransaction))
                        continue;
                    // Keyed by Stock reference, so transactions share a position only when they
                    // point at the same Stock object.
                    if (!positions.ContainsKey(t.Stock))
                        positions[t.Stock] = new StockPosition(t.Stock, p);
                    positions[t.Stock].AddTransaction(t);
                }
                foreach (StockPosition s in positions.Values)
                    Console.WriteLine("{0} {1}: units {2}, average buy {3}, bought {4:0.00}, now {5}, profit {6:0.00} ({7:0.00}%), weight {8:0.00}%, profit to date {9:0.00}",
                        p.Name, s.Code, s.Units, s.PricePerUnitAsString, s.BuyTotal, s.CurrentTotalAsString, s.Profit, s.ProfitPercent, s.WeightPercent, s.ProfitToDate);
            }
            foreach (Alert alert in model.GetAlerts())
                Console.WriteLine("Alert: {0} in {1} at {2:0.00}, stop loss {3:0.00}", alert.Code, alert.PortfolioName, alert.CurrentPrice, alert.StopLoss);

            // Without a SynchronizationContext the download events come on a pool thread.
            bool success = false;
            ManualResetEvent completed = new ManualResetEvent(false);
            StockDownloadService.Instance.DownloadComplete += delegate(object sender, DownloadCompleteEventArgs e)
            {
                success = e.Success;
                completed.Set();
            };
            StockDownloadService.Instance.DownloadStock(model.UserStocks[0], DateTime.Today, false);
            // WaitOne returns false when 30 seconds pass without DownloadComplete. A timeout or an
            // unsuccessful download both end with exit code 1.
            if (!completed.WaitOne(30000) || !success)
            {
                Console.WriteLine("Download of BHP failed: is the history server running?");
                return 1;
            }
            CommonDataProvider data = SymbolCache.Instance.Get(new SymbolCacheRecord("BHP", DateTime.Today));
            Console.WriteLine("BHP: {0} cached rows, last close {1:0.00}", data.Count, data["CLOSE"][data.Count - 1]);
            return 0;
        }
    }
}
