/*
 * Groups the transactions of one stock within a portfolio and derives the values shown for it as
 * one row: units, averages, totals, profit and weight. Each transaction added to Transactions has
 * its property changes forwarded as changes of the matching position properties, and a completed
 * price fetch for the same code raises LastPrice. Per-transaction fields such as type, date or
 * brokerage are given only when the position holds exactly one transaction and are empty
 * otherwise. PriceCacheRecord keeps a realtime record with the time it was last set.
 */
using System;
using System.ComponentModel;

namespace TALNONOR.Domain
{
    public class StockPosition : ModelObjectBase, INotifyPropertyChanged
    {
        private Stock stock;
        private readonly Portfolio portfolio;

        /// <summary>
        /// Filled alongside Transactions by AddTransaction; no handlers are attached to it.
        /// </summary>
        public ListBase<Transaction> TransactionsToShow
        {
            get { return _transactionsToShow; }
        }

        private readonly ListBase<Transaction> _transactions = new ListBase<Transaction>();
        private readonly ListBase<Transaction> _transactionsToShow = new ListBase<Transaction>();

        /// <summary>
        /// The price event is static, so every position constructed receives every completed fetch
        /// and filters by code.
        /// </summary>
        public StockPosition(Stock stock, Portfolio portfolio)
        {
            this.stock = stock;
            this.portfolio = portfolio;
            _transactions.ItemAdded += transactions_ItemAdded;

            RealtimeDataRecord.PriceFetchCompleted += RealtimeDataRecord_PriceFetchCompleted;
        }

        void RealtimeDataRecord_PriceFetchCompleted(object sender, PriceFetchCompleteEventArgs e)
        {
            // Compares the position's own stock code, ignoring case.
            if (e.Record.Code.ToUpper() == Code.ToUpper())
                OnPropertyChanged("LastPrice");
        }

        /// <summary>
        /// Attaches the forwarder below to each transaction added to Transactions.
        /// </summary>
        void transactions_ItemAdded(object sender, ListChangedEventArgs<Transaction> e)
        {
            e.AffectedItem.PropertyChanged += AffectedItem_PropertyChanged;
        }

        /// <summary>
        /// Maps transaction property names to position property names: Stock affects both Code and
        /// CompanyName, PricePerUnit becomes PricePerUnitAsString, and Code, Type, Classification,
        /// Brokerage, BrokerageTax and Date pass through unchanged; other names are ignored.
        /// </summary>
        void AffectedItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Stock")
            {
                OnPropertyChanged("Code");
                OnPropertyChanged("CompanyName");
            }

            if (e.PropertyName == "Code")
                OnPropertyChanged("Code");

            if (e.PropertyName == "Type")
                OnPropertyChanged("Type");

            if (e.PropertyName == "Classification")
                OnPropertyChanged("Classification");

            if (e.PropertyName == "Brokerage")
                OnPropertyChanged("Brokerage");

            if (e.PropertyName == "BrokerageTax")
                OnPropertyChanged("BrokerageTax");

            if (e.PropertyName == "Date")
                OnPropertyChanged("Date");

            if (e.PropertyName == "PricePerUnit")
                OnPropertyChanged("PricePerUnitAsString");
        }

        #region Properties

        public ListBase<Transaction> Transactions
        {
            get { return _transactions; }
        }

        public Stock Stock
        {
            get { return stock; }
            set { stock = value; }
        }

        public string Code
        {
            get { return stock.Code; }
        }

        /// <summary>
        /// Reads the first transaction's stock rather than the Stock field, so it needs at least
        /// one transaction.
        /// </summary>
        public string CompanyName
        {
            get
            {
                return _transactions[0].Stock.CompanyName;
            }
        }
        
        public string Type
        {
            get
            {
                if (_transactions.Count == 1)
                    return _transactions[0].Type;
                else
                    return string.Empty;
            }
        }

        public string Classification
        {
            get
            {
                if (_transactions.Count == 1)
                    return _transactions[0].Classification;
                else
                    return string.Empty;
            }
        }

