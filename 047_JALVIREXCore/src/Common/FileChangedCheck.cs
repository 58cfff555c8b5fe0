using System;
using Autodesk.Common.Algorithms;

namespace JALVIREX.Core.Common
{
    /// <summary>
    /// Class that compares the CRC32 checksum at the beginning of the wrapped scope with the CRC32 checksum at the end. Setting "FileChanged" to true.
    /// </summary>
    public class FileChangedCheck : IDisposable
    {
        private string m_fileName;
        /// <summary>
        /// -1 means no checksum was taken. It is only compared when ExecuteCheck is true.
        /// </summary>
        private int m_checksumOrig = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="execute">Determines if the check should be executed or not (for performance reasons).</param>
        public FileChangedCheck( string fileName, bool execute )
        {
            m_fileName = fileName;
            ExecuteCheck = execute;
            FileChanged = false;

            if( ExecuteCheck )
            {
                // The checksum is taken at construction, so the file must be readable now. Any
                // exception from CalculateCrc32 leaves the constructor uncaught.
                m_checksumOrig = Checksum.CalculateCrc32( m_fileName );
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~FileChangedCheck()
        {
            // The finalizer passes false, so no checksum is computed and FileChanged keeps its
            // last value.
            Dispose( false );
        }

        /// <summary>Releases all resources used by this <see cref="T:System.ComponentModel.Component" />.</summary>
        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose( bool disposing )
        {
            if( disposing )
            {
                // when "ExecuteCheck" is false and the file changed we wont notice it, but that's okay for us
                if( ExecuteCheck )
                {
                    // Recomputed on every Dispose, so FileChanged reflects the latest call. Equal
                    // checksums count as unchanged.
                    int m_checksumNew = Checksum.CalculateCrc32( m_fileName );

                    FileChanged = !( m_checksumNew == m_checksumOrig );
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [file changed].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [file changed]; otherwise, <c>false</c>.
        /// </value>
        public bool FileChanged
        {
            get; private set;
        }

        /// <summary>
        /// Gets the execute check.
        /// </summary>
        /// <value>
        /// The execute check.
        /// </value>
        public bool ExecuteCheck
        {
            get; private set;
        }
    }
}
