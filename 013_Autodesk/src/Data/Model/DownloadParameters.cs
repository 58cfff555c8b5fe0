using System.Linq;

namespace Autodesk.Data.Model
{
    /// <summary>
    /// This class represents parameters specific to the OSS::DownloadSignature method.
    /// </summary>
    public class DownloadSignatureParameter : DownloadParameter
    {
        #region Public Methods

        /// <summary>
        /// Describes the type of pre and post processing that should be performed on the new patch, if created and any signature generated.
        /// </summary>
        public Signature.PrePostProcess ProcessType
        {
            // Mirrors the process type into the x-ads-delta-processtype header as its integer
            // value.
            set
            {
                this.m_oProcessType = value;

                // set the 'delta-processtype' header to the value provided
                if (this.OSSHeaders.ContainsKey("x-ads-delta-processtype"))
                {
                    this.OSSHeaders["x-ads-delta-processtype"] = System.Convert.ToString((int)this.m_oProcessType);
                }
                else
                {
                    this.OSSHeaders.Add("x-ads-delta-processtype", System.Convert.ToString((int)this.m_oProcessType));
                }
            }
            get
            {
                return this.m_oProcessType;
            }
        }

        /// <summary>
        /// In the instance the original file that was used to calculate the original hash is on hand, it is possible to calculate the hash of the signature ahead of time and provide it as a header to the request
        /// <br/>
        /// We highly recommend providing the original hash and blocksize desiredif this information is known.
        /// </summary>
        public string ObjectHash
        {
            get
            {
                return this.m_strObjectHash;
            }
            // The header is written only when the block size is non-zero, in the form
            // "signature:<hash>@<blocksize>".
            set
            {
                this.m_strObjectHash = value;

                if (this.m_intBlockSize != 0)
                {
                    if (this.OSSHeaders.ContainsKey("x-ads-delta-object"))
                    {
                        this.OSSHeaders["x-ads-delta-object"] = "signature:" + this.ObjectHash + "@" + this.BlockSize;
                    }
                    else
                    {
                        this.OSSHeaders.Add("x-ads-delta-object", "signature:" + this.ObjectHash + "@" + this.BlockSize);
                    }
                }
            }
        }

        /// <summary>
        /// The block size in bytes that should be used in the creation of the hash chart.  Smaller block sizes will incur more time, more space and is more granular.  Larger block sizes will provide general changes but with smaller resulting patch files.  Strategy driven.
        /// </summary>
        public int BlockSize
        {
            get
            {
                return this.m_intBlockSize;
            }
            set
            {
                this.m_intBlockSize = value;

                // This checks only for null, not for empty. Because the field starts as "",
                // setting the block size writes the header even with no hash, for example
                // "signature:@2048".
                if (this.m_strObjectHash != null)
                {
                    if (this.OSSHeaders.ContainsKey("x-ads-delta-object"))
                    {
                        this.OSSHeaders["x-ads-delta-object"] = "signature:" + this.ObjectHash + "@" + this.BlockSize;
                    }
                    else
                    {
                        this.OSSHeaders.Add("x-ads-delta-object", "signature:" + this.ObjectHash + "@" + this.BlockSize);
                    }
                }
            }
        }

        #endregion Public Methods

        #region Private Data Members

        /// <summary>
        /// Initialised to "" so that the BlockSize assignment in the default constructor passes the
        /// null check and writes the header.
        /// </summary>
        private string m_strObjectHash = "";
        private int m_intBlockSize;
        private Signature.PrePostProcess m_oProcessType;

        #endregion Private Data Members

        #region Constructors

        public DownloadSignatureParameter()
        {
            // The default block size of 2048 is applied through the setter, so the header
            // "signature:@2048" exists from construction on.
            this.BlockSize = 2048;
        }

        /// <summary>
        /// This constructor sets the optional headers provided.
        /// </summary>
        /// <param name="BlockSize">
        /// The block size in bytes that should be used in the creation of the hash chart.
        /// <br/>
        /// Smaller block sizes will incur more time, more space and is more granular.
        /// <br/>
        /// Larger block sizes will provide general changes but with smaller resulting patch files.
        /// <br/>
        /// Strategy driven.
        /// </param>
        /// <param name="ObjectHash">
        /// In the instance the original file that was used to calculate the original hash is on hand, it is possible to calculate the hash of the signature ahead of time and provide it as a header to the request
        /// </param>
        public DownloadSignatureParameter(int BlockSize, string ObjectHash = "")
        {
            // The hash is set first, and the BlockSize assignment then always rewrites the header
            // with both values.
            this.ObjectHash = ObjectHash;
            this.BlockSize = BlockSize;
        }

