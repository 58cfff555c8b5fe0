/*
 * Backs a test-harness panel that lists provider input properties and provider result properties
 * and lets the user add, edit, delete, save and reset the input ones. Each command runs a private
 * handler that catches, logs and hands on any exception. Add and edit go through a modal dialog,
 * and the changes are applied to the shared ProviderProperties collection only after the dialog's
 * view model raises ViewClose. Save and Reset talk to the configuration API, fetched again from a
 * delegate on every call. Both titles count their collections and are refreshed through
 * CollectionChanged subscriptions made in the constructor.
 */
using JALVIREX.PresentationFramework;
using JALVIREX.PresentationFramework.Services;
using JALVIREX.PresentationFramework.Common;
using JALVIREX.Service.Contracts;
using JALVIREX.Testing.TestHarness.Models;
using JALVIREX.Testing.TestHarness.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Path = System.IO.Path;

namespace JALVIREX.Testing.TestHarness.ViewModels
{
    class FileOperationPropertiesViewModel : ViewModelBase
    {
        /// <summary>
        /// Invoked on every API use, once per property inside the Reset and Save loops. If it is
        /// null, invoking it throws, and the handler catches, logs and reports that exception.
        /// </summary>
        private Func<JALVIREX.Client.SDK.IJalvirexApi> m_getJalvirexApiAction;
        private ObservableCollection<ProviderPropertyModel> m_ProviderProperties;
        private ProviderPropertyModel m_SelectedProviderProperty;

        public ICommand AddFileOperationProviderProperties { get; set; }
        public ICommand EditFileOperationProviderProperties { get; set; }
        public ICommand DeleteFileOperationProviderProperties { get; set; }
        public ICommand SaveFileOperationProviderProperties { get; set; }
        public ICommand ResetFileOperationProviderProperties { get; set; }
        public string InputPropertiesTitle
        {
            get
            {
                // A null collection counts as zero, so the title reads "Input Properties (0)";
                // three entries give "Input Properties (3)".
                return "Input Properties (" + (ProviderProperties != null ? ProviderProperties.Count() : 0) + ")";
            }
        }
        public string OutputPropertiesTitle
        {
            get
            {
                // Reads "Output Properties (0)" when the constructor was given no result
                // collection.
                return "Output Properties (" + (ProviderResultProperties != null ? ProviderResultProperties.Count() : 0) + ")";
            }
        }
                
        public ObservableCollection<ProviderPropertyModel> ProviderProperties
        {
            get { return m_ProviderProperties; }
            set
            {
                m_ProviderProperties = value;
                FirePropertyChanged("ProviderProperties");
            }
        }

        public ProviderPropertyModel SelectedProviderProperty
        {
            get { return m_SelectedProviderProperty; }
            set
            {
                m_SelectedProviderProperty = value;
                FirePropertyChanged("SelectedProviderProperty");
            }
        }
        /// <summary>
        /// Assigned only in the constructor, so it stays null when no result collection is
        /// supplied.
        /// </summary>
        public ObservableCollection<ProviderPropertyResult> ProviderResultProperties { get; private set; }

        /// <summary>
        /// A null input or result collection leaves that property null and unsubscribed, and its
        /// title stays at a count of 0. Save and Reset are built without a can-execute predicate.
        /// </summary>
        public FileOperationPropertiesViewModel(ObservableCollection<ProviderPropertyModel> providerProperties, ObservableCollection<ProviderPropertyResult> providerResultProperties, Func<JALVIREX.Client.SDK.IJalvirexApi> getJalvirexApiAction)
        {
            this.AddFileOperationProviderProperties = new Autodesk.PresentationCore.ComponentModel.RelayCommand(OnAddFileOperationProviderProperties, CanAddFileOperationProviderProperties);
            this.EditFileOperationProviderProperties = new Autodesk.PresentationCore.ComponentModel.RelayCommand(OnEditFileOperationProviderProperties, CanEditFileOperationProviderProperties);
            this.DeleteFileOperationProviderProperties = new Autodesk.PresentationCore.ComponentModel.RelayCommand(OnDeleteFileOperationProviderProperties, CanDeleteFileOperationProviderProperties);
            this.SaveFileOperationProviderProperties = new Autodesk.PresentationCore.ComponentModel.RelayCommand(OnSaveFileOperationProviderProperties);
            this.ResetFileOperationProviderProperties = new Autodesk.PresentationCore.ComponentModel.RelayCommand(OnResetFileOperationProviderProperties);
            if (providerProperties != null)
            {
                this.ProviderProperties = providerProperties;
                // Refreshes InputPropertiesTitle on every add, remove or clear of this collection.
                this.ProviderProperties.CollectionChanged += ProviderProperties_CollectionChanged;
            }
            if (providerResultProperties != null)
            {
                this.ProviderResultProperties = providerResultProperties;
                this.ProviderResultProperties.CollectionChanged += ProviderResultProperties_CollectionChanged;
            }
            m_getJalvirexApiAction = getJalvirexApiAction;
        }

