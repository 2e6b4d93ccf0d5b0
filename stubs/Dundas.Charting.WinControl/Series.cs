// Plain stand-in for the commercial Dundas chart control (Dundas.Charting.WinControl), which no
// package registry serves. It is written from its callers in src/ (ClsChartUpdate.cs and
// FrmCurveGraph.cs), draws plainly and is not the real library.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace Dundas.Charting.WinControl
{
    /// <summary>One point: an X value, one Y value, a label and name=value attributes.</summary>
    public class DataPoint
    {
        private readonly List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>();

        public DataPoint() { }

        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues[0] = yValue;
        }

        public double XValue { get; set; }
        public double[] YValues { get; set; } = new double[1];
        public string Label { get; set; } = "";
        public bool ShowLabelAsValue { get; set; }

        /// <summary>The attributes as "name=value", several joined by ", ".</summary>
        public string CustomAttributes
        {
            get
            {
                var parts = new List<string>();
                foreach (var a in attributes) parts.Add(a.Key + "=" + a.Value);
                return string.Join(", ", parts);
            }
        }

        /// <summary>Keeps the attribute; setting a name again replaces its value in place.</summary>
        public void SetAttribute(string name, string attributeValue)
        {
            for (int i = 0; i < attributes.Count; i++)
            {
                if (attributes[i].Key == name)
                {
                    attributes[i] = new KeyValuePair<string, string>(name, attributeValue);
                    return;
                }
            }
            attributes.Add(new KeyValuePair<string, string>(name, attributeValue));
        }

        public void SetValueY(params object[] yValue)
        {
            if (yValue.Length > YValues.Length)
            {
                var grown = new double[yValue.Length];
                Array.Copy(YValues, grown, YValues.Length);
                YValues = grown;
            }
            for (int i = 0; i < yValue.Length; i++)
                YValues[i] = Convert.ToDouble(yValue[i], CultureInfo.InvariantCulture);
        }

        public double GetValueY(int yIndex)
        {
            return YValues[yIndex];
        }
    }

    public class DataPointCollection
    {
        private readonly List<DataPoint> points = new List<DataPoint>();

        internal DataPointCollection() { }

        public int Count => points.Count;

        public DataPoint this[int index] => points[index];

        public void Add(DataPoint point)
        {
            points.Add(point);
        }

        public int AddXY(double xValue, double yValue)
        {
            points.Add(new DataPoint(xValue, yValue));
            return points.Count - 1;
        }

        public void Clear()
        {
            points.Clear();
        }
    }

    public class EmptyPointStyle
    {
        public Color Color { get; set; }
    }

    /// <summary>A list of points drawn in the chart area named by ChartArea ("" means "Default").</summary>
    public class Series
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();

        public Series()
        {
            Points = new DataPointCollection();
            EmptyPointStyle = new EmptyPointStyle();
        }

        public string Name { get; set; } = "";
        public string ChartArea { get; set; } = "";
        public DataPointCollection Points { get; }
        public AxisType YAxisType { get; set; }
        public Color Color { get; set; }
        public int BorderWidth { get; set; }
        public bool ShowLabelAsValue { get; set; }
        public Font Font { get; set; }
        public Color FontColor { get; set; }
        public string CustomAttributes { get; set; } = "";

        /// <summary>Keeps named attributes such as series["LabelStyle"] = "TopRight".</summary>
        public string this[string name]
        {
            get { return attributes.TryGetValue(name, out var v) ? v : null; }
            set { attributes[name] = value; }
        }

        // Style only: kept, not drawn.
        public SeriesChartType Type { get; set; }
        public string ChartType { get; set; } = "";
        public Color[] PaletteCustomColors { get; set; } = new Color[0];
        public ChartValueTypes XValueType { get; set; }
        public Color BackGradientEndColor { get; set; }
        public GradientType BackGradientType { get; set; }
        public Color BorderColor { get; set; }
        public EmptyPointStyle EmptyPointStyle { get; }
        public Color MarkerBorderColor { get; set; }
        public Color MarkerColor { get; set; }
        public MarkerStyle MarkerStyle { get; set; }
    }

    /// <summary>Kept but never drawn.</summary>
    public class Legend
    {
        public string Name { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public StringAlignment Alignment { get; set; }
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public LegendDocking Docking { get; set; }
        public Color FontColor { get; set; }
        public Color ShadowColor { get; set; }
        public int ShadowOffset { get; set; }
    }

    /// <summary>Text drawn at the top or bottom of the chart, by Docking.</summary>
    public class Title
    {
        public Title()
        {
            Position = new ElementPosition();
        }

        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public Docking Docking { get; set; }
        public Color Color { get; set; }
        public Font Font { get; set; }

        // Style only: kept, not used for drawing.
        public bool DockInsideChartArea { get; set; }
        public ElementPosition Position { get; }
        public ContentAlignment Alignment { get; set; }
    }
}
