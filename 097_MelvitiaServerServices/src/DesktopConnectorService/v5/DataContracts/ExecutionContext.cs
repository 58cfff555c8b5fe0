/*
 * Data contract whose sole member is a parent window handle held as a native-sized integer.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    internal class ExecutionContext
    {
        [DataMember]
        public nint ParentWindowHandle { get; internal set; }
    }
}
