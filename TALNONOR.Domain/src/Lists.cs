namespace TALNONOR.Domain
{
    public class BrokerList : ListBase<Broker>
    {
    }

    public class PortfolioList : ListBase<Portfolio>
    {
    }

    /// <summary>
    /// Exchange codes, as Stock.Exchange holds them.
    /// </summary>
    public class ExchangeList : ListBase<string>
    {
    }

    /// <summary>
    /// The stocks known to a model.
    /// </summary>
    public class StockList : ListBase<Stock>
    {
        private readonly Model model;

        public StockList(Model model)
        {
            this.model = model;
        }
    }

    /// <summary>
    /// The broker choices: the empty broker first, then every broker of the list, kept current
    /// as brokers are added to it.
    /// </summary>
    public class BrokerLookupList : BrokerList
    {
        public BrokerLookupList(BrokerList brokers, Broker emptyBroker)
        {
            Add(emptyBroker);
            AddRange(brokers);
            brokers.ItemAdded += brokers_ItemAdded;
        }

        void brokers_ItemAdded(object sender, ListChangedEventArgs<Broker> e)
        {
            Add(e.AffectedItem);
        }
    }
}
