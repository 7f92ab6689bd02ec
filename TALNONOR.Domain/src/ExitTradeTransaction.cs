namespace TALNONOR.Domain
{
    /// <summary>
    /// A sell. Its Spec allocates units of entry trades to it; it holds none itself.
    /// </summary>
    public class ExitTradeTransaction : Transaction
    {
        private readonly ExitTradeSpecList spec = new ExitTradeSpecList();

        public override string Type
        {
            get { return "Sell"; }
        }

        public ExitTradeSpecList Spec
        {
            get { return spec; }
        }

        /// <summary>
        /// The units its Spec allocates.
        /// </summary>
        public override int Quantity
        {
            get { return spec.TotalQuantity; }
        }

        public override void ResumeValidation()
        {
            spec.ResumeValidation();
            base.ResumeValidation();
        }
    }
}
