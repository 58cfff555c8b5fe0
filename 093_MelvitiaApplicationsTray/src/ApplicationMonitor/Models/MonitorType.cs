namespace Melvitia.Applications.Tray.ApplicationMonitor.Models
{
    /// <summary>
    /// Monitor types as defined in the AppBridge registration xml.
    /// </summary>
    internal enum MonitorType
    {
        /// <summary>
        /// This enum is separate from the XML MonitorType; its names are longer, so mapping between
        /// them must be done by hand.
        /// </summary>
        SingleDocumentInterface,
        MultipleDocumentInterface,
        MultipleDocumentInterfaceWithNoCommonParent,
        FileLocking,
        CustomInventor,
    }
}
