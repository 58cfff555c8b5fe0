using System;
using Autodesk.PresentationCore.ComponentModel;
using JALVIREX.PresentationFramework;
using JALVIREX.Testing.TestHarness.Models;

namespace JALVIREX.Testing.TestHarness.ViewModels
{
    /// <summary>
    /// Adds a provider property or edits one. The caller reads the fields back only when OK closed
    /// the view; Cancel closes the window without raising ViewClose.
    /// </summary>
    internal class AddEditPropertyViewModel : ViewModelBase
    {
        private string m_Name;
        private string m_Value;

        public AddEditPropertyViewModel(ProviderPropertyModel providerProperty, bool editMode)
        {
            Id = providerProperty.Id;
            m_Name = providerProperty.Name;
            m_Value = providerProperty.Value;
            IsNameEditable = !editMode || providerProperty.AllowEditName;
            OkCommand = new RelayCommand(OnOk, CanOk);
        }

        public RelayCommand OkCommand { get; }

        public byte[] Id { get; }

        public bool IsNameEditable { get; }

        public string Name
        {
            get { return m_Name; }
            set { ChangeProperty("Name", ref m_Name, ref value); }
        }

        public string Value
        {
            get { return m_Value; }
            set { ChangeProperty("Value", ref m_Value, ref value); }
        }

        private bool CanOk(object param)
        {
            return !string.IsNullOrWhiteSpace(Name);
        }

        private void OnOk(object param)
        {
            try
            {
                CloseView();
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }
    }
}
