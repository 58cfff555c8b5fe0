/*
 * Carries the size, file type and MIME type of a deserialized item, stored exactly as given.
 */
namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities
{
    internal class FilePropertiesComponent
    {
        /// <summary>
        /// Callers that need Size as a number must parse it themselves.
        /// </summary>
        public FilePropertiesComponent(string size, string fileType, string mimeType)
        {
            // due to json deserialization, size is handled as string
            Size = size;
            FileType = fileType;
            MimeType = mimeType;
        }

        public string Size { get; }

        public string FileType { get; }

        public string MimeType { get; }
    }
}
