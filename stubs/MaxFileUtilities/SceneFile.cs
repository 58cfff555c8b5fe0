// Stand-in for the scene file storage: a scene is kept as a JSON document of its dependencies and named data streams.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
                scene = JsonConvert.DeserializeObject<SceneFile>(File.ReadAllText(OnDisk(fileName)));
            }
            catch (JsonException ex)
            {
                throw new Exception("MFU_E_NOTMAXFILE", ex);
            }
            return scene ?? throw new Exception("MFU_E_NOTMAXFILE");
        }

        public void Write(string fileName) => File.WriteAllText(OnDisk(fileName), JsonConvert.SerializeObject(this));

        /// <summary>
        /// The path as it is on disk, each part matched without regard to case as Windows' file system matches it;
        /// parts that match nothing are kept as given.
        /// </summary>
        public static string OnDisk(string path)
        {
            string parent = Path.GetDirectoryName(path);
            if (File.Exists(path) || Directory.Exists(path) || string.IsNullOrEmpty(parent))
                return path;
            parent = OnDisk(parent);
            string name = Path.GetFileName(path);
            string match = Directory.Exists(parent)
                ? Directory.EnumerateFileSystemEntries(parent).FirstOrDefault(e => string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase))
                : null;
            return match ?? Path.Combine(parent, name);
        }
    }
}
