/*
 * Holds a broker's name and raises Name on each change. NoBrokerBroker is a Broker preset to a
 * fixed display name, used for the empty choice.
 */
namespace TALNONOR.Domain
{
    public class Broker : ModelObjectBase
    {
        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }
    }

    /// <summary>
    /// The "no broker" choice.
    /// </summary>
    public class NoBrokerBroker : Broker
    {
        public NoBrokerBroker()
        {
            Name = "(No broker)";
        }
    }
}
