/*
 * Reads and writes ConfigurationSettings as XML with XmlSerializer. Both methods take the same
 * static lock, so loads and saves within the process never overlap.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using JALVIREX.Logger;

namespace JALVIREX.Core.Configuration.Serializer
{
   internal static class Utils
   {
      private static readonly object m_configFileAccess = new object();
      public static ConfigurationSettings LoadSettings(string fileName)
      {

         // Fallback with empty lists, returned when the file is missing or deserializes to null.
         var settings = new ConfigurationSettings
         {
            CoreProperties = new System.Collections.Generic.List<ProviderPropertyCfg>(),
            ProviderConfigurations = new System.Collections.Generic.List<ProviderCfg>()
         };

         lock (m_configFileAccess)
         {
            var serializer = new XmlSerializer(typeof(ConfigurationSettings));

            if (!File.Exists(fileName))
            {
               return settings;
            }

            // Deserialization errors on malformed XML are not caught here;
            // Configuration.LoadConfigurations handles them.
            using (var reader = new StreamReader(fileName))
            {
               var savedSettings = (ConfigurationSettings)serializer.Deserialize(reader);

               if (savedSettings != null)
               {
                  return savedSettings;
               }


               return settings;
            }
         }
      }

      public static void SaveSettings(string fileName, ConfigurationSettings settings)
      {
         lock (m_configFileAccess)
         {
            var serializer = new XmlSerializer(typeof(ConfigurationSettings));

            try
            {
               // Need to create directory here since the constructor does not allow to do so, because user may specify only the file name 
               var dir = Path.GetDirectoryName(fileName);

               // A bare file name has an empty directory part, and no folder is created for it.
               if(!string.IsNullOrWhiteSpace(dir))
               {
                  if(!Directory.Exists(dir))
                  {
                     Directory.CreateDirectory(dir);
                  }
               }

               // CreateText truncates an existing file, so the entire settings object is rewritten
               // on every save.
               using (TextWriter writer = File.CreateText(fileName))
               {
                  serializer.Serialize(writer, settings);
               }
            }
            catch (UnauthorizedAccessException ex)
            {
               JalvirexRollingLog.Instance.LogError(ex);
               // Missing rights are rethrown with a resource message and the original exception
               // attached; all other errors are logged and rethrown unchanged.
               throw new Exception(Resource.ConfigEx_UnauthorizedAccess, ex);
            }
            catch (Exception ex)
            {
               JalvirexRollingLog.Instance.LogError(ex);
               throw;
            }
         }
      }
   }
}
