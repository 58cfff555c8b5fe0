/*
 * Loads, keeps and persists the file-operation configuration: an XML file of core properties and
 * per-provider settings, which is merged with what the running providers report and updated from
 * outside. The constructor resolves an instance-specific folder, loads the file and hands four
 * GetSaved callbacks to the CoreOperationManager. When the manager reports a provider, its
 * reference service, its property service or the core properties, these callbacks merge them with
 * the saved entries, rewrite the file and index every property by id. The public Task methods then
 * read from or update the manager and the saved settings together. Every read or write of the
 * shared state is done under one static lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Core.Contracts;
using JALVIREX.Core.Caching;
using JALVIREX.Core.Configuration.Currencies;
using JALVIREX.Core.Configuration.Serializer;
using JALVIREX.Core.Internal;
using JALVIREX.Core.Utils;
using JALVIREX.Logger;


namespace JALVIREX.Core.Configuration
{
   internal class Configuration : IConfiguration
   {
      /// <summary>
      /// Builds the AddIn-shaped objects needed when a provider's file property custom
      /// configuration is replaced.
      /// </summary>
      private readonly ICoreAddInFactory _addInFactory;
      /// <summary>
      /// Settings read from the file in the constructor; every change is made on this object in
      /// place and then written back whole by SaveConfigurations.
      /// </summary>
      private readonly ConfigurationSettings m_savedSettings;
      private readonly CoreOperationManager m_CoreOpsMng;
      /// <summary>
      /// Providers reported through GetSavedFileOperationProviderConfiguration, keyed by provider
      /// id; only that callback adds entries, and it makes sure a saved ProviderCfg with the same
      /// id exists first.
      /// </summary>
      private readonly Dictionary<Guid, FileOperationProviderConfiguration> m_coreFOPC;
      /// <summary>
      /// Index from property id to the saved property object inside m_savedSettings, so setting
      /// Value here changes what the next save writes.
      /// </summary>
      private readonly Dictionary<Guid, Serializer.ProviderPropertyCfg> m_allProviderProperties;
      /// <summary>
      /// Static, so one lock is shared by every Configuration instance in the process, not just
      /// this one.
      /// </summary>
      private static readonly object m_configObjectAccess = new object();
      private const string fileName = "FileOperationsSystemConfig.xml";
      private readonly string m_configFile;

      /// <summary>
      /// This method prepares the configuration full path by substituting given path with an existing environment variable and
      /// append an instance specific directory. 
      /// </summary>
      /// <remarks>
      /// Due to legacy reasons, this method relays on all JALVIREX instance specific configuration files are claimed to be placed one directory 
      /// under the given path.
      /// </remarks>
      private string PrepareConfigFileLocationWithJALVIREXInstanceId(string configFileLocation)
      {
         // Example: C:\\MyPath\\{0}\\  , the string has place holder to insert Instance ID

         if (configFileLocation.Contains("{0}") == true)
         {
            // A path that holds braces other than the {0} placeholder makes string.Format throw,
            // and that error is rethrown with the offending location.
            try
            {
               configFileLocation = string.Format(configFileLocation, ApplicationState.Instance.JALVIREXInstanceId);
            }
            catch (Exception e)
            {
               throw new Exception(string.Format(Resource.InvalidConfigurationFileLocationException, configFileLocation), e);
            }
         }
         else
         {
            // Without a placeholder the instance id becomes a subfolder, e.g. "C:\Cfg" with
            // instance id 7 becomes "C:\Cfg\7\".
            configFileLocation += string.Format("\\{0}\\", ApplicationState.Instance.JALVIREXInstanceId);
         }

         // Environment variables are expanded only after the id is inserted, so
         // "%ProgramData%\Cfg\{0}\" works; GetFullPath then turns a relative result into an
         // absolute one.
         return Path.GetFullPath(Environment.ExpandEnvironmentVariables(configFileLocation));
      }

      /// <summary>
      /// Blank paths are skipped; CreateDirectory also builds any missing parent folders.
      /// </summary>
      private void CreateConfigFileDirectoryIfNotExist(string cfgLocWithJALVIREXInstanceId)
      {
         if (!string.IsNullOrWhiteSpace(cfgLocWithJALVIREXInstanceId))
         {
            if (!Directory.Exists(cfgLocWithJALVIREXInstanceId))
            {
               Directory.CreateDirectory(cfgLocWithJALVIREXInstanceId);
            }
         }
      }

      internal Configuration(CoreOperationManager coreOperationManager, ICoreAddInFactory addInFactory)
      {
         _addInFactory = addInFactory ?? throw new ArgumentNullException("addInFactory");

         m_CoreOpsMng = coreOperationManager;
         // Registers the four callbacks the manager uses to merge what it reports with the saved
         // configuration.
         m_CoreOpsMng.SetConfigurationFuncs(GetSavedCoreProperties, GetSavedFileOperationProviderConfiguration, GetSavedFileReferenceServiceConfiguration, GetSavedFilePropertyServiceConfiguration);

         // Each location falls back to an ApplicationEnvironment default when the manager's
         // setting is empty or whitespace.
         var jalvirexCoreConfigLocation = string.IsNullOrWhiteSpace(m_CoreOpsMng.Settings.JalvirexCoreConfigurationFileLocation) ? ApplicationEnvironment.PersistentLocation : m_CoreOpsMng.Settings.JalvirexCoreConfigurationFileLocation;
         var jalvirexProvidersCustomConfigLocation = string.IsNullOrWhiteSpace(m_CoreOpsMng.Settings.JalvirexProvidersCustomConfigurationFileLocation) ? ApplicationEnvironment.PersistentProviderCustomConfigurationLocation : m_CoreOpsMng.Settings.JalvirexProvidersCustomConfigurationFileLocation;

         // Below statement can contain Enviroment variables when value are gotten from CoreOperationManager.Settings . Need to 
         // find the path hidden behid the enviroment variables
         var coreFinalConfigLocation = PrepareConfigFileLocationWithJALVIREXInstanceId(jalvirexCoreConfigLocation);

         var customFinalConfigLocation = PrepareConfigFileLocationWithJALVIREXInstanceId(jalvirexProvidersCustomConfigLocation);

         try
         {
            // Both folders must exist before the file is loaded or saved; failing to create them
            // because of missing rights is turned into the general exception below.
            CreateConfigFileDirectoryIfNotExist(coreFinalConfigLocation);
            CreateConfigFileDirectoryIfNotExist(customFinalConfigLocation);

            // m_configFile has to be set before LoadConfigurations, which reads from it.
            m_configFile = Path.Combine(coreFinalConfigLocation, fileName);

            lock (m_configObjectAccess)
            {
               m_savedSettings = LoadConfigurations();
            }
         }
         catch (UnauthorizedAccessException e)
         {
            throw new Exception(Resource.ConfigEx_UnauthorizedAccess, e);
         }

         m_allProviderProperties = new Dictionary<Guid, Serializer.ProviderPropertyCfg>();

         m_coreFOPC = new Dictionary<Guid, FileOperationProviderConfiguration>();

         // Store back the final jalvirex provider custom config locations
         m_CoreOpsMng.Settings.JalvirexProvidersCustomConfigurationFileLocation = customFinalConfigLocation;         
      }

      public string File { get { return m_configFile; } }

      /// <summary>
      /// Looks the id up among the manager's live properties, not the saved index, and returns null
      /// when nothing matches.
      /// </summary>
      public Task<Currencies.ProviderPropertyCfg> GetProviderPropertyById(Guid id)
      {
         return Task.Factory.StartNew(() =>
         {
            lock (m_configObjectAccess)
            {
               var allProviderProperties = m_CoreOpsMng.AllProviderProperties;

               if (allProviderProperties.Any(prop => prop.Id.Equals(id)))
               {
                  return allProviderProperties.First(prop => prop.Id.Equals(id)).ConvertToCurrencies(); 
               }

               return null;
            }
         });
      }

      /// <summary>
      /// A null property list from the manager gives an empty result.
      /// </summary>
      public Task<IEnumerable<Currencies.ProviderPropertyCfg>> GetAllProviderProperties()
      {
         return Task.Factory.StartNew<IEnumerable<Currencies.ProviderPropertyCfg>>(() =>
         {
            lock (m_configObjectAccess)
            {
               var list = new List<Currencies.ProviderPropertyCfg>();

               foreach (var p in m_CoreOpsMng.AllProviderProperties ?? new List<ProviderProperty>())
               {
                  list.Add(p.ConvertToCurrencies());
               }

               return list;
            }
         });
      }

      /// <summary>
      /// Keeps only the properties that ValidateProperty accepts for the option, then converts the
      /// filtered sequence.
      /// </summary>
      public Task<IEnumerable<Currencies.ProviderPropertyCfg>> GetProviderProperties(PropertyOptions option)
      {
         return Task.Factory.StartNew(() =>
         {
            lock (m_configObjectAccess)
            {
               return (m_CoreOpsMng.AllProviderProperties ?? new List<ProviderProperty>()).Where(p => ValidateProperty(p, option)).ConvertToCurrencies();
            }
         });
      }

      /// <summary>
      /// The manager must accept the new value first; if it refuses, nothing is saved and false is
      /// returned.
      /// </summary>
      public Task<bool> UpdateProviderPropertyValue(Guid propertyId, string value)
      {
         return Task.Factory.StartNew(() =>
         {
            lock (m_configObjectAccess)
            {
               if (m_CoreOpsMng.UpdateProviderProperty(propertyId, value))
               {
                  // The file is rewritten only when the saved value really changes, yet true is
                  // still returned when it was already equal.
                  if (m_allProviderProperties[propertyId] != null && !m_allProviderProperties[propertyId].Value.Equals(value))
                  {
                     m_allProviderProperties[propertyId].Value = value;

                     SaveConfigurations(m_savedSettings);
                  }
                  return true;
               }

               return false;
            }
         });
      }

      public Task<IEnumerable<Currencies.ProviderCfg>> GetAllProviders()
      {
         return Task.Factory.StartNew<IEnumerable<Currencies.ProviderCfg>>(() =>
         {
            lock (m_configObjectAccess)
            {
               var list = new List<Currencies.ProviderCfg>();

               if (m_coreFOPC != null)
               {
                  foreach (var prov in m_coreFOPC)
                  {
                     // First finds the saved entry for each registered provider; such an entry
                     // exists because registration adds it. The manager's GetCustomConfiguration
                     // is passed so the result can include the provider's custom configuration.
                     list.Add(prov.Value.ConsolidateAndConvertToCurrencies(m_savedSettings.ProviderConfigurations.First(p => p.UniqueId.Equals(prov.Value.Id)), m_CoreOpsMng.GetCustomConfiguration));
                  }
               }

               return list;
            }
         });
      }

      public Task<Currencies.ProviderCfg> GetProvidersById(Guid id)
      {
         return Task.Factory.StartNew(() =>
         {
            lock (m_configObjectAccess)
            {
               // Only providers the manager has reported can be returned; any other id gives null.
               if (m_coreFOPC.Keys.Any(provId => provId.Equals(id)))
               {
                  return m_coreFOPC[id].ConsolidateAndConvertToCurrencies(m_savedSettings.ProviderConfigurations.First(p => p.UniqueId.Equals(id)), m_CoreOpsMng.GetCustomConfiguration);
               }

               return null;
            }
         });
      }

      /// <summary>
      /// Applies the non-null fields of providerCfg to one provider. A field that the manager also
      /// holds is first pushed to the manager, and only copied into the saved entry when the
      /// manager accepts it. A refusal sets the result to false but the other fields are still
      /// processed. Returns false at once for an unknown provider.
      /// </summary>
      public Task<bool> UpdateProvider(Currencies.ProviderCfg providerCfg)
      {
         // Captured by the lambda; it collects refusals from the checks below.
         var ret = true;

         return Task.Factory.StartNew(() =>
         {
            lock (m_configObjectAccess)
            {
               if (m_coreFOPC.Keys.Any(provId => provId.Equals(providerCfg.UniqueId)))
               {
                  // Get the ProviderCfg to update
                  var upProvCfg = m_savedSettings.ProviderConfigurations.First(prov => prov.UniqueId.Equals(providerCfg.UniqueId));

                  // Enabled, UnloadAfterMinutesOfInactivity and Instances are only sent to the
                  // manager when the request carries a value that differs from the saved one.
                  if (providerCfg.Enabled != null && (providerCfg.Enabled.Value != upProvCfg.Enabled))
                  {
                     // Update the value in CoreOperationProvider object
                     if (m_CoreOpsMng.UpdateProviderEnabled(providerCfg.UniqueId, providerCfg.Enabled.Value))
                     {
                        upProvCfg.Enabled = providerCfg.Enabled.Value;
                     }
                     else { ret = false; }
                  }

                  if (providerCfg.UnloadAfterMinutesOfInactivity != null && (upProvCfg.UnloadAfterMinutesOfInactivity != providerCfg.UnloadAfterMinutesOfInactivity.Value))
                  {
                     // Update the value in CoreOperationProvider object
                     if (m_CoreOpsMng.UpdateUnloadAfterMinutesOfInactivities(providerCfg.UniqueId, providerCfg.UnloadAfterMinutesOfInactivity.Value))
                     {
                        upProvCfg.UnloadAfterMinutesOfInactivity = providerCfg.UnloadAfterMinutesOfInactivity.Value;

                     }
                     else { ret = false; }
                  }

                  if (providerCfg.Instances != null && (providerCfg.Instances.Value != upProvCfg.Instances))
                  {
                     // Update the value in CoreOperationProvider object
                     if (m_CoreOpsMng.UpdateInstances(providerCfg.UniqueId, providerCfg.Instances.Value))
                     {
                        upProvCfg.Instances = providerCfg.Instances.Value;
                     }
                     else { ret = false; }
                  }

                  // LoadOnDemand, ShowAboutInfo and Processes are only stored in the saved entry
                  // and are not sent to the manager; a null keeps the saved value.
                  upProvCfg.LoadOnDemand = providerCfg.LoadOnDemand == null ? upProvCfg.LoadOnDemand : providerCfg.LoadOnDemand.Value;
                  upProvCfg.ShowAboutInfo = providerCfg.ShowAboutInfo == null ? upProvCfg.ShowAboutInfo : providerCfg.ShowAboutInfo.Value;
                  upProvCfg.Processes = providerCfg.Processes == null ? upProvCfg.Processes : providerCfg.Processes.Value;

                  // The first property the manager rejects ends the call with false, before the
                  // save below, so values already applied are not written to the file.
                  if (providerCfg.Properties != null)
                  {
                     foreach (var p in providerCfg.Properties)
                     {
                        if (!m_CoreOpsMng.UpdateProviderProperty(p.Id, p.Value))
                        {
                           return false;
                        }

                        // Save back the value
                        m_allProviderProperties[p.Id].Value = p.Value;
                     }
                  }

                  // Reference service settings follow the same pattern; CacheEnabled and
                  // ThreadSafe are only stored, while Enabled, Priority and FilteredExtensions go
                  // through the manager.
                  if (providerCfg.References != null)
                  {
                     if (providerCfg.References.Enabled != null && (providerCfg.References.Enabled.Value != upProvCfg.References.Enabled))
                     {
                        // Update the value in CoreOperationProvider object
                        if (m_CoreOpsMng.UpdateFileReferenceServiceEnable(providerCfg.UniqueId, providerCfg.References.Enabled.Value))
                        {
                           upProvCfg.References.Enabled = providerCfg.References.Enabled.Value;
                        }
                        else { ret = false; }
                     }

                     upProvCfg.References.CacheEnabled = providerCfg.References.CacheEnabled == null ? upProvCfg.References.CacheEnabled : providerCfg.References.CacheEnabled.Value;
                     upProvCfg.References.ThreadSafe = providerCfg.References.ThreadSafe == null ? upProvCfg.References.ThreadSafe : providerCfg.References.ThreadSafe.Value;

                     if (providerCfg.References.Priority != null && (providerCfg.References.Priority.Value != upProvCfg.References.Priority))
                     {
                        // Update the value in CoreOperationProvider object
                        if (m_CoreOpsMng.UpdatePriority(providerCfg.UniqueId, providerCfg.References.Priority.Value))
                        {
                           upProvCfg.References.Priority = providerCfg.References.Priority.Value;
                        }
                        else { ret = false; }
                     }

                     // Extensions are compared as ordered sequences, so the same names in another
                     // order also count as a change.
                     if ((providerCfg.References.FilteredExtensions != null) && (!(upProvCfg.References.FilteredExtensions.SequenceEqual(providerCfg.References.FilteredExtensions.Value.ToList()))))
                     {
                        if (m_CoreOpsMng.UpdateFilterExtensions(providerCfg.UniqueId, providerCfg.References.FilteredExtensions.Value))
                        {
                           upProvCfg.References.FilteredExtensions = providerCfg.References.FilteredExtensions.Value.ToList();
                        }
                        else { ret = false; }
                     }


                     if (providerCfg.References.Properties != null)
                     {
                        foreach (var p in providerCfg.References.Properties)
                        {
                           if (!m_CoreOpsMng.UpdateProviderProperty(p.Id, p.Value))
                           {
                              return false;
                           }

                           // Save back the value
                           m_allProviderProperties[p.Id].Value = p.Value;
                        }
                     }

                  }

                  // The custom configuration is only replaced while the request marks the file
                  // property service as enabled and carries a CustomCfg.
                  if (providerCfg.FileProperties != null && providerCfg.FileProperties.Enabled.Value == EnabledStatus.True)
                  {
                     // if SupportCustomConfiguration set to true then none empty custom configuration object should be set
                     if (providerCfg.FileProperties.CustomCfg != null)
                     {
                        // translate from BlockPropertyCfg currency type to BlockPropertyCfg AddIn type
                        var blockPropertyCfg = ConvertBlockPropertyCfg(providerCfg.FileProperties.CustomCfg.BlockPropertyCfg);

                        // create AddIn shaped FilePropertyServiceCustomConfiguration
                        var customConfig = _addInFactory.CreateFilePropertyServiceCustomConfiguration(m_CoreOpsMng.Settings.JalvirexProvidersCustomConfigurationFileLocation, blockPropertyCfg);


                        // set the custom configuration this will force provider to use the custom config on next file operation
                        m_CoreOpsMng.UpdateCustomConfiguration(providerCfg.UniqueId, customConfig);
                     }
                  }

                  // One save writes every change made above.
                  SaveConfigurations(m_savedSettings);

                  // The cached GetReferences results are cleared whenever the request sets
                  // CacheEnabled to true, whether or not that setting changed.
                  if ((providerCfg.References != null && providerCfg.References.CacheEnabled != null && providerCfg.References.CacheEnabled.Value))
                  {
                     MemoryCacheHoard.Instance.GetCache<GetReferencesResultCacheItem>().Clear();
                  }

                  return ret;
               }
               else
               {
                  return false;
               }
            }
         });
      }

      /// <summary>
      /// Maps the BlockPropertyCfg from currency type to the BlockPropertyCfg addi in type
      /// </summary>
      /// <param name="blockPropertyCfgCurrency">The BlockPropertyCfg currency type</param>
      /// <returns>A BlockPropertyCfg addin type</returns>
      private IBlockPropertyCfg ConvertBlockPropertyCfg(Currencies.BlockPropertyCfg blockPropertyCfgCurrency)
      {
         // Missing parts give the defaults: no block property support and no filter names.
         var supportsBlockProperty = blockPropertyCfgCurrency?.SupportsBlockProperty?.Value ?? false;
         var blockFilterNames = blockPropertyCfgCurrency?.BlockFilterNames?.Value ?? Enumerable.Empty<string>();

         var blockPropertyCfg = this._addInFactory.CreateBlockPropertyCfg(supportsBlockProperty, blockFilterNames);

         return blockPropertyCfg;
      }

      public Task<string> GetJalvirexVersion()
      {
         // Reads the file version resource of the assembly file that holds this code, on a pool
         // thread.
         return Task.Factory.StartNew(() => FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
      }

      /// <summary>
      /// Callback from the manager for each file operation provider. A known id has its config
      /// merged with the saved entry by ConsolidateData. An unknown id is converted and added as a
      /// new saved entry. The file is rewritten in both cases and the provider's properties are
      /// indexed by id.
      /// </summary>
      private FileOperationProviderConfiguration GetSavedFileOperationProviderConfiguration(FileOperationProviderConfiguration config)
      {
         // Find the matching saved configuration and use it to set fileoperationprovider configuration

         // Find matching providercfg
         lock (m_configObjectAccess)
         {
            if (m_savedSettings.ProviderConfigurations.Exists(s => s.UniqueId == config.Id))
            {
               var matchingCfg = m_savedSettings.ProviderConfigurations.First(s => s.UniqueId == config.Id);
               config.ConsolidateData(matchingCfg);
               SaveConfigurations(m_savedSettings);

               // Need to do this because for some the property cfg location is saved in the matching consolidate step
               if (matchingCfg.Properties != null)
               {
                  foreach (var p in matchingCfg.Properties)
                  {
                     m_allProviderProperties[p.Id] = p;
                  }
               }

               // Replaces any earlier config for the same id, so only the latest reported object
               // is kept.
               m_coreFOPC[config.Id] = config;

               return config;
            }
            else
            {
               var providerCfgCfg = config.ConvertToSerializableCfg();

               m_savedSettings.ProviderConfigurations.Add(providerCfgCfg);
               SaveConfigurations(m_savedSettings);

               // Need to do this because for some the property cfg location is saved in the matching consolidate step
               if (providerCfgCfg.Properties != null)
               {
                  foreach (var p in providerCfgCfg.Properties)
                  {
                     m_allProviderProperties[p.Id] = p;
                  }
               }

               m_coreFOPC[config.Id] = config;
               return config;
            }
         }
      }

      /// <summary>
      /// Callback for a provider's reference service. If the parent provider has no saved entry,
      /// the config is returned unchanged and nothing is saved, so the provider callback has to run
      /// first.
      /// </summary>
      private FileReferenceServiceConfiguration GetSavedFileReferenceServiceConfiguration(FileReferenceServiceConfiguration refServiceCfg)
      {
         lock (m_configObjectAccess)
         {
            if (m_savedSettings.ProviderConfigurations.Exists(s => s.UniqueId == refServiceCfg.ParentFileOperationProviderCfg.Id))
            {
               var matchingCfg = m_savedSettings.ProviderConfigurations.First(s => s.UniqueId == refServiceCfg.ParentFileOperationProviderCfg.Id);

               // First time for this service: a saved References entry is built from the service's
               // current values, and each property is indexed as it is copied.
               if (matchingCfg.References == null)
               {
                  var propList = new List<Serializer.ProviderPropertyCfg>();

                  if (refServiceCfg.Properties != null)
                  {
                     foreach (var p in refServiceCfg.Properties)
                     {
                        var property = new Serializer.ProviderPropertyCfg(p.Name, p.Id, p.Value);

                        propList.Add(property);
                        m_allProviderProperties[p.Id] = property;
                     }
                  }

                  matchingCfg.References = new Serializer.ReferencesCfg(refServiceCfg.Enabled.Value, refServiceCfg.CacheEnabled.Value, refServiceCfg.Priority.Value, refServiceCfg.ThreadSafe.Value, refServiceCfg.FilteredExtensions.Value.ToList(), propList);
               }
               else
               {
                  // An existing saved entry is merged into the service config, then its properties
                  // are indexed.
                  refServiceCfg.ConsolidateData(matchingCfg.References);

                  // Need to do this because for some the property cfg location is saved in the matching consolidate step
                  if (matchingCfg.References.Properties != null)
                  {
                     foreach (var p in matchingCfg.References.Properties)
                     {
                        m_allProviderProperties[p.Id] = p;
                     }
                  }
               }

               SaveConfigurations(m_savedSettings);
               return refServiceCfg;
            }

            return refServiceCfg;
         }
      }

      /// <summary>
      /// Callback for a provider's file property service. It works like the reference service
      /// callback: a new FileProperties entry is built from the service's values, or an existing
      /// one is merged, and the file is rewritten only when the parent provider is saved.
      /// </summary>
      private FilePropertyServiceConfiguration GetSavedFilePropertyServiceConfiguration(FilePropertyServiceConfiguration propServiceCfg)
      {
         lock (m_configObjectAccess)
         {
            if (m_savedSettings.ProviderConfigurations.Exists(s => s.UniqueId == propServiceCfg.ParentFileOperationProviderCfg.Id))
            {
               var matchingCfg = m_savedSettings.ProviderConfigurations.First(s => s.UniqueId == propServiceCfg.ParentFileOperationProviderCfg.Id);

               if (matchingCfg.FileProperties == null)
               {
                  var propList = new List<Serializer.ProviderPropertyCfg>();

                  if (propServiceCfg.Properties != null)
                  {
                     foreach (var p in propServiceCfg.Properties)
                     {
                        var property = new Serializer.ProviderPropertyCfg(p.Name, p.Id, p.Value);

                        propList.Add(property);

                        m_allProviderProperties[p.Id] = property;
                     }
                  }

                  matchingCfg.FileProperties = new Serializer.FilePropertiesCfg(propServiceCfg.Enabled.Value, propServiceCfg.CacheEnabled.Value, propServiceCfg.ThreadSafe.Value, propServiceCfg.Priority.Value, propServiceCfg.SupportCustomConfiguration.Value, propList);
               }
               else
               {
                  propServiceCfg.ConsolidateData(matchingCfg.FileProperties);

                  if (matchingCfg.FileProperties.Properties != null)
                  {
                     foreach (var p in matchingCfg.FileProperties.Properties)
                     {
                        m_allProviderProperties[p.Id] = p;
                     }
                  }
               }

               SaveConfigurations(m_savedSettings);
               return propServiceCfg;
            }
            return propServiceCfg;
         }
      }

      /// <summary>
      /// Callback for the core properties: merges the input with the saved CoreProperties, rewrites
      /// the file and indexes every saved core property. The same input object is returned.
      /// </summary>
      private IEnumerable<ProviderProperty> GetSavedCoreProperties(IEnumerable<ProviderProperty> input)
      {
         lock (m_configObjectAccess)
         {
            input.ConsolidateData(m_savedSettings.CoreProperties);

            SaveConfigurations(m_savedSettings);

            foreach (var p in m_savedSettings.CoreProperties)
            {
               m_allProviderProperties[p.Id] = p;
            }

            return input;
         }
      }

      /// <summary>
      /// Encodes each bool as two bits, true as 01 and false as 10, with the first item in the
      /// highest pair. For ReadOnly=true and IsPublic=false: 1, then 1&lt;&lt;2 = 4 plus 2 gives 6
      /// (0110).
      /// </summary>
      private int BoolsToBinary(List<bool> values)
      {
         var i = 0;
         foreach (var b in values)
         {
            // Shifts by two so that each flag has its own pair of bits.
            i <<= 2;
            if (b)
               i += 1;
            else
               i += 2;
         }
         return i;
      }

      /// <summary>
      /// Accepts a property when every bit set in the option is also set in its encoding. With
      /// encoding 6 (read-only, not public), an option value of 4 matches, while 1 does not; a
      /// value of 0 matches every property.
      /// </summary>
      private bool ValidateProperty(ProviderProperty prop, PropertyOptions option)
      {
         if (option == PropertyOptions.All)
            return true;

         var bools = new List<bool>
         {
            prop.Property.ReadOnly,
            prop.Property.IsPublic
         };

         var binRep = BoolsToBinary(bools);

         if (binRep == ((int)option | binRep))
            return true;

         return false;
      }

      /// <summary>
      /// Rewrites the whole file from the given settings; errors are logged and rethrown by
      /// Serializer.Utils.
      /// </summary>
      private void SaveConfigurations(ConfigurationSettings settings)
      {
         Serializer.Utils.SaveSettings(m_configFile, settings);
      }

      private ConfigurationSettings LoadConfigurations()
      {
         try
         {
            // XmlSerializer reports malformed XML as InvalidOperationException, which is handled
            // as a corrupted file below.
            return Serializer.Utils.LoadSettings(m_configFile);
         }
         catch (InvalidOperationException e)
         {
            // The problem is recorded as a start-up warning instead of stopping construction.
            CoreOperationManager.InitWarningExceptions.Add(new ConfigurationInitializationException(string.Format(Resource.ConfigurationFileCorruptedEx, m_configFile), e));
             JalvirexRollingLog.Instance.LogWarning($"Configuration file is corrupted, will proceed with default settings");

            // Backup name is the file name with a timestamp in the yyyyMMddHHmmss format inserted
            // before the extension, e.g. FileOperationsSystemConfig-yyyyMMddHHmmss.xml.
            String backupFileName = string.Format("{0}-{1:yyyyMMddHHmmss}{2}",
                                                Path.GetFileNameWithoutExtension(m_configFile),
                                                DateTime.Now,
                                                Path.GetExtension(m_configFile));

            // Moves the bad file aside in the same folder, so the next save creates a new file at
            // the original path.
            System.IO.File.Move(m_configFile, Path.Combine(Path.GetDirectoryName(m_configFile), backupFileName));

            // Empty lists, so callers can add to CoreProperties and ProviderConfigurations without
            // null checks.
            var defaultConfig = new ConfigurationSettings()
            {
               CoreProperties = new List<Serializer.ProviderPropertyCfg>(),
               ProviderConfigurations = new List<Serializer.ProviderCfg>()
            };

            return defaultConfig;
         }
      }
   }
}
