/*
 * Axis maps chart values to screen positions and back through a linear scale built from
 * ScreenStart, Size, Sign and the visible range. None of these except Sign are set here.
 * AxesCollection creates four axes, reverses the Left and Right ones, and seeds the Left range and
 * a ten-second Bottom date range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GLChart
{
    public class Axis
    {
        public bool DateTime;
        public bool Automatic;
        public double Minimum;
        public double Maximum;
        public double Increment;
        public bool Logarithmic;
        public double LogBase=10;

        public float Width = 2;
        public float Size;
        public float Position;
        public double LabelsStep;
        public string LabelsFormat;
        public Color GridColor = Color.FromArgb(64, 64, 64);
        public Color MinorGridColor = Color.FromArgb(32, 32, 32);
        public int MinorTickCount=0;
        
        internal float ScreenStart;
        internal double VisibleMinimum;
        internal double VisibleMaximum;
        /// <summary>
        /// With -1, ScreenStart maps to VisibleMinimum and values grow toward smaller positions.
        /// </summary>
        internal float Sign=1;
        internal float MinorTickStep;
        internal List<float> LabelsPos = new List<float>();
        internal List<string> LabelsValues = new List<string>();
        internal List<double> LabelsCashe = new List<double>();
        
        
        public double ScreenToValue(float pos)
        {
            var domain = VisibleMaximum - VisibleMinimum;
            // Example: visible 0..10, ScreenStart 100, Size 200, Sign 1: pos 200 gives 0 +
            // 10*100/200 = 5. Size must be nonzero.
            return VisibleMinimum + Sign * domain * (pos - ScreenStart) / Size;
        }

        public float ValueToScreen(double value)
        {
            var domain = VisibleMaximum - VisibleMinimum;
            // Inverse of ScreenToValue. The visible range must not be empty, or the division by
            // domain yields infinity or NaN.
            var pos = ScreenStart + Sign * Size * (value - VisibleMinimum) / domain;
            return (float)pos;
        }
    }

    public class AxesCollection
    {
               

        public Axis Left = new Axis();
        public Axis Right = new Axis();
        public Axis Top = new Axis();
        public Axis Bottom = new Axis();

        public AxesCollection()
        {
            Right.Sign = -1;
            Left.Sign = -1; 
            Left.Minimum = 0.6822; Left.Maximum = 10.7033;
            Bottom.DateTime = true;
            // Dates are stored as OLE Automation fractional days, so ten seconds spans about
            // 0.000116 units.
            Bottom.Minimum = DateTime.UtcNow.AddSeconds(-10).ToOADate();
            Bottom.Maximum = DateTime.UtcNow.ToOADate();

        }

    }
}
