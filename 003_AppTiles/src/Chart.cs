/*
 * Draws a zoomable, pannable time-series line chart into a bitmap held by a PictureBox, and keeps
 * the data, view window and mouse state that drive it. Data enters through AddPoint or AddSeries
 * into Series objects, each a tick-keyed sorted list that also tracks its own extents.
 * RecalculateBounds folds the visible extents into overall bounds and sets the view window with
 * padding, and DrawChart maps that window onto the plot rectangle to paint bands, grids, lines,
 * labels, legend and crosshair. Mouse and key handlers change the view through ZoomAt and Pan and
 * then call Redraw, while settings and series round-trip through IniConfig keys. RecalculateBounds
 * must run before the first draw, because the view fields start at numeric extremes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;
using System.Text;
using System.Drawing.Drawing2D;
using Resources;
using Toolkit;

namespace App.Tiles
{
    /// <summary>
    /// Holds one chart: the series list, the overall data bounds, the current view window in ticks
    /// and values, and the pixel layout last computed by DrawChart, which the hit test and cursor
    /// zoom read back.
    /// </summary>
    public class Chart
    {
        /// <summary>
        /// One sample: time as DateTime ticks (100 ns units), a value, and an optional Label that
        /// DrawChart renders next to the point. Label stays null unless it is set.
        /// </summary>
        public class DataPoint
        {
            public long Ticks;
            public double Value;
            public string Label;
            public DataPoint()
            { }
            public DataPoint(long ts, double value)
            {
                Ticks = ts;
                Value = value;
            }
            public DataPoint(DateTime ts, double value)
            {
                Ticks = ts.Ticks;
                Value = value;
            }
            /// <summary>
            /// Converts milliseconds to ticks, casting to long before multiplying so a large int
            /// count does not overflow; 1500 ms becomes 15,000,000 ticks.
            /// </summary>
            public DataPoint(int ms, double value)
            {
                Ticks = (long)ms * TimeSpan.TicksPerMillisecond;
                Value = value;
            }

            /// <summary>
            /// Inclusive box test on both axes: a point lying exactly on form, to, low or top
            /// counts as inside.
            /// </summary>
            public bool IsInRange(long form, double low, long to, double top)
            {
                if (Ticks >= form && Ticks <= to && Value >= low && Value <= top)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Largest point count among all series, visible or not, refreshed by RecalculateBounds;
        /// zero there means no series holds any data.
        /// </summary>
        int maxPointCount;
        /// <summary>
        /// Top-left corner of the chart's area inside the target image; DrawChart offsets every
        /// clip rectangle and plot edge by it.
        /// </summary>
        public int originX, originY;
        private List<Series> seriesList = new List<Series>();

        /// <summary>
        /// A named, colored line of points keyed by tick, so points stay in time order and no two
        /// share a tick. Besides the points it keeps running extents and a filter window that
        /// starts at the first point added after ResetFilter.
        /// </summary>
        public class Series
        {
            /// <summary>
            /// Ascending tick order is what DrawChart relies on to join neighbours, and every
            /// statistics loop reads the points through Values[i].
            /// </summary>
            public SortedList<long, DataPoint> points = new SortedList<long, DataPoint>();
            public Color color = Color.Black;
            public bool isVisible = true;
            public string title = Strings.GetString0();
            //시리즈 내부의 시간, 평가값 범위
            public long minTicks = long.MaxValue;
            /// <summary>
            /// The extents start at opposite extremes so the first AddPoint overwrites them; after
            /// that they only widen, and only ClearPoints sets them back.
            /// </summary>
            public long maxTicks = long.MinValue;
            public double minValue = double.MaxValue;
            public double maxValue = double.MinValue;
            //마지막 최저 최대치 측정
            public long minValueTicks = long.MinValue;
            /// <summary>
            /// Tick at which the current minValue or maxValue was first reached; a later equal
            /// value does not move it because AddPoint compares strictly.
            /// </summary>
            public long maxValueTicks = long.MinValue;
            /// <summary>
            /// Running min and max of the filter window and its start tick; a filterStartTicks of
            /// -1 means no point has arrived since construction or the last ResetFilter.
            /// </summary>
            public double filteredMin = double.MaxValue;
            public double filteredMax = double.MinValue;
            public long filterStartTicks = -1;

            public Series(Color col)
            {
                color = col;
            }
            public Series(Color col, string name)
            {
                color = col;
                title = name;
            }

            public Series()
            {
            }

            //마지막 측정치 초기화
            public void ResetFilter()
            {
                // Reopens the filter window, so the next AddPoint sets filterStartTicks to its own
                // tick. ClearPoints does not touch these fields, so clearing a series fully takes
                // both calls.
                filteredMin = double.MaxValue;
                filteredMax = double.MinValue;
                filterStartTicks = -1;
            }

            /// <summary>
            /// Counts points at or after filterStartTicks by a full scan. While the start is still
            /// -1, every point with non-negative ticks qualifies, so right after ResetFilter this
            /// returns the whole series.
            /// </summary>
            public int CountInFilter()
            {
                int count = 0;
                for (int i = 0; i < points.Count; i++)
                    if (points.Values[i].Ticks >= filterStartTicks)
                        count++;
                return count;
            }
            /// <summary>
            /// Mean of the values in the filter window; returns 0.0 when no point qualifies instead
            /// of dividing by zero.
            /// </summary>
            public double AverageInFilter()
            {
                double sum = 0.0;
                int count = 0;
                for (int i = 0; i < points.Count; i++)
                    if (points.Values[i].Ticks >= filterStartTicks)
                    {
                        sum += points.Values[i].Value;
                        count++;
                    }
                if (count > 0)
                    sum /= count;
                return sum;
            }
            /// <summary>
            /// Population standard deviation (divides by count, not count - 1) of the filter
            /// window, in two passes: the mean first, then the squared deviations. Values 2 and 4
            /// give mean 3, squared sum 2, 2 / 2 = 1, result 1. Returns 0.0 when no point
            /// qualifies.
            /// </summary>
            public double StdDevInFilter()
            {
                double sum = 0.0;
                int count = 0;
                for (int i = 0; i < points.Count; i++)
                    if (points.Values[i].Ticks >= filterStartTicks)
                    {
                        sum += points.Values[i].Value;
                        count++;
                    }
                if (count > 0)
                {
                    sum /= count;
                    double tot = 0.0;
                    for (int i = 0; i < points.Count; i++)
                        if (points.Values[i].Ticks >= filterStartTicks)
                        {
                            tot += (points.Values[i].Value - sum) * (points.Values[i].Value - sum);
                        }
                    return System.Math.Sqrt(tot / count);
                }
                return 0.0;
            }

            /// <summary>
            /// Adds the point only if its tick is new and returns true; a duplicate tick returns
            /// false and the stored point is kept. On success it widens the time and value extents
            /// and the filter min/max, and opens the filter window if it is unset. Exceptions are
            /// logged and reported as false.
            /// </summary>
            public bool AddPoint(DataPoint dp)
            {
                try
                {
                    // The ContainsKey check keeps SortedList.Add from throwing on a repeated key.
                    if (!points.ContainsKey(dp.Ticks))
                    {
                        points.Add(dp.Ticks, dp);

                        if (dp.Ticks < minTicks)
                            minTicks = dp.Ticks;
                        if (dp.Ticks > maxTicks)
                            maxTicks = dp.Ticks;
                        if (dp.Value < minValue)
                        {
                            minValue = dp.Value;
                            minValueTicks = dp.Ticks;
                        }
                        if (dp.Value > maxValue)
                        {
                            maxValue = dp.Value;
                            maxValueTicks = dp.Ticks;
                        }
                        if (dp.Value < filteredMin)
                            filteredMin = dp.Value;
                        if (dp.Value > filteredMax)
                            filteredMax = dp.Value;
                        // Only the first point after construction or a reset fixes the filter
                        // start; later points leave it alone.
                        if (filterStartTicks == -1)
                            filterStartTicks = dp.Ticks;
                        return true;
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    Logger.Error(Strings.GetString108(), ex);
                    return false;
                }
            }

            public int PointCount()
            {
                return points.Count;
            }

            /// <summary>
            /// Drops every point and restores the extents to their initial extremes; the filter
            /// fields keep their current values.
            /// </summary>
            public void ClearPoints()
            {
                points.Clear();
                minTicks = long.MaxValue;
                maxTicks = long.MinValue;
                minValue = double.MaxValue;
                maxValue = double.MinValue;
                minValueTicks = long.MinValue;
                maxValueTicks = long.MinValue;
            }
            //후측정치 평균계산
            public double AverageBetween(long ts, long te)
            {
                // Mean of the values whose ticks lie in the inclusive range [ts, te], found by
                // scanning the whole series; 0.0 when the range holds no point.
                int count = 0;
                double sum = 0.0;
                for (int i = 0; i < points.Count; i++)
                {
                    if (points.Values[i].Ticks >= ts && points.Values[i].Ticks <= te)
                    {
                        sum += points.Values[i].Value;
                        count++;
                    }
                }
                if (count > 0)
                    sum /= count;
                return sum;
            }
            /// <summary>
            /// Inclusive count over [ts, te] by a full scan; 0 for an empty range or when ts is
            /// greater than te.
            /// </summary>
            public int CountBetween(long ts, long te)
            {
                int count = 0;
                for (int i = 0; i < points.Count; i++)
                {
                    if (points.Values[i].Ticks >= ts && points.Values[i].Ticks <= te)
                    {
                        count++;
                    }
                }
                return count;
            }
            //후측정치 최저값 계산
            public double MinBetween(long ts, long te)
            {
                // Scans [ts, te] for the smallest value, seeding the comparison with the series
                // maxValue. When no in-range point beats that seed, an empty range included, it
                // returns the whole-series minValue, which is double.MaxValue on an empty series.
                bool found = false;
                double temp = maxValue;
                for (int i = 0; i < points.Count; i++)
                    if (points.Values[i].Ticks >= ts && points.Values[i].Ticks <= te && points.Values[i].Value < temp)
                    {
                        temp = points.Values[i].Value;
                        found = true;
                    }
                if (found)
                    return temp;
                return minValue;
            }
            //후측정치 최대값 계산
            public double MaxBetween(long ts, long te)
            {
                // Mirror of MinBetween: seeded with the series minValue, and it falls back to the
                // whole-series maxValue when no in-range point exceeds the seed.
                bool found = false;
                double temp = minValue;
                for (int i = 0; i < points.Count; i++)
                    if (points.Values[i].Ticks >= ts && points.Values[i].Ticks <= te && points.Values[i].Value > temp)
                    {
                        temp = points.Values[i].Value;
                        found = true;
                    }
                if (found)
                    return temp;
                return maxValue;
            }
            //후측정치 표준편차 계산
            public double StdDevBetween(long ts, long te)
            {
                // Population standard deviation over [ts, te]: it takes the mean from
                // AverageBetween, averages the squared deviations over the same inclusive range,
                // and takes the root. An empty range gives 0.0.
                double avg = AverageBetween(ts, te);

                double tot = 0.0;
                double sig = 0.0;
                int count = 0;
                for (int i = 0; i < points.Count; i++)
                {
                    if (points.Values[i].Ticks >= ts && points.Values[i].Ticks <= te)
                    {
                        tot += (points.Values[i].Value - avg) * (points.Values[i].Value - avg);
                        count++;
                    }
                }
                if (count > 0)
                {
                    tot /= count;
                    sig = System.Math.Sqrt(tot);
                }
                return sig;
            }
            //시리즈의 스트링으로 측정시간 찾아내기
            public long FindTicksByLabel(string msg)
            {
                // Returns the tick of the first point in time order whose Label equals msg
                // exactly, or -1 when none does. A null msg matches points that have no label.
                for (int i = 0; i < points.Count; i++)
                    if (points.Values[i].Label == msg)
                    { return points.Values[i].Ticks; }
                return -1;
            }

            public void SaveSeries(IniConfig rac, string baseName)
            {
                // Writes the title, the formatted color and all points under keys built from
                // baseName plus fixed suffixes. The points are concatenated in tick order into one
                // string, each as its label, its tick and its value through
                // InvariantConverter.FormatExact, with separators between them.
                rac.SetValue(baseName + Strings.GetString17(), title);
                rac.SetValue(baseName + Strings.GetString109(), GraphicsResources.FormatColor(color));
                string sr = Strings.GetString0();
                for (int i = 0; i < points.Count; i++)
                {
                    DataPoint xyz = points.Values[i];
                    sr += xyz.Label + Strings.GetString110();
                    sr += xyz.Ticks.ToString() + Strings.GetString110();
                    sr += InvariantConverter.FormatExact(xyz.Value) + Strings.GetString111();
                }
                rac.SetValue(baseName + Strings.GetString112(), sr);
            }

            public void LoadSeries(IniConfig rac, string baseName)
            {
                // Reads title and color through GetOrAdd with the given defaults, then rebuilds
                // the points from the stored string.
                title = rac.GetOrAdd(baseName + Strings.GetString17(), Strings.GetString0());
                string colStr = rac.GetOrAdd(baseName + Strings.GetString109(), Strings.GetString0());
                color = GraphicsResources.ParseColor(colStr);

                points.Clear();
                // Records split on '#' and fields on '|'; only records with exactly three fields
                // are kept, read as label, tick and value.
                string[] lines = rac.GetOrAdd(baseName + Strings.GetString112(), Strings.GetString0()).Split('#');
                // Replaces the list with one presized to the record count. The extent fields are
                // not reset here, so they carry over whatever this Series already held;
                // LoadSettings always calls this on a fresh Series.
                points = new SortedList<long, DataPoint>(lines.Length);

                for (int i = 0; i < lines.Length; i++)
                {
                    string[] subLines = lines[i].Split('|');
                    if (subLines.Length == 3)
                    {
                        DataPoint xyz = new DataPoint();
                        xyz.Label = subLines[0];
                        xyz.Ticks = ValueConverter.ParseLong(subLines[1]);
                        xyz.Value = InvariantConverter.ToDouble(subLines[2]);
                        // Going through AddPoint rebuilds the extents and means a repeated tick
                        // keeps only its first record.
                        AddPoint(xyz);
                    }
                }
            }

        }

        public int selectedSeriesIndex = -1;

        /// <summary>
        /// Set by OnMouseDown and cleared by OnMouseUp; OnMouseMove pans only while it is set.
        /// </summary>
        private bool isMouseDown = false;

        //mouse position
        private int mouseX = 0, mouseY = 0;
        /// <summary>
        /// Toggled by the M key; while on, every mouse move repaints so the crosshair follows the
        /// cursor.
        /// </summary>
        private bool showCrosshair = false;
        /// <summary>
        /// Drag anchor in picture-box coordinates. OnMouseMove moves it to each new position, so
        /// each Pan call gets only the step since the previous move.
        /// </summary>
        private int mouseDownX = 0, mouseDownY = 0;

        private string xLabel = Strings.GetString0();
        private string y1Label = Strings.GetString0();
        private string y2Label = Strings.GetString0();

        /// <summary>
        /// Overall data bounds including the band and the extra padding, rebuilt by
        /// RecalculateBounds. timeMinBound is also the zero point for every time label and the
        /// crosshair readout.
        /// </summary>
        public double yMinBound = double.MaxValue;
        public double yMaxBound = double.MinValue;
        public long timeMinBound = long.MaxValue;
        public long timeMaxBound = long.MinValue;

        /// <summary>
        /// The window currently shown, in value units and ticks. ZoomAt and Pan change it, and
        /// RecalculateBounds resets it to the bounds plus a tenth on each side; the extreme initial
        /// values are meaningless until that first call.
        /// </summary>
        private double viewMinValue = double.MaxValue;
        private double viewMaxValue = double.MinValue;
        private long viewStartTicks = long.MaxValue;
        private long viewEndTicks = long.MinValue;

        //시계열 데이터 차트 스넙
        public int chartWidth = 900;
        /// <summary>
        /// Pixel size of the chart area. The constructors set it from the image or the given
        /// rectangle, and SaveImage sizes its bitmap by it.
        /// </summary>
        public int chartHeight = 500;

        //시계열 차트 빈여백
        public int marginLeft = 20;
        /// <summary>
        /// Gaps between the chart edge and the plot rectangle; the wide right margin holds the
        /// legend at plotRight + 20, and the bottom one holds the vertical time labels.
        /// </summary>
        public int marginTop = 20;
        public int marginBottom = 50;
        public int marginRight = 100;

        //시계열 차트 영역 확인
        private int plotLeft = 20;
        /// <summary>
        /// Plot rectangle in image pixels, recomputed at the start of every DrawChart from origin,
        /// size and margins; HitTestSeries and ZoomAt read whatever the last draw left here.
        /// </summary>
        private int plotTop = 20;
        private int plotRight = 880;
        private int plotBottom = 450;

        /// <summary>
        /// showGrid gates all mouse handling, so when it is false wheel, move, press and release
        /// are ignored. showCursorLines turns the purple zero lines on or off.
        /// </summary>
        public bool showGrid = true;
        public bool showCursorLines = true;

        //GI DRAW INSTRUMENTS
        private Font largeFont = new Font(Strings.GetString16(), 16);
        private Font mediumFont = new Font(Strings.GetString16(), 12);
        private Font smallFont = new Font(Strings.GetString16(), 8);
        private SolidBrush blackBrush = new SolidBrush(Color.Black);
        private SolidBrush redBrush = new SolidBrush(Color.Red);

        private Pen bluePen = new Pen(Color.Blue);
        private Pen greenPen = new Pen(Color.Green);
        private Pen labelPen = new Pen(Color.LightGray, 1);

        /// <summary>
        /// Time-axis labels are drawn with this format so they run vertically below each grid line.
        /// </summary>
        private StringFormat verticalFormat = new StringFormat(StringFormatFlags.DirectionVertical);

        public Color backgroundColor = Color.FromArgb(230, 230, 230);
        public Color plotBackgroundColor = Color.FromArgb(250, 250, 250);
        public Pen grayPen = new Pen(Color.Gray);
        public Pen lightGrayPen = new Pen(Color.LightGray);
        /// <summary>
        /// Pens for the tenth and unit value grids, colored by parsing resource strings through
        /// GraphicsResources.ParseColor.
        /// </summary>
        public Pen bandTwoPen = new Pen(GraphicsResources.ParseColor(Strings.GetString32()));
        public Pen bandOnePen = new Pen(GraphicsResources.ParseColor(Strings.GetString33()));
        public Pen purplePen = new Pen(Color.Purple, 2);
        /// <summary>
        /// Optional horizontal bands filled across the plot between their Min and Max values. When
        /// set they also seed the Y bounds in RecalculateBounds, band one taking priority over band
        /// two.
        /// </summary>
        public bool hasBandOne;
        public Color bandOneColor = Color.FromArgb(60, 100, 60);
        public double bandOneMax;
        public double bandOneMin;
        public bool hasBandTwo;
        public Color bandTwoColor = Color.FromArgb(80, 120, 80);
        public double bandTwoMax;
        public double bandTwoMin;

        /// <summary>
        /// Draws straight into the given image. The PictureBox exists only so Redraw and GetImage
        /// have somewhere to find the image, and no input handlers are attached.
        /// </summary>
        public Chart(System.Drawing.Image img)
        {
            pictureBox = new PictureBox();
            pictureBox.Image = img;
            graphics = Graphics.FromImage(img);
            originX = 0; originY = 0;
            chartWidth = img.Width;
            chartHeight = img.Height;
        }

        private Graphics graphics;
        private PictureBox pictureBox;
        /// <summary>
        /// Full-size interactive chart. It replaces the box's image with a new bitmap of the box's
        /// size and draws through a Graphics kept for the chart's lifetime. Mouse events are hooked
        /// on the box, the wheel on the form and keys on the box.
        /// </summary>
        public Chart(Form form, PictureBox pBox)
        {
            pictureBox = pBox;
            pBox.Image = new Bitmap(pBox.Width, pBox.Height);
            graphics = Graphics.FromImage(pBox.Image);
            originX = 0; originY = 0;
            chartWidth = pBox.Width;
            chartHeight = pBox.Height;

            pBox.MouseUp += new MouseEventHandler(OnMouseUp);
            pBox.MouseDown += new MouseEventHandler(OnMouseDown);
            form.MouseWheel += new MouseEventHandler(OnMouseWheel);
            pBox.MouseMove += new MouseEventHandler(OnMouseMove);
            pBox.PreviewKeyDown += new PreviewKeyDownEventHandler(OnPreviewKeyDown);
        }
        /// <summary>
        /// Same as the constructor above, but it places the chart in a sub-rectangle of the box's
        /// bitmap and listens for keys on the box's parent, which must already exist when this
        /// runs.
        /// </summary>
        public Chart(Form form, PictureBox pBox, int left, int top, int width, int height)
        {
            pictureBox = pBox;
            pBox.Image = new Bitmap(pBox.Width, pBox.Height);
            graphics = Graphics.FromImage(pBox.Image);
            originX = left; originY = top;
            chartWidth = width;
            chartHeight = height;

            pBox.MouseUp += new MouseEventHandler(OnMouseUp);
            pBox.MouseDown += new MouseEventHandler(OnMouseDown);
            form.MouseWheel += new MouseEventHandler(OnMouseWheel);
            pBox.MouseMove += new MouseEventHandler(OnMouseMove);
            pBox.Parent.PreviewKeyDown += new PreviewKeyDownEventHandler(OnPreviewKeyDown);
        }

        /// <summary>
        /// Zooms around the cursor by Delta / 1000 on both axes. One forward notch of 120 gives
        /// 0.12, widening both ranges by 12 percent (zooming out), and a backward notch narrows
        /// them.
        /// </summary>
        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (!showGrid) return;

            ZoomAtCursor((double)e.Delta / 1000, (double)e.Delta / 1000);
            Redraw();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!showGrid) return;

            bool cp = false;
            // Pans only during a left-button drag, and only when the anchor is past column 0 and
            // row 0, so a press on the very edge does not pan.
            if (isMouseDown && e.Button == MouseButtons.Left && mouseDownX > 0 && mouseDownY > 0)
            {
                Pan(e.X - mouseDownX, e.Y - mouseDownY);
                // Moving the anchor to the current position makes the next Pan incremental rather
                // than cumulative.
                mouseDownX = e.X;
                mouseDownY = e.Y;
                cp = true;
            }

            System.Drawing.Point newLocation = System.Windows.Forms.Control.MousePosition;

            // Cursor position derived from the screen position minus the parent and box offsets
            // and fixed constants. Keyboard zoom, wheel zoom and the crosshair use this value, not
            // e.X and e.Y.
            mouseX = newLocation.X - pictureBox.Parent.Left - pictureBox.Left - 8;
            mouseY = newLocation.Y - pictureBox.Parent.Top - pictureBox.Top - 32;

            if (showCrosshair)
                cp = true;

            if (cp)
            {
                Redraw();
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (!showGrid) return;

            isMouseDown = false;
            // A release at exactly the press position counts as a click and runs the hit test.
            if (e.X == mouseDownX && e.Y == mouseDownY)
                HitTestSeries(mouseDownX, mouseDownY);
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (!showGrid) return;

            mouseDownX = e.X;
            mouseDownY = e.Y;
            // Focus moves to the box so that later key presses reach the key handler.
            pictureBox.Focus();
            isMouseDown = true;
        }

        /// <summary>
        /// Returns the index of the first visible series with a point within 4 pixels of (mx, my).
        /// It returns -1 when the view has no time span, when the point is outside the plot
        /// rectangle, or when nothing is close. Point positions use scales built from chartWidth -
        /// 150 and chartHeight - 100.
        /// </summary>
        private int HitTestSeries(int mx, int my)
        {
            int ret = -1;

            int x = 0;
            int y = 0;
            double timeSpan = viewEndTicks - viewStartTicks;
            if (timeSpan == 0)
                return -1;
            double timeUnit = (chartWidth - 150.0) / timeSpan;
            double valueUnit = 1;
            if (viewMaxValue != viewMinValue)
                valueUnit = (chartHeight - 100) / (viewMaxValue - viewMinValue);

            if (mx < plotLeft || mx > plotRight || my < plotTop || my > plotBottom)
                return -1;

            for (int j = 0; j < seriesList.Count; j++)
            {
                Series gs = seriesList[j];
                if (gs.isVisible)
                {
                    for (int i = 0; i < gs.points.Count; i++)
                    {
                        DataPoint dp1 = gs.points.Values[i];

                        x = plotLeft + (int)(timeUnit * (dp1.Ticks - viewStartTicks));
                        y = plotBottom - (int)(valueUnit * (dp1.Value - viewMinValue));

                        if (System.Math.Sqrt((x - mx) * (x - mx) + (y - my) * (y - my)) < 4.0)
                            return j;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 키 입력
        /// </summary>
        public void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Key codes are Windows virtual-key values, and 107 and 109 are the numeric-keypad
            // plus and minus. Home refits the view to the data, keypad plus narrows both ranges by
            // 10 percent around the cursor, and keypad minus widens them.
            int kv = e.KeyValue;
            if (kv == 77)//M
            {
                if (showCrosshair == false)
                    showCrosshair = true;
                else
                    showCrosshair = false;
                Redraw();
            }
            if (kv == 36)//home
            {
                RecalculateBounds();
                Redraw();
            }
            if (kv == 107)//+
            {
                ZoomAt(mouseX, mouseY, -0.1, -0.1);
                Redraw();
            }
            if (kv == 109)//-
            {
                ZoomAt(mouseX, mouseY, 0.1, 0.1);
                Redraw();
            }
        }

        public void SaveSettings(IniConfig rac, string baseName)
        {
            // Stores the three axis labels and the series count under baseName plus fixed
            // suffixes. Series i is stored under baseName + GetString21 + i + GetString22, which
            // LoadSettings rebuilds the same way.
            rac.SetValue(baseName + Strings.GetString17(), xLabel);
            rac.SetValue(baseName + Strings.GetString18(), y1Label);
            rac.SetValue(baseName + Strings.GetString19(), y2Label);
            rac.SetInt(baseName + Strings.GetString20(), seriesList.Count);
            for (int i = 0; i < seriesList.Count; i++)
            {
                seriesList[i].SaveSeries(rac, baseName + Strings.GetString21() + i.ToString() + Strings.GetString22());
            }
        }

        public void LoadSettings(IniConfig rac, string baseName)
        {
            // Replaces the labels and the whole series list from the stored keys, and a missing
            // count gives zero series. Bounds and view are not recomputed here, so callers run
            // RecalculateBounds before drawing, as LoadFromDialog does.
            xLabel = rac.GetOrAdd(baseName + Strings.GetString17(), Strings.GetString0());
            y1Label = rac.GetOrAdd(baseName + Strings.GetString18(), Strings.GetString0());
            y2Label = rac.GetOrAdd(baseName + Strings.GetString19(), Strings.GetString0());
            int count = rac.GetOrAddInt(baseName + Strings.GetString20(), 0);

            seriesList.Clear();
            seriesList = new List<Series>(count);
            for (int i = 0; i < count; i++)
            {
                Series gs = new Series();
                gs.LoadSeries(rac, baseName + Strings.GetString21() + i.ToString() + Strings.GetString22());
                seriesList.Add(gs);
            }
        }

        public void SaveSession()
        {
            // Opens the save dialog; the file content comes from SaveSettings through
            // SaveToDialog.
            IniConfig processINI = new IniConfig();
            SaveToDialog(processINI);
        }

        public void SaveToDialog(IniConfig rac)
        {
            // If the user confirms, it fills a new IniConfig through SaveSettings under a fixed
            // base name and saves it to the chosen file. A cancelled dialog writes nothing.
            SaveFileDialog saveFileDiag = new SaveFileDialog();
            saveFileDiag.FileName = Strings.GetString0();
            saveFileDiag.Filter = Strings.GetString23();
            if (saveFileDiag.ShowDialog() == DialogResult.OK)
            {
                IniConfig newINI = new IniConfig();
                SaveSettings(newINI, Strings.GetString24());
                newINI.SaveAs(saveFileDiag.FileName);
            }
        }

        public void LoadFromDialog()
        {
            // If the user confirms, it loads the chosen file, rebuilds labels and series under the
            // same fixed base name SaveToDialog uses, then refits the view and repaints.
            OpenFileDialog openFileDiag = new OpenFileDialog();
            openFileDiag.FileName = Strings.GetString0();
            openFileDiag.Filter = Strings.GetString23();
            if (openFileDiag.ShowDialog() == DialogResult.OK)
            {
                IniConfig openINI = new IniConfig();
                openINI.Load(openFileDiag.FileName);
                LoadSettings(openINI, Strings.GetString24());
                RecalculateBounds();
                Redraw();
            }
        }

        public void LoadDemoData()
        {
            // Appends four sine-wave series of 360 points each to whatever is already loaded. The
            // points are 10 seconds apart starting now, so the data spans 3590 s, the padded view
            // is about 4308 s wide, and DrawChart picks the 10-minute grid.
            SetLabels(Strings.GetString25(), Strings.GetString26(), Strings.GetString27());

            DateTime baseTime = DateTime.Now;
            Series gs = new Series();
            Series gs1 = new Series();
            Series gs2 = new Series();
            Series gs3 = new Series();
            gs.color = Color.Blue;
            gs.title = Strings.GetString28();
            gs1.color = Color.Red;
            gs1.title = Strings.GetString29();
            gs2.color = Color.Green;
            gs2.title = Strings.GetString30();
            gs3.color = Color.Violet;
            gs3.title = Strings.GetString31();

            for (int i = 0; i < 360; i++)
            {
                double s1 = 50 + 10 * System.Math.Sin(i / 10.0);
                double s2 = 80 + 20 * System.Math.Sin(i / 20.0);
                double s3 = 100 + 5 * System.Math.Sin(i / 50.0);
                double s4 = 20 + 6 * System.Math.Sin(i / 7.0);

                gs.AddPoint(new DataPoint(baseTime, s1));
                gs1.AddPoint(new DataPoint(baseTime, s2));
                gs2.AddPoint(new DataPoint(baseTime, s3));
                gs3.AddPoint(new DataPoint(baseTime, s4));

                baseTime = baseTime.AddSeconds(10);
            }
            seriesList.Add(gs);
            seriesList.Add(gs1);
            seriesList.Add(gs2);
            seriesList.Add(gs3);
            RecalculateBounds();
            Redraw();
        }

        public void SaveImage(string fileName)
        {
            try
            {
                // Renders the current view into a new chartWidth x chartHeight bitmap, creates the
                // target directory if it is missing, and saves it as PNG. Any failure is logged,
                // not thrown. DrawChart also rewrites the plot rectangle fields here, exactly as a
                // screen draw does.
                Bitmap bitmap = new Bitmap(chartWidth, chartHeight);
                Graphics canvas = Graphics.FromImage(bitmap);
                DrawChart(canvas, backgroundColor, plotBackgroundColor);
                string dir = Path.GetDirectoryName(fileName);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                    Logger.Write(Strings.GetString34() + dir);
                }
                bitmap.Save(fileName, ImageFormat.Png);
            }
            catch (Exception ex)
            {
                Logger.Error(Strings.GetString35() + fileName, ex);
            }
        }

        public void SaveImageWithColors(string fileName, Color backColor, Color chartColor)
        {
            try
            {
                // Same as SaveImage, but with caller-chosen background and plot-fill colors.
                Bitmap bitmap = new Bitmap(chartWidth, chartHeight);
                Graphics canvas = Graphics.FromImage(bitmap);
                DrawChart(canvas, backColor, chartColor);
                string dir = Path.GetDirectoryName(fileName);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                    Logger.Write(Strings.GetString34() + dir);
                }
                bitmap.Save(fileName, ImageFormat.Png);
            }
            catch (Exception ex)
            {
                Logger.Error(Strings.GetString35() + fileName, ex);
            }
        }

        /// <summary>
        /// Returns the live list, so changes made through it affect the chart directly; call
        /// RecalculateBounds afterwards to refit.
        /// </summary>
        public List<Series> GetSeries()
        {
            return seriesList;
        }

        /// <summary>
        /// Zero-based, unlike AddPoint, AddPointObject, SetSeriesVisible and SetSeriesColor, which
        /// take one-based numbers.
        /// </summary>
        public Series GetSeriesAt(int rulSeries)
        {
            return seriesList[rulSeries];
        }

        public void AddSeries(Series rulSeries)
        {
            seriesList.Add(rulSeries);
        }

        /// <summary>
        /// Series numbers are one-based: number n writes to seriesList[n - 1], and any missing
        /// series up to n are first created empty. With two series, AddPoint(4, ...) adds two empty
        /// series and writes to index 3. Bounds are not updated, so call RecalculateBounds to
        /// refit.
        /// </summary>
        public void AddPoint(int rulSeries, long ts, double value)
        {
            //새로운 시리즈가 등장
            if (rulSeries > seriesList.Count)
            {
                while (seriesList.Count < rulSeries)
                    seriesList.Add(new Series());
            }

            seriesList[rulSeries - 1].AddPoint(new DataPoint(ts, value));
        }

        /// <summary>
        /// Same one-based slot rule as AddPoint; the given DataPoint instance itself is stored,
        /// Label included.
        /// </summary>
        public void AddPointObject(int rulSeries, DataPoint value)
        {
            //새로운 시리즈가 등장
            if (rulSeries > seriesList.Count)
            {
                while (seriesList.Count < rulSeries)
                    seriesList.Add(new Series());
            }
            seriesList[rulSeries - 1].AddPoint(value);
        }

        public void ClearAllPoints()
        {
            // Empties every series but keeps the series themselves along with their colors, titles
            // and visibility.
            for (int i = 0; i < seriesList.Count; i++)
            {
                seriesList[i].ClearPoints();
            }
        }

        public void SetLabels(string x, string y1, string y2)
        {
            xLabel = x;
            y1Label = y1;
            y2Label = y2;
        }
        public void SetSeriesVisible(int serial, bool visible)
        {
            // One-based like AddPoint, creating empty series as needed so the number always has a
            // slot.
            while (seriesList.Count < serial)
                seriesList.Add(new Series());
            seriesList[serial - 1].isVisible = visible;
        }

        public string SetSeriesColor(int serial, string color)
        {
            // One-based like AddPoint. It returns the parsed color formatted again, so the caller
            // gets the same form that SaveSeries writes.
            while (seriesList.Count < serial)
                seriesList.Add(new Series());

            Color col = GraphicsResources.ParseColor(color);
            seriesList[serial - 1].color = col;
            return GraphicsResources.FormatColor(col);
        }
        public Image GetImage()
        {
            return pictureBox.Image;
        }

        /// <summary>
        /// time span change
        /// </summary>
        /// <param name="scaleTime"></param>
        /// <param name="scaleValue"></param>
        public void Zoom(double scaleTime, double scaleValue)
        {
            // Scales both ranges about their centres: a positive scale widens (zooms out) and a
            // negative one narrows. For a 0..1000 tick view and scaleTime 0.1, the half-width 500
            // becomes 550 around centre 500, giving -50..1050. A scale of zero leaves that axis
            // unchanged.
            double ts = 1 + scaleTime;
            double vs = 1 + scaleValue;

            if (ts != 1)
            {
                long wid = (viewEndTicks - viewStartTicks) / 2;
                long dif = (viewEndTicks + viewStartTicks) / 2;
                viewStartTicks = (long)(dif - wid * ts);
                viewEndTicks = (long)(dif + wid * ts);
            }

            if (vs != 1)
            {
                double wid = (viewMaxValue - viewMinValue) / 2;
                double dif = (viewMaxValue + viewMinValue) / 2;

                viewMinValue = dif - wid * vs;
                viewMaxValue = dif + wid * vs;
            }
        }

        public void ZoomAtCursor(double scaleTime, double scaleValue)
        {
            // Uses the cursor position last stored by OnMouseMove, not the live one.
            ZoomAt(mouseX, mouseY, scaleTime, scaleValue);
        }

        public void ZoomAt(int mx, int my, double scaleTime, double scaleValue)
        {
            // Scales each axis while keeping the data under (mx, my) at the same pixel. With plot
            // edges 20..880, mx 235 is 25 percent across, so on a 0..1000 view the anchor is 250
            // with sides 250 and 750. Scale -0.1 makes the sides 225 and 675, giving 25..925, and
            // 250 is still 25 percent across.
            double ts = 1 + scaleTime;
            double vs = 1 + scaleValue;

            double width = plotRight - plotLeft;
            double heigh = plotBottom - plotTop;

            double xpos = (mx - plotLeft) / width;
            // Y is flipped because pixel rows grow downward while values grow upward.
            double ypos = 1 - (my - plotTop) / heigh;

            long dif = (long)(viewStartTicks + xpos * (viewEndTicks - viewStartTicks));
            double dif2 = viewMinValue + ypos * (viewMaxValue - viewMinValue);

            long tsd = dif - viewStartTicks;
            long ted = viewEndTicks - dif;
            double tst = viewMaxValue - dif2;
            double ted2 = dif2 - viewMinValue;
            tsd = (long)(tsd * ts);
            ted = (long)(ted * ts);
            tst *= vs;
            ted2 *= vs;

            viewMinValue = dif2 - ted2;
            viewMaxValue = dif2 + tst;

            viewStartTicks = dif - tsd;
            viewEndTicks = dif + ted;
        }
        /// <summary>
        /// graph position change
        /// </summary>
        /// <param name="deltaX"></param>
        /// <param name="deltaY"></param>
        public void Pan(int deltaX, int deltaY)
        {
            // Converts a drag into a fraction of the plot size and shifts the window by that
            // fraction of its span, so the content follows the mouse. Time is negated, so dragging
            // right shows earlier ticks. With chartWidth 900 and margins 20 + 100, a 78-pixel drag
            // right gives -0.1, which moves a 1000-tick view back by 100.
            double timeDelta = -(deltaX / ((double)chartWidth - (marginLeft + marginRight)));
            // A downward drag (positive deltaY) raises the value window, which moves the lines
            // down with the mouse.
            double valueDelta = deltaY / ((double)chartHeight - (marginTop + marginBottom));

            double valueShift = (viewMaxValue - viewMinValue) * valueDelta;
            viewMinValue += valueShift;
            viewMaxValue += valueShift;

            long timeShift = (long)(timeDelta * (viewEndTicks - viewStartTicks));
            viewStartTicks += timeShift;
            viewEndTicks += timeShift;
        }

        public void RecalculateBounds()
        {
            try
            {
                // Rebuilds the overall bounds from the visible series and any band, then sets the
                // view to those bounds with a tenth of padding on each side. Every branch leaves
                // finite bounds, and any exception is logged and leaves the fields as far as they
                // got.
                yMinBound = double.MaxValue;
                yMaxBound = double.MinValue;
                timeMinBound = long.MaxValue;
                timeMaxBound = long.MinValue;

                maxPointCount = 0;

                // A band seeds the Y bounds one unit beyond its edges so it stays in view even
                // when the data sits inside it; band one wins if both are set.
                if (hasBandOne)
                {
                    yMinBound = bandOneMin - 1;
                    yMaxBound = bandOneMax + 1;
                }
                else if (hasBandTwo)
                {
                    yMinBound = bandTwoMin - 1;
                    yMaxBound = bandTwoMax + 1;
                }

                if (seriesList.Count > 0)
                {
                    for (int i = 0; i < seriesList.Count; i++)
                    {
                        Series gs = seriesList[i];
                        // The point count comes from every series, but only visible series widen
                        // the bounds.
                        if (gs.points.Count > maxPointCount)
                            maxPointCount = gs.points.Count;
                        if (gs.isVisible)
                        {
                            if (gs.minTicks < timeMinBound)
                                timeMinBound = gs.minTicks;
                            if (gs.maxTicks > timeMaxBound)
                                timeMaxBound = gs.maxTicks;

                            if (gs.minValue < yMinBound)
                                yMinBound = gs.minValue;
                            if (gs.maxValue > yMaxBound)
                                yMaxBound = gs.maxValue;
                        }
                    }

                    // Series exist but none has points, so it uses 0..1, or the band, over a
                    // 1,000,000-tick (0.1 s) window starting now.
                    if (maxPointCount == 0)
                    {
                        yMinBound = 0;
                        yMaxBound = 1;
                        timeMinBound = DateTime.Now.Ticks;
                        timeMaxBound = timeMinBound + 1000000;

                        if (hasBandOne)
                        {
                            yMinBound = bandOneMin;
                            yMaxBound = bandOneMax;
                        }
                        else if (hasBandTwo)
                        {
                            yMinBound = bandTwoMin;
                            yMaxBound = bandTwoMax;
                        }
                    }
                    // One more unit of headroom on each Y side, on every path through this branch;
                    // values 10..20 become 9..21.
                    yMinBound -= 1;
                    yMaxBound += 1;

                    if (viewStartTicks == viewEndTicks)
                        viewEndTicks = viewStartTicks + 1000;
                    if (viewMaxValue == viewMinValue)
                        viewMaxValue = viewMinValue + 1;
                    if (viewEndTicks == viewStartTicks)
                        viewEndTicks = viewStartTicks + 1;

                    //샘플 데이터가 없다면
                    if (timeMinBound == long.MaxValue)
                    {
                        timeMinBound = 0;
                        timeMaxBound = 1;
                        yMinBound = 0;
                        yMaxBound = 1;
                    }
                }
                else
                {
                    // No series at all: unit Y range, or the band plus one unit, over a 0.1 s
                    // window starting now.
                    yMinBound = 0;
                    yMaxBound = 1;
                    timeMinBound = DateTime.Now.Ticks;
                    timeMaxBound = timeMinBound + 1000000;

                    if (hasBandOne)
                    {
                        yMinBound = bandOneMin - 1;
                        yMaxBound = bandOneMax + 1;
                    }
                    else if (hasBandTwo)
                    {
                        yMinBound = bandTwoMin - 1;
                        yMaxBound = bandTwoMax + 1;
                    }
                }

                // View equals bounds plus a tenth of their span on each side, using integer
                // division for ticks. Ticks 0..1000 give -100..1100, and Y bounds 9..21 give
                // 7.8..22.2.
                viewStartTicks = timeMinBound - (timeMaxBound - timeMinBound) / 10;
                viewEndTicks = timeMaxBound + (timeMaxBound - timeMinBound) / 10;
                viewMinValue = yMinBound - (yMaxBound - yMinBound) / 10;
                viewMaxValue = yMaxBound + (yMaxBound - yMinBound) / 10;
            }
            catch (Exception ex)
            {
                Logger.Error(Strings.GetString36(), ex);
            }
        }

        public void Redraw()
        {
            // Repaints into the Graphics kept from construction, then refreshes the control so it
            // shows the changed bitmap.
            DrawChart(graphics, backgroundColor, plotBackgroundColor);
            pictureBox.Refresh();
        }

        public void DrawChart(Graphics canvas, Color backColor, Color chartColor)
        {
            // Paints the chart in layers: background and plot fill, bands, time grid with labels,
            // value grid with labels, zero lines, series lines with point labels and legend, then
            // the crosshair readout. Each layer switches the clip between the plot rectangle for
            // lines and the chart area for labels. A view with no time span returns early, and any
            // exception is logged and ends the drawing.
            try
            {
                //캔버스 영역
                plotLeft = originX + marginLeft;
                // Plot rectangle from origin, size and margins; with the 900 x 500 defaults and a
                // zero origin it spans 20..800 across and 20..450 down.
                plotRight = originX + chartWidth - marginRight;
                plotTop = originY + marginTop;
                plotBottom = originY + chartHeight - marginBottom;

                int mSx = 0;
                int mSy = 0;
                int mIx = 0, mIy = 0;

                double timeSpan = viewEndTicks - viewStartTicks;
                if (timeSpan == 0)
                    return;

                // Pixels per tick and per value unit, with values mapped upward from plotBottom. A
                // flat value window keeps a scale of 1 so nothing divides by zero.
                double timeUnit = ((double)chartWidth - (marginLeft + marginRight)) / timeSpan;
                double valueUnit = 1;
                if (viewMaxValue != viewMinValue)
                    valueUnit = (chartHeight - (marginTop + marginBottom)) / (viewMaxValue - viewMinValue);

                canvas.Clip = new Region(new System.Drawing.Rectangle(originX, originY, chartWidth, chartHeight));
                canvas.Clear(backColor);
                canvas.FillRectangle(new SolidBrush(chartColor), plotLeft, plotTop, plotRight - plotLeft, plotBottom - plotTop);
                canvas.Clip = new Region(new System.Drawing.Rectangle(plotLeft, plotTop, plotRight - plotLeft, plotBottom - plotTop));

                #region draw Alarm region
                if (hasBandOne)
                {
                    SolidBrush br = new SolidBrush(bandOneColor);
                    // Band edges converted to pixel rows. The max edge gives the upper row, so the
                    // fill starts at mIy2 and is mIy1 - mIy2 tall.
                    float mIy1 = plotBottom - (int)(valueUnit * (bandOneMin - viewMinValue));
                    float mIy2 = plotBottom - (int)(valueUnit * (bandOneMax - viewMinValue));
                    canvas.FillRectangle(br, plotLeft, mIy2, plotRight - plotLeft, mIy1 - mIy2);
                }
                if (hasBandTwo)
                {
                    SolidBrush br = new SolidBrush(bandTwoColor);
                    float mIy1 = plotBottom - (int)(valueUnit * (bandTwoMin - viewMinValue));
                    float mIy2 = plotBottom - (int)(valueUnit * (bandTwoMax - viewMinValue));
                    canvas.FillRectangle(br, plotLeft, mIy2, plotRight - plotLeft, mIy1 - mIy2);
                }
                #endregion

                #region draw grid for Date Time
                // Visible window in seconds relative to timeMinBound at 1e7 ticks per second, so
                // every time label counts from that origin. secondUnit is pixels per second.
                double timeStart = (viewStartTicks - timeMinBound) / 1e7;
                double timeEnd = (viewEndTicks - timeMinBound) / 1e7;
                double secondUnit = timeUnit * 1e7;

                //1분 간격 격자
                int minuteS = 60 * (int)System.Math.Floor(timeStart / 60.0) + 60;
                // Light lines at each whole minute from the first one strictly after timeStart to
                // the last one at or before timeEnd, drawn at every zoom level underneath the
                // labelled grid.
                int minuteE = 60 * (int)System.Math.Floor(timeEnd / 60.0);
                int minuteSpan = (minuteE - minuteS) / 60;
                double minuteXStart = plotLeft + secondUnit * (minuteS - timeStart);
                double minuteXEnd = plotLeft + secondUnit * (minuteE - timeStart);
                double minuteSpace = 0.0;
                if (minuteSpan > 0) minuteSpace = (minuteXEnd - minuteXStart) / minuteSpan;
                for (int i = 0; i <= minuteSpan; i++)
                {
                    double halt = minuteXStart + i * minuteSpace;
                    canvas.DrawLine(lightGrayPen, (int)halt, plotTop, (int)halt, plotBottom);
                }
                // Labels sit below the plot, so the clip widens to the whole chart for this
                // section and returns to the plot rectangle at its end.
                canvas.Clip = new Region(new System.Drawing.Rectangle(originX, originY, chartWidth, chartHeight));

                // The labelled step follows the visible width: each second under 30 s, every 10 s
                // under 6 minutes, each minute under 20 minutes, every 10 minutes under 4 hours,
                // and each hour otherwise.
                if (timeEnd - timeStart < 30.0)
                {
                    //1초 flooring하기
                    int timeS = (int)System.Math.Floor(timeStart / 1.0) + 1;
                    // Whole seconds, labelled as plain integers counted from timeMinBound.
                    int timeE = (int)System.Math.Floor(timeEnd / 1.0);
                    int spanT = (timeE - timeS) / 1;
                    double xStartG = plotLeft + secondUnit * (timeS - timeStart);
                    double xEndG = plotLeft + secondUnit * (timeE - timeStart);
                    double spaceG = 0.0;
                    if (spanT > 0) spaceG = (xEndG - xStartG) / spanT;
                    for (int i = 0; i <= spanT; i++)
                    {
                        double halt = xStartG + i * spaceG;
                        int tim = timeS + i;

                        canvas.DrawLine(grayPen, (int)halt, plotTop, (int)halt, plotBottom);
                        canvas.DrawString(tim.ToString(), smallFont, blackBrush, (float)halt, (float)plotBottom, verticalFormat);
                    }
                }
                else if (timeEnd - timeStart < 360.0)
                {
                    //10초 flooring하기
                    int timeS = 10 * (int)System.Math.Floor(timeStart / 10.0) + 10;
                    // Runs from the first multiple of 10 strictly above timeStart to the last one
                    // at or below timeEnd. For -12.3..95, floor(-1.23) = -2 gives -10, the end is
                    // 90, and spanT is 10, so 11 lines run from -10 to 90.
                    int timeE = 10 * (int)System.Math.Floor(timeEnd / 10.0);
                    int spanT = (timeE - timeS) / 10;
                    double xStartG = plotLeft + secondUnit * (timeS - timeStart);
                    double xEndG = plotLeft + secondUnit * (timeE - timeStart);
                    double spaceG = 0.0;
                    if (spanT > 0) spaceG = (xEndG - xStartG) / spanT;
                    for (int i = 0; i <= spanT; i++)
                    {
                        double halt = xStartG + i * spaceG;
                        int tim = timeS + i * 10;

                        canvas.DrawLine(grayPen, (int)halt, plotTop, (int)halt, plotBottom);
                        canvas.DrawString(MinToStrA2(tim), smallFont, blackBrush, (float)halt, (float)plotBottom, verticalFormat);
                    }
                }
                else if (timeEnd - timeStart < 1200.0)//20분 이내
                {
                    //1분 flooring하기
                    int timeS = 60 * (int)System.Math.Floor(timeStart / 60.0) + 60;
                    // Each minute is labelled with its minute count followed by
                    // Strings.GetString37().
                    int timeE = 60 * (int)System.Math.Floor(timeEnd / 60.0);
                    int spanT = (timeE - timeS) / 60;
                    double xStartG = plotLeft + secondUnit * (timeS - timeStart);
                    double xEndG = plotLeft + secondUnit * (timeE - timeStart);
                    double spaceG = 0.0;
                    if (spanT > 0) spaceG = (xEndG - xStartG) / spanT;
                    for (int i = 0; i <= spanT; i++)
                    {
                        double halt = xStartG + i * spaceG;
                        int tim = timeS + i * 60;

                        canvas.DrawLine(grayPen, (int)halt, plotTop, (int)halt, plotBottom);
                        canvas.DrawString((tim / 60).ToString() + Strings.GetString37(), smallFont, blackBrush, (float)halt, (float)plotBottom, verticalFormat);
                    }
                }
                else if (timeEnd - timeStart < 14400.0)//4시간 이내
                {
                    //10분 flooring하기
                    int timeS = 600 * (int)System.Math.Floor(timeStart / 600.0) + 600;
                    // Every 10 minutes, labelled as hours and minutes by MinSToStrB.
                    int timeE = 600 * (int)System.Math.Floor(timeEnd / 600.0);
                    int spanT = (timeE - timeS) / 600;
                    double xStartG = plotLeft + secondUnit * (timeS - timeStart);
                    double xEndG = plotLeft + secondUnit * (timeE - timeStart);
                    double spaceG = 0.0;
                    if (spanT > 0) spaceG = (xEndG - xStartG) / spanT;
                    for (int i = 0; i <= spanT; i++)
                    {
                        double halt = xStartG + i * spaceG;
                        int tim = timeS + i * 600;

                        canvas.DrawLine(grayPen, (int)halt, plotTop, (int)halt, plotBottom);
                        canvas.DrawString(MinSToStrB(tim), smallFont, blackBrush, (float)halt, (float)plotBottom, verticalFormat);
                    }
                }
                else
                {
                    //1시간단위
                    int timeS = 3600 * (int)System.Math.Floor(timeStart / 3600.0) + 3600;
                    // Each hour, labelled with its hour count followed by Strings.GetString38().
                    int timeE = 3600 * (int)System.Math.Floor(timeEnd / 3600.0);
                    int spanT = (timeE - timeS) / 3600;
                    double xStartG = plotLeft + secondUnit * (timeS - timeStart);
                    double xEndG = plotLeft + secondUnit * (timeE - timeStart);
                    double spaceG = 0.0;
                    if (spanT > 0) spaceG = (xEndG - xStartG) / spanT;
                    for (int i = 0; i <= spanT; i++)
                    {
                        double halt = xStartG + i * spaceG;
                        int tim = timeS + i * 3600;

                        canvas.DrawLine(grayPen, (int)halt, plotTop, (int)halt, plotBottom);
                        canvas.DrawString((tim / 3600).ToString() + Strings.GetString38(), smallFont, blackBrush, (float)halt, (float)plotBottom, verticalFormat);
                    }
                }
                canvas.Clip = new Region(new System.Drawing.Rectangle(plotLeft, plotTop, plotRight - plotLeft, plotBottom - plotTop));
                #endregion

                #region draw grid for Value
                // Grid density follows the visible value range: tenths and units under 3, units
                // and tens under 30, tens and fifties under 100, and fifties alone otherwise. Two
                // levels can be on at once, and they draw over each other.
                bool fiftyGrid = false, tenGrid = false, unitGrid = false, tenthGrid = false;
                if (viewMaxValue - viewMinValue < 3)
                {
                    tenthGrid = true; unitGrid = true;
                }
                else if (viewMaxValue - viewMinValue < 30)
                {
                    unitGrid = true; tenGrid = true;
                }
                else if (viewMaxValue - viewMinValue < 100)
                {
                    fiftyGrid = true; tenGrid = true;
                }
                else
                {
                    fiftyGrid = true;
                }

                if (tenthGrid)
                {
                    // istart and iend are whole numbers one unit outside the view, because the int
                    // division by 10 drops the tenths; iSpan counts the tenths between them. For
                    // 2.35..4.1 that gives istart 1, iend 5 and 40 steps, so lines run from 1.0 to
                    // 5.0 every 0.1.
                    int istart = (int)System.Math.Floor(viewMinValue * 10) / 10 - 1;
                    int iend = (int)System.Math.Floor(viewMaxValue * 10) / 10 + 1;
                    int iSpan = (iend - istart) * 10;
                    double yStartG = plotBottom - valueUnit * (istart - viewMinValue);
                    double yEndG = plotBottom - valueUnit * (iend - viewMinValue);
                    double spaceG = 0.0;
                    if (iSpan > 0) spaceG = (yEndG - yStartG) / iSpan;
                    for (int i = 0; i <= iSpan; i++)
                    {
                        double halt = yStartG + i * spaceG;
                        canvas.DrawLine(bandOnePen, plotLeft, (int)halt, plotRight, (int)halt);
                        // Tenth labels are clipped to the plot's vertical extent, so the extra
                        // rows outside the view cannot print above or below it.
                        canvas.Clip = new Region(new System.Drawing.Rectangle(originX, plotTop, chartWidth, plotBottom - plotTop));
                        string ist = InvariantConverter.FormatValue((int)(10.0 * istart + i) / 10.0);
                        canvas.DrawString(ist, smallFont, blackBrush, plotLeft - 40, (int)halt - 10);
                        canvas.Clip = new Region(new System.Drawing.Rectangle(plotLeft, plotTop, plotRight - plotLeft, plotBottom - plotTop));
                    }
                }
                if (unitGrid)
                {
                    // From the first integer strictly above viewMinValue to the last one at or
                    // below viewMaxValue.
                    int istart = (int)System.Math.Floor(viewMinValue / 1) + 1;
                    int iend = (int)System.Math.Floor(viewMaxValue / 1);
                    int iSpan = (iend - istart) / 1;
                    double yStartG = plotBottom - valueUnit * (istart - viewMinValue);
                    double yEndG = plotBottom - valueUnit * (iend - viewMinValue);
                    double spaceG = 0.0;
                    if (iSpan > 0) spaceG = (yEndG - yStartG) / iSpan;
                    for (int i = 0; i <= iSpan; i++)
                    {
                        double halt = yStartG + i * spaceG;
                        canvas.DrawLine(bandTwoPen, plotLeft, (int)halt, plotRight, (int)halt);
                        canvas.Clip = new Region(new System.Drawing.Rectangle(originX, originY, chartWidth, chartHeight));
                        canvas.DrawString((istart + i).ToString(), smallFont, blackBrush, plotLeft - 40, (int)halt - 10);
                        canvas.Clip = new Region(new System.Drawing.Rectangle(plotLeft, plotTop, plotRight - plotLeft, plotBottom - plotTop));
                    }
                }
                if (tenGrid)
                {
                    // From the first multiple of 10 strictly above viewMinValue to the last one at
                    // or below viewMaxValue; for 12..47 that is 20, 30 and 40.
                    int istart = 10 * (int)System.Math.Floor(viewMinValue / 10.0) + 10;
                    int iend = 10 * (int)System.Math.Floor(viewMaxValue / 10.0);
                    int iSpan = (iend - istart) / 10;
                    double yStartG = plotBottom - valueUnit * (istart - viewMinValue);
                    double yEndG = plotBottom - valueUnit * (iend - viewMinValue);
                    double spaceG = 0.0;
                    if (iSpan > 0) spaceG = (yEndG - yStartG) / iSpan;
                    for (int i = 0; i <= iSpan; i++)
                    {
                        double halt = yStartG + i * spaceG;
                        canvas.DrawLine(lightGrayPen, plotLeft, (int)halt, plotRight, (int)halt);
                        canvas.Clip = new Region(new System.Drawing.Rectangle(originX, originY, chartWidth, chartHeight));
                        canvas.DrawString((istart + i * 10).ToString(), smallFont, blackBrush, plotLeft - 40, (int)halt - 10);
                        canvas.Clip = new Region(new System.Drawing.Rectangle(plotLeft, plotTop, plotRight - plotLeft, plotBottom - plotTop));
                    }
                }
                if (fiftyGrid)
                {
                    // Same pattern in steps of 50; for 30..260 the lines are 50 through 250.
                    int istart = 50 * (int)System.Math.Floor(viewMinValue / 50.0) + 50;
                    int iend = 50 * (int)System.Math.Floor(viewMaxValue / 50.0);
                    int iSpan = (iend - istart) / 50;
                    double yStartG = plotBottom - valueUnit * (istart - viewMinValue);
                    double yEndG = plotBottom - valueUnit * (iend - viewMinValue);
                    double spaceG = 0.0;
                    if (iSpan > 0) spaceG = (yEndG - yStartG) / iSpan;
                    for (int i = 0; i <= iSpan; i++)
                    {
                        double halt = yStartG + i * spaceG;
                        canvas.DrawLine(grayPen, plotLeft, (int)halt, plotRight, (int)halt);
                        canvas.Clip = new Region(new System.Drawing.Rectangle(originX, originY, chartWidth, chartHeight));
                        canvas.DrawString((istart + i * 50).ToString(), smallFont, blackBrush, plotLeft - 40, (int)halt - 10);
                        canvas.Clip = new Region(new System.Drawing.Rectangle(plotLeft, plotTop, plotRight - plotLeft, plotBottom - plotTop));
                    }
                }
                #endregion

                #region draw 0 point
                if (showCursorLines)
                {
                    canvas.Clip = new Region(new System.Drawing.Rectangle(plotLeft, plotTop, plotRight - plotLeft, plotBottom - plotTop));
                    // Purple lines at value 0 and at timeMinBound, the time origin of the labels.
                    // When either one is off screen, the plot clip hides it.
                    mIx = plotLeft + (int)(timeUnit * (timeMinBound - viewStartTicks));
                    mIy = plotBottom - (int)(valueUnit * (0 - viewMinValue));

                    canvas.DrawLine(purplePen, plotLeft, mIy, plotRight, mIy);
                    canvas.DrawLine(purplePen, mIx, plotTop, mIx, plotBottom);
                    canvas.Clip = new Region(new System.Drawing.Rectangle(originX, originY, chartWidth, chartHeight));
                }
                #endregion

                //이부분만 클리핑 영역 지정하기...
                canvas.Clip = new Region(new System.Drawing.Rectangle(plotLeft, plotTop, plotRight - plotLeft, plotBottom - plotTop));
                // Series are drawn clipped to the plot and anti-aliased, and this smoothing mode
                // stays set on the Graphics for later draws.
                canvas.SmoothingMode = SmoothingMode.AntiAlias;
                for (int l = 0; l < seriesList.Count; l++)
                {
                    bool first = true;
                    Series gs = seriesList[l];
                    if (gs.isVisible)
                    {
                        // A new pen and brush are made for each visible series on each draw, in
                        // the series' color.
                        Pen rulP1 = new Pen(gs.color, 2);
                        SolidBrush rulSB1 = new SolidBrush(gs.color);
                        // Points are visited in tick order, and each one after the first is joined
                        // to the previous position held in mSx and mSy.
                        for (int i = 0; i < gs.points.Count; i++)
                        {
                            DataPoint dp1 = gs.points.Values[i];

                            mIx = plotLeft + (int)(timeUnit * (dp1.Ticks - viewStartTicks));
                            mIy = plotBottom - (int)(valueUnit * (dp1.Value - viewMinValue));
                            if (first)
                            {
                                first = false;
                            }
                            else
                            {
                                canvas.DrawLine(rulP1, mSx, mSy, mIx, mIy);
                            }

                            // A label starting with Strings.GetString39() gets a full-height
                            // yellow line, with its text minus the first character near the
                            // bottom. One starting with Strings.GetString40() gets a short tick
                            // down, with text below the point and also minus the first character.
                            // Any other label is drawn whole above the point.
                            if (dp1.Label != null && dp1.Label.Length > 0)
                            {
                                if (dp1.Label.StartsWith(Strings.GetString39()))
                                {
                                    canvas.DrawLine(Pens.Yellow, mIx, plotTop, mIx, plotBottom);
                                    canvas.DrawString(dp1.Label.Substring(1), smallFont, redBrush, mIx, plotBottom - 20);
                                }
                                else if (dp1.Label.StartsWith(Strings.GetString40()))
                                {
                                    canvas.DrawLine(labelPen, mIx, mIy, mIx, mIy + 10);
                                    canvas.DrawString(dp1.Label.Substring(1), smallFont, redBrush, mIx, mIy + 10);
                                }
                                else
                                {
                                    canvas.DrawLine(labelPen, mIx, mIy, mIx, mIy - 10);
                                    canvas.DrawString(dp1.Label, smallFont, redBrush, mIx, mIy - 20);
                                }
                            }

                            mSx = mIx;
                            mSy = mIy;
                        }
                        canvas.Clip = new Region(new System.Drawing.Rectangle(originX, originY, chartWidth, chartHeight));
                        // The legend title is cut at the first of three marker strings, but only
                        // where the marker sits after position 0. It is placed by list index, so a
                        // hidden series leaves its slot empty.
                        string nam = gs.title;
                        int ii1 = nam.IndexOf(Strings.GetString41());
                        if (ii1 > 0) nam = nam.Substring(0, ii1);
                        int ii2 = nam.IndexOf(Strings.GetString42());
                        if (ii2 > 0) nam = nam.Substring(0, ii2);
                        int ii3 = nam.IndexOf(Strings.GetString43());
                        if (ii3 > 0) nam = nam.Substring(0, ii3);

                        canvas.DrawString(nam, smallFont, rulSB1, plotRight + 20, 100 + l * 20);
                        canvas.Clip = new Region(new System.Drawing.Rectangle(plotLeft, plotTop, plotRight - plotLeft, plotBottom - plotTop));
                    }
                }
                canvas.Clip = new Region(new System.Drawing.Rectangle(originX, originY, chartWidth, chartHeight));

                //마우스 위치에 십자선 그리기
                if (showCrosshair)
                    if ((mouseX > plotLeft && mouseX < plotRight && mouseY > plotTop && mouseY < plotBottom))
                    {
                        // Drawn only while the stored cursor lies strictly inside the plot. The
                        // readout turns the cursor back into ticks and a value, truncating the
                        // value toward zero to two decimals, so 12.349 shows as 12.34.
                        canvas.DrawLine(Pens.LightSalmon, plotLeft, mouseY, plotRight, mouseY);
                        canvas.DrawLine(Pens.LightSalmon, mouseX, plotTop, mouseX, plotBottom);

                        double timex = (double)(mouseX - plotLeft) / (plotRight - plotLeft);
                        long timev = (long)(viewStartTicks + timex * (viewEndTicks - viewStartTicks));
                        double valuey = 1 - (double)(mouseY - plotTop) / (plotBottom - plotTop);
                        double valuev = viewMinValue + valuey * (viewMaxValue - viewMinValue);
                        valuev = (int)(100 * valuev);
                        valuev /= 100;

                        string vstr = valuev.ToString();

                        // Seconds since timeMinBound; the added 0.1 before truncation absorbs a
                        // shortfall of up to a tenth of a second, so 4.95 shows as 5.
                        int timeCT = (int)((timev - timeMinBound) / 10000000.0 + 0.1);
                        string tstr = Strings.GetString44() + MSTo2MinStr(timeCT) + Strings.GetString45() + vstr;
                        canvas.DrawString(tstr, smallFont, blackBrush, 50, plotTop - 20);
                    }
            }
            catch (Exception ex)
            {
                Logger.Error(Strings.GetString46(), ex);
            }
        }

        private string MSTo2MinStr(int tim)
        {
            // Splits seconds into hours, minutes and seconds joined by Strings.GetString47().
            // One-digit minutes and seconds get Strings.GetString12() in front, and hours are not
            // padded, so 3725 gives 1, 02-style 2 and 5. Negative input keeps its sign in each
            // part.
            int hor = tim / 3600;
            tim = tim % 3600;
            int min = tim / 60;
            int sec = tim % 60;
            string hs = min.ToString();
            if (hs.Length < 2)
                hs = Strings.GetString12() + hs;
            string ss = sec.ToString();
            if (ss.Length < 2)
                ss = Strings.GetString12() + ss;
            return hor.ToString() + Strings.GetString47() + hs + Strings.GetString47() + ss;
        }
        private string MinSToStrB(int tim)
        {
            // Splits seconds into hours and minutes joined by Strings.GetString47(), padding
            // one-digit minutes the same way and dropping leftover seconds; 5400 gives 1 and 30.
            int hor = tim / 3600;
            tim = tim % 3600;
            int min = tim / 60;
            string ts = min.ToString();
            if (ts.Length < 2)
                ts = Strings.GetString12() + ts;
            return hor.ToString() + Strings.GetString47() + ts;
        }
        private string MinToStrA2(int tim)
        {
            // Minutes and seconds with both padded; minutes are not wrapped at 60, so 3725 gives
            // 62 and 5.
            int min = tim / 60;
            int sec = tim % 60;
            string ms = min.ToString();
            if (ms.Length < 2)
                ms = Strings.GetString12() + ms;
            string ss = sec.ToString();
            if (ss.Length < 2)
                ss = Strings.GetString12() + ss;
            return ms + Strings.GetString47() + ss;
        }
    }
}
