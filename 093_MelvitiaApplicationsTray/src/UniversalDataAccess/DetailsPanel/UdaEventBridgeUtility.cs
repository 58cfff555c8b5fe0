using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows.Media.Imaging;

using Melvitia.Applications.Tray.UniversalDataAccess.Bridges;
using Melvitia.Applications.Tray.Dialogs.DataExplorer;

namespace Melvitia.Applications.Tray.UniversalDataAccess.DetailsPanel
{
    /// <summary>
    /// Utilities backing <see cref="UdaEventBridge"/>: serialization, file extension derivation,
    /// and PNG encoding.
    /// </summary>
    internal static class UdaEventBridgeUtility
    {
        private static readonly JsonSerializerOptions WireSerializerOptions = CreateWireSerializerOptions();

        private static JsonSerializerOptions CreateWireSerializerOptions()
        {
            // `DefaultIgnoreCondition.WhenWritingNull` keeps optional fields off the wire when
            // absent rather than emitting explicit `null`s; property names are camelCase.
            JsonSerializerOptions options = new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
            };
            // Freezing the options lets the single shared instance be reused across threads;
            // populating the resolver here means later Serialize calls cannot mutate it.
            options.MakeReadOnly(populateMissingResolver: true);
            return options;
        }

        /// <summary>
        /// Serializes an envelope to the JSON string handed to the web view.
        /// </summary>
        public static string BuildMessage(UdaDetailsPanelMessage message)
        {
            // The declared type is used, so polymorphic members serialize through their own
            // attributes and nulls are omitted.
            return JsonSerializer.Serialize(message, WireSerializerOptions);
        }

        /// <summary>
        /// Translates a .NET <see cref="StaticMessageKind"/> to its wire identifier.
        /// </summary>
        public static string StaticMessageKindToWireString(StaticMessageKind kind)
        {
            switch (kind)
            {
                case StaticMessageKind.GettingStarted: return "gettingStarted";
                case StaticMessageKind.NoSelection: return "noSelection";
                case StaticMessageKind.MultipleSelection: return "multipleSelection";
                case StaticMessageKind.OutsideCone: return "outsideCone";
                case StaticMessageKind.NotSynced: return "notSynced";
                case StaticMessageKind.HttpError: return "httpError";
                case StaticMessageKind.InvalidGlobalState: return "invalidGlobalState";
                // Any kind added to the enum without a case here fails loudly rather than sending
                // an unknown identifier to the page.
                default: throw new ArgumentOutOfRangeException(nameof(kind), kind, "Unmapped static message kind.");
            }
        }

        /// <summary>
        /// Returns the substring after the last '.' in the supplied name, or <c>null</c> when the
        /// name has no extension (no dot, leading dot only, trailing dot only).
        /// </summary>
        public static string? DeriveFileExtension(string fileName)
        {
            // An empty name returns null before LastIndexOf runs; a null name is not handled and
            // throws.
            if (fileName.Length == 0)
            {
                return null;
            }

            int lastDot = fileName.LastIndexOf('.');
            // A dot at index 0 means a dotfile name such as ".gitignore", and a final dot leaves
            // nothing after it; both count as no extension. "archive.tar.gz" yields "gz".
            if (lastDot <= 0 || lastDot >= fileName.Length - 1)
            {
                return null;
            }

            return fileName.Substring(lastDot + 1);
        }

        /// <summary>
        /// Renders the supplied <see cref="BitmapSource"/> as a PNG-encoded data URI.
        /// Returns <c>null</c> when the source is null.
        /// </summary>
        public static string? ToPngDataUri(BitmapSource? image)
        {
            if (image is null)
            {
                return null;
            }

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            // The encoder needs a frame, so the source is wrapped; one frame gives a single-image
            // PNG.
            encoder.Frames.Add(BitmapFrame.Create(image));

            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                // The stream is read before disposal; ToArray copies only the written bytes, not
                // the unused buffer capacity.
                return "data:image/png;base64," + System.Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Translates a .NET <see cref="UdaPostMessageType"/> to its wire identifier.
        /// </summary>
        public static string ToWireString(UdaPostMessageType type)
        {
            switch (type)
            {
                case UdaPostMessageType.DetailsPanel: return "dc-details-panel-data";
                // Only the loaded message has a wire name; any other value throws.
                default: throw new ArgumentOutOfRangeException(nameof(type), type, "Unmapped UDA post-message type.");
            }
        }
    }
}
