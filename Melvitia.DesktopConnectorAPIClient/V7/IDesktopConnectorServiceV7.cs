using System.ServiceModel;

namespace Melvitia.DesktopConnectorAPIClient.V7
{
    /// <summary>
    /// The client's copy of the operations of version 7 of the API that it calls (same names, namespaces and parameters as the service's contract).
    /// </summary>
    [ServiceContract(Name = "IDesktopConnectorService", Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v7")]
    internal interface IDesktopConnectorServiceV7
    {
        [OperationContract(Name = "GetItemsByWorkspacePaths")]
        ItemWithWorkspace[] GetItemsByWorkspacePaths(ExecutionContext executionContext, string[] fullPathToWorkspaceItem);

        [OperationContract(Name = "GetDropCommands")]
        Command[] GetDropCommands(ExecutionContext executionContext, ClipboardDataObject clipboardData, ItemId container);

        [OperationContract(Name = "ExecuteDropCommandWithMoveEffect")]
        CommandResult ExecuteDropCommandWithMoveEffect(ExecutionContext context, Command command, ClipboardDataObject clipboardData, ItemId container, bool moveFiles);
    }
}
