using Newtonsoft.Json;

namespace Autodesk.Data.Model
{
    /// <summary>
    /// This class represents parameters specific to the CreateSignedUrl OSS method
    /// <br/>
    /// <b>Method</b>
    /// <br/>
    /// public static Result CreateSignedURL(CreateSignedResourceParameter objParamData, Credentials objCredentials)
    /// </summary>
    public class CreateSignedResourceParameter : SendDataParameterBase
    {
        #region Public Properties

        /// <summary>
        /// Name of the object to generate a signature for.
        /// </summary>
        public string ObjectKey;

        /// <summary>
        /// The amount of time in minutes in which the URL will be valid for.
        /// <br/>
        /// Set to 0 of no expiration.
        /// </summary>
        public int MinutesToExpire = 90;

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The object key is inserted without escaping, so it must already be valid as a path
        /// segment.
        /// </summary>
        public override string EndpointAddress
        { get { return this.OSSEndpointInfo.APIEndpoint + "/oss/" + this.OSSEndpointInfo.APIVersion + "/buckets/" + this.BucketName + "/objects/" + this.ObjectKey + "/signed"; } }

        public override string HttpMethod
        { get { return "POST"; } }

        /// <summary>
        /// Builds a JSON body by concatenation; the default gives {"minutesExpiration":90}.
        /// </summary>
        public override string DataToSend
        {
            get { return "{" + "\"minutesExpiration\":" + this.MinutesToExpire + "}"; }
        }

        #endregion Public Methods

        #region Constructors

        public CreateSignedResourceParameter()
        { }

        #endregion Constructors
    }

    /// <summary>
    /// This class represents parameters specific to the ExpireSignedURL OSS method
    /// <br/>
    /// <b>Method</b>
    /// <br/>
    /// public static Result ExpireSignedURL(ExpireSignedResourceParameter objParamData, Credentials objCredentials)
    /// </summary>
    public class ExpireSignedResourceParameter : ParameterBase
    {
        #region Public Properties

        /// <summary>
        /// The hash representing the URL returned from the OSS::CreateSignedUrl method
        /// </summary>
        public string SignedResourceHash;

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Expires a signed link by sending DELETE to its hash under signedresources.
        /// </summary>
        public override string EndpointAddress
        { get { return this.OSSEndpointInfo.APIEndpoint + "/oss/" + this.OSSEndpointInfo.APIVersion + "/signedresources/" + this.SignedResourceHash; } }

        public override string HttpMethod
        { get { return "DELETE"; } }

        #endregion Public Methods

        #region Constructors

        public ExpireSignedResourceParameter()
        { }

        #endregion Constructors
    }
}
