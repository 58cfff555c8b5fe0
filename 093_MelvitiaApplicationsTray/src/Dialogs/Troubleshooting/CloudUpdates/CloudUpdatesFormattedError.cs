/*
 * Holds the immutable result of formatting a cloud update exception: a label, a description and
 * whether to display it as an error. The constructor checks that the label and description are not
 * null or whitespace.
 */
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Dialogs.Troubleshooting.CloudUpdates
{
    public sealed class CloudUpdatesFormattedError
    {
        public CloudUpdatesFormattedError(string label, string description, bool isError)
        {
            Check.IsNotNullOrWhitespace(label, nameof(label));
            Check.IsNotNullOrWhitespace(description, nameof(description));

            Label = label;
            Description = description;
            DisplayAsError = isError;
        }

        public string Label { get; }

        public string Description { get; }

        public bool DisplayAsError { get; }
    }
}
