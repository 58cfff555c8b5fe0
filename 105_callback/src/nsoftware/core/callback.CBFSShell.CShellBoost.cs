/*
 * CCBShellBoost drives ShellFolderServer initialization, installation and uninstallation, using
 * settings gathered through setters and the Do_Config name/value interface. The runtime license
 * and licensed id are read from the event sink, cast to Cbshellboost, and left empty when no sink
 * was given. ShellBoostException from these calls is rethrown as CoreException with the same code
 * and message. IsInstalled derives the product GUID from the native proxy matching the licensed
 * id, then looks for its project key in the registry, first under the current user and then under
 * the local machine.
 */
namespace nsoftware.core {
using System;
using System.Text;
using Microsoft.Win32;
using callback.CBFSShell;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Client;


  internal class CCBShellBoost : Cnx {
    /// <summary>
    /// Stays null when the object passed in does not implement ICbshellboostEvents, so every use
    /// below checks for null first.
    /// </summary>
    private readonly ICbshellboostEvents sink = null;
		private string refreshButtonText = null;
		private string ipcErrorText = null;
		private string ipcFormat = null;
		private string serverStartCommandLine = null;
		private string serverStartOperation = null;
		private string serverStartArguments = null;
		private string serverStartWorkingDirectory = null;
		private int serverStartShowOption = 1;
		/// <summary>
		/// Milliseconds-style default; Do_Install replaces a negative value with 5000.
		/// </summary>
		private int serverStartTimeToWait = 3000;
		private int enumerationBatchSize =100;
		private string pathToDLL = null;
		/// <summary>
		/// Passed unchanged to Install; the accessors cast between long and ulong, which keeps the
		/// bit pattern.
		/// </summary>
		private ulong attributes = 0xA0410008;
		private string displayName = "";
		private string iconLocation = "";
		private string namespaceLocation = "";
		private bool perUserInstallation = true;
		private string guidForUninstall = "";

    internal CCBShellBoost(object sink, object syncObj) : base(syncObj) {
      ICbshellboostEvents s = sink as ICbshellboostEvents;
      if (s != null) this.sink = s;

    }

    public override void Dispose(bool disposing) {
    }

    protected internal override string Do_Config(ConfigSetting config) {
      // Names are lowercased, so matching is case-insensitive; a query returns the current value
      // and a set returns an empty string.
      string configname = config.GetProperty().ToLowerInvariant();
      if ("isinstalled".Equals(configname)) {
         // Read-only: a set request is ignored and returns an empty string.
         if (config.IsQuery()) return IsInstalled().ToString();
         return "";
      }

      else if ("refreshbuttontext".Equals(configname)) {
         if (config.IsQuery()) return refreshButtonText;
         this.refreshButtonText = (string) config.GetValueAsString();
         return "";
      }
      else if ("ipcerrortext".Equals(configname)) {
         if (config.IsQuery()) return ipcErrorText;
         this.ipcErrorText = (string) config.GetValueAsString();
         return "";
      }
      else if ("ipcformat".Equals(configname)) {
         if (config.IsQuery()) return ipcFormat;
         this.ipcFormat = (string) config.GetValueAsString();
         return "";
      }
      else if ("productguid".Equals(configname)) {
         // A query derives the GUID from the native proxy, while a set stores into
         // guidForUninstall, the value Do_Uninstall passes on.
         if (config.IsQuery()) return GetProductGUID();
         this.guidForUninstall = (string) config.GetValueAsString();
         return "";
      }
       else if ("proxyid".Equals(configname)) {
         if (config.IsQuery()) return GetProxyID();
         this.guidForUninstall = (string) config.GetValueAsString();
         return "";
      }
      else if ("serverstartcommandline".Equals(configname)) {
         if (config.IsQuery()) return serverStartCommandLine;
         this.serverStartCommandLine = (string) config.GetValueAsString();
         return "";
      }
      else if ("serverstartoperation".Equals(configname)) {
         if (config.IsQuery()) return serverStartOperation;
         this.serverStartOperation = (string) config.GetValueAsString();
         return "";
      }
      else if ("serverstartarguments".Equals(configname)) {
         if (config.IsQuery()) return serverStartArguments;
         this.serverStartArguments = (string) config.GetValueAsString();
         return "";
      }
      else if ("serverstartworkingdirectory".Equals(configname)) {
         if (config.IsQuery()) return serverStartWorkingDirectory;
         this.serverStartWorkingDirectory = (string) config.GetValueAsString();
         return "";
      }
      else if ("serverstartshowoption".Equals(configname)) {
         if (config.IsQuery()) return serverStartShowOption.ToString();
         this.serverStartShowOption = (int) config.GetValueAsInteger();
         return "";
      }
      else if ("serverstarttimetowait".Equals(configname)) {
         if (config.IsQuery()) return serverStartTimeToWait.ToString();
         this.serverStartTimeToWait = (int) config.GetValueAsInteger();
         return "";
      }
		// Names not handled here fall through to the base class.
		return base.Do_Config(config);
    }

