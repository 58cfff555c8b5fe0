using System;
using System.Globalization;
using System.IO;
using Autodesk.Common.Algorithms;
using JALVIREX.Logger;
using Resource = JALVIREX.Core.Resource;

namespace JALVIREX.Core.Common
{
    /// <summary>
    /// Class that removes temporarily readonly attribute of a file.
    /// </summary>
    /// <remarks>
    /// This classi is based on the Autodesk.Common.Algorithms.FileReadOnlyRemover class.
    /// </remarks>
    public sealed class FileReadonlySetter : IDisposable
    {
        private readonly bool m_setReadonlySuccess;
        private readonly String m_exceptionMethodName;
        private readonly bool m_setIsReadonlyValue;

        /// <summary>
        /// Creates a FileReadonlyRemover for the given file to be used in a PrepareForRead method.
        /// </summary>
        /// <param name="file">The file to work on.</param>
        /// <param name="mustExist">Determines whether or not the file must previously exist or not.</param>
        /// <param name="mustBeRooted">Determines whether or not the file must have an aboslute or a relative filename.</param>
        /// <param name="throwOnError">if set to <c>true</c> throw will be executed when an error occurs, otherwise not.</param>
        public static FileReadonlySetter CreatePrepareFileForReadFileReadonlyRemover(String file, bool mustExist, bool mustBeRooted, bool throwOnError = true)
        {
            // Read preparation sets IsReadOnly to true for the scope, and Dispose clears it again.
            return new FileReadonlySetter(true, file, mustExist, Resource.PrepareForReadEx_FileNotExist, mustBeRooted, Resource.PrepareForReadEx_FileMustHaveAbsolutePath, "PrepareForRead", throwOnError);
        }

        /// <summary>
        /// Creates a FileReadonlyRemover for the given file to be used in a PrepareForWrite method.
        /// </summary>
        /// <param name="file">The file to work on.</param>
        /// <param name="mustExist">Determines whether or not the file must previously exist or not.</param>
        /// <param name="mustBeRooted">Determines whether or not the file must have an aboslute or a relative filename.</param>
        /// <param name="throwOnError">if set to <c>true</c> throw will be executed when an error occurs, otherwise not.</param>
        public static FileReadonlySetter CreatePrepareFileForWriteFileReadonlyRemover(String file, bool mustExist, bool mustBeRooted, bool throwOnError = true)
        {
            // Write preparation clears IsReadOnly for the scope, and Dispose sets it back to true.
            return new FileReadonlySetter(false, file, mustExist, Resource.PrepareForWriteEx_FileNotExist, mustBeRooted, Resource.PrepareForWriteEx_FileMustHaveAbsolutePath, "PrepareForWrite", throwOnError);
        }

        private FileReadonlySetter(bool setIsReadOnlyValue, String file, bool mustExist, String mustExistErrorFormstString, bool mustBeRooted, String mustBeRootedErrorFormatString, String exceptionMethodName, bool throwOnError = true)
        {
            this.m_setIsReadonlyValue = setIsReadOnlyValue;
            // This check sits before the try, so a null name always throws, whatever throwOnError
            // says.
            this.m_exceptionMethodName = exceptionMethodName ?? throw new ArgumentNullException("exceptionMethodName");

            try
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                if (mustExist && !File.Exists(file))
                {
                    // Existence is checked before rootedness. With both flags set, a missing
                    // relative path reports the not-found message.
                    throw new FileNotFoundException(String.Format(CultureInfo.CurrentCulture, mustExistErrorFormstString, file), file);
                }

                // ReSharper disable once AssignNullToNotNullAttribute
                if (mustBeRooted && !Path.IsPathRooted(file))
                {
                    // A non-rooted path also raises FileNotFoundException, carrying the
                    // rooted-path message.
                    throw new FileNotFoundException(String.Format(CultureInfo.CurrentCulture, mustBeRootedErrorFormatString, file), file);
                }

                // ReSharper disable once AssignNullToNotNullAttribute
                FileInfo = new FileInfo(file);

                //Check if  IsReadOnly can be set. If an exception is thrown in this context
                //we assume that we don't have required permission.
                //In this case we simply don't set the Readonly flag and don't try to reset it afterwards.
                try
                {
                    // The flag is flipped only when it differs. m_setReadonlySuccess records that
                    // this object changed it, so Dispose undoes only its own change.
                    if (this.FileInfo.IsReadOnly != this.m_setIsReadonlyValue)
                    {
                        this.FileInfo.IsReadOnly = this.m_setIsReadonlyValue;
                        this.m_setReadonlySuccess = true;
                    }
                }
                catch (ArgumentException ex)
                {
                    // Only ArgumentException is swallowed here. Other failures of the setter fall
                    // to the outer catch and are treated as errors.
                    JalvirexRollingLog.Instance.LogWarning(ex.Message);
                }
            }
            catch (Exception ex)
            {
                // The failure is kept in Exception. With throwOnError false the object is still
                // returned, and Dispose does nothing because no flag was changed.
                this.Exception = ex;
                if (throwOnError)
                {
                    throw;
                }
            }
        }

        private FileInfo FileInfo { get; }

        /// <summary>
        /// Gets the exception which was thrown while trying to change a file property, or null, if no exception occurred.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Type that resets the readonly attribute of a file.
        /// </summary>
        public void Dispose()
        {
            //If file was successfully marked as ReadOnly then it must be set back as ReadOnly.
            //Otherwise don't touch it.
            if (this.m_setReadonlySuccess)
            {
                try
                {
                    // Writes the opposite of the value set in the constructor. That is the file's
                    // earlier state, because the flag was only changed when it differed.
                    this.FileInfo.IsReadOnly = !this.m_setIsReadonlyValue;
                }
                catch (Exception ex)
                {
                    // Restore failures are stored and logged, never thrown, so leaving a using
                    // block does not raise from here.
                    this.Exception = ex;
                    JalvirexRollingLog.Instance.LogError("Error setting original attributes on file " + this.FileInfo.FullName + " in " + this.m_exceptionMethodName);
                    JalvirexRollingLog.Instance.LogError(ex);
                }
            }
        }
    }
}
