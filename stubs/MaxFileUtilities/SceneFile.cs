// Stand-in for the scene file storage: a scene is kept as a JSON document of its dependencies and named data streams.
using System;
using System.Collections.Generic;
using System.IO;
using MaxFileUtilities.DataModel;
using Newtonsoft.Json;

namespace MaxFileUtilities
{
    internal sealed class SceneFile
    {
        public List<ExternalDependency> Dependencies { get; set; } = new List<ExternalDependency>();

        public Dictionary<string, string> Streams { get; set; } = new Dictionary<string, string>();

        /// <summary>The scene in the file; a file that is no scene throws MFU_E_NOTMAXFILE.</summary>
        public static SceneFile Read(string fileName)
        {
            SceneFile scene;
            try
            {
                scene = JsonConvert.DeserializeObject<SceneFile>(File.ReadAllText(fileName));
            }
            catch (JsonException ex)
            {
                throw new Exception("MFU_E_NOTMAXFILE", ex);
            }
            return scene ?? throw new Exception("MFU_E_NOTMAXFILE");
        }

        public void Write(string fileName) => File.WriteAllText(fileName, JsonConvert.SerializeObject(this));
    }
}
