// Stand-in for the yWorks image export and bridge types (yWorks library not served): the exporter draws the
// control's graph into a PNG; the bridge manager keeps its obstacle providers and draws no bridges.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using yWorks.Geometry;

namespace yWorks.Controls
{
    public class ContextConfigurator
    {
        public ContextConfigurator(RectD worldBounds, double scale)
        {
            WorldBounds = worldBounds;
            Scale = scale;
        }

        public RectD WorldBounds { get; }
        public double Scale { get; }
        public InsetsD Margins { get; set; }
    }

    public class PixelImageExporter
    {
        private readonly ContextConfigurator _configurator;

        public PixelImageExporter(ContextConfigurator configurator) { _configurator = configurator; }

        public Brush Background { get; set; }

        public void Export(CanvasControl control, Stream stream, string format)
        {
            if (format != "image/png")
            {
                throw new NotSupportedException(format);
            }

            var c = _configurator;
            var width = (int)Math.Ceiling(c.WorldBounds.Width * c.Scale + c.Margins.Left + c.Margins.Right);
            var height = (int)Math.Ceiling(c.WorldBounds.Height * c.Scale + c.Margins.Top + c.Margins.Bottom);
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                context.DrawRectangle(Background, null, new Rect(0, 0, width, height));
                context.PushTransform(new TranslateTransform(c.Margins.Left - c.WorldBounds.X * c.Scale, c.Margins.Top - c.WorldBounds.Y * c.Scale));
                context.PushTransform(new ScaleTransform(c.Scale, c.Scale));
                control.Draw(context);
            }

            var bitmap = new RenderTargetBitmap(Math.Max(1, width), Math.Max(1, height), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(stream);
        }
    }

    public interface IObstacleProvider
    {
    }

    public class GraphObstacleProvider : IObstacleProvider
    {
    }

    public class BridgeManager
    {
        private readonly List<IObstacleProvider> _obstacleProviders = new List<IObstacleProvider>();

        public CanvasControl CanvasControl { get; set; }

        public void AddObstacleProvider(IObstacleProvider provider) => _obstacleProviders.Add(provider);
    }
}
