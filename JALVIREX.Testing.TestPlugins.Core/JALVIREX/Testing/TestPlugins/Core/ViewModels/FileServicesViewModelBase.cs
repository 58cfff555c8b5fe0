using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Autodesk.PresentationCore.ComponentModel;
using JALVIREX.Client.SDK;
using JALVIREX.PresentationFramework;
using JALVIREX.Testing.TestPlugins.Core.Data;

namespace JALVIREX.Testing.TestPlugins.Core.ViewModels
{
    /// <summary>
    /// A plugin's view model that loads a file's items through the API and saves edited ones back:
    /// all items, the edited ones or the selected ones.
    /// </summary>
    public abstract class FileServicesViewModelBase : ViewModelBase
    {
        private string m_FileName;
        private bool m_IsFileOperationProviderNotAvailable;

        protected FileServicesViewModelBase(IPluginHost host, IJalvirexApi jalvirexApi)
        {
            PluginHost = host;
            JalvirexApi = jalvirexApi;
            SaveAllItemsCommand = new RelayCommand(p => Save(OnSaveAllItems), p => IsFileNameSet && GetDataSource().Any());
            SaveAllEditedItemsCommand = new RelayCommand(p => Save(OnSaveAllEditedItems), p => IsFileNameSet && HasEditedItems);
            SaveAllSelectedItemsCommand = new RelayCommand(p => Save(OnSaveAllSelectedItems), p => IsFileNameSet && GetDataSource().Any(x => x.IsSelected));
        }

        public IPluginHost PluginHost { get; }

        public IJalvirexApi JalvirexApi { get; private set; }

        public ICommand SaveAllItemsCommand { get; }

        public ICommand SaveAllEditedItemsCommand { get; }

        public ICommand SaveAllSelectedItemsCommand { get; }

        public string FileName
        {
            get { return m_FileName ?? string.Empty; }
            protected set
            {
                ChangeProperty("FileName", ref m_FileName, ref value);
                FirePropertyChanged("IsFileNameSet");
            }
        }

        public bool IsFileNameSet => !string.IsNullOrWhiteSpace(FileName);

        public bool HasEditedItems => GetDataSource().Any(x => x.Status == StatusEnum.Edited);

        /// <summary>Set when no provider took the loaded file.</summary>
        public bool IsFileOperationProviderNotAvailable
        {
            get { return m_IsFileOperationProviderNotAvailable; }
            protected set { ChangeProperty("IsFileOperationProviderNotAvailable", ref m_IsFileOperationProviderNotAvailable, ref value); }
        }

        public void UpdateJalvirexApi(IJalvirexApi jalvirexApi)
        {
            JalvirexApi = jalvirexApi;
        }

        public virtual void ClearView()
        {
            FileName = string.Empty;
            IsFileOperationProviderNotAvailable = false;
            UpdateView();
        }

        /// <summary>The rows the view shows.</summary>
        protected abstract ICollection<IPluginViewData> GetDataSource();

        protected abstract Task OnSaveAllItems();

        protected abstract Task OnSaveAllEditedItems();

        protected abstract Task OnSaveAllSelectedItems();

        protected void UpdateView()
        {
            FirePropertyChanged("IsFileNameSet");
            FirePropertyChanged("HasEditedItems");
        }

        protected void OnItemEdited()
        {
            FirePropertyChanged("HasEditedItems");
        }

        private async void Save(Func<Task> save)
        {
            try
            {
                await save();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
