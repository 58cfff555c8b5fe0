using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Melvitia.Common.Utilities.Resource;

namespace Melvitia.Common.Utilities.FileSystemMonitor.Configuration;

/// <summary>Accepts text that reads as a <see cref="FileSystemMonitorConfig"/> with every process named.</summary>
public sealed class FileSystemMonitorConfigValidator : IFileContentValidator
{
    private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(FileSystemMonitorConfig));

    public bool IsValidFileContent(string fileContent)
    {
        if (string.IsNullOrWhiteSpace(fileContent))
        {
            return false;
        }

        try
        {
            using var reader = XmlReader.Create(new StringReader(fileContent), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            if (!Serializer.CanDeserialize(reader))
            {
                return false;
            }

            var config = (FileSystemMonitorConfig)Serializer.Deserialize(reader)!;
            var processes = config.Processes;
            return processes != null
                && processes.IncludeOnly.ProcessConfigs.TrueForAll(p => !string.IsNullOrWhiteSpace(p.Name))
                && processes.Exclude.ProcessConfigs.TrueForAll(p => !string.IsNullOrWhiteSpace(p.Name))
                && processes.DefaultOverride.ProcessConfigs.TrueForAll(p => !string.IsNullOrWhiteSpace(p.Name));
        }
        catch (Exception ex) when (ex is XmlException || ex is InvalidOperationException)
        {
            return false;
        }
    }
}
