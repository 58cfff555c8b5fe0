/*
 * Base class for tests that talk to the JALVIREX API through JalvirexApiHelper.JalvirexApi, so the
 * first API read here may trigger initialization. Its static fields are shared by every derived
 * test class in the process. These include a cache of property configs keyed by name, the last
 * default written for each property, and a list of properties a test has changed.
 * ResetAllPropertiesToDefaults fills the cache, and ResetDirtedProperties needs it to be filled
 * first. The class also resolves baseline folders, backs up and restores an add-in config file,
 * and makes temporary file copies.
 */
using JALVIREX.Common.Utils;
using JALVIREX.SDK.UnitTest.DataType;
using JALVIREX.SDK.UnitTest.Utils;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;
using System.IO;
using JalvirexDx = JALVIREX.Service.Contracts;

namespace JALVIREX.Testing.Common
{
    /// <summary>
    /// Base Test Class used to bootstrap JALVIREX API
    /// </summary>
    public class TestBase
    {        
        #region Members

        /// <summary>
        /// Each key must also be a key of m_propertyNameToPropConfigDic, because
        /// ResetDirtedProperties looks it up there with the indexer and would throw
        /// KeyNotFoundException otherwise.
        /// </summary>
        protected static List<SerializableKeyValuePair<string, string>> m_dirtiedProperties = new List<SerializableKeyValuePair<string, string>>();

        /// <summary>
        /// ResetAllPropertiesToDefaults fills this cache. Once it holds any entry, that method
        /// reuses these configs and does not query the API again.
        /// </summary>
        protected static Dictionary<string, JalvirexDx.ProviderPropertyConfig> m_propertyNameToPropConfigDic = new Dictionary<string, JalvirexDx.ProviderPropertyConfig>();

        /// <summary>
        /// ResetAllPropertiesToDefaults writes each property's default value here through the
        /// indexer, so repeated resets overwrite the old value and add no duplicates.
        /// </summary>
        protected static Dictionary<string, string> m_properties = new Dictionary<string, string>();

        protected static Dictionary<string, JalvirexDx.ProviderConfig> m_providerNameToConfigDic = new Dictionary<string, JalvirexDx.ProviderConfig>();

        /// <summary>
        /// This stays empty until UpdateBaselineRootFolder sets it.
        /// </summary>
        protected static String m_baselineRootFolder = "";
        /// <summary>
        /// Starts as a path relative to the assembly directory. Every constructor call and every
        /// UpdateBaselineRootFolder call replaces it with the result of Helper.GetAbsolutePath.
        /// </summary>
        protected static String m_baselineRootFolderCommon = @"..\..\..\..\Testing\";

        private TestContext testContext;

        protected string[] m_releasesToTest = new[] { "2016"};

        #endregion

        #region Constructor
        public TestBase()
        {
            // This static is reassigned on every instance construction. From the second test
            // object onward, the input is whatever the previous call stored.
            m_baselineRootFolderCommon = Helper.GetAbsolutePath(Autodesk.Common.IO.Directory.AssemblyDirectory, m_baselineRootFolderCommon, isDir: true);
        }
        #endregion

        #region Properties

        public TestContext TestContext
        {
            get
            {
                return testContext;
            }
            set
            {
                testContext = value;
            }
        }

        /// <summary>
        /// Reads the genBaseLines run parameter. A missing context or property gives false.
        /// bool.Parse accepts true or false in any case, and any other text throws FormatException.
        /// </summary>
        protected bool GenBaseLines { get { return bool.Parse(TestContext?.Properties["genBaseLines"]?.ToString() ?? "false"); } }
        protected bool IsInstalledVersion { get { return bool.Parse(TestContext?.Properties["isInstalledVersion"]?.ToString() ?? "false"); } }

        #endregion

        #region Autocad Config Files

        /// <summary>
        /// Resolves the path from the assembly directory. The backup is the same path with .ori
        /// added, for example X.dll.config becomes X.dll.config.ori.
        /// </summary>
        protected static string GetAutocadFopConfigPath(bool getBackuPath)
        {
            var path = System.IO.Path.Combine(Autodesk.Common.IO.Directory.AssemblyDirectory, @"..\..\AddInProcess\AutoCAD\JALVIREX.AddInProcess.AutoCAD.dll.config");
            if (getBackuPath) 
            { 
                return path + ".ori";
            }
            return path;
        }

