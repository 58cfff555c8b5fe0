using System;
using System.IO;
using System.Net;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    /// <summary>
    /// Builds a desktop launch link for a design using the user's email, the file lineage, the hub
    /// web address and the document name.
    /// </summary>
    internal sealed class GetFusionDesignUriImplementation : IGetFusionDesignUriImplementation
    {
        private const string UrlScheme = "fusion360";

        private readonly IAuthenticator authenticator;

        /// <summary>
        /// Constructs a new instance of <see cref="GetFusionDesignUriImplementation"/>.
        /// </summary>
        /// <param name="authenticator">The authenticator used to build the uri.</param>
        public GetFusionDesignUriImplementation(IAuthenticator authenticator)
        {
            this.authenticator = authenticator ?? throw new ArgumentNullException(nameof(authenticator));
        }

        /// <inheritdoc/>
        public string Execute(IFileSystemId fileId, IFileSystemId hubId)
        {
            Check.IsNotNull(fileId, nameof(fileId));
            Check.IsNotNull(hubId, nameof(hubId));

            var fileData = MetaData.Deserialize(fileId.MetaData);
            // Returns null rather than throwing when either id has the wrong metadata kind, so
            // callers can treat the link as unavailable.
            if (fileData.Format != MetaDataFormat.File)
            {
                return null;
            }

            var hubData = MetaData.Deserialize(hubId.MetaData);
            if (hubData.Format != MetaDataFormat.Hub)
            {
                return null;
            }

            string email = authenticator.UserEmail;
            // Without a signed-in email the link cannot name the user, so none is produced.
            if (string.IsNullOrEmpty(email))
            {
                return null;
            }

            string lineageUrn = fileId.UniqueId.Value;
            var hubMetaData = L2FSMetaData.DeserializeHubData(hubData);
            string hubUrl = hubMetaData.HubWebUrl;
            if (string.IsNullOrEmpty(hubUrl))
            {
                return null;
            }

            // If the url ends in a slash, the launching path will have two slashes in it.
            // Fusion needs these in order to find the file in the correct hub.

            var fileMetaData = L2FSMetaData.DeserializeFileData(fileData);
            // The extension is dropped, so "Bracket.f3d" is sent as "Bracket".
            string fileName = Path.GetFileNameWithoutExtension(fileMetaData.Name);

            return $"{UrlScheme}://userEmail={Encode(email)}&lineageUrn={Encode(lineageUrn)}&hubUrl={Encode(hubUrl)}&documentName={Encode(fileName)}";
        }

        private static string Encode(string toEncode)
        {
            return WebUtility.UrlEncode(toEncode);
        }
    }
}
