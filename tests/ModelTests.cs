using System;
using System.IO;
using TALNONOR.Domain;
using TALNONOR.Domain.SerializationHelpers;
using Xunit;

namespace TALNONOR.Tests
{
    public class ModelTests
    {
        [Fact]
        public void SaveAndLoadGivesBackTheModel()
        {
            Model model = new Model();
            model.Brokers.Add(new Broker { Name = "Acme" });
            Stock bhp = new Stock { Code = "BHP", CompanyName = "BHP Group", Exchange = "ASX", LastPrice = 40m };
            model.UserStocks.Add(bhp);
            model.Scans.Add(new Scan());
            Portfolio portfolio = new Portfolio { Name = "Main" };
            model.Portfolios.Add(portfolio);
            EnterTradeTransaction buy = new EnterTradeTransaction { Stock = bhp, Quantity = 100, UnitPrice = 30m, StopLossValue = 25m };
            portfolio.Transactions.Add(buy);
            ExitTradeTransaction sell = new ExitTradeTransaction { Stock = bhp, UnitPrice = 35m };
            portfolio.Transactions.Add(sell);
            buy.Portfolio = portfolio;
            sell.Portfolio = portfolio;
            sell.Spec.Add(new ExitTradeSpecString(buy, sell));
            sell.Spec[0].Quantity = 40;

            string file = Path.GetTempFileName();
            ObjectSerializer.Save(model, file);
            Console.WriteLine(File.ReadAllText(file));
            Model loaded = (Model)ObjectSerializer.Load(typeof(Model), file);
            loaded.ResumeValidation();

            Assert.Equal("Acme", loaded.Brokers[0].Name);
            Portfolio p = loaded.Portfolios[0];
            Assert.Same(loaded.UserStocks[0], p.Transactions[0].Stock);
            Assert.Equal(60, p.Transactions[0].RemainingQuantity);
        }
    }
}
