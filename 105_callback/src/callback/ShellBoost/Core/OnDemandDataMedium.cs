using System.IO;
using System.Runtime.InteropServices.ComTypes;
using callback.ShellBoost.Core.Ipc;

namespace callback.ShellBoost.Core
{

    /// <summary>
    /// Provides a container for the data that is used when obtaining and setting data in
    /// an instance of the <see cref="OnDemandDataObject">OffDemandDataObject</see> class.
    /// </summary>
    public sealed class OnDemandDataMedium
    {
        /// <summary>
        /// This is set only by the stream constructor. Byte-array and deserialized media leave it
        /// null.
        /// </summary>
        internal IpcStream _ipcStream;
        /// <summary>
        /// This stays null for media built here, so OriginalMediumType then reports MediumType.
        /// </summary>
        internal TYMED? _originalMediumType;

        private OnDemandDataMedium()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnDemandDataMedium">OnDemandDataMedium</see> class
        /// for a stream data type.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// /// <param name="disposeStream">Specifies whether the <paramref name="stream"/> should be
        /// disposed together with this instance.</param>
        public OnDemandDataMedium(Stream stream, bool disposeStream = true)
        {
            if (stream == null)
                throw new System.ArgumentNullException(nameof(stream));

            Stream = stream;
            MediumType = TYMED.TYMED_ISTREAM;

            // The stream is wrapped for transfer, and disposeStream decides whether the wrapper
            // closes it.
            _ipcStream = new IpcStream(stream, disposeStream);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnDemandDataMedium">OnDemandDataMedium</see> class
        /// for a byte array data type.
        /// </summary>
        /// <param name="data">The raw data.</param>
        public OnDemandDataMedium(byte[] data)
        {
            if (data == null)
                throw new System.ArgumentNullException(nameof(data));

            Data = data;
            MediumType = TYMED.TYMED_HGLOBAL;
        }

        /// <summary>
        /// Gets the medium type, as a <see cref="TYMED">TYMED</see> enumeration constant.
        /// </summary>
        public TYMED MediumType { get; private set; }

        /// <summary>
        /// Gets the original medium type, as a <see cref="TYMED">TYMED</see> enumeration constant.
        /// </summary>
        public TYMED OriginalMediumType { get { return _originalMediumType ?? MediumType; } }

        /// <summary>
        /// Gets the <see cref="Stream">Stream</see> that contains the data.
        /// </summary>
        public Stream Stream { get; private set; }

        /// <summary>
        /// Gets the raw data of the medium.
        /// </summary>
        public byte[] Data { get; private set; }

        /// <summary>
        /// Gets the file path of the medium.
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// Specifies whether the <see cref="FilePath">FilePath</see> refers to a temporary file.
        /// </summary>
        public bool IsTempFile { get; private set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return MediumType.ToString();
        }

        internal static OnDemandDataMedium FromDictionary(IpcDictionary dictionary)
        {
            var medium = new OnDemandDataMedium();
            // A missing key yields TYMED_NULL rather than null, so OriginalMediumType reports
            // TYMED_NULL.
            medium._originalMediumType = dictionary.GetValue<TYMED>("MTymed", TYMED.TYMED_NULL);
            medium.Data = dictionary.GetValue<byte[]>("Data", null);
            medium.FilePath = dictionary.GetValue<string>("FilePath", null);
            medium.IsTempFile = dictionary.GetValue<bool>("TempFile", false);

            // Data is loaded from the file only when no bytes came inline and the file is flagged
            // temporary and exists.
            if (medium.Data == null && medium.FilePath != null &&
                medium.IsTempFile && Utilities.IOUtilities.FileExists(medium.FilePath))
            {
                try
                {
                    // Read failures are swallowed and Data is left null. The caller must handle a
                    // medium without data.
                    var data = File.ReadAllBytes(medium.FilePath);
                    medium.Data = data;
                }
                catch
                {
                }
            }

            // After deserialization the medium always presents as HGLOBAL. The type it was sent as
            // stays in OriginalMediumType.
            medium.MediumType = TYMED.TYMED_HGLOBAL;
            return medium;
        }
    }
}
