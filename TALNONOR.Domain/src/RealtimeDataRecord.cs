/*
 * Holds one quote, a code and its last price, and reports completed fetches through a static
 * event. CompleteFetch raises PriceFetchCompleted with this record wrapped in
 * PriceFetchCompleteEventArgs. One subscription therefore hears every record's completion and
 * tells them apart by Record.
 */
using System;

namespace TALNONOR.Domain
{
    /// <summary>
    /// A fetched quote.
    /// </summary>
    public class RealtimeDataRecord
    {
        private string code;
        private decimal lastPrice;

        /// <summary>
        /// Raised for every record whose fetch completes.
        /// </summary>
        public static event EventHandler<PriceFetchCompleteEventArgs> PriceFetchCompleted;

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public decimal LastPrice
        {
            get { return lastPrice; }
            set { lastPrice = value; }
        }

        /// <summary>
        /// Reports this record's fetch as completed.
        /// </summary>
        public void CompleteFetch()
        {
            // The delegate is copied to a local first, so the null check and the call see the same
            // handlers even if subscriptions change between them.
            EventHandler<PriceFetchCompleteEventArgs> handler = PriceFetchCompleted;
            if (handler != null)
                handler(this, new PriceFetchCompleteEventArgs(this));
        }
    }

    public class PriceFetchCompleteEventArgs : EventArgs
    {
        private readonly RealtimeDataRecord record;

        public PriceFetchCompleteEventArgs(RealtimeDataRecord record)
        {
            this.record = record;
        }

        public RealtimeDataRecord Record
        {
            get { return record; }
        }
    }
}