        /// <summary>
        /// Copies only when no backup exists yet. The first backup taken is therefore kept across
        /// calls and runs, and File.Copy without overwrite never meets an existing target.
        /// </summary>
        protected static (string currentPath, string backupPath) CopyAutocadFopConfig()
        { 
            var currentPath = GetAutocadFopConfigPath(false);
            var backupPath = GetAutocadFopConfigPath(true);
            if (!File.Exists(backupPath))
            { 
                File.Copy(currentPath, backupPath);
            }

            return (currentPath, backupPath);
        }

        /// <summary>
        /// Overwrites the current config with the backup. If there is no backup, nothing changes
        /// and the current path is still returned.
        /// </summary>
        protected static string RestoreAutocadFopConfig(bool deleteBackup)
        {
            var currentPath = GetAutocadFopConfigPath(false);
            var backupPath = GetAutocadFopConfigPath(true);
            if (File.Exists(backupPath))
            {
                // if we don't delete backup, it will remain for next run without re-copying other config properties.
                File.Copy(backupPath, currentPath, true);
                if (deleteBackup)
                {
                    File.Delete(backupPath);
                }
            }
            
            return currentPath;
        }

        #endregion

        #region Register/UnRegister Solidworks Com

        protected static bool m_solidworksComRegisterSuccessfully = false;
        /// <summary>
        /// indicate if register/unregister operation have been performed(true register success; false unregister)
        /// </summary>
        protected static bool m_registerSolidworksCOM = false;
        /// <summary>
        /// The flag is set only after RegisterCOM returns, so if RegisterCOM throws the flag keeps
        /// its old value.
        /// </summary>
        protected static void RegisterSolidworksCOM()
        {
            SolidworksUtils.Instance.RegisterCOM();
            m_registerSolidworksCOM = true;
        }

