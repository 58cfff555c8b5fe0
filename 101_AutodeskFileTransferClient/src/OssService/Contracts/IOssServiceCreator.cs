using System;
using Autodesk.FileTransfer.Client.Contracts;

namespace Autodesk.FileTransfer.Client.OssService.Contracts
{
    /// <summary>
    /// Makes a client of the object storage service for one object's address.
    /// </summary>
    internal interface IOssServiceCreator
    {
        IOssServiceApi CreateOssServiceApi(Uri ossUri, IClientConfiguration clientConfiguration);
    }
}
