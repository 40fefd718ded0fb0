/*
 * Plots live measurement data in a WinForms user control, in one of several modes picked from a
 * combo box: six sample curves, time series of meter readings, network throughput, or a phasor
 * diagram painted with GDI+. Callers push readings through UpdateMetersData, UpdateNetData and
 * SetStartPoint into a shared million-slot ring buffer (TMetersData), then call GraphDraw, which
 * runs the current mode's draw delegate. The time-series drawers binary-search the ring by time
 * for the scrolled window, thin it into min/max pairs that fit the chart width, and ease the
 * vertical axis toward new limits over 400 ms. Changing mode sets clearGraphs, so the next draw
 * resets series visibility and axes, and in meter and network modes also empties the buffer.
 * Settings persist in the shared config, and the buffer can be saved to or loaded from a gzip file
 * or exported as CSV.
 */
using GLChart;
using static EnipTest.Modbus;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;

namespace EnipTest.Controls
{
    public partial class GraphTab : UserControl
    {
        /// <summary>
        /// OpenGL's enum value for the 2-D texture target, passed to glBindTexture in HintDraw when
        /// the marker texture is bound and then unbound with texture 0.
        /// </summary>
        private const uint GL_TEXTURE_2D = 0x0DE1;

        /// <summary>
        /// Ring buffer shared by the update methods, which write one slot per sample, and the
        /// drawers, which read the window on screen. Only the index/count step is taken under the
        /// lock, after the slot has been filled. Loading a file replaces the whole object.
        /// </summary>
        public TMetersData metersData = new TMetersData();
        /// <summary>
        /// Last time a T sample was committed; T mode keeps at most one buffer slot per 5 seconds.
        /// </summary>
        private DateTime graphTUpdate = DateTime.Now;
        /// <summary>
        /// Start of the current throttle interval in UpdateMetersData.
        /// </summary>
        private DateTime metersUpdate = DateTime.Now;
        /// <summary>
        /// Last time DrawVectors asked for a repaint; vector repaints are limited to one per 100
        /// ms.
        /// </summary>
        private DateTime vectorsUpdate = DateTime.Now;
        /// <summary>
        /// Mode table built in the constructor. Its order matches cbGraph's items, so a combo index
        /// selects a descriptor directly.
        /// </summary>
        private readonly GraphModeDescriptor[] graphModes;
        /// <summary>
        /// Current mode. GraphDraw calls its onDraw, so the combo's change handler must set it
        /// before the first draw.
        /// </summary>
        public GraphModeDescriptor GraphMode { get; set; }
        /// <summary>
        /// Fallback axis limits used by UpdateMinMax when no visible sample set an extreme;
        /// DrawMeters zeroes them on reset.
        /// </summary>
        private double MaxValue;
        private double MinValue;
        private ENIPTestConfig config => ENIPTestConfig.source;
        /// <summary>
        /// Times each draw for the draw-time label in the statistics box.
        /// </summary>
        private readonly Stopwatch sw = new Stopwatch();
        /// <summary>
        /// Samples per curve in curve mode. DrawCurves rebuilds the X grid and the filters when
        /// this differs from the curves' current length, and it reads this many values from each
        /// row of points, which holds 162.
        /// </summary>
        public int pointsLen = 80;
        /// <summary>
        /// Raw samples for the six curves, in the order titled Ua, Ub, Uc, Ia, Ib, Ic. The caller
        /// fills them, and each row has 40 * 4 + 2 = 162 slots.
        /// </summary>
        public double[][] points = new double[6][];
        /// <summary>
        /// One DC-removal filter per curve, used while filter0Hz is on.
        /// </summary>
        private readonly Filter[] filters = new Filter[6];
        /// <summary>
        /// Six curve series for curve mode, indexed like points, filters and
        /// config.graph.showCurve.
        /// </summary>
        private readonly SeriesFatLine[] curves = new SeriesFatLine[6];
        /// <summary>
        /// Two-point stairs line used as a horizontal reference. It sits at 0 across the curve
        /// window and at 50 in F mode; DrawCurves and DrawMeters set its ends.
        /// </summary>
        private readonly SeriesLine lineBase;
        /// <summary>
        /// Four time series: phases A, B, C and the total, matching the four P rows of metersData.
        /// Network mode reuses the first two for TX and RX.
        /// </summary>
        private readonly SeriesLine[] meters = new SeriesLine[4];
        /// <summary>
        /// Largest absolute value over the visible curves in the last DrawCurves pass.
        /// </summary>
        private double pointsMax;
        /// <summary>
        /// Peak at which graphMax last changed in curve mode; the hysteresis in DrawCurves compares
        /// new peaks against it.
        /// </summary>
        private double pointOldMax = 100;
        /// <summary>
        /// Target axis limits. currentMax and currentMin ease toward them.
        /// </summary>
        private double graphMax = 100;
        private double graphMin = 100;
        /// <summary>
        /// Axis limits actually applied this frame.
        /// </summary>
        private double currentMax = 100;
        private double currentMin = 100;
        /// <summary>
        /// Start of the current 400 ms easing. It is reset on every frame where the limits already
        /// match the target.
        /// </summary>
        private DateTime currentMaxUpdateTime;
        /// <summary>
        /// Limits at the start of the easing, from which the current pair is interpolated.
        /// </summary>
        private double currentMaxLast = 100;
        private double currentMinLast = 100;
        /// <summary>
        /// Set on a mode change. The next draw reconfigures series and axes, and in time-series
        /// modes it also empties the buffer.
        /// </summary>
        bool clearGraphs;
        /// <summary>
        /// Graphics of the paint buffer. It is valid only during PictureBox1_Paint, where the
        /// vector helpers draw through it.
        /// </summary>
        private Graphics graphics;
        /// <summary>
        /// Shared pen for the vector painter. Its color, width, dash and caps change as the drawing
        /// proceeds.
        /// </summary>
        private readonly Pen pen = new Pen(Color.FromArgb(60, 60, 60));
        private readonly Font font = new Font("Tahoma", 10);
        /// <summary>
        /// Phasors for the vector diagram, set by the caller. Even slots are drawn as voltages and
        /// odd slots as currents.
        /// </summary>
        public System.Windows.Vector[] UIvectors = new System.Windows.Vector[6];
        /// <summary>
        /// Centre and radius of the diagram in pixels, set at the start of DrawVectorsPaint before
        /// any vector helper runs.
        /// </summary>
        private int cx;
        private int cy;
        private int radius;
        /// <summary>
        /// Per-phase colors for the vector diagram; the drawers index the first three by phase.
        /// </summary>
        private readonly Color[] vcolors = new Color[]{
            Color.Yellow,
            Color.Green,
            Color.Red,
            Color.Yellow,
            Color.Green,
            Color.Red};

        /// <summary>
        /// Builds the chart series once (reference line, six curves, four meter series), wires the
        /// chart events, builds the mode table, then restores saved settings, which selects a mode
        /// and draws.
        /// </summary>
        public GraphTab()
        {
            InitializeComponent();
            // Replaces the design-time type with the live locale object, so the bound labels and
            // buttons show localized text.
            LocaleBindingSource.DataSource = Locale.Graph;
            groupBox4.Visible = false;

            // A config without a graph section gets a fresh Config with its defaults.
            if (config.graph == null)
                config.graph = new Config();
            lineBase = new SeriesLine
            {
                PointsX = new double[2],
                PointsY = new double[] { 50, 50 },
                Count = 2,
                Color = Color.FromArgb(200, 200, 200),
                ShowInLegend = false,
                Stairs = true
            };
            glChart1.SeriesCollection.Add(lineBase);

            // Curve titles: three voltages then three currents, in the order of points and
            // showCurve.
            string[] titles = new string[] { "Ua", "Ub", "Uc", "Ia", "Ib", "Ic" };
            // Currents use darker shades of the voltage colors; the meter series take the first
            // four entries.
            Color[] colors = new Color[]{
                Color.FromArgb(255, 255, 255, 0),
                Color.FromArgb(255, 0, 255, 0),
                Color.FromArgb(255, 255, 0, 0),
                Color.FromArgb(255, 192, 192, 0),
                Color.FromArgb(255, 0, 128, 0),
                Color.FromArgb(255, 192, 0, 0)
            };
            for (int i = 0; i < 6; i++)
            {
                filters[i] = new Filter();
                // 162 slots, so pointsLen may grow up to that length without reallocating.
                points[i] = new double[40 * 4 + 2];
                // Initial grid of 80 points 0.5 apart (0 to 39.5), matching the default pointsLen
                // of 80.
                curves[i] = new SeriesFatLine
                {
                    Title = titles[i],
                    Color = colors[i],
                    Width = 1.5F,
                    PointsX = Enumerable.Range(0, 80).Select(x => 0.5 * x).ToArray(),
                    PointsY = new double[80],
                    Count = 80
                };
                glChart1.SeriesCollection.Add(curves[i]);
            }

            // Meter series in P-row order, colored like the first four curves.
            for (int i = 0; i < meters.Length; i++)
            {
                meters[i] = new SeriesLine
                {
                    Color = colors[i]
                };
                glChart1.SeriesCollection.Add(meters[i]);
            }
            // The total series gets cyan instead of the fourth curve color.
            meters[3].Color = Color.FromArgb(0, 255, 255);

            // Right-click toggles the settings panel unless the wheel turned while the right
            // button was held. MouseDown marks the press, a wheel turn during it cancels the
            // click, and the click handler clears both flags.
            glChart1.MouseClick += GlChart1_MouseClick;
            glChart1.MouseDown += (s, e) =>
            {
                if (e.Button == MouseButtons.Right)
                    glChartMouseRighthDown = true;
            };
            glChart1.MouseWheel += (s, e) =>
            {
                if (glChartMouseRighthDown)
                    glChartCancelRigthClick = true;
            };
            glChart1.ClickLegend += GlChart1_ClickLegend;
            // Scrolling changes the visible window, so the thinned series must be rebuilt.
            glChart1.OnScroll += (s, e) => GraphDraw();

            // Hover marker: HintMouseMove picks the nearest sample, and HintDraw paints it inside
            // the chart's own render pass.
            glChart1.MouseMove += HintMouseMove;
            glChart1.UserDraw += HintDraw;
            glChart1.VerticalScroll = true;
            glChart1.HorizontalScroll = true;

            // The marker texture needs a working GL context. Without one, HintInit is skipped and
            // hintFont stays null.
            if (glChart1.GLOK)
                HintInit();

            // Mode table. The meter mode names are the keys that UpdateMetersData, DrawMeters and
            // export switch on, with extra handling for F and T.
            graphModes = new GraphModeDescriptor[]
            {
                new GraphModeDescriptor
                {
                    name = Locale.Graph.ADCSamples,
                    type = GraphModeType.Curves,
                    onDraw = DrawCurves
                },
                new GraphModeDescriptor
                {
                    name = "U",
                    type = GraphModeType.MetersData,
                    onDraw = DrawMeters
                },
                new GraphModeDescriptor
                {
                    name = "U1",
                    type = GraphModeType.MetersData,
                    onDraw = DrawMeters
                },
                new GraphModeDescriptor
                {
                    name = "UL",
                    type = GraphModeType.MetersData,
                    onDraw = DrawMeters
                },
                new GraphModeDescriptor
                {
                    name = "UL1",
                    type = GraphModeType.MetersData,
                    onDraw = DrawMeters
                },
                new GraphModeDescriptor
                {
                    name = "I",
                    type = GraphModeType.MetersData,
                    onDraw = DrawMeters
                },
                new GraphModeDescriptor
                {
                    name = "I1",
                    type = GraphModeType.MetersData,
                    onDraw = DrawMeters
                },
                new GraphModeDescriptor
                {
                    name = "P",
                    type = GraphModeType.MetersData,
                    onDraw = DrawMeters
                },
                new GraphModeDescriptor
                {
                    name = "Q",
                    type = GraphModeType.MetersData,
                    onDraw = DrawMeters
                },
                new GraphModeDescriptor
                {
                    name = "S",
                    type = GraphModeType.MetersData,
                    onDraw = DrawMeters
                },
                new GraphModeDescriptor
                {
                    name = "F",
                    type = GraphModeType.MetersData,
                    onDraw = DrawMeters
                },
                new GraphModeDescriptor
                {
                    name = "T",
                    type = GraphModeType.MetersData,
                    onDraw = DrawMeters
                },
                new GraphModeDescriptor
                {
                    name = Locale.Graph.NetUsage,
                    type = GraphModeType.NetUsage,
                    onDraw = DrawNetUsage
                },
                new GraphModeDescriptor
                {
                    name = Locale.Graph.VectorDiagram,
                    type = GraphModeType.Vectors,
                    onDraw = DrawVectors
                }
            };
            // Combo items are added in table order, which CbGraph_SelectedIndexChanged relies on
            // when it indexes graphModes.
            cbGraph.Items.Clear();
            for (int i = 0; i < graphModes.Length; i++)
                cbGraph.Items.Add(graphModes[i].name);
            // Restores the saved mode by name. Setting SelectedIndex fires the change handler,
            // which sets GraphMode, so graphModes must already exist. An unknown name gives -1 and
            // falls back to the first mode.
            if (config.graph.type != null)
                cbGraph.SelectedIndex = cbGraph.Items.IndexOf(config.graph.type);
            if (cbGraph.SelectedIndex < 0)
                cbGraph.SelectedIndex = 0;
            // Setting these raises the CheckedChanged handlers when a value differs, and the
            // handlers write the same values back into config.
            cbShowLegend.Checked = config.graph.showLegend;
            cbFilterConst.Checked = config.graph.filter0Hz;
            cbRotateVectors.Checked = config.graph.rotateVectors;
            // NumericUpDown throws if the stored value lies outside the control's 0..100000 range.
            udUpdateTime.Value = config.graph.updateTime;
            // Makes the first draw set up series and axes for the restored mode.
            clearGraphs = true;
            // User painting with optimized double buffering and a full redraw on resize.
            SetStyle(ControlStyles.ContainerControl, false);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            // Draws once, so the chart shows its configured empty state before any data arrive.
            GraphDraw();
        }

