using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using JALVIREX.Client.SDK;
using JALVIREX.Common.Utils;
using JALVIREX.PresentationFramework;
using JALVIREX.PresentationFramework.Services;
using JALVIREX.Service.Contracts;
using JALVIREX.Testing.TestPlugins.Core;
using JALVIREX.Testing.TestPlugins.Core.Currency;
using FileReference = JALVIREX.Testing.TestPlugins.References.Data.FileReference;

namespace JALVIREX.Testing.TestPlugins.References.ViewModels
{
    /// <summary>
    /// Loads the references of a file through the API and holds them for the references grid;
    /// the properties grid shows the metadata of the one selected reference.
    /// </summary>
    public class FileReferencesViewModel : ViewModelBase
    {
        private ObservableCollection<FileReference> m_FileReferences = new ObservableCollection<FileReference>();
        private ObservableCollection<KeyValuePair<string, string>> m_ReferenceProperties = new ObservableCollection<KeyValuePair<string, string>>();

        public FileReferencesViewModel(IPluginHost host, IJalvirexApi jalvirexApi)
        {
            PluginHost = host;
            JalvirexApi = jalvirexApi;
        }

        public IPluginHost PluginHost { get; }

        public IJalvirexApi JalvirexApi { get; private set; }

        /// <summary>All levels of references when set, the first level only otherwise.</summary>
        public bool Recursive { get; set; }

        public string FileName { get; private set; }

        public ObservableCollection<FileReference> FileReferences
        {
            get { return m_FileReferences; }
            private set { ChangeProperty("FileReferences", ref m_FileReferences, ref value); }
        }

        public ObservableCollection<KeyValuePair<string, string>> ReferenceProperties
        {
            get { return m_ReferenceProperties; }
            private set { ChangeProperty("ReferenceProperties", ref m_ReferenceProperties, ref value); }
        }

        public async Task<SetFileResult> SetFileAsync(string fileName)
        {
            ClearView();
            FileName = fileName;

            var status = ResultStatus.Unknown;
            string errStr = string.Empty;
            TimeSpan? totalProviderTS = null;
            TimeSpan? totalMgrTS = null;
            IDictionary<string, ProviderPropertyResult> resultProperties = null;
            GetReferencesResults apiResult = null;
            var sw = new Stopwatch();

            try
            {
                var providerProperties = PluginHost.GetProviderProperties();
                await Task.Factory.StartNew(() =>
                {
                    using (new StopwatchStartAndStop(sw))
                    {
                        apiResult = JalvirexApi.FileReferenceApi.GetReferences(fileName, providerProperties, null, Recursive);
                    }
                });
            }
            catch (Exception ex)
            {
                errStr = ex.Message;
            }

            if (apiResult != null)
            {
                totalMgrTS = new TimeSpan(apiResult.ElapsedExecutionTime);
                if (!string.IsNullOrEmpty(apiResult.Exception))
                {
                    errStr = apiResult.Exception;
                }
                else if (apiResult.Status != null && apiResult.Status.Code != StatusCode.Ok)
                {
                    errStr = apiResult.Status.Message;
                }

                var fileResult = (apiResult.GetFileReferencesMap ?? new FileReferencesMap[0])
                    .Where(m => string.Equals(m.FileName, fileName, StringComparison.OrdinalIgnoreCase))
                    .Select(m => m.ReferenceResult)
                    .FirstOrDefault();
                if (fileResult != null)
                {
                    totalProviderTS = new TimeSpan(fileResult.ElapsedExecutionTime);
                    if (!fileResult.Success && !string.IsNullOrEmpty(fileResult.Exception))
                    {
                        errStr = fileResult.Exception;
                    }

                    FileReferences = new ObservableCollection<FileReference>((fileResult.FileReferences ?? new global::JALVIREX.Service.Contracts.FileReference[0])
                        .Select(r => new FileReference(r.RefId, r.Path, r.FullPath, r.UpdateSupported,
                            (r.Metadata ?? new MetaData[0]).ToDictionary(m => m.Key, m => m.Value))));
                }

                status = string.IsNullOrEmpty(errStr) ? ResultStatus.Successful : ResultStatus.Failed;
            }
            else
            {
                status = ResultStatus.Failed;
            }

            var timingInfo = new OperTimingInfo
            {
                TotalMgrExecutionTime = totalMgrTS,
                TotalProviderExecutionTime = totalProviderTS,
                TotalServiceExecutionTime = (JalvirexApi is JalvirexCoreApi) ? null : (TimeSpan?)sw.Elapsed,
            };

            return new SetFileResult(status, timingInfo, errStr, resultProperties);
        }

        /// <summary>
        /// Shows the metadata of the reference when exactly one is selected, nothing otherwise.
        /// </summary>
        public void SelectedFileReferencesChanged()
        {
            var selected = FileReferences.Where(r => r.IsSelected).ToList();
            ReferenceProperties = selected.Count == 1
                ? new ObservableCollection<KeyValuePair<string, string>>(selected[0].Metadata)
                : new ObservableCollection<KeyValuePair<string, string>>();
        }

        public void ShowEditFileReferenceDialog(FileReference fileReference)
        {
            var view = ViewFactory.GetView("JALVIREX.Testing.TestPlugins.References.Views.EditFileReferenceView", typeof(FileReferencesViewModel).Assembly);
            var settings = DialogSettings.DefaultModal;
            settings.Title = "Edit File Reference";
            DialogService.ShowDialog(view, new EditFileReferenceViewModel(fileReference), settings);
        }

        public void ClearView()
        {
            FileName = string.Empty;
            FileReferences = new ObservableCollection<FileReference>();
            ReferenceProperties = new ObservableCollection<KeyValuePair<string, string>>();
        }

        public void UpdateJalvirexApi(IJalvirexApi jalvirexApi)
        {
            JalvirexApi = jalvirexApi;
        }
    }
}
