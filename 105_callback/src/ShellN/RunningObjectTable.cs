/*
 * Looks up and lists objects registered in the COM Running Object Table. GetObject resolves one
 * item moniker built from a name. Enumerate snapshots every running moniker, and the enumerating
 * method turns their display names into PublicObject entries, which GetPublicObject then searches.
 * Each throwOnError flag chooses between exceptions and null or empty results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using callback.ShellBoost.Core.Utilities;

namespace ShellN;

internal static class RunningObjectTable
{
  [DllImport("ole32")]
  static extern HRESULT GetRunningObjectTable(int reserved, out IRunningObjectTable pprot);

  [DllImport("ole32", CharSet = CharSet.Unicode)]
  private static extern HRESULT CreateItemMoniker(
    string lpszDelim, string lpszItem, out IMoniker ppmk
    );

  /// <summary>
  /// With throwOnError false, a failed step does not throw; the null checks that follow end the
  /// lookup when the step produced no object.
  /// </summary>
  public static object GetObject(string itemName, string delimiter = "!", bool throwOnError = true)
  {
    CreateItemMoniker(delimiter, itemName, out var mk).ThrowOnError(throwOnError);
    if (mk is null)
      return null;

    GetRunningObjectTable(0, out var rot).ThrowOnError(throwOnError);
    if (rot is null)
      return null;

    rot.GetObject(mk, out var ret).ThrowOnError(throwOnError);
    return ret;
  }

  /// <summary>
  /// Scans every entry and returns the first one matching both ids, ignoring the postfix; returns
  /// null when none matches.
  /// </summary>
  public static PublicObject GetPublicObject(Guid folderId, int processId, bool throwOnError = true) => EnumerateShellBoostPublicObjects(throwOnError).FirstOrDefault(p => p.ProcessId == processId && p.FolderId == folderId);

  /// <summary>
  /// This is lazy: the bind context and the moniker snapshot are taken on the first MoveNext, not
  /// at the call.
  /// </summary>
  public static IEnumerable<PublicObject> EnumerateShellBoostPublicObjects(bool throwOnError = true)
  {
    var ctx = ShellUtilities.CreateBindCtx(throwOnError: throwOnError);
    if (ctx is null)
      yield break;

    foreach (var mk in Enumerate(throwOnError))
    {
      string name;
      if (throwOnError)
      {
        mk.GetDisplayName(ctx, mk, out name);
      }
      else
      {
        // When not throwing, a moniker whose display name cannot be read is skipped instead of
        // ending the enumeration.
        try
        {
          mk.GetDisplayName(ctx, mk, out name);
        }
        catch
        {
          continue;
        }
      }
      // Monikers that are not in the expected "!ZenteVan:" form are silently ignored.
      var po = PublicObject.FromDisplayName(name);
      if (po != null)
        yield return po;
      name = null;
    }
  }

  public static IReadOnlyList<IMoniker> Enumerate(bool throwOnError = true)
  {
    GetRunningObjectTable(0, out var rot).ThrowOnError(throwOnError);
    if (rot is null)
      return Array.Empty<IMoniker>();

    rot.EnumRunning(out var enumMk).ThrowOnError(throwOnError);
    if (enumMk is null)
      return Array.Empty<IMoniker>();

    var list = new List<IMoniker>();
    var mk = new IMoniker[1];
    // Fetches one moniker per call and stops at the first result other than 0, which covers both
    // the end of the list and any error.
    while (enumMk.Next(1, mk, IntPtr.Zero) == 0)
    {
      var m = mk[0];
      if (m != null)
        list.Add(m);
    }
    return list.AsReadOnly();
  }


  /// <summary>
  /// PreserveSig makes each method return its HRESULT instead of throwing, so callers decide
  /// through ThrowOnError. The methods must stay in this order because COM calls them by vtable
  /// slot.
  /// </summary>
  [ComImport]
  [Guid("00000010-0000-0000-C000-000000000046")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface IRunningObjectTable
  {
    [MethodImpl(MethodImplOptions.PreserveSig)]
    HRESULT Register(ROTFLAGS grfFlags, [MarshalAs(UnmanagedType.Interface)] object punkObject, IMoniker pmkObjectName, out int pdwRegister);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    HRESULT Revoke(int dwRegister);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    HRESULT IsRunning(IMoniker pmkObjectName);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    HRESULT GetObject(IMoniker pmkObjectName, [MarshalAs(UnmanagedType.Interface)] out object ppunkObject);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    HRESULT NoteChangeTime(int dwRegister, ref System.Runtime.InteropServices.ComTypes.FILETIME pfiletime);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    HRESULT GetTimeOfLastChange(IMoniker pmkObjectName, out System.Runtime.InteropServices.ComTypes.FILETIME pfiletime);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    HRESULT EnumRunning(out IEnumMoniker ppenumMoniker);
  }
}
