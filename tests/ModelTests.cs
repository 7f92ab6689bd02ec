/*
 * Builds a small two-portfolio model in code and checks it through the XML object serializer, the
 * broker lookup list, stop-loss alerts and exit-trade allocation. BuildModel is internal so that
 * DomainTests can start from the same trades, and each call creates new objects that tests may
 * change freely. A sale is wired through an ExitTradeSpecString that links the sell to the buy it
 * draws from. Most of the quantities asserted here come from those links, such as the 60 units
 * left of the first buy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TALNONOR.Domain;
using TALNONOR.Domain.SerializationHelpers;
using Xunit;

namespace TALNONOR.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Portfolio Main: 100 BHP at 30 (+10 brokerage, +5 taxes, stop 45) of which a sale at 38
        /// takes 40, 50 BHP at 36 (stop 35) and 10 CBA at 100. Portfolio Other: 10 BHP at 50
        /// (stop 42), 20 BHP at 44 (stop 41) all sold, 5 NAB at 20 (stop 25) with no price.
        /// </summary>
        internal static Model BuildModel()
        {
            Model model = new Model();
            model.Brokers.Add(new Broker { Name = "Acme" });
            Stock bhp = AddStock(model, "BHP", 40m);
            Stock cba = AddStock(model, "CBA", 110m);
            Stock nab = AddStock(model, "NAB", 0m);
            model.Scans.Add(new Scan());

            Portfolio main = AddPortfolio(model, "Main");
            // Brokerage and taxes are set on the first buy only, which makes its BuyPrice 30 + (10
            // + 5) / 100 = 30.15.
            EnterTradeTransaction buy = Buy(main, bhp, 100, 30m, 45m);
            buy.Brokerage = 10m;
            buy.Taxes = 5m;
            Buy(main, bhp, 50, 36m, 35m);
            // This trade's stop loss is 0, so at its price of 110 it stays clear of alerts.
            Buy(main, cba, 10, 100m, 0m);
            Sell(main, bhp, 38m, buy, 40);

            Portfolio other = AddPortfolio(model, "Other");
            Buy(other, bhp, 10, 50m, 42m);
            // Buy is evaluated before Sell runs, so the buy lands at index 1 and the sale at index
            // 2 of this portfolio; DomainTests picks trades by these indexes.
            Sell(other, bhp, 45m, Buy(other, bhp, 20, 44m, 41m), 20);
            // Index 3: the third stock has price 0, which DomainTests uses as the no-price case.
            Buy(other, nab, 5, 20m, 25m);
            return model;
        }

        private static Stock AddStock(Model model, string code, decimal lastPrice)
        {
            // Each stock is registered in UserStocks, and the save test expects Model.Stocks to
            // list the same three in order.
            Stock stock = new Stock { Code = code, CompanyName = code + " Ltd", Exchange = "ASX", LastPrice = lastPrice };
            model.UserStocks.Add(stock);
            return stock;
        }

        private static Portfolio AddPortfolio(Model model, string name)
        {
            // The portfolio gets its Model back-reference as well as its list entry, and the save
            // test checks that this link survives a round trip.
            Portfolio portfolio = new Portfolio { Name = name, Model = model };
            model.Portfolios.Add(portfolio);
            return portfolio;
        }

        private static EnterTradeTransaction Buy(Portfolio portfolio, Stock stock, int quantity, decimal price, decimal stopLoss)
        {
            // Each trade gets its Portfolio back-reference as well as its place in the portfolio's
            // list.
            EnterTradeTransaction buy = new EnterTradeTransaction { Stock = stock, Quantity = quantity, UnitPrice = price, StopLossValue = stopLoss, Portfolio = portfolio };
            portfolio.Transactions.Add(buy);
            return buy;
        }

        private static void Sell(Portfolio portfolio, Stock stock, decimal price, EnterTradeTransaction from, int quantity)
        {
            ExitTradeTransaction sell = new ExitTradeTransaction { Stock = stock, UnitPrice = price, Portfolio = portfolio };
            portfolio.Transactions.Add(sell);
            // The spec links the buy and the sell, and it is added to the sell's Spec before its
            // Quantity is set, so the setter runs on a connected spec; the sell's own Quantity is
            // the sum of its specs.
            ExitTradeSpecString spec = new ExitTradeSpecString(from, sell);
            sell.Spec.Add(spec);
            spec.Quantity = quantity;
        }

        private static Model SaveAndLoad(Model model)
        {
            // A temporary file is used for the round trip and deleted once loaded.
            string file = Path.GetTempFileName();
            ObjectSerializer.Save(model, file);
            Model loaded = (Model)ObjectSerializer.Load(typeof(Model), file);
            File.Delete(file);
            // ResumeValidation ends the loaded objects' loading state; the save test checks that
            // none of them still reports Loading afterwards.
            loaded.ResumeValidation();
            return loaded;
        }

        [Fact]
        public void SaveAndLoadGivesBackTheModel()
        {
            Model loaded = SaveAndLoad(BuildModel());

            Assert.Equal("Acme", loaded.Brokers[0].Name);
            // Stocks yields the three user stocks in their original order.
            Assert.Equal(new[] { loaded.UserStocks[0], loaded.UserStocks[1], loaded.UserStocks[2] }, loaded.Stocks);
            Assert.Equal("CBA Ltd", loaded.UserStocks[1].CompanyName);
            Assert.Equal(110m, loaded.UserStocks[1].LastPrice);
            // Back-references from scans, portfolios, trades and specs come back as the same
            // loaded instances, as Assert.Same shows, so the graph is rebuilt as shared objects.
            Assert.Same(loaded, loaded.Scans[0].Model);
            Portfolio main = loaded.Portfolios[0];
            Assert.Same(loaded, main.Model);
            Assert.Equal("Main", main.Name);
            Assert.Equal(4, main.Transactions.Count);
            EnterTradeTransaction buy = (EnterTradeTransaction)main.Transactions[0];
            Assert.Same(loaded.UserStocks[0], buy.Stock);
            Assert.Same(main, buy.Portfolio);
            Assert.Equal(30.15m, buy.BuyPrice);
            Assert.Equal(45m, buy.StopLossValue);
            ExitTradeTransaction sell = (ExitTradeTransaction)main.Transactions[3];
            Assert.Same(buy, sell.Spec[0].Transaction);
            Assert.Same(sell, sell.Spec[0].ExitTransaction);
            // 100 bought less the 40 the sale took.
            Assert.Equal(60, buy.RemainingQuantity);
            Assert.Equal(38m, sell.UnitPrice);
            Assert.Same(loaded.Portfolios[1], loaded.Portfolios[1].Transactions[2].Portfolio);
            Assert.False(buy.Loading || sell.Loading || sell.Spec[0].Loading || main.Loading || loaded.Stocks[0].Loading || loaded.Brokers[0].Loading);
        }

        [Fact]
        public void LookupBrokersHoldTheEmptyBrokerThenEveryBroker()
        {
            Model model = BuildModel();
            Broker later = new Broker { Name = "Later" };
            model.Brokers.Add(later);
            // EmptyBroker comes first, then every broker in order, including one added after the
            // model was built.
            Assert.Equal(new[] { model.EmptyBroker, model.Brokers[0], later }, model.LookupBrokers);

            Model loaded = SaveAndLoad(model);
            // After loading, the first entry is a NoBrokerBroker.
            Assert.IsType<NoBrokerBroker>(loaded.LookupBrokers[0]);
            Assert.Equal(new[] { loaded.EmptyBroker, loaded.Brokers[0], loaded.Brokers[1] }, loaded.LookupBrokers);
        }

        [Fact]
        public void AlertsAreGivenForHeldTradesAtOrBelowTheirStopLoss()
        {
            Model model = BuildModel();
            IList<Alert> alerts = model.GetAlerts();

            // Two alerts: the first buy at 40 against its stop of 45, and the other portfolio's
            // ten units at 40 against their stop of 42. The 50 units with stop 35 and the ten with
            // stop 0 sit above their stops, the twenty with stop 41 are all sold, and the five
            // unpriced units with stop 25 raise nothing.
            Assert.Equal(2, alerts.Count);
            Assert.Equal("Main", alerts[0].PortfolioName);
            Assert.Equal(30m, alerts[0].BuyPrice);
            Assert.Equal(45m, alerts[0].StopLoss);
            Assert.Equal(40m, alerts[0].CurrentPrice);
            Assert.Equal("Other", alerts[1].PortfolioName);
            Assert.Equal(42m, alerts[1].StopLoss);

            // At the stop loss still alerts.
            model.UserStocks[0].LastPrice = 42m;
            // At 42, both 42 <= 45 and 42 <= 42 hold, so both alerts remain.
            Assert.Equal(2, model.GetAlerts().Count);
            model.UserStocks[0].LastPrice = 45.01m;
            // 45.01 is above both stops, 45 and 42, and the unpriced stock still raises nothing.
            Assert.Empty(model.GetAlerts());
        }

        [Fact]
        public void ExitTradeSpecsAllocateUnitsOfEntryTrades()
        {
            Portfolio main = BuildModel().Portfolios[0];
            EnterTradeTransaction first = (EnterTradeTransaction)main.Transactions[0];
            EnterTradeTransaction second = (EnterTradeTransaction)main.Transactions[1];
            ExitTradeTransaction sell = (ExitTradeTransaction)main.Transactions[3];
            // A second spec takes 20 units from the second buy into the same sale.
            sell.Spec.Add(new ExitTradeSpecString(second, sell));
            sell.Spec[1].Quantity = 20;

            // Each spec's units are found by its entry trade, and a trade that no spec draws from
            // gives 0.
            Assert.Equal(40, sell.Spec.FindTransactionQuantity(first));
            Assert.Equal(20, sell.Spec.FindTransactionQuantity(second));
            Assert.Equal(0, sell.Spec.FindTransactionQuantity(main.Transactions[2]));
            // The sale's quantity is the sum of its specs, 40 + 20, so nothing of it is left
            // unallocated.
            Assert.Equal(60, sell.Spec.TotalQuantity);
            Assert.Equal(60, sell.Quantity);
            Assert.Equal(0, sell.RemainingQuantity);
            Assert.Equal(60, first.RemainingQuantity);
            // 30 matches the second buy's 50 less the 20 this spec takes.
            Assert.Equal(30, sell.Spec[1].BuyQuantity);

            // On a linked spec, a negative quantity throws and the old value of 20 is kept.
            Assert.Throws<ArgumentNullException>(() => sell.Spec[1].Quantity = -1);
            Assert.Equal(20, sell.Spec[1].Quantity);

            // A spec made with the parameterless constructor keeps -5 without any check.
            ExitTradeSpecString loading = new ExitTradeSpecString();
            loading.Quantity = -5;
            Assert.Equal(-5, loading.Quantity);
        }
    }
}
