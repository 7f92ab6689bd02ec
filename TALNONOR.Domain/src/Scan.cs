using System.Xml.Serialization;

namespace TALNONOR.Domain
{
    /// <summary>
    /// A saved scan. It has nothing to validate, so it never loads.
    /// </summary>
    public class Scan : ModelObjectBase
    {
        private Model model;

        public Scan() : base(false)
        {
        }

        /// <summary>
        /// Not saved; the model sets it after loading.
        /// </summary>
        [SoapIgnore]
        public Model Model
        {
            get { return model; }
            set { model = value; }
        }
    }
}
