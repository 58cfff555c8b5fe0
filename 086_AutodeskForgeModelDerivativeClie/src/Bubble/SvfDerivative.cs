using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Compression;
using Newtonsoft.Json.Linq;
using Autodesk.Extensions;

namespace Autodesk.Forge.Model.Derivative.Client.Bubble
{
    /// <summary>
    /// Encapsulates objects embedded or included into an SVF as well as the typical derivative information.
    /// </summary>
    public class SvfDerivative : Derivative
    {
        /// <summary>
        /// Relative path of the parent resource of the derivative.
        /// </summary>
        private readonly string resourcePath;

        /// <summary>
        /// Initializes the object.
        /// </summary>
        /// <param name="resourceURN">The URN of the parent resource (a Resource manifest item's URN).</param>
        /// <param name="path">See Derivative's constructor.</param>
        public SvfDerivative(Urn resourceURN, string path) : base(path)
        {
            // Relative asset URIs are resolved against the directory part of the resource URN.
            resourcePath = Path.GetDirectoryName(resourceURN.ToString());
        }

        /// <summary>
        /// Opens the file and parses it for assets listed in the manifest contained inside it.
        /// </summary>
        public override void Parse()
        {
            JObject jObject;
            using (var fileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read)) {
                using (var archive = new ZipArchive(fileStream)) {
                    // GetEntry returns null if the package has no manifest entry, and Open then
                    // throws; the streams are still disposed by the using blocks.
                    var entry = archive.GetEntry(Constants.MANIFEST);
                    using (var reader = new JsonTextReader(new StreamReader(entry.Open()))) {
                        jObject = JObject.Load(reader);
                    }
                }
            }
            // A missing assets key makes jObject[...] null, and foreach then throws.
            foreach (JToken asset in jObject[Constants.ASSETS]) {
                string uri = asset[Constants.URI].Value<string>();
                // Embedded and remote assets are not separate derivative files, so they are not
                // listed.
                if (uri.StartsWith("embed") || uri.StartsWith("http")) continue;
                // Full URNs are kept as they are; every other relative URI except those starting
                // with "bim360" is combined with the resource directory.
                if (uri.StartsWith("urn")) {
                    Assets.Add(uri);
                } else if (!uri.StartsWith("bim360")) {
                    Assets.Add(Path.Combine(resourcePath, uri));
                }
            }
        }
    }
}
