using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using Microsoft.Extensions.DependencyInjection;
using OpenMcdf;
using Xunit;

namespace JALVIREX.AddInProcess.Outlook.Tests
{
    public class OutlookPropertiesTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "outlook-" + Guid.NewGuid().ToString("N"));

        public OutlookPropertiesTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        private sealed class SourceFile : ISourceFile
        {
            public SourceFile(string fileName) => FileName = fileName;
            public string FileName { get; }
        }

        /// <summary>The container as the add-in process builds it.</summary>
        private static IServiceProvider Services()
        {
            var program = Assembly.Load("JALVIREX.AddInProcess.Outlook").GetType("JALVIREX.AddInProcess.Outlook.Program");
            var build = program.GetMethod("BuildServiceProvider", BindingFlags.NonPublic | BindingFlags.Static);
            return (IServiceProvider)build.Invoke(null, new object[] { new[] { "callback", "server", "IFileOperationProvider" } });
        }

        private static IFilePropertyProvider PropertyProvider() => Services().GetRequiredService<IFilePropertyProvider>();

        /// <summary>A minimal saved message: class, subject and sender name as Unicode property streams.</summary>
        private string WriteMsg(string subject, string sender)
        {
            var path = Path.Combine(_dir, "mail.msg");
            using (var root = RootStorage.Create(path))
            {
                void Write(string name, byte[] data)
                {
                    using (var stream = root.CreateStream(name))
                        stream.Write(data, 0, data.Length);
                }
                Write("__properties_version1.0", new byte[32]);
                Write("__substg1.0_001A001F", Encoding.Unicode.GetBytes("IPM.Note"));
                Write("__substg1.0_0037001F", Encoding.Unicode.GetBytes(subject));
                Write("__substg1.0_0C1A001F", Encoding.Unicode.GetBytes(sender));
            }
            return path;
        }

        [Fact]
        public void GetFileProperties_GivesTheSubjectAndSenderOfAMessage()
        {
            var file = WriteMsg("Quarterly drawings", "Ada Lovelace");

            var result = Services().GetRequiredService<IFileOperationProvider>().FilePropertyService
                .GetFileProperties(new SourceFile(file), new Dictionary<string, string>());

            Assert.Null(result.Exception);
            Assert.Contains(result.FileProperties, p => p.PropId == "3" && (string)p.Value == "Quarterly drawings");
            Assert.Contains(result.FileProperties, p => p.PropId == "13" && (string)p.Value == "Ada Lovelace");
        }

        [Fact]
        public void GetFileProperties_MissingFile_GivesFileNotFound()
        {
            var result = PropertyProvider().GetFileProperties(new SourceFile(Path.Combine(_dir, "none.msg")), null, null);

            Assert.Equal(ProcessedStatus.ProcessedWithErrors, result.ProcessedStatus);
            Assert.Contains("was not found", result.Exception.Message);
        }

        [Fact]
        public void UpdateFileProperties_IsRefused()
        {
            var result = PropertyProvider().UpdateFileProperties(new SourceFile(WriteMsg("s", "a")), Array.Empty<IFileProperty>(), null, null);

            Assert.Equal(ProcessedStatus.NotProcessed, result.ProcessedStatus);
            Assert.Contains("does not support updating", result.Exception.Message);
        }
    }
}
