/*
 * Wraps one subscription as a list row that keeps no state of its own. Selection and error status
 * are fetched from caller-supplied callbacks on every read, and writes to IsSelected are passed to
 * the selection callback, so the owner of those callbacks holds the real state. FullName joins the
 * subscription name and its parent path.
 */
using System;
using System.Globalization;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection
{
    internal class MySelectionsItemViewModel : NotifyPropertyChangedBase
    {
        private readonly ISubscription _subscription;
        private readonly Func<ISubscription, bool> _isSelectedCallback;
        private readonly Func<ISubscription, bool> _isErrorCallback;
        private readonly Action<ISubscription, bool> _selectionCallback;
        
        /// <summary>
        /// All four arguments must be non-null.
        /// </summary>
        public MySelectionsItemViewModel(ISubscription subscription, Func<ISubscription, bool> isSelectedCallback, Func<ISubscription, bool> isErrorCallback, Action<ISubscription, bool> selectionCallback)
        {
            Check.IsNotNull(subscription, nameof(subscription));
            Check.IsNotNull(isSelectedCallback, nameof(isSelectedCallback));
            Check.IsNotNull(isErrorCallback, nameof(isErrorCallback));
            Check.IsNotNull(selectionCallback, nameof(selectionCallback));
            
            _subscription = subscription;
            _isSelectedCallback = isSelectedCallback;
            _isErrorCallback = isErrorCallback;
            _selectionCallback = selectionCallback;
        }

        /// <summary>
        /// Each part is cast to RelativePath and its Value is used; the parts are joined with " - "
        /// using invariant culture.
        /// </summary>
        public string FullName => string.Format(CultureInfo.InvariantCulture, "{0} - {1}",
            ((RelativePath)_subscription.SubscriptionName).Value, ((RelativePath)_subscription.ParentPath).Value);

        /// <summary>
        /// The getter reflects changes made elsewhere because it asks the callback each time; the
        /// setter forwards the value without storing it.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelectedCallback.Invoke(_subscription);
            set => _selectionCallback.Invoke(_subscription, value);
        }

        public bool HasError => _isErrorCallback.Invoke(_subscription);
    }
}