        #endregion Constructors
    }

    /// <summary>
    /// This class represents parameters specific to the OSS::DownloadObject method.
    /// </summary>
    public class DownloadParameter : TransferParameterBase
    {
        #region Public Methods

        /// <summary>
        /// Chooses the address in priority order: a signed URL first, then the CDN, then the direct
        /// download endpoint.
        /// </summary>
        public override string EndpointAddress
        {
            get
            {
                if (DownloadUsingSignedURL)
                {
                    // When a byte range is present, its FileIndex selects which signed URL to use,
                    // so SignedURL must have an entry at that index. Otherwise the first URL is
                    // used, and an empty array throws here.
                    return (ByteRange != null) ? SignedURL[ByteRange.FileIndex] : SignedURL[0];
                }

                if (UseCDN)
                {
                    // The CDN address always uses the first object key, whatever byte range is
                    // set.
                    return $"{OSSEndpointInfo.CDNEndpoint}/oss/{OSSEndpointInfo.APIVersion}/buckets/{BucketName}/objects/{ObjectKey[0]}/SetCookie";
                }
                else
                {
                    // For a multipart download, the byte range's FileIndex picks the matching
                    // object key.
                    return (ByteRange != null) ?
                        $"{OSSEndpointInfo.DownloadEndpoint}/oss/{OSSEndpointInfo.APIVersion}/buckets/{BucketName}/objects/{ObjectKey[ByteRange.FileIndex]}" :
                        $"{OSSEndpointInfo.DownloadEndpoint}/oss/{OSSEndpointInfo.APIVersion}/buckets/{BucketName}/objects/{ObjectKey[0]}";
                }
            }
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Contains presigned URL's pointing directly to the file on the OSS store.
        /// <br/>
        /// <br/>
        /// <b>NOTE</b>: This is mutually exclusive with <see cref="UseCDN"/>.
        /// </summary>
        public string[] SignedURL = new string[0];

        /// <summary>
        /// Determines if the downloaded file is to be specified using a signed URL
        /// </summary>
        public bool DownloadUsingSignedURL;

        /// <summary>
        /// The expected size of the original object about to be downloaded.
        /// <br/>
        /// <b>Multipart</b>: Set to an array of values in order corresponding to each part of the multipart upload.
        /// </summary>
        public long[] ObjectSize;

        /// <summary>
        /// Specifies if the CDN should provide a signed URL for download.
        /// <br/>
        /// <br/>
        /// <b>NOTE</b>: This is mutually exclusive with <see cref="SignedURL"/>
        /// <br/>
        /// <br/>
        /// <b>NOTE</b>: This should not be used if using a custom Redis CDN instance.  Set to false if using a custom CDN implementation.
        /// </summary>
        public bool UseCDN;

        /// <summary>
        /// Determines if a signed token should be generated by KPS to access S3 file storage.
        /// </summary>
        public bool VerifyDownload;

        #endregion Public Properties

        #region Constructors

        public DownloadParameter()
        {
            // Downloads default to a binary content type.
            ContentType = "application/octet-stream";
        }

        #endregion Constructors
    }

    /// <summary>
    /// This class represents parameters specific to the OSS::DownloadPatch method.
    /// </summary>
    public class DownloadPatchParameter : DownloadParameter
    {
        #region Public Properties

        /// <summary>
        /// Describes the type of pre and post processing that should be performed on the new patch, if created and any signature generated.
        /// </summary>
        public Signature.PrePostProcess ProcessType
        {
            // Mirrors the process type into the x-ads-delta-processtype header as its integer
            // value.
            set
            {
                this.m_oProcessType = value;

                // set the 'delta-processtype' header to the value provided
                if (this.OSSHeaders.ContainsKey("x-ads-delta-processtype"))
                {
                    this.OSSHeaders["x-ads-delta-processtype"] = System.Convert.ToString((int)this.m_oProcessType);
                }
                else
                {
                    this.OSSHeaders.Add("x-ads-delta-processtype", System.Convert.ToString((int)this.m_oProcessType));
                }
            }
            get
            {
                return this.m_oProcessType;
            }
        }

