using System;

namespace Autodesk.Data.Model
{
    /// <summary>
    /// This class describes how the OSS::UploadSignature method WILL work.
    /// </summary>
    public class UploadSignatureParameter : UploadParameter
    {
        #region Public Properties

        /// <summary>
        /// Describes which type of pre and post processing should be used by delta.exe when creating the signature
        /// </summary>
        public Signature.PrePostProcess ProcessType
        {
            // Stores the value and mirrors it into the x-ads-delta-processtype header as the
            // enum's integer value, so the header always tracks the latest assignment.
            set
            {
                this.m_oProcessType = value;

                // set the 'delta-processtype' header to the value provided
                if (this.OSSHeaders.ContainsKey("x-ads-delta-processtype"))
                {
                    // The indexer replaces an existing entry, whereas Add would throw on a
                    // duplicate key.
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
        /// 
        /// </summary>
        public string ObjectHash
        {
            get
            {
                return this.m_strObjectHash;
            }
            // The x-ads-delta-object header is written only once a non-zero block size is known,
            // because its form "signature:<hash>@<blocksize>" needs both. For example, hash "abc"
            // with block size 2048 gives "signature:abc@2048".
            set
            {
                this.m_strObjectHash = value;

                // A block size of zero means none has been set yet, so no header is written and
                // BlockSize's setter writes it later.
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
            // This mirrors ObjectHash's setter: the header is written only when a non-empty hash
            // is already stored, so either assignment order ends with the same header.
            set
            {
                this.m_intBlockSize = value;
                if (!string.IsNullOrEmpty(this.m_strObjectHash))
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

        #endregion Public Properties

        #region Private Data Members

        private string m_strObjectHash;
        private int m_intBlockSize;
        private Signature.PrePostProcess m_oProcessType;

        #endregion Private Data Members

        #region Constructors

        public UploadSignatureParameter()
        {
        }

        /// <summary>
        /// This constructor sets the optional headers provided.
        /// </summary>
        /// <param name="BlockSize">The block size in bytes that should be used in the creation of the hash chart.  Smaller block sizes will incur more time, more space and is more granular.  Larger block sizes will provide general changes but with smaller resulting patch files.  Strategy driven.</param>
        /// <param name="ObjectHash">In the instance the original file that was used to calculate the original hash is on hand, it is possible to calculate the hash of the signature ahead of time and provide it as a header to the request</param>
        public UploadSignatureParameter(int BlockSize, string ObjectHash = "")
        {
            // The hash is assigned first while the block size is still zero, so no header is
            // written here; the BlockSize assignment below writes it. An empty hash leaves the
            // header unset.
            this.ObjectHash = ObjectHash;
            this.BlockSize = BlockSize;
        }

        #endregion Constructors
    }

    /// <summary>
    /// This class describes how the OSS::UploadPatch method WILL work.
    /// </summary>
    public class UploadPatchParameter : UploadParameter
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
            // The header "patch:<source>-><target>" is written only when both hashes are
            // non-empty, so assigning only one of them leaves x-ads-delta-object unset.
            set
            {
                this.m_strSourceHash = value;

                if (!string.IsNullOrEmpty(this.m_strTargetHash))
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
            set
            {
                this.m_strTargetHash = value;

                if (!string.IsNullOrEmpty(this.m_strSourceHash))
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
                return this.m_strTargetHash;
            }
        }

        #endregion Public Properties

        #region Private Data Members

        private string m_strSourceHash;
        /// <summary>
        /// Starts empty rather than null, so setting SourceHash alone never writes a patch header.
        /// </summary>
        private string m_strTargetHash = "";
        private Signature.PrePostProcess m_oProcessType;

        #endregion Private Data Members

        #region Constructors

        public UploadPatchParameter()
        {
            // Patch uploads turn off signature creation by default; callers can set it back after
            // construction.
            CreateSignature = false;
        }

        /// <summary>
        /// This constructor sets the optional headers provided.
        /// </summary>
        /// <param name="SourceHash">Sets the SHA1 hash of the original object that is believed to exist on the server.  This value will forumlate a url parameter used in the creation of a patch.</param>
        /// <param name="TargetHash">Sets the SHA1 hash of the new object that is believed to exist on the server.  This value will forumlate a url parameter used in the creation of a patch.</param>
        public UploadPatchParameter(string SourceHash, string TargetHash)
        {
            // The source hash is set first, so the header appears only when the target hash is
            // assigned on the next line, if both are non-empty.
            this.SourceHash = SourceHash;
            this.TargetHash = TargetHash;
            CreateSignature = false;
        }

        #endregion Constructors
    }

    /// <summary>
    /// This class represents parameters specific to the UploadRelated OSS method
    /// <br/>
    /// <b>Method</b>
    /// <br/>
    /// public static Result UploadRelated(UploadRelatedParameter objParamData, Credentials objCredentials)
    /// </summary>
    public class UploadRelatedParameter : ParameterBase
    {
        #region Public Properties

        /// <summary>
        /// The name of the object from which the newly uploaded <b>ObjectPath</b> files are derived.
        /// </summary>
        public string DerivedFromObjectKey;

        /// <summary>
        /// The path to the signature of the file indicated by <b>DerivedFromObjectPath</b>.
        /// </summary>
        public string DerivedFromSignaturePath;

        /// <summary>
        /// The path to the file from which the file <b>ObjectPath</b> was derived.
        /// </summary>
        public string DerivedFromObjectPath;

        /// <summary>
        /// The name of the derived file that will be used to store the derived contents of <b>ObjectPath</b> once derived.
        /// </summary>
        public string ObjectKey;

        /// <summary>
        /// The path to the file that was derived from the <b>DerivedFromObjectPath</b>.
        /// </summary>
        public string ObjectPath;

        /// <summary>
        /// The SHA1 hash of the file indicated by <b>ObjectPath</b>.
        /// </summary>
        public string ObjectSHA1;

        /// <summary>
        /// The time in seconds between polls to the OSS to determine if the delta derivation has completed.
        /// </summary>
        public int PollIntervalInSeconds = 2;

        #endregion Public Properties

        #region Constructor

        public UploadRelatedParameter()
        {
        }

        #endregion Constructor
    }
}
