namespace Melvitia.Applications.AppHandler.InformationService {
    /// <summary>
    /// What the tray reports about itself: running, or running but needing an update.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="RunningState", Namespace="http://schemas.autodesk.com/ws/AutodeskDriveInformationService/v1")]
    internal enum RunningState {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Running = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        OptionalUpdate = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ForcedUpdate = 2,
    }
}
