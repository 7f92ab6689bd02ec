using System.Collections.Generic;
using System.Xml.Serialization;

namespace TALNONOR.Domain
{
    public class Portfolio : ModelObjectBase
    {
        private string name;
        private Model model;
        private readonly ListBase<Transaction> transactions = new ListBase<Transaction>();

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public ListBase<Transaction> Transactions
        {
            get { return transactions; }
        }

        /// <summary>
        /// Not saved; the model sets it after loading.
        /// </summary>
        [SoapIgnore]
        public Model Model
        {
            get { return model; }
            set { model = value; }
        }

        /// <summary>
        /// An alert for each entry trade that still holds units and whose last price is at or below
        /// its stop loss. A zero stop loss or price means none is set.
        /// </summary>
        public List<Alert> GetAlerts()
        {
            List<Alert> alerts = new List<Alert>();
            foreach (Transaction t in transactions)
            {
                EnterTradeTransaction enterTran = t as EnterTradeTransaction;
                if (enterTran != null && enterTran.RemainingQuantity > 0 && enterTran.StopLossValue > 0 &&
                    enterTran.Stock.LastPrice > 0 && enterTran.Stock.LastPrice <= enterTran.StopLossValue)
                    alerts.Add(new Alert(enterTran));
            }
            return alerts;
        }

        /// <summary>
        /// The position's share of the portfolio's current value, in percent; 0 when the
        /// portfolio has no current value.
        /// </summary>
        public decimal GetWeightPercent(StockPosition position)
        {
            decimal total = 0;
            foreach (Transaction t in transactions)
                total += t.CurrentAmount;
            if (total == 0)
                return 0;
            return position.CurrentTotal * 100 / total;
        }

        /// <summary>
        /// Resumes the transactions and gives each its portfolio back.
        /// </summary>
        public override void ResumeValidation()
        {
            transactions.ResumeValidation();
            foreach (Transaction t in transactions)
                t.Portfolio = this;
            base.ResumeValidation();
        }
    }
}
