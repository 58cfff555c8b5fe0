/*
 * Builds the JSON bodies that start a file upload. The abstract base fixes the uploadWithSignedUrl
 * flag: the storage variant passes false, and the URL variants pass true through
 * StartUploadFileToURLsRequestBase. That class also holds the part count and the first part
 * number. Each concrete class writes the flag followed by its own fields. A new URL upload sends a
 * file name, while regenerating URLs sends an existing upload id instead.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using Check = Autodesk.Extensions.Check;


namespace Autodesk.HttpClient.L2FS.Requests
{
    public abstract class StartUploadFileRequestBase : L2FSRequestWithContext
    { 
        /// <summary>
        /// Each override returns a new StringContent built from properties that do not change after
        /// construction.
        /// </summary>
        internal abstract HttpContent GetRequestContent();
        #region Public API
        protected StartUploadFileRequestBase( L2FSContext l2fsContext, 
                                              bool     uploadWithSignedUrl,
                                              string   requestId = null)
            :base(l2fsContext, requestId)
        {
            // The subclasses here pass a fixed value rather than a caller's argument, so the flag
            // follows from the concrete type.
            this.UploadWithSignedUrl   = uploadWithSignedUrl;
        }
        public bool UploadWithSignedUrl { get; }
        #endregion Public API
    }
    public class StartUploadFileToStorageRequest : StartUploadFileRequestBase
    {
        #region Public API
        public StartUploadFileToStorageRequest( L2FSContext l2fsContext, string fileName, string requestId = null)
            :base(l2fsContext, false, requestId)
        {
            // Example body: fileName "a.txt" gives
            // {"uploadWithSignedUrl":false,"fileName":"a.txt"}.
            this.FileName   = fileName ?? throw new ArgumentNullException( nameof( fileName ));
        }
        public string FileName { get; }
        internal override HttpContent GetRequestContent()
        {
            var jroot = new JsonObject();
            jroot["uploadWithSignedUrl"] = this.UploadWithSignedUrl;
            jroot["fileName"] = this.FileName;

            return new StringContent(jroot.ToJsonString(), Encoding.UTF8, "application/json");
        }
        #endregion Public API
    }
    public abstract class StartUploadFileToURLsRequestBase : StartUploadFileRequestBase
    {
        protected StartUploadFileToURLsRequestBase( L2FSContext     l2fsContext,
                                                    int      parts,
                                                    int      firstPart, 
                                                    string   requestId = null) 
            : base(l2fsContext, true, requestId)
        {
            // Neither count is range-checked, so zero or negative values reach the body unchanged.
            this.Parts   = parts;
            this.FirstPart   = firstPart;
        }
        public int Parts { get; }
        public int FirstPart { get; }
    }

    public class StartNewUploadFileToURLsRequest : StartUploadFileToURLsRequestBase
    {
        public StartNewUploadFileToURLsRequest( L2FSContext l2fsContext, 
                                               string fileName, 
                                               int parts, 
                                               int firstPart, 
                                               string requestId = null)
            : base(l2fsContext, parts, firstPart, requestId)
        {
            this.FileName   = fileName ?? throw new ArgumentNullException( nameof( fileName ));
        }
        public string FileName { get; }

        internal override HttpContent GetRequestContent()
        {
            // Example: "a.txt" with 3 parts starting at part 1 gives
            // {"uploadWithSignedUrl":true,"fileName":"a.txt","parts":3,"firstPart":1}.
            var jroot = new JsonObject();
            jroot["uploadWithSignedUrl"] = this.UploadWithSignedUrl;
            jroot["fileName"] = this.FileName;
            jroot["parts"] = this.Parts;
            jroot["firstPart"] = this.FirstPart;

            return new StringContent(jroot.ToJsonString(), Encoding.UTF8, "application/json");
        }
    }
    public class StartRegenerateUploadFileURLsRequest : StartUploadFileToURLsRequestBase 
    {
        #region Public API
        public StartRegenerateUploadFileURLsRequest( L2FSContext l2fsContext,
                                                     string   uploadId,
                                                     int      parts,
                                                     int      firstPart, 
                                                     string   requestId = null)
            :base(l2fsContext, parts, firstPart, requestId)
        {
            this.UploadId   = uploadId ?? throw new ArgumentNullException( nameof( uploadId ) );
        }

        public string UploadId { get; }

        internal override HttpContent GetRequestContent()
        {
            // The shape matches a new URL upload except that uploadId replaces fileName. For
            // example, upload "u1" with 2 parts from part 4 gives
            // {"uploadWithSignedUrl":true,"uploadId":"u1","parts":2,"firstPart":4}.
            var jroot = new JsonObject();
            jroot["uploadWithSignedUrl"] = this.UploadWithSignedUrl;
            jroot["uploadId"] = this.UploadId;
            jroot["parts"] = this.Parts;
            jroot["firstPart"] = this.FirstPart;

            return new StringContent(jroot.ToJsonString(), Encoding.UTF8, "application/json");
        }
        #endregion Public API
    }
}
