// Stand-in for the host's NovelMedical.Curves: a chart that draws curves of points as lines.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace NovelMedical.Curves.Common
{
    public struct PointC
    {
        public double X;
        public double Y;
    }
}

namespace NovelMedical.Curves.Plotter.Base.NovelCurveStruct
{
    public struct NovelCurveInfo
    {
        public string Name;
        public Brush CurveColor;
        public List<Common.PointC> CurvePointCollection;
    }

    public struct NovelCurveChartInfo
    {
        public string CurveTitle;
        public string XTitle;
        public string YTitle;
    }
}

namespace NovelMedical.Curves.Controls
{
    public class NovelCurveChart : UserControl
    {
        private const double PlotSize = 1000;

        /// <summary>
        /// Replaces what the chart shows. Both axes run from 0 to the largest value of all the
        /// curves; a curve without points draws nothing.
        /// </summary>
        public void AddCurves(List<Plotter.Base.NovelCurveStruct.NovelCurveInfo> listCurves, Plotter.Base.NovelCurveStruct.NovelCurveChartInfo chartInfo)
        {
            List<Common.PointC> allPoints = listCurves.Where(c => c.CurvePointCollection != null).SelectMany(c => c.CurvePointCollection).ToList();
            double fMaxX = allPoints.Select(p => p.X).DefaultIfEmpty(0).Max();
            double fMaxY = allPoints.Select(p => p.Y).DefaultIfEmpty(0).Max();
            if (fMaxX <= 0) fMaxX = 1;
            if (fMaxY <= 0) fMaxY = 1;

            Canvas canvas = new Canvas { Width = PlotSize, Height = PlotSize };
            foreach (Plotter.Base.NovelCurveStruct.NovelCurveInfo curveInfo in listCurves.Where(c => c.CurvePointCollection != null))
            {
                canvas.Children.Add(new Polyline
                {
                    Stroke = curveInfo.CurveColor,
                    StrokeThickness = 4,
                    ToolTip = curveInfo.Name,
                    Points = new PointCollection(curveInfo.CurvePointCollection.Select(p => new Point(p.X / fMaxX * PlotSize, PlotSize - p.Y / fMaxY * PlotSize))),
                });
            }

            TextBlock titleTextBlock = new TextBlock { Text = chartInfo.CurveTitle, FontWeight = FontWeights.Bold, HorizontalAlignment = HorizontalAlignment.Center };
            TextBlock xTitleTextBlock = new TextBlock { Text = chartInfo.XTitle + " (0 - " + fMaxX.ToString("0") + ")", HorizontalAlignment = HorizontalAlignment.Center };
            TextBlock yTitleTextBlock = new TextBlock { Text = chartInfo.YTitle + " (0 - " + fMaxY.ToString("0") + ")", LayoutTransform = new RotateTransform(-90), VerticalAlignment = VerticalAlignment.Center };
            DockPanel.SetDock(titleTextBlock, Dock.Top);
            DockPanel.SetDock(xTitleTextBlock, Dock.Bottom);
            DockPanel.SetDock(yTitleTextBlock, Dock.Left);
            Content = new DockPanel
            {
                Children = { titleTextBlock, xTitleTextBlock, yTitleTextBlock, new Viewbox { Stretch = Stretch.Fill, Child = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(2), Child = canvas } } },
            };
        }
    }
}
