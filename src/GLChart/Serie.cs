/*
 * Every series type shares SeriesLine's storage of up to 1000 points in parallel X and Y arrays.
 * Each subclass overrides Type so code holding a SeriesLine can tell the kinds apart. The
 * subclasses add their own style fields and a default Title.
 */
using System;
using System.Drawing;

namespace GLChart
{
    public class SeriesLine
    {
        /// <summary>
        /// The subclasses override this; a plain SeriesLine reports Line.
        /// </summary>
        virtual internal SeriesType Type { get { return SeriesType.Line; } }


        public string Title;
        public bool Visible;
        public bool ShowInLegend;
        public HorizontalAxis HorizAxis = HorizontalAxis.Bottom;

        /// <summary>
        /// PointsX and PointsY are parallel arrays; only the first Count entries hold points.
        /// </summary>
        public double[] PointsX;
        public double[] PointsY;
        public Color Color;
        public bool Stairs;
        public VerticalAxis VertAxis;

        /// <summary>
        /// Number of stored points, 0 to the array length, advanced by AddPoint.
        /// </summary>
        public int Count;

        internal RectangleF LegendRectangle;

        public SeriesLine()
        {
            Visible = true;
            ShowInLegend = true;
            
            Color = Color.Red;

            Title = "Line";
            // Both arrays are fixed at 1000 entries, which caps how many points AddPoint accepts.
            PointsX = new double[1000];
            PointsY = new double[1000];
        }

        public void AddPoint(double x, double y)
        {
            // Once the arrays are full, further points are dropped without an error; the 1001st
            // call returns with nothing changed.
            if (Count >= PointsX.Length) return;
            PointsX[Count] = x;
            PointsY[Count] = y;
            Count++;
        }
    }

    public class SeriesFatLine : SeriesLine
    {
        override internal SeriesType Type { get { return SeriesType.FatLine; } }
        public LinePattern Pattern;
        public float Width;
        public SeriesFatLine()
        {
            // Width defaults to 1, where a plain field would otherwise start at 0.
            Width = 1;
            Title = "FatLine";
        }
    }

    public class SeriesDot : SeriesLine
    {
        override internal SeriesType Type { get { return SeriesType.Dot; } }
        public float DotSize;
        public SeriesDot()
        {
            // DotSize defaults to 1 for the same reason.
            DotSize = 1;
            Title = "Dot";
        }
    }

    public class SeriesBar : SeriesLine
    {
        override internal SeriesType Type { get { return SeriesType.Bar; } }
        public double Origin;
        public float BarWidth;
        public int StackGroup;

        public float OutlineWidth;
        public Color OutlineColor;
        
        internal int StackPos;
        internal int StackCount;
        internal float StackMaxWidth;

        public SeriesBar()
        {
            // BarWidth starts at 100. OutlineWidth and OutlineColor keep their default values.
            BarWidth = 100;
            Title = "Bar";
        }
    }

    public class SeriesArea : SeriesLine
    {
        override internal SeriesType Type { get { return SeriesType.Area; } }
        public double Origin;

        public float OutlineWidth;
        public Color OutlineColor;

        public SeriesArea()
        {
            Title = "Area";
        }
    }

}
