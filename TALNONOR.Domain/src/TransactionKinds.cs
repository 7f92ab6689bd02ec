namespace TALNONOR.Domain
{
    public class DividendTransaction : Transaction
    {
        public override string Type
        {
            get { return "Dividend"; }
        }
    }

    public class SpecialIssueTransaction : Transaction
    {
        public override string Type
        {
            get { return "SpecialIssue"; }
        }
    }

    public class SplitConsolidateTransaction : Transaction
    {
        public override string Type
        {
            get { return "SplitConsolidate"; }
        }
    }

    /// <summary>
    /// Named by the model's list of saved kinds.
    /// </summary>
    public class OptionDetails
    {
    }

    /// <summary>
    /// Named by the model's list of saved kinds.
    /// </summary>
    public class FutureDetails
    {
    }
}
