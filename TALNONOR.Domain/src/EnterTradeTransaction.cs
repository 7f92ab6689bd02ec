using System.Collections.Generic;

namespace TALNONOR.Domain
{
    /// <summary>
    /// A buy. Exit trades of its portfolio allocate its units.
    /// </summary>
    public class EnterTradeTransaction : Transaction
    {
        private decimal stopLossValue;

        public override string Type
        {
            get { return "Buy"; }
        }

        /// <summary>
        /// 0 means no stop loss.
        /// </summary>
        public decimal StopLossValue
        {
            get { return stopLossValue; }
            set
            {
                stopLossValue = value;
                OnPropertyChanged("StopLossValue");
            }
        }

        /// <summary>
        /// Quantity less what the exit trades of its portfolio allocate to it.
        /// </summary>
        public override int RemainingQuantity
        {
            get
            {
                int remaining = Quantity;
                foreach (ExitTradeTransaction exitTran in GetExitTrades())
                    remaining -= exitTran.Spec.FindTransactionQuantity(this);
                return remaining;
            }
        }

        /// <summary>
        /// Profit on the units held plus what the exit trades realized on the units they took.
        /// </summary>
        public decimal ProfitToDate
        {
            get
            {
                decimal total = Profit;
                foreach (ExitTradeTransaction exitTran in GetExitTrades())
                    total += exitTran.Spec.FindTransactionQuantity(this) * (exitTran.UnitPrice - BuyPrice);
                return total;
            }
        }

        private IEnumerable<ExitTradeTransaction> GetExitTrades()
        {
            if (Portfolio == null)
                yield break;
            foreach (Transaction t in Portfolio.Transactions)
            {
                ExitTradeTransaction exitTran = t as ExitTradeTransaction;
                if (exitTran != null)
                    yield return exitTran;
            }
        }
    }
}
