/*
 * Turns a selection of item ids into a ClipboardDataObject that holds shell paths and an XML
 * string of per-item flags. InitClipboard resolves the ids to core items through the injected
 * service and prepares them for opening. It derives shell paths only when every item passes the
 * move and download checks, then hands the items to GetPrivateClipboardData. ClipboardPrivateData
 * and ClipboardPrivateDataFile form the payload that Serialize writes and Deserialize reads back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Common.Logging;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using ExecutionContext = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExecutionContext;
using System.Runtime.Serialization;

namespace Melvitia.Server.Core.Service
{
    internal class ClipboardUtils
    {
        private readonly IDesktopConnectorServiceInternal _service;

        public ClipboardUtils(IDesktopConnectorServiceInternal service)
        {
            _service = service;
        }

        /// <summary>
        /// The whole selection is taken to belong to the data source of its first id; an empty
        /// selection makes First() throw InvalidOperationException before any service call.
        /// </summary>
        public ClipboardDataObject InitClipboard(ExecutionContext executionContext, IEnumerable<ItemId> selectionSet)
        {
            var declaringDataSourceId = selectionSet.First().ToMelvitiaId().DataSourceId;
            var declaringProvider     = _service.GetProviderById(declaringDataSourceId);
            var selectedItems         = _service.CoreItemsFromIds(executionContext, selectionSet);

            // These two flags are accumulated over every selected item and together decide below
            // whether any shell paths are produced.
            var canMove = true;
            var isDownloadable = false;
            var selectedCoreItemsWritable = new List<Providers.CoreItem>();

            //Check if items are moveable
            foreach (var selectedItem in selectedItems)
            {
                // A single container in the selection clears canMove, which suppresses all paths.
                if (selectedItem.IsContainer)
                    canMove = false;

                // The flag is set when an item reports IsDownloadable as false, so one such item
                // also suppresses all paths.
                if (!selectedItem.IsDownloadable)
                {
                    isDownloadable = true;
                }
                selectedCoreItemsWritable.Add(selectedItem);
            }

            //Open items to setup for Download URL (we need to do this so we have the downloadUrl for PreferredDropEffect)
            _service
                .PrepareItemForOpen(executionContext, selectedCoreItemsWritable);

            // Example: for three files where one reports IsDownloadable false, this gives an empty
            // sequence, so paths is empty while the private data still lists all three.
            IEnumerable<Providers.CoreItem> downloadableCoreItems =
                (!canMove || isDownloadable)
                    ? Enumerable.Empty<Providers.CoreItem>()
                    : selectedCoreItemsWritable;

            var paths = DesktopConnectorService.vtip.DesktopConnectorService.ShellItemsFromCoreItems(declaringProvider, downloadableCoreItems)
                                               .Select(s => s.Item1.ShellPath)
                                               .ToArray();

            // The private data covers every selected item, whatever the checks above decided.
            var privateData = GetPrivateClipboardData(declaringDataSourceId, selectedCoreItemsWritable);

            return new ClipboardDataObject(paths, privateData);
        }

        private static string GetPrivateClipboardData(Guid dataSourceId, IEnumerable<Providers.CoreItem> items)
        {
            var privateData = new ClipboardPrivateData {DataSourceId = dataSourceId, Files = new List<ClipboardPrivateDataFile>()};

            foreach (var item in items)
            {
                privateData.Files.Add(new ClipboardPrivateDataFile
                                      {
                                          IsContainer = item.IsContainer,
                                          IsDownloadable = item.IsDownloadable,
                                          RelativePath = item.RelativePath,
                                          CanMove = item.CanMove
                                      });
            }
            // Each file entry copies four values from its item, while the data source id is
            // written once for the whole list.
            return privateData.Serialize();
        }
    }

    [DataObject]
    public class ClipboardPrivateData
    {
        public Guid DataSourceId { get; set; }
        public List<ClipboardPrivateDataFile> Files { get; set; }

        public string Serialize()
        {
            return DataContractSerializer.SerializeAsXmlString(this);
        }

        public static ClipboardPrivateData Deserialize(string xml)
        {
            // Null or empty input returns null without touching the serializer.
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }

            try
            {
                return DataContractSerializer.DeserializeFromXmlString<ClipboardPrivateData>(xml);
            }
            catch (Exception ex)
            {
                // Parse failures are logged with the offending XML and also end in null, so
                // callers get the same result for bad data as for missing data.
                Utils.Logging.Logger?.Log(LogType.Error, Common.Utilities.Tags.DesktopConnectorServices, new[]
                                                                                                        {
                                                                                                            Common.Utilities.Collections.KeyValuePairUtils.CreateStringPair("Xml", xml) 
                                                                                                        }, ex, "Unexpected error desializing clipboard xml");
            }

            return null;
        }
    }

    [DataObject]
    public class ClipboardPrivateDataFile
    {
        public ClipboardPrivateDataFile()
        {
            RelativePath = string.Empty;
            IsDownloadable = true;
            IsContainer = false;
            CanMove = true;
        }

        public string RelativePath { get; set; }
        public bool IsDownloadable { get; set; }
        public bool IsContainer { get; set; }
        public bool CanMove { get; set; }
    }
}