    /// <summary>
    /// Accepts the 32-, 36- and 38-character forms and returns the braced, uppercase form; null,
    /// empty or other lengths give null. Example: 0123456789abcdef0123456789abcdef becomes
    /// {01234567-89AB-CDEF-0123-456789ABCDEF}.
    /// </summary>
    internal string GetNormalizedGuid(string ProductGUID){
	  if(string.IsNullOrEmpty(ProductGUID))
		return null;
	  switch(ProductGUID.Length){
	    case 32:	//Encountered a GUID in string ProductGUID as a GUID encoded in Base 16.  Converting...
		    var GUIDString = new StringBuilder(39);
		    GUIDString.Append('{');
		    GUIDString.Append(ProductGUID.Substring(0, 8));
		    GUIDString.Append('-');
		    GUIDString.Append(ProductGUID.Substring(8, 4));
		    GUIDString.Append('-');
		    GUIDString.Append(ProductGUID.Substring(12, 4));
		    GUIDString.Append('-');
		    GUIDString.Append(ProductGUID.Substring(16, 4));
		    GUIDString.Append('-');
		    GUIDString.Append(ProductGUID.Substring(20, 12));
		    GUIDString.Append('}');
		    return GUIDString.ToString().ToUpperInvariant();
	    case 36:
		    // A 36-character value is taken to have dashes already, so only braces are added.
		    return ('{' + ProductGUID.ToUpperInvariant() + '}');
	    case 38:
		    // A 38-character value is taken to be braced already and is only uppercased.
		    return ProductGUID.ToUpperInvariant();
	    default:
		    return null;
    }
    }

    #region --- methods ---

	public void Do_Initialize(){
		try{
			var runtimeLicense = "";
			if(this.sink != null){
			  runtimeLicense = ((Cbshellboost) this.sink).RuntimeLicense;
			}
			// pathToDLL can still be null here if SetPathToDLL was never called.
			ShellFolderServer.Initialize(this.pathToDLL, runtimeLicense, "CXNHA");
			// Sets a static synchronizer field; this line is skipped if Initialize throws.
			callback.ShellBoost.Core.Synchronization.MultiPointSynchronizer.theta1 = 2;
		} 
		catch (callback.ShellBoost.Core.ShellBoostException e) {
			// Keeps the library's error code and message so callers see one exception type.
			throw new CoreException(e.Code, e.Message);
		}	    
	}

