/*
 * Enums for a chart's horizontal and vertical axis side, line pattern and series drawing style,
 * each with explicit integer values.
 */
namespace GLChart
{
    public enum HorizontalAxis
    {
        Top = 0,
        Bottom = 1
    }

    public enum LinePattern
    {
        None = 0,
        Dot = 1
    }

    public enum SeriesType
    {
        Line = 0,
        FatLine = 1,
        Dot = 2,
        Bar = 3,
        Area = 4
    }

    public enum VerticalAxis
    {
        Left = 0,
        Right = 1
    }
}
