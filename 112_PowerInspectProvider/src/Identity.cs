using System;
using System.Linq;

namespace PowerInspectProvider
{
#pragma warning disable CA1052 // Static holder types should be Static or NotInheritable

  /// <summary>
  /// The Identity class contains the metadata of a provider and all constants related to the AddInDescriptor.
  /// Most constants can be assigned via user interface in the property page of the provider project under
  /// AddInDescriptor configuration. This allows you to configure and compile the entire add-in from a single place.
  /// For alternative configuration constants located in the AddInDescriptor also can be source code generated.
  /// To do so visit the property page of the provider project, expand the AddInDescriptor configuration,
  /// select constants mode to be generated into the project and save the project. Organized below you will find
  /// all constants grouped by their respective source code file where they are typically injected to.
  /// </summary>
  /// <remarks>
  /// http://msdn.microsoft.com/en-us/library/system.addin.addinattribute.aspx
  /// http://msdn.microsoft.com/en-us/library/system.addin.pipeline.qualificationdataattribute.aspx
  /// https://knowledge.autodesk.com/support/technology-data-exchange/learn-explore/caas/simplecontent/content/trusted-add.html
  /// </remarks>
  internal static class Identity
  {
    #region Generated_ConstantDefinitions - Becomes 'constant build actions' as auto source code generation via GenerateConstants.exe

    /// <summary>
    /// Must stay identical to the QualificationData UniqueId on Provider; the host matches the
    /// provider by this value.
    /// </summary>
    public const string ProviderIdString = "79056583-0349-48fc-9418-f9c5c6d3bf33";

    /// <summary>
    /// Parsed once from the string constant, so an invalid GUID string fails when the type
    /// initializes.
    /// </summary>
    public static readonly Guid ProviderId = new Guid(ProviderIdString);

    /// <summary>
    /// Used as the AddIn attribute version on both Provider and ProviderConfig and reported by
    /// ProviderConfig.Version, so all three stay in step.
    /// </summary>
    public const string Version = "1.0.0.0";

    public const string Publisher = "";

    /// <summary>
    /// Registry DeveloperIdName alias and Inventor AddIn identifier.
    /// Items like custom icon resource name and add-in dll name share this identifier to be automatically
    /// recognized by the Inventor file operation add-in framework. This constant is used
    /// to make artifacting future proof and thus reduce irritation potential when changing our mind regarding
    /// these items. Its recommended to leave untouched as it does not harm your customers to have it named 
    /// after your provider project or if you like to brand it as well you can simply overwrite this 
    /// in your provider project by assigning any value to Name property of the AddInDescriptor configuration.
    /// But be advised that this also requires the value being unique over all providers.
    /// </summary>
    public const string ProviderName = "PowerInspectProvider";

    /// <summary>
    /// User Interface name shown in all file dialogs it is derived from Description of the AddInDescriptor configuration.
    /// </summary>
    public const string DisplayName = "PowerInspectProvider";

    /// <summary>
    /// ReleaseInfo property of the AddInDescriptor configuration.
    /// </summary>
    public const string ReleaseInfo = "";

    /// <summary>
    /// CopyrightInfo property of the AddInDescriptor configuration.
    /// </summary>
    public const string CopyrightInfo = "";

    /// <summary>
    /// LicenseInfoUri property of the AddInDescriptor configuration.
    /// </summary>
    public const string LicenseInfoSource = "";

    /// <summary>
    /// Credits property of the AddInDescriptor configuration.
    /// </summary>
    public const string Credits = "";

    /// <summary>
    /// CustomConfigurationDescriptor.Description property of the AddInDescriptor configuration.
    /// </summary>
    public const string Description_ProviderCfg = "";

    /// <summary>
    /// Description property of the AddInDescriptor configuration.
    /// </summary>
    public const string Description_Provider = "";
    #endregion Generated_ConstantDefinitions
  }
}
