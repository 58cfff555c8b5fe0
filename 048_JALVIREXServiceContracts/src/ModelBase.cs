/*
 * Base for every contract type, supplying the PropertyChanged event. RaisePropertyChanged returns
 * early when no handler is attached, and CallerMemberName fills in the calling property's name,
 * such as "Id" from the Id setter.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public abstract class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null)
                return;
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