        /// <summary>
        /// Single entry point for redraws, used after data are pushed and by the handlers after a
        /// setting changes.
        /// </summary>
        public void GraphDraw()
        {
            GraphMode.onDraw();
        }

        /// <summary>
        /// Binary search over the logical positions 0..count-1 of the ring (position 0 is Start)
        /// for one whose time is near the given OA date. The loop stops when first and last are
        /// adjacent and returns the last midpoint, so callers widen the result by -1 and +2. With
        /// count 0, 1 or 2 no step runs, and it returns count - 1, or 0 when empty.
        /// </summary>
        private int FindPoint(double time)
        {
            int first = 0;
            int last = metersData.count - 1;
            if (last < 0)
                last = 0;
            int mid = last;
            while (Math.Abs(first - last) > 1)
            {
                mid = (first + last) / 2;
                // Logical position to physical slot. Example: Start 999990, mid 20 and max 1000000
                // give slot 10.
                int idx = (metersData.Start + mid) % metersData.max;
                if (metersData.time[idx] > time)
                    last = mid;
                else
                    first = mid;
            }
            return mid;
        }

        /// <summary>
        /// Rebuilds one meter series from the ring. It finds the visible time window from the
        /// horizontal scroll, splits it into buckets of byScale samples, and emits each bucket's
        /// maximum and minimum at the bucket's first time, so spikes survive thinning. It widens
        /// sampleMin/sampleMax for the axis, points the series at the avP/avTime buffers and adds
        /// its point count to avCount.
        /// </summary>
        private void UpdateAvPoints(int mIndex, ref double sampleMin, ref double sampleMax)
        {
            double xSize = glChart1.Axes.Bottom.Maximum - glChart1.Axes.Bottom.Minimum;
            // hScroll.Shift and Interval are fractions of the full span. Example: a span of 10
            // with Shift 0.2 and Interval 0.5 shows 2..7 past the axis minimum.
            double sxMin = glChart1.Axes.Bottom.Minimum + xSize * glChart1.hScroll.Shift;
            double sxMax = glChart1.Axes.Bottom.Minimum + xSize * (glChart1.hScroll.Shift + glChart1.hScroll.Interval);
            // One sample before and two after the found positions keep the line running to the
            // window edges.
            int first = FindPoint(sxMin) - 1;
            if (first < 0)
                first = 0;
            int last = FindPoint(sxMax) + 2;
            // Clamped to the buffer size.
            if (last > metersData.max)
                last = metersData.max;

            int samplesCount = last - first;
            if (samplesCount < 1)
                return;

            int start = (metersData.Start + first) % metersData.max;
            float[] P = metersData.P[mIndex];

            // Bucket size chosen for about two buckets per unit of the bottom axis Size. Example:
            // 100000 samples over Size 500 give 100000 / 1000 + 1 = 101 samples per bucket.
            int byScale = (int)(samplesCount / (glChart1.Axes.Bottom.Size * 2f) + 1);
            if (byScale <= 0)
                byScale = 1;

            int p = 0;
            while (samplesCount > 0)
            {
                float minV = float.PositiveInfinity;
                float maxV = float.NegativeInfinity;
                float staticV = 0;

                // Both points of a bucket take the time of its first sample.
                double ms = metersData.time[start];

                // Walks the ring physically, wrapping at max, until the bucket or the window is
                // used up.
                for (int i = 0; i < byScale && samplesCount > 0; i++, samplesCount--)
                {
                    float v = P[start];
                    if (++start >= metersData.max)
                        start = 0;

                    if (v > maxV)
                        maxV = v;
                    if (v < minV)
                        minV = v;

                    // Summed so that a NaN sample, such as a gap marker from SetStartPoint, makes
                    // the sum NaN.
                    staticV += v;
                }

                // A bucket holding any NaN, or whose min or max is infinite, becomes a NaN pair,
                // which breaks the line there. NaN compares false, so the extremes below stay
                // unchanged.
                if (float.IsNaN(staticV) || float.IsInfinity(minV) || float.IsInfinity(maxV))
                {
                    minV = float.NaN;
                    maxV = float.NaN;
                }

                if (maxV > sampleMax)
                    sampleMax = maxV;
                if (minV < sampleMin)
                    sampleMin = minV;

                // Max then min at the same time draws a vertical stroke covering the bucket's
                // range. The 8192-slot buffers cap a series at 4096 buckets, and output stops when
                // they are full.
                metersData.avP[mIndex][p] = maxV;
                metersData.avTime[mIndex][p] = ms;
                if (++p >= metersData.avTime[mIndex].Length)
                    break;

                metersData.avP[mIndex][p] = minV;
                metersData.avTime[mIndex][p] = ms;
                if (++p >= metersData.avTime[mIndex].Length)
                    break;
            }
            // The series shares these arrays, and Count limits how much of them is drawn.
            meters[mIndex].PointsX = metersData.avTime[mIndex];
            meters[mIndex].PointsY = metersData.avP[mIndex];
            meters[mIndex].Count = p;
            metersData.avCount += p;
        }

        /// <summary>
        /// Turns sample extremes into left/right axis limits with a margin and eases the displayed
        /// limits toward them over 400 ms. Sentinel values mean no visible sample set an extreme,
        /// so the saved MaxValue/MinValue are used instead. Example: settled at 100 with a new
        /// target of 200, the axis shows 100 + (200 - 100) / 400 * 100 = 125 after 100 ms, and 200
        /// from 400 ms on.
        /// </summary>
        private void UpdateMinMax(double sampleMin, double sampleMax)
        {
            if (sampleMax == Double.MinValue)
                sampleMax = MaxValue;
            if (sampleMin == Double.MaxValue)
                sampleMin = MinValue;
            // F gets a fixed ±0.05 margin instead of ±5%. Example: samples 10.00..10.02 give
            // 9.95..10.07.
            if (GraphMode.name != "F")
            {
                graphMax = sampleMax * 1.05;
                graphMin = sampleMin * 0.95;
            }
            else
            {
                graphMax = sampleMax + 0.05;
                graphMin = sampleMin - 0.05;
            }
            if (currentMax != graphMax || currentMin != graphMin)
            {
                // dt counts from the last frame at which the limits matched the target, so a
                // target that keeps moving keeps the easing running from that point.
                float dt = (float)Math.Abs(currentMaxUpdateTime.Subtract(DateTime.Now).TotalMilliseconds);
                currentMax = currentMaxLast + (graphMax - currentMaxLast) / 400 * dt;
                currentMin = currentMinLast + (graphMin - currentMinLast) / 400 * dt;
                if (dt > 400)
                {
                    currentMax = graphMax;
                    currentMin = graphMin;
                }
            }
            else
            {
                // Settled: records the time and limits as the base for the next easing.
                currentMaxUpdateTime = DateTime.Now;
                currentMaxLast = graphMax;
                currentMinLast = graphMin;
            }
            glChart1.Axes.Left.Maximum = currentMax;
            glChart1.Axes.Left.Minimum = currentMin;
            glChart1.Axes.Right.Maximum = currentMax;
            glChart1.Axes.Right.Minimum = currentMin;
        }

        /// <summary>
        /// Appends one network sample: the Ethernet TX/RX counters from the diagnostics and the
        /// current time. DrawNetUsage later turns differences between samples into rates. No P row
        /// is written here.
        /// </summary>
        public void UpdateNetData(MainForm.Diag diagnostic)
        {
            metersData.tx[metersData.index] = diagnostic.EthTx;
            metersData.rx[metersData.index] = diagnostic.EthRx;
            metersData.time[metersData.index] = DateTime.Now.ToOADate();
            // The slot already holds its data when it is counted. count saturates at max, and
            // index wraps to 0, overwriting the oldest sample.
            lock (metersData)
            {
                if (metersData.count < metersData.max)
                    metersData.count++;
                if (++metersData.index >= metersData.max)
                    metersData.index = 0;
            }
        }

