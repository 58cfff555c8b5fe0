using System;
using System.IO;
using System.Text;
using System.Globalization;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
    /// <summary>
    /// Codec component that encodes and decodes data in a number of formats.
    /// </summary>
    internal class CNetCode : CBase
    {
        /// <summary>
        /// Formats.
        /// </summary>
        internal const int
          fmtUUE = 0,
          fmtB64 = 1,
          fmtQP = 2,
          fmtURL = 3,
          fmtJIS = 4,
          fmtY = 5,
          fmtMD5 = 6,
          fmtSHA1 = 7,
          fmtHEX = 8,
          fmtHTML = 9,
          fmtHMAC = 10,
          fmtUTF8 = 11,
          fmtUTF7 = 12,
          fmtB32 = 13,
          fmtB64URL = 14,
          fmtSHA256 = 15,
          fmtPUNY = 16,
          FORMATS = 17;

        /// <summary>
        /// States.
        /// </summary>
        internal const int
          IDLE = 0,
          DECODE = 1,
          ENCODE = 2;

        /// <summary>
        /// (1) Protocol error.
        /// </summary>
        public const int MYERR_NETCODE_PROTOCOL_ERROR = 1;
        /// <summary>
        /// (3) Cannot create file "<i>filename</i>".
        /// </summary>
        public const int MYERR_FILE_CANT_CREATE = 3;
        /// <summary>
        /// (4) Cannot open file "<i>filename</i>".
        /// </summary>
        public const int MYERR_FILE_CANT_OPEN = 4;
        /// <summary>
        /// (5) Cannot read from input stream.
        /// </summary>
        public const int MYERR_FILE_CANT_READ = 5;
        /// <summary>
        /// (6) Cannot write to output stream.
        /// </summary>
        public const int MYERR_FILE_CANT_WRITE = 6;
        /// <summary>
        /// (7) No FileName is provided.
        /// </summary>
        public const int MYERR_NO_FILENAME = 7;
        /// <summary>
        /// (8) File "<i>filename</i>" exists and Overwrite is set to false.
        /// </summary>
        public const int MYERR_FILE_EXISTS = 8;
        /// <summary>
        /// (9) Control is busy.
        /// </summary>
        public const int MYERR_NETCODE_BUSY = 9;
        /// <summary>
        /// (10) Insufficient filenames.
        /// </summary>
        public const int MYERR_INSUFFICIENT_FILENAMES = 10;
        /// <summary>
        /// (19) The current format is not supported.
        /// </summary>
        public const int MYERR_NETCODE_FORMAT_NOT_SUPPORTED = 19;
        /// <summary>
        /// (20) The specified stream does not support Available().
        /// </summary>
        public const int MYERR_AVAILABLE_NOT_SUPPORTED = 20;
        /// <summary>
        /// (26) Invalid character in base64 data.
        /// </summary>
        public const int MYERR_INVALID_BASE64_CHAR = 26;

        /// <summary>
        /// UU header parsing steps.
        /// </summary>
        private const int
          findingBegin = 1,
          findingMode = 2,
          findingFileName = 3;
        /// <summary>
        /// Raw HMAC key bytes, set by SetHMACKey either from the platform bytes of the key text or
        /// from hex digits after a 0x prefix; starts as Cnx.BYTE0.
        /// </summary>
        private byte[] hmacKey = Cnx.BYTE0;
        /// <summary>
        /// Algorithm text that HmacEncode splits on '-', so "SHA-256" selects HMACSHA256 and an
        /// optional trailing number such as "SHA1-96" truncates the output to that many bits.
        /// </summary>
        private string hmacAlg = ALG_SHA1;


        /// <summary>
        /// Base64 index-to-character table; static, so it is shared by every instance and rewritten
        /// by each instance's Init, always with the same contents.
        /// </summary>
        private static char[] map = new char[64];
        /// <summary>
        /// Base32 index-to-character table: entries 0-31 hold the standard alphabet and entries
        /// 32-63 the extended-hex alphabet, so B32Encode adds an offset of 32 to switch alphabets.
        /// </summary>
        private static char[] b32Map = new char[64];
        /// <summary>
        /// Digest names passed to HashEncode, and compared against the first '-'-separated part of
        /// hmacAlg in HmacEncode; ALG_SHA only matches when a size part such as "256" follows it.
        /// </summary>
        private const string ALG_MD5 = "MD5";
        private const string ALG_SHA1 = "SHA1";
        private const string ALG_SHA256 = "SHA-256";
        private const string ALG_SHA = "SHA";
        private const string ALG_RIPEMD160 = "RIPEMD160";

        /// <summary>
        /// Current operation (IDLE, DECODE or ENCODE); SetNCAction tests and sets it under the
        /// syncObj lock, so a second call during a running operation throws error 9, and its
        /// finally block always puts it back to IDLE.
        /// </summary>
        private int action = IDLE;
        /// <summary>
        /// Streams used by the running operation, chosen in SetNCAction from the caller streams,
        /// files or arrays, and cleared by CloseStreams when the operation ends.
        /// </summary>
        internal CoreStream iStream = null, oStream = null;
        /// <summary>
        /// progressStep is the percent increment between progress events (0 disables them),
        /// progressStepCount is the multiplier of the next threshold, and progressTotal is the
        /// input size from Available() at start (0 disables HandleProgress).
        /// </summary>
        private int progressStep = 1, progressStepCount = 1, progressTotal = 0;
        /// <summary>
        /// overwrite lets CreateDecodeFileOutputStream replace an existing file and is passed to
        /// NetcodeFileOutputStream when encoding to a file.
        /// </summary>
        private bool handleProgress = true, overwrite = false;

        /// <summary>
        /// One of the fmt constants; it is not validated when set, so a decode with an unknown
        /// value throws error 19 and an encode with one runs no routine.
        /// </summary>
        protected internal int format = fmtUUE;
        /// <summary>
        /// mode is written into the UU "begin" line when encoding and is overwritten with the
        /// header's mode when decoding. A fileName ending in Cnx.FILE_SEPARATOR is treated as a
        /// folder that the decoded UU name is appended to.
        /// </summary>
        private string fileName = "", mode = "755";
        /// <summary>
        /// In-memory source or result: encoding reads decodedData and, when no target stream or
        /// file is set, writes encodedData; decoding does the reverse.
        /// </summary>
        private byte[] encodedData = Cnx.BYTE0, decodedData = Cnx.BYTE0;
        private string encodedFile = "", decodedFile = "";
        /// <summary>
        /// Caller-supplied streams; when set they take precedence over the file names and byte
        /// arrays and are never closed by this class.
        /// </summary>
        private CoreStream inputStream = null, outputStream = null;
        /// <summary>
        /// Set only for streams this class opened itself, so CloseStreams leaves caller-supplied
        /// streams open.
        /// </summary>
        private bool closeIStream = false, closeOStream = false;
        /// <summary>
        /// True while the output goes to a file opened here; UU encoding uses it to fall back to
        /// encodedFile as the header name, and the finally block in SetNCAction clears it.
        /// </summary>
        private bool useOutputFile = false;
        /// <summary>
        /// Characters per Base64 output line; B64Encode adds 4 per group and breaks only when the
        /// count equals this value exactly, so 76 gives 19 groups per line while a value that is
        /// not a multiple of 4 never produces a line break.
        /// </summary>
        private int base64LineLength = 76;
        /// <summary>
        /// Stored and reported through its getter and setter; no routine in this class reads it.
        /// </summary>
        private bool intellicode = false;
        /// <summary>
        /// Passed to NetcodeFileOutputStream when encoding to a file; 0 by default.
        /// </summary>
        private long maxFileSize = 0;
        /// <summary>
        /// yEnc part length in bytes; YEncode splits the input into parts only when this is
        /// positive and smaller than the input size, and negative values are stored as 0.
        /// </summary>
        private long partSize = 0;
        /// <summary>
        /// Target yEnc line length; YEncodeChunk ends a line once it reaches this many bytes, and
        /// non-positive values are stored as 128.
        /// </summary>
        private int lineSize = 128;
        /// <summary>
        /// yEnc CRC mode: NONE skips message CRC handling, CLIENT checks the trailer's crc32 only
        /// when one is present, and ENFORCE (the default, and any other value) requires it to be
        /// present and to match.
        /// </summary>
        private int crcUse = CRCUSE_ENFORCE;
        /// <summary>
        /// Number of files reported by the NetcodeFile stream used in the last operation; reset to
        /// 0 before encoding to a file.
        /// </summary>
        private int fileCnt = 0;

        private const int CRCUSE_NONE = 0;
        private const int CRCUSE_CLIENT = 1;
        private const int CRCUSE_ENFORCE = 2;

        /// <summary>
        /// States of the YDecode line parser: expecting a "=ybegin " line, expecting a "=ypart "
        /// line, or reading data lines until "=yend ".
        /// </summary>
        private const int STATE_YBEGIN = 1;
        private const int STATE_YPART = 2;
        private const int STATE_DATA = 3;

        /// <summary>
        /// Bootstring parameters used by PunycodeEncode, PunycodeDecode and PunyAdapt;
        /// PUNY_DELIMITER 45 is '-', which separates the copied basic characters from the encoded
        /// deltas.
        /// </summary>
        private const int PUNY_BASE = 36;
        private const int PUNY_TMIN = 1;
        private const int PUNY_TMAX = 26;
        private const int PUNY_SKEW = 38;
        private const int PUNY_DAMP = 700;
        private const int PUNY_INITIAL_BIAS = 72;
        private const int PUNY_INITIAL_N = 128;
        private const int PUNY_DELIMITER = 45;

        /// <summary>
        /// current selects which preAllocBuf buffer outBuf is (0 or 1); inPoz and outPoz are read
        /// and write cursors shared between UuEncode, UuDecode, QpEncode and FlushOut.
        /// </summary>
        internal int current = 0, inPoz = -1, outPoz = -1;
        /// <summary>
        /// Two 100-byte line buffers that FlushOut alternates between, so the tail of an over-long
        /// quoted-printable line can be moved into the other buffer while the current one is
        /// written.
        /// </summary>
        internal byte[][] preAllocBuf = null;
        /// <summary>
        /// 63-byte window for UU data: a full 45-byte line is 1 length character, 60 data
        /// characters and CR LF, which is exactly 63 bytes, and UuEncode needs 45 bytes plus two
        /// zero pad bytes.
        /// </summary>
        internal byte[] inBuf = null;
        internal byte[] outBuf = null;

        /// <summary>
        /// Format switches read at operation time: modified UTF-7 ('&amp;' shift and ',' for '/'),
        /// the extended-hex Base32 alphabet, strict Base64 character checking, and hex output of
        /// digests.
        /// </summary>
        private bool useUTF7Modified = false;
        private bool useExtendedHexBase32 = false;
        private bool requireBase64Chars = true;
        private bool encodeHash = true;
        /// <summary>
        /// Extra characters UrlEncode leaves unescaped on top of isURLAcceptable; Init sets it to
        /// "*".
        /// </summary>
        private string urlUnreservedChars = "";

        /// <summary>
        /// Receiver for progress events; stays null when the constructor's sink does not implement
        /// INetcodeEvents, and FireProgress then does nothing.
        /// </summary>
        private INetcodeEvents sink = null;

        /// <summary>
        /// Characters from ' ' (0x20) to DEL (0x7F) that are written unescaped by URL encoding.
        /// </summary>
        internal bool[] isURLAcceptable = new bool[]
        {
            // ' ' through '/'
            false, false, false, false, false, false, false, false, false, false, false, false, false, true, true, false,
            // '0' through '?'
            true, true, true, true, true, true, true, true, true, true, false, false, false, false, false, false,
            // '@' through 'O'
            false, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true,
            // 'P' through '_'
            true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, true,
            // '`' through 'o'
            false, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true,
            // 'p' through DEL
            true, true, true, true, true, true, true, true, true, true, true, false, false, false, true, false
        };

        /// <summary>
        /// Creates the codec component.
        /// </summary>
        /// <param name="sink">The implementation object.</param>
        /// <param name="syncObj">Object for synchronization of methods.</param>
        public CNetCode(Object sink, Object syncObj) : base(syncObj)
        {
            // A sink of any other type is ignored rather than rejected, so the component still
            // works but raises no progress events.
            if (sink is INetcodeEvents) {
              this.sink = (INetcodeEvents)sink;
            }

            Init();   
        }

        /// <summary>
        /// Restores every setting and buffer to its default and refills the static lookup tables;
        /// isURLAcceptable is not reset here, so changes made through SetURLAcceptable persist
        /// across Init and Do_Reset.
        /// </summary>
        public void Init()
        {
            hmacKey = Cnx.BYTE0;
            hmacAlg = ALG_SHA1;
            action = IDLE;
            iStream = oStream = null;
            progressStep = 1;
            progressStepCount = 1;
            progressTotal = 0;
            handleProgress = true;
            overwrite = false;

            format = fmtUUE;
            fileName = "";
            mode = "755";
            encodedData = Cnx.BYTE0;
            decodedData = Cnx.BYTE0;
            encodedFile = "";
            decodedFile = "";
            inputStream = null ;
            outputStream = null;
            closeIStream = closeOStream = false;
            useOutputFile = false;
            base64LineLength = 76;
            intellicode = false;
            maxFileSize = 0;
            
            current = 0; inPoz = -1;outPoz = -1;
            preAllocBuf = null;
            inBuf = null;
            outBuf = null;
            partSize = 0;
            lineSize = 128;
            crcUse = CRCUSE_ENFORCE;
            fileCnt = 0;
            useUTF7Modified = false;
            useExtendedHexBase32 = false;
            requireBase64Chars = true;

            urlUnreservedChars = "";

            // The two quoted-printable line buffers; 100 bytes leaves room for the longest line
            // QpEncode builds before FlushOut runs (it flushes once more than 76 bytes are queued)
            // plus the soft-break '=' and CR LF.
            preAllocBuf = new byte[2][];
            preAllocBuf[0] = new byte[100];
            preAllocBuf[1] = new byte[100];
            // The UU window must be 63 bytes, because UuDecode refills it with exactly 63 - inPoz
            // bytes and SkipUUHeaders reads 63 - remaining.
            inBuf = new byte[63];
            // outBuf always points at one of the two preallocated buffers, the one selected by
            // current.
            outBuf = preAllocBuf[current];

            // Refills the static Base64 and Base32 tables; every instance writes identical values,
            // so repeated calls leave them unchanged.
            InitMapPam();
            // By default '*' is also left unescaped in addition to the characters marked true in
            // isURLAcceptable.
            SetURLUnreservedChars("*");
        }

        public virtual void Do_Reset()
        {
            Init();
        }

        /// <summary>
        /// Handles named configuration settings: a query returns the current value as text, a set
        /// stores the value and returns an empty string, and unknown names go to the base class.
        /// </summary>
        protected internal override string Do_Config(ConfigSetting config)
        {
            if (config.Matches("MaxFileSize")) {
                if (config.IsQuery()) {
                    return GetMaxFileSize().ToString() + "";
                }
                SetMaxFileSize(config.GetValueAsLong());
            }
            else if (config.Matches("HMACKey"))
            {
                if (config.IsQuery())
                {
                    // The key is returned through GetPlatformString, so a key set as "0x" hex text
                    // comes back as its decoded bytes, not as the hex text.
                    return GetHMACKey();
                }
                SetHMACKey(config.GetValue());
            }
            else if (config.Matches("HMACAlgorithm"))
            {
                if (config.IsQuery())
                {
                    return GetHMACAlgorithm();
                }
                SetHMACAlgorithm(config.GetValue());
            }
            else if (config.Matches("Base64LineLength"))
            {
                if (config.IsQuery())
                {
                    return GetBase64LineLength().ToString() + "";
                }
                SetBase64LineLength(config.GetValueAsInteger());
            }
            else if (config.Matches("Base64LineBreak"))
            {
                if (config.IsQuery())
                {
                    // The "Base64LineBreak" setting maps to base64AppendCRLF, which controls
                    // whether B64Encode inserts CR LF every base64LineLength characters.
                    return GetBase64AppendCRLF().ToString() + "";
                }
                SetBase64AppendCRLF(config.GetValueAsBoolean());
            }
            else if (config.Matches("UseModifiedUTF7"))
            {
                if (config.IsQuery())
                {
                    return GetUseUTF7Modified().ToString() + "";
                }
                SetUseUTF7Modified(config.GetValueAsBoolean());
            }
            else if (config.Matches("UseExtendedHexBase32"))
            {
                if (config.IsQuery())
                {
                    return GetUseExtendedHexBase32().ToString() + "";
                }
                SetUseExtendedHexBase32(config.GetValueAsBoolean());
            }
            else if (config.Matches("RequireBase64Chars"))
            {
                if (config.IsQuery())
                {
                    return GetRequireBase64Chars().ToString() + "";
                }
                SetRequireBase64Chars(config.GetValueAsBoolean());
            }
            else if (config.Matches("HandleProgress"))
            {
                if (config.IsQuery())
                {
                    return handleProgress.ToString() + "";
                }
                // Writes the field directly, with the same effect as SetHandleProgress.
                handleProgress = config.GetValueAsBoolean();
            }
            else if (config.Matches("URLUnreservedChars"))
            {
                if (config.IsQuery())
                {
                    return GetURLUnreservedChars();
                }
                SetURLUnreservedChars(config.GetValue());
            }
            else if (config.Matches("EncodeHash"))
            {
                if (config.IsQuery())
                {
                    return encodeHash.ToString() + "";
                }
                encodeHash = config.GetValueAsBoolean();
            }
            else
                return base.Do_Config(config);

            return "";
        }

        /// <summary>
        /// Resets input and output data.
        /// </summary>
        public void Do_ResetData()
        {
            // Clears only the sources and targets; format, flags and other settings stay as they
            // are.
            inputStream = null;
            outputStream = null;
            encodedData = decodedData = Cnx.BYTE0;
            encodedFile = decodedFile = "";
        }

        /// <summary>
        /// Decodes the current data.
        /// </summary>
        public void Do_Decode() {
            // Runs the whole decode before returning; it throws error 9 if another operation is
            // running.
            SetAction(DECODE);
        }

        /// <summary>
        /// Encodes the current data.
        /// </summary>
        public void Do_Encode() {
            SetAction(ENCODE);
        }

        /// <summary>
        /// How many percent should be increased in the progress.
        /// </summary>
        public int GetProgressStep() {
            return progressStep;
        }

        /// <summary>
        /// How many percent should be increased in the progress.
        /// </summary>
        public void SetProgressStep(int progressStep) {
            // Negative values become 0, which turns off both the initial 0% event and
            // HandleProgress.
            this.progressStep = progressStep > -1 ? progressStep : 0;
        }

        /// <summary>
        /// Allow progress events
        /// </summary>
        public bool GetHandleProgress() {
            return handleProgress;
        }

        /// <summary>
        /// Allow Progress events
        /// </summary>
        public void SetHandleProgress(bool handleProgress) {
            this.handleProgress = handleProgress;
        }

        /// <summary>
        /// The name of the original plain file.
        /// </summary>
        public string GetFileName() {
            return fileName;
        }

        /// <summary>
        /// The name of the original plain file.
        /// </summary>
        public void SetFileName(string fileName) {
            // Null is stored as an empty string so the EndsWith and Length checks in SetNCAction
            // never see null.
            this.fileName = fileName == null ? "" : fileName;
        }

        /// <summary>
        /// The decoded data in a byte array.
        /// </summary>
        public void SetDecodedData(byte[] decodedData) {
            decodedData = Converter.GetNormalizedRef(decodedData);
            SetDecodedData(decodedData, 0, decodedData.Length);
        }

        /// <summary>
        /// The decoded data in a byte array.
        /// </summary>
        public void SetDecodedData(byte[] decodedData, int offset, int length) {
            this.decodedData = Converter.GetNormalizedCopy(decodedData, offset, length);
        }

        /// <summary>
        /// The decoded data in a byte array.
        /// </summary>
        public byte[] GetDecodedData() {
            return decodedData;
        }

        /// <summary>
        /// An encoded buffer which contains data to decode or encoded data.
        /// </summary>
        public void SetEncodedData(byte[] encodedData) {
            encodedData = Converter.GetNormalizedRef(encodedData);
            SetEncodedData(encodedData, 0, encodedData.Length);
        }

        /// <summary>
        /// An encoded buffer which contains data to decode or encoded data.
        /// </summary>
        public void SetEncodedData(byte[] encodedData, int offset, int length) {
            this.encodedData = Converter.GetNormalizedCopy(encodedData, offset, length);
        }

        /// <summary>
        /// An encoded buffer which contains data to decode or encoded data.
        /// </summary>
        public byte[] GetEncodedData() {
            return encodedData;
        }

        /// <summary>
        /// The name of the decoded file.
        /// </summary>
        public void SetDecodedFile(string decodedFile) {
            this.decodedFile = decodedFile;
        }

        /// <summary>
        /// The name of the decoded file.
        /// </summary>
        public string GetDecodedFile() {
            return decodedFile;
        }

        /// <summary>
        /// The name of the encoded file.
        /// </summary>
        public void SetEncodedFile(string encodedFile) {
            this.encodedFile = encodedFile;
        }

        /// <summary>
        /// The name of the encoded file.
        /// </summary>
        public string GetEncodedFile() {
            return encodedFile;
        }

        /// <summary>
        /// A Stream from which to read data to decode or encode.
        /// </summary>
        public void Do_SetInputStream(CoreStream inputStream) {
            this.inputStream = inputStream;
        }

        /// <summary>
        /// A Stream to which to write decoded or encoded data.
        /// </summary>
        public void Do_SetOutputStream(CoreStream outputStream) {
            this.outputStream = outputStream;
        }

        /// <summary>
        /// A flag indicating whether a file can be overwritten.
        /// </summary>
        public bool GetOverwrite() {
            return overwrite;
        }

        /// <summary>
        /// A flag indicating whether a file can be overwritten.
        /// </summary>
        public void SetOverwrite(bool overwrite) {
            this.overwrite = overwrite;
        }

        /// <summary>
        /// A flag indicating whether completion events are generated when the end of a UUE/XXE block is reached.
        /// </summary>
        public bool GetIntelliCode() {
            return intellicode;
        }

        /// <summary>
        /// A flag indicating whether completion events are generated when the end of a UUE/XXE block is reached.
        /// </summary>
        public void SetIntelliCode(bool intellicode) {
            this.intellicode = intellicode;
        }

        /// <summary>
        /// The format used to encode or decode data.
        /// </summary>
        public int GetFormat() {
            return format;
        }

        /// <summary>
        /// The format used to encode or decode data.
        /// </summary>
        public void SetFormat(int format) {
            // No range check: the value decides which routine SetNCAction dispatches to.
            this.format = format;
        }

        /// <summary>
        /// Length of a line with encoded data.
        /// </summary>
        public int GetBase64LineLength() {
            return base64LineLength;
        }

        /// <summary>
        /// Length of a line with encoded data.
        /// </summary>
        public void SetBase64LineLength(int length) {
            // Any value is accepted; B64Encode breaks lines only when the group count hits it
            // exactly, so 0 or a value not divisible by 4 produces no line breaks.
            base64LineLength = length;
        }

        /// <summary>
        /// Maximum allowed decoded file size.
        /// </summary>
        public long GetMaxFileSize() {
            return maxFileSize;
        }

        /// <summary>
        /// Maximum allowed decoded file size.
        /// </summary>
        public void SetMaxFileSize(long maxFileSize) {
            this.maxFileSize = maxFileSize;
        }

        /// <summary>
        /// Secret hmac key.
        /// </summary>
        public string GetHMACKey()
        {
            return Converter.GetPlatformString(hmacKey);
        }

        /// <summary>
        /// Secret hmac key.
        /// </summary>
        public void SetHMACKey(string hmacKeyString)
        {
            // Null or empty text gives an empty key.
            if (hmacKeyString == null || hmacKeyString.Length == 0)
                hmacKey = Cnx.BYTE0;
            else
            {
                hmacKey = Converter.GetPlatformBytes(hmacKeyString);
                // Bytes 0x30 and 0x78 or 0x58 are "0x" or "0X"; more than two bytes are required,
                // so "0x" alone stays a literal key. For example "0x4142" becomes the two bytes
                // 0x41 0x42, and an odd number of digits after the prefix makes HexDecode throw.
                if (hmacKey.Length > 2 && hmacKey[0] == 0x30 && (hmacKey[1] == 0x78 || hmacKey[1] == 0x58))   // is 0x prefix present?
                    hmacKey = HexDecode(hmacKey, 2, hmacKey.Length - 2);
            }
        }

        /// <summary>
        /// Hmac algorithm.
        /// </summary>
        public string GetHMACAlgorithm() {
            return hmacAlg;
        }

        /// <summary>
        /// Hmac algorithm.
        /// </summary>
        public void SetHMACAlgorithm(string hmacAlg) {
            // Not validated here; HmacEncode rejects unknown algorithms when encoding runs.
            this.hmacAlg = hmacAlg;
        }

        /// <summary>
        /// Mode (permissions in Unix-style octal format) to encode to UUE header.
        /// </summary>
        public string GetMode() {
            return mode;
        }

        /// <summary>
        /// Mode (permissions in Unix-style octal format) to encode to UUE header.
        /// </summary>
        public void SetMode(string mode) {
            // Null becomes an empty string, which would leave the UU header as "begin " followed
            // by a second space and the name.
            this.mode = mode == null ? "" : mode;
        }

        /// <summary>
        /// CRC usage in Y-Encoding.
        /// </summary>
        public int GetCrcUse() {
            return crcUse;
        }

        /// <summary>
        /// CRC usage in Y-Encoding.
        /// </summary>
        public void SetCrcUse(int crcUse) {
            this.crcUse = crcUse;
        }

        /// <summary>
        /// Length of a single-file part in Y-Encoding.
        /// </summary>
        public long GetPartSize() {
            return partSize;
        }

        /// <summary>
        /// Length of a single-file part in Y-Encoding.
        /// </summary>
        public void SetPartSize(long partSize) {
            // Negative sizes become 0, which means a single-part yEnc output.
            this.partSize = partSize < 0 ? 0 : partSize;
        }

        /// <summary>
        /// Maximum line length to use in Y-Encoding.
        /// </summary>
        public int GetLineSize() {
            return lineSize;
        }

        /// <summary>
        /// Maximum line length to use in Y-Encoding.
        /// </summary>
        public void SetLineSize(int lineSize) {
            // A line size of zero or below falls back to 128.
            this.lineSize = lineSize <= 0 ? 128 : lineSize;
        }

        /// <summary>
        /// Use modified UTF-7 encoding.
        /// </summary>
        public bool GetUseUTF7Modified() {
            return useUTF7Modified;
        }

        /// <summary>
        /// Use modified UTF-7 encoding.
        /// </summary>
        public void SetUseUTF7Modified(bool useModified) {
            this.useUTF7Modified = useModified;
        }

        /// <summary>
        /// Use extended HEX and Base32.
        /// </summary>
        public bool GetUseExtendedHexBase32() {
            return useExtendedHexBase32;
        }

        /// <summary>
        /// Use extended HEX and Base32.
        /// </summary>
        public void SetUseExtendedHexBase32(bool useExtendedHex) {
            this.useExtendedHexBase32 = useExtendedHex;
        }

        /// <summary>
        /// Whether to require characters in Base64 data.
        /// </summary>
        public bool GetRequireBase64Chars() {
            return requireBase64Chars;
        }

        /// <summary>
        /// Whether to require characters in Base64 data.
        /// </summary>
        public void SetRequireBase64Chars(bool requireBase64Chars) {
            this.requireBase64Chars = requireBase64Chars;
        }

        /// <summary>
        /// Enables or disables base16 (hex)/base32/base64 encoding of hash/cryptography values.
        /// </summary>
        public bool GetEncodeHash()
        {
            return encodeHash;
        }

        /// <summary>
        /// Enables or disables base16 (hex)/base32/base64 encoding of hash/cryptography values.
        /// </summary>
        public void SetEncodeHash(bool val)
        {
            encodeHash = val;
        }

        // **************************************************************************************************
        // UUE
        // **************************************************************************************************

        private string GetUUNextChunk(int poz, int remaining) {
            // Slides the last remaining bytes starting at poz to the front of inBuf and fills the
            // rest of the 63-byte window from iStream. An end-of-stream result of -1 counts as 0
            // bytes, so at the end the returned string holds only the carried bytes and callers
            // detect the end by comparing its length.
            JavaSystem.Arraycopy(inBuf, poz, inBuf, 0, remaining);
            int len = iStream.Read(inBuf, remaining, 63 - remaining);
            if (len == -1)
                len = 0;
            // Each byte becomes one char, so string indexes line up with inBuf positions.
            return Converter.Get8BitString(inBuf, 0, len + remaining);
        }

        /// <summary>
        /// Skips all extra info before the UUE part and returns the file name that was specified after the mode information.
        /// </summary>
        internal string SkipUUHeaders()
        {
            // Reads the UU header through the 63-byte inBuf window with a three-step state
            // machine: find "begin ", take the mode up to the next space, then take the name up to
            // the line end. It leaves the first data line at the start of inBuf for UuDecode,
            // stores mode, and returns the name, or fileName plus the name when fileName ends with
            // a separator.
            ByteBuffer fileNameBuf = null;
            int index, remaining;
            int step = findingBegin;
            string line = GetUUNextChunk(0, 0);
            while (true)
            {
                switch (step)
                {
                    case findingBegin:
                        // "begin " is six characters, so index + 6 is the first character of the
                        // mode.
                        if ((index = line.IndexOf("begin ", StringComparison.Ordinal)) != -1)
                        {
                            step = findingMode;
                            remaining = line.Length - (index + 6);
                            line = GetUUNextChunk(index + 6, remaining);
                        }
                        else
                        {
                            // No "begin " in this window; the last five characters are carried
                            // into the next read so a "begin " split across two windows is still
                            // found. If the refill returns only those five characters, the input
                            // ended and a protocol error is thrown.
                            line = GetUUNextChunk(line.Length - 5, 5);
                            if (line.Length == 5)
                            {
                                throw new CoreException(MYERR_NETCODE_PROTOCOL_ERROR, "Protocol error.");
                            }
                        }
                        break;
                    case findingMode:
                        // The mode runs up to the first space, e.g. "644 data.bin" gives mode
                        // "644", and the name search then starts at "data.bin".
                        if ((index = line.IndexOf(" ", StringComparison.Ordinal)) != -1)
                        {
                            mode = Converter.GetSubstring(line, 0, index);
                            step = findingFileName;
                            remaining = line.Length - (index + 1);
                            fileNameBuf = new ByteBuffer();
                            line = GetUUNextChunk(index + 1, remaining);
                        }
                        else
                        {
                            // No space in the window: the parser returns to looking for "begin "
                            // in the same window.
                            step = findingBegin;
                        }
                        break;
                    case findingFileName:
                        // The name ends at the first LF in the window.
                        if ((index = line.IndexOf("\n", StringComparison.Ordinal)) != -1)
                        {
                            remaining = line.Length - (index + 1);
                            // Moves the bytes after the header line to the start of inBuf so
                            // UuDecode begins at the first data line; the returned string is not
                            // needed because line still holds the header text.
                            GetUUNextChunk(index + 1, remaining);
                            // When the CRLFS sequence starts one character before the LF, the
                            // index is moved back so that character is not kept in the name.
                            if (line.IndexOf(CRLFS, StringComparison.Ordinal) + 1 == index)
                            {
                                index--;
                            }
                            // fileNameBuf holds any part of the name that was read in earlier
                            // windows.
                            line = fileNameBuf + Converter.GetSubstring(line, 0, index);
                            // A fileName ending in Cnx.FILE_SEPARATOR is a target folder: with
                            // "out/" and a header name "a.txt" the result is "out/a.txt";
                            // otherwise the header name replaces fileName.
                            if (fileName.EndsWith(Cnx.FILE_SEPARATOR, StringComparison.Ordinal))
                            {
                                fileName += line;
                            }
                            else
                            {
                                fileName = line;
                            }
                            return fileName;
                        }
                        else
                        {
                            // No line end yet: all but the last character are saved to fileNameBuf
                            // and the last is carried, so a refill that returns only that one
                            // character means the input ended inside the header.
                            int length = line.Length;
                            fileNameBuf.Append(Converter.GetSubstring(line, 0, length - 1));
                            line = GetUUNextChunk(length - 1, 1);
                            if (line.Length == 1)
                            {
                                throw new CoreException(MYERR_NETCODE_PROTOCOL_ERROR, "Protocol error.");
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the decode target file. An existing file is refused unless overwrite is set, and a
        /// new file's parent directories are created first. An IOException while opening becomes
        /// error 4 when the file exists and error 3 when it does not.
        /// </summary>
        private void CreateDecodeFileOutputStream(String filename)
        {
            JavaFile outfile = new JavaFile(filename);
            if (!overwrite && outfile.Exists())
            {
                throw new CoreException(MYERR_FILE_EXISTS, "File \"" + filename + "\" exists and Overwrite is set to false.");
            }
            else if (!outfile.Exists()) {
                string parentDir = Path.GetDirectoryName(Path.GetFullPath(filename));
                if (!string.IsNullOrEmpty(parentDir)) Directory.CreateDirectory(parentDir);
            }
            try {
                oStream = new BufferedOutputStream(new FileOutputStream(filename));
            }
            catch (IOException) {
                if (outfile.Exists()) {
                    throw new CoreException(MYERR_FILE_CANT_OPEN, "Cannot open file \"" + filename + "\".");
                }
                else {
                    throw new CoreException(MYERR_FILE_CANT_CREATE, "Cannot create file \"" + filename + "\".");
                }
            }
        }

        /// <summary>
        /// Reports whether path resolves strictly below folder, with an empty folder meaning the
        /// current directory. Any exception while resolving the paths gives false, so SetNCAction
        /// then refuses the file.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            try {
                string root = Path.GetFullPath(folder.Length > 0 ? folder : ".");
                // The trailing separator keeps a sibling such as "/data/outside" from matching the
                // root "/data/out".
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)) {
                    root += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(path);
                // The comparison ignores case, and the length test rejects the folder itself; e.g.
                // folder "" in "/home/u" with path "../x" resolves to "/home/x", which does not
                // start with "/home/u/", so the result is false.
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) && full.Length > root.Length;
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Encoding to a file goes through NetcodeFileOutputStream, which gets maxFileSize and
        /// overwrite; SetNCAction later reads its file count into fileCnt.
        /// </summary>
        private void CreateEncodeFileOutputStream(String filename)
        {
            oStream = new NetcodeFileOutputStream(filename, maxFileSize, overwrite);
        }

        /// <summary>
        /// Closes only streams flagged as opened here and ignores IOExceptions from Close. Both
        /// references are cleared either way, so the next operation starts without streams.
        /// </summary>
        private void CloseStreams()
        {
            try {
                if (closeIStream && iStream != null) {
                    iStream.Close();
                }
            }
            catch (IOException) { }
            try {
                if (closeOStream && oStream != null) {
                    oStream.Close();
                }
            }
            catch (IOException) { }
            iStream = null;
            oStream = null;
        }

        /// <summary>
        /// Number of files produced or consumed by the last operation.
        /// </summary>
        public int GetFileCnt() {
            return fileCnt;
        }

        /// <summary>
        /// Whether no operation is in progress.
        /// </summary>
        public bool GetIdle() {
            return action == IDLE;
        }

        /// <summary>
        /// The current action.
        /// </summary>
        public int GetAction() {
            return action;
        }

        /// <summary>
        /// Starts the given action.
        /// </summary>
        public void SetAction(int action) {
            SetNCAction(action);
        }

        /// <summary>
        /// Runs one complete operation. Only the test and set of action happen under the lock, so
        /// the busy check is atomic while the work itself runs outside the lock. The finally block
        /// closes opened streams and returns to IDLE even when the routine throws.
        /// </summary>
        private void SetNCAction(int action)
        {
            lock (syncObj)
            {
                if (this.action != IDLE)
                {
                    throw new CoreException(MYERR_NETCODE_BUSY, "Control is busy.");
                }
                this.action = action;
            }
            // The 0% event is raised before any stream is chosen, so it fires even when opening
            // the input later fails.
            if (progressStep != 0) FireProgress(0);
            // Restarting the multiplier at 1 makes the first threshold progressStep percent, e.g.
            // 10% with a step of 10.
            progressStepCount = 1;
            try
            {
                iStream = inputStream;
                oStream = outputStream;
                // Both flags start false so caller-supplied streams are never closed; they are set
                // true only where this method creates a stream.
                closeIStream = closeOStream = false;
                switch (action)
                {
                    case DECODE:
                        // Decode source precedence: caller stream, then encodedFile, then
                        // encodedData.
                        if (iStream == null)
                        {
                            if (encodedFile.Length > 0) {
                                iStream = new NetcodeFileInputStream(encodedFile);
                            }
                            else {
                                iStream = new ByteArrayInputStream(encodedData);
                            }
                            closeIStream = true;
                        }
                        // Captures the target folder before SkipUUHeaders replaces fileName, so
                        // the containment check below compares against the folder the caller gave.
                        string uuFolder = fileName.EndsWith(Cnx.FILE_SEPARATOR, StringComparison.Ordinal) ? fileName : "";
                        if (format == fmtUUE)
                        {
                            // UU headers are consumed before the output is opened, because the
                            // output file name may come from the header.
                            fileName = SkipUUHeaders();
                        }
                        if (oStream == null)
                        {
                            // Decode target precedence: caller stream, then decodedFile, then the
                            // UU header name, then an in-memory buffer copied into decodedData
                            // afterwards.
                            if (decodedFile.Length > 0) {
                                CreateDecodeFileOutputStream(decodedFile);
                                useOutputFile = true;
                            }
                            else if (format == fmtUUE && fileName.Length > 0) {
                                // A name taken from the UU header must resolve inside the caller's
                                // folder, or inside the current directory when fileName had no
                                // trailing separator; e.g. a header name "../../x" is refused with
                                // error 3.
                                if (!IsInsideFolder(uuFolder, fileName)) {
                                    throw new CoreException(MYERR_FILE_CANT_CREATE, "Cannot create file \"" + fileName + "\".");
                                }
                                CreateDecodeFileOutputStream(fileName);
                                useOutputFile = true;
                            }
                            else {
                                oStream = new ByteArrayOutputStream();
                            }
                            closeOStream = true;
                        }
                        // Available() at start gives the total for progress. If it throws, error
                        // 20 is reported through FireError instead of being thrown, and a total of
                        // 0 turns progress off for this operation.
                        if (progressStep != 0)
                        {
                            try {
                                progressTotal = iStream.Available();
                            }
                            catch (Exception) {
                                FireError(MYERR_AVAILABLE_NOT_SUPPORTED, "The specified stream does not support Available().");
                                progressTotal = 0;
                            }
                        }
                        switch (format)
                        {
                            case fmtUUE:
                                UuDecode();
                                break;
                            case fmtB64:
                                B64Decode();
                                break;
                            case fmtQP:
                                QpDecode();
                                break;
                            case fmtURL:
                                UrlDecode();
                                break;
                            case fmtJIS:
                                JisDecode();
                                break;
                            case fmtY:
                                YDecode();
                                break;
                            case fmtHEX:
                                HexDecode();
                                break;
                            case fmtHTML:
                                HtmlDecode();
                                break;
                            case fmtUTF8:
                                UTF8Decode();
                                break;
                            case fmtUTF7:
                                Utf7Decode(null);
                                break;
                            case fmtB32:
                                B32Decode();
                                break;
                            case fmtB64URL:
                                B64URLDecode();
                                break;
                            case fmtPUNY:
                                PunycodeDecode();
                                break;
                            default:
                                // MD5, SHA1, SHA256 and HMAC have no decode case and end here, as
                                // does any format value outside the constants.
                                throw new CoreException(MYERR_NETCODE_FORMAT_NOT_SUPPORTED, "The current format does not support decoding.");
                        }
                        // A file input stream reports how many files it read, and that count is
                        // copied to fileCnt.
                        if (iStream is NetcodeFileInputStream) {
                            fileCnt = ((NetcodeFileInputStream)iStream).GetFileCnt();
                        }
                        // In-memory output becomes the new decodedData; this is skipped for caller
                        // streams and files.
                        if (oStream is ByteArrayOutputStream) {
                            decodedData = ((ByteArrayOutputStream)oStream).ToByteArray();
                        }
                        break;
                    case ENCODE:
                        if (iStream == null)
                        {
                            // decodedFile is used only when it names an existing file; a name that
                            // does not exist falls back to decodedData without an error.
                            if (decodedFile.Length > 0 && new JavaFile(decodedFile).Exists()) {
                                try {
                                    iStream = new BufferedInputStream(new FileInputStream(decodedFile));
                                }
                                catch (FileNotFoundException) {
                                    throw new CoreException(MYERR_FILE_CANT_OPEN, "Cannot open file \"" + decodedFile + "\".");
                                }
                            }
                            else {
                                iStream = new ByteArrayInputStream(decodedData);
                            }
                            closeIStream = true;
                        }
                        if (oStream == null)
                        {
                            if (encodedFile.Length > 0) {
                                // fileCnt is reset before creating the file stream, whose own
                                // count replaces it after encoding.
                                fileCnt = 0;
                                CreateEncodeFileOutputStream(encodedFile);
                                useOutputFile = true;
                            }
                            else {
                                oStream = new ByteArrayOutputStream();
                            }
                            closeOStream = true;
                        }
                        if (progressStep != 0)
                        {
                            try {
                                progressTotal = iStream.Available();
                            }
                            catch (Exception) {
                                FireError(MYERR_AVAILABLE_NOT_SUPPORTED, "The specified stream does not support Available().");
                                progressTotal = 0;
                            }
                        }
                        // A format value without a case here runs no routine, so the operation
                        // finishes with whatever the target already holds.
                        switch (format)
                        {
                            case fmtUUE:
                                // The UU header needs a name: when writing to a file opened here
                                // it defaults to encodedFile, and when writing to a caller stream
                                // or to memory an empty fileName throws error 7.
                                if (useOutputFile && fileName.Length == 0) {
                                    fileName = encodedFile;
                                }
                                else if (!useOutputFile && fileName.Length == 0) {
                                    throw new CoreException(MYERR_NO_FILENAME, "No FileName is provided.");
                                }
                                UuEncode();
                                break;
                            case fmtB64:
                                B64Encode();
                                break;
                            case fmtQP:
                                QpEncode();
                                break;
                            case fmtURL:
                                UrlEncode();
                                break;
                            case fmtJIS:
                                JisEncode();
                                break;
                            case fmtMD5:
                                HashEncode(ALG_MD5);
                                break;
                            case fmtSHA1:
                                HashEncode(ALG_SHA1);
                                break;
                            case fmtSHA256:
                                HashEncode(ALG_SHA256);
                                break;
                            case fmtY:
                                YEncode();
                                break;
                            case fmtHEX:
                                HexEncode();
                                break;
                            case fmtHTML:
                                HtmlEncode();
                                break;
                            case fmtHMAC:
                                HmacEncode();
                                break;
                            case fmtUTF8:
                                UTF8Encode();
                                break;
                            case fmtUTF7:
                                Utf7Encode(null);
                                break;
                            case fmtB32:
                                B32Encode();
                                break;
                            case fmtB64URL:
                                B64URLEncode();
                                break;
                            case fmtPUNY:
                                PunycodeEncode();
                                break;
                        }
                        // A file output stream reports how many files it wrote, and that count is
                        // copied to fileCnt.
                        if (oStream is NetcodeFileOutputStream) {
                            fileCnt = ((NetcodeFileOutputStream)oStream).GetFileCnt();
                        }
                        if (oStream is ByteArrayOutputStream) {
                            encodedData = ((ByteArrayOutputStream)oStream).ToByteArray();
                        }
                        break;
                }
            }
            catch (IOException e)
            {
                // Only IOExceptions are wrapped here; CoreExceptions and other exceptions from the
                // routines propagate as they are.
                throw new CoreException(e);
            }
            finally
            {
                // Runs on success and on failure, so the object is ready for another operation
                // even after an error.
                CloseStreams();
                this.action = IDLE;
                useOutputFile = false;
            }
        }

        /// <summary>
        /// Converts bytes consumed so far into progress events, firing one event for every
        /// progressStep multiple crossed since the last call. It does nothing when progress is
        /// disabled, the step is 0, or the start-up total is 0.
        /// </summary>
        private void HandleProgress()
        {
            if (handleProgress && progressStep != 0 && progressTotal != 0)
            {
                try {
                    // The difference is widened to long before multiplying by 100, so a total of
                    // 50,000,000 with nothing left gives 5,000,000,000 / 50,000,000 = 100 without
                    // int overflow.
                    int percentDone = (int)((long)(progressTotal - iStream.Available()) * 100 / progressTotal);
                    // Catches up on skipped thresholds: with a step of 10 and 35% done on the
                    // first call, events for 10, 20 and 30 fire and the next threshold becomes 40.
                    while (percentDone >= progressStep * progressStepCount)
                    {
                        FireProgress(progressStep * progressStepCount);
                        progressStepCount++;
                    }
                }
                catch (IOException) {
                    throw new CoreException(MYERR_FILE_CANT_READ, "Cannot read from input stream.");
                }
            }
        }

        /// <summary>
        /// Fills the Base64 and Base32 encoding and decoding tables.
        /// </summary>
        internal void InitMapPam()
        {
            // Builds the forward and reverse tables for Base64 and Base32. The reverse tables use
            // -1 for bytes outside the alphabet and 99 for '=' padding, which the decoders treat
            // as "no data".
            const string b64Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
            const string b32Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
            const string b32HexChars = "0123456789ABCDEFGHIJKLMNOPQRSTUV";

            for (int i = 0; i < 64; i++)
            {
                map[i] = b64Chars[i];
            }
            // Clears the Base64 reverse table for byte values 0 through 'z' before the alphabet
            // entries are written.
            for (int i = 0; i <= 'z'; i++)
            {
                pam[i] = -1;
            }
            for (int i = 0; i < 64; i++)
            {
                pam[b64Chars[i]] = (sbyte)i;
            }
            // 99 is the padding marker that B64Decode counts to decide whether a group yields 1, 2
            // or 3 bytes.
            pam['='] = 99;

            // b32Map holds the standard alphabet at 0-31 and the extended-hex alphabet at 32-63.
            for (int i = 0; i < 32; i++)
            {
                b32Map[i] = b32Chars[i];
                b32Map[32 + i] = b32HexChars[i];
            }
            // b32Pam is split in two halves: indexes below 128 decode the standard alphabet, and
            // 128 plus a character code decodes the extended-hex alphabet, selected by B32Decode's
            // offset.
            for (int i = 0; i < b32Pam.Length; i++)
            {
                b32Pam[i] = -1;
            }
            for (int i = 0; i < 32; i++)
            {
                b32Pam[b32Chars[i]] = (sbyte)i;
                b32Pam[128 + b32HexChars[i]] = (sbyte)i;
            }
            b32Pam['='] = 99;
            b32Pam[128 + '='] = 99;
        }

        /// <summary>
        /// Writes the UU header, then one line per read of up to 45 input bytes, then the
        /// terminator. Each line is a length character (count + 32) followed by four characters per
        /// three bytes, with a 6-bit value of 0 written as '`' (96) instead of a space.
        /// </summary>
        internal void UuEncode()
        {
            // Header example: mode "755" and name "report.txt" give "begin 755 report.txt"
            // followed by CRLFS.
            oStream.Write(Converter.GetPlatformBytes("begin " + mode + " " + fileName + CRLFS));
            int num;
            while ((num = iStream.Read(inBuf, 0, 45)) != -1)
            {
                HandleProgress();
                // Two zero bytes after the data let a final group of one or two bytes be read as a
                // full triple; inBuf's 63 bytes leave room for 45 + 2.
                inBuf[num] = inBuf[num + 1] = (byte)0;

                // Line length character: 45 bytes give 45 + 32 = 77 ('M'), 1 byte gives 33 ('!').
                outBuf[0] = (byte)(num + 32);
                inPoz = 0;
                outPoz = 1;
                // Each step turns bytes inBuf[inPoz..inPoz+2] into four 6-bit values; a full
                // 45-byte line yields 15 groups, 60 characters, and with CR LF 63 bytes in outBuf.
                for (; inPoz < num; inPoz += 3)
                {
                    int temp = inBuf[inPoz] >> 2;
                    outBuf[outPoz++] = (byte)(temp == 0 ? 96 : temp + 32);
                    temp = ((inBuf[inPoz] & 3) << 4) | ((inBuf[inPoz + 1] & 255) >> 4);
                    outBuf[outPoz++] = (byte)(temp == 0 ? 96 : temp + 32);
                    temp = ((inBuf[inPoz + 1] & 15) << 2) | ((inBuf[inPoz + 2] & 255) >> 6);
                    outBuf[outPoz++] = (byte)(temp == 0 ? 96 : temp + 32);
                    temp = inBuf[inPoz + 2] & 63;
                    outBuf[outPoz++] = (byte)(temp == 0 ? 96 : temp + 32);
                }
                outBuf[outPoz++] = 13;
                outBuf[outPoz++] = 10;
                oStream.Write(outBuf, 0, outPoz);
            }
            // A line whose length character is '`' (value 0) marks the end of data, followed by
            // "end".
            oStream.Write(Converter.GetPlatformBytes("`\r\nend\r\n"));
        }

        /// <summary>
        /// Decodes UU lines from the 63-byte inBuf window that SkipUUHeaders left positioned at the
        /// first data line, until a line starting with '`'. After each line, the bytes following it
        /// are moved to the front and the window is refilled. Any exception, such as an index past
        /// the window on a malformed line, becomes a protocol error.
        /// </summary>
        internal void UuDecode()
        {
            // assumes already thru required headers
            int num, c1, c2, c3, c4;
            // Length of the first data line; a later, shorter line is taken to be the final one.
            int firstVal = 32767;
            bool twoPasses = false;
            try {
                // '`' (96) as the length character means a zero-length line, the end marker
                // UuEncode writes.
                while (inBuf[0] != 96)
                {
                    num = inBuf[0] - 32;
                    // twoPasses lets the loop stop at the first empty read; without a shorter line
                    // it is set by that first empty read instead, so one more pass runs over what
                    // is left in the window.
                    if (num < firstVal)
                    {
                        if (firstVal == 32767)
                        {
                            firstVal = num;
                        }
                        else
                        {
                            twoPasses = true;
                        }
                    }
                    inPoz = 1;
                    outPoz = 0;
                    // Decodes four characters into three bytes, with both '`' and space meaning 0.
                    // For example "#86)C" has length 3 ('#' is 35) and values 24, 22, 9, 35, which
                    // give bytes 97, 98, 99, i.e. "abc".
                    while (outPoz < num)
                    {
                        c1 = inBuf[inPoz++];
                        c1 = c1 == 96 ? 0 : c1 - 32;
                        c2 = inBuf[inPoz++];
                        c2 = c2 == 96 ? 0 : c2 - 32;
                        outBuf[outPoz++] = (byte)((c1 << 2) + (c2 >> 4));

                        c3 = inBuf[inPoz++];
                        c3 = c3 == 96 ? 0 : c3 - 32;
                        outBuf[outPoz++] = (byte)((c2 << 4) + (c3 >> 2));

                        c4 = inBuf[inPoz++];
                        c4 = c4 == 96 ? 0 : c4 - 32;
                        outBuf[outPoz++] = (byte)((c3 << 6) + c4);
                    }
                    // Only num bytes are written, so the extra bytes decoded from a final partial
                    // group are dropped.
                    oStream.Write(outBuf, 0, num);
                    // Skips a bare LF or a CR LF pair after the data characters; any other byte
                    // stays at the front of the next window.
                    if (inBuf[inPoz] == 10)
                    {
                        inPoz++;
                    }
                    else if (inBuf[inPoz] == 13 && inBuf[inPoz + 1] == 10)
                    {
                        inPoz += 2;
                    }
                    // For a full 45-byte line inPoz reaches 63, so nothing is moved and the whole
                    // window is read again from offset 0.
                    if (inPoz < 63)
                    {
                        JavaSystem.Arraycopy(inBuf, inPoz, inBuf, 0, 63 - inPoz);
                    }
                    // Refills exactly the inPoz bytes freed by this line so the window is again 63
                    // bytes long.
                    int numbytes = iStream.Read(inBuf, 63 - inPoz, inPoz);
                    HandleProgress();
                    if (numbytes <= 0)
                    {
                        if (twoPasses)
                        {
                            break;
                        }
                        else
                        {
                            twoPasses = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw new CoreException(MYERR_NETCODE_PROTOCOL_ERROR, "Protocol error.");
            }
        }

        // **************************************************************************************************
        // B64
        // **************************************************************************************************

        /// <summary>
        /// If true then CR LF characters are added at the end of each line when encoding.
        /// </summary>
        public bool GetBase64AppendCRLF()
        {
            return base64AppendCRLF;
        }

        /// <summary>
        /// If true then CR LF characters are added at the end of each line when encoding.
        /// </summary>
        public void SetBase64AppendCRLF(bool base64AppendCRLF)
        {
            this.base64AppendCRLF = base64AppendCRLF;
        }

        /// <summary>
        /// When true (the default), B64Encode inserts Cnx.CRB and Cnx.LFB every base64LineLength
        /// characters; the URL variant never does.
        /// </summary>
        private bool base64AppendCRLF = true;
        /// <summary>
        /// URL-safe Base64: '-' and '_' replace '+' and '/', and there is no padding and no line
        /// breaks.
        /// </summary>
        internal void B64URLEncode()
        {
            B64Encode(iStream, oStream, base64AppendCRLF, false, true);
        }

        internal void B64Encode()
        {
            B64Encode(iStream, oStream, base64AppendCRLF, true, false);
        }

        /// <summary>
        /// Only indexes 62 and 63 differ between the two alphabets.
        /// </summary>
        private static char B64Map(int i, bool urlEncode) {
            if (urlEncode) {
                if (i == 62)
                    return '-';
                else if (i == 63)
                    return '_';
            }
            return map[i];
        }

        /// <summary>
        /// Encodes a whole stream, reading up to three bytes per Read call and emitting 2, 3 or 4
        /// characters plus optional '=' padding for 1, 2 or 3 bytes read. For example "Ma" (77, 97)
        /// gives values 19, 22, 4, i.e. "TWE" and one '='. It is also used by Utf7Shift on an
        /// in-memory buffer.
        /// </summary>
        private void B64Encode(CoreStream inS, CoreStream outS, bool appendCRLF, bool appendPad, bool urlEncode)
        {
            byte[] target = new byte[3];
            int length;
            int count = 0;
            while (true)
            {
                length = inS.Read(target);
                // Progress is counted only when encoding the operation's own streams, not the
                // UTF-7 inner buffers.
                if (inS == iStream && outS == oStream) {
                    HandleProgress();
                }
                // A Read returning fewer than three bytes is encoded as a final group at that
                // point, padding included.
                switch (length)
                {
                    case -1:
                        return;
                    case 1:
                        outS.Write(B64Map((target[0] >> 2) & 63, urlEncode));
                        outS.Write(B64Map((target[0] << 4) & 48, urlEncode));
                        if (appendPad && !urlEncode) {
                            outS.Write('=');
                            outS.Write('=');
                        }
                        break;
                    case 2:
                        outS.Write(B64Map((target[0] >> 2) & 63, urlEncode));
                        outS.Write(B64Map(((target[0] << 4) & 48) + ((target[1] >> 4) & 15), urlEncode));
                        outS.Write(B64Map((target[1] << 2) & 60, urlEncode));
                        if (appendPad && !urlEncode)
                            outS.Write('=');
                        break;
                    case 3:
                        outS.Write(B64Map((target[0] >> 2) & 63, urlEncode));
                        outS.Write(B64Map(((target[0] << 4) & 48) + ((target[1] >> 4) & 15), urlEncode));
                        outS.Write(B64Map(((target[1] << 2) & 60) + ((target[2] >> 6) & 3), urlEncode));
                        outS.Write(B64Map(target[2] & 63, urlEncode));
                        break;
                }
                // Line breaking is off for the URL variant; count grows by 4 per group and resets
                // only on an exact match with base64LineLength.
                if (appendCRLF && !urlEncode) {
                    count += 4;
                    if (count == base64LineLength)
                    {
                        outS.Write(Cnx.CRB);
                        outS.Write(Cnx.LFB);
                        count = 0;
                    }
                }
            }
        }
        internal void B64URLDecode()
        {
            B64Decode(iStream, oStream, true);
        }
        internal void B64Decode()
        {
            B64Decode(iStream, oStream, false);
        }
        /// <summary>
        /// Collects four 6-bit values per group from a 64 KB read buffer, skipping characters
        /// outside the alphabet, and writes 1 to 3 bytes per group depending on '=' markers. When
        /// not in URL mode, a partial group at the end of input is dropped.
        /// </summary>
        private void B64Decode(CoreStream inS, CoreStream outS, bool urlEncode)
        {
            sbyte[] sixBits = new sbyte[4];
            int value;
            int padding;
            // This local inBuf hides the instance field, so Base64 decoding leaves the UU window
            // untouched.
            byte[] inBuf = new byte[65536];
            int inBufOff = 0, inBufLen = 0;

            while (true)
            {
                int i = 0;
                while (i < 4)
                {
                    if (inBufOff >= inBufLen)
                    {
                        inBufOff = 0;
                        inBufLen = inS.Read(inBuf);
                    }
                    if (inS == iStream && outS == oStream) {
                        HandleProgress();
                    }
                    // End of input: in URL mode a partial group is padded with the 99 marker so
                    // its bytes are still written, since URL-safe data carries no '='.
                    if (inBufLen <= 0)
                    {
                        if (urlEncode && i > 0) {
                            while (i < 4) sixBits[i++] = 99;
                            break;
                        }
                        return;
                    }
                    value = inBuf[inBufOff++];
                    // pam only covers byte values below 128; bytes at or above 128 fall through to
                    // the checks below.
                    if (value < pamLength && pam[value] >= 0)
                    {
                        sixBits[i++] = pam[value];
                    }
                    else if (urlEncode && (value == '-' || value == '_')) {
                        if (value == '-')
                            sixBits[i++] = 62;
                        else
                            sixBits[i++] = 63;
                    }
                    else if (GetRequireBase64Chars() && value != 13 && value != 10 && value != 32 && value != 9)
                    {
                        // With requireBase64Chars set, only CR, LF, space and tab may appear
                        // outside the alphabet; when it is cleared every such character is skipped
                        // silently.
                        throw new CoreException(MYERR_INVALID_BASE64_CHAR, "Invalid character in base64 data.");
                    }
                }
                // Counts real values from the 99 markers: "TWE=" decodes to 19, 22, 4, 99, which
                // selects two bytes, (19<<2)|(22>>4) = 77 and ((22<<4)|(4>>2)) & 255 = 97, i.e.
                // "Ma".
                padding = sixBits[3] == 99 ? (sixBits[2] == 99 ? 1 : 2) : 3;
                switch (padding)
                {
                    case 1:
                        outS.Write(((sixBits[0] << 2) | (sixBits[1] >> 4)) & 255);
                        break;
                    case 2:
                        outS.Write(((sixBits[0] << 2) | (sixBits[1] >> 4)) & 255);
                        outS.Write(((sixBits[1] << 4) | (sixBits[2] >> 2)) & 255);
                        break;
                    case 3:
                        outS.Write(((sixBits[0] << 2) | (sixBits[1] >> 4)) & 255);
                        outS.Write(((sixBits[1] << 4) | (sixBits[2] >> 2)) & 255);
                        outS.Write(((sixBits[2] << 6) | sixBits[3]) & 255);
                        break;
                }
                // A negative length means the stream ended, so the loop stops after writing the
                // padded URL group.
                if (inBufLen < 0) return;
            }
        }

        /// <summary>
        /// Digit tables for hex output; lower case is the default (upperCaseHex false), and
        /// quoted-printable always uses upper case.
        /// </summary>
        static char[] HEX_LOWER = {
      '0', '1', '2', '3', '4', '5', '6', '7',
      '8', '9', 'a', 'b', 'c', 'd', 'e', 'f'
        };
        static char[] HEX_UPPER = {
      '0', '1', '2', '3', '4', '5', '6', '7',
      '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
        };

        /// <summary>
        /// Encodes five input bytes per Read into eight Base32 characters, padding partial groups
        /// with '=' up to eight characters. For example "f" (102) gives values 12 and 24, i.e. "MY"
        /// and six '='. The offset picks the extended-hex half of b32Map.
        /// </summary>
        internal void B32Encode()
        {
            byte[] target = new byte[5];
            int length = 0;

            int ofs = GetUseExtendedHexBase32() ? 32 : 0;
            while (true)
            {
                length = iStream.Read(target);
                HandleProgress();
                switch (length)
                {
                    case -1:
                        return;
                    case 1:
                        oStream.Write(b32Map[((target[0] >> 3) & 31) + ofs]);
                        oStream.Write(b32Map[((target[0] << 2) & 28) + ofs]);
                        oStream.Write('=');
                        oStream.Write('=');
                        oStream.Write('=');
                        oStream.Write('=');
                        oStream.Write('=');
                        oStream.Write('=');
                        break;
                    case 2:
                        oStream.Write(b32Map[((target[0] >> 3) & 31) + ofs]);
                        oStream.Write(b32Map[((target[0] << 2) & 28) + ((target[1] >> 6) & 3) + ofs]);
                        oStream.Write(b32Map[((target[1] >> 1) & 31) + ofs]);
                        oStream.Write(b32Map[((target[1] << 4) & 16) + ofs]);
                        oStream.Write('=');
                        oStream.Write('=');
                        oStream.Write('=');
                        oStream.Write('=');
                        break;
                    case 3:
                        oStream.Write(b32Map[((target[0] >> 3) & 31) + ofs]);
                        oStream.Write(b32Map[((target[0] << 2) & 28) + ((target[1] >> 6) & 3) + ofs]);
                        oStream.Write(b32Map[((target[1] >> 1) & 31) + ofs]);
                        oStream.Write(b32Map[((target[1] << 4) & 16) + ((target[2] >> 4) & 15) + ofs]);
                        oStream.Write(b32Map[((target[2] << 1) & 30) + ofs]);
                        oStream.Write('=');
                        oStream.Write('=');
                        oStream.Write('=');
                        break;
                    case 4:
                        oStream.Write(b32Map[((target[0] >> 3) & 31) + ofs]);
                        oStream.Write(b32Map[((target[0] << 2) & 28) + ((target[1] >> 6) & 3) + ofs]);
                        oStream.Write(b32Map[((target[1] >> 1) & 31) + ofs]);
                        oStream.Write(b32Map[((target[1] << 4) & 16) + ((target[2] >> 4) & 15) + ofs]);
                        oStream.Write(b32Map[((target[2] << 1) & 30) + ((target[3] >> 7) & 1) + ofs]);
                        oStream.Write(b32Map[((target[3] >> 2) & 31) + ofs]);
                        oStream.Write(b32Map[((target[3] << 3) & 24) + ofs]);
                        oStream.Write('=');
                        break;
                    case 5:
                        oStream.Write(b32Map[((target[0] >> 3) & 31) + ofs]);
                        oStream.Write(b32Map[((target[0] << 2) & 28) + ((target[1] >> 6) & 3) + ofs]);
                        oStream.Write(b32Map[((target[1] >> 1) & 31) + ofs]);
                        oStream.Write(b32Map[((target[1] << 4) & 16) + ((target[2] >> 4) & 15) + ofs]);
                        oStream.Write(b32Map[((target[2] << 1) & 30) + ((target[3] >> 7) & 1) + ofs]);
                        oStream.Write(b32Map[((target[3] >> 2) & 31) + ofs]);
                        oStream.Write(b32Map[((target[3] << 3) & 24) + ((target[4] >> 5) & 7) + ofs]);
                        oStream.Write(b32Map[(target[4] & 31) + ofs]);
                        break;
                }
            }
        }

        internal void B32Decode()
        {
            sbyte[] fiveBits = new sbyte[8];
            // 128 selects the extended-hex half of b32Pam.
            int ofs = GetUseExtendedHexBase32() ? 128 : 0;
            int i, last;
            byte[] inBuf = new byte[65536];
            int inBufOff = 0, inBufLen = 0;

            while (true)
            {
                int j = 0;
                // Collects eight 5-bit values; characters outside the chosen alphabet, including
                // whitespace, are skipped without an error.
                while (j < 8)
                {
                    if (inBufOff >= inBufLen)
                    {
                        inBufOff = 0;
                        inBufLen = iStream.Read(inBuf);
                    }
                    HandleProgress();
                    // End of input ends decoding; a group with fewer than eight collected
                    // characters is dropped.
                    if (inBufLen <= 0) {
                        return;
                    }

                    i = inBuf[inBufOff++];
                    // Only byte values below 128 are looked up, in the half of b32Pam chosen by
                    // ofs.
                    if (i < b32PamLength / 2 && b32Pam[ofs + i] >= 0)
                    {
                        fiveBits[j++] = b32Pam[ofs + i];
                    }
                }

                // Trailing 99 markers are trimmed to count real characters; 2, 4, 5, 7 and 8
                // characters give 1 to 5 bytes, and any other count writes nothing. "MY======"
                // leaves 2, giving ((12<<3)|(24>>2)) & 255 = 102.
                last = 8;
                while (fiveBits[last - 1] == 99) last--;

                switch (last)
                {
                    case 2:
                        oStream.Write(((fiveBits[0] << 3) | (fiveBits[1] >> 2)) & 255);
                        break;
                    case 4:
                        oStream.Write(((fiveBits[0] << 3) | (fiveBits[1] >> 2)) & 255);
                        oStream.Write(((fiveBits[1] << 6) | (fiveBits[2] << 1) | (fiveBits[3] >> 4)) & 255);
                        break;
                    case 5:
                        oStream.Write(((fiveBits[0] << 3) | (fiveBits[1] >> 2)) & 255);
                        oStream.Write(((fiveBits[1] << 6) | (fiveBits[2] << 1) | (fiveBits[3] >> 4)) & 255);
                        oStream.Write(((fiveBits[3] << 4) | (fiveBits[4] >> 1)) & 255);
                        break;
                    case 7:
                        oStream.Write(((fiveBits[0] << 3) | (fiveBits[1] >> 2)) & 255);
                        oStream.Write(((fiveBits[1] << 6) | (fiveBits[2] << 1) | (fiveBits[3] >> 4)) & 255);
                        oStream.Write(((fiveBits[3] << 4) | (fiveBits[4] >> 1)) & 255);
                        oStream.Write(((fiveBits[4] << 7) | (fiveBits[5] << 2) | (fiveBits[6] >> 3)) & 255);
                        break;
                    case 8:
                        oStream.Write(((fiveBits[0] << 3) | (fiveBits[1] >> 2)) & 255);
                        oStream.Write(((fiveBits[1] << 6) | (fiveBits[2] << 1) | (fiveBits[3] >> 4)) & 255);
                        oStream.Write(((fiveBits[3] << 4) | (fiveBits[4] >> 1)) & 255);
                        oStream.Write(((fiveBits[4] << 7) | (fiveBits[5] << 2) | (fiveBits[6] >> 3)) & 255);
                        oStream.Write(((fiveBits[6] << 5) | fiveBits[7]) & 255);
                        break;
                }
            }
        }

        /// <summary>
        /// Reverse tables shared by all instances: pam maps byte values below 128 to Base64 values,
        /// and b32Pam holds the standard and extended-hex Base32 halves.
        /// </summary>
        private static sbyte[] pam = new sbyte[128];
        private static sbyte[] b32Pam = new sbyte[256];

        /// <summary>
        /// Cached lengths used as the lookup bounds in the decoders.
        /// </summary>
        private static int pamLength = pam.Length;
        private static int b32PamLength = b32Pam.Length;

        // **************************************************************************************************
        // URL
        // **************************************************************************************************

        /// <summary>
        /// Additional characters that are left unescaped by URL encoding.
        /// </summary>
        public string GetURLUnreservedChars() {
            return urlUnreservedChars;
        }

        /// <summary>
        /// Additional characters that are left unescaped by URL encoding.
        /// </summary>
        public void SetURLUnreservedChars(string val) {
            urlUnreservedChars = val;
        }

        /// <summary>
        /// Changes one entry of the instance's URL table; characters outside ' '..DEL are ignored,
        /// and the change outlasts Init.
        /// </summary>
        internal void SetURLAcceptable(char ch, bool val)
        {
            if (ch >= ' ' && ch < 128) {
                isURLAcceptable[ch - 32] = val;
            }
        }

        /// <summary>
        /// Replaces the whole table; UrlEncode indexes it with byte - 32 for bytes 32-127, so it
        /// must hold 96 entries.
        /// </summary>
        internal void SetURLAcceptable(bool[] isURLAcceptable)
        {
            this.isURLAcceptable = isURLAcceptable;
        }

        /// <summary>
        /// Percent-encodes every byte that is outside 32..127 or not marked acceptable, using
        /// lower-case hex unless upperCaseHex is set. Space is not acceptable, so "a b" becomes
        /// "a%20b" rather than "a+b".
        /// </summary>
        internal void UrlEncode()
        {
            // Works on a copy so that urlUnreservedChars additions apply to this run only and
            // never alter isURLAcceptable.
            bool[] acceptable = new bool[isURLAcceptable.Length];
            JavaSystem.Arraycopy(isURLAcceptable, 0, acceptable, 0, acceptable.Length);
            for (int i = 0; i < urlUnreservedChars.Length; i++)
            {
                char ch = urlUnreservedChars[i];
                if (ch >= ' ' && ch < 128) {
                    acceptable[ch - 32] = true;
                }
            }
            // Bytes are unsigned, so 200 becomes "%c8" with the default lower-case digits.
            char[] dig = upperCaseHex ? HEX_UPPER : HEX_LOWER;
            byte[] data = new byte[4096];
            byte[] escaped = new byte[3];
            escaped[0] = (byte)'%';
            int read;
            // Reads in 4096-byte blocks and reports progress once per block.
            while ((read = iStream.Read(data, 0, data.Length)) > 0)
            {
                for (int i = 0; i < read; i++)
                {
                    byte b = data[i];
                    if (!(b >= 32 && b < 128) || !acceptable[b - 32])
                    {
                        escaped[1] = (byte)dig[(b >> 4) & 15];
                        escaped[2] = (byte)dig[b & 15];
                        oStream.Write(escaped, 0, 3);
                    }
                    else
                    {
                        oStream.Write((int)b);
                    }
                }
                HandleProgress();
            }
        }

        /// <summary>
        /// Reads the whole input into memory, then turns "%XX" into the byte XX and '+' into a
        /// space, writing every other character as it is.
        /// </summary>
        internal void UrlDecode()
        {
            CustomByteBuffer inBuf = new CustomByteBuffer();
            byte[] buffer = new byte[1000];
            int read;
            while ((read = iStream.Read(buffer)) != -1)
            {
                HandleProgress();
                inBuf.Append(buffer, 0, read);
            }
            string input = Converter.Get8BitString(inBuf.GetBytes());
            for (int i = 0; i < input.Length; i++)
            {
                char ch = input[i];
                int value = ch;
                if (ch == '%')
                {
                    // When the two characters after '%' are missing or not hex, the '%' is written
                    // as it is and those characters are handled normally on later steps.
                    try {
                        value = int.Parse(input.Substring(i + 1, 2), NumberStyles.HexNumber);
                        i += 2;
                    }
                    catch (Exception) { }
                }
                else if (ch == '+')
                {
                    // '+' decodes to a space even though UrlEncode never produces it.
                    value = 32;
                }
                oStream.Write(value);
            }
        }

        // **************************************************************************************************
        // JIS
        // **************************************************************************************************

        internal void JisEncode()
        {
            // Buffers the whole input, reads it as text in the platform encoding, and writes it
            // re-encoded as ISO-2022-JP.
            CustomByteBuffer inBuf = new CustomByteBuffer();
            byte[] buffer = new byte[1000];
            int read;
            while ((read = iStream.Read(buffer)) != -1)
            {
                HandleProgress();
                inBuf.Append(buffer, 0, read);
            }
            oStream.Write(Converter.GetBytes(Converter.GetPlatformString(inBuf.GetBytes()), "ISO-2022-JP"));
        }

        internal void JisDecode()
        {
            CustomByteBuffer inBuf = new CustomByteBuffer();
            byte[] buffer = new byte[1000];
            int read;
            while ((read = iStream.Read(buffer)) != -1)
            {
                HandleProgress();
                inBuf.Append(buffer, 0, read);
            }
            // The reverse of JisEncode: ISO-2022-JP bytes become text and are written in the
            // platform encoding.
            oStream.Write(Converter.GetPlatformBytes(Converter.GetString(inBuf.GetBytes(), "ISO-2022-JP")));
        }

        // **************************************************************************************************
        // qp
        // **************************************************************************************************

        private static bool IsAsciiPresentable(int character)
        {
            // Bytes written literally by quoted-printable: tab and 32-126 except 61 ('='), so '='
            // itself is always escaped.
            if ((character >= 32 && character <= 60) || (character >= 62 && character <= 126) || character == 9 /* '\t' */)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes one quoted-printable line from outBuf and switches to the other preallocated
        /// buffer. An over-long line is split with a soft '=' break and its tail carried over. A
        /// line ending at a hard break has a trailing space or tab escaped.
        /// </summary>
        private void FlushOut()
        {
            int i = 75;
            // Switching buffers first lets the tail of an over-long line be copied into the new
            // buffer before the old one is overwritten with '=' and CR LF.
            current = 1 - current;
            byte[] newBuf = preAllocBuf[current];
            // More than 76 bytes queued: the line is split at the first '=' from index 73 on, so
            // an escape such as "=E9" is never cut, or at 75 if there is none. For example 77
            // bytes with '=' at 74 write 74 bytes plus "=" and CR LF, and 3 bytes carry over.
            if (outPoz > 76)
            {
                for (int j = 73; j < outPoz - 2; j++)
                {
                    if (outBuf[j] == 61)
                    {
                        i = j;
                        break;
                    }
                }
                // outPoz becomes the number of carried bytes, the start of the next line.
                outPoz -= i;
                JavaSystem.Arraycopy(outBuf, i, newBuf, 0, outPoz);
                outBuf[i++] = 61;
            }
            else if (outPoz > 0)
            {
                // Hard line break: a trailing space or tab would be lost in transport, so it is
                // rewritten as "=20" or "=09".
                i = outPoz;
                outPoz = 0;
                byte c = outBuf[i - 1];
                if (c == ' ' || c == '\t')
                {
                    outBuf[i - 1] = 61;
                    outBuf[i++] = (byte)HEX_UPPER[(c >> 4) & 15];
                    outBuf[i++] = (byte)HEX_UPPER[c & 15];
                }
            }
            else
            {
                i = 0;
            }
            outBuf[i++] = 13;
            outBuf[i++] = 10;
            oStream.Write(outBuf, 0, i);
            // The buffer holding the carried tail, or an empty one, becomes the line being built.
            outBuf = newBuf;
        }

        /// <summary>
        /// Encodes byte by byte into outBuf. Input CR LF becomes a hard line break through
        /// FlushOut, and FlushOut also runs once a line passes 76 bytes. Non-presentable bytes
        /// become '=' and two upper-case hex digits, e.g. 233 becomes "=E9".
        /// </summary>
        internal void QpEncode()
        {
            int c = iStream.Read();
            // d holds a byte read ahead after a CR; 10 means nothing is pending.
            int d = '\n';
            outPoz = 0;
            while (c != -1)
            {
                // A CR not followed by LF is encoded as "=0D", and the byte read ahead is
                // processed on the next pass through c = d.
                if (c == 13)
                {
                    if ((d = iStream.Read()) == 10)
                    {
                        HandleProgress();
                        FlushOut();
                        c = iStream.Read();
                        HandleProgress();
                        continue;
                    }
                }
                if (IsAsciiPresentable(c))
                {
                    outBuf[outPoz++] = (byte)c;
                }
                else
                {
                    outBuf[outPoz++] = (byte)'=';
                    outBuf[outPoz++] = (byte)HEX_UPPER[(c >> 4) & 15];
                    outBuf[outPoz++] = (byte)HEX_UPPER[c & 15];
                }
                // The check runs after every write, so at most 79 bytes are queued when FlushOut
                // is called.
                if (outPoz > 76)
                {
                    FlushOut();
                }

                if (d == 10)
                {
                    c = iStream.Read();
                }
                else
                {
                    c = d;
                }
                HandleProgress();
                d = 10;
            }
            // The last line is written without CR LF, matching input that did not end with one.
            if (outPoz > 0)
            {
                oStream.Write(outBuf, 0, outPoz);
            }
        }

        internal void QpDecode()
        {
            QpDecode(false);
        }
        /// <summary>
        /// Decodes "=XX" escapes in either letter case and removes "=\r\n" soft breaks. An escape
        /// whose '=' ends one line is also accepted, written as "==\r\n41", which gives 0x41. With
        /// ignoreInvalidQPEncoding set, malformed sequences are copied to the output instead of
        /// raising a protocol error.
        /// </summary>
        internal void QpDecode(bool ignoreInvalidQPEncoding)
        {
            int c1;
            byte[] s = new byte[2];
            while ((c1 = iStream.Read()) != -1)
            {
                HandleProgress();
                if (c1 == '=')
                {
                    int c2 = 0;
                    // A lone '=' at the very end of input ends decoding without writing anything.
                    if ((c2 = iStream.Read()) == -1)
                    {
                        return;
                    }
                    HandleProgress();
                    if (c2 == '=')
                    {
                        // "==" must be followed by CR LF and a further character, which becomes
                        // the first hex digit of the escape.
                        int i = iStream.Read(s);
                        HandleProgress();
                        try {
                            if (i != 2)
                            {
                                throw new CoreException(MYERR_NETCODE_PROTOCOL_ERROR, "Protocol error.");
                            }
                            if (s[0] == 13 && s[1] == 10)
                            {
                                if ((c2 = iStream.Read()) == -1)
                                {
                                    throw new CoreException(MYERR_NETCODE_PROTOCOL_ERROR, "Protocol error.");
                                }
                                HandleProgress();
                            }
                            else
                            {
                                throw new CoreException(MYERR_NETCODE_PROTOCOL_ERROR, "Protocol error.");
                            }
                        }
                        catch (CoreException x) {
                            // In lenient mode the raw bytes consumed so far are written out
                            // unchanged and decoding continues.
                            if (ignoreInvalidQPEncoding && x.GetCode() == MYERR_NETCODE_PROTOCOL_ERROR) {
                                oStream.Write(c1);
                                oStream.Write(c2);
                                oStream.Write(s, 0, i);
                                continue;
                            }
                            throw x;
                        }
                    }
                    s[0] = (byte)c2;
                    if ((c2 = iStream.Read()) == -1)
                    {
                        if (ignoreInvalidQPEncoding) {
                            oStream.Write(Converter.Get8BitBytes("="));
                            oStream.Write(s, 0, 1);
                            return;
                        }
                        throw new CoreException(MYERR_NETCODE_PROTOCOL_ERROR, "Protocol error.");
                    }
                    s[1] = (byte)c2;
                    HandleProgress();
                    // "=" followed by CR LF is a soft break and produces no output.
                    if (s[0] == 13 && s[1] == 10)
                    {
                        continue;
                    }
                    else if (((s[0] >= 48 && s[0] <= 57) || (s[0] >= 65 && s[0] <= 70) || (s[0] >= 97 && s[0] <= 102)) &&
                      ((s[1] >= 48 && s[1] <= 57) || (s[1] >= 65 && s[1] <= 70) || (s[1] >= 97 && s[1] <= 102)))
                    {

                        // Digit value by subtraction: lower case minus 87, upper case minus 55,
                        // digits minus 48, so "=3D" gives (3 << 4) | 13 = 61, i.e. '='.
                        int value = (byte)((s[0] - (s[0] > 96 ? 87 : s[0] > 64 ? 55 : 48)) << 4 & 240);
                        value |= (byte)((s[1] - (s[1] > 96 ? 87 : s[1] > 64 ? 55 : 48)) & 15);
                        oStream.Write(value);
                    }
                    else
                    {
                        // Not hex and not a soft break: lenient mode writes '=' and both bytes,
                        // strict mode throws.
                        if (ignoreInvalidQPEncoding) {
                            oStream.Write(Converter.Get8BitBytes("="));
                            oStream.Write(s);
                        }
                        else {
                            throw new CoreException(MYERR_NETCODE_PROTOCOL_ERROR, "Protocol error.");
                        }
                    }
                }
                else
                {
                    oStream.Write(c1);
                }
            }
        }

        // **************************************************************************************************
        // MD5,SHA1,SHA-256
        // **************************************************************************************************

        internal void HashEncode(string algorithm) {
            // Digests the whole input in one call through iStream.BaseStream, so HandleProgress is
            // not called, and any failure is wrapped in a CoreException.
            try {
                HashAlgorithm hasher = CryptoTools.CreateHash(algorithm);
                byte[] hc = hasher.ComputeHash(iStream.BaseStream);
                // With encodeHash the digest is written as hex text, so a 16-byte MD5 becomes 32
                // characters, using the case chosen by upperCaseHex; otherwise the raw bytes are
                // written.
                if (encodeHash) {
                    byte[] hd = HexEncode(hc, upperCaseHex);
                    oStream.Write(hd, 0, hd.Length);
                } else {
                    oStream.Write(hc, 0, hc.Length);
                }
            }
            catch (Exception e) {
                throw new CoreException(e);
            }
        }

        /// <summary>
        /// Letter case for hex digits in URL escapes, hex and digest output, and yEnc CRC values;
        /// false by default.
        /// </summary>
        bool upperCaseHex = false;
        public void SetUpperCaseHex(bool upperCaseHex)
        {
            this.upperCaseHex = upperCaseHex;
        }

        /// <summary>
        /// Hex-encodes in 4096-byte blocks into an 8192-byte buffer, reporting progress per block
        /// and wrapping any failure in a CoreException.
        /// </summary>
        private void HexEncode() {
            try {
                byte[] data = new byte[4096];
                byte[] hex = new byte[data.Length * 2];
                int read = 0;
                while ((read = iStream.Read(data, 0, data.Length)) > 0) {
                    HandleProgress();
                    read = HexEncode(data, 0, hex, 0, read, upperCaseHex);
                    oStream.Write(hex, 0, read);
                }
            }
            catch (Exception e) {
                throw new CoreException(e);
            }
        }

        public static byte[] HexEncode(byte[] source, bool upperCase)
        {
            return HexEncode(source, 0, source.Length, upperCase);
        }

        /// <summary>
        /// Clamps length to the bytes left after srcOffset before sizing the result; e.g. 10 source
        /// bytes with offset 8 and length 5 give 2 bytes, i.e. 4 characters.
        /// </summary>
        public static byte[] HexEncode(byte[] source, int srcOffset, int length, bool upperCase)
        {
            if ((srcOffset + length) > source.Length)
            {
                length = source.Length - srcOffset;
            }
            byte[] dest = new byte[length * 2];
            HexEncode(source, srcOffset, dest, 0, length, upperCase);
            return dest;
        }

        /// <summary>
        /// Writes two digits per byte and returns the number of characters written. length is
        /// clamped first to the source and then to the room in dest, e.g. 3 free bytes in dest
        /// allow 1 source byte.
        /// </summary>
        public static int HexEncode(byte[] source, int srcOffset, byte[] dest, int destOffset, int length, bool upperCase)
        {
            if ((srcOffset + length) > source.Length)
            {
                length = source.Length - srcOffset;
            }

            if ((destOffset + length * 2) > dest.Length)
            {
                length = (dest.Length - destOffset) / 2;
            }

            char[] dig = upperCase ? HEX_UPPER : HEX_LOWER;
            int end = srcOffset + length;
            byte b;

            while (srcOffset < end)
            {
                b = source[srcOffset++];
                dest[destOffset++] = (byte)dig[(b >> 4) & 15];
                dest[destOffset++] = (byte)dig[b & 15];
            }
            return length * 2;
        }

        /// <summary>
        /// Passes this instance so the shared decoder can report progress.
        /// </summary>
        private void HexDecode() {
            HexDecode(iStream, oStream, this);
        }

        /// <summary>
        ///  Decodes HEX-encoded data.
        /// </summary>
        public static byte[] HexDecode(byte[] hexEncoded) {
            return HexDecode(hexEncoded, 0, hexEncoded.Length);
        }

        /// <summary>
        /// Decodes HEX-encoded data.
        /// </summary>
        public static byte[] HexDecode(byte[] hexEncoded, int offset, int length) {
            // Decodes a byte range in memory through the stream decoder; an odd number of digits
            // throws.
            ByteArrayOutputStream oStream = new ByteArrayOutputStream();
            ByteArrayInputStream iStream = new ByteArrayInputStream(hexEncoded, offset, length);
            try {
                HexDecode(iStream, oStream, null);
                return oStream.ToByteArray();
            }
            finally {
                try {
                    oStream.Close();
                }
                catch (IOException) { }
            }
        }

        /// <summary>
        /// Decodes a hex stream block by block. Each Read result must contain an even number of
        /// characters, so an odd block throws even if the total is even. Every exception, including
        /// the protocol error thrown here, is wrapped in a new CoreException.
        /// </summary>
        public static void HexDecode(CoreStream iStream, CoreStream oStream, CNetCode handler)
        {
            try {
                int read = 0;
                byte[] data = new byte[4096];
                byte[] bin = new byte[data.Length / 2];
                while ((read = iStream.Read(data)) > 0) {
                    if (read % 2 != 0) {
                        throw new CoreException(MYERR_NETCODE_PROTOCOL_ERROR, "Invalid HEX-encoded data.");
                    }
                    if (handler != null) {
                        handler.HandleProgress();
                    }
                    int num = HexDecode(data, 0, bin, 0, read);
                    oStream.Write(bin, 0, num);
                }
            }
            catch (Exception e) {
                throw new CoreException(e);
            }
        }

        /// <summary>
        /// Combines each pair of characters into one byte and returns the number of bytes written;
        /// length is expected to be even.
        /// </summary>
        private static int HexDecode(byte[] source, int srcOffset, byte[] dest, int destOffset, int length)
        {
            int j = 0;
            int b = 0;
            for (int i = 0; i < length; i += 2, j++) {
                b = source[srcOffset + i];
                // Character to digit: over 96 minus 87 ('a' gives 10), over 64 minus 55 ('A' gives
                // 10), otherwise minus 48 ('0' gives 0); other characters are not checked.
                dest[destOffset + j] = (byte)((b - (b > 96 ? 87 : b > 64 ? 55 : 48)) << 4 & 240);
                b = source[srcOffset + i + 1];
                dest[destOffset + j] |= (byte)((b - (b > 96 ? 87 : b > 64 ? 55 : 48)) & 15);
            }
            return j;
        }

        /// <summary>
        /// Decodes a HEX-encoded byte, starting from srcOffset index in the <code>source</code> byte array.
        /// </summary>
        public static byte HexDecode(byte[] source, int srcOffset)
        {
            // Decodes the single pair at srcOffset, e.g. "ff" gives 255.
            byte[] dest = new byte[1];
            HexDecode(source, srcOffset, dest, 0, 2);
            return dest[0];
        }

        // **************************************************************************************************
        // html
        // **************************************************************************************************

        private void HtmlDecode()
        {
            // Reads the whole input into memory and treats each byte as one character before
            // resolving entities.
            CustomByteBuffer inBuf = new CustomByteBuffer();
            byte[] buffer = new byte[1000];
            int read;
            while ((read = iStream.Read(buffer)) != -1)
            {
                HandleProgress();
                inBuf.Append(buffer, 0, read);
            }

            string input = Converter.Get8BitString(inBuf.GetBytes());

            ByteBuffer res = new ByteBuffer();
            ByteBuffer ent = new ByteBuffer();
            bool hasEnt = false;

            for (int c = 0; c < input.Length; c++)
            {
                char ch = input[c];
                // After '&' characters are gathered until ';', and the '&' itself is never copied
                // to the output.
                if (hasEnt)
                {
                    if (ch == ';')
                    {
                        string s = ent.ToString();
                        if (s.StartsWith("#", StringComparison.Ordinal))
                        {
                            string numStr = Converter.GetSubstring(s, 1);
                            // "&#65;" is read as decimal and "&#x41;" as hex (either case of 'x'),
                            // both giving 'A'; a malformed number or an invalid code point throws.
                            int num = numStr.StartsWith("x", StringComparison.OrdinalIgnoreCase) ? int.Parse(numStr.Substring(1), NumberStyles.HexNumber) : int.Parse(numStr);
                            res.Append(ConvertFromUtf32(num));
                        }
                        else if (Converter.GetEqualsIgnoreCase(s, "lt")) {
                            res.Append('<');
                        }
                        else if (Converter.GetEqualsIgnoreCase(s, "gt")) {
                            res.Append('>');
                        }
                        else if (Converter.GetEqualsIgnoreCase(s, "apos")) {
                            res.Append('\'');
                        }
                        else if (Converter.GetEqualsIgnoreCase(s, "quot")) {
                            res.Append('"');
                        }
                        else if (Converter.GetEqualsIgnoreCase(s, "amp")) {
                            res.Append('&');
                        }
                        else if (Converter.GetEqualsIgnoreCase(s, "gt")) {
                            res.Append('>');
                        }
                        // A name other than lt, gt, apos, quot or amp is dropped together with its
                        // '&' and ';'.
                        hasEnt = false;
                        ent.SetLength(0);
                    }
                    else {
                        ent.Append(ch);
                    }
                }
                else if (ch == '&') {
                    hasEnt = true;
                }
                else {
                    res.Append(ch);
                }
            }
            // An entity still open at the end is written without its '&', e.g. "a&b" gives "ab".
            if (ent.Length > 0)
                res.Append(ent.ToString());
            // The result is written through converter.GetOutgoingBytes.
            oStream.Write(converter.GetOutgoingBytes(res.ToString()));
        }
        /// <summary>
        /// Reads the whole input as text through converter.GetIncomingString and writes each
        /// character above 127 as a decimal reference. It escapes &lt; &gt; ' " &amp; by name and
        /// passes every other character below 128, including tab, LF and CR, unchanged.
        /// </summary>
        private void HtmlEncode()
        {
            CustomByteBuffer inBuf = new CustomByteBuffer();
            byte[] buffer = new byte[1000];
            int read;
            while ((read = iStream.Read(buffer)) != -1)
            {
                HandleProgress();
                inBuf.Append(buffer, 0, read);
            }
            // A null string from the converter produces no output.
            string input = converter.GetIncomingString(inBuf.GetBytes());
            if (input == null) return;
            ByteBuffer res = new ByteBuffer(input.Length);
            for (int i = 0; i < input.Length; i++)
            {
                char c = input[i];
                if (c > 127)
                {
                    // Characters below 256, or the last character of the input, are written as
                    // their own code, so 'é' becomes "&#233;".
                    if (c < 256 || i >= input.Length - 1) {
                        res.Append("&#" + (int)c + ";");
                    }
                    else {
                        char lowSurrogate = input[i + 1];
                        // A surrogate pair becomes one reference for the combined code point, e.g.
                        // an emoji at U+1F600 becomes "&#128512;"; an unpaired surrogate is
                        // written as its own 16-bit value.
                        if (char.IsSurrogatePair(c, lowSurrogate))
                        {
                            res.Append((string)("&#" + ConvertToUtf32(c, lowSurrogate) + ";"));
                            i++;
                        }
                        else {
                            res.Append("&#" + (int)c + ";");
                        }
                    }
                }
                else
                {
                    switch (c)
                    {
                        case '\t':
                        case '\n':
                        case '\r':
                            res.Append(c);
                            break;
                        case '<':
                            res.Append("&lt;");
                            break;
                        case '>':
                            res.Append("&gt;");
                            break;
                        case '\'':
                            res.Append("&apos;");
                            break;
                        case '"':
                            res.Append("&quot;");
                            break;
                        case '&':
                            res.Append("&amp;");
                            break;
                        default:
                            res.Append(c);
                            break;
                    }
                }
            }
            oStream.Write(Converter.GetPlatformBytes(res.ToString()));
        }

        private static int ConvertToUtf32(char highSurrogate, char lowSurrogate)
        {
            return char.ConvertToUtf32(highSurrogate, lowSurrogate);
        }

        private static string ConvertFromUtf32(int utf32)
        {
            return char.ConvertFromUtf32(utf32);
        }

        // **************************************************************************************************
        // UTF8
        // **************************************************************************************************

        private void UTF8Decode()
        {
            // Converts UTF-8 input into the default encoding in 2048-byte reads.
            byte[] buf = new byte[2048];
            int read;
            // A stateful decoder keeps a multi-byte sequence that is split across two reads, so
            // characters are not broken at block boundaries.
            System.Text.Decoder utf8Dec = System.Text.Encoding.UTF8.GetDecoder();
            char[] chars = new char[System.Text.Encoding.UTF8.GetMaxCharCount(buf.Length)];
            int charCount;
            byte[] decoded;
            while ((read = iStream.Read(buf, 0, buf.Length)) > 0)
            {
                HandleProgress();
                charCount = utf8Dec.GetChars(buf, 0, read, chars, 0, false);
                decoded = Converter.GetDefaultEncoding().GetBytes(chars, 0, charCount);
                oStream.Write(decoded, 0, decoded.Length);
            }
            // The final call with flush set emits any bytes the decoder still holds at the end of
            // the input.
            charCount = utf8Dec.GetChars(buf, 0, 0, chars, 0, true);
            decoded = Converter.GetDefaultEncoding().GetBytes(chars, 0, charCount);
            oStream.Write(decoded, 0, decoded.Length);
        }

        private void UTF8Encode()
        {
            byte[] buf = new byte[2048];
            int read;
            // The reverse of UTF8Decode: a stateful decoder for the default encoding, so
            // multi-byte characters split across reads survive, re-encoded as UTF-8.
            System.Text.Decoder defaultDec = Converter.GetDefaultEncoding().GetDecoder();
            char[] chars = new char[Converter.GetDefaultEncoding().GetMaxCharCount(buf.Length)];
            int charCount;
            byte[] encoded;
            while ((read = iStream.Read(buf, 0, buf.Length)) > 0)
            {
                HandleProgress();
                charCount = defaultDec.GetChars(buf, 0, read, chars, 0, false);
                encoded = System.Text.Encoding.UTF8.GetBytes(chars, 0, charCount);
                oStream.Write(encoded, 0, encoded.Length);
            }
            charCount = defaultDec.GetChars(buf, 0, 0, chars, 0, true);
            encoded = System.Text.Encoding.UTF8.GetBytes(chars, 0, charCount);
            oStream.Write(encoded, 0, encoded.Length);
        }

        // PUNYCODE //

        private void PunycodeEncode()
        {
            // Buffers the whole input, converts it to text with converter.GetIncomingString and
            // writes the Punycode result through converter.GetOutgoingBytes; a null string
            // produces no output.
            CustomByteBuffer inBuf = new CustomByteBuffer();
            byte[] buffer = new byte[1000];
            int read;
            while ((read = iStream.Read(buffer)) != -1)
            {
                HandleProgress();
                inBuf.Append(buffer, 0, read);
            }

            string input = converter.GetIncomingString(inBuf.GetBytes());
            if (input == null) return;
            string enc = PunycodeEncode(input);
            oStream.Write(converter.GetOutgoingBytes(enc));
        }

        /// <summary>
        /// Same buffering and conversion as PunycodeEncode, with the decoded text written out.
        /// </summary>
        private void PunycodeDecode()
        {
            CustomByteBuffer inBuf = new CustomByteBuffer();
            byte[] buffer = new byte[1000];
            int read;
            while ((read = iStream.Read(buffer)) != -1)
            {
                HandleProgress();
                inBuf.Append(buffer, 0, read);
            }

            string input = converter.GetIncomingString(inBuf.GetBytes());
            if (input == null) return;
            string dec = PunycodeDecode(input);
            oStream.Write(converter.GetOutgoingBytes(dec));
        }

        /// <summary>
        /// Bootstring encoding: basic characters (below 128) are copied first, followed by '-' if
        /// there are any. Each remaining character is then encoded as a variable-length base-36
        /// delta in order of code value. For example "ü" (252) alone gives no basic part and the
        /// delta 124, written as "tda".
        /// </summary>
        public static string PunycodeEncode(string input) {
            if (Converter.IsNullOrEmpty(input)) return "";

            DynStr output = new DynStr();
            int n = PUNY_INITIAL_N;
            int delta = 0;
            int bias = PUNY_INITIAL_BIAS;
            int b, h;

            for (int j = 0; j < input.Length; j++)
            {
                char c = input[j];
                if (c < PUNY_INITIAL_N)
                {
                    output.Putc(input[j]);
                }
            }
            // b counts characters handled so far and h the basic ones, which sets whether
            // PunyAdapt's first-time damping applies.
            b = h = output.Length();
            if (h > 0) output.Putc((char)PUNY_DELIMITER);

            // Each pass handles every occurrence of the next smallest code value m that is at
            // least n.
            while (b < input.Length)
            {
                int m = MAX_INT;
                for (int j = 0; j < input.Length; j++)
                {
                    if (input[j] >= n && input[j] < m) m = input[j];
                }
                // Overflow guard before adding (m - n) * (b + 1); for "ü" this is (252 - 128) * 1
                // = 124.
                if (m - n > ((MAX_INT - delta) / (b + 1))) throw new CoreException(202, "Punycode overflow");
                delta += (m - n) * (b + 1);
                n = m;
                for (int j = 0; j < input.Length; j++)
                {
                    // Every character below n that comes before the current one adds one step to
                    // delta.
                    if (input[j] < n) {
                        if (++delta == 0) throw new CoreException(202, "Punycode overflow");
                    }
                    if (input[j] == n) {
                        int q = delta;
                        // Writes q in base 36 with a threshold t per position. For q = 124 and
                        // bias 72: t = 1 gives digit 1 + 123 % 35 = 19 ('t') and q = 3, then digit
                        // 1 + 2 % 35 = 3 ('d') and q = 0, then 0 is below t = 26 and ends with
                        // 'a'.
                        for (int k = PUNY_BASE; ; k += PUNY_BASE)
                        {
                            // t is bias-dependent and clamped to 1..26, so the first digits of a
                            // small delta use low thresholds.
                            int t = k <= bias ? PUNY_TMIN : (k >= bias + PUNY_TMAX ? PUNY_TMAX : k - bias);
                            if (q < t) break;
                            char code = PunyEncodeDigit(t + ((q - t) % (PUNY_BASE - t)));
                            output.Putc(code);
                            q = (q - t) / (PUNY_BASE - t);
                        }
                        output.Putc(PunyEncodeDigit(q));
                        // The bias is re-tuned after each encoded character; for "ü"
                        // PunyAdapt(124, 1, true) gives 0.
                        bias = PunyAdapt(delta, b + 1, b == h);
                        delta = 0;
                        b++;
                    }
                }
                // Moving to n + 1 counts the step past the value just handled.
                delta++;
                n++;
            }
            return output.Deref();
        }

        /// <summary>
        /// Reverse of PunycodeEncode: characters before the last '-' are copied as basic
        /// characters, then each variable-length integer gives both the next code value and its
        /// insert position. For example "tda" gives i = 124 and inserts 128 + 124 = 252 ('ü') at
        /// position 0.
        /// </summary>
        public static string PunycodeDecode(string input) {
            if (Converter.IsNullOrEmpty(input)) return "";

            ByteBuffer output = new ByteBuffer();
            int n = PUNY_INITIAL_N;
            int i = 0;
            int bias = PUNY_INITIAL_BIAS;
            int pos, oldi;

            pos = i = 0;
            // The last '-' is the delimiter, since basic characters may themselves contain '-'.
            for (int j = 0; j < input.Length; j++)
            {
                if (input[j] == PUNY_DELIMITER) pos = j;
            }

            // Every character before the delimiter must be basic, or the input is rejected.
            for (int j = 0; j < pos; j++)
            {
                if (input[j] >= PUNY_INITIAL_N)
                    throw new CoreException(202, "Invalid input.");
                output.Append(input[j]);
            }

            int inPtr = pos > 0 ? pos + 1 : 0;
            while (inPtr < input.Length)
            {
                oldi = i;
                int w = 1;
                // Digits are accumulated with growing weights: 't' (19) gives i = 19 and w = 35,
                // 'd' (3) adds 105 for 124 and w = 1225, and 'a' (0) is below t = 26 and ends the
                // number.
                for (int k = PUNY_BASE; ; k += PUNY_BASE)
                {
                    if (!(inPtr < input.Length)) throw new CoreException(202, "Invalid input.");
                    int digit = PunyDecodeDigit(input[inPtr++]);
                    if (digit >= PUNY_BASE) throw new CoreException(202, "Invalid input.");
                    // Overflow guards keep i and w within the int range, throwing code 202 instead
                    // of wrapping.
                    if (digit > (MAX_INT - i) / w) throw new CoreException(202, "Punycode overflow");
                    i = (int)(i + digit * w);
                    int t = k <= bias ? PUNY_TMIN : (k >= bias + PUNY_TMAX ? PUNY_TMAX : k - bias);
                    if (digit < t) break;
                    if (w > MAX_INT / (PUNY_BASE - t)) throw new CoreException(202, "Punycode overflow");
                    w = (int)(w * (PUNY_BASE - t));
                }
                // Bias is adapted from the amount i grew in this number, with first-time damping
                // when the previous i was 0.
                bias = PunyAdapt(i - oldi, output.Length + 1, oldi == 0);
                if (i / (output.Length + 1) > MAX_INT - n)
                    throw new CoreException(202, "Punycode overflow");
                // i packs the code value step and the position: code value n grows by i / (length
                // + 1), and i % (length + 1) is where the character goes.
                n += i / (output.Length + 1);
                i %= output.Length + 1;
                output.Insert(i, new[] {
            (char)n
          });
                i++;
            }
            return output.ToString();
        }

        private const int MAX_INT = 0x7fffffff;
        /// <summary>
        /// Digit values: '0'-'9' are 26-35, and letters of either case are 0-25; anything else
        /// returns 36, which PunycodeDecode rejects.
        /// </summary>
        static int PunyDecodeDigit(int cp)
        {
            if (cp >= 48 && cp <= 57) return cp - 48 + 26;
            if (cp >= 97 && cp <= 122) return cp - 97;
            if (cp >= 65 && cp <= 90) return cp - 65;
            return PUNY_BASE;
        }
        /// <summary>
        /// The inverse mapping: 0-25 become 'a'-'z' and 26-35 become '0'-'9', always lower case.
        /// </summary>
        static char PunyEncodeDigit(int d)
        {
            if (d > 25) return (char)(d - 26 + 48);
            return (char)(d + 97);
        }
        /// <summary>
        /// Bias adaptation: delta is divided by 700 the first time and halved otherwise, then grown
        /// by delta / numPoints. While it exceeds (35 * 26) / 2 = 455 it is divided by 35 and k
        /// rises by 36. The result is k + 36 * delta / (delta + 38), e.g. 124 on the first call
        /// gives 0.
        /// </summary>
        static int PunyAdapt(int delta, int numPoints, bool firstTime)
        {
            delta = firstTime ? delta / PUNY_DAMP : delta >> 1;
            delta += delta / numPoints;
            int k = 0;
            for (k = 0; delta > ((PUNY_BASE - PUNY_TMIN) * PUNY_TMAX) / 2; k += PUNY_BASE)
            {
                delta /= PUNY_BASE - PUNY_TMIN;
            }
            return k + ((PUNY_BASE - PUNY_TMIN + 1) * delta) / (delta + PUNY_SKEW);
        }

        /// <summary>
        /// Decodes UTF-7, either from iStream to oStream (encodedStr null, returning an empty
        /// string) or from the given string into a returned string. Bytes are masked to 7 bits. A
        /// shift character starts a Base64 run that lasts until '-', and each run is decoded into
        /// big-endian UTF-16 units, e.g. "+AGE-" gives 0x00 0x61, i.e. 'a'.
        /// </summary>
        internal string Utf7Decode(string encodedStr)
        {
            // Shift-in and shift-out bytes: '+' and '-', with '&' replacing '+' in modified UTF-7.
            byte[] shiftChars = { 43/* '+' */, 45/* '-' */ };
            if (useUTF7Modified)
                shiftChars[0] = 38;  /* '&' */

            ByteBuffer buf = new ByteBuffer();
            CustomByteBuffer temp = new CustomByteBuffer();
            int c;
            bool shifted = false;

            ByteArrayOutputStream shiftOut = new ByteArrayOutputStream();

            // A string argument is decoded from an in-memory stream, and progress is then not
            // reported.
            CoreStream inS = iStream;
            bool useOut = true;
            if (encodedStr != null) {
                useOut = false;
                inS = new ByteArrayInputStream(Converter.GetPlatformBytes(encodedStr));
            }

            while (true)
            {
                if (useOut) HandleProgress();
                c = inS.Read();
                if (c < 0)
                    return buf.ToString();
                byte bc = (byte)(c & 0x7f);

                // Only '-' ends a shifted run; every other byte, whether Base64 or not, is
                // collected into temp, and a run still open at the end of input is dropped.
                if (!shifted && bc == shiftChars[0])
                {
                    shifted = true;
                    temp.Reset();
                }
                else if (shifted && bc == shiftChars[1])
                {
                    shifted = false;
                    // An empty run such as "+-" stands for the shift character itself.
                    if (temp.GetLength() == 0)
                    {
                        if (useOut) oStream.Write(shiftChars[0]);
                        else buf.Append((char)(shiftChars[0] & 0xff));
                    }
                    else
                    {
                        // Pad the shifted Base64 run with '=' characters.
                        while (temp.GetLength() % 4 != 0)
                        {
                            temp.Append(0x3d /* '=' */);
                        }
                        // The padded run is decoded by B64Decode into a reusable in-memory stream,
                        // which is why B64Decode takes its streams as parameters.
                        ByteArrayInputStream tempS = new ByteArrayInputStream(temp.GetBytes());
                        shiftOut.Reset();
                        B64Decode(tempS, shiftOut, false);
                        byte[] decoded = shiftOut.ToByteArray();
                        ByteBuffer chb = new ByteBuffer();
                        // Each pair of decoded bytes forms one UTF-16 unit, high byte first.
                        for (int i = 0; i < decoded.Length; i += 2)
                        {
                            chb.Append((char)(((decoded[i] & 0xff) << 8) | (decoded[i + 1] & 0xff)));
                        }
                        if (useOut) oStream.Write(Converter.GetPlatformBytes(chb.ToString()));
                        else buf.Append(chb.ToString());
                    }
                }

                else if (!shifted)
                {
                    if (useOut) oStream.Write(bc);
                    else buf.Append((char)(bc & 0xff));
                }
                else
                {
                    // Modified UTF-7 uses ',' where Base64 uses '/', so it is mapped back before
                    // decoding.
                    if (useUTF7Modified && bc == 44 /* ',' */)
                        bc = 47; /* '/' */
                    temp.Append(bc);
                }
            }
        }

        /// <summary>
        /// Encodes text as UTF-7, either the given string into a returned string or all of iStream
        /// into oStream. Units with a nonzero high byte, and units outside the directly allowed
        /// set, are collected two bytes each and flushed by Utf7Shift as a Base64 run before the
        /// next direct character. For example "a€" gives "a+IKw-".
        /// </summary>
        internal string Utf7Encode(string decodedStr)
        {
            CustomByteBuffer inBuf = new CustomByteBuffer();
            CustomByteBuffer buf = new CustomByteBuffer();

            string str;
            bool useOut;
            // With a string argument the result is built in buf and returned; otherwise iStream is
            // read completely and converted through converter.GetIncomingString.
            if (decodedStr != null) {
                str = decodedStr;
                useOut = false;
            }
            else {
                byte[] buffer = new byte[1000];
                int read;
                while ((read = iStream.Read(buffer)) != -1)
                {
                    HandleProgress();
                    inBuf.Append(buffer, 0, read);
                }
                str = converter.GetIncomingString(inBuf.GetBytes());
                useOut = true;
            }
            if (str == null) return buf.ToString();

            byte[] shiftChars = { 43/* '+' */, 45/* '-' */ };
            if (useUTF7Modified)
                shiftChars[0] = 38;  /* '&' */
            
            byte[] b = new byte[2];
            CustomByteBuffer temp = new CustomByteBuffer();

            for (int i = 0; i < str.Length; i++)
            {
                // Splits each UTF-16 unit into its high and low bytes; '€' (U+20AC) gives 0x20 and
                // 0xAC.
                b[0] = (byte)(str[i] >> 8);
                b[1] = (byte)(str[i]);
                // Any unit outside 0-255 always goes into the pending run.
                if (b[0] != 0)
                {
                    temp.Append(b);
                }
                else if (b[1] == shiftChars[0])
                {
                    // The shift character itself closes any pending run and is then written as
                    // shift character plus '-', e.g. "+-".
                    if (useOut) {
                        oStream.Write(Utf7Shift(temp, shiftChars));  /* '+', '-' */
                        oStream.Write(shiftChars);  /* '+', '-' */
                    }
                    else {
                        buf.Append(Utf7Shift(temp, shiftChars));
                        buf.Append(shiftChars);
                    }
                }
                else
                {
                    // Modified UTF-7 writes all printable ASCII 0x20-0x7E directly; tab, CR, LF
                    // and other control characters are run-encoded.
                    if (useUTF7Modified)
                    {
                        if (b[1] >= 0x20 && b[1] <= 0x7E)
                        {
                            if (useOut) {
                                oStream.Write(Utf7Shift(temp, shiftChars));
                                oStream.Write(b[1]);
                            }
                            else {
                                buf.Append(Utf7Shift(temp, shiftChars));
                                buf.Append(b[1] & 255);
                            }
                            continue;
                        }
                    }
                    else 
                    if (b[1] >= 39 /* '\'' */ && b[1] <= 41 /* ')' */ || b[1] >= 44 /* ',' */ && b[1] <= 58 /* ':' */ || b[1] == 63 /* '?' */ || b[1] >= 65 /* 'A' */ && b[1] <= 90 /* 'Z' */ || b[1] >= 97 /* 'a' */ && b[1] <= 122 /* 'z' */)
                    {

                    // Standard mode writes ' ( ) , - . / digits : ? and letters directly after
                    // flushing any pending run.
                    if (useOut) {
                            oStream.Write(Utf7Shift(temp, shiftChars));
                            oStream.Write(b[1]);
                        }
                        else {
                            buf.Append(Utf7Shift(temp, shiftChars));
                            buf.Append(b[1] & 255);
                        }
                        continue;
                    }
                    else if (b[1] == 32 /* ' ' */ || b[1] == 9 /* '\t' */ || b[1] == 13 /* '\r' */ || b[1] == 10 /* '\n' */ )
                    {
                        if (useOut) {
                            oStream.Write(Utf7Shift(temp, shiftChars));
                            oStream.Write(b[1]);
                        }
                        else {
                            buf.Append(Utf7Shift(temp, shiftChars));
                            buf.Append(b[1] & 255);
                        }
                        continue;
                    }
                    // Everything else, including ASCII punctuation such as '!' in standard mode,
                    // is added to the run as two bytes.
                    temp.Append(b);
                }
            }

            // Flushes a run still open at the end of the text.
            if (useOut) oStream.Write(Utf7Shift(temp, shiftChars));
            else buf.Append(Utf7Shift(temp, shiftChars));
            return buf.ToString();
        }

        /// <summary>
        /// Turns the pending UTF-16 bytes into shift character, unpadded Base64 and '-', and clears
        /// the buffer; an empty buffer yields Cnx.BYTE0. For example 0x20 0xAC becomes values 8,
        /// 10, 48, i.e. "+IKw-".
        /// </summary>
        private byte[] Utf7Shift(CustomByteBuffer buf, byte[] shiftChars)
        {
            if (buf == null || buf.GetLength() <= 0)
                return Cnx.BYTE0;

            ByteArrayInputStream inS = new ByteArrayInputStream(buf.GetBytes());
            ByteArrayOutputStream outS = new ByteArrayOutputStream();

            // B64Encode is called with line breaks and padding off, as a UTF-7 run requires.
            outS.Write(shiftChars[0]);
            B64Encode(inS, outS, false, false, false);
            outS.Write(shiftChars[1]);

            byte[] r = outS.ToByteArray();
            // Modified UTF-7 swaps '/' for ','; the shift characters are never '/', so only Base64
            // characters change.
            if (useUTF7Modified) {
                for (int i = 0; i < r.Length; i++) {
                    if (r[i] == 47)
                        r[i] = 44;
                }
            }
            // Clearing the buffer here makes every call start a new run.
            buf.Reset();
            return r;
        }

        /// <summary>
        /// Computes an HMAC over the whole input with hmacKey and writes the raw MAC bytes, without
        /// hex encoding. The algorithm comes from hmacAlg split on '-': "SHA1", "MD5" and
        /// "RIPEMD160" use one part, while "SHA" needs a size of 224, 256, 384 or 512. A further
        /// number truncates the output to that many bits.
        /// </summary>
        private void HmacEncode()
        {
            try {
                // For example "SHA-256-128" splits into "SHA", "256" and "128".
                string[] hashAlgorithms = Converter.Split(hmacAlg, "-", true);
                int hashAlgAdv = 1;
                string hmacName = null;
                if (Converter.GetEqualsIgnoreCase(ALG_SHA1, hashAlgorithms[0]))
                {
                    hmacName = "HMACSHA1";
                }
                else if (Converter.GetEqualsIgnoreCase(ALG_MD5, hashAlgorithms[0]))
                {
                    hmacName = "HMACMD5";
                }
                else if (Converter.GetEqualsIgnoreCase(ALG_RIPEMD160, hashAlgorithms[0]))
                {
                    hmacName = "HMACRIPEMD160";
                }
                else if (Converter.GetEqualsIgnoreCase(ALG_SHA, hashAlgorithms[0]) && hashAlgorithms.Length >= 2)
                {
                    // For the SHA family the size occupies the second part, so a truncation
                    // length, if any, is the third part.
                    hashAlgAdv = 2;
                    if (Converter.GetEqualsIgnoreCase("224", hashAlgorithms[1])) {
                        hmacName = "HMACSHA224";
                    }
                    else if (Converter.GetEqualsIgnoreCase("256", hashAlgorithms[1]))
                    {
                        hmacName = "HMACSHA256";
                    }
                    else if (Converter.GetEqualsIgnoreCase("384", hashAlgorithms[1]))
                    {
                        hmacName = "HMACSHA384";
                    }
                    else if (Converter.GetEqualsIgnoreCase("512", hashAlgorithms[1]))
                    {
                        hmacName = "HMACSHA512";
                    }
                }
                // An unknown name, or "SHA" with an unsupported or missing size, is rejected
                // before any input is read.
                if (hmacName == null) {
                    throw new CoreException(MYERR_NETCODE_FORMAT_NOT_SUPPORTED, "HMAC algorithm \"" + hashAlgorithms[0] + "\" is not supported.");
                }
                byte[] input1 = CalcHmacInputStream(hmacName);
                int bytes1 = input1.Length;
                // Truncation in bits divided by 8: "SHA1-96" keeps 12 of the 20 bytes; a value
                // larger than the digest keeps the whole digest.
                if (hashAlgorithms.Length > hashAlgAdv) {
                    bytes1 = System.Math.Min(bytes1, int.Parse(hashAlgorithms[hashAlgAdv]) / 8);
                }
                oStream.Write(input1, 0, bytes1);
            }
            catch (Exception e) {
                // Every failure, including the unsupported-algorithm error and a non-numeric
                // truncation part, is rethrown as error 19 carrying the original message.
                throw new CoreException(MYERR_NETCODE_FORMAT_NOT_SUPPORTED, CoreException.GetExceptionMessage(e));
            }
        }

        /// <summary>
        /// Keys the HMAC with hmacKey and hashes iStream in one call, so no progress events are
        /// raised for HMAC.
        /// </summary>
        private byte[] CalcHmacInputStream(string hmacName)
        {
            KeyedHashAlgorithm hmac = CryptoTools.CreateHMAC(hmacName);
            CryptoTools.SetKey(hmac, hmacKey);
            return hmac.ComputeHash(iStream);
        }

        private string GetYHeader(int part, int line, long size, string fileName)
        {
            ByteBuffer buf = new ByteBuffer("=ybegin");
            if (part > 0)
            {
                buf.Append(" part=" + part);
            }
            buf.Append(" line=" + line);
            buf.Append(" size=" + size);
            if (fileName.Length > 0)
            {
                buf.Append(" name=" + fileName);
            }
            return buf.ToString();
        }
        /// <summary>
        /// Single-part trailer: "=yend size=" and the byte count, plus " crc32=" when a message CRC
        /// is kept, formatted with upperCaseHex.
        /// </summary>
        private string GetYTrail(long fileSize, CRC32 messageCrc)
        {
            string trail = "=yend size=" + fileSize;
            if (messageCrc != null)
            {
                trail += " crc32=" + Converter.ToHexString(messageCrc.GetValue(), 4, upperCaseHex);
            }
            return trail;
        }
        /// <summary>
        /// Byte range of a part, 1-based and inclusive: index 0 and size 400 give "begin=1
        /// end=400", and index 400 gives "begin=401 end=800".
        /// </summary>
        private string GetYPartHeader(long index, long thisPartSize)
        {
            return "=ypart begin=" + (index + 1) + " end=" + (index + thisPartSize);
        }
        /// <summary>
        /// Part trailer with this part's pcrc32; the message crc32 is added only when a CRC is
        /// passed, which YEncode does for the last part.
        /// </summary>
        private string GetYPartTrail(long part, long thisPartSize, CRC32 chunkCrc, CRC32 messageCrc)
        {
            string trail = "=yend size=" + thisPartSize + " part=" + part + " pcrc32=" + Converter.ToHexString(chunkCrc.GetValue(), 4, upperCaseHex);
            if (messageCrc != null)
            {
                trail += " crc32=" + Converter.ToHexString(messageCrc.GetValue(), 4, upperCaseHex);
            }
            return trail;
        }
        /// <summary>
        /// Reads exactly chunkSize bytes, updating the part and message CRCs with the original byte
        /// values, and writes each byte plus 42 with NUL, LF, CR and '=' escaped as '=' followed by
        /// the value plus 64. Lines are ended once they reach lineSize bytes.
        /// </summary>
        private void YEncodeChunk(long chunkSize, CRC32 chunkCrc, CRC32 messageCrc)
        {
            // One byte of slack, because an escape written at lineSize - 1 brings the line to
            // lineSize + 1.
            byte[] line = new byte[lineSize + 1];
            int linePos = 0;
            for (; chunkSize > 0; chunkSize--)
            {
                int b = iStream.Read();
                HandleProgress();
                if (b == -1)
                {
                    // The stream ended before the promised byte count; YEncode wraps this in a
                    // CoreException.
                    throw new Exception();
                }
                if (chunkCrc != null)
                {
                    chunkCrc.Update(b);
                }
                if (messageCrc != null) {
                    messageCrc.Update(b);
                }
                // Byte addition wraps: 214 + 42 = 256 becomes 0, which is escaped as "=@" (0 +
                // 64), and 19 + 42 = 61 ('=') becomes "=}".
                byte encode = (byte)(b + 42);
                if (encode == 0x00 || encode == 0x0A || encode == 0x0D || encode == 0x3D)
                {
                    line[linePos++] = 0x3D;
                    line[linePos++] = (byte)(encode + 0x40);
                }
                else
                {
                    line[linePos++] = encode;
                }
                // Lines are ended at lineSize or lineSize + 1 bytes, so an escape pair is never
                // split across lines.
                if (linePos >= lineSize)
                {
                    oStream.Write(line, 0, linePos);
                    oStream.Write(Cnx.CRLFB);
                    linePos = 0;
                }
            }
            if (linePos > 0)
            {
                oStream.Write(line, 0, linePos);
                oStream.Write(Cnx.CRLFB);
            }
        }

        /// <summary>
        /// yEnc-encodes the whole input, whose length is taken from Available() up front. When
        /// partSize is positive and smaller than that, the output has one ybegin/ypart/data/yend
        /// block per part. Otherwise there is a single block with no part fields.
        /// </summary>
        internal void YEncode()
        {
            try {
                // The byte count fixed here drives YEncodeChunk; a stream that delivers fewer
                // bytes makes it throw.
                long size = iStream.Available();
                CRC32 crc = (crcUse == CRCUSE_NONE) ? null : new CRC32();
                // Example: size 1000 with partSize 400 gives parts of 400, 400 and 200, and only
                // the third trailer carries the message crc32.
                if (size > partSize && partSize > 0)
                {
                    long left = 0;
                    int part = 1;
                    while (left < size)
                    {
                        CRC32 chunkCrc = new CRC32();
                        oStream.Write(converter.GetOutgoingBytes(GetYHeader(part, lineSize, size, fileName) + CRLFS));
                        // The last part takes whatever remains, here 1000 - 800 = 200.
                        long thisPartSize = ((left + partSize) > size) ? (size - left) : partSize;
                        oStream.Write(converter.GetOutgoingBytes(GetYPartHeader(left, thisPartSize) + CRLFS));
                        YEncodeChunk(thisPartSize, chunkCrc, crc);
                        // The message CRC accumulates over all parts, so it is complete only after
                        // the last part and is added only there.
                        string trail = GetYPartTrail(part, thisPartSize, chunkCrc, ((left + thisPartSize) == size) ? crc : null);
                        trail += CRLFS;
                        oStream.Write(converter.GetOutgoingBytes(trail));
                        left += thisPartSize;
                        part++;
                    }
                }
                else
                {
                    // Single block: no part number, no part CRC, and a trailer written without a
                    // final CRLFS.
                    oStream.Write(converter.GetOutgoingBytes(GetYHeader(0, lineSize, size, fileName)
                      + CRLFS));
                    YEncodeChunk(size, null, crc);
                    string trail = GetYTrail(size, crc);
                    oStream.Write(converter.GetOutgoingBytes(trail));
                }
            }
            catch (Exception e) {
                throw new CoreException(e);
            }
        }
        /// <summary>
        /// The line must start with the tag, trailing space included, e.g. "=ybegin ".
        /// </summary>
        private void CheckHeader(string line, string tag)
        {
            if (!line.StartsWith(tag, StringComparison.Ordinal))
            {
                throw new CoreException(MYERR_NETCODE_PROTOCOL_ERROR, "Protocol error. " + tag + " not found.");
            }
        }
        /// <summary>
        /// Reads the hex number after tag up to the next space, or the next tab, or the end of the
        /// line. For example " crc32=" in "=yend size=5 crc32=0a1b2c3d" gives 0x0a1b2c3d. A missing
        /// tag or an unparsable value becomes a protocol error.
        /// </summary>
        private int GetHexValueInTrailer(string line, string tag)
        {
            int index = line.IndexOf(tag, StringComparison.Ordinal);
            if (index != -1)
            {
                try
                {
                    int to = line.IndexOf(" ", index + tag.Length, StringComparison.Ordinal);
                    if (to == -1)
                    {
                        to = line.IndexOf("\t", index + tag.Length, StringComparison.Ordinal);
                    }
                    if (to == -1)
                    {
                        to = line.Length;
                    }
                    // The value is narrowed to int, so CheckCrc narrows the computed CRC the same
                    // way before comparing.
                    return (int)Converter.ToLongFromHex(Converter.GetSubstring(line, index + tag.Length, to));
                }
                catch (Exception)
                {
                    throw new CoreException(MYERR_NETCODE_PROTOCOL_ERROR, "Protocol error. Trailer line contains an invalid " + tag +
                      " value.");
                }
            }
            else
            {
                throw new CoreException(MYERR_NETCODE_PROTOCOL_ERROR, "Protocol error. Trailer line does not contain a " + tag +
                  " value.");
            }
        }
        private void CheckCrc(string line, string crcTag, CRC32 calculatedCrc)
        {
            // A mismatch between the trailer value and the CRC computed over the decoded bytes is
            // a protocol error.
            if (GetHexValueInTrailer(line, crcTag) != (int)calculatedCrc.GetValue())
            {
                throw new CoreException(MYERR_NETCODE_PROTOCOL_ERROR, "Protocol error. Failed CRC32 verification.");
            }
        }
        /// <summary>
        /// Decodes one data line of length index: '=' takes the next byte minus 64, then 42 is
        /// subtracted, and the result is written and fed to both CRCs.
        /// </summary>
        private void YDecodeChunk(byte[] buffer, int index, CRC32 chunkCrc, CRC32 messageCrc)
        {
            for (int i = 0; i < index; i++)
            {
                // The value can go negative: "=@" gives 64 - 64 = 0 and 0 - 42 = -42, whose low
                // eight bits are 214, the byte that YEncodeChunk encoded that way.
                int b = (int)(buffer[i] == 61 ? buffer[++i] - 64u : buffer[i]);
                try {
                    b -= 42;
                    oStream.Write(b);
                    chunkCrc.Update(b);
                    if (messageCrc != null) {
                        messageCrc.Update(b);
                    }
                }
                catch (Exception e) {
                    throw new CoreException(e);
                }
            }
        }

        /// <summary>
        /// Parses yEnc input byte by byte into lines split at CR or LF, skipping empty lines so CR
        /// LF counts as one break. A state machine expects "=ybegin ", an optional "=ypart ", and
        /// data lines up to "=yend ", then returns to expecting "=ybegin " for the next part. The
        /// message CRC is checked against the trailer after the input ends.
        /// </summary>
        internal void YDecode()
        {
            int b;
            int step = STATE_YBEGIN;
            byte[] line = new byte[4096];
            int linePos = 0;
            string sLine;
            string trail = null;
            CRC32 chunkCrc = new CRC32();
            CRC32 crc = (crcUse == CRCUSE_NONE) ? null : new CRC32();
            while (true)
            {
                try {
                    b = iStream.Read();
                    HandleProgress();
                }
                catch (IOException e) {
                    throw new CoreException(e);
                }
                // At the end of input the bytes gathered since the last line break become the
                // trail used for the final CRC check, which is how a trailer without a final line
                // break, as single-part YEncode writes it, is read.
                if (b == -1)
                {
                    trail = Converter.Get8BitString(line, 0, linePos);
                    break;
                }
                // Data bytes are gathered until CR or LF; line holds 4096 bytes.
                if (b != 13 && b != 10)
                {
                    line[linePos++] = (byte)b;
                }
                else
                {
                    // The empty line between CR and LF, or a blank line, is skipped.
                    if (linePos == 0) {
                        continue;
                    }
                    sLine = Converter.Get8BitString(line, 0, linePos);
                    switch (step)
                    {
                        case STATE_YBEGIN:
                            CheckHeader(sLine, "=ybegin ");
                            int nameToken = sLine.IndexOf(" name=", StringComparison.Ordinal);
                            // The name is everything after " name=" to the end of the line, so
                            // names with spaces are kept whole.
                            fileName = nameToken == -1 ? "" : Converter.GetSubstring(sLine, nameToken + 6);
                            // A part field means a "=ypart " line comes next; otherwise data
                            // starts at once.
                            step = sLine.IndexOf(" part=", StringComparison.Ordinal) != -1 ? STATE_YPART : STATE_DATA;
                            break;
                        case STATE_YPART:
                            CheckHeader(sLine, "=ypart ");
                            step = STATE_DATA;
                            break;
                        case STATE_DATA:
                            if (sLine.StartsWith("=yend ", StringComparison.Ordinal))
                            {
                                // Multi-part trailers must carry a matching pcrc32; single-part
                                // trailers are not checked here.
                                if (sLine.IndexOf(" part=", StringComparison.Ordinal) != -1)
                                {
                                    CheckCrc(sLine, " pcrc32=", chunkCrc);
                                }   
                                // Each part gets a fresh CRC, while the message CRC carries on
                                // across parts.
                                chunkCrc = new CRC32();
                                trail = sLine;
                                step = STATE_YBEGIN;
                            }
                            else
                            {
                                YDecodeChunk(line, linePos, chunkCrc, crc);
                            }
                            break;
                    }
                    linePos = 0;
                }
            }
            // NONE skips the check, CLIENT checks only when the trail contains a crc32 value, and
            // ENFORCE or any other value requires a crc32 that matches.
            switch (crcUse)
            {
                case CRCUSE_NONE:
                    break;
                case CRCUSE_CLIENT:
                    try {
                        GetHexValueInTrailer(trail, " crc32=");
                    }
                    catch (Exception) {
                        break;
                    }
                    CheckCrc(trail, " crc32=", crc);
                    break;
                default:
                    CheckCrc(trail, " crc32=", crc);
                    break;
            }
        }

        /// <summary>
        /// Forwards the percentage to the sink when one was accepted by the constructor; otherwise
        /// the call does nothing.
        /// </summary>
        public virtual void FireProgress(int percentDone)
        {
            if (sink != null) {
                sink.FireProgress(percentDone);
            }
        }
    }
}
