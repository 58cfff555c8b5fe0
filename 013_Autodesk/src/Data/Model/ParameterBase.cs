/*
 * Base for every request description. It holds bucket, token, authentication callback, headers,
 * endpoint info and retry settings, and defaults to a GET with JSON content type and an empty URL
 * that subclasses override. Success and Failure raise their events only while SupressEvents is
 * false, and every instance starts with an SDK version header.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using static Autodesk.Data.OSS;

namespace Autodesk.Data.Model
{
    public class ParameterBase
    {

        #region Events
        public event EventHandler<OSSEventArgs> OnSuccess;
        public event EventHandler<OSSEventArgs> OnFailure;

        public void Success(OSSEventArgs e)
        {
            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot leave a null delegate.
            EventHandler<OSSEventArgs> successEvent = OnSuccess;
            if (successEvent != null && !this.SupressEvents)
            {
                successEvent(this, e);
            }
        }

        public void Failure(OSSEventArgs e)
        {
            EventHandler<OSSEventArgs> failureEvent = OnFailure;
            if (failureEvent != null && !this.SupressEvents)
            {
                failureEvent(this, e);
            }
        }
        #endregion

        #region Member Variables

        /// <summary>
        /// The default throws NotImplementedException when invoked, so callers must supply a
        /// function before authentication is needed.
        /// </summary>
        public Func<string> AuthenticationFunction = () => { throw new System.NotImplementedException("Please provide an authentication function."); };
        public string Token;
        private string m_strContentType = "application/json";
        public string BucketName = "";
        public Dictionary<string, string> OSSHeaders = new Dictionary<string, string>();
        public string LogFilePath = "";

        public ProxySettings ProxySetting;
        public OSSEndpointInfo OSSEndpointInfo;
        public bool SupressEvents;
        public int RetryCount;
        public string ProgressInfo;
        public int ConnectionTimeoutInMs;

        #endregion


        #region Properties
        public string OSS_SDK_VERSION { get { return Assembly.GetAssembly(GetType()).GetName().Version.ToString(3); } }
        public virtual string EndpointAddress { get { return ""; } }

        public virtual string HttpMethod { get { return "GET"; } }

        public virtual string ContentType { get{return m_strContentType;} set{m_strContentType = value;} }

        #endregion


        public ParameterBase()
        {
            OSSHeaders.Add("x-ads-oss-sdk-version", ".NET" + OSS_SDK_VERSION);
        }

        public ParameterBase(ParameterBase obj)
        {
            OSSHeaders.Add("x-ads-oss-sdk-version", ".NET" + OSS_SDK_VERSION);
            this.AuthenticationFunction = obj.AuthenticationFunction;
            this.Token = obj.Token;
            // Delegates are immutable, so the copy gets the subscribers present now; later
            // subscriptions to either object do not reach the other.
            this.OnFailure = obj.OnFailure;
            this.OnSuccess = obj.OnSuccess;
            this.ContentType = obj.ContentType;
            this.BucketName = obj.BucketName;
            // Replaces the dictionary made above with obj's own instance, so from here on both
            // objects share one set of headers.
            this.OSSHeaders = obj.OSSHeaders;
            this.LogFilePath = obj.LogFilePath;
            this.ProgressInfo = obj.ProgressInfo;
            this.RetryCount = obj.RetryCount;
            this.SupressEvents = obj.SupressEvents;
            this.OSSEndpointInfo = obj.OSSEndpointInfo;
            this.ProxySetting = obj.ProxySetting;
        }
    }



    /// <summary>
    /// Serialized by field name into the allow list of grant and create-bucket bodies.
    /// </summary>
    public class ServiceAccessObject
    {
        public string authId;
        public string access;
    }




}
