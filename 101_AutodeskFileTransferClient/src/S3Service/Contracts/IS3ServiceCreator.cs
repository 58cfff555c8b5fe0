using System;
using Autodesk.FileTransfer.Client.Contracts;

namespace Autodesk.FileTransfer.Client.S3Service.Contracts
{
    /// <summary>
    /// Makes a client for one signed storage URL.
    /// </summary>
    internal interface IS3ServiceCreator
    {
        IS3ServiceApi CreateS3ServiceApi(Uri s3Uri, IClientConfiguration clientConfiguration);
    }
}
