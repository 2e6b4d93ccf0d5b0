// Plain stand-in for the commercial Dundas chart control (Dundas.Charting.WinControl), which no
// package registry serves. It is written from its callers in src/ (ClsChartUpdate.cs and
// FrmCurveGraph.cs), draws plainly and is not the real library. Enums hold only the members
// those callers name.

namespace Dundas.Charting.WinControl
{
    public enum AreaAlignOrientation { All = 1 }

    /// <summary>Value 0 (unnamed) stands for the automatic default.</summary>
    public enum AxisEnabled { False = 1 }

    /// <summary>Primary is the default for a series and a cursor.</summary>
    public enum AxisType { Primary = 0, Secondary = 1 }

    public enum DateTimeIntervalType { Number = 1 }

    public enum IntervalAutoMode { FixedCount = 1 }

    public enum ChartDashStyle { NotSet = 0, Solid = 1, Dot = 2 }

    /// <summary>Callers only cast a number to it; every series is drawn as straight lines.</summary>
    public enum SeriesChartType { }

    public enum Docking { Top = 0, Bottom = 1 }

    public enum LegendDocking { Bottom = 1 }

    public enum AntiAliasing { Graphics = 1 }

    public enum BorderSkinStyle { Emboss = 1 }

    public enum ChartColorPalette { Fire = 1 }

    public enum ChartValueTypes { Double = 1 }

    public enum GradientType { TopBottom = 1 }

    public enum MarkerStyle { Circle = 1 }

    public enum ChartElementType { Nothing = 0, DataPoint = 1 }
}
