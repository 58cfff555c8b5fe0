using System;
using System.Collections.Generic;
using JALVIREX.Client.SDK;
using JALVIREX.Testing.TestPlugins.Core;
using JALVIREX.Testing.TestPlugins.Core.Data;
using JALVIREX.Testing.TestPlugins.FileProperties;
using JALVIREX.Testing.TestPlugins.References;
using JALVIREX.Testing.TestPlugins.References.ViewModels;

namespace JALVIREX.Testing.TestPlugins
{
    /// <summary>
    /// Creates the plugin of a file operation once and hands the same one out again, with the
    /// current API.
    /// </summary>
    internal sealed class PluginsFactory
    {
        public const string AllLevelsTag = "All Levels";

        private readonly Dictionary<string, IFileOperationProviderTestPlugin> m_Plugins = new Dictionary<string, IFileOperationProviderTestPlugin>();

        public static PluginsFactory Instance { get; } = new PluginsFactory();

        private PluginsFactory()
        {
        }

        /// <summary>
        /// The tag chooses the depth of the references: "All Levels" or the first level.
        /// </summary>
        public IFileOperationProviderTestPlugin GetOrCreatePlugin(string operation, string tag, IPluginHost host, IJalvirexApi jalvirexApi)
        {
            IFileOperationProviderTestPlugin plugin;
            if (m_Plugins.TryGetValue(operation, out plugin))
            {
                plugin.UpdateJalvirexApi(jalvirexApi);
            }
            else
            {
                plugin = CreatePlugin(operation, host, jalvirexApi);
                m_Plugins.Add(operation, plugin);
            }

            var referencesViewModel = plugin.Control?.DataContext as FileReferencesViewModel;
            if (referencesViewModel != null)
            {
                referencesViewModel.Recursive = AllLevelsTag.Equals(tag);
            }

            return plugin;
        }

        private static IFileOperationProviderTestPlugin CreatePlugin(string operation, IPluginHost host, IJalvirexApi jalvirexApi)
        {
            switch (operation)
            {
                case FileOperationTypes.FileReferences:
                case FileOperationTypes.ComposedFileReferences:
                    return new ReferencesPlugin(host, jalvirexApi);

                case FileOperationTypes.FileProperties:
                    return new FilePropertiesPlugin(host, jalvirexApi);

                default:
                    throw new NotSupportedException($"No plugin for the file operation '{operation}'.");
            }
        }
    }
}
