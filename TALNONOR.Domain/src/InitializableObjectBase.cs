namespace TALNONOR.Domain
{
    /// <summary>
    /// An object with a loading state. Objects made by the serializer start loading and leave it
    /// when ResumeValidation runs.
    /// </summary>
    public class InitializableObjectBase
    {
        private bool loading;

        /// <summary>
        /// Starts loading; the serializer creates objects with this constructor.
        /// </summary>
        public InitializableObjectBase() : this(true)
        {
        }

        public InitializableObjectBase(bool loading)
        {
            this.loading = loading;
        }

        public bool Loading
        {
            get { return loading; }
        }

        /// <summary>
        /// Ends loading.
        /// </summary>
        public virtual void ResumeValidation()
        {
            loading = false;
        }
    }
}
