/*
 * Lock outcome enum numbered implicitly from Success (0) to Failure (4), so reordering its members
 * changes their numeric values.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
	[DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    public enum LockResult
	{
        [EnumMember]
		Success,

        [EnumMember]
		FileLockedByAnotherUser,

        [EnumMember]
		LockNotSupported,

        [EnumMember]
		LockRequired,

        [EnumMember]
		Failure
	}
}