	public void Do_Install(){
		try{
			var runtimeLicense = "";
			if(this.sink != null){
			  runtimeLicense = ((Cbshellboost) this.sink).RuntimeLicense;
			}
			
			// Arguments are positional and must keep this order; negative wait and batch values
			// are replaced before the uint casts so they do not wrap to huge numbers.
			ShellFolderServer.Install(
				runtimeLicense,
				this.pathToDLL,
				this.perUserInstallation,
				this.displayName,
				this.namespaceLocation,
				this.refreshButtonText,
				this.ipcErrorText,
				this.iconLocation,
				this.ipcFormat,
				this.serverStartCommandLine,
				this.serverStartOperation,
				this.serverStartArguments,
				this.serverStartWorkingDirectory,
				(uint) this.serverStartShowOption,
				(uint) (this.serverStartTimeToWait < 0 ? 5000 : this.serverStartTimeToWait),
				(uint) (this.enumerationBatchSize < 0 ? 0 : this.enumerationBatchSize),
				this.attributes
			);
		} catch (callback.ShellBoost.Core.ShellBoostException e) {
			throw new CoreException(e.Code, e.Message);
		}
		
	}
	
	private static int ERROR_MOD_NOT_FOUND = 126;

	/// <summary>
	/// Returns false without touching the registry when no product GUID can be derived.
	/// </summary>
	internal bool IsInstalled(){
		var productGuid = this.GetProductGUID();
		if(string.IsNullOrEmpty(productGuid))
			return false;
		RegistryKey key;
		try{
			// Opened read-only; an exception from the per-user lookup is swallowed so the
			// machine-wide lookup still runs.
			key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Callback Technologies\ShellBoost\Projects\" + productGuid, false);
			if(key != null){
				key.Close();			
				return true;
			}
		}
		catch { }
		
		try{			
			key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Callback Technologies\ShellBoost\Projects\" + productGuid, false);
			if(key != null){
				key.Close();			
				return true;
			}
		}		
		catch { }
		return false;
	}

	/// <summary>
	/// Uses guidForUninstall, which stays empty unless set through the productguid or proxyid
	/// configuration settings.
	/// </summary>
	public void Do_Uninstall(){
		try{
			var runtimeLicense = "";
			if(this.sink != null){
			  runtimeLicense = ((Cbshellboost) this.sink).RuntimeLicense;
			}
			ShellFolderServer.Uninstall(
				runtimeLicense,
				this.guidForUninstall,
				this.pathToDLL,
				this.perUserInstallation
			);
		} 
		catch (callback.ShellBoost.Core.ShellBoostException e) {
			throw new CoreException(e.Code, e.Message);
		}		
	}

	public string GetPathToDLL() {return this.pathToDLL;}

	public void SetPathToDLL(string val) {this.pathToDLL = val;}

	public long GetAttributes() {return (long) this.attributes;}

	public void SetAttributes(long value) {this.attributes = (ulong) value;}

	public string GetDisplayName() {return this.displayName;}

	public void SetDisplayName(string val) {this.displayName = val;}

	public string GetIconLocation() {return this.iconLocation;}

	public void SetIconLocation(string val) {this.iconLocation = val;}

	public string GetNamespaceLocation() {return this.namespaceLocation;}

	public void SetNamespaceLocation(string val) {this.namespaceLocation = val;}

	public bool GetPerUserInstallation() {return this.perUserInstallation;}

	public void SetPerUserInstallation(bool val) {this.perUserInstallation = val;}

	public string GetProxyID(){
		string licensedId = "";
		if(this.sink != null){
		  licensedId = ((Cbshellboost) this.sink).licensedId;
		}
		// Empty when there is no sink.
		return licensedId;
	}
	
	public string GetProductGUID(){
		string licensedId = "";
		if(this.sink != null){
		  licensedId = ((Cbshellboost) this.sink).licensedId;
		}
		// The licensed id selects the native proxy; "B" formats its id with braces and dashes, and
		// null is returned when no proxy matches.
		var proxy = NativeProxy.GetByLID(licensedId);
		if(proxy != null){
			return proxy.Id.ToString("B").ToUpperInvariant();
		}
		return null;
	}
	#endregion

    #region --- event firing methods ---

		/// <summary>
		/// Errors are dropped when no sink was supplied.
		/// </summary>
		public void FireError(int errorCode, string description) {
			if (this.sink != null) {
				sink.FireError(errorCode, description);
			}
		}
    #endregion
  }
}