        /// <summary>
        /// Stores one row of readings for the current meter mode, at most once per
        /// config.graph.updateTime milliseconds and never more often than every 20 ms. Other modes
        /// ignore the data.
        /// </summary>
        public void UpdateMetersData(Data data)
        {
            // A clock set backwards would make the interval negative and block updates until it
            // caught up, so the interval restarts.
            if (DateTime.Now.Subtract(metersUpdate).TotalMilliseconds < 0)
                metersUpdate = DateTime.Now;
            int msLimit = config.graph.updateTime;
            if (msLimit < 20)
                msLimit = 20;
            if (DateTime.Now.Subtract(metersUpdate).TotalMilliseconds < msLimit)
                return;
            metersUpdate = DateTime.Now;
            if (GraphMode.type == GraphModeType.MetersData)
            {
                float Pa, Pb, Pc, Ptot;
                switch (GraphMode.name)
                {
                    // Modes without a mapping store zeros.
                    default:
                        Pa = Pb = Pc = Ptot = 0;
                        break;
                    case "U":
                        Pa = data.Ua;
                        Pb = data.Ub;
                        Pc = data.Uc;
                        Ptot = data.U;
                        break;
                    case "U1":
                        Pa = data.Ua1;
                        Pb = data.Ub1;
                        Pc = data.Uc1;
                        Ptot = data.U1;
                        break;
                    case "UL":
                        Pa = data.Uab;
                        Pb = data.Ubc;
                        Pc = data.Uca;
                        Ptot = data.Ul;
                        break;
                    case "UL1":
                        Pa = data.Uab1;
                        Pb = data.Ubc1;
                        Pc = data.Uca1;
                        Ptot = data.Ul1;
                        break;
                    case "I":
                        Pa = data.Ia;
                        Pb = data.Ib;
                        Pc = data.Ic;
                        Ptot = data.I;
                        break;
                    case "I1":
                        Pa = data.Ia1;
                        Pb = data.Ib1;
                        Pc = data.Ic1;
                        Ptot = data.I1;
                        break;
                    case "P":
                        Pa = data.Pa;
                        Pb = data.Pb;
                        Pc = data.Pc;
                        Ptot = data.P;
                        break;
                    case "Q":
                        Pa = data.Qa;
                        Pb = data.Qb;
                        Pc = data.Qc;
                        Ptot = data.Q;
                        break;
                    case "S":
                        Pa = data.Sa;
                        Pb = data.Sb;
                        Pc = data.Sc;
                        Ptot = data.S;
                        break;
                    case "F":
                        // Single-value modes copy the value into all four rows; export and the F/T
                        // displays read row 3.
                        Pa = Pb = Pc = Ptot = data.F;
                        break;
                    case "T":
                        Pa = Pb = Pc = Ptot = data.T;
                        break;
                }
                TMetersData md = metersData;
                md.P[0][md.index] = Pa;
                md.P[1][md.index] = Pb;
                md.P[2][md.index] = Pc;
                md.P[3][md.index] = Ptot;
                md.time[md.index] = DateTime.Now.ToOADate();
                // T keeps one committed sample per 5 s. Between commits the current slot is
                // rewritten without advancing, so the newest reading replaces the earlier one. A
                // clock moved backwards (ms <= 0) commits at once.
                if (GraphMode.name == "T")
                {
                    double ms = DateTime.Now.Subtract(graphTUpdate).TotalMilliseconds;
                    if (ms > 0 && ms < 5000)
                        return;
                    graphTUpdate = DateTime.Now;
                }
                lock (metersData)
                {
                    if (metersData.count < metersData.max)
                        metersData.count++;
                    if (++metersData.index >= metersData.max)
                        metersData.index = 0;
                }
            }
        }

        /// <summary>
        /// In meter modes, appends a NaN row so the line breaks there instead of joining the
        /// readings on either side; UpdateAvPoints turns any bucket containing it into a gap. Does
        /// nothing on an empty buffer or in other modes.
        /// </summary>
        public void SetStartPoint()
        {
            if (metersData.count == 0)
                return;
            if (GraphMode.type != GraphModeType.MetersData)
                return;
            int idx = metersData.index;
            metersData.P[0][idx] = Single.NaN;
            metersData.P[1][idx] = Single.NaN;
            metersData.P[2][idx] = Single.NaN;
            metersData.P[3][idx] = Single.NaN;
            metersData.rx[idx] = 0;
            metersData.rx[idx] = 0;
            // The marker still gets a time, so the buffer stays ordered for the binary search.
            metersData.time[idx] = DateTime.Now.ToOADate();
            lock (metersData)
            {
                if (metersData.count < metersData.max)
                    metersData.count++;
                if (++metersData.index >= metersData.max)
                    metersData.index = 0;
            }
        }

        /// <summary>
        /// Draws the meter time series. On a mode change it resets series visibility, titles, axes
        /// and the buffer. It then fits the bottom axis to the buffered time range, rebuilds each
        /// visible series for the scrolled window, sets the vertical limits and reports statistics.
        /// </summary>
        private void DrawMeters()
        {
            sw.Reset();
            sw.Start();
            if (clearGraphs)
            {
                for (int i = 0; i < 4; i++)
                {
                    // Visibility comes from the saved per-series flags, which GlChart1_ClickLegend
                    // keeps up to date.
                    meters[i].Visible = config.graph.showMeters[i];
                    meters[i].ShowInLegend = true;
                }
                // Restores the two colors that DrawNetUsage overrides.
                meters[0].Color = Color.FromArgb(255, 255, 255, 0);
                meters[1].Color = Color.FromArgb(255, 0, 255, 0);
                lineBase.Visible = false;
                lineBase.PointsY[0] = 50;
                lineBase.PointsY[1] = 50;
                foreach (SeriesFatLine graph in curves)
                {
                    graph.Visible = false;
                    graph.ShowInLegend = false;
                }
                // Emptying the buffer keeps data stored under the previous mode from being drawn
                // with the new mode's titles.
                metersData.index = 0;
                metersData.count = 0;
                MaxValue = 0;
                MinValue = 0;
                glChart1.Axes.Bottom.DateTime = true;
                glChart1.Axes.Left.Maximum = 0;
                glChart1.Axes.Left.Minimum = 0;
                glChart1.Axes.Left.Increment = 0;
                glChart1.Axes.Left.LabelsFormat = null;

                string[] su = new string[] { "a", "b", "c" };
                string[] suL = new string[] { "ab", "bc", "ca" };
                // Placeholders for names not matched below.
                string prefix = "-";
                string[] suTitles = su;
                string Unit = "-";
                string TotTitle = Locale.MetersTable.Avg;
                // Builds titles as prefix, phase suffix and unit; for example, UL gives Uab, Ubc
                // and Uca in volts. Power modes label the fourth series as a sum and the others as
                // an average.
                switch (GraphMode.name)
                {
                    case "U":
                        prefix = "U";
                        Unit = Locale.Units.V;
                        break;
                    case "U1":
                        prefix = "U1";
                        Unit = Locale.Units.V;
                        break;
                    case "UL":
                        prefix = "U";
                        Unit = Locale.Units.V;
                        suTitles = suL;
                        break;
                    case "UL1":
                        prefix = "U1";
                        Unit = Locale.Units.V;
                        suTitles = suL;
                        break;
                    case "I":
                        prefix = "I";
                        Unit = Locale.Units.A;
                        break;
                    case "I1":
                        prefix = "I1";
                        Unit = Locale.Units.A;
                        break;
                    case "P":
                        prefix = "P";
                        Unit = Locale.Units.Watt;
                        TotTitle = Locale.MetersTable.Summ;
                        break;
                    case "Q":
                        prefix = "Q";
                        Unit = Locale.Units.Var;
                        TotTitle = Locale.MetersTable.Summ;
                        break;
                    case "S":
                        prefix = "S";
                        Unit = Locale.Units.VA;
                        TotTitle = Locale.MetersTable.Summ;
                        break;
                    // F shows only the total series plus the reference line, with axis labels to
                    // three decimals.
                    case "F":
                        for (int i = 0; i < 3; i++)
                        {
                            meters[i].Visible = false;
                            meters[i].ShowInLegend = false;
                        }
                        prefix = "F";
                        Unit = Locale.Units.Hz;
                        TotTitle = "";
                        meters[3].Visible = true;
                        lineBase.Visible = true;
                        glChart1.Axes.Left.Increment = 0.001;
                        glChart1.Axes.Left.LabelsFormat = "0.000";
                        break;
                    // T shows only the total series.
                    case "T":
                        for (int i = 0; i < 3; i++)
                        {
                            meters[i].Visible = false;
                            meters[i].ShowInLegend = false;
                        }
                        prefix = "T";
                        Unit = "°C";
                        TotTitle = "";
                        break;
                }
                meters[0].Title = prefix + suTitles[0] + ", " + Unit;
                meters[1].Title = prefix + suTitles[1] + ", " + Unit;
                meters[2].Title = prefix + suTitles[2] + ", " + Unit;
                meters[3].Title = prefix + TotTitle + ", " + Unit;
                clearGraphs = false;
            }
            double MinSample = Double.MaxValue;
            double MaxSample = Double.MinValue;
            metersData.avCount = 0;
            // The axis spans the whole buffer, oldest to newest; the scroll position then selects
            // the visible part.
            glChart1.Axes.Bottom.Minimum = metersData.time[metersData.Start];
            glChart1.Axes.Bottom.Maximum = metersData.time[metersData.End];
            for (int index = 0; index < 4; index++)
            {
                if (meters[index].Visible)
                    UpdateAvPoints(index, ref MinSample, ref MaxSample);
            }
            UpdateMinMax(MinSample, MaxSample);
            // With nothing visible, a single zero point at the current time goes into series 0's
            // buffer, and avCount becomes 1.
            if (metersData.avCount == 0)
            {
                metersData.avP[0][metersData.avCount] = 0;
                metersData.avTime[0][metersData.avCount] = DateTime.Now.ToOADate();
                metersData.avCount = 1;
            }
            // The reference line spans the full time axis.
            lineBase.PointsX[0] = glChart1.Axes.Bottom.Minimum;
            lineBase.PointsX[1] = glChart1.Axes.Bottom.Maximum;
            glChart1.Invalidate();
            sw.Stop();

            lbPointsCnt.Text = "Points count: " + metersData.count.ToString();
            // Stopwatch ticks to milliseconds: ticks * 1000 / Frequency.
            lbDrawTime.Text = string.Format("Draw time, ms: {0:0.00}", 1000.0 * sw.ElapsedTicks / Stopwatch.Frequency);
            lbMaxValue.Text = "Visible points: " + metersData.avCount.ToString();
            lbMinValue.Text = "";
        }

