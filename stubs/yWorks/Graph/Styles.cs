// Stand-in for the yWorks style types (yWorks library not served): plain holders of the brushes and pens
// that GraphControl draws with.
using System.Windows;
using System.Windows.Media;

namespace yWorks.Graph.Styles
{
    public interface INodeStyle { }

    public interface IEdgeStyle { }

    public interface ILabelStyle { }

    public class ShapeNodeStyle : INodeStyle
    {
        public Brush Brush { get; set; } = Brushes.White;
        public Pen Pen { get; set; } = new Pen(Brushes.Black, 1);
    }

    public class PolylineEdgeStyle : IEdgeStyle
    {
        public Pen Pen { get; set; } = new Pen(Brushes.Black, 1);
        public Arrow TargetArrow { get; set; }
    }

    public class DefaultLabelStyle : ILabelStyle
    {
        public Brush TextBrush { get; set; } = Brushes.Black;
        public Brush BackgroundBrush { get; set; }
        public TextAlignment TextAlignment { get; set; } = TextAlignment.Left;
        public VerticalAlignment VerticalTextAlignment { get; set; } = VerticalAlignment.Top;
    }

    public enum ArrowType
    {
        None,
        Default,
        Standard
    }

    public class Arrow
    {
        public Arrow(Color color) { Color = color; }

        public Color Color { get; }
        public ArrowType Type { get; set; } = ArrowType.Default;
    }
}
