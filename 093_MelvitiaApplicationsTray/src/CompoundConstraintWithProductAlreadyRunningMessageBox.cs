/*
 * Combines several run constraints into one. Each constraint is checked in order, and the resource
 * it returns is kept. On the first failure the resources kept so far are released, the provider's
 * message for that constraint is shown in a message box, and (null, false) is returned. If every
 * constraint passes, one disposer is returned that releases all kept resources together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Utilities;

#nullable enable

namespace Melvitia.Applications.Tray
{
    internal sealed class CompoundConstraintWithProductAlreadyRunningMessageBox : IIsOkToRunConstraint
    {
        private Func<IIsOkToRunConstraint, string> _errorMessageProvider;
        private readonly IEnumerable<IIsOkToRunConstraint> _constraints;
        private readonly IMessageBox _messageBox;

        public CompoundConstraintWithProductAlreadyRunningMessageBox(IEnumerable<IIsOkToRunConstraint> constraints, Func<IIsOkToRunConstraint, string> errorMessageProvider, IMessageBox messageBox)
        {
            _errorMessageProvider = errorMessageProvider;
            _constraints = constraints ?? throw new ArgumentNullException(nameof(constraints));
            _messageBox = messageBox ?? throw new ArgumentNullException(nameof(messageBox));
        }

        /// <summary>
        /// Returns (disposer, true) when all constraints pass, otherwise (null, false) after the
        /// message box has been shown.
        /// </summary>
        public (IDisposable?, bool) IsOkToRun()
        {
            var (result, errorMessage) = IsOkToRunImpl();

            if (errorMessage == null)
            {
                return (result, true);
            }
            
            // Provide error UI here for legacy reasons.
            var caption = string.Format(CultureInfo.CurrentCulture, Resources.IsRunningCaption, Melvitia.Branding.Properties.Resources.ProductName);
            _messageBox.Show(errorMessage, caption);
            
            return (null, false);
        }

        private (IDisposable?, string?) IsOkToRunImpl()
        {
            var result = new List<IDisposable>();
            // Example with constraints A, B, C where B fails: A's resource is disposed, the
            // message comes from the provider for B, and C is never checked.
            foreach (var constraint in _constraints)
            {
                var (disposable, isOkToRunResult) = constraint.IsOkToRun();

                if (!isOkToRunResult)
                {
                    result.ForEach(item => item.Dispose());
                    return (null, _errorMessageProvider(constraint));
                }

                // A constraint may pass and return no resource; only non-null resources are
                // tracked for later disposal.
                if (disposable != null)
                {
                    result.Add(disposable);
                }
            }

            return (new ActionDisposer(() => result.ForEach(item => item.Dispose()), false), null);
        }
    }
}