        /// <summary>
        /// Draws the six sample curves on a fixed X grid with a symmetric vertical axis. Each pass
        /// optionally removes every curve's DC level with its filter, scales the samples and tracks
        /// the peak. It then picks a rounded axis limit with hysteresis that eases in over 400 ms.
        /// </summary>
        private void DrawCurves()
        {
            sw.Reset();
            sw.Start();
            if (clearGraphs)
            {
                for (int i = 0; i < meters.Length; i++)
                {
                    meters[i].Visible = false;
                    meters[i].ShowInLegend = false;
                }
                // Zero line across the whole curve window.
                lineBase.Visible = true;
                lineBase.PointsX[0] = 0;
                lineBase.PointsX[1] = 40 - 0.5;
                lineBase.PointsY[0] = 0;
                lineBase.PointsY[1] = 0;
                for (int i = 0; i < curves.Length; i++)
                {
                    curves[i].Visible = config.graph.showCurve[i];
                    curves[i].ShowInLegend = true;
                }
                glChart1.Axes.Left.Increment = 1;
                glChart1.Axes.Bottom.DateTime = false;
                glChart1.Axes.Bottom.Minimum = 0;
                glChart1.Axes.Bottom.Maximum = 40 - 0.5;
                currentMax = 0;
                pointOldMax = 0;
                graphMax = 4096;
                currentMaxLast = 4096;
                // An hour in the past makes dt exceed 400 on the next comparison, so the first
                // frame jumps straight to the computed limit.
                currentMaxUpdateTime = DateTime.Now - new TimeSpan(1, 0, 0);
                clearGraphs = false;
            }
            // Rebuilds the X grid when pointsLen changes, with spacing 20 / pp. Example: 80 points
            // at 0.5 span 0..39.5, and 160 points at 0.25 span 0..39.75.
            if (curves[0].PointsX.Length != pointsLen)
            {
                double pp;
                switch (pointsLen)
                {
                    default:
                        pp = 80;
                        break;
                    case 80:
                        pp = 40;
                        break;
                }
                for (int i = 0; i < 6; i++)
                {
                    curves[i].PointsX = Enumerable.Range(0, pointsLen).Select(x => 20 / pp * x).ToArray();
                    curves[i].PointsY = new double[pointsLen];
                    curves[i].Count = pointsLen;
                    // Half the curve length, so the filter's averaging windows are pointsLen,
                    // pointsLen and pointsLen / 2 samples; Clear drops history from the old
                    // length.
                    filters[i].N_0_5 = pointsLen / 2;
                    filters[i].Clear();
                }
                glChart1.Axes.Bottom.Minimum = 0;
                // Same end as the last grid point: 40 / 80 * 79 = 39.5.
                glChart1.Axes.Bottom.Maximum = 40.0 / pointsLen * (pointsLen - 1);
                lineBase.PointsX[0] = glChart1.Axes.Bottom.Minimum;
                lineBase.PointsX[1] = glChart1.Axes.Bottom.Maximum;
            }

            pointsMax = 0;
            // Divisor for the displayed values: 1 or 4, depending on the connected device's
            // software version and id.
            double axisScale = Device.softVer < 33949704 || Device.id == Device.PID.Panel ? 1 : 4;
            for (int index = 0; index < 6; index++)
            {
                if (curves[index].Visible)
                {
                    double hz0 = 0;
                    // Reads pointsLen values, the grid length, from each raw row.
                    for (int pointIndex = 0; pointIndex < curves[index].PointsX.Length; pointIndex++)
                    {
                        double point = points[index][pointIndex];
                        // hz0 stays 0 while filtering is off, so the raw value passes through. The
                        // filter keeps its state between passes, so consecutive frames form one
                        // continuous input stream.
                        if (config.graph.filter0Hz)
                            hz0 = filters[index].Process(point);
                        point -= hz0;

                        double saV = point / axisScale;
                        curves[index].PointsY[pointIndex] = saV;
                        saV = Math.Abs(saV);
                        if (saV > pointsMax)
                            pointsMax = saV;
                    }
                }
            }
            // Step by the peak's magnitude; the limit is the next multiple of the step above the
            // peak. Example: a peak of 2345 gives step 1000 and limit (2 + 1) * 1000 = 3000.
            float step;
            if (pointsMax > 10000)
                step = 10000;
            else if (pointsMax > 1000)
                step = 1000;
            else if (pointsMax > 100)
                step = 100;
            else
                step = 10;
            // Hysteresis: the limit grows when the peak rises by more than a step or passes the
            // limit, and shrinks only after the peak falls by more than a step, so small wobbles
            // do not rescale the axis.
            if (pointsMax > pointOldMax)
            {
                if (pointsMax - pointOldMax > step || pointsMax > graphMax)
                {
                    pointOldMax = pointsMax;
                    graphMax = ((int)(pointsMax / step) + 1) * step;
                }
            }
            else if (pointOldMax - pointsMax > step)
            {
                pointOldMax = pointsMax;
                graphMax = ((int)(pointsMax / step) + 1) * step;
            }
            // Lower bound, so a flat or empty signal still shows a ±50 band.
            if (graphMax < 50)
                graphMax = 50;
            // Same 400 ms easing as UpdateMinMax, applied to a symmetric range.
            if (currentMax != graphMax)
            {
                float dt = (float)Math.Abs(currentMaxUpdateTime.Subtract(DateTime.Now).TotalMilliseconds);
                currentMax = currentMaxLast + (graphMax - currentMaxLast) / 400 * dt;
                if (dt > 400)
                    currentMax = graphMax;
            }
            else
            {
                currentMaxUpdateTime = DateTime.Now;
                currentMaxLast = graphMax;
            }
            glChart1.Axes.Left.Maximum = currentMax;
            glChart1.Axes.Left.Minimum = -currentMax;
            glChart1.Axes.Right.Maximum = currentMax;
            glChart1.Axes.Right.Minimum = -currentMax;
            glChart1.Invalidate();
            sw.Stop();
            lbPointsCnt.Text = "Points count: 80";
            lbDrawTime.Text = string.Format("Draw time, ms: {0:0.0}", 1000.0 * sw.ElapsedTicks / Stopwatch.Frequency);
            lbMaxValue.Text = "Max:";
            lbMinValue.Text = "Min:";
        }

        /// <summary>
        /// Plots TX and RX rates in kbit/s from the buffered counters. The mode-change pass only
        /// configures series and empties the buffer. Later passes step through the visible window
        /// byScale samples at a time and divide counter differences by time differences.
        /// </summary>
        private void DrawNetUsage()
        {
            if (clearGraphs)
            {
                for (int i = 0; i < meters.Length; i++)
                {
                    meters[i].Visible = false;
                    meters[i].ShowInLegend = false;
                }
                meters[0].Visible = true;
                meters[0].ShowInLegend = true;
                meters[0].Title = "TX, " + Locale.Units.kbps;
                meters[0].Color = Color.FromArgb(255, 0, 128, 255);
                meters[1].Visible = true;
                meters[1].ShowInLegend = true;
                meters[1].Title = "RX, " + Locale.Units.kbps;
                meters[1].Color = Color.FromArgb(255, 0, 255, 0);
                lineBase.Visible = false;
                for (int i = 0; i < curves.Length; i++)
                {
                    curves[i].Visible = false;
                    curves[i].ShowInLegend = false;
                }
                metersData.index = 0;
                metersData.count = 0;
                glChart1.Axes.Bottom.DateTime = true;
                glChart1.Axes.Left.Maximum = 0;
                glChart1.Axes.Left.Minimum = 0;
                glChart1.Axes.Left.Increment = 0;
                glChart1.Axes.Left.LabelsFormat = null;
                clearGraphs = false;
                // Nothing is plotted on the reset frame, whose buffer is empty.
                return;
            }

            TMetersData md = metersData;
            glChart1.Axes.Bottom.Minimum = metersData.time[md.Start];
            // The axis ends at the sample before the newest; End - 1 below 0 wraps to the last
            // slot.
            int sEnd = md.End - 1;
            if (sEnd < 0)
                sEnd = metersData.max - 1;
            glChart1.Axes.Bottom.Maximum = metersData.time[sEnd];

            double xSize = glChart1.Axes.Bottom.Maximum - glChart1.Axes.Bottom.Minimum;
            double sxMin = glChart1.Axes.Bottom.Minimum + xSize * glChart1.hScroll.Shift;
            double sxMax = glChart1.Axes.Bottom.Minimum + xSize * (glChart1.hScroll.Shift + glChart1.hScroll.Interval);
            int first = FindPoint(sxMin) - 1;
            if (first < 0)
                first = 0;
            int last = FindPoint(sxMax) + 2;
            if (last > metersData.max)
                last = metersData.max;

            int samplesCount = last - first;
            if (samplesCount < 1)
                return;
            // Unlike the meter path, the window is capped at the number of stored samples.
            if (samplesCount > metersData.count)
                samplesCount = metersData.count;

            int start = (metersData.Start + first) % metersData.max;
            int byScale = (int)(samplesCount / (glChart1.Axes.Bottom.Size * 2f) + 1);
            if (byScale <= 0)
                byScale = 1;

            // Previous sample for the first difference; each step compares it with the sample
            // byScale slots later.
            UInt64 p_rx = md.rx[start];
            UInt64 p_tx = md.tx[start];
            double p_time = md.time[start];
            double MaxValue = 0;
            int p = 0;
            while (samplesCount > 0)
            {
                start += byScale;
                if (start >= metersData.max)
                    start -= metersData.max;
                // Stops once the physical slot reaches last.
                if (start >= last)
                    break;

                samplesCount -= byScale;
                if (samplesCount <= 0)
                    break;

                // Differences are multiplied by 8 (bytes to bits), divided by the time difference
                // in days, then by 8.64E7 ms per day, giving bits per ms, which is kbit/s.
                // Example: 125000 bytes in one second give 8 * 125000 * 86400 / 8.64E7 = 1000.
                double rx = 8 * (md.rx[start] - p_rx) / (md.time[start] - p_time) / 8.64E7;
                double tx = 8 * (md.tx[start] - p_tx) / (md.time[start] - p_time) / 8.64E7;
                // Rates above 100000 become NaN, leaving a gap instead of a spike that would set
                // the axis.
                if (rx > 100000)
                    rx = Double.NaN;
                if (tx > 100000)
                    tx = Double.NaN;
                // Only visible series set the axis maximum.
                if (meters[0].Visible && tx > MaxValue)
                    MaxValue = tx;
                if (meters[1].Visible && rx > MaxValue)
                    MaxValue = rx;

                metersData.avP[0][p] = tx;
                metersData.avP[1][p] = rx;
                // Each rate sits at the start of its interval; both series share avTime[0].
                metersData.avTime[0][p] = p_time;
                if (++p >= metersData.avTime[0].Length)
                    break;
                p_rx = md.rx[start];
                p_tx = md.tx[start];
                p_time = md.time[start];
            }
            meters[0].PointsX = metersData.avTime[0];
            meters[0].PointsY = metersData.avP[0];
            meters[0].Count = p;
            meters[1].PointsX = metersData.avTime[0];
            meters[1].PointsY = metersData.avP[1];
            meters[1].Count = p;

            // A minimum of 0 keeps the lower limit at 0 after the 5% margin.
            UpdateMinMax(0, MaxValue);
            // Nothing drawable: a zero point at the current time goes into the first slots, while
            // the series Count stays 0.
            if (p == 0)
            {
                metersData.avP[0][0] = 0;
                metersData.avTime[0][0] = DateTime.Now.ToOADate();
            }

            glChart1.Invalidate();

            lbPointsCnt.Text = "";
            lbDrawTime.Text = "";
            lbMaxValue.Text = "";
            lbMinValue.Text = "";
        }

