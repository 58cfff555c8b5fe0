namespace JALVIREX.Testing.TestPlugins.Core.Data
{
    /// <summary>
    /// The bytes of an image property with a label of where they came from. An empty array is an
    /// image too (only null means none).
    /// </summary>
    public class ImageData
    {
        public ImageData(byte[] data, string imageSource)
        {
            Data = data;
            ImageSource = imageSource;
        }

        public byte[] Data { get; }

        public string ImageSource { get; }

        public bool IsThumbnailAvailable => Data != null;
    }
}
