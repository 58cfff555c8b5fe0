using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Melvitia.Applications.Tray.Dialogs.DataExplorer;
using Melvitia.Applications.Tray.UniversalDataAccess.Bridges;

namespace Melvitia.Applications.Tray.UniversalDataAccess.DetailsPanel
{
    /// <summary>
    /// Bridges the data-explorer <see cref="ViewModel"/>'s display state onto the single-channel
    /// <see cref="UdaDetailsPanelMessage"/> pipeline for the UDA tray process.
    /// </summary>
    /// <remarks>
    /// It listens to <see cref="ViewModel.PropertyChanged"/>, maps
    /// <see cref="ViewModel.ViewType"/> to the wire <c>state</c>, and emits a
    /// <see cref="UdaDetailsPanelMessage"/>. One message carries the whole record state, so
    /// the panel can never see a half-updated record.
    ///
    /// A PropertyView selection travels as the descriptor <c>data</c> map (thumbnail, name,
    /// every property row and the derived extension), with a local
    /// <see cref="DisplaySchema"/> and a single <c>properties</c> table
    /// <see cref="DetailPanelSectionSchema"/>. Static states populate <c>StaticView</c>.
    /// </remarks>
    internal sealed class UdaDetailsPanelEventBridge : IUdaEventBridge<UdaDetailsPanelMessage>, IDisposable
    {
        private const string NameFieldId = "name";
        private const string FileExtensionFieldId = "fileExtension";
        private const string ThumbnailUrlFieldId = "thumbnailUrl";
        private const string PropertiesSectionId = "properties";

        /// <summary>
        /// The constructor subscribes to this view model's PropertyChanged. Until Dispose runs, the
        /// view model keeps this bridge reachable.
        /// </summary>
        private readonly ViewModel _viewModel;

        // The properties that drive the panel record: re-publish whenever any of them
        // changes.
        private static readonly HashSet<string> ObservedProperties =
            new(StringComparer.Ordinal)
            {
                nameof(ViewModel.ViewType),
                nameof(ViewModel.PropertyViewModel),
                nameof(ViewModel.StaticMessage),
            };

        // The data map carries every value inline, so the schema is structural only:
        // which keys the name heading and the type text read. The type text is the file
        // extension under the `fileType` display type.
        private static readonly DisplaySchema PropertyDisplaySchema = new(
            PrimaryTitle: new DisplayFieldConfig(NameFieldId),
            SecondaryText: null,
            Icon: new DisplayFieldConfig(FileExtensionFieldId, SchemaDataType.FileType));

        // One-entry cache of the derived thumbnail data URI, keyed by the property view
        // model's identity (see GetThumbnailDataUri) — avoids re-encoding the same
        // thumbnail to PNG on every message.
        private PropertyViewModel? _thumbnailSource;
        private string? _thumbnailDataUri;
        private bool _disposed;

        public UdaDetailsPanelEventBridge(ViewModel viewModel)
        {
            _viewModel = viewModel;

            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        /// <summary>
        /// This property has no setter and is never assigned here, so it always holds the enum's
        /// default value. Every message's Type is the wire string of that default.
        /// </summary>
        public UdaPostMessageType MessageType { get; }

        public event EventHandler<UdaDetailsPanelMessage>? UdaPostMessage;

        /// <summary>
        /// Pushes the current record state synchronously.
        /// </summary>
        public void PublishCurrentState()
        {
            // After Dispose this returns without raising, so late callers are ignored instead of
            // receiving a stale record.
            if (_disposed)
                return;

            UdaPostMessage?.Invoke(this, BuildMessage());
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // The subscription is removed before the flag is set. Repeated Dispose calls return
            // early through the check above.
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            _disposed = true;
        }

        private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // A null or empty property name signals that every property may have changed. A null
            // name is dropped here, and an empty one is dropped by the set lookup, so neither
            // republishes.
            if (e.PropertyName is null || !ObservedProperties.Contains(e.PropertyName))
            {
                return;
            }

            UdaPostMessage?.Invoke(this, BuildMessage());
        }