        /// <summary>
        /// Physical slot and series index of the marked sample; -1 hides the marker.
        /// </summary>
        private int hintX = -1;
        private int hintY = -1;
        /// <summary>
        /// Time of the last marker search, for the 20 ms throttle.
        /// </summary>
        private DateTime hintUdate = DateTime.Now;
        /// <summary>
        /// Created in HintInit only when GL is available.
        /// </summary>
        private GLFont hintFont;
        private uint hintTexture;

        /// <summary>
        /// Draws an X centred in an s by s bitmap: four arms of a plus, each running from radius d
        /// to radius m, rotated by 45 degrees. R0/R1 hold the arm start points and R2/R3 the end
        /// points; for example, arm 0 runs from (0, m) to (0, d).
        /// </summary>
        private void HintInitCross(Graphics g, float s, float m, float d, Pen pen)
        {
            float[] R0 = new float[] { 0, 0, -m, d };
            float[] R1 = new float[] { m, -m, 0, 0 };
            float[] R2 = new float[] { 0, 0, -d, m };
            float[] R3 = new float[] { d, -d, 0, 0 };
            float ss = (float)Math.Sin(Math.PI / 4);
            float sc = (float)Math.Cos(Math.PI / 4);
            for (int i = 0; i < R0.Length; i++)
            {
                float x0 = R0[i] * sc - R1[i] * ss;
                float y0 = R0[i] * ss + R1[i] * sc;
                float x1 = R2[i] * sc - R3[i] * ss;
                float y1 = R2[i] * ss + R3[i] * sc;
                // Moves the origin to s / 2 - 0.5, for example 6 for s = 13.
                x0 = x0 + s / 2 - 0.5F;
                y0 = y0 + s / 2 - 0.5F;
                x1 = x1 + s / 2 - 0.5F;
                y1 = y1 + s / 2 - 0.5F;
                g.DrawLine(pen, x0, y0, x1, y1);
            }
        }

        /// <summary>
        /// Renders the hover marker once into a 13 by 13 bitmap, uploads it as a GL texture, and
        /// creates the font for the value box. The wide, translucent dark cross is drawn first, one
        /// pixel longer at each end, so the thinner white cross on top gets a dark outline.
        /// </summary>
        private void HintInit()
        {
            float size = 13;
            Bitmap bitmap = new Bitmap((int)size, (int)size);
            Graphics g = Graphics.FromImage(bitmap);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            SolidBrush bt = new SolidBrush(Color.Transparent);
            // Fills with transparent, so only the cross shows in the texture.
            g.FillRectangle(bt, -0.5F, -0.5F, size, size);
            Pen sp = new Pen(Color.FromArgb(150, 20, 20, 20))
            {
                Width = 4
            };
            Pen pp = new Pen(Color.White)
            {
                Width = 1.75F
            };

            float m = 7;
            float d = 2;

            HintInitCross(g, size, m + 1, d - 1, sp);
            HintInitCross(g, size, m, d, pp);

            hintTexture = GLChart.GLChart.GLCreateTexture(bitmap);
            hintFont = new GLFont("Consolas", 3.5F, FontStyle.Bold, GraphicsUnit.Millimeter);
        }

        /// <summary>
        /// Runs in the chart's user-draw pass. It converts the marked sample to screen coordinates
        /// and draws the cross texture there, then a framed box above it with the value and time.
        /// Each part is skipped when it falls outside the plot area or overlaps the legend.
        /// </summary>
        private void HintDraw(object sender, EventArgs e)
        {
            const float size = 13;
            if (hintX < 0 || hintY < 0)
                return;
            // The -2 on Y matches the offset HintMouseMove applies to e.Y.
            float px = glChart1.Axes.Bottom.ValueToScreen(metersData.time[hintX]) - 2.5F;
            float py = glChart1.Axes.Left.ValueToScreen(metersData.P[hintY][hintX]) - 2;
            if (px < glChart1.Axes.Left.Position || px > glChart1.Axes.Right.Position)
                return;
            if (py < glChart1.Axes.Top.Position || py > glChart1.Axes.Bottom.Position)
                return;
            px -= size / 2;
            // Moves to the marker's top-left corner and adds gTop.
            py -= size / 2 - glChart1.gTop;
            RectangleF r = new RectangleF((int)px, (int)py, size, size);
            RectangleF sr = new RectangleF(0, 0, 1, 1);
            if (glChart1.Legend.rect.IntersectsWith(r))
                return;
            int ti = 0;
            glChart1.AddTRect(r, sr, ref ti);
            GLChart.GLChart.glBindTexture(GL_TEXTURE_2D, hintTexture);
            glChart1.RenderTexturedTriagnles(ti / 4, glChart1.TextureShader);
            GLChart.GLChart.glBindTexture(GL_TEXTURE_2D, 0);

            // The box is drawn above the marker; near the top it moves 30 px down so it stays
            // visible.
            if (py < 30)
                py += 30;
            DateTime time = DateTime.FromOADate(metersData.time[hintX]);
            // Value with two to four decimals, then the time as HH.mm.ss and milliseconds.
            String text = String.Format("{0:0.00##}\r\n{1:HH.mm.ss}:{2:000}", metersData.P[hintY][hintX], time, time.Millisecond);
            Rectangle box = glChart1.GLMeasureString(hintFont, text);
            // Pulls the box left so it ends at the right axis.
            if (px + box.Width > glChart1.Axes.Right.Position)
                px -= (px + box.Width - (glChart1.Axes.Right.Position));
            const int pad = 6;
            int width = box.Width + pad * 2;
            int height = box.Height + pad;
            int left = (int)px;
            int top = (int)py - height;
            int tx = left + pad / 2 + 2;
            int ty = top + pad / 2;
            r = new RectangleF(left, top, width, height);
            if (glChart1.Legend.rect.IntersectsWith(r))
                return;
            glChart1.GLBlurRectangle(left, top, width, height);
            float[] c = GLChart.GLChart.GLColor(Color.White);
            int ci = 0;
            // Four 2 px rectangles form the white frame around the blurred box.
            glChart1.AddCRect(left, top, width, 2, c, ref ci);
            glChart1.AddCRect(left + width - 2, top, 2, height, c, ref ci);
            glChart1.AddCRect(left, top + height - 2, width, 2, c, ref ci);
            glChart1.AddCRect(left, top, 2, height, c, ref ci);
            glChart1.RenderColorTrinagles(ci / (2 * 3), glChart1.ColorShader);

            glChart1.FontVIndex = 0;
            // The text is drawn four times, offset diagonally by one pixel in translucent black,
            // then once in white, which gives it a dark halo.
            glChart1.GLDrawStringStep(hintFont, tx - 1, ty - 1, text);
            glChart1.GLDrawStringStep(hintFont, tx + 1, ty + 1, text);
            glChart1.GLDrawStringStep(hintFont, tx - 1, ty + 1, text);
            glChart1.GLDrawStringStep(hintFont, tx + 1, ty - 1, text);
            glChart1.GLDrawStringFinish(hintFont, Color.FromArgb(128, 0, 0, 0));
            glChart1.GLDrawString(hintFont, Color.White, tx, ty, text);
        }

        /// <summary>
        /// Finds the buffered sample nearest the mouse among the visible meter series and stores it
        /// for HintDraw. It runs at most every 20 ms and only in meter modes with data. Each axis
        /// difference is divided by the value size of one pixel, so distance is measured in pixels
        /// and both axes weigh equally.
        /// </summary>
        private void HintMouseMove(object sender, MouseEventArgs e)
        {
            if (GraphMode.onDraw != DrawMeters || metersData.count == 0)
                return;
            if (DateTime.Now.Subtract(hintUdate).TotalMilliseconds < 0)
                hintUdate = DateTime.Now;
            if (DateTime.Now.Subtract(hintUdate).TotalMilliseconds < 20)
                return;
            hintUdate = DateTime.Now;
            glChart1.Axes.Bottom.ScreenToValue(e.X);
            double dMin = Double.MaxValue;
            int bx = -1;
            int by = -1;
            double ex = glChart1.Axes.Bottom.ScreenToValue(e.X);
            // Same -2 pixel offset as HintDraw.
            double ey = glChart1.Axes.Left.ScreenToValue(e.Y - 2);
            double xScale = Math.Abs(glChart1.Axes.Bottom.ScreenToValue(1) - glChart1.Axes.Bottom.ScreenToValue(0));
            double yScale = Math.Abs(glChart1.Axes.Left.ScreenToValue(1) - glChart1.Axes.Left.ScreenToValue(0));

            // Same visible window as UpdateAvPoints.
            double xSize = glChart1.Axes.Bottom.Maximum - glChart1.Axes.Bottom.Minimum;
            double sxMin = glChart1.Axes.Bottom.Minimum + xSize * glChart1.hScroll.Shift;
            double sxMax = glChart1.Axes.Bottom.Minimum + xSize * (glChart1.hScroll.Shift + glChart1.hScroll.Interval);
            int first = FindPoint(sxMin) - 1;
            if (first < 0)
                first = 0;
            int last = FindPoint(sxMax) + 2;
            if (last > metersData.max)
                last = metersData.max;
            for (int sIndex = 0; sIndex < 4; sIndex++)
            {
                if (meters[sIndex].Visible)
                {
                    int samplesCount = last - first;
                    int start = (metersData.Start + first) % metersData.max;
                    while (samplesCount-- > 0)
                    {
                        double dx = (metersData.time[start] - ex) / xScale;
                        double dy = (metersData.P[sIndex][start] - ey) / yScale;
                        double d = dx * dx + dy * dy;
                        if (d < dMin)
                        {
                            dMin = d;
                            bx = start;
                            by = sIndex;
                        }
                        if (++start >= metersData.count)
                            start = 0;
                    }
                }
            }
            // hintX is a physical ring slot, which HintDraw reads directly.
            hintX = bx;
            hintY = by;
            glChart1.Invalidate();
        }

