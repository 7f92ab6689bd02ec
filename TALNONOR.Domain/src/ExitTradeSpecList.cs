/*
 * Lists the per-entry-trade quantities that make up an exit trade and totals them.
 */
namespace TALNONOR.Domain
{
    public class ExitTradeSpecList : ListBase <ExitTradeSpecString>
    {
        /// <summary>
        /// Returns the quantity of the first spec tied to the given transaction, or 0 when none is,
        /// including for an empty list.
        /// </summary>
        public int FindTransactionQuantity(Transaction transaction)
        {
            foreach (ExitTradeSpecString spec in this )
                if( spec.Transaction == transaction )
                    return spec.Quantity;
            return 0;
        }


        public int TotalQuantity
        {
            get
            {
                int total = 0;
                foreach (ExitTradeSpecString spec in this)
                    total += spec.Quantity;
                return total;
            }
        }
    }
}
