using System.Drawing;
using callback.ShellBoost.Core.Utilities;
using Xunit;

namespace ShellBoost.Core.Tests
{
    public class ImageUtilitiesTests
    {
        [Fact]
        public void ResizeImage_SquareIntoWideTarget_IsLetterboxedNotCropped()
        {
            using (var square = new Bitmap(10, 10))
            {
                using (var g = Graphics.FromImage(square))
                {
                    g.Clear(Color.Red);
                }

                using (var wide = new Bitmap(40, 20))
                {
                    ImageUtilities.ResizeImage(square, wide);

                    Assert.Equal(0, wide.GetPixel(2, 10).A);
                    Assert.Equal(Color.Red.ToArgb(), wide.GetPixel(20, 10).ToArgb());
                }
            }
        }
    }
}
