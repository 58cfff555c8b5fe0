/*
 * Gathers public constants: shell item attribute bit flags, shell namespace location names and
 * CBFSShell error code values. Every member is const, so callers get the values at compile time
 * and the class holds no state.
 */
using System;
namespace callback.CBFSShell
{ 
	public class Constants
	{
		// SFGAO Flags
		public const long SFGAO_CANCOPY = 0x00000001;
		public const long SFGAO_CANMOVE = 0x00000002;
		public const long SFGAO_CANLINK = 0x00000004;
		public const long SFGAO_STORAGE = 0x00000008;
		public const long SFGAO_CANRENAME = 0x00000010;
		public const long SFGAO_CANDELETE = 0x00000020;
		public const long SFGAO_HASPROPSHEET = 0x00000040;
		public const long SFGAO_ISDROPTARGET = 0x00000100;
		public const long SFGAO_PLACEHOLDER = 0x00000800;
		public const long SFGAO_SYSTEM = 0x00001000;
		public const long SFGAO_ENCRYPTED = 0x00002000;
		public const long SFGAO_ISSLOW = 0x00004000;
		public const long SFGAO_GHOSTED = 0x00008000;
		public const long SFGAO_LINK = 0x00010000;
		public const long SFGAO_SHARE = 0x00020000;
		public const long SFGAO_READONLY = 0x00040000;
		public const long SFGAO_HIDDEN = 0x00080000;
		public const long SFGAO_NONENUMERATED = 0x00100000;
		public const long SFGAO_NEWCONTENT = 0x00200000;
		public const long SFGAO_STREAM = 0x00400000;
		public const long SFGAO_STORAGEANCESTOR = 0x00800000;
		public const long SFGAO_VALIDATE = 0x01000000;
		public const long SFGAO_REMOVABLE = 0x02000000;
		public const long SFGAO_COMPRESSED = 0x04000000;
		public const long SFGAO_BROWSABLE = 0x08000000;
		public const long SFGAO_FILESYSANCESTOR = 0x10000000;
		public const long SFGAO_FOLDER = 0x20000000;
		public const long SFGAO_FILESYSTEM = 0x40000000;
		/// <summary>
		/// These are long rather than int because 0x80000000 is 2147483648, one past int.MaxValue,
		/// so an int constant could not hold this top bit. Each flag is a single bit, and flags
		/// combine with bitwise OR.
		/// </summary>
		public const long SFGAO_HASSUBFOLDER = 0x80000000;
		
		// NS Location Paths
		public const string NS_LOCATION_NONE = "";
		public const string NS_LOCATION_COMMONPLACES = "CommonPlaces";
		public const string NS_LOCATION_CONTROLPANEL = "ControlPanel";
		public const string NS_LOCATION_DESKTOP = "Desktop";
		public const string NS_LOCATION_FONTS = "FontsFolder";
		public const string NS_LOCATION_MYCOMPUTER = "MyComputer";
		public const string NS_LOCATION_NETWORK_NEIGHBORHOOD = "NetworkNeighborhood";
		/// <summary>
		/// This is a two-segment path under NetworkNeighborhood, with the backslash escaped, unlike
		/// the single-name locations around it.
		/// </summary>
		public const string NS_LOCATION_ENTIRE_NETWORK = "NetworkNeighborhood\\EntireNetwork";
		public const string NS_LOCATION_PRINTERS_AND_FAXES = "PrintersAndFaxes";
		public const string NS_LOCATION_USERS_FILES = "UsersFiles";
		public const string NS_LOCATION_USERS_LIBRARIES = "UsersLibraries";
		
		/// <summary>
		/// These are plain distinct numbers to compare for equality, not bit flags: 20, 28 and 55
		/// to 57.
		/// </summary>
		public const int CBFSSHELL_ERR_CANT_LOAD_PROXY = 20;
		public const int CBFSSHELL_ERR_PROXY_VERSION_MISMATCH = 28;
		public const int CBFSSHELL_ERR_NOT_INSTALLED = 55;
		public const int CBFSSHELL_ERR_INSTALL_FAILED = 56;
		public const int CBFSSHELL_ERR_UNINSTALL_FAILED = 57;

		public Constants() { }
	}
}
