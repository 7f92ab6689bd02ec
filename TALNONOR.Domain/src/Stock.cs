/*
 * A listed stock with a code, company name, exchange code and last price. Each setter raises
 * PropertyChanged under the property's own name, so views bound to a stock refresh on every
 * change.
 */
namespace TALNONOR.Domain
{
    public class Stock : ModelObjectBase
    {
        private string code;
        private string companyName;
        private string exchange;
        private decimal lastPrice;

        public string Code
        {
            get { return code; }
            set
            {
                code = value;
                OnPropertyChanged("Code");
            }
        }

        public string CompanyName
        {
            get { return companyName; }
            set
            {
                companyName = value;
                OnPropertyChanged("CompanyName");
            }
        }

        public string Exchange
        {
            get { return exchange; }
            set
            {
                exchange = value;
                OnPropertyChanged("Exchange");
            }
        }

        /// <summary>
        /// 0 means no price yet.
        /// </summary>
        public decimal LastPrice
        {
            get { return lastPrice; }
            // Portfolio.GetAlerts skips a price of 0 and compares any other price with each stop
            // loss. Transaction.CurrentAmount multiplies by this value, so a price of 0 makes
            // holdings worth nothing.
            set
            {
                lastPrice = value;
                OnPropertyChanged("LastPrice");
            }
        }
    }
}
