using System;
using System.Threading;
using System.Security.Permissions;
using System.ComponentModel;
using nsoftware;
using nsoftware.core;
using System.Security.AccessControl;

namespace callback.CBFSShell {
[DefaultEvent("OnError")]
public class Cbshellboost : Component, ICbshellboostEvents {
  #region Event delegates

  public delegate void OnErrorHandler( object sender, CbshellboostErrorEventArgs e );

  #endregion

  [ParenthesizePropertyName(true)]
  [Editor("callback.ZenteVan.AboutCbshellboostTypeEditor, callback.ZenteVan.Design, Version=22.0.0.0, Culture=neutral, PublicKeyToken=cdc168f89cffe9cf", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
  [Description("Information about the component. Click to visit the product web page.")]
  [DefaultValue("OBSARIO Shell 2022 - www.shellvendor.example")]
  public string About { get { return "OBSARIO Shell 2022 [Build 8433]"; } set {} }
  #region Runtime Licensing

  [Category("CBShellBoost")]
  [Description("Runtime license key (derived automatically from the development license).")]
  [DefaultValue("")]
  [Browsable(false)]
  [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
  public string RuntimeLicense {
    get { return rtk; }
    // Empty and null values leave the stored key unchanged; only "-" clears it, and only after it
    // has been stored and checked.
    set {
      if (value != null && value.Length>0) {
        rtk = value;
        RTKCheck();
      }
      if (value == "-") rtk = null;
    }
  }

  /// <summary>
  /// Sets the pass flag once, then fills licensedId from the current key only while licensedId is
  /// still empty, so later keys do not replace it.
  /// </summary>
  private void RTKCheck() {
    if (!rtk_pass) {
      rtk_pass = true;
      //this is a normal component don't actually do any checks 
    }
    if (rtk_pass && String.IsNullOrEmpty(licensedId)) {
      licensedId = KeyCheck.GetLicenseIdAsHex(RuntimeLicense);
    }
  }

  bool rtk_pass = false;
  internal string licensedId;

  #endregion

  #region Private Members

  private nsoftware.core.CCBShellBoost obj;
  private object syncObj;
  private string rtk;
  /// <summary>
  /// Any exception while resolving the context is swallowed and reported as null.
  /// </summary>
  private static object GetHttpContext(){
    try{
      return httpCtx ?? GetHttpContextBase();
    }catch{
      return null;
    }
  }
  private static object GetHttpContextBase(){
    return null;
  }
  private static object httpCtx;

  #endregion

  #region Constructors / Destructors

  public Cbshellboost() : this(null, null) { }
  public Cbshellboost(string rtk) : this(null, rtk) { }
  public Cbshellboost(IContainer container) : this(container, null) {}
  /// <summary>
  /// The container takes ownership first so that it disposes this component along with its other
  /// members.
  /// </summary>
  public Cbshellboost(IContainer container, string rtk) {

    if (container != null) container.Add(this);
    // A CoreException during setup is dropped, leaving the component with whatever defaults were
    // applied before the failure.
    try {
      syncObj = new Object();
      obj = new nsoftware.core.CCBShellBoost(this, syncObj);

      obj.SetProduct("ZenteVan");
      // These defaults must match the DefaultValue attributes on the properties, or the designer
      // serializes values that were never changed.
      obj.SetAttributes(2696937736L);
      obj.SetDisplayName("");
      obj.SetIconLocation("");
      obj.SetNamespaceLocation("");
      obj.SetPathToDLL("");
      obj.SetPerUserInstallation(true);


    } catch(CoreException) { }

    // A null key skips the license step entirely; an empty one still goes through RTKCheck.
    if (rtk != null) {
      this.rtk = rtk;
      RTKCheck();
    }
  }

  private void MyDispose() {
    if (obj != null) obj.Dispose();
  }

  protected override void Dispose(bool disposing) {
    // The base disposal runs even if releasing the core object throws.
    try { MyDispose(); } finally { base.Dispose(disposing); }
  }

  #endregion

  #region Number Methods

  /// <summary>
  /// Returns the number of bytes written when encoding as UTF-8, but the number of UTF-16
  /// characters otherwise; a null or empty string or a null pointer writes nothing and returns 0.
  /// </summary>
  private static int StringToSPTRBuf(string str, IntPtr dest, int destLen)
  {
    if (string.IsNullOrEmpty(str) || dest == IntPtr.Zero) 
        return 0;

    unsafe {
        if (useUTF8()) {
            fixed (char* c = str) {
                return System.Text.UTF8Encoding.UTF8.GetBytes(c, str.Length, (byte*) dest, destLen);
            }
        } else {
            //Trow an exception in case that length of the string and destLen is too large.
            //The marshalling would overflow a buffer in this case, write into an unallocated memory.
            if (str.Length > destLen)
                throw new ArgumentException("Cannot marshal string, too large for destination buffer.");

            fixed (char* c = str) {
                System.Text.UnicodeEncoding.Unicode.GetBytes(c, str.Length, (byte*) dest, destLen*2);
                return str.Length;
            }
        }
    }
  }

  /// <summary>
  /// Returns 0 for any moment before 1601 in UTC, the start of the FILETIME range. A Local time is
  /// tested after conversion, so a local 1601-01-01 00:30 east of UTC still maps to 0.
  /// </summary>
  private static long DateTimeToFileTime(DateTime dttm) {
    if (dttm.Kind == DateTimeKind.Local || dttm.Year < 1601) {
        if (dttm.Kind != DateTimeKind.Local || dttm.ToUniversalTime().Year < 1601)
            return 0;
    }
    return dttm.ToFileTimeUtc();
  }

  #endregion

  #region CodePage Methods

  private static bool? USE_UTF8;

  /// <summary>
  /// Computed once and cached; UTF-8 is chosen only under Mono on Unix or macOS.
  /// </summary>
  private static bool useUTF8() {
    if (!USE_UTF8.HasValue) {
      USE_UTF8 = System.Type.GetType("Mono.Runtime") != null && (System.Environment.OSVersion.Platform == PlatformID.Unix || System.Environment.OSVersion.Platform == PlatformID.MacOSX);
    }
    return USE_UTF8.Value;
  }

  #endregion

  #region Events

  [Description("Fires if an unhandled error occurs during an event.")]
  public event OnErrorHandler OnError;
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireError( int errorCode, string description ) {
    // With no subscriber, the error is not reported at all.
    if (OnError != null) {
      CbshellboostErrorEventArgs oe = new CbshellboostErrorEventArgs();
      oe.Charset = obj.GetCharset();
      oe._ErrorCode = errorCode;
      oe._Description = description;

      try {
        // The handler is marshalled only when a context is set and differs from the current one;
        // otherwise it runs on the calling thread.
        if (invoker != null && invoker != SynchronizationContext.Current) {
          InvokeEvent(OnError, oe);
        } else OnError(this, oe);
      } catch (Exception e) {
        CoreException ce = new CoreException(e, -1, "An unhandled error occurred in the Error event handler: "+e.Message);
        obj.SetPendingException(ce);
      }
    }
  }

  /// <summary>
  /// Unlike FireError, this calls the handler directly on the current thread and leaves Charset
  /// unset.
  /// </summary>
  private void ReportEventError(CoreException ce) {
    if (OnError != null) {
      CbshellboostErrorEventArgs oe = new CbshellboostErrorEventArgs();
      oe._ErrorCode = ce.GetCode();
      oe._Description = ce.GetMessage();
      OnError(this, oe);
    }
  }

  #endregion

  #region Synchronization

  [Description("If set to a valid Control, all event calls are synchronized through it.")]
  [DefaultValue(null)]
  [Browsable(true)]
  public SynchronizationContext InvokeThrough {get {return invoker;} set {invoker = value;}}
  SynchronizationContext invoker;
  /// <summary>
  /// Blocks the caller, holding syncObj, until the posted handler has finished; if the context
  /// never runs the callback, this loop never exits.
  /// </summary>
  private void InvokeEvent(Delegate onEventDelegate, object onEventArgs) {
    lock (syncObj) {
      bool finished = false;

      invoker.Post(
        delegate(object obj) {
          try {
            // The flag is set in a finally block so that the wait also ends when the handler
            // throws.
            onEventDelegate.DynamicInvoke(new object[] { this, onEventArgs }); } 
            finally { finished = true;
          }
        },
        null
      );

      while (!finished) CPlatform.Wait(syncObj, 10);

    }
  }
  #endregion

  #region Properties

  [Description("Gets or sets an object that can be used to synchronize access to this component.")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public object SyncRoot {
    get { return obj.GetSyncObj(); }
    set { obj.SetSyncObj(value); }
  }

  [Category("CBShellBoost")]
  [Description("This contains various options of virtual folder behavior.")]
  [DefaultValue(2696937736L)]
  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  public long Attributes {
    // Each accessor wraps a CoreException from the core object in CBFSShellCbshellboostException
    // so that callers see a single exception type.
    get {
          try {
          return obj.GetAttributes();
          } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }

    }
    set {
      
          try {
          obj.SetAttributes(value);
          } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }

    }
  }
  
  [Category("CBShellBoost")]
  [Description("This is the name that Windows Shell uses when it displays the Namespace Extension.")]
  [DefaultValue("")]
  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  public string DisplayName {
    get {
          try {
          return obj.GetDisplayName();
          } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }

    }
    set {
      
          try {
          obj.SetDisplayName(value);
          } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }

    }
  }
  
