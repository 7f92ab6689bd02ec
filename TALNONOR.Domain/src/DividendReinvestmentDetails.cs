/*
 * Stores how a reinvested dividend splits into tax-free, tax-deferred and taxable amounts, plus
 * free-text notes. Each amount setter refuses negatives with ArgumentException and then raises a
 * change notification under the property's name. Assign copies the three amounts straight into the
 * fields, with neither the check nor a notification.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TALNONOR.Domain
{
    public class DividendReinvestmentDetails : ModelObjectBase, INotifyPropertyChanged
    {
        private decimal taxFree;

        private decimal taxDeferred;

        private decimal taxable;

        public string TaxNotes
        {
            get { return _taxNotes; }
            set { _taxNotes = value; }
        }

        private string _taxNotes = string.Empty;

        /// <summary>
        /// SoapAttribute makes SOAP-encoded serialization write the amount as an XML attribute.
        /// </summary>
        [SoapAttribute]
        public decimal TaxFree
        {
            get { return taxFree; }
            set
            {
                if (value < 0)
                    throw new ArgumentException("Value cannot be negative");
                taxFree = value;
                OnPropertyChanged("TaxFree");
            }
        }

        [SoapAttribute]
        public decimal TaxDeferred
        {
            get { return taxDeferred; }
            set
            {
                if (value < 0)
                    throw new ArgumentException("Value cannot be negative");
                taxDeferred = value;
                OnPropertyChanged("TaxDeferred");
            }
        }

        [SoapAttribute]
        public decimal Taxable
        {
            get { return taxable; }
            set
            {
                if (value < 0)
                    throw new ArgumentException("Value cannot be negative");
                taxable = value;
                OnPropertyChanged("Taxable");
            }
        }

        /// <summary>
        /// Copies only the amounts, so TaxNotes keeps its own value; a from of another
        /// ModelObjectBase type fails the cast with InvalidCastException.
        /// </summary>
        internal override void Assign(ModelObjectBase from)
        {
            DividendReinvestmentDetails details = (DividendReinvestmentDetails)from;
            taxFree = details.taxFree;
            taxDeferred = details.taxDeferred;
            taxable = details.taxable;
        }

        /// <summary>
        /// Returns a new instance with zero amounts and empty notes; nothing is copied from this
        /// one.
        /// </summary>
        public override object Clone()
        {
            return new DividendReinvestmentDetails();
        }
    }
}
