using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Autodesk.PresentationCore
{
    public abstract class NotifyPropertyChangedAbstractBase : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged

        #region Protected Methods

        /// <summary>
        /// Returns true only when the value changed. Two nulls count as equal; otherwise Equals on
        /// the old value decides, and null to non-null is always a change.
        /// </summary>
        protected bool ChangeProperty<T>(
            string propertyName,
            ref T oldValue,
            ref T newValue)
        {
            // since nothing is changing... exit early
            if (oldValue == null && newValue == null)
            {
                return false;
            }

            // we need to make this check because oldValue could be null too
            if ((oldValue == null && newValue != null) ||
                !oldValue.Equals(newValue))
            {
                // The field is updated before notifying so handlers read the new value.
                oldValue = newValue;
                FirePropertyChanged(propertyName);
                // Runs after listeners were notified.
                ChangePropertyCausedChange();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Fire NotifyPropertyChanged
        /// </summary>
        /// <param name="propertyName"></param>
        public void FirePropertyChanged([CallerMemberName] string propertyName = "")
        {
            // With no subscribers the event is null, so nothing is raised.
            if (this.PropertyChanged == null)
            {
                return;
            }

            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Called after ChangeProperty has changed a value
        /// </summary>
        protected virtual void ChangePropertyCausedChange()
        {
        }

        #endregion Protected Methods
    }
}