        public string Brokerage
        {
            get
            {
                if (_transactions.Count == 1)
                    return _transactions[0].Brokerage.ToString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// One transaction gives its remaining quantity; otherwise remaining quantities are summed,
        /// e.g. 100 and 50 give 150, and an empty position gives 0.
        /// </summary>
        public int Units
        {
            get
            {
                if (_transactions.Count == 1)
                    return _transactions[0].RemainingQuantity;
                else
                {
                    int total = 0;
                    foreach (Transaction t in _transactions)
                        total += t.RemainingQuantity;
                    return total;
                } 
            }
        }

        public string Taxes
        {
            get
            {
                if (_transactions.Count == 1)
                    return _transactions[0].Taxes.ToString("0.00");
                else
                    return string.Empty;
            }
        }

        public string Date
        {
            get
            {
                if (_transactions.Count == 1)
                    return _transactions[0].Date.ToString("d");
                else
                    return string.Empty;
            }
        }

        public string PricePerUnitAsString
        {
            get { return AverageBuyPrice.ToString("0.00"); }
        }

        /// <summary>
        /// One transaction gives its UnitPrice; otherwise the plain mean of each BuyPrice, not
        /// weighted by quantity, so 10 and 20 give 15 whatever the unit counts. An empty position
        /// divides by zero and throws DivideByZeroException.
        /// </summary>
        public decimal AverageBuyPrice
        {
            get
            {
                if (_transactions.Count == 1)
                    return _transactions[0].UnitPrice;
                else
                {
                    decimal total = 0;
                    
                    foreach (Transaction t in _transactions)
                        total += t.BuyPrice;
                    return total / _transactions.Count; 
                }
            }
        }

        /// <summary>
        /// Uses the first transaction's stock; a price of 0 is shown as empty text.
        /// </summary>
        public string LastPrice
        {
            get { return _transactions[0].Stock.LastPrice == 0 ? string.Empty : _transactions[0].Stock.LastPrice.ToString("0.00"); }
        }

        public decimal BuyTotal
        {
            get
            {
                decimal total = 0;
                foreach (Transaction t in _transactions)
                    total += t.BuyAmount;
                return total;
            }
        }

        /// <summary>
        /// Shows the total only when the first transaction's stock has a positive price.
        /// </summary>
        public string CurrentTotalAsString
        {
            get
            {
                return _transactions[0].Stock.LastPrice > 0 ? CurrentTotal.ToString("0.00") : string.Empty;
            }
        }

        public decimal CurrentTotal
        {
            get {
                decimal total = 0;
                foreach (Transaction t in _transactions)
                    total += t.CurrentAmount;
                return total;
            }
        }

        public decimal Profit
        {
            get
            {
                decimal profit = 0;
                foreach (Transaction t in _transactions)
                    profit += t.Profit;
                return profit;
            }
        }

        /// <summary>
        /// Example: a profit of 50 on a buy total of 200 gives 25; a zero buy total gives 0 instead
        /// of dividing.
        /// </summary>
        public decimal ProfitPercent
        {
            get
            {
                if(BuyTotal == 0)
                    return 0;
                return Profit/BuyTotal * 100;
            }
        }

        /// <summary>
        /// Both compare the stock's last price with AverageBuyPrice; IsLoser also needs a positive
        /// price, so a position with no price yet is not marked a loser.
        /// </summary>
        public bool IsWinner
        {
            get { return stock.LastPrice > AverageBuyPrice; }
        }

        public bool IsLoser
        {
            get { return stock.LastPrice < AverageBuyPrice && stock.LastPrice > 0; }
        }

        public decimal WeightPercent
        {
            get { return portfolio.GetWeightPercent(this); }
        }

        /// <summary>
        /// Only EnterTradeTransaction items contribute; other transaction kinds are skipped.
        /// </summary>
        public decimal ProfitToDate
        {
            get
            {
                decimal total = 0;
                foreach (Transaction t in _transactions)
                {
                    EnterTradeTransaction enterTran = t as EnterTradeTransaction;
                    if (enterTran != null)
                        total += enterTran.ProfitToDate;
                }
                return total;
            }
        }

        /// <summary>
        /// The base is each entry trade's Quantity times BuyPrice: a profit to date of 30 on 100
        /// units bought at 2 gives 30 / 200 * 100 = 15; no entry trades or a zero base gives 0.
        /// </summary>
        public decimal ProfitPercentToDate
        {
            get
            {
                decimal total = 0;
                decimal buyTotal = 0;
                int cnt = 0;
                foreach (Transaction t in _transactions)
                {
                    EnterTradeTransaction enterTran = t as EnterTradeTransaction;
                    if (enterTran != null)
                    {
                        cnt++;
                        total += enterTran.ProfitToDate;
                        buyTotal += enterTran.Quantity*enterTran.BuyPrice;
                    }
                }

                if (cnt == 0 || buyTotal == 0)
                    return 0;

                return total/buyTotal*100;
            }
        }

        #endregion

        /// <summary>
        /// The cast to decimal keeps the fraction, so 30 of 120 units gives 25; Units of 0 make the
        /// division throw DivideByZeroException.
        /// </summary>
        public decimal GetTransactionWeight(Transaction transaction)
        {
            return ((decimal)transaction.RemainingQuantity / Units) * 100;
        }

        /// <summary>
        /// Adds to both lists; only the Transactions list hooks change forwarding.
        /// </summary>
        public void AddTransaction(Transaction transaction)
        {
            _transactions.Add(transaction);
            _transactionsToShow.Add(transaction);
        }
    }

    /// <summary>
    /// The field initializer stamps creation time, and the Record setter restamps DateTime.Now on
    /// every set.
    /// </summary>
    public class PriceCacheRecord
    {
        private RealtimeDataRecord record;
        private DateTime updated = DateTime.Now;
        private TimeSpan cacheInterval = TimeSpan.FromSeconds(180);

        public PriceCacheRecord(RealtimeDataRecord dataRecord)
        {
            record = dataRecord;
        }

        public RealtimeDataRecord Record
        {
            get { return record; }
            set
            {
                updated = DateTime.Now;
                record = value;
            }
        }

        /// <summary>
        /// True once more than the given interval has passed since the last stamp, e.g. a record
        /// set 200 seconds ago is expired for a 180-second interval.
        /// </summary>
        public bool IsExpired(TimeSpan expirationInterval)
        {
            return (DateTime.Now - updated) > expirationInterval;
        }
    }
}