        /// <summary>
        /// Scales the first three vectors so the longest has the given length, keeping their
        /// ratios; any vector shorter than 10 before scaling becomes zero. Example: lengths 200,
        /// 100 and 5 with length 100 give 100, 50 and 0. If the longest is 0 the factor is not
        /// finite, but every vector is then below 10 and set to zero.
        /// </summary>
        private void VectorsNormalize(System.Windows.Vector[] vectors, double length)
        {
            double v;
            double v0 = vectors[0].Length;
            v = vectors[1].Length;
            if (v > v0)
                v0 = v;
            v = vectors[2].Length;
            if (v > v0)
                v0 = v;
            v0 = length / v0;

            for (int i = 0; i < 3; i++)
                if (vectors[i].Length < 10)
                    vectors[i] = new System.Windows.Vector(0, 0);
                else
                    vectors[i] = System.Windows.Vector.Multiply(v0, vectors[i]);
        }

        /// <summary>
        /// Rotates counter-clockwise in y-up coordinates by the given degrees; for example, (0, 1)
        /// by 90 gives (-1, 0).
        /// </summary>
        public System.Windows.Vector VectorRotate(System.Windows.Vector v, double degrees)
        {
            double rad = degrees / 180.0 * Math.PI;
            double cosa = Math.Cos(rad);
            double sina = Math.Sin(rad);
            return new System.Windows.Vector(v.X * cosa - v.Y * sina,
                                             v.X * sina + v.Y * cosa);
        }

        /// <summary>
        /// Draws v starting at start, both relative to the diagram centre. Y is negated because
        /// screen y grows downward.
        /// </summary>
        private void VectorDraw(System.Windows.Vector v, System.Windows.Vector start, Color color)
        {
            pen.Color = color;
            float x0 = cx + (float)start.X;
            float y0 = cy - (float)start.Y;
            float x1 = x0 + (float)v.X;
            float y1 = y0 - (float)v.Y;
            graphics.DrawLine(pen, x0, y0, x1, y1);
        }

        /// <summary>
        /// Intersects the line through v1 and v2 with a circle of radius R around the origin by
        /// solving |v1 + t(v2 - v1)| = R for t. It returns the point for the larger root, the one
        /// farther along from v1 toward v2. A negative discriminant (no intersection) returns the
        /// zero vector.
        /// </summary>
        private System.Windows.Vector VectorToCircleIntersect(System.Windows.Vector v1, System.Windows.Vector v2, double R)
        {
            double a = (v2.X - v1.X) * (v2.X - v1.X) + (v2.Y - v1.Y) * (v2.Y - v1.Y);
            double b = 2 * ((v2.X - v1.X) * (v1.X) + (v2.Y - v1.Y) * (v1.Y));
            double c = (v1.X) * (v1.X) + (v1.Y) * (v1.Y) - R * R;

            double d = b * b - 4 * a * c;
            if (d < 0)
            {
                return new System.Windows.Vector(0, 0);
            }

            double t1 = (-b + Math.Sqrt(d)) / (2 * a);
            double t2 = (-b - Math.Sqrt(d)) / (2 * a);
            double t = Math.Max(t1, t2);
            double x = v1.X + t * (v2.X - v1.X);
            double y = v1.Y + t * (v2.Y - v1.Y);

            return new System.Windows.Vector(x, y);
        }

        /// <summary>
        /// Draws phase voltages and currents from the centre. Unless rotation is on, it turns all
        /// six so Ua points straight up. It normalizes voltages to the radius and currents to 0.7
        /// of it, draws grey sides between the voltage tips, then the colored arrows with labels
        /// placed 15 px beyond their tips.
        /// </summary>
        private void DrawVectorsStar()
        {
            System.Windows.Vector rl = new System.Windows.Vector(0, 0);
            System.Windows.Vector rt = new System.Windows.Vector(0, 1);
            System.Windows.Vector[] v0 = new System.Windows.Vector[]{
            UIvectors[0],
            UIvectors[2],
            UIvectors[4] };
            System.Windows.Vector[] v1 = new System.Windows.Vector[]{
            UIvectors[1],
            UIvectors[3],
            UIvectors[5] };

            if (!cbRotateVectors.Checked)
            {
                // AngleBetween gives the signed angle in degrees from straight up to Ua; rotating
                // by its negative brings Ua to the top.
                double offset = System.Windows.Vector.AngleBetween(rt, UIvectors[0]);
                for (int i = 0; i < 3; i++)
                {
                    v0[i] = VectorRotate(v0[i], -offset);
                    v1[i] = VectorRotate(v1[i], -offset);
                }
            }

            VectorsNormalize(v0, radius);
            VectorsNormalize(v1, radius * 0.7);

            for (int i = 0; i < 3; i++)
            {
                // Differences between neighbouring voltage tips, drawn from the next tip to this
                // one, form a triangle; sides of 4 px or less are skipped.
                System.Windows.Vector v = System.Windows.Vector.Subtract(v0[i], v0[(i + 1) % 3]);
                if (v.Length > 4)
                    VectorDraw(v, v0[(i + 1) % 3], Color.FromArgb(100, 100, 100));
            }
            string[] sa = new string[] { "Ua", "Ub", "Uc" };
            string[] si = new string[] { "Ia", "Ib", "Ic" };
            SolidBrush b = new SolidBrush(Color.Black);
            for (int i = 0; i < 3; i++)
            {
                double dx;
                dx = v0[i].Length;
                // Arrows shorter than 4 px, including those zeroed by normalization, are not
                // drawn, which also keeps the label offset below from dividing by zero.
                if (dx >= 4)
                {
                    VectorDraw(v0[i], rl, vcolors[i]);
                    // Lengthens the vector by 15 px to place the label just past the arrow tip.
                    System.Windows.Vector v1s = System.Windows.Vector.Multiply((dx + 15) / dx, v0[i]);
                    b.Color = vcolors[i];
                    graphics.DrawString(sa[i], font, b, cx + (float)v1s.X - 10, cy - (float)v1s.Y - 5);
                }
                dx = v1[i].Length;
                if (dx >= 4)
                {
                    VectorDraw(v1[i], rl, vcolors[i]);
                    System.Windows.Vector v1s = System.Windows.Vector.Multiply((dx + 15) / dx, v1[i]);
                    b.Color = vcolors[i];
                    graphics.DrawString(si[i], font, b, cx + (float)v1s.X - 10, cy - (float)v1s.Y - 5);
                }
            }
            b.Color = Color.Black;
            graphics.FillEllipse(b, cx - 2, cy - 2, 4, 4);
            b.Dispose();
        }

        /// <summary>
        /// Draws the diagram when only line voltages are known. It chains the three line vectors
        /// head to tail as triangle sides starting at the origin and builds the median from each
        /// vertex. If the sides close, 2/3 of each median is the vector from that vertex to the
        /// centroid. These vectors stand in for phase voltages, the line voltages are redrawn as
        /// their differences, and currents start at their tips.
        /// </summary>
        private void DrawVectorsTriangle()
        {
            System.Windows.Vector rt = new System.Windows.Vector(0, 1);
            System.Windows.Vector[] v0 = new System.Windows.Vector[]{
            UIvectors[0],
            UIvectors[2],
            UIvectors[4] };
            System.Windows.Vector[] v1 = new System.Windows.Vector[]{
            UIvectors[1],
            UIvectors[3],
            UIvectors[5] };
            System.Windows.Vector[] vp = new System.Windows.Vector[3];

            double x0 = 0;
            double y0 = 0;
            // Vertices are 0, v0[0] and v0[0] + v0[1]; this is the midpoint of the side between
            // the second and third vertices.
            double xv = v0[0].X + v0[1].X / 2;
            double yv = v0[0].Y + v0[1].Y / 2;
            vp[0] = new System.Windows.Vector(xv - x0, yv - y0);

            x0 = v0[0].X;
            y0 = v0[0].Y;
            xv = v0[0].X + v0[1].X + v0[2].X / 2;
            yv = v0[0].Y + v0[1].Y + v0[2].Y / 2;
            vp[1] = new System.Windows.Vector(xv - x0, yv - y0);

            x0 = v0[0].X + v0[1].X;
            y0 = v0[0].Y + v0[1].Y;
            xv = v0[0].X / 2;
            yv = v0[0].Y / 2;
            vp[2] = new System.Windows.Vector(xv - x0, yv - y0);
            // Rotation aligns the first vector upward, as in the star view.
            if (!cbRotateVectors.Checked)
            {
                double offset = System.Windows.Vector.AngleBetween(rt, vp[0]);
                for (int i = 0; i < 3; i++)
                {
                    vp[i] = System.Windows.Vector.Multiply(vp[i], 2.0 / 3.0);
                    vp[i] = VectorRotate(vp[i], -offset);
                    v1[i] = VectorRotate(v1[i], -offset);
                }
            }

            // Normalization sets the final lengths whatever scaling came before.
            VectorsNormalize(vp, radius * 0.6);
            VectorsNormalize(v1, radius * 0.4);

            string[] sa = new string[] { "Uab", "Ubc", "Uca" };
            string[] si = new string[] { "Ia", "Ib", "Ic" };
            SolidBrush b = new SolidBrush(Color.Black);
            for (int i = 0; i < 3; i++)
            {
                // Line voltage as the side between neighbouring tips, drawn from the next tip.
                v0[i] = System.Windows.Vector.Subtract(vp[i], vp[(i + 1) % 3]);
                double dx;
                dx = v0[i].Length;
                if (dx >= 4)
                {
                    dx = vp[i].Length;
                    VectorDraw(v0[i], vp[(i + 1) % 3], vcolors[i]);
                    System.Windows.Vector v1s = System.Windows.Vector.Multiply((dx + 15) / dx, vp[i]);
                    b.Color = vcolors[i];
                    // The label sits 15 px beyond the tip of vp[i], not at the side itself.
                    graphics.DrawString(sa[i], font, b, cx + (int)v1s.X - 10, cy - (int)v1s.Y - 5);
                }
                dx = v1[i].Length;
                if (dx >= 4)
                {
                    // Each current arrow starts at the tip of the next vector, and its label is
                    // offset from there.
                    VectorDraw(v1[i], vp[(i + 1) % 3], vcolors[i]);
                    dx = v1[i].Length;
                    System.Windows.Vector v1s = System.Windows.Vector.Multiply((dx + 15) / dx, v1[i]);
                    v1s = System.Windows.Vector.Add(v1s, vp[(i + 1) % 3]);
                    b.Color = vcolors[i];
                    graphics.DrawString(si[i], font, b, cx + (int)v1s.X - 10, cy - (int)v1s.Y - 5);
                }
            }
            b.Dispose();
        }

