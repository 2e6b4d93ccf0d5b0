using System;

namespace EscProgrammer
{
    /// <summary>
    /// A chart value that changed, with the name of the setting it belongs to.
    /// </summary>
    internal class GraphEventArgs : EventArgs
    {
        internal readonly double Value;
        internal readonly string Name;

        internal GraphEventArgs(double value, string name)
        {
            Value = value;
            Name = name;
        }
    }

    /// <summary>
    /// The chart's values when a drag ends.
    /// </summary>
    internal class UpdateEventArgs : EventArgs
    {
        internal readonly double MinimumBrake;
        internal readonly double MinimumDrive;
        internal readonly double DragBrake;

        internal UpdateEventArgs(double minimumBrake, double minimumDrive, double deadBand, double dragBrake)
        {
            MinimumBrake = minimumBrake;
            MinimumDrive = minimumDrive;
            DragBrake = dragBrake;
        }
    }

    /// <summary>
    /// The drag brake level set on the chart.
    /// </summary>
    internal class UpdateDBEventArgs : EventArgs
    {
        internal readonly double DragBrake;

        internal UpdateDBEventArgs(double dragBrake)
        {
            DragBrake = dragBrake;
        }
    }
}
