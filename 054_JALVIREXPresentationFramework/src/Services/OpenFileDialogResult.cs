namespace JALVIREX.PresentationFramework.Services
{
    /// <summary>
    /// Class to represent a dialog box result from an OpenFileDialog.
    /// </summary>
    public class OpenFileDialogResult
    {
        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="isSelected">True if selection was made, otherwise false.</param>
        /// <param name="selectedFile">The selected file.</param>
        public OpenFileDialogResult(bool isSelected, string selectedFile)
        {
            // The values are fixed once constructed. FileDialogService passes an empty string, not
            // null, when nothing was selected.
            IsSelected = isSelected;
            SelectedFile = selectedFile;
        }

        /// <summary>
        /// Gets true if the user selected a file, otherwise false.
        /// </summary>
        public bool IsSelected { get; private set; }

        /// <summary>
        /// Gets the selected file.
        /// </summary>
        public string SelectedFile { get; private set; }
    }
}
