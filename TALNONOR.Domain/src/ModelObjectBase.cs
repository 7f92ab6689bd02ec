using System.ComponentModel;

namespace TALNONOR.Domain
{
    /// <summary>
    /// Base of the model objects: loading state and change notification.
    /// </summary>
    public class ModelObjectBase : InitializableObjectBase, INotifyPropertyChanged
    {
        public ModelObjectBase()
        {
        }

        public ModelObjectBase(bool loading) : base(loading)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Copies the values of another object of the same kind; the base has none to copy.
        /// </summary>
        internal virtual void Assign(ModelObjectBase from)
        {
        }

        /// <summary>
        /// A shallow copy of the object.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}
