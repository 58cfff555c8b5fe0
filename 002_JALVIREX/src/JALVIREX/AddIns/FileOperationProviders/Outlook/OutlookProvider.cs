/*
 * Defines the Outlook file operation provider and its configuration. The provider offers only a
 * file property service, backed by one FilePropertyProvider per instance, and reports no file
 * reference service. The configuration supplies display text, the identity from
 * Identity.ProviderId, and a credits path. Each read of FilePropertyServiceConfiguration returns a
 * new FilePropertyServiceConfig, which reads the static Configuration field declared here.
 */
#region Using Directive

using Autodesk.Common.Globalize;
using JALVIREX.AddIns.FileOperationProviders.Outlook.FileProperty;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

#endregion

namespace JALVIREX.AddIns.FileOperationProviders.Outlook
{
  public class OutlookProvider : FileOperationProviderBase
  {
    private readonly FilePropertyProvider _filePropertyProvider = new FilePropertyProvider();

    public OutlookProvider()
    {
      AssemblyCultureSingleton.Initialize(null, null);
    }

    static OutlookProvider()
    {
      // A static constructor runs once, before the first instance is created, so this switch is
      // set before any OutlookProvider constructor runs.
      ServiceCollection.SetUseServiceCollection();
    }

    /// <summary>
    /// Null means the provider has no file reference service, so callers must check for null before
    /// using it.
    /// </summary>
    public override IFileReferenceService FileReferenceService => null;

    public override IFilePropertyService FilePropertyService => _filePropertyProvider;

    public override IFileOperationProviderConfiguration GetProviderConfiguration() => new OutlookProviderConfiguration();

    internal class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
    {
      public AssemblyCultureSingleton()
      {

      }


    }
  }

  public class OutlookProviderConfiguration : ProviderConfigurationBase
  {
    private static readonly byte[] _icon;

    internal static readonly ProviderConfiguration Configuration = new ProviderConfiguration();

    static OutlookProviderConfiguration()
    {
      // A failure while loading the resource leaves _icon null instead of making the type
      // initializer throw.
      try
      {
        _icon = Resource.file;
      }
      catch { }
    }

    public override string DisplayName => "Autodesk® JALVIREX plugin for Microsoft® Outlook";

    public override System.Guid UniqueId { get { return Identity.ProviderId; } }

    public override IFileReferenceServiceConfiguration FileReferenceServiceConfiguration => null;

    public override IFilePropertyServiceConfiguration FilePropertyServiceConfiguration => new FilePropertyServiceConfig();

    protected override ProviderConfiguration GetProviderConfiguration()
    {
      return Configuration;
    }

    public override string ReleaseInfo => "Compatible with 2016 and below";

    public override string Copyright => "Copyright 2021 Autodesk, Inc";

    public override string LicenseInfoSource => "";

    /// <summary>
    /// Resolves to credits.htm in the directory of the executing assembly.
    /// </summary>
    public override string Credits => System.IO.Path.Combine(Common.Utils.PathExtension.GetAssemblyDirectory(System.Reflection.Assembly.GetExecutingAssembly()), "credits.htm");
  }
}
