/*
 * Holds the fields every trade shares: stock, date, contract, quantity, price and costs; each
 * setter raises a change notification. BuyPrice spreads brokerage and taxes over the units. The
 * amounts multiply RemainingQuantity by BuyPrice or by the stock's LastPrice, so a kind that keeps
 * no units adds nothing to them. Portfolio is left out of the saved file and set again after
 * loading.
 */
using System;
using System.Xml.Serialization;

namespace TALNONOR.Domain
{
    /// <summary>
    /// The base of every trade kind. Changes are raised under the names that StockPosition relays.
    /// </summary>
    public abstract class Transaction : ModelObjectBase
    {
        private Stock stock;
        private DateTime date;
        private string contractNumber;
        private string classification;
        private int quantity;
        private decimal unitPrice;
        private decimal brokerage;
        private decimal taxes;
        private Portfolio portfolio;

        public Stock Stock
        {
            get { return stock; }
            set
            {
                stock = value;
                OnPropertyChanged("Stock");
            }
        }

        /// <summary>
        /// Reads through Stock, so Stock must be set before Code, CurrentAmount or Profit is read.
        /// </summary>
        public string Code
        {
            get { return stock.Code; }
        }

        public DateTime Date
        {
            get { return date; }
            set
            {
                date = value;
                OnPropertyChanged("Date");
            }
        }

        public string ContractNumber
        {
            get { return contractNumber; }
            set
            {
                contractNumber = value;
                OnPropertyChanged("ContractNumber");
            }
        }

        /// <summary>
        /// The kind's name, e.g. Buy, Sell or Dividend.
        /// </summary>
        public abstract string Type { get; }

        public string Classification
        {
            get { return classification; }
            set
            {
                classification = value;
                OnPropertyChanged("Classification");
            }
        }

        /// <summary>
        /// ExitTradeTransaction overrides the getter to return its Spec's total, so BuyPrice of a
        /// sell divides by that total.
        /// </summary>
        public virtual int Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                OnPropertyChanged("Quantity");
            }
        }

        public decimal UnitPrice
        {
            get { return unitPrice; }
            set
            {
                unitPrice = value;
                // Raised as PricePerUnit, not UnitPrice; listeners must match on that name. Taxes
                // likewise raises BrokerageTax.
                OnPropertyChanged("PricePerUnit");
            }
        }

        public decimal Brokerage
        {
            get { return brokerage; }
            set
            {
                brokerage = value;
                OnPropertyChanged("Brokerage");
            }
        }

        public decimal Taxes
        {
            get { return taxes; }
            set
            {
                taxes = value;
                OnPropertyChanged("BrokerageTax");
            }
        }

        /// <summary>
        /// Not saved; the portfolio sets it after loading.
        /// </summary>
        [SoapIgnore]
        public Portfolio Portfolio
        {
            get { return portfolio; }
            set { portfolio = value; }
        }

        /// <summary>
        /// The cost of one unit with brokerage and taxes, e.g. 100 at 2.00 with 10 and 5 gives 2.15.
        /// </summary>
        public decimal BuyPrice
        {
            get
            {
                // Without units there is nothing to spread the costs over, and returning early
                // avoids dividing by zero.
                if (Quantity == 0)
                    return UnitPrice;
                return (Quantity * UnitPrice + Brokerage + Taxes) / Quantity;
            }
        }

        /// <summary>
        /// Units of this transaction still held; kinds that hold none give 0.
        /// </summary>
        public virtual int RemainingQuantity
        {
            // EnterTradeTransaction overrides this. Sells, dividends, special issues and splits
            // keep 0, which leaves them out of every amount below and out of
            // Portfolio.GetWeightPercent.
            get { return 0; }
        }

        public decimal BuyAmount
        {
            get { return RemainingQuantity * BuyPrice; }
        }

        public decimal CurrentAmount
        {
            get { return RemainingQuantity * stock.LastPrice; }
        }

        /// <summary>
        /// For example, 60 units held from a buy of 100 at 30 with brokerage 10 (BuyPrice 30.10),
        /// at a last price of 40: BuyAmount 1806, CurrentAmount 2400, Profit 594.
        /// </summary>
        public decimal Profit
        {
            get { return CurrentAmount - BuyAmount; }
        }
    }
}