        /// <summary>
        /// Paints the whole diagram into the buffered graphics: a black background, dashed spokes
        /// every 30 degrees with angle labels, the outer circle and an inner ring. It then draws
        /// the star or triangle view, depending on which voltages are non-zero, followed by the
        /// phase-order warnings.
        /// </summary>
        private void DrawVectorsPaint()
        {
            int w = pictureBox1.Width;
            int h = pictureBox1.Height;
            cx = w / 2;
            cy = h / 2;
            // A 55 px margin leaves room for the angle labels. Example: a 400 by 300 box gives
            // radius 150 - 55 = 95.
            radius = ((w < h ? w : h) / 2) - 55;
            // Too small to draw; nothing is painted.
            if (w == 0 || h < 100 || radius < 0)
                return;

            sw.Reset();
            sw.Start();
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            SolidBrush b = new SolidBrush(Color.Black);
            graphics.FillRectangle(b, 0, 0, w - 1, h - 1);
            pen.Color = Color.FromArgb(60, 60, 60);
            pen.EndCap = LineCap.NoAnchor;
            pen.Width = 1.5F;

            pen.DashStyle = DashStyle.Custom;

            pen.DashPattern = new float[] { 6, 2 };
            b.Color = Color.FromArgb(60, 60, 60);

            // Labels sit 40 px outside the circle at cx - px, so angles increase counter-clockwise
            // from the top, matching VectorRotate; the 0 label is shifted 10 px further left.
            for (int a = 0; a < 12; a++)
            {
                float px = (float)(radius * Math.Sin(Math.PI / 6 * a));
                float py = (float)(radius * Math.Cos(Math.PI / 6 * a));
                graphics.DrawLine(pen, cx, cy, cx + px, cy - py);
                px = (float)((radius + 40) * Math.Sin(Math.PI / 6 * a));
                py = (float)((radius + 40) * Math.Cos(Math.PI / 6 * a));
                if (a == 0)
                    px += 10;
                graphics.DrawString((a * 30).ToString() + "°", font, b, cx - px - 15, cy - py - 5);
            }

            graphics.DrawEllipse(pen, cx - radius, cy - radius, radius * 2, radius * 2);
            // The inner ring marks the length the vectors are normalized to: 0.6 for the
            // triangle's phase vectors, 0.7 for the star's currents. It uses the same test as the
            // view choice below.
            if (modbusData.Ua1 + modbusData.Ub1 + modbusData.Uc1 == 0 &&
                (modbusData.Uab1 + modbusData.Ubc1 + modbusData.Uca1) != 0)
            {
                graphics.DrawEllipse(pen, cx - radius * 0.6F, cy - radius * 0.6F, radius * 0.6F * 2, radius * 0.6F * 2);
            }
            else
            {
                graphics.DrawEllipse(pen, cx - radius * 0.7F, cy - radius * 0.7F, radius * 0.7F * 2, radius * 0.7F * 2);
            }

            b.Color = Color.Black;
            graphics.FillEllipse(b, cx - 2, cy - 2, 4, 4);

            pen.DashStyle = DashStyle.Solid;

            // Arrowheads for the solid vector lines drawn next.
            using (AdjustableArrowCap cap = new AdjustableArrowCap(3, 5))
                pen.CustomEndCap = cap;
            pen.Width = 2;

            // Star view when phase voltages exist, triangle view when only line voltages do, and
            // star view when neither does.
            if (modbusData.Ua1 + modbusData.Ub1 + modbusData.Uc1 != 0)
            {
                DrawVectorsStar();
            }
            else if (modbusData.Uab1 + modbusData.Ubc1 + modbusData.Uca1 != 0)
            {
                DrawVectorsTriangle();
            }
            else
            {
                DrawVectorsStar();
            }

            // Phase-order warnings. The voltage one shows when modbusData.Un exceeds Up. The
            // current one shows only when all three current vectors exceed 10 and In exceeds Ip.
            if (modbusData.Un > modbusData.Up)
            {
                b.Color = Color.Red;
                graphics.DrawString(Locale.Errors.VoltagePhasingErr, font, b, 10, 5);
            }

            if (UIvectors[1].Length > 10 && UIvectors[3].Length > 10 && UIvectors[5].Length > 10 &&
                modbusData.In > modbusData.Ip)
            {
                b.Color = Color.Red;
                graphics.DrawString(Locale.Errors.CurrentPhasingErr, font, b, 10, 20);
            }

            b.Dispose();
            sw.Stop();
            lbDrawTime.Text = string.Format("Draw time, ms: {0:0.0}", 1000.0 * sw.ElapsedTicks / Stopwatch.Frequency);
        }

        /// <summary>
        /// Limits repaints to one per 100 ms. The drawing itself happens in PictureBox1_Paint,
        /// which the invalidation schedules.
        /// </summary>
        private void DrawVectors()
        {
            // A clock set backwards restarts the interval instead of blocking repaints.
            if (DateTime.Now.Subtract(vectorsUpdate).TotalMilliseconds < 0)
                vectorsUpdate = DateTime.Now;
            if (DateTime.Now.Subtract(vectorsUpdate).TotalMilliseconds < 100)
                return;
            vectorsUpdate = DateTime.Now;
            pictureBox1.Invalidate();
        }

        /// <summary>
        /// Fixed-point recursive filter that estimates a signal's DC level. The recursion y[n] =
        /// 3y[n-1] - 3y[n-2] + y[n-3] plus the x terms divides by (1 - z^-1)^3. The x taps at N,
        /// 2N, 3N, 4N and 5N samples factor as (1 - z^-2N)^2 (1 - z^-N), with N = N_0_5. The output
        /// is therefore moving sums over 2N, 2N and N samples in cascade, one sample late, with
        /// their DC gain of 4N^3 divided out.
        /// </summary>
        private class Filter
        {
            /// <summary>
            /// Input history; the taps reach 5N + 1 samples back, which fits 512 slots for N up to
            /// 102.
            /// </summary>
            private readonly Int64[] X = new Int64[512];
            /// <summary>
            /// Last four outputs, indexed with &amp; 3; the recursion reads the previous three.
            /// </summary>
            private readonly Int64[] Y = new Int64[4];
            private int K512;
            private int K4;

            /// <summary>
            /// Half the main window length; DrawCurves sets it to pointsLen / 2.
            /// </summary>
            public int N_0_5 = 20;

            /// <summary>
            /// Zeroes both histories so the running sums restart; the write positions stay where
            /// they are.
            /// </summary>
            public void Clear()
            {
                Array.Copy(new Int64[Y.Length], Y, Y.Length);
                Array.Copy(new Int64[X.Length], X, X.Length);
            }

            public double Process(double point)
            {
                // Integer math keeps the running sums cancelling exactly; inputs are held with
                // five decimal places.
                X[K512] = (Int64)(point * 100000);
                int M = K512;
                // Taps index back from M and wrap with & 511. The input just stored is first read
                // on the next call, so the output lags one sample.
                Int64 w = X[(M - 0 - 1) & 511] + (3 * Y[(K4 - 1) & 3])
                        - X[(M - N_0_5 - 1) & 511] - (3 * Y[(K4 - 2) & 3])
                        - (2 * X[(M - N_0_5 * 2 - 1) & 511]) + Y[(K4 - 3) & 3]
                        + (2 * X[(M - N_0_5 * 3 - 1) & 511])
                        + X[(M - N_0_5 * 4 - 1) & 511] - X[(M - N_0_5 * 5 - 1) & 511];
                int k = K4 & 3;
                Y[k] = w;
                if (++K512 >= 512)
                    K512 = 0;
                if (++K4 >= 4)
                    K4 = 0;
                // Removes the DC gain 4N^3 and the fixed-point scale. Example: N = 40 divides by
                // 256000 and then by 100000.
                return Y[k] / 4.0 / N_0_5 / N_0_5 / N_0_5 / 100000.0;
            }
        }

        /// <summary>
        /// Graph settings kept in the shared application config. type holds the mode name as shown
        /// in the combo, and updateTime the meter sampling interval in ms, where values under 20
        /// act as 20.
        /// </summary>
        [Serializable]
        public class Config
        {
            public string type;
            public bool showLegend;
            public bool filter0Hz;
            public bool rotateVectors;
            public bool[] showCurve;
            public bool[] showMeters;
            public int updateTime;

            /// <summary>
            /// showCurve and showMeters follow the order of curves and meters. filter0Hz,
            /// rotateVectors and updateTime keep their defaults of false and 0.
            /// </summary>
            public Config()
            {
                showLegend = true;
                showCurve = new bool[] { true, true, true, true, true, true };
                showMeters = new bool[] { true, true, true, true };
            }
        }

        public enum GraphModeType
        {
            Curves,
            MetersData,
            Harmonics,
            NetUsage,
            Vectors
        }

        /// <summary>
        /// Pairs a mode's display name, which also keys the per-mode switches, with its kind and
        /// its draw routine.
        /// </summary>
        public struct GraphModeDescriptor
        {
            public string name;
            public GraphModeType type;
            public drawFunction onDraw;

            public delegate void drawFunction();
        }

        /// <summary>
        /// Ring buffer of one million slots. Each slot holds a time as an OLE Automation date in
        /// days, network TX/RX counters and four float readings, 40 bytes per slot and about 40 MB
        /// in all. index is the next slot to write, and count is the number of valid slots, up to
        /// max. avP/avTime are 8192-point scratch buffers per series for thinned output.
        /// </summary>
        [Serializable]
        public class TMetersData
        {
            public int max;
            public float[][] P;
            public UInt64[] rx;
            public UInt64[] tx;

            public int index;
            public int count;
            public double[] time;
            /// <summary>
            /// Oldest valid slot. Example: max 10, index 3 and count 8 give 3 - 8 + 10 = 5.
            /// </summary>
            public int Start
            {
                get
                {
                    int r = index - count;
                    if (r >= 0)
                        return r;
                    else
                        return r + max;
                }
            }

            /// <summary>
            /// Newest slot, the one before index, wrapping to max - 1 when index is 0.
            /// </summary>
            public int End
            {
                get
                {
                    int r = index - 1;
                    if (r >= 0)
                        return r;
                    else
                        return r + max;
                }
            }

            /// <summary>
            /// Mode name saved with the buffer so loading can select it again.
            /// </summary>
            public string graphMode;
            public double[][] avP;
            public double[][] avTime;
            public int avCount;

            public TMetersData()
            {
                max = 1000000;
                rx = new UInt64[max];
                tx = new UInt64[max];
                time = new double[max];
                graphMode = "U";
                index = count = avCount = 0;
                P = new float[4][];
                avP = new double[4][];
                avTime = new double[4][];
                for (int i = 0; i < 4; i++)
                {
                    P[i] = new float[max];
                    avP[i] = new double[8192];
                    avTime[i] = new double[8192];
                }
            }

            /// <summary>
            /// Writes max, index, count and the mode name, then every slot regardless of count, so
            /// a file always holds all max slots. Read expects exactly this order.
            /// </summary>
            public void Write(BinaryWriter writer)
            {
                writer.Write(max);
                writer.Write(index);
                writer.Write(count);
                writer.Write(graphMode ?? "");
                for (int i = 0; i < max; i++)
                {
                    writer.Write(time[i]);
                    writer.Write(rx[i]);
                    writer.Write(tx[i]);
                    for (int j = 0; j < 4; j++)
                        writer.Write(P[j][i]);
                }
            }

