// Plain stand-in for the commercial Dundas chart control (Dundas.Charting.WinControl), which no
// package registry serves. It is written from its callers in src/ (ClsChartUpdate.cs and
// FrmCurveGraph.cs), draws plainly and is not the real library.

using System;
using System.Drawing;

namespace Dundas.Charting.WinControl
{
    /// <summary>Position in percent of the chart's client size; Auto means the whole chart.</summary>
    public class ElementPosition
    {
        public bool Auto { get; set; } = true;
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
    }

    /// <summary>A line across an area at Position (NaN: not drawn).</summary>
    public class ChartCursor
    {
        private readonly bool vertical;

        internal ChartCursor(bool vertical)
        {
            this.vertical = vertical;
        }

        /// <summary>True for CursorX (a vertical line at an X value).</summary>
        internal bool Vertical => vertical;

        public double Position { get; set; } = double.NaN;
        public AxisType AxisType { get; set; }
        public Color LineColor { get; set; } = Color.Red;
        public int LineWidth { get; set; } = 1;

        public void SetCursorPosition(double newPosition)
        {
            Position = newPosition;
        }

        // Style only.
        public bool AutoScroll { get; set; }
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
        public bool UserEnabled { get; set; }
        public bool UserSelection { get; set; }
    }

    public class Grid
    {
        public bool Enabled { get; set; } = true;
        public Color LineColor { get; set; }
        public ChartDashStyle LineStyle { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
    }

    public class TickMark
    {
        public bool Enabled { get; set; } = true;
        public bool Disabled { get; set; }
        public Color LineColor { get; set; }
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
    }

    public class LabelStyle
    {
        public bool Enabled { get; set; } = true;
        public Color FontColor { get; set; }
        public string Format { get; set; } = "";
        public Font Font { get; set; }
    }

    public class AxisScaleView
    {
        public bool Zoomable { get; set; }
    }

    public class AxisScaleBreakStyle
    {
        public double Spacing { get; set; }
    }

    internal enum AxisKind { X, Y, X2, Y2 }

    /// <summary>
    /// Maps values to pixels across its area's rectangle: X axes left to right, Y axes bottom to
    /// top, from Minimum to Maximum (Reverse flips). Unset Minimum/Maximum come from the series
    /// plotted in the area on this axis, from min(0, smallest) to the largest (0..1 if none).
    /// </summary>
    public class Axis
    {
        private readonly ChartArea area;
        private readonly AxisKind kind;

        internal Axis(ChartArea area, AxisKind kind)
        {
            this.area = area;
            this.kind = kind;
            MajorGrid = new Grid();
            MinorGrid = new Grid();
            MajorTickMark = new TickMark();
            MinorTickMark = new TickMark();
            LabelStyle = new LabelStyle();
            View = new AxisScaleView();
            ScaleBreakStyle = new AxisScaleBreakStyle();
        }

        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public bool Reverse { get; set; }

        private bool IsX => kind == AxisKind.X || kind == AxisKind.X2;

        /// <summary>Value at a pixel coordinate relative to the chart control.</summary>
        public double PixelPositionToValue(double position)
        {
            RectangleF r = area.PixelRectangle();
            GetRange(out double min, out double max);
            double size = IsX ? r.Width : r.Height;
            if (size <= 0) return min;
            double fraction = IsX ? (position - r.Left) / size : (r.Bottom - position) / size;
            if (Reverse) fraction = 1 - fraction;
            return min + fraction * (max - min);
        }

        internal float ValueToPixel(double value)
        {
            RectangleF r = area.PixelRectangle();
            GetRange(out double min, out double max);
            double fraction = (value - min) / (max - min);
            if (Reverse) fraction = 1 - fraction;
            return IsX ? (float)(r.Left + fraction * r.Width) : (float)(r.Bottom - fraction * r.Height);
        }

