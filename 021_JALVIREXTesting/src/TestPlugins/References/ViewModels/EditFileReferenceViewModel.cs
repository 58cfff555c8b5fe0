/*
 * View model for editing one file reference in a dialog. RefID and Path read and write straight
 * through to the wrapped FileReference, so bound edits change that object at once, with no copy
 * kept. The OK command only closes the view, with errors routed to HandleException.
 */
using Autodesk.PresentationCore.ComponentModel;
using JALVIREX.Testing.TestPlugins.References.Data;
using JALVIREX.PresentationFramework.Services;

namespace JALVIREX.Testing.TestPlugins.References.ViewModels
{
    internal class EditFileReferenceViewModel : JALVIREX.PresentationFramework.ViewModelBase
    {
        public RelayCommand OkEditFileReference { get; set; }

        private FileReference m_FileReference;

        /// <summary>
        /// Both properties dereference the stored reference, so the constructor must receive a
        /// non-null one.
        /// </summary>
        public string RefID
        {
            get { return m_FileReference.RefId; }
            set { m_FileReference.RefId = value; }
        }

        public string Path
        {
            get { return m_FileReference.Path; }
            set { m_FileReference.Path = value; }
        }

        public EditFileReferenceViewModel(FileReference fileReference)
        {
            // The command's predicate ignores its parameter and always allows execution.
            OkEditFileReference = new RelayCommand(OnOkEditFileReference, CanOkEditFileReference);

            m_FileReference = fileReference;
        }

        private bool CanOkEditFileReference(object param)
        {
            try
            {
                return true;
            }
            catch (System.Exception e)
            {
                HandleException(e);
                return false;
            }
        }

        private void OnOkEditFileReference(object param)
        {
            try
            {
                CloseView();
            }
            catch (System.Exception e)
            {
                HandleException(e);
            }
        }
    }
}
