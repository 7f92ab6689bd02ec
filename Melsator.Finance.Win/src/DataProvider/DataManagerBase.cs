namespace Melsator.Finance.DataProvider
{
    /// <summary>
    /// Base of the data managers that tell where a provider's data comes from.
    /// </summary>
    public abstract class DataManagerBase
    {
    }
}
