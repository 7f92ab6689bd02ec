/*
 * Links one entry transaction to an exit trade and records how many of its units that exit closes.
 * Date, contract number, price and BuyQuantity are read live from the entry transaction, so it
 * must be set before they are used; BuyQuantity is that transaction's remaining quantity. Quantity
 * changes made while Loading skip all checks and notification.
 */
namespace TALNONOR.Domain
{
    public class ExitTradeSpecString : ModelObjectBase
    {
        private Transaction transaction;
        private ExitTradeTransaction exitTransaction;
        private int quantity;

        public ExitTradeTransaction ExitTransaction
        {
            get { return exitTransaction; }
            set
            {
                exitTransaction = value;
            }
        }

        public ExitTradeSpecString(Transaction enterTransaction, ExitTradeTransaction exitTransaction) : base(false)
        {
            transaction = enterTransaction;
            this.exitTransaction = exitTransaction;
        }

        /// <summary>
        /// Leaves both the entry and exit references null until Transaction and ExitTransaction are
        /// set.
        /// </summary>
        public ExitTradeSpecString()
        {
        }

        #region Properties

        public System.DateTime Date
        {
            get { return transaction.Date; }
        }

        public string ContractNumber
        {
            get { return transaction.ContractNumber; }
        }

        public decimal PricePerUnit
        {
            get { return transaction.UnitPrice; }
        }

        public int BuyQuantity
        {
            get { return transaction.RemainingQuantity; }
        }

        public int Quantity
        {
            get { return quantity; }
            set
            {
                if (Loading)
                    quantity = value;
                else
                {
                    // Outside loading, a negative value throws and any other value is stored and
                    // announced; exitTransaction must be set here, because its Spec list is walked
                    // with this spec counted at the new value.
                    if (value < 0)
                        throw new System.ArgumentNullException();
                    int quantityTotal = 0;
                    foreach (ExitTradeSpecString s in exitTransaction.Spec)
                        if (s != this)
                            quantityTotal += s.Quantity;
                        else
                            quantityTotal += value;
                    quantity = value;
                    OnPropertyChanged("Quantity");
                }
            }
        }

        public Transaction Transaction
        {
            get { return transaction; }
            set { transaction = value; }
        }

        #endregion

        /// <summary>
        /// Copies quantity and the entry transaction but not the exit transaction, and raises no
        /// notification.
        /// </summary>
        internal override void Assign(ModelObjectBase from)
        {
            ExitTradeSpecString specString = (ExitTradeSpecString)from;
            quantity = specString.quantity;
            transaction = specString.transaction;
        }

        public override object Clone()
        {
            return new ExitTradeSpecString();
        }
    }
}
