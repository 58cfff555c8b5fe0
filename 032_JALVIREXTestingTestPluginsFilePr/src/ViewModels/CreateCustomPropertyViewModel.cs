using System.Windows.Input;
using Autodesk.PresentationCore.ComponentModel;
using JALVIREX.AddIns.Contracts;
using JALVIREX.PresentationFramework;

namespace JALVIREX.Testing.TestPlugins.FileProperties.ViewModels
{
    /// <summary>
    /// The custom property dialog: a name, a data type and a value (or null); for an image, one of
    /// the fixed test choices or the path of an image file. Create closes the dialog.
    /// </summary>
    public class CreateCustomPropertyViewModel : ViewModelBase
    {
        public CreateCustomPropertyViewModel(CustomPropertyOpenMode openMode)
        {
            OpenMode = openMode;
            DataType = DataTypeEnum.String;
            ImageValue = "<<null>>";
            CreateCommand = new RelayCommand(p => CloseView(), p => !string.IsNullOrWhiteSpace(DisplayName));
        }

        public CustomPropertyOpenMode OpenMode { get; }

        public DataTypeEnum[] DataTypes { get; } = { DataTypeEnum.Bool, DataTypeEnum.Numeric, DataTypeEnum.String, DataTypeEnum.DateTime, DataTypeEnum.Image };

        public string[] ImageChoices { get; } = { "<<null>>", "Empty Byte Array", "Junk Byte Array" };

        public string DisplayName { get; set; }

        public DataTypeEnum DataType { get; set; }

        public object Value { get; set; }

        public bool IsNullCheckedValue { get; set; }

        public string ImageValue { get; set; }

        public ICommand CreateCommand { get; }
    }
}