            /// <summary>
            /// Reads the layout Write produces into a new buffer. A different max, or an index or
            /// count out of range, throws InvalidDataException. A stream that ends early throws
            /// EndOfStreamException, an IOException, from BinaryReader.
            /// </summary>
            public static TMetersData Read(BinaryReader reader)
            {
                TMetersData data = new TMetersData();
                if (reader.ReadInt32() != data.max)
                    throw new InvalidDataException();
                data.index = reader.ReadInt32();
                data.count = reader.ReadInt32();
                data.graphMode = reader.ReadString();
                if (data.index < 0 || data.index >= data.max || data.count < 0 || data.count > data.max)
                    throw new InvalidDataException();
                for (int i = 0; i < data.max; i++)
                {
                    data.time[i] = reader.ReadDouble();
                    data.rx[i] = reader.ReadUInt64();
                    data.tx[i] = reader.ReadUInt64();
                    for (int j = 0; j < 4; j++)
                        data.P[j][i] = reader.ReadSingle();
                }
                return data;
            }
        }

        /// <summary>
        /// Saves the buffer with the current mode name, gzip-compressed, to GraphPoints.bin in the
        /// working directory, replacing any existing file.
        /// </summary>
        private void BtSaveGraph_Click(object sender, EventArgs e)
        {
            metersData.graphMode = GraphMode.name;
            using (FileStream fs = File.Create("GraphPoints.bin"))
            using (GZipStream z = new GZipStream(fs, CompressionMode.Compress))
            using (BinaryWriter writer = new BinaryWriter(z))
            {
                metersData.Write(writer);
            }
        }

        /// <summary>
        /// Reads the file, selects the stored mode, and only then puts the loaded buffer in place:
        /// selecting a mode draws at once and empties the buffer it finds. A file of another
        /// layout, or a cut one, shows the load error.
        /// </summary>
        private void BtLoadGraph_Click(object sender, EventArgs e)
        {
            // No file means nothing to load and no message.
            if (!File.Exists("GraphPoints.bin"))
                return;
            using (FileStream fs = File.OpenRead("GraphPoints.bin"))
            using (GZipStream z = new GZipStream(fs, CompressionMode.Decompress))
            using (BinaryReader reader = new BinaryReader(z))
            {
                TMetersData loaded;
                // Bad gzip data or a bad header surfaces as InvalidDataException, and a short file
                // as IOException; other exceptions propagate.
                try
                {
                    loaded = TMetersData.Read(reader);
                }
                catch (Exception ex) when (ex is InvalidDataException || ex is IOException)
                {
                    Program.ErrorMessage(Locale.Errors.LoadGrapErr);
                    return;
                }
                foreach (GraphModeDescriptor g in graphModes)
                    if (g.name == loaded.graphMode)
                    {
                        // If this index is already selected, no change event fires, and the
                        // current buffer is neither emptied nor redrawn before the swap.
                        cbGraph.SelectedIndex = cbGraph.Items.IndexOf(g.name);
                        metersData = loaded;
                        // A stored name missing from the combo items empties the loaded buffer and
                        // selects the first mode; the loop then ends and the load error below is
                        // shown.
                        if (cbGraph.SelectedIndex < 0)
                        {
                            metersData.index = 0;
                            metersData.count = 0;
                            cbGraph.SelectedIndex = 0;
                            GraphDraw();
                        }
                        else
                        {
                            GraphDraw();
                            return;
                        }
                    }
                // A stored mode that matched no descriptor still becomes the buffer, and the load
                // error is shown.
                metersData = loaded;
                Program.ErrorMessage(Locale.Errors.LoadGrapErr);
            }
        }

        /// <summary>
        /// Empties the buffer by resetting its counters; the slots keep their old values but are no
        /// longer counted.
        /// </summary>
        private void BtClearGraph_Click(object sender, EventArgs e)
        {
            metersData.count = 0;
            metersData.index = 0;
            GraphDraw();
        }

        /// <summary>
        /// Writes the buffered readings of the current meter mode, oldest first, as
        /// semicolon-separated quoted CSV in the working directory. The file is named from the
        /// localized program name without spaces plus the mode. Other modes export nothing.
        /// Decimals depend on the mode: three for F and I, one for T, P, Q and S, two otherwise.
        /// </summary>
        private void BtExportGraph_Click(object sender, EventArgs e)
        {
            if (GraphMode.type != GraphModeType.MetersData)
                return;
            string fn = Locale.Brand.ProgrammName.Replace(" ", "") + ".Points." + GraphMode.name + ".csv";
            StreamWriter writer;
            try
            {
                // An existing file is deleted first. If deleting or creating fails, the error is
                // reported and export stops.
                if (File.Exists(fn))
                    File.Delete(fn);
                writer = new StreamWriter(fn);
            }
            catch (Exception ex)
            {
                Program.ErrorMessage(Locale.Errors.SaveGraphErr + ":\r\n" + ex.Message);
                return;
            }
            string f = "0.00";
            switch (GraphMode.name)
            {
                case "F":
                case "I":
                    f = "0.000";
                    break;
                case "T":
                case "P":
                case "Q":
                case "S":
                    f = "0.0";
                    break;
            }
            string header = "\"Date\";\"Time\";\"Phase A/AB\";\"Phase B/BC\";\"Phase C/CA\";\"Summ/Mid\"";
            int gSensors = 4;
            // F and T store the same value in all four rows, so a single column from row 3 is
            // written.
            if (GraphMode.name == "F" || GraphMode.name == "T")
            {
                gSensors = 1;
                header = "\"Date\";\"Time\";\"Value\"";
            }
            writer.WriteLine(header);
            int pntTime = metersData.Start;
            for (int i = 0; i < metersData.count; i++)
            {
                DateTime dt = DateTime.FromOADate(metersData.time[pntTime]);
                string tmp = "\"" + dt.ToString("dd.MM.yyyy") + "\";";
                // Time as HH:mm:ss, then the milliseconds after a colon.
                tmp += "\"" + dt.ToString("HH:mm:ss") + ":" + dt.Millisecond.ToString("000") + "\";";
                if (gSensors > 1)
                {
                    tmp += "\"" + metersData.P[0][pntTime].ToString(f) + "\";";
                    tmp += "\"" + metersData.P[1][pntTime].ToString(f) + "\";";
                    tmp += "\"" + metersData.P[2][pntTime].ToString(f) + "\";";
                    tmp += "\"" + metersData.P[3][pntTime].ToString(f) + "\"";
                }
                else
                    tmp += "\"" + metersData.P[3][pntTime].ToString(f) + "\"";
                writer.WriteLine(tmp);
                // Walks the ring from Start, wrapping at max.
                if (++pntTime >= metersData.max)
                    pntTime = 0;
            }
            writer.Close();
            // Confirms with the file name.
            Program.Message(Locale.Graph.GraphSaveOK + " " + fn, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private bool glChartMouseRighthDown;
        private bool glChartCancelRigthClick;

        /// <summary>
        /// Right-click toggles the settings panel unless a wheel turn during the press cancelled
        /// it. A 5 px top padding applies while the panel shows. Both flags are cleared on every
        /// click.
        /// </summary>
        private void GlChart1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && !glChartCancelRigthClick)
            {
                pCfg.Visible = !pCfg.Visible;
            }
            Padding = pCfg.Visible ? new Padding(0, 5, 0, 0) : new Padding(0);
            glChartCancelRigthClick = false;
            glChartMouseRighthDown = false;
        }

        /// <summary>
        /// After a legend click, copies the series' Visible flags into config so they survive mode
        /// changes and restarts, then redraws.
        /// </summary>
        private void GlChart1_ClickLegend(object sender, MouseEventArgs e)
        {
            switch (GraphMode.type)
            {
                case GraphModeType.Curves:
                    for (int i = 0; i < 6; i++)
                        config.graph.showCurve[i] = curves[i].Visible;
                    break;
                case GraphModeType.MetersData:
                    for (int i = 0; i < 4; i++)
                        config.graph.showMeters[i] = meters[i].Visible;
                    break;
            }
            GraphDraw();
        }

        /// <summary>
        /// Applies the legend setting to the chart and saves it.
        /// </summary>
        private void CbShowLegend_CheckedChanged(object sender, EventArgs e)
        {
            glChart1.Legend.Visible = cbShowLegend.Checked;
            config.graph.showLegend = cbShowLegend.Checked;
        }

        /// <summary>
        /// Only saved here; DrawCurves reads the config value on each pass.
        /// </summary>
        private void CbFilterConst_CheckedChanged(object sender, EventArgs e)
        {
            config.graph.filter0Hz = cbFilterConst.Checked;
        }

        /// <summary>
        /// Only saved here; the vector views read the checkbox on each paint.
        /// </summary>
        private void CbRotateVectors_CheckedChanged(object sender, EventArgs e)
        {
            config.graph.rotateVectors = cbRotateVectors.Checked;
        }

        /// <summary>
        /// Stores the mode name, selects the descriptor with the same index, flags the reset, shows
        /// the picture box instead of the chart for the vector view, and draws.
        /// </summary>
        private void CbGraph_SelectedIndexChanged(object sender, EventArgs e)
        {
            config.graph.type = cbGraph.Text;
            GraphMode = graphModes[cbGraph.SelectedIndex];
            clearGraphs = true;
            if (GraphMode.type == GraphModeType.Vectors)
            {
                glChart1.Visible = false;
                pictureBox1.Visible = true;
                // Docked to fill only in vector mode; the designer places it as a small box.
                pictureBox1.Dock = DockStyle.Fill;
            }
            else
            {
                glChart1.Visible = true;
                pictureBox1.Visible = false;
            }
            GraphDraw();
        }

        /// <summary>
        /// Latest readings, set by the caller; the vector painter uses them for the voltage
        /// presence tests and the phase-order warnings.
        /// </summary>
        public Data modbusData = new Data();

        /// <summary>
        /// Paints through a buffered surface clipped to the picture box, then copies it to the
        /// screen in one step. The graphics field points at the buffer for the draw helpers.
        /// </summary>
        private void PictureBox1_Paint(object sender, PaintEventArgs e)
        {
            using (BufferedGraphics myBuffer = BufferedGraphicsManager.Current.Allocate(
                e.Graphics, e.ClipRectangle))
            {
                using (Region clip = new Region(pictureBox1.ClientRectangle))
                    myBuffer.Graphics.Clip = clip;
                graphics = myBuffer.Graphics;
                DrawVectorsPaint();
                myBuffer.Render();
            }
        }

        /// <summary>
        /// Right-click toggles the settings panel, as on the chart, then repaints.
        /// </summary>
        private void PictureBox1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                pCfg.Visible = !pCfg.Visible;
            }
            Padding = pCfg.Visible ? new Padding(0, 5, 0, 0) : new Padding(0);
            pictureBox1.Invalidate();
        }

        /// <summary>
        /// Stores the interval that UpdateMetersData reads.
        /// </summary>
        private void UdUpdateTime_ValueChanged(object sender, EventArgs e)
        {
            config.graph.updateTime = (int)udUpdateTime.Value;
        }
    }
}