        private UdaDetailsPanelMessage BuildMessage()
        {
            var type = UdaEventBridgeUtility.ToWireString(MessageType);
            var state = _viewModel.ViewType.ToString();

            // Each ViewType is paired with its payload. PropertyView without a PropertyViewModel,
            // or Static without a StaticMessage, falls through to the bare (type, state) message,
            // so the panel still learns the state but gets no record content.
            return _viewModel.ViewType switch
            {
                ViewType.PropertyView when _viewModel.PropertyViewModel is { } propertyViewModel
                    => BuildPropertyViewMessage(type, state, propertyViewModel),
                ViewType.StaticMessageView when _viewModel.StaticMessage is { } staticMessage
                    => new UdaDetailsPanelMessage(
                        type,
                        state,
                        StaticView: new UdaStaticView(
                            UdaEventBridgeUtility.StaticMessageKindToWireString(staticMessage.Kind),
                            staticMessage.DriveName,
                            staticMessage.ErrorMessage)),
                _ => new UdaDetailsPanelMessage(type, state),
            };
        }

        private UdaDetailsPanelMessage BuildPropertyViewMessage(
            string type, string state, PropertyViewModel propertyViewModel)
        {
            var data = new Dictionary<string, string>(StringComparer.Ordinal)
            {
                [NameFieldId] = propertyViewModel.Title,
            };

            // The extension is derived from the title, and the key is left out when derivation
            // returns null. The type text then has no value to read.
            var fileExtension = UdaEventBridgeUtility.DeriveFileExtension(propertyViewModel.Title);
            if (fileExtension is not null)
            {
                data[FileExtensionFieldId] = fileExtension;
            }

            var thumbnailDataUri = GetThumbnailDataUri(propertyViewModel);
            if (thumbnailDataUri is not null)
            {
                data[ThumbnailUrlFieldId] = thumbnailDataUri;
            }

            // The properties table: one row per property, the property name
            // doubling as both column key and column header.
            var fields = new List<DetailPanelSectionFieldConfig>();
            foreach (var item in propertyViewModel.Items)
            {
                // The name, fileExtension and thumbnailUrl keys are written first, so a property
                // with one of those names never overwrites them and gets no table row. A repeated
                // property name keeps only its first value.
                if (data.ContainsKey(item.Name))
                {
                    // A colliding name collapses to first-write-wins.
                    continue;
                }

                data[item.Name] = item.Value;
                fields.Add(new DetailPanelSectionTextFieldConfig(item.Name, SchemaDataType.String, Label: item.Name));
            }

            // There is always exactly one properties section, even when fields is empty. The panel
            // receives an empty table rather than no section.
            var sections = new[]
            {
                new DetailPanelSectionSchema(
                    PropertiesSectionId,
                    "Properties",
                    DefaultExpanded: true,
                    Fields: fields),
            };

            return new UdaDetailsPanelMessage(type, state, data, PropertyDisplaySchema, sections);
        }

        /// <summary>
        /// The derived PNG data URI for the selected item's thumbnail, or
        /// <see langword="null"/> when there is none. Memoized per property view model
        /// so the encode runs once per distinct item.
        /// </summary>
        private string? GetThumbnailDataUri(PropertyViewModel propertyViewModel)
        {
            // The cache key is reference identity, not equality. A new view model instance
            // re-encodes the thumbnail even for the same item, and a Thumbnail changed on the same
            // instance is not re-encoded. A null conversion result is cached as well.
            if (!ReferenceEquals(propertyViewModel, _thumbnailSource))
            {
                _thumbnailSource = propertyViewModel;
                _thumbnailDataUri = UdaEventBridgeUtility.ToPngDataUri(propertyViewModel.Thumbnail);
            }

            return _thumbnailDataUri;
        }
    }
}
