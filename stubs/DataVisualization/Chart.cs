// Stand-in for System.Windows.Forms.DataVisualization.Charting (the .NET Framework chart control).
// Mono's System.Windows.Forms.DataVisualization throws NotImplementedException (ChartAreas.Add, Series.Add),
// so this plain chart control carries only the members ElsaviaComClient (part 003) calls: Chart, ChartArea and
// its axes and cursors, Series and their Points, Titles, DataPoint, the tooltip and paint event arguments and
// the enums. It draws each series as lines or columns in its chart area, with title, grid and axis labels.
// On Windows the real framework assembly is referenced instead.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Point, FastPoint, Line, FastLine, Spline, Column, Bar, Area }
    public enum ChartValueType { Auto, Double, Single, Int32, Int64, UInt32, UInt64, String, DateTime, Date, Time }
    public enum DateTimeIntervalType { Auto, Number, Years, Months, Weeks, Days, Hours, Minutes, Seconds, Milliseconds, NotSet }
    public enum AxisName { X, Y, X2, Y2 }
    public enum ChartElementType { Nothing, DataPoint, PlottingArea }

    public class Chart : Control
    {
        private readonly ToolTip _toolTip = new ToolTip();
        private string _lastToolTip;

        public ChartAreaCollection ChartAreas { get; } = new ChartAreaCollection();
        public SeriesCollection Series { get; } = new SeriesCollection();
        public TitleCollection Titles { get; } = new TitleCollection();
        public Color BorderlineColor { get; set; }
        /// <summary>
        /// In this stub it makes OnPaint swallow every exception thrown while drawing. The real
        /// property only suppresses non-critical chart exceptions.
        /// </summary>
        public bool SuppressExceptions { get; set; }

        public event EventHandler<ToolTipEventArgs> GetToolTipText;

        public Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            ChartAreas.Changed += Invalidate;
            Series.Changed += Invalidate;
            Titles.Changed += Invalidate;
        }

        private void Invalidate(object sender, EventArgs e)
        {
            if (!IsDisposed)
                Invalidate();
        }

        /// <summary>Plot rectangle of an area (the part inside the axes), in pixels.</summary>
        internal Rectangle GetPlotRectangle(ChartArea area)
        {
            int titleHeight = Titles.Sum(t => (t.Font ?? Font).Height + 4);
            int n = Math.Max(1, ChartAreas.Count), i = Math.Max(0, ChartAreas.IndexOf(area));
            int areaHeight = (Height - titleHeight) / n;
            var rect = new Rectangle(0, titleHeight + i * areaHeight, Width, areaHeight);
            int left = 12 + (area.AxisY.Title.Length > 0 ? (area.AxisY.TitleFont ?? Font).Height : 0) + 56;
            int bottom = 8 + Font.Height + (area.AxisX.Title.Length > 0 ? (area.AxisX.TitleFont ?? Font).Height : 0);
            return new Rectangle(rect.X + left, rect.Y + 6, Math.Max(1, rect.Width - left - 12), Math.Max(1, rect.Height - bottom - 6));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor);
            try
            {
                int y = 2;
                foreach (var t in Titles)
                {
                    var font = t.Font ?? Font;
                    var size = g.MeasureString(t.Text ?? "", font);
                    using (var b = new SolidBrush(t.ForeColor.IsEmpty ? Color.Black : t.ForeColor))
                        g.DrawString(t.Text ?? "", font, b, (Width - size.Width) / 2, y);
                    y += font.Height + 4;
                }
                foreach (var area in ChartAreas)
                    PaintArea(g, area);
            }
            catch (Exception)
            {
                if (!SuppressExceptions)
                    throw;
            }
            base.OnPaint(e);
        }

        private void PaintArea(Graphics g, ChartArea area)
        {
            var plot = GetPlotRectangle(area);
            var series = Series.Where(s => s.ChartArea == null || s.ChartArea == area.Name || ChartAreas.Count == 1).ToList();
            area.UpdateRanges(series);
            double xMin = area.AxisX.ActualMinimum, xMax = area.AxisX.ActualMaximum;
            double yMin = area.AxisY.ActualMinimum, yMax = area.AxisY.ActualMaximum;

            // grid and Y labels
            using (var gridPen = new Pen(area.AxisY.MajorGrid.LineColor.IsEmpty ? Color.Silver : area.AxisY.MajorGrid.LineColor))
            using (var textBrush = new SolidBrush(ForeColor))
            {
                // Only AxisY.MajorGrid.LineColor is used, and it colours both the horizontal and
                // the vertical grid lines. The real control draws each axis' grid with that axis'
                // own settings.
                double step = Axis.GridStep(yMin, yMax, area.AxisY.Interval);
                for (double v = Math.Ceiling(yMin / step) * step; v <= yMax + step * 1e-6; v += step)
                {
                    float py = (float)area.AxisY.ToPixel(v, plot);
                    g.DrawLine(gridPen, plot.Left, py, plot.Right, py);
                    string text = Axis.FormatValue(v, area.AxisY.LabelStyle.Format);
                    var size = g.MeasureString(text, Font);
                    g.DrawString(text, Font, textBrush, plot.Left - size.Width - 2, py - size.Height / 2);
                }

                // X labels: the points' axis labels (or their X values) at about 8 places
                var first = series.FirstOrDefault(s => s.Points.Count > 0);
                // The X axis' Interval is not passed, so its step is always computed here. The
                // real control honours a set X interval.
                double xStep = Axis.GridStep(xMin, xMax, 0);
                for (double v = Math.Ceiling(xMin / xStep) * xStep; v <= xMax + xStep * 1e-6; v += xStep)
                {
                    float px = (float)area.AxisX.ToPixel(v, plot);
                    g.DrawLine(gridPen, px, plot.Top, px, plot.Bottom);
                    string text = Axis.FormatValue(v, area.AxisX.LabelStyle.Format);
                    int index = (int)Math.Round(v) - 1;
                    if (first != null && index >= 0 && index < first.Points.Count && !string.IsNullOrEmpty(first.Points[index].AxisLabel))
                        text = first.Points[index].AxisLabel;
                    var size = g.MeasureString(text, Font);
                    g.DrawString(text, Font, textBrush, px - size.Width / 2, plot.Bottom + 2);
                }
                g.DrawRectangle(Pens.DimGray, plot);

                // axis titles
                if (area.AxisX.Title.Length > 0)
                {
                    var font = area.AxisX.TitleFont ?? Font;
                    var size = g.MeasureString(area.AxisX.Title, font);
                    using (var b = new SolidBrush(area.AxisX.TitleForeColor.IsEmpty ? ForeColor : area.AxisX.TitleForeColor))
                        g.DrawString(area.AxisX.Title, font, b, plot.Left + (plot.Width - size.Width) / 2, plot.Bottom + Font.Height + 4);
                }
                if (area.AxisY.Title.Length > 0)
                {
                    var font = area.AxisY.TitleFont ?? Font;
                    var size = g.MeasureString(area.AxisY.Title, font);
                    var state = g.Save();
                    g.TranslateTransform(4, plot.Top + (plot.Height + size.Width) / 2);
                    g.RotateTransform(-90);
                    using (var b = new SolidBrush(area.AxisY.TitleForeColor.IsEmpty ? ForeColor : area.AxisY.TitleForeColor))
                        g.DrawString(area.AxisY.Title, font, b, 0, 0);
                    g.Restore(state);
                }
            }

            // series
            var clip = g.Clip;
            g.SetClip(plot);
            int colorIndex = 0;
            foreach (var s in series)
            {
                // Series without a colour take this stub's own palette in turn, which is not the
                // real control's default palette.
                var color = s.Color.IsEmpty ? Palette[colorIndex++ % Palette.Length] : s.Color;
                if (s.Points.Count == 0)
                    continue;
                // Bar is drawn here as vertical columns, while the real Bar type draws horizontal
                // bars.
                if (s.ChartType == SeriesChartType.Column || s.ChartType == SeriesChartType.Bar)
                {
                    double width = 1.0;
                    double.TryParse(s["PointWidth"] ?? "0.8", System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out width);
                    float pixelWidth = (float)Math.Max(1.0, width * plot.Width / Math.Max(1e-9, xMax - xMin));
                    double baseValue = Math.Max(yMin, Math.Min(yMax, 0));
                    float basePixel = (float)area.AxisY.ToPixel(baseValue, plot);
                    using (var brush = new SolidBrush(color))
                        for (int i = 0; i < s.Points.Count; i++)
                        {
                            float px = (float)area.AxisX.ToPixel(s.Points[i].XPosition(i), plot);
                            float py = (float)area.AxisY.ToPixel(s.Points[i].YValues[0], plot);
                            g.FillRectangle(brush, px - pixelWidth / 2, Math.Min(py, basePixel), pixelWidth, Math.Max(1, Math.Abs(basePixel - py)));
                        }
                }
                else
                {
                    var pts = new PointF[s.Points.Count];
                    for (int i = 0; i < pts.Length; i++)
                        pts[i] = new PointF((float)area.AxisX.ToPixel(s.Points[i].XPosition(i), plot),
                                            (float)area.AxisY.ToPixel(s.Points[i].YValues[0], plot));
                    using (var pen = new Pen(color, s.BorderWidth))
                    {
                        // Spline and Area are drawn as straight, unfilled lines, and point types
                        // as black dots whatever the series colour. The real control curves
                        // Spline, fills Area and colours points with the series colour.
                        if (pts.Length > 1 && s.ChartType != SeriesChartType.Point && s.ChartType != SeriesChartType.FastPoint)
                            g.DrawLines(pen, pts);
                        else
                            foreach (var p in pts)
                                g.FillEllipse(Brushes.Black, p.X - 2, p.Y - 2, 4, 4);
                    }
                }
                // labels of points (the value itself when the series shows values and is not a fast type)
                bool valueLabels = s.IsValueShownAsLabel && s.ChartType != SeriesChartType.FastLine && s.ChartType != SeriesChartType.FastPoint;
                using (var b = new SolidBrush(ForeColor))
                    for (int i = 0; i < s.Points.Count; i++)
                    {
                        var p = s.Points[i];
                        string label = !string.IsNullOrEmpty(p.Label) ? p.Label : valueLabels ? Axis.FormatValue(p.YValues[0], null) : null;
                        if (string.IsNullOrEmpty(label))
                            continue;
                        float px = (float)area.AxisX.ToPixel(p.XPosition(i), plot);
                        float py = (float)area.AxisY.ToPixel(p.YValues[0], plot);
                        var size = g.MeasureString(label, Font);
                        float lx = Math.Min(px + 4, plot.Right - size.Width);
                        g.DrawString(label, Font, b, Math.Max(plot.Left, lx), Math.Max(plot.Top, Math.Min(py, plot.Bottom - size.Height)));
                    }
            }
            g.Clip = clip;
        }

        private static readonly Color[] Palette = { Color.SteelBlue, Color.Tomato, Color.SeaGreen, Color.Goldenrod, Color.Purple, Color.HotPink };

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (ChartAreas.Count == 0 || Series.Count == 0)
                return;
            var area = ChartAreas[0];
            var plot = GetPlotRectangle(area);
            var result = new HitTestResult();
            // Only the first series in the first area is hit-tested, and only by its nearest
            // index. The real control hit-tests every series and element.
            if (plot.Contains(e.Location) && Series[0].Points.Count > 0)
            {
                double x = area.AxisX.FromPixel(e.X, plot);
                int index = (int)Math.Round(x) - 1;
                if (index >= 0 && index < Series[0].Points.Count)
                {
                    result.PointIndex = index;
                    result.Series = Series[0];
                    result.ChartElementType = ChartElementType.DataPoint;
                }
            }
            var args = new ToolTipEventArgs(e.X, e.Y, result.PointIndex >= 0 ? Series[0].Points[result.PointIndex].ToolTip : "", result);
            GetToolTipText?.Invoke(this, args);
            if (args.Text != _lastToolTip)
            {
                _lastToolTip = args.Text;
                _toolTip.SetToolTip(this, string.IsNullOrEmpty(args.Text) ? null : args.Text);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>A collection that tells its chart to repaint when it changes.</summary>
    public class ChartElementCollection<T> : Collection<T>
    {
        internal event EventHandler Changed;
        internal void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Attach(item); OnChanged(); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); Attach(item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }
        protected virtual void Attach(T item) { }
    }

    public class ChartAreaCollection : ChartElementCollection<ChartArea>
    {
        protected override void Attach(ChartArea item) { item.Owner = this; }
    }

    public class SeriesCollection : ChartElementCollection<Series>
    {
        protected override void Attach(Series item) { item.Points.Owner = this; }
    }

    public class TitleCollection : ChartElementCollection<Title> { }

    public class ChartArea
    {
        internal ChartAreaCollection Owner;
        public string Name { get; set; }
        public object Tag { get; set; }
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis { Vertical = true };
        /// <summary>
        /// The cursors only store their settings and nothing here draws them or handles selection.
        /// The real control shows a cursor and lets the user select when IsUserEnabled or
        /// IsUserSelectionEnabled is set.
        /// </summary>
        public Cursor CursorX { get; } = new Cursor();
        public Cursor CursorY { get; } = new Cursor();

        /// <summary>Fixes the ranges drawn: the axis' own Minimum/Maximum, or the data's when they are not set.</summary>
        internal void UpdateRanges(IList<Series> series)
        {
            var points = series.SelectMany(s => s.Points).ToList();
            int count = series.Count == 0 ? 0 : series.Max(s => s.Points.Count);
            double dataYMin = points.Count == 0 ? 0 : points.Min(p => p.YValues[0]);
            double dataYMax = points.Count == 0 ? 1 : points.Max(p => p.YValues[0]);
            // The data X range comes from the point count alone and ignores each point's XValue.
            // The real control scales the X axis to the X values.
            AxisX.SetActual(0, count + 1);
            AxisY.SetActual(dataYMin, dataYMax);
        }
    }

    public class Axis
    {
        private double _maximum = double.NaN, _minimum = double.NaN;
        internal double ActualMinimum, ActualMaximum;

        public double Maximum { get { return _maximum; } set { _maximum = value; } }
        public double Minimum { get { return _minimum; } set { _minimum = value; } }
        public double Interval { get; set; }
        /// <summary>
        /// IntervalType is stored but ignored, unlike the real axis, which steps by it.
        /// </summary>
        public DateTimeIntervalType IntervalType { get; set; }
        public string Title { get; set; } = "";
        public Font TitleFont { get; set; }
        public Color TitleForeColor { get; set; }
        /// <summary>
        /// TitleAlignment is ignored and axis titles are always centred, unlike the real control.
        /// </summary>
        public StringAlignment TitleAlignment { get; set; }
        public Grid MajorGrid { get; } = new Grid();
        public Grid MinorGrid { get; } = new Grid();
        public TickMark MajorTickMark { get; } = new TickMark();
        public AxisScaleBreakStyle ScaleBreakStyle { get; } = new AxisScaleBreakStyle();
        /// <summary>
        /// ScaleView and ScrollBar only hold their values: no zooming or scrolling happens here,
        /// unlike the real control.
        /// </summary>
        public AxisScaleView ScaleView { get; } = new AxisScaleView();
        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();
        public LabelStyle LabelStyle { get; set; } = new LabelStyle();

        /// <summary>Own Minimum/Maximum when they make a range, else the data's range.</summary>
        internal void SetActual(double dataMin, double dataMax)
        {
            // Minimum and Maximum are used only as a pair, with Maximum above Minimum. The real
            // axis honours either one when it is set alone.
            if (!double.IsNaN(_minimum) && !double.IsNaN(_maximum) && _maximum > _minimum)
            {
                ActualMinimum = _minimum;
                ActualMaximum = _maximum;
                return;
            }
            if (double.IsNaN(dataMin) || double.IsInfinity(dataMin)) dataMin = 0;
            if (double.IsNaN(dataMax) || double.IsInfinity(dataMax)) dataMax = dataMin + 1;
            if (dataMax <= dataMin)
            {
                dataMax = dataMin + Math.Max(1e-9, Math.Abs(dataMin) * 0.1 + 1e-3);
                dataMin -= (dataMax - dataMin);
            }
            ActualMinimum = dataMin;
            ActualMaximum = dataMax;
        }

        internal double ToPixel(double value, Rectangle plot)
        {
            double f = (value - ActualMinimum) / (ActualMaximum - ActualMinimum);
            if (double.IsNaN(f) || double.IsInfinity(f)) f = 0;
            f = Math.Max(-1, Math.Min(2, f));
            return Vertical ? plot.Bottom - f * plot.Height : plot.Left + f * plot.Width;
        }

        internal double FromPixel(int pixel, Rectangle plot)
        {
            double f = Vertical ? (plot.Bottom - pixel) / (double)plot.Height : (pixel - plot.Left) / (double)plot.Width;
            return ActualMinimum + f * (ActualMaximum - ActualMinimum);
        }

        internal bool Vertical;

        /// <summary>The step between grid lines: the given interval, or a round one giving about 8 lines.</summary>
        internal static double GridStep(double min, double max, double interval)
        {
            double range = max - min;
            // A set Interval is used only while it gives at most 25 lines. The real control uses
            // it as given.
            if (interval > 0 && range / interval <= 25)
                return interval;
            double raw = range / 8;
            double mag = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double norm = raw / mag;
            return (norm < 1.5 ? 1 : norm < 3.5 ? 2 : norm < 7.5 ? 5 : 10) * mag;
        }

        internal static string FormatValue(double v, string format)
        {
            if (Math.Abs(v) < 1e-12) v = 0;
            return string.IsNullOrEmpty(format) ? v.ToString("G5") : v.ToString(format);
        }
    }

    public class Grid { public Color LineColor { get; set; } }
    public class TickMark { public Color LineColor { get; set; } }
    public class AxisScaleBreakStyle { public Color LineColor { get; set; } }
    public class AxisScaleView { public bool Zoomable { get; set; } }
    public class LabelStyle { public string Format { get; set; } = ""; }

    public class AxisScrollBar
    {
        public double Size { get; set; }
        public bool IsPositionedInside { get; set; }
        public Color BackColor { get; set; }
        public Color ButtonColor { get; set; }
        public Color LineColor { get; set; }
    }

    public class Cursor
    {
        public bool IsUserEnabled { get; set; }
        public bool IsUserSelectionEnabled { get; set; }
        public double Interval { get; set; } = 1;
        public double Position { get; set; } = double.NaN;
    }

    public class Title
    {
        public string Name { get; set; }
        public string Text { get; set; } = "";
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
    }

    public class Series
    {
        private readonly Dictionary<string, string> _customProperties = new Dictionary<string, string>();

        public string Name { get; set; }
        public string ChartArea { get; set; }
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Column;
        public Color Color { get; set; }
        public int BorderWidth { get; set; } = 1;
        /// <summary>
        /// The value types are ignored, so DateTime values are drawn as plain numbers, unlike in
        /// the real control.
        /// </summary>
        public ChartValueType XValueType { get; set; }
        public ChartValueType YValueType { get; set; }
        public bool IsValueShownAsLabel { get; set; }
        public bool IsVisibleInLegend { get; set; } = true;
        public DataPointCollection Points { get; } = new DataPointCollection();

        public string this[string name]
        {
            get { string v; return _customProperties.TryGetValue(name, out v) ? v : null; }
            set { _customProperties[name] = value; }
        }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        internal SeriesCollection Owner;
        private void OnChanged() { Owner?.OnChanged(); }

        /// <summary>Adds a point with this Y value; it is drawn at X = its index + 1.</summary>
        public int AddY(double yValue)
        {
            Add(new DataPoint(0, yValue));
            return Count - 1;
        }

        protected override void InsertItem(int index, DataPoint item) { base.InsertItem(index, item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }
    }

    public class DataPoint
    {
        private readonly Dictionary<string, string> _customProperties = new Dictionary<string, string>();

        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public string AxisLabel { get; set; } = "";
        public string ToolTip { get; set; } = "";
        public string Label { get; set; } = "";
        /// <summary>
        /// LabelToolTip is stored only and is never shown, unlike in the real control.
        /// </summary>
        public string LabelToolTip { get; set; } = "";
        public object Tag { get; set; }

        public DataPoint() : this(0, 0) { }
        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new[] { yValue };
        }

        public string this[string name]
        {
            get { string v; return _customProperties.TryGetValue(name, out v) ? v : null; }
            set { _customProperties[name] = value; }
        }

        /// <summary>Points added without an X value are placed by index, as the real control does.</summary>
        internal double XPosition(int index) { return XValue != 0 ? XValue : index + 1; }
    }

    public class HitTestResult
    {
        public int PointIndex { get; set; } = -1;
        public Series Series { get; set; }
        public ChartElementType ChartElementType { get; set; }
    }

    public class ToolTipEventArgs : EventArgs
    {
        public ToolTipEventArgs(int x, int y, string text, HitTestResult result)
        {
            X = x;
            Y = y;
            Text = text;
            HitTestResult = result;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
        public string Text { get; set; }
        public HitTestResult HitTestResult { get; private set; }
    }

    /// <summary>Drawing surface handed to paint handlers: positions are in percent of the chart, as in the real control.</summary>
    public class ChartGraphics
    {
        private readonly Chart _chart;

        public ChartGraphics(Chart chart, Graphics graphics)
        {
            _chart = chart;
            Graphics = graphics;
        }

        public Graphics Graphics { get; private set; }

        public double GetPositionFromAxis(string chartAreaName, AxisName axis, double axisValue)
        {
            var area = _chart.ChartAreas.FirstOrDefault(a => a.Name == chartAreaName) ?? _chart.ChartAreas[0];
            var plot = _chart.GetPlotRectangle(area);
            return axis == AxisName.Y || axis == AxisName.Y2
                ? area.AxisY.ToPixel(axisValue, plot) * 100.0 / Math.Max(1, _chart.Height)
                : area.AxisX.ToPixel(axisValue, plot) * 100.0 / Math.Max(1, _chart.Width);
        }

        public PointF GetAbsolutePoint(PointF point)
        {
            return new PointF(point.X * _chart.Width / 100f, point.Y * _chart.Height / 100f);
        }
    }

    public class ChartPaintEventArgs : EventArgs
    {
        public ChartPaintEventArgs(Chart chart, object chartElement, ChartGraphics chartGraphics)
        {
            Chart = chart;
            ChartElement = chartElement;
            ChartGraphics = chartGraphics;
        }

        public Chart Chart { get; private set; }
        public object ChartElement { get; private set; }
        public ChartGraphics ChartGraphics { get; private set; }
    }
}
