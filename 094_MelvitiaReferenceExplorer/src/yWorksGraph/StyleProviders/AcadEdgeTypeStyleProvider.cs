/*
 * Turns AutoCAD metadata, stored as string properties on an edge, into a short edge label and a
 * white-on-black label style. Both public methods first parse the AutoCadEdgeType property and
 * return the callback's value when it is Unknown, so other edges keep the label and style they
 * would otherwise get.
 */
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.ReferenceExplorer.Properties;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using yWorks.Graph.Styles;

namespace Melvitia.ReferenceExplorer.yWorksGraph.StyleProviders
{
    internal sealed class AcadEdgeTypeStyleProvider : IGraphEdgeLabelStyleProvider, IGraphEdgeLabelProvider
    { 
        public string GetLabel(ILocalFileEdge edge, Func<string> getCurrentLabel)
        {
            // Example: AutoCadEdgeType "Xref" with IsOverlay "True" gives "X - " followed by the
            // localized overlay text, and with IsOverlay absent it gives "X". DWG never gets the
            // overlay suffix.
            switch (ParseEdgeType(edge))
            {
                case AutoCadEdgeType.DWG:
                    return "D";
                case AutoCadEdgeType.Xref:
                    return "X" + GetOverlayString(edge);
                case AutoCadEdgeType.Block:
                    return "B" + GetOverlayString(edge);
            }

            return getCurrentLabel();
        }

        public ILabelStyle GetEdgeLabelStyle(ILocalFileEdge edge, Func<ILabelStyle> getCurrentEdgeLabelStyle)
        {
            // Any parsed type other than Unknown, not only the three that get labels, receives the
            // fixed style. A fresh instance is built on each call.
            if (ParseEdgeType(edge) == AutoCadEdgeType.Unknown)
            {
                return getCurrentEdgeLabelStyle();
            }

            return new DefaultLabelStyle
            {
                TextBrush = Brushes.White,
                BackgroundBrush = Brushes.Black,
                TextAlignment = TextAlignment.Center,
                VerticalTextAlignment = VerticalAlignment.Center,
            };

        }

        private static AutoCadEdgeType ParseEdgeType(ILocalFileEdge edge)
        {
            // Only the first property value is used. If it is missing, FirstOrDefault gives null,
            // which TryParse rejects, so the edge maps to Unknown. This Enum.TryParse overload is
            // case-sensitive and also accepts numeric strings.
            return Enum.TryParse(edge.GetProperty("AutoCadEdgeType").FirstOrDefault(), out AutoCadEdgeType autoCadEdgeType)
                ? autoCadEdgeType
                : AutoCadEdgeType.Unknown;
        }

        private static bool ParseIsOverlay(ILocalFileEdge edge)
        {
            // The edge is an overlay only when the first value parses as true; bool.TryParse
            // ignores case. Absent or malformed values count as not an overlay.
            return bool.TryParse(edge.GetProperty("IsOverlay").FirstOrDefault(), out bool result) && result;
        }

        private static string GetOverlayString(ILocalFileEdge edge)
        {
            if (!ParseIsOverlay(edge))
            {
                return "";
            }

            return " - " + Resources.ReferenceExplorerAcadEdgeOverlay;
        }
    }
}