        /// <summary>
        /// Sets the SHA1 hash of the original object that is believed to exist on the server.  This value will forumlate a url parameter used in the creation of a patch.
        /// </summary>
        public string SourceHash
        {
            // Unlike the upload variant, this writes the header even when no target is set. With
            // no target it becomes "patch:<source>", and otherwise "patch:<source>-><target>".
            set
            {
                this.m_strSourceHash = value;

                if (this.TargetHash == "")
                {
                    if (this.OSSHeaders.ContainsKey("x-ads-delta-object"))
                    {
                        this.OSSHeaders["x-ads-delta-object"] = "patch:" + this.SourceHash;
                    }
                    else
                    {
                        this.OSSHeaders.Add("x-ads-delta-object", "patch:" + this.SourceHash);
                    }
                }
                else
                {
                    if (this.OSSHeaders.ContainsKey("x-ads-delta-object"))
                    {
                        this.OSSHeaders["x-ads-delta-object"] = "patch:" + this.SourceHash + "->" + this.TargetHash;
                    }
                    else
                    {
                        this.OSSHeaders.Add("x-ads-delta-object", "patch:" + this.SourceHash + "->" + this.TargetHash);
                    }
                }
            }
            get
            {
                return this.m_strSourceHash;
            }
        }

        /// <summary>
        /// Sets the SHA1 hash of the new object that is believed to exist on the server.  This value will forumlate a url parameter used in the creation of a patch.
        /// </summary>
        public string TargetHash
        {
            // The header is written only when a source hash exists. An empty target gives
            // "patch:<source>", and a non-empty one gives "patch:<source>-><target>".
            set
            {
                this.m_strTargetHash = value;

                if (!string.IsNullOrEmpty(this.m_strSourceHash))
                {
                    if (this.OSSHeaders.ContainsKey("x-ads-delta-object"))
                    {
                        if (value == "")
                        {
                            this.OSSHeaders["x-ads-delta-object"] = "patch:" + this.SourceHash;
                        }
                        else
                        {
                            this.OSSHeaders["x-ads-delta-object"] = "patch:" + this.SourceHash + "->" + this.TargetHash;
                        }
                    }
                    else
                    {
                        if (value == "")
                        {
                            this.OSSHeaders.Add("x-ads-delta-object", "patch:" + this.SourceHash);
                        }
                        else
                        {
                            this.OSSHeaders.Add("x-ads-delta-object", "patch:" + this.SourceHash + "->" + this.TargetHash);
                        }
                    }
                }
            }
            get
            {
                return this.m_strTargetHash;
            }
        }

        #endregion Public Properties

        #region Private Data Memebrs

        private string m_strSourceHash;
        /// <summary>
        /// Starts empty so that SourceHash's setter takes the source-only branch until a target is
        /// set.
        /// </summary>
        private string m_strTargetHash = "";
        private Signature.PrePostProcess m_oProcessType;

        #endregion Private Data Memebrs

        #region Constructors

        public DownloadPatchParameter() { }

        /// <summary>
        /// This constructor sets the optional headers provided.
        /// </summary>
        /// <param name="SourceHash">Sets the SHA1 hash of the original object that is believed to exist on the server.  This value will forumlate a url parameter used in the creation of a patch.</param>
        /// <param name="TargetHash">Sets the SHA1 hash of the new object that is believed to exist on the server.  This value will forumlate a url parameter used in the creation of a patch.</param>
        public DownloadPatchParameter(string SourceHash, string TargetHash = "")
        {
            // The source is set first, so the source-only header is written and then overwritten
            // when TargetHash is assigned.
            this.SourceHash = SourceHash;
            this.TargetHash = TargetHash;
        }

        #endregion Constructors
    }

    /// <summary>
    /// This class represents parameters specific to the DownloadRelated OSS method
    /// <br/>
    /// <b>Method</b>
    /// <br/>
    /// public static Result DownloadRelated(DownloadRelatedParameter objParamData, Credentials objCredentials)
    /// </summary>
    public class DownloadRelatedParameter : ParameterBase
    {
        #region Public Properties

        /// <summary>
        /// The path to the file from which the file <b>ObjectPath</b> was derived.
        /// </summary>
        public string OriginalFilePath;

        /// <summary>
        /// The name of the derived file that will be used to store the derived contents of <b>ObjectPath</b> once derived.
        /// </summary>
        public string ObjectKey;

        /// <summary>
        /// The path to the file that was derived from the <b>DerivedFromObjectPath</b>.
        /// </summary>
        public string OutputFilePath;

        #endregion Public Properties

        #region Constructor

        public DownloadRelatedParameter()
        {
        }

        #endregion Constructor
    }
}
