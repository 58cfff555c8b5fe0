using System;
using System.Diagnostics;

using callback.ShellBoost.Core;

namespace ShellN;

/// <summary>
/// Represents public ZenteVan COM object.
/// </summary>
internal class PublicObject
{
  private const string _prefix = "!ZenteVan:";

  private readonly Lazy<Process> _process;

  /// <summary>
  /// Initializes a new instance of the <see cref="PublicObject"/> class.
  /// </summary>
  /// <param name="processId">The process identifier.</param>
  /// <param name="folderId">The folder identifier.</param>
  /// <param name="postfix">The postfix.</param>
  public PublicObject(int processId, Guid folderId, string postfix)
  {
    // The Process is loaded only on first access to Process. The lambda reads ProcessId when it
    // runs, after the constructor has set it.
    _process = new(() => ShellContext.LoadProcess(ProcessId));
    ProcessId = processId;
    FolderId = folderId;
    Postfix = postfix;
  }

  /// <summary>
  /// Gets the process identifier.
  /// </summary>
  /// <value>
  /// The process identifier.
  /// </value>
  public int ProcessId { get; }

  /// <summary>
  /// Gets the folder identifier.
  /// </summary>
  /// <value>
  /// The folder identifier.
  /// </value>
  public Guid FolderId { get; }

  /// <summary>
  /// Gets the postfix.
  /// </summary>
  /// <value>
  /// The postfix.
  /// </value>
  public string Postfix { get; }

  /// <summary>
  /// Gets the ZenteVan process.
  /// </summary>
  /// <value>
  /// The process.
  /// </value>
  public Process Process => _process.Value;      

  /// <summary>
  /// Creates a <see cref="PublicObject"/> from display name. 
  /// </summary>
  /// <param name="displayName">The display name.</param>
  /// <returns>Instance of <see cref="PublicObject"/> if display name matches ZenteVan COM object's name; otherwise null.</returns>
  public static PublicObject FromDisplayName(string displayName)
  {
    if (displayName is null)
      return null;
    if (!displayName.StartsWith(_prefix))
      return null;

    // The limit of 3 parts lets the postfix contain ':'. With RemoveEmptyEntries, "::" segments
    // are dropped rather than counted. For example, "!ZenteVan:{guid}:42:a:b" gives folder
    // {guid}, process 42 and postfix "a:b".
    var split = displayName.Substring(_prefix.Length).Split(new[] { ':' }, 3, StringSplitOptions.RemoveEmptyEntries);
    if (split.Length < 2)
      return null;
    if (!Guid.TryParse(split[0], out var folderId))
      return null;
    if (!int.TryParse(split[1], out var processId))
      return null;

    return new PublicObject(processId, folderId, split.Length > 2 ? split[2] : null);
  }

  private IServiceProvider GetServiceProvider(bool throwOnError = true)
  {
    // Rebuilds the item name in the same FolderId:ProcessId[:Postfix] order that FromDisplayName
    // parses, but without the leading "!", because the moniker delimiter supplies it.
    var itemName = "ZenteVan:" + FolderId.ToString("B") + ":" + ProcessId.ToString();
    if (Postfix != null)
      itemName += ":" + Postfix;

    var o = RunningObjectTable.GetObject(itemName, "!", throwOnError);
    if (o is null) return null;
    // When throwing is enabled, a hard cast surfaces a wrong type. Otherwise the object yields
    // null.
    if (throwOnError) return (IServiceProvider) o;
    return o as IServiceProvider;
  }

  public object GetObject(Guid iid, bool throwOnError = true)
  {
    var provider = GetServiceProvider(throwOnError);
    if (provider is null)
      return null;

    // Uses the same GUID as both the service id and the interface id.
    provider.QueryService(iid, iid, out var o).ThrowOnError(throwOnError);
    return o;
  }

  public T GetObject<T>(bool throwOnError = true) where T : class
  {
    var o = GetObject(typeof (T).GUID, throwOnError);
    if (o is null) return default(T);
    if (throwOnError) return (T) o;
    return o as T;
  }

  /// <summary>
  /// Returns a <see cref="System.String"/> that represents this instance.
  /// </summary>
  /// <returns>
  /// A <see cref="System.String"/> that represents this instance.
  /// </returns>
  public override string ToString()
  {
    // The order here is process then folder, unlike the registered item name.
    var str = ProcessId.ToString() + ":" + FolderId.ToString();
    if (Postfix != null)
      str += ":" + Postfix;
    return str;
  }
}
