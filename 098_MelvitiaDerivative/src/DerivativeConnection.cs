using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Derivatives.Client;
using Autodesk.Derivatives.Client.Entities;
using Autodesk.Derivatives.Client.Entities.DesignDescription;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Derivative.Constants;
using Melvitia.Derivative.Workflows;
using Melvitia.Derivative.Workflows.Models;
using Melvitia.FileSystem.Common.Contracts.Currency;
using Newtonsoft.Json.Linq;

namespace Melvitia.Derivative
{
    /// <include file="../docs/commentsDoc/DerivativeConnection.xml" path='DerivativeConnection/classComments/sealedClass'/>
    public sealed class DerivativeConnection: IDerivativeConnection
    {
        private readonly IDerivativesClient _client;
        private readonly ITranslationWorkflowFactory _workflowFactory;
        public DerivativeConnection(IDerivativesClient? client)
        {
            client.IsNotNull(nameof(client));
            _client = client;
            _workflowFactory = new NullTranslationWorkflowFactory(); // Default workflow factory
        }
        
        public DerivativeConnection(IDerivativesClient? client, ITranslationWorkflowFactory workflowFactory)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
            _workflowFactory = workflowFactory ?? throw new ArgumentNullException(nameof(workflowFactory));
        }
#if NETSTANDARD
        /// <include file="../docs/commentsDoc/DerivativeConnection.xml" path='DerivativeConnection/methodComments[@name="GetThumbnailAsync"]/*' />
   	    public async Task<byte[]?> GetThumbnailAsync(string? fileUrn, int maximumSize, CancellationToken cancellationToken)
   	    {
            var size = 0;

            if(maximumSize < 150)
            {
                size = 100;
            }
            else if (maximumSize >= 150 && maximumSize < 300)
            {
                size = 200;
            } else 
            {
                size = 400;
            }

            var content = await GetThumbnailAsync(fileUrn, size, size, cancellationToken).ConfigureAwait(false);
            
            if (content == null) 
                return null;
         
            // if less than 150 bytes then it is a default return value
            // use this total bytes value to filter out default values
            return content.Count() <= 150 ? null : content;
        }
#endif
        private async Task<byte[]?> GetThumbnailAsync(string? fileUrn, int? width, int? height, CancellationToken cancellationToken)
        {
            var region = await GetAvailableRegionAsync(fileUrn, cancellationToken);

            var props = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                ["region"] = region
            };

            var getThumbnailRequest  = new GetThumbnailRequest 
            {
                Urn = fileUrn,
                Width = width,
                Height = height
            };
            var thumbnail = await _client.GetThumbnail(getThumbnailRequest, props, cancellationToken).ConfigureAwait(false);
            using var body = thumbnail.Body;

            if (body == null)
                return null;
       
            using var memoryStream = new MemoryStream();
       
            await body.CopyToAsync(memoryStream);
            return memoryStream.ToArray();
        }
            
        /// <include file="../docs/commentsDoc/DerivativeConnection.xml" path='DerivativeConnection/methodComments[@name="RegisterExportDesign"]/*' />
        public RegisterDesignResult RegisterExportDesign(string? urn, DesignDescriptionRoot? designDescription, JObject? exportTo, bool bForce, string? channel, string? acmNamespace, CancellationToken cancellationToken)
        {
            var registerDesignRequest = new RegisterDesignRequest
            {
                AcmSession = new AcmSession
                {
                    Namespace = acmNamespace, 
                    CheckGroups = true
                }, 
                Force = bForce,
                Body = new RegisterDesignBody
                {
                    Design = urn,
                    DesignDescription = designDescription,
                    Channel = channel,
                    RegisterType = new RegisterType
                    {
                        Export = exportTo
                    }
                }
            };
            return _client.RegisterDesign(registerDesignRequest, null, cancellationToken).GetSynchronousResult();
        }
        /// <include file="../docs/commentsDoc/DerivativeConnection.xml" path='DerivativeConnection/methodComments[@name="GetExportManifestRaw"]/*' />
        public string GetExportManifestRaw(string? urn, string? acmNamespace, CancellationToken cancellationToken)
        {
            var getManifest = new GetManifestRequest
            {
                Urn = urn
            };
            return _client.GetManifestRaw(getManifest, null, cancellationToken).GetSynchronousResult().Body;
        }

        /// <include file="../docs/commentsDoc/DerivativeConnection.xml" path='DerivativeConnection/methodComments[@name="GetDerivativeContent"]/*' />
        public bool GetDerivativeContent(string? urn, Stream outputStream, string? acmNamespace, CancellationToken cancellationToken)
        {
            var getContentRequest = new GetDerivativeContentRequest
            {
                AcmSession = new AcmSession
                {
                    Namespace = acmNamespace, 
                    CheckGroups = true
                },
                Urn = urn
            };
            using var content = _client.GetDerivativeContent(getContentRequest, null, cancellationToken).GetSynchronousResult().Body;
            if (content == null)
            {
                return false;
            }
            content.CopyTo(outputStream);
            return true;
        }
        
        /// <include file="../docs/commentsDoc/DerivativeConnection.xml" path='DerivativeConnection/methodComments[@name="GetTranslateItem"]/*' />
        public TranslateItemResult GetTranslateItem(string? urn, string? translationType, string? outputPath, string? acmNamespace, IDictionary<string, object>? customParameters, CancellationToken cancellationToken)
        {
            var handler = _workflowFactory.GetHandler(translationType);
            if (handler == null)
            {
                return TranslateItemResult.Error;
            }

            var request = new TranslationRequest
            {
                Urn = urn,
                TranslationType = translationType,
                OutputPath = outputPath,
                AcmNamespace = acmNamespace,
                CustomParameters = customParameters ?? new Dictionary<string, object>()
            };

            var result = handler.ExecuteAsync(request, cancellationToken).GetSynchronousResult();
            return result.LegacySvfResult ?? (result.Success ? TranslateItemResult.Success : TranslateItemResult.Unsupported);
        }

        /// <summary>
        /// Executes the format-aware translation workflow to generate the output file.
        /// </summary>
        public async Task<(bool success, string outputPath)> GetTranslateItemAsync(
            TranslationRequest request, 
            CancellationToken cancellationToken)
        {
            var handler = _workflowFactory.GetHandler(request.TranslationType);
            if (handler == null)
            {
                return (false, request.OutputPath);
            }

            var result = await handler.ExecuteAsync(request, cancellationToken);
            return result.LegacyAtfxResult ?? (result.Success, result.OutputPath);
        }

        /// <include file="../docs/commentsDoc/DerivativeConnection.xml" path='DerivativeConnection/methodComments[@name="GetAvailableRegion"]/*' />
        public async Task<string> GetAvailableRegionAsync(string? urn, CancellationToken cancellationToken)
        {
            var request = new GetEndpointsRequest
            {
                Urn = urn
            };
            
            var endpoints = await _client.GetEndpoints(request, null, cancellationToken).ConfigureAwait(false);
            if (endpoints?.Body?.Apigee?.Headers == null)
            {
                return "US";
            }
            if (!string.IsNullOrEmpty(endpoints.Body.Apigee.Headers.Region))
            {
                return endpoints.Body.Apigee.Headers.Region.Trim();
            }
            return "US";
        }
    }
}
