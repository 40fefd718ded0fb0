/*
 * Checks the chart control's layout, legend hit testing, and horizontal zoom and drag. Chart
 * builds a 400 by 300 chart whose x axis runs 0 to 100 and y axis -10 to 10, with two series from
 * (0, 0) to (100, 5). Paint calls the protected OnPaint on a bitmap, which lays out axes and
 * legend without showing a window. Each test therefore paints before reading positions or
 * clicking, and mouse handlers are likewise called by reflection.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GLChart;
using Xunit;

namespace EnipTest.Tests
{
    public class GLChartTests
    {
        private static GLChart.GLChart Chart()
        {
            var chart = new GLChart.GLChart { Size = new Size(400, 300), HorizontalScroll = true };
            chart.Axes.Bottom.DateTime = false;
            chart.Axes.Bottom.Minimum = 0;
            chart.Axes.Bottom.Maximum = 100;
            chart.Axes.Left.Minimum = -10;
            chart.Axes.Left.Maximum = 10;
            foreach (var title in new[] { "Ua", "Ub" })
            {
                var s = new SeriesLine { Title = title };
                s.AddPoint(0, 0);
                s.AddPoint(100, 5);
                chart.SeriesCollection.Add(s);
            }
            return chart;
        }

        private static Bitmap Paint(GLChart.GLChart chart)
        {
            var bitmap = new Bitmap(chart.Width, chart.Height);
            using (var g = Graphics.FromImage(bitmap))
                Reflect.Call(chart, "OnPaint", new PaintEventArgs(g, chart.ClientRectangle));
            return bitmap;
        }

        [Fact]
        public void PaintLaysOutAxesOnThePlotArea()
        {
            using (var chart = Chart())
            {
                // Shift and interval are fractions of the x range: 0.25 and 0.5 show 25 to 75.
                chart.hScroll.Shift = 0.25;
                chart.hScroll.Interval = 0.5;
                using (var bitmap = Paint(chart))
                {
                    // Both series run through (50, 2.5) in red, over the grey grid line there.
                    int x = (int)chart.Axes.Bottom.ValueToScreen(50);
                    int y = (int)chart.Axes.Left.ValueToScreen(2.5);
                    // Checks the pixel and its two vertical neighbours to allow for rounding.
                    Assert.Contains(new[] { -1, 0, 1 }.Select(d => bitmap.GetPixel(x, y + d)), c => c.R > 200 && c.G < 60 && c.B < 60);
                }
                var left = chart.Axes.Left;
                var bottom = chart.Axes.Bottom;
                // The y axis is flipped: -10 lands on the bottom axis, 10 on the top, and 5 sits
                // above 0.
                Assert.Equal(bottom.Position, left.ValueToScreen(-10), 3);
                Assert.Equal(chart.Axes.Top.Position, left.ValueToScreen(10), 3);
                Assert.True(left.ValueToScreen(5) < left.ValueToScreen(0));
                // The visible x window, 25 to 75, spans the plot from the left axis to the right
                // axis.
                Assert.Equal(left.Position, bottom.ValueToScreen(25), 3);
                Assert.Equal(chart.Axes.Right.Position, bottom.ValueToScreen(75), 3);
                // ScreenToValue undoes ValueToScreen to within three decimals.
                Assert.Equal(60, bottom.ScreenToValue(bottom.ValueToScreen(60)), 3);
                Assert.InRange(bottom.Size, 200, 400);
            }
        }

        [Fact]
        public void LegendClickTogglesItsSeries()
        {
            using (var chart = Chart())
            {
                int clicks = 0;
                chart.ClickLegend += (s, e) => clicks++;
                Paint(chart);
                var entry = chart.SeriesCollection[1];
                // LegendRectangle is filled by painting, hence Paint first; the click goes to its
                // centre.
                var rect = Reflect.Get<RectangleF>(entry, "LegendRectangle");
                var click = new MouseEventArgs(MouseButtons.Left, 1, (int)(rect.Left + rect.Width / 2), (int)(rect.Top + rect.Height / 2), 0);
                Reflect.Call(chart, "OnMouseClick", click);
                // Only the clicked series is hidden; a second click shows it again, and each click
                // raises ClickLegend.
                Assert.False(entry.Visible);
                Assert.True(chart.SeriesCollection[0].Visible);
                Reflect.Call(chart, "OnMouseClick", click);
                Assert.True(entry.Visible);
                Assert.Equal(2, clicks);

                // With the legend hidden, the same spot no longer toggles anything.
                chart.Legend.Visible = false;
                Paint(chart);
                Reflect.Call(chart, "OnMouseClick", click);
                Assert.True(entry.Visible);
            }
        }

        [Fact]
        public void WheelAndDragStayInsideTheRange()
        {
            using (var chart = Chart())
            {
                int scrolls = 0;
                chart.OnScroll += (s, e) => scrolls++;
                Paint(chart);
                float x = chart.Axes.Bottom.ValueToScreen(50);
                // Wheeling out at full range leaves the interval at 1 and raises no scroll event.
                Reflect.Call(chart, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, (int)x, 100, -120));
                Assert.Equal(1, chart.hScroll.Interval);
                Assert.Equal(0, scrolls);

                // Three 120-unit notches in bring the interval to 0.512, which is 0.8 cubed, while
                // the point under the cursor stays put: at the middle, shift = 0.5 - 0.512 × 0.5 =
                // 0.244.
                Reflect.Call(chart, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, (int)x, 100, 360));
                Assert.Equal(0.512, chart.hScroll.Interval, 6);
                Assert.Equal(0.244, chart.hScroll.Shift, 2);

                Reflect.Call(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 200, 100, 0));
                // Dragging far past either edge clamps the window, first to the right end, where
                // shift = 1 - interval, then to the left end, where shift is 0.
                Reflect.Call(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, -2000, 100, 0));
                Assert.Equal(1 - chart.hScroll.Interval, chart.hScroll.Shift, 9);
                Reflect.Call(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 5000, 100, 0));
                Assert.Equal(0, chart.hScroll.Shift);
                // By the end three scroll events have been raised, none of them from the refused
                // zoom.
                Assert.Equal(3, scrolls);
            }
        }
    }
}
