/*
 * Wraps one Document Manager document for a single open-work-close cycle. The constructor opens
 * the file and throws with a resource message if that fails, so a helper that exists holds an open
 * document. Callers read and set properties directly on m_document, call Save to persist, and must
 * call Dispose to close. Open and save error codes are turned into resource strings; an
 * unrecognized code logs a warning and falls back to the generic failure message.
 */
using System;
using CaldeLio.SWDMProvider;
using CaldeLio.SWDMProvider.Enums;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Addins.FileServices.SolidWorks
{
    /// <summary>
    /// Provide helper functions for a Document Manager document.
    /// </summary>
    internal class DocumentHelper : IDisposable
    {
        /// <summary>
        /// FilePropertyService reads and writes summary and custom properties straight through this
        /// field, so the helper adds no accessors of its own.
        /// </summary>
        public Document m_document = new Document();

        private readonly ILogging _logging;
        /// <summary>
        /// Dispose checks this flag before calling Close.
        /// </summary>
        private readonly bool _docOpenedSuccessfully;

        public DocumentHelper(ILogging logging, string fileName, bool openAsReadOnly)
        {
            _logging = logging ?? throw new ArgumentNullException(nameof(logging));
            // When openAsReadOnly is true the document is opened for reading only, and a later
            // Save cannot write the changes.
            var openError = m_document.Open(fileName, openAsReadOnly);
            _docOpenedSuccessfully = openError == DocumentOpenError.None;
            if (!_docOpenedSuccessfully)
            {
                // A plain Exception carrying the mapped message; the open error code itself is not
                // passed on to the caller.
                throw new Exception(GetErrorString(openError, fileName));
            }
        }

        public void Save()
        {
            var error = m_document.Save();
            if (error != DocumentSaveError.None)
            {
                // The message names the document by its FullName, not by the path that was passed
                // to the constructor.
                throw new Exception(GetErrorString(error, m_document.FullName));
            }
        }

        public SolidWorksVersion GetVersion()
        {
            return m_document.GetEnumVersion();
        }

        /// <summary>
        /// Overloaded on the error enum, so the open and save paths each pick the matching mapping.
        /// </summary>
        private string GetErrorString(DocumentOpenError errorCode, string fileName)
        {
            switch (errorCode)
            {
                case DocumentOpenError.FutureVersion:
                    return Resource.FailedToOpenDocument_FutureVersionDocument;
                case DocumentOpenError.NoLicense:
                    return Resource.FailedToOpenDocument_NoSWDmApiLicense;
                case DocumentOpenError.NonSW:
                    return string.Format(Resource.FailedToOpenDocument_NonSolidWorks, fileName);
                case DocumentOpenError.NotFound:
                    return Resource.FailedToOpenDocument_NotFound;
                case DocumentOpenError.ReadOnly:
                    return string.Format(Resource.FailedToOpenDocument_ReadOnly, fileName);
                case DocumentOpenError.Fail:
                    return string.Format(Resource.FailedToOpenDocument, fileName);
                default:
                    _logging.LogWarning("Unknown document open error code");
                    return string.Format(Resource.FailedToOpenDocument, fileName);
            }
        }

        /// <summary>
        /// Only ReadOnly gets its own message; Fail and unknown codes share the generic save text.
        /// </summary>
        private string GetErrorString(DocumentSaveError errorCode, string fileName)
        {
            switch (errorCode)
            {
                case DocumentSaveError.ReadOnly:
                    return string.Format(Resource.FailedToSaveDocument_IsReadOnly, fileName);
                case DocumentSaveError.Fail:
                    return string.Format(Resource.FailedToSaveDocument, fileName);
                default:
                    _logging.LogWarning("Unknown document save error code");
                    return string.Format(Resource.FailedToSaveDocument, fileName);
            }
        }

        /// <summary>
        /// Passes false, so the finalizer never calls Close; only an explicit Dispose closes the
        /// document.
        /// </summary>
        ~DocumentHelper()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The document is closed only when disposing and only if the open succeeded.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _docOpenedSuccessfully)
            {
                m_document.Close();
            }
        }
    }
}
