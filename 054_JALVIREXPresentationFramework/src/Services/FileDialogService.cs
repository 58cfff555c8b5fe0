using Microsoft.Win32;

namespace JALVIREX.PresentationFramework.Services
{
    /// <summary>
    /// Class handling the UI for opening various resources
    /// </summary>
    public class FileDialogService
    {
        /// <summary>
        /// Opens an Open File Dialog for selecting an image file.
        /// </summary>
        /// <returns>True and the full path of the selected image if OK was clicked in the dialog,
        /// otherwise false and an empty string.
        /// </returns>
        public static OpenFileDialogResult OpenImageFileDialog()
        {
            //show the file selection box
            return OpenFileDialog("PNG Files (*.png)|*.png|JPEG Files (*.jpeg)|*.jpeg|JPG Files (*.jpg)|*.jpg|GIF Files (*.gif)|*.gif", ".png");
        }
        

        /// <summary>
        /// The filter uses "label|pattern" pairs, and a malformed filter string throws. DefaultExt
        /// is added only when the user types a file name without an extension.
        /// </summary>
        public static OpenFileDialogResult OpenFileDialog(string filter, string defaultExt = "", bool multiselect = false)
        {
            OpenFileDialog openFileDlg = new OpenFileDialog
            {
                Multiselect = multiselect,
                DefaultExt = defaultExt,
                Filter = filter
            };

            // Process the result returned by the dialog.
            if (openFileDlg.ShowDialog() == true)
            {
                //return the full path to the selected file
                return new OpenFileDialogResult(true, openFileDlg.FileName);
            }
            else             
            {             
                // Reached when ShowDialog returns false or null, since it returns bool?.
                return new OpenFileDialogResult(false, string.Empty);
            }
        }
    }
}
