// Stand-in for MaxFileUtilities.MaxFileInterface: the external dependencies and named data streams of a scene file.
using System.IO;
using System.Text;
using MaxFileUtilities.DataModel;

namespace MaxFileUtilities
{
    public static class MaxFileInterface
    {
        public static ExternalDependency[] GetExternalDependencies(string fileName) => SceneFile.Read(fileName).Dependencies.ToArray();

        /// <summary>Replaces the scene's dependencies; a file that doesn't exist yet becomes a new scene.</summary>
        public static void UpdateExternalDependencies(string fileName, ExternalDependency[] dependencies)
        {
            SceneFile scene = File.Exists(SceneFile.OnDisk(fileName)) ? SceneFile.Read(fileName) : new SceneFile();
            scene.Dependencies = new System.Collections.Generic.List<ExternalDependency>(dependencies);
            scene.Write(fileName);
        }

        public static int WriteDataToStream(string fileName, string streamName, string data)
        {
            SceneFile scene = SceneFile.Read(fileName);
            scene.Streams[streamName] = data;
            scene.Write(fileName);
            return 0;
        }

        /// <summary>The stream's length in characters, 0 when the scene has no such stream.</summary>
        public static int GetDataStreamLength(string fileName, string streamName, out uint length)
        {
            length = SceneFile.Read(fileName).Streams.TryGetValue(streamName, out string data) ? (uint)data.Length : 0;
            return 0;
        }

        public static int GetDataFromStream(string fileName, string streamName, StringBuilder data)
        {
            if (SceneFile.Read(fileName).Streams.TryGetValue(streamName, out string text))
            {
                data.Append(text);
            }
            return 0;
        }
    }
}
