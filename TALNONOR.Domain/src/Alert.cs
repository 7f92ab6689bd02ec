/*
 * Captures a read-only snapshot of an entry trade for alert listings: the constructor copies the
 * code, date, unit price, stop loss, the stock's last price and the portfolio name once, and no
 * later change to the trade or its stock reaches the alert.
 */
using System;

namespace TALNONOR.Domain
{
    public class Alert
    {
        private readonly string code;
        private readonly DateTime date;
        private readonly decimal buyPrice;
        private readonly decimal stopLoss;
        private readonly decimal currentPrice;
        private readonly string portfolioName;

        public string Code
        {
            get { return code; }
        }

        public DateTime Date
        {
            get { return date; }
        }

        public decimal BuyPrice
        {
            get { return buyPrice; }
        }

        public decimal StopLoss
        {
            get { return stopLoss; }
        }

        public decimal CurrentPrice
        {
            get { return currentPrice; }
        }

        public string PortfolioName
        {
            get { return portfolioName; }
        }

        /// <summary>
        /// tran.Stock and tran.Portfolio must be non-null, and CurrentPrice keeps the stock price
        /// as it was at construction time.
        /// </summary>
        public Alert(EnterTradeTransaction tran)
        {
            code = tran.Code;
            date = tran.Date;
            buyPrice = tran.UnitPrice;
            stopLoss = tran.StopLossValue;
            currentPrice = tran.Stock.LastPrice;
            portfolioName = tran.Portfolio.Name;
        }
    }
}