        private bool CanAddFileOperationProviderProperties(object param)
        {
            try
            {
                // Adding is never disabled, since nothing in this try block can throw.
                return true;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return false;
            }
        }

        private void OnAddFileOperationProviderProperties(object param)
        {
            try
            {
                // This placeholder only seeds the dialog in add mode. The entry actually added is
                // rebuilt from the dialog's Name and Value in ShowAddEditProviderPropertyDialog.
                var newProviderProperty = new ProviderPropertyModel(string.Empty, string.Empty, false) { AllowEditName = true, CanDelete = true };
                ShowAddEditProviderPropertyDialog(newProviderProperty, false);
            }
            catch (Exception ex)
            {
                Logger.JalvirexRollingLog.Instance.LogError(ex.ToString());
                HandleException(ex);
            }
        }

        private bool CanEditFileOperationProviderProperties(object param)
        {
            try
            {
                // Read-only entries are kept out here because ShowEditProviderPropertyDialog
                // throws for them.
                return SelectedProviderProperty != null && !SelectedProviderProperty.ReadOnly;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return false;
            }
        }

        private void OnEditFileOperationProviderProperties(object param)
        {
            try
            {
                ShowEditProviderPropertyDialog(this.SelectedProviderProperty);
            }
            catch (Exception ex)
            {
                Logger.JalvirexRollingLog.Instance.LogError(ex.ToString());
                HandleException(ex);
            }
        }

        private bool CanDeleteFileOperationProviderProperties(object param)
        {
            try
            {
                // Only entries flagged CanDelete qualify, such as those created through the add
                // dialog. Entries loaded from the API in Reset are not flagged this way.
                return SelectedProviderProperty != null && SelectedProviderProperty.CanDelete;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return false;
            }
        }
        private void OnDeleteFileOperationProviderProperties(object param)
        {
            try
            {
                var msgResult = MessageBoxService.ShowDeleteConfirmation("Are you sure you want to delete the selected item?");
                if (msgResult == MessageResult.Yes)
                {
                    // Runs only when the user answers Yes.
                    this.ProviderProperties.Remove(SelectedProviderProperty);
                }
            }
            catch (Exception ex)
            {
                Logger.JalvirexRollingLog.Instance.LogError(ex.ToString());
                HandleException(ex);
            }
        }

