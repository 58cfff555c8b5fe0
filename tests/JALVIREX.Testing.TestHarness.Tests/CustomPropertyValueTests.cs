using System;
using System.Configuration;
using System.IO;
using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Testing.TestPlugins.Core.Data;
using JALVIREX.Testing.TestPlugins.FileProperties.ViewModels;
using Xunit;

namespace JALVIREX.Testing.TestHarness.Tests
{
    /// <summary>The value a new custom property gets from the properties plugin's dialog.</summary>
    public class CustomPropertyValueTests
    {
        private static CreateCustomPropertyViewModel Dialog(DataTypeEnum type, string imageValue = null)
        {
            return new CreateCustomPropertyViewModel(CustomPropertyOpenMode.Default) { DisplayName = "Reviewer", DataType = type, Value = "Grace", ImageValue = imageValue };
        }

        [Fact]
        public void TextValue_IsTakenUnlessNullIsChecked()
        {
            var dialog = Dialog(DataTypeEnum.String);
            Assert.Equal("Grace", FilePropertiesViewModel.GetCustomPropertyValue(dialog));

            dialog.IsNullCheckedValue = true;
            Assert.Null(FilePropertiesViewModel.GetCustomPropertyValue(dialog));
        }

        [Fact]
        public void ImageChoices_GiveNoImageAnEmptyImageOrJunkBytes()
        {
            var none = (ImageData)FilePropertiesViewModel.GetCustomPropertyValue(Dialog(DataTypeEnum.Image, "<<null>>"));
            var empty = (ImageData)FilePropertiesViewModel.GetCustomPropertyValue(Dialog(DataTypeEnum.Image, "Empty Byte Array"));
            var junk = (ImageData)FilePropertiesViewModel.GetCustomPropertyValue(Dialog(DataTypeEnum.Image, "Junk Byte Array"));

            Assert.False(none.IsThumbnailAvailable);
            Assert.True(empty.IsThumbnailAvailable);
            Assert.Empty(empty.Data);
            Assert.Equal(Enumerable.Repeat((byte)0x20, 100), junk.Data);
        }

        [Fact]
        public void ImagePath_IsReadFromTheFileAndAMissingOneThrows()
        {
            var path = Path.Combine(Path.GetTempPath(), "harness-image-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(path, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            try
            {
                var image = (ImageData)FilePropertiesViewModel.GetCustomPropertyValue(Dialog(DataTypeEnum.Image, path));

                Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, image.Data);
                Assert.Equal("(Local) " + path, image.ImageSource);
            }
            finally
            {
                File.Delete(path);
            }

            var missing = Assert.Throws<Exception>(() => FilePropertiesViewModel.GetCustomPropertyValue(Dialog(DataTypeEnum.Image, path)));
            Assert.Contains(path, missing.Message);
        }

        [Fact]
        public void SettingsConsole_WithoutItsSetting_IsNotStarted()
        {
            var error = Assert.Throws<ConfigurationErrorsException>(() => JALVIREX.Client.SDK.Utils.LaunchSettingsConsole("Harness", Path.GetTempPath()));

            Assert.Contains(JALVIREX.Client.SDK.Utils.SettingsConsoleExeKey, error.Message);
        }
    }
}
