/*
 * Tests for the domain objects beneath a portfolio: StockPosition roll-ups of one or more trades,
 * guards against zero quantities and missing prices, PriceCacheRecord ageing,
 * DividendReinvestmentDetails validation, copying and saving, chart indicator pruning, and
 * download error text. Most tests start from ModelTests.BuildModel, so every figure asserted here
 * is traced from that fixture's trades and prices. Each call builds a fresh model, which is why
 * tests can change prices, units and taxes in place without affecting one another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TALNONOR.Domain;
using TALNONOR.Domain.SerializationHelpers;
using Xunit;

namespace TALNONOR.Tests
{
    public class DomainTests
    {
        [Fact]
        public void StockPositionRollsUpItsTransactions()
        {
            Portfolio main = ModelTests.BuildModel().Portfolios[0];
            StockPosition position = new StockPosition(main.Transactions[0].Stock, main);
            position.AddTransaction(main.Transactions[0]);
            position.AddTransaction(main.Transactions[1]);

            // Held: 60 of the first trade (buy price 30.15) and 50 of the second (36), at 40.
            Assert.Equal(110, position.Units);
            // 33.075 is the plain mean of the two buy prices, (30.15 + 36) / 2, and is not
            // weighted by the 60 and 50 units; 30.15 is the first buy's 30 plus its (10 + 5) of
            // brokerage and taxes over 100 units.
            Assert.Equal(33.075m, position.AverageBuyPrice);
            // Only units still held count toward the total: 60 x 30.15 + 50 x 36 = 1809 + 1800.
            Assert.Equal(3609m, position.BuyTotal);
            // 110 units x 40.
            Assert.Equal(4400m, position.CurrentTotal);
            Assert.Equal(791m, position.Profit);
            Assert.Equal(791m / 3609m * 100, position.ProfitPercent);
            // CBA adds 1100 to the portfolio's 4400.
            Assert.Equal(80m, position.WeightPercent);
            // The sale at 38 realized 40 x (38 - 30.15) = 314.
            Assert.Equal(591m + 314m + 200m, position.ProfitToDate);
            // 591 is 60 x (40 - 30.15) and 200 is 50 x (40 - 36); 4815 is the buy total 3609 plus
            // the 40 sold units at 30.15 (1206), so the to-date percent is measured against every
            // unit ever bought.
            Assert.Equal(1105m / 4815m * 100, position.ProfitPercentToDate);
            Assert.True(position.IsWinner);
            Assert.False(position.IsLoser);
            // With two trades in the position, Type is empty; with a single trade it shows that
            // trade's kind, as the next test asserts.
            Assert.Equal(string.Empty, position.Type);
            // LastPrice is text with two decimals.
            Assert.Equal("40.00", position.LastPrice);

            List<string> changes = new List<string>();
            position.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);
            // Edits to a held trade surface under the position's own property names: UnitPrice as
            // PricePerUnitAsString and Taxes as BrokerageTax.
            main.Transactions[1].UnitPrice = 37m;
            main.Transactions[1].Taxes = 1m;
            // Two fetches complete, but exactly one LastPrice change is expected, so only one of
            // them reaches this position.
            new RealtimeDataRecord { Code = "bhp" }.CompleteFetch();
            new RealtimeDataRecord { Code = "CBA" }.CompleteFetch();
            Assert.Equal(new[] { "PricePerUnitAsString", "BrokerageTax", "LastPrice" }, changes);

            // A price of 20 is below both buy prices, 30.15 and 36, so the position becomes a
            // loser.
            main.Transactions[0].Stock.LastPrice = 20m;
            Assert.True(position.IsLoser);
        }

        [Fact]
        public void StockPositionOfOneTransactionShowsItsFields()
        {
            // The first trade is 100 units, of which the sale took 40.
            Transaction buy = ModelTests.BuildModel().Portfolios[0].Transactions[0];
            buy.Classification = "Long";
            buy.Date = new DateTime(2026, 3, 5);
            StockPosition position = new StockPosition(buy.Stock, buy.Portfolio);
            position.AddTransaction(buy);

            Assert.Equal("Buy", position.Type);
            Assert.Equal("Long", position.Classification);
            // Brokerage uses the default decimal text, while Taxes is fixed to two decimals, so
            // both expectations are built with the same formats in the current culture.
            Assert.Equal(10m.ToString(), position.Brokerage);
            Assert.Equal(5m.ToString("0.00"), position.Taxes);
            Assert.Equal(buy.Date.ToString("d"), position.Date);
            // With one trade, the average is the unit price 30 and not the buy price 30.15 that
            // includes brokerage and taxes.
            Assert.Equal(30m, position.AverageBuyPrice);
            // 100 bought less the 40 sold.
            Assert.Equal(60, position.Units);
        }

        [Fact]
        public void ZeroQuantitiesAndValuesGiveZeroFigures()
        {
            // The second portfolio holds ten and then twenty units of the first stock, the sale of
            // those twenty, and five units of the third stock, whose price is 0.
            Portfolio other = ModelTests.BuildModel().Portfolios[1];
            // The NAB trade has no price.
            StockPosition nab = new StockPosition(other.Transactions[3].Stock, other);
            nab.AddTransaction(other.Transactions[3]);
            // A zero price shows as an empty string and does not make the position a loser, even
            // though 0 is below its buy price of 20.
            Assert.Equal(string.Empty, nab.LastPrice);
            Assert.False(nab.IsLoser);

            foreach (Transaction t in other.Transactions)
                t.Stock.LastPrice = 0m;
            // With every price at 0, the portfolio total is 0, and the weight comes back as 0
            // instead of failing on the division.
            Assert.Equal(0m, other.GetWeightPercent(nab));

            Transaction sold = other.Transactions[1];
            StockPosition soldPosition = new StockPosition(sold.Stock, other);
            soldPosition.AddTransaction(sold);
            // All twenty units of this trade are sold, so nothing is held: the buy total is 0 and
            // the profit percent over it is 0 rather than a division by zero.
            Assert.Equal(0m, soldPosition.BuyTotal);
            Assert.Equal(0m, soldPosition.ProfitPercent);

            EnterTradeTransaction empty = new EnterTradeTransaction { UnitPrice = 3m, Brokerage = 10m };
            // With a quantity of 0, BuyPrice stays at the unit price 3 even though there is 10 of
            // brokerage.
            Assert.Equal(3m, empty.BuyPrice);
        }

        [Fact]
        public void PriceCacheRecordExpiresWithItsAge()
        {
            PriceCacheRecord cached = new PriceCacheRecord(new RealtimeDataRecord());
            // A record's age runs from its construction: after 60 ms it is past a 30 ms limit but
            // still within an hour.
            Thread.Sleep(60);
            Assert.False(cached.IsExpired(TimeSpan.FromHours(1)));
            Assert.True(cached.IsExpired(TimeSpan.FromMilliseconds(30)));

            // Assigning Record restarts the age, so the same cache entry is fresh again.
            cached.Record = new RealtimeDataRecord();
            Assert.False(cached.IsExpired(TimeSpan.FromMilliseconds(30)));
        }

        [Fact]
        public void DividendReinvestmentDetailsRefuseNegativeAmounts()
        {
            DividendReinvestmentDetails details = new DividendReinvestmentDetails { TaxFree = 1.5m, TaxDeferred = 2m, Taxable = 3m, TaxNotes = "note" };
            List<string> changes = new List<string>();
            details.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);

            // A negative amount throws before anything changes: the old value stays and no
            // PropertyChanged is raised, while a valid change raises one event named after the
            // property.
            Assert.Throws<ArgumentException>(() => details.TaxFree = -1m);
            Assert.Throws<ArgumentException>(() => details.Taxable = -0.01m);
            Assert.Equal(1.5m, details.TaxFree);
            Assert.Empty(changes);
            details.TaxDeferred = 4m;
            Assert.Equal(new[] { "TaxDeferred" }, changes);

            DividendReinvestmentDetails copy = new DividendReinvestmentDetails();
            // Assign copies the three amounts but leaves TaxNotes at its empty default.
            copy.Assign(details);
            Assert.Equal(new[] { 1.5m, 4m, 3m }, new[] { copy.TaxFree, copy.TaxDeferred, copy.Taxable });
            Assert.Equal(string.Empty, copy.TaxNotes);

            string file = Path.GetTempFileName();
            // Amounts are saved as attributes named after their property, as the Contains check
            // shows, and Load restores all three.
            ObjectSerializer.Save(details, file);
            Assert.Contains("TaxDeferred=\"4\"", File.ReadAllText(file));
            DividendReinvestmentDetails loaded = (DividendReinvestmentDetails)ObjectSerializer.Load(typeof(DividendReinvestmentDetails), file);
            File.Delete(file);
            Assert.Equal(new[] { 1.5m, 4m, 3m }, new[] { loaded.TaxFree, loaded.TaxDeferred, loaded.Taxable });
        }

        [Fact]
        public void RemoveAllIndicatorsExceptMainKeepsEveryMain()
        {
            ChartArea area = new ChartArea();
            area.Indicators.AddRange(new[] { "RSI", "FML.Main", "MACD", "fml.MAIN", "RSI" });
            // Both .Main entries survive despite their different case and keep their order; every
            // other entry is dropped, including both copies of RSI.
            area.RemoveAllIndicatorsExceptMain();
            Assert.Equal(new[] { "FML.Main", "fml.MAIN" }, area.Indicators);
        }

        [Fact]
        public void DownloadErrorDescriptionShowsStockAndError()
        {
            Stock stock = new Stock { Code = "BHP", CompanyName = "BHP Group", Exchange = "ASX" };
            // The description copies the stock's code, company name and exchange, and takes the
            // exception's message as its error text.
            DownloadErrorDescription description = new DownloadErrorDescription(stock, new InvalidOperationException("timed out"));
            Assert.Equal(new[] { "BHP", "BHP Group", "ASX", "timed out" },
                new[] { description.Code, description.Name, description.Exchange, description.Error });
        }
    }
}
