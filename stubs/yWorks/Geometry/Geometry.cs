// Stand-in for the yWorks geometry types (yWorks library not served): points, sizes, rectangles and insets.
namespace yWorks.Geometry
{
    public readonly struct PointD
    {
        public PointD(double x, double y) { X = x; Y = y; }

        public double X { get; }
        public double Y { get; }
    }

    public readonly struct SizeD
    {
        public SizeD(double width, double height) { Width = width; Height = height; }

        public double Width { get; }
        public double Height { get; }
    }

    public interface IRectangle
    {
        double X { get; }
        double Y { get; }
        double Width { get; }
        double Height { get; }
    }

    public readonly struct RectD : IRectangle
    {
        public RectD(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }

        public double X { get; }
        public double Y { get; }
        public double Width { get; }
        public double Height { get; }

        public static RectD FromCenter(PointD center, SizeD size)
            => new RectD(center.X - size.Width / 2, center.Y - size.Height / 2, size.Width, size.Height);

        /// <summary>The smallest rectangle holding both.</summary>
        public static RectD Add(RectD a, RectD b)
        {
            double x = System.Math.Min(a.X, b.X), y = System.Math.Min(a.Y, b.Y);
            return new RectD(x, y, System.Math.Max(a.X + a.Width, b.X + b.Width) - x, System.Math.Max(a.Y + a.Height, b.Y + b.Height) - y);
        }
    }

    public static class RectangleExtensions
    {
        public static PointD GetCenter(IRectangle rectangle)
            => new PointD(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
    }

    public readonly struct InsetsD
    {
        public InsetsD(double all) { Left = Top = Right = Bottom = all; }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }
    }
}