        /// <summary>
        /// The check uses m_solidworksComRegisterSuccessfully, which RegisterSolidworksCOM does not
        /// change. Unregistering runs only when that field is true.
        /// </summary>
        protected static void UnRegisterSolidworksCOM()
        {
            if (m_solidworksComRegisterSuccessfully)
            {
                SolidworksUtils.Instance.UnregisterCOM();
                m_registerSolidworksCOM = false;
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// No separator is inserted before testType. For example, a common path ending in a
        /// backslash and testType Core give ...\Core\Baselines. The result depends on
        /// m_baselineRootFolderCommon ending in a separator.
        /// </summary>
        protected static void UpdateBaselineRootFolder(string testType)
        {
            m_baselineRootFolderCommon = Helper.GetAbsolutePath(Autodesk.Common.IO.Directory.AssemblyDirectory, m_baselineRootFolderCommon, isDir: true);
            m_baselineRootFolder = $"{m_baselineRootFolderCommon}{testType}\\Baselines";
        }

        /// <summary>
        /// Resets all names to defaults.
        /// </summary>
        protected static void ResetAllPropertiesToDefaults()
        {
            // On the first call the cache is empty, so every definition is fetched from the API.
            // Later calls reuse the cached configs and their DefaultValue from that first fetch.
            // The cast gives both branches of the conditional the same type.
            IEnumerable<JalvirexDx.ProviderPropertyConfig> propertyConfigList = m_propertyNameToPropConfigDic.Count == 0 ? JalvirexApiHelper.JalvirexApi.ConfigurationApi.GetProviderProperties(JalvirexDx.ProviderPropertyOptions.GetAllPropertyDefinitions) : (IEnumerable<JalvirexDx.ProviderPropertyConfig>)m_propertyNameToPropConfigDic.Values;
            foreach (JalvirexDx.ProviderPropertyConfig propConfig in propertyConfigList)
            {
                JalvirexApiHelper.JalvirexApi.ConfigurationApi.UpdateProviderPropertyValue(propConfig.Id, propConfig.DefaultValue);
                // The first fill adds each name. If a name appears twice in the API list, the
                // first config is kept.
                if (!m_propertyNameToPropConfigDic.ContainsKey(propConfig.Name))
                {
                    m_propertyNameToPropConfigDic.Add(propConfig.Name, propConfig);
                }
                m_properties[propConfig.Name] = propConfig.DefaultValue;
            }
            // Every property was just reset, so no entry is dirty any more.
            m_dirtiedProperties.Clear();
        }

        protected static void LogProperties()
        {
            // This always queries the API, unlike the reset method, so the logged Value reflects
            // the current values.
            var propertyConfigList = JalvirexApiHelper.JalvirexApi.ConfigurationApi.GetProviderProperties(JalvirexDx.ProviderPropertyOptions.GetAllPropertyDefinitions);
            foreach (JalvirexDx.ProviderPropertyConfig propConfig in propertyConfigList)
            {
                Console.Out.WriteLine("prop name: " + propConfig.Name + ", prop value: " + propConfig.Value);
            }
        }

        protected static void ResetDirtedProperties()
        {
            if (m_dirtiedProperties.Count == 0)
                return;

            foreach (SerializableKeyValuePair<string, string> kvPair in m_dirtiedProperties)
            {
                JalvirexDx.ProviderPropertyConfig propConfig = m_propertyNameToPropConfigDic[kvPair.Key];
                // This writes the cached DefaultValue. The value stored in the pair is not used.
                JalvirexApiHelper.JalvirexApi.ConfigurationApi.UpdateProviderPropertyValue(propConfig.Id, propConfig.DefaultValue);
            }
            // The list is cleared only after the loop. If an update throws, the list keeps its
            // entries.
            m_dirtiedProperties.Clear();
        }

        /// <summary>
        /// Plain concatenation. For example, path part.x and suffix 1 give part.x1.json.
        /// </summary>
        protected static string GenerateJsonCompanionFilename(string path, string suffix)
        {
            return path + suffix + ".json";
        }

        protected string CopyFile(string path)
        {
            return Helper.BackupFile(path);
        }

        /// <summary>
        /// Only companions with suffixes 1 and 2 are looked for. Each one is copied only if it
        /// exists next to the original file.
        /// </summary>
        protected void CopyJsonCompanionFiles(string originalFilePath, string newFilePath)
        {
            var originalJson1 = GenerateJsonCompanionFilename(originalFilePath, "1");
            var originalJson2 = GenerateJsonCompanionFilename(originalFilePath, "2");
            if (File.Exists(originalJson1))
            {
                var kind1Path = GenerateJsonCompanionFilename(newFilePath, "1");
                Helper.CopyFile(originalJson1, kind1Path);
            }

            if (File.Exists(originalJson2))
            {
                var kind2Path = GenerateJsonCompanionFilename(newFilePath, "2");
                Helper.CopyFile(originalJson2, kind2Path);
            }
        }

        /// <summary>
        /// The callback receives the path of the copy, not the original. The finally block deletes
        /// the copy even when the callback throws, and the exception still propagates.
        /// </summary>
        protected void WithFileCopy(string path, Action<string> callback)
        {
            var tempPath = CopyFile(path);
            try
            {
                callback.Invoke(tempPath);
            }
            finally
            {
                File.Delete(tempPath);
            }
        }

        /// <summary>
        /// Provides a one way method for copying the source file to the destination.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        protected void CopyFile(string source, string destination)
        {
            Helper.CopyFile(source, destination);
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Returns the provider whose display name matches the given name.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        /// <returns></returns>
        protected static JalvirexDx.ProviderConfig GetProviderByDisplayName(string displayName)
        {            
            // Scans every provider on each call and compares display names exactly with ==, which
            // is case-sensitive. It returns the first match, or null when there is none.
            foreach (JalvirexDx.ProviderConfig config in JalvirexApiHelper.JalvirexApi.ConfigurationApi.GetAllProviders())
            {
                if (config.DisplayName == displayName)
                {
                    return config;
                }
            }
            return null;
        }

        #endregion
    }
}
