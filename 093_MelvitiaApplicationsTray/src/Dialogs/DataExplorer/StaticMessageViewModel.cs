/*
 * Content for a static message panel: a title, a message, an optional detailed description and an
 * image. The image is converted once in the constructor from a drawing bitmap to a WPF BitmapImage
 * so it can be bound.
 */
using System.Drawing;
using System.Windows.Media.Imaging;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
    internal class StaticMessageViewModel
    {
        public StaticMessageViewModel(string title, string message, Bitmap bitmap, string? detailedDescription = null)
        {
            Title = title;
            Message = message;
            Description = detailedDescription;
            Image = bitmap.ToBitmapImage();
        }

        public string Title { get; }

        public string Message { get; }

        public string? Description { get; }

        public BitmapImage Image { get; }
    }
}
