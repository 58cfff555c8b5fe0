/*
 * Exposes the virtual file system's last-modified constraint by reading it from the tray
 * configuration settings.
 */
using System;
using Autodesk.Common.Logging;
using Melvitia.VirtualFileSystem.CloudFileApi;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Implementations
{
   internal class VirtualFileSystemSettings : IVirtualFileSystemSettings
   {
      /// <summary>
      /// Reads the setting on every access, so any change in the settings object shows up here.
      /// </summary>
      public TimeSpan LastModifiedConstraint => _trayConfigurationSettings.VirtualFileSystemLastModifiedConstraint;

      private readonly ITrayConfigurationSettings _trayConfigurationSettings;

      public VirtualFileSystemSettings(ITrayConfigurationSettings trayConfigurationSettings)
      {
         Check.IsNotNull(trayConfigurationSettings, nameof(trayConfigurationSettings));

         _trayConfigurationSettings = trayConfigurationSettings;
      }
   }
}
