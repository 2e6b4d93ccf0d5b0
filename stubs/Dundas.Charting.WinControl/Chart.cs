// Plain stand-in for the commercial Dundas chart control (Dundas.Charting.WinControl), which no
// package registry serves. It is written from its callers in src/ (ClsChartUpdate.cs and
// FrmCurveGraph.cs), draws plainly and is not the real library.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace Dundas.Charting.WinControl
{
    /// <summary>Items found by index or by Name, in the order added.</summary>
    public class ElementCollection<T> where T : class
    {
        private readonly List<T> items = new List<T>();
        private readonly Func<T, string> nameOf;
        private readonly Action<T> onAdd;

        internal ElementCollection(Func<T, string> nameOf, Action<T> onAdd)
        {
            this.nameOf = nameOf;
            this.onAdd = onAdd;
        }

        internal List<T> Items => items;

        public T this[int index] => items[index];

        public T this[string name]
        {
            get
            {
                T item = Find(name);
                if (item == null) throw new ArgumentException("No chart element named '" + name + "'.", nameof(name));
                return item;
            }
        }

        public void Add(T item)
        {
            items.Add(item);
            onAdd?.Invoke(item);
        }

        internal T Find(string name)
        {
            foreach (T item in items)
                if (nameOf(item) == name) return item;
            return null;
        }
    }

    public class HitTestResult
    {
        public ChartElementType ChartElementType { get; internal set; }
        public object Object { get; internal set; }
        public ChartArea ChartArea { get; internal set; }
        public Series Series { get; internal set; }
    }

    public class BorderSkin
    {
        public Color FrameBackGradientEndColor { get; set; }
        public Color PageColor { get; set; }
        public BorderSkinStyle SkinStyle { get; set; }
    }

    /// <summary>
    /// The chart control: areas (rectangles with axes and cursors), series of points drawn as
    /// straight lines with markers and labels, and titles drawn as text at the top or bottom.
    /// </summary>
    public class Chart : Control, ISupportInitialize
    {
        private const float MarkerRadius = 4f;
        private const float HitRadius = 6f;

        public Chart()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            ChartAreas = new ElementCollection<ChartArea>(a => a.Name, a => a.Chart = this);
            Series = new ElementCollection<Series>(s => s.Name, null);
            Titles = new ElementCollection<Title>(t => t.Name, null);
            Legends = new ElementCollection<Legend>(l => l.Name, null);
            BorderSkin = new BorderSkin();
        }

        public ElementCollection<ChartArea> ChartAreas { get; }
        public ElementCollection<Series> Series { get; }
        public ElementCollection<Title> Titles { get; }
        public ElementCollection<Legend> Legends { get; }

        public void BeginInit() { }
        public void EndInit() { }

        // Style only.
        public bool AlwaysRecreateHotregions { get; set; }
        public AntiAliasing AntiAliasing { get; set; }
        public Color BackGradientEndColor { get; set; }
        public Color BackImageTranspColor { get; set; }
        public Color BorderLineColor { get; set; }
        public ChartDashStyle BorderLineStyle { get; set; }
        public int BorderLineWidth { get; set; }
        public BorderSkin BorderSkin { get; }
        public ChartColorPalette Palette { get; set; }

        /// <summary>
        /// The data point whose marker is nearest to (x, y) within 6 px (later series win ties),
        /// else Nothing with the last-added area that contains (x, y), or null.
        /// </summary>
        public HitTestResult HitTest(int x, int y)
        {
            var result = new HitTestResult { ChartElementType = ChartElementType.Nothing };
            float best = HitRadius;
            for (int si = Series.Items.Count - 1; si >= 0; si--)
            {
                Series s = Series.Items[si];
                ChartArea area = AreaOf(s);
                if (area == null) continue;
                for (int i = 0; i < s.Points.Count; i++)
                {
                    PointF p = PointPixel(area, s, s.Points[i]);
                    float d = (float)Math.Sqrt((p.X - x) * (p.X - x) + (p.Y - y) * (p.Y - y));
                    if (d < best || (d == best && result.Object == null))
                    {
                        best = d;
                        result.ChartElementType = ChartElementType.DataPoint;
                        result.Object = s.Points[i];
                        result.ChartArea = area;
                        result.Series = s;
                    }
                }
            }
            if (result.Object != null) return result;
            for (int ai = ChartAreas.Items.Count - 1; ai >= 0; ai--)
            {
                if (ChartAreas.Items[ai].PixelRectangle().Contains(x, y))
                {
                    result.ChartArea = ChartAreas.Items[ai];
                    break;
                }
            }
            return result;
        }

        private ChartArea AreaOf(Series s)
        {
            return ChartAreas.Find(string.IsNullOrEmpty(s.ChartArea) ? "Default" : s.ChartArea);
        }

        private static PointF PointPixel(ChartArea area, Series s, DataPoint point)
        {
            Axis yAxis = s.YAxisType == AxisType.Secondary ? area.AxisY2 : area.AxisY;
            return new PointF(area.AxisX.ValueToPixel(point.XValue), yAxis.ValueToPixel(point.YValues[0]));
        }

        /// <summary>
        /// This stub paints only series lines, markers, point labels, cursors and titles, with no
        /// axes, gridlines, tick labels, legends or border skin, unlike the real control, which
        /// draws those.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Anti-aliasing is always on in this stub, whatever the AntiAliasing property holds,
            // unlike the real control, which applies that setting.
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (var back = new SolidBrush(BackColor))
                g.FillRectangle(back, ClientRectangle);

            foreach (Series s in Series.Items)
            {
                ChartArea area = AreaOf(s);
                if (area == null || s.Points.Count == 0) continue;
                // A series without a Color is drawn black here and Palette is ignored, unlike the
                // real control, which gives such a series a color from its palette.
                Color color = s.Color.IsEmpty ? Color.Black : s.Color;
                var pixels = new PointF[s.Points.Count];
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i] = PointPixel(area, s, s.Points[i]);
                using (var pen = new Pen(color, s.BorderWidth > 0 ? s.BorderWidth : 2))
                {
                    if (pixels.Length > 1) g.DrawLines(pen, pixels);
                }
                using (var marker = new SolidBrush(color))
                using (var text = new SolidBrush(s.FontColor.IsEmpty ? ForeColor : s.FontColor))
                {
                    Font font = s.Font ?? Font;
                    for (int i = 0; i < pixels.Length; i++)
                    {
                        DataPoint p = s.Points[i];
                        g.FillEllipse(marker, pixels[i].X - MarkerRadius, pixels[i].Y - MarkerRadius,
                            2 * MarkerRadius, 2 * MarkerRadius);
                        string label = p.ShowLabelAsValue || s.ShowLabelAsValue
                            ? Math.Round(p.YValues[0]).ToString(CultureInfo.InvariantCulture)
                            : p.Label;
                        if (!string.IsNullOrEmpty(label))
                            g.DrawString(label, font, text, pixels[i].X + MarkerRadius, pixels[i].Y - MarkerRadius - font.Height);
                    }
                }
            }

            foreach (ChartArea area in ChartAreas.Items)
            {
                RectangleF r = area.PixelRectangle();
                foreach (ChartCursor c in new[] { area.CursorX, area.CursorY })
                {
                    if (double.IsNaN(c.Position)) continue;
                    using (var pen = new Pen(c.LineColor, Math.Max(1, c.LineWidth)))
                    {
                        if (c.Vertical)
                        {
                            Axis axis = c.AxisType == AxisType.Secondary ? area.AxisX2 : area.AxisX;
                            float px = axis.ValueToPixel(c.Position);
                            g.DrawLine(pen, px, r.Top, px, r.Bottom);
                        }
                        else
                        {
                            Axis axis = c.AxisType == AxisType.Secondary ? area.AxisY2 : area.AxisY;
                            float py = axis.ValueToPixel(c.Position);
                            g.DrawLine(pen, r.Left, py, r.Right, py);
                        }
                    }
                }
            }

            float top = 2, bottom = ClientSize.Height - 2;
            foreach (Title t in Titles.Items)
            {
                if (string.IsNullOrEmpty(t.Text)) continue;
                Font font = t.Font ?? Font;
                SizeF size = g.MeasureString(t.Text, font);
                float x = (ClientSize.Width - size.Width) / 2;
                float y;
                if (t.Docking == Docking.Bottom)
                {
                    bottom -= size.Height;
                    y = bottom;
                }
                else
                {
                    y = top;
                    top += size.Height;
                }
                using (var brush = new SolidBrush(t.Color.IsEmpty ? ForeColor : t.Color))
                    g.DrawString(t.Text, font, brush, x, y);
            }
            base.OnPaint(e);
        }
    }
}
