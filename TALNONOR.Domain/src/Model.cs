/*
 * Acts as the root object graph for brokers, portfolios, scans and user-added stocks, and carries
 * the attributes for SOAP-encoded XML serialization. The SoapInclude list names the derived and
 * referenced types the serializer must know; Stocks, Exchanges and LookupBrokers are marked
 * SoapIgnore and are not written. ResumeValidation rebuilds the stock list from UserStocks,
 * resumes the lists and hands each portfolio and scan a reference back to this model. GetAlerts
 * gathers alerts portfolio by portfolio.
 */
using Melsator.Finance.DataProvider;
using System.Collections.Generic;

namespace TALNONOR.Domain
{
    [System.Xml.Serialization.SoapInclude(typeof (SpecialIssueTransaction))]
    [System.Xml.Serialization.SoapInclude(typeof (SplitConsolidateTransaction))]
    [System.Xml.Serialization.SoapInclude(typeof (Portfolio))]
    [System.Xml.Serialization.SoapInclude(typeof (Stock))]
    [System.Xml.Serialization.SoapInclude(typeof (NoBrokerBroker))]
    [System.Xml.Serialization.SoapInclude(typeof (ExitTradeTransaction))]
    [System.Xml.Serialization.SoapInclude(typeof(DividendTransaction))]
    [System.Xml.Serialization.SoapInclude(typeof(EnterTradeTransaction))]
    [System.Xml.Serialization.SoapInclude(typeof(Broker))]
    [System.Xml.Serialization.SoapInclude(typeof(OptionDetails))]
    [System.Xml.Serialization.SoapInclude(typeof(FutureDetails))]
    public class Model : InitializableObjectBase
    {
        private readonly BrokerList _brokers = new BrokerList();
        private readonly PortfolioList _portfolios = new PortfolioList();
        private readonly ExchangeList _exchanges = new ExchangeList();
        private readonly BrokerLookupList _lookupBrokers;
        private readonly Broker _emptyBroker;
        private readonly StockList _stocks;
        private readonly ListBase<Scan> _scans = new ListBase<Scan>();
        private readonly ListBase<Stock> _userStocks = new ListBase<Stock>();

        public ListBase<Stock> UserStocks { get { return _userStocks; } }

        public Broker EmptyBroker
        {
            get { return _emptyBroker; }
        }

        public ListBase<Scan> Scans
        {
            get { return _scans; }
        }

        /// <summary>
        /// The stock list is given a reference to this model, and LookupBrokers is built over the
        /// same broker list plus the NoBrokerBroker placeholder.
        /// </summary>
        public Model() : base(false)
        {
            _stocks = new StockList(this);
            _emptyBroker = new NoBrokerBroker();
            _lookupBrokers = new BrokerLookupList(_brokers, _emptyBroker);
        }

        /// <summary>
        /// User stocks are put into Stocks before its validation resumes, and the back-references
        /// are set last, after every list has resumed.
        /// </summary>
        public override void ResumeValidation()
        {
            Stocks.AddRange(UserStocks);
            Brokers.ResumeValidation();
            Stocks.ResumeValidation();
            Portfolios.ResumeValidation();

            foreach (Portfolio p in _portfolios)
                p.Model = this;

            foreach (Scan s in Scans)
                s.Model = this;
        }

        public PortfolioList Portfolios
        {
            get { return _portfolios; }
        }

        public BrokerList Brokers
        {
            get { return _brokers; }
        }

        [System.Xml.Serialization.SoapIgnore]
        public StockList Stocks
        {
            get { return _stocks; }
        }

        [System.Xml.Serialization.SoapIgnore]
        public ExchangeList Exchanges
        {
            get { return _exchanges; }
        }

        /// <summary>
        /// Returns a new list on each call, ordered by portfolio; no portfolios give an empty
        /// result.
        /// </summary>
        public IList<Alert> GetAlerts()
        {
            List<Alert> alerts = new List<Alert>();
            foreach (Portfolio p in Portfolios)
                alerts.AddRange(p.GetAlerts());
            return alerts;
        }

        [System.Xml.Serialization.SoapIgnore]
        public BrokerList LookupBrokers
        {
            get { return _lookupBrokers; }
        }
    }
}
