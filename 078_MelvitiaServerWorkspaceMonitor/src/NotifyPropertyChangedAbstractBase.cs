using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melvitia.Server.WorkspaceMonitor
{
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode(@"NotifyPropertyChangedAbstractBase", @"1.0")]
    public abstract class NotifyPropertyChangedAbstractBase : System.ComponentModel.INotifyPropertyChanged
    {
        [field: NonSerialized]
#pragma warning disable 67 // ReSharper disable once EventNeverSubscribedTo.Global
        // ReSharper disable once MemberCanBeProtected.Global
        public event PropertyChangedEventHandler PropertyChanged;
#pragma warning restore 67

        protected bool ChangeProperty<T>(string propertyName, ref T oldValue, ref T newValue)
        {
            if (oldValue == null && newValue == null)
            {
                return false;
            }
            
            if (oldValue == null && newValue != null || !oldValue.Equals(newValue))
            {
                oldValue = newValue;
                this.FirePropertyChanged(propertyName);
                this.ChangePropertyCausedChange();
                return true;
            }

            return false;
        }

        public void FirePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void ChangePropertyCausedChange() { }
    }
}