        private void OnResetFileOperationProviderProperties(object param)
        {
            try
            {
                // After confirmation, the local list is cleared first, which drops user-added
                // entries too. Every API property is then written back to its default and re-added
                // with Value set to that default. An exception partway through leaves the list
                // holding only the properties processed so far.
                var result = MessageBoxService.ShowConfirmation("This operation will reset all your changes on provider properties (if any). \nAre you sure you want to continue?");
                if (result == MessageResult.Yes)
                {
                    m_ProviderProperties.Clear();
                    var fileOperationProperties = m_getJalvirexApiAction().ConfigurationApi.GetProviderProperties();
                    foreach (var prop in fileOperationProperties)
                    {
                        // Writes the default back through the API before the local model is built,
                        // so both sides hold the default value.
                        m_getJalvirexApiAction().ConfigurationApi.UpdateProviderPropertyValue(prop.Id, prop.DefaultValue);
                        var providerProperty = new ProviderPropertyModel(prop);
                        providerProperty.Value = prop.DefaultValue;
                        m_ProviderProperties.Add(providerProperty);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.JalvirexRollingLog.Instance.LogError(ex.ToString());
                HandleException(ex);
            }
        }

        /// <summary>
        /// Pushes edits for entries loaded from the API only. Entries with CanDelete set, such as
        /// those added through the dialog, are skipped even when Changed is true.
        /// </summary>
        private void OnSaveFileOperationProviderProperties(object param)
        {
            try
            {
                foreach (var prop in m_ProviderProperties)
                {
                    if (!prop.CanDelete)
                    {
                        if (prop.Changed)
                        {
                            m_getJalvirexApiAction().ConfigurationApi.UpdateProviderPropertyValue(prop.Id, prop.Value);
                            // Cleared only after the update call returns. If a call throws, the
                            // loop stops and the remaining entries keep Changed set, so a later
                            // Save sends them again.
                            prop.Changed = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.JalvirexRollingLog.Instance.LogError(ex.ToString());
                HandleException(ex);
            }
        }

        /// <summary>
        /// Public entry point used by the edit command. A null selection returns without doing
        /// anything, and a read-only one throws InvalidOperationException.
        /// </summary>
        public void ShowEditProviderPropertyDialog(ProviderPropertyModel selectedProviderProperty)
        {
            if (selectedProviderProperty == null)
            {
                return;
            }
            if (selectedProviderProperty.ReadOnly)
            {
                throw new InvalidOperationException("ReadOnly provider properties cannot be edited");
            }
            ShowAddEditProviderPropertyDialog(selectedProviderProperty);
        }

        private void ProviderResultProperties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps the output title count in step with the result collection.
            FirePropertyChanged("OutputPropertiesTitle");
        }
        private void ProviderProperties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps the input title count in step with the input collection.
            FirePropertyChanged("InputPropertiesTitle");
        }
        /// <summary>
        /// Shows the add/edit dialog and applies its outcome to ProviderProperties, but only if the
        /// dialog's view model raised ViewClose. editMode defaults to true, and the add command
        /// passes false.
        /// </summary>
        private void ShowAddEditProviderPropertyDialog(ProviderPropertyModel providerProperty, bool editMode = true)
        {
            AddEditPropertyViewModel addEditProviderPropertyVm = new AddEditPropertyViewModel(providerProperty, editMode);

            var addEditProviderPropertyView = ViewFactory.GetView(typeof(AddEditPropertyView).FullName);
            addEditProviderPropertyView.SetDataContext(addEditProviderPropertyVm);

            var dialogSettings = DialogSettings.DefaultModal;
            dialogSettings.Width = 600;
            dialogSettings.Title = editMode ? "Edit Property" : "Add New Property";
            dialogSettings.Icon = new BitmapImage(new Uri(@"pack://application:,,,/JALVIREX.Testing.TestHarness;component/Images/ToolsSmall.png", UriKind.RelativeOrAbsolute));
            dialogSettings.ResizeMode = System.Windows.ResizeMode.NoResize;
            dialogSettings.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            dialogSettings.SizeToContent = SizeToContent.Height;
            // Ties the dialog to the window of this view model's parent view.
            dialogSettings.Owner = this.ParentView.ParentWindow;

            var isChanged = false;
            // This handler is the only thing that sets isChanged, so a dialog closed without
            // ViewClose being raised leaves the list untouched. It is attached before ShowDialog
            // so that a raise during the dialog is seen.
            addEditProviderPropertyVm.ViewClose += (s, e) =>
            {
                isChanged = true;
            };

            DialogService.ShowDialog(addEditProviderPropertyView, addEditProviderPropertyVm, dialogSettings);
            if (isChanged)
            {
                if (!editMode)
                {
                    // Add mode: a fresh deletable, renamable entry is built from the dialog's name
                    // and value. Because CanDelete is set, Save will never send this entry.
                    var newProviderProperty = new ProviderPropertyModel(addEditProviderPropertyVm.Name, addEditProviderPropertyVm.Value, false) { AllowEditName = true, CanDelete = true };
                    ProviderProperties.Add(newProviderProperty);
                }
                else
                {
                    // Edit mode: the entry is found again by Id. First throws if no entry matches,
                    // and that exception propagates to the calling command handler.
                    var currentProviderProperty = this.ProviderProperties.First(x => x.Id == addEditProviderPropertyVm.Id);
                    if (addEditProviderPropertyVm.IsNameEditable)
                    {
                        // The name is copied back only when the dialog reports it as editable.
                        currentProviderProperty.Name = addEditProviderPropertyVm.Name;
                    }
                    currentProviderProperty.Value = addEditProviderPropertyVm.Value;
                    // Flags the entry so the next Save sends its value, provided the entry has
                    // CanDelete false.
                    currentProviderProperty.Changed = true;
                }
            }
        }
    }
}
