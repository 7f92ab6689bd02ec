/*
 * Event arguments that hand a handler a CommonDataProvider and a DataManagerBase together in one
 * public-field object.
 */
using System;
using Melsator.Finance.DataProvider;

namespace Melsator.Finance.Win
{
    public class BindDataEventArgs : EventArgs
    {
        public CommonDataProvider cdp;
        public DataManagerBase dmb;

        /// <summary>
        /// Stores both references as given, with no null checks.
        /// </summary>
        public BindDataEventArgs(CommonDataProvider cdp, DataManagerBase dmb)
        {
            this.cdp = cdp;
            this.dmb = dmb;
        }
    }
}
