// Stand-in for the cloud services: one version of an L2FS file and the blob holding its content.
namespace CloudServices
{
    public sealed class L2fsVersion
    {
        public string Id { get; set; }

        public int Number { get; set; }

        public string BlobId { get; set; }

        public long Size { get; set; }

        public string FileType { get; set; }

        public string MimeType { get; set; }
    }
}