  [Category("CBShellBoost")]
  [Description("This contains the full path to the file with the icon.")]
  [DefaultValue("")]
  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  public string IconLocation {
    get {
          try {
          return obj.GetIconLocation();
          } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }

    }
    set {
      
          try {
          obj.SetIconLocation(value);
          } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }

    }
  }
  
  [Category("CBShellBoost")]
  [Description("This property specifies where the extension is located in the Shell Namespace.")]
  [DefaultValue("")]
  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  public string NamespaceLocation {
    get {
          try {
          return obj.GetNamespaceLocation();
          } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }

    }
    set {
      
          try {
          obj.SetNamespaceLocation(value);
          } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }

    }
  }
  
  [Category("CBShellBoost")]
  [Description("This property specifies the path to the native proxy DLL.")]
  [DefaultValue("")]
  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  public string PathToDLL {
    get {
          try {
          return obj.GetPathToDLL();
          } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }

    }
    set {
      
          try {
          obj.SetPathToDLL(value);
          } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }

    }
  }
  
  [Category("CBShellBoost")]
  [Description("This property specifies whether the component is registered for the current user or for all users.")]
  [DefaultValue(true)]
  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  public bool PerUserInstallation {
    get {
          try {
          return obj.GetPerUserInstallation();
          } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }

    }
    set {
      
          try {
          obj.SetPerUserInstallation(value);
          } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }

    }
  }
  

  /// <summary>
  /// "BuildInfo" and "MajorVersion" are answered locally without reaching the core object; every
  /// other key is passed through.
  /// </summary>
  public string Config(string configurationString) {
if (configurationString == "BuildInfo") return "22.0.8433";
if (configurationString == "MajorVersion") return "22";
    try {
    return obj.Do_Config(configurationString);
    } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }
  }
    

  public void Initialize() {
    try {
    obj.Do_Initialize();
    } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }
  }
    
  public void Install() {
    try {
    obj.Do_Install();
    } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }
  }
    
  public void Uninstall() {
    try {
    obj.Do_Uninstall();
    } catch (CoreException exc) { throw new CBFSShellCbshellboostException(exc); }
  }
    
  #endregion
};

} // end namespace callback.CBFSShell