        internal void GetRange(out double min, out double max)
        {
            double low = double.PositiveInfinity, high = double.NegativeInfinity;
            if (double.IsNaN(Minimum) || double.IsNaN(Maximum))
            {
                foreach (Series s in area.PlottedSeries())
                {
                    if (!IsX && (s.YAxisType == AxisType.Secondary) != (kind == AxisKind.Y2)) continue;
                    for (int i = 0; i < s.Points.Count; i++)
                    {
                        double v = IsX ? s.Points[i].XValue : s.Points[i].YValues[0];
                        if (double.IsNaN(v)) continue;
                        low = Math.Min(low, v);
                        high = Math.Max(high, v);
                    }
                }
                if (double.IsInfinity(low) || !(high > Math.Min(0, low)))
                {
                    low = 0;
                    high = 1;
                }
                else
                {
                    low = Math.Min(0, low);
                }
            }
            min = double.IsNaN(Minimum) ? low : Minimum;
            max = double.IsNaN(Maximum) ? high : Maximum;
            if (!(max > min)) max = min + 1;
        }

        // Style only.
        public AxisEnabled Enabled { get; set; }
        public Grid MajorGrid { get; }
        public Grid MinorGrid { get; }
        public TickMark MajorTickMark { get; }
        public TickMark MinorTickMark { get; }
        public LabelStyle LabelStyle { get; }
        public AxisScaleView View { get; }
        public AxisScaleBreakStyle ScaleBreakStyle { get; }
        public bool Margin { get; set; } = true;
        public bool LabelsAutoFit { get; set; } = true;
        public int LabelsAutoFitMinFontSize { get; set; }
        public string Title { get; set; } = "";
        public Font TitleFont { get; set; }
        public IntervalAutoMode IntervalAutoMode { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public double Interval { get; set; }
        public ChartDashStyle LineStyle { get; set; }
        public Color LineColor { get; set; }
        public Color InterlacedColor { get; set; }
        public double Crossing { get; set; } = double.NaN;
    }

    /// <summary>A rectangle of the chart (Position, or that of the area named by AlignWithChartArea).</summary>
    public class ChartArea
    {
        public ChartArea()
        {
            AxisX = new Axis(this, AxisKind.X);
            AxisY = new Axis(this, AxisKind.Y);
            AxisX2 = new Axis(this, AxisKind.X2);
            AxisY2 = new Axis(this, AxisKind.Y2);
            Axes = new[] { AxisX, AxisY, AxisX2, AxisY2 };
            CursorX = new ChartCursor(true);
            CursorY = new ChartCursor(false);
            Position = new ElementPosition();
        }

        /// <summary>Set when the area is added to a chart's ChartAreas.</summary>
        internal Chart Chart { get; set; }

        public string Name { get; set; } = "";
        public ElementPosition Position { get; }
        public string AlignWithChartArea { get; set; } = "";
        public Axis AxisX { get; }
        public Axis AxisY { get; }
        public Axis AxisX2 { get; }
        public Axis AxisY2 { get; }
        public Axis[] Axes { get; }
        public ChartCursor CursorX { get; }
        public ChartCursor CursorY { get; }

        // Style only.
        public AreaAlignOrientation AlignOrientation { get; set; }
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public ChartDashStyle BorderStyle { get; set; }
        public int BorderWidth { get; set; } = 1;

        /// <summary>The area's rectangle in pixels, relative to the chart control.</summary>
        internal RectangleF PixelRectangle()
        {
            if (Chart == null) return RectangleF.Empty;
            ChartArea source = this;
            // Follow AlignWithChartArea (a few steps at most, so a loop cannot hang).
            for (int i = 0; i < 8 && !string.IsNullOrEmpty(source.AlignWithChartArea); i++)
            {
                ChartArea other = Chart.ChartAreas.Find(source.AlignWithChartArea);
                if (other == null || other == source) break;
                source = other;
            }
            Size client = Chart.ClientSize;
            ElementPosition p = source.Position;
            if (p.Auto) return new RectangleF(0, 0, client.Width, client.Height);
            return new RectangleF(p.X * client.Width / 100f, p.Y * client.Height / 100f,
                p.Width * client.Width / 100f, p.Height * client.Height / 100f);
        }

        /// <summary>Series of the chart drawn in this area ("" belongs to "Default").</summary>
        internal System.Collections.Generic.IEnumerable<Series> PlottedSeries()
        {
            if (Chart == null) yield break;
            foreach (Series s in Chart.Series.Items)
            {
                string areaName = string.IsNullOrEmpty(s.ChartArea) ? "Default" : s.ChartArea;
                if (areaName == Name) yield return s;
            }
        }
    }
}
