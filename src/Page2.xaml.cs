/*
 * Shows the measurements held in BatteryData on a WPF page as a grid, a radar chart, a temperature
 * chart with two lines and a resistance chart with one line per sensor, and sends prepare and
 * start commands back through BatteryData. The constructor starts a background thread that has the
 * UI thread build the charts once and then posts UpdateUI2 every 300 ms. UpdateUI2 renames grid
 * headers when the service language changes, and it rebuilds the grid and the line charts only
 * when the stored record count differs from the counts it last saw. Each ShowGraf_Rn method
 * redraws one resistance line and is gated by the static Show_R flags that the check boxes write,
 * while Series_nop draws a flat placeholder when nothing is stored or shown. Button handlers
 * export to Excel on a pool thread and add five random records; a grid selection fills the radar,
 * and drags on the temperature chart move a five-record window.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media;
using System.ComponentModel;
using System.Runtime;
using Excel = Microsoft.Office.Interop.Excel;

namespace BatteryARM
{
    /// <summary>
    /// Логика взаимодействия для Page2.xaml
    /// </summary>
    public partial class Page2 : System.Windows.Controls.Page
    {
        /// <summary>
        /// Language the grid headers were last written for. It starts as RU, so UpdateUI2 rewrites
        /// the headers only once the service reports a different value. While the reported value is
        /// RU from the start, the headers keep whatever the page began with.
        /// </summary>
        MenuLanguage Language = MenuLanguage.RU;
        /// <summary>
        /// When true, CellSelect plots the base-10 logarithm of each resistance on the radar
        /// instead of the value itself. It is static, so every instance of the page shares the
        /// setting. Changing it affects only the next selection and does not recalculate the radar
        /// already drawn.
        /// </summary>
        static Boolean state_lg_Rx = false;

        /// <summary>
        /// Number of points in the flat Series_nop placeholder line that ShowGraf_R_nop draws.
        /// </summary>
        private const int QNT_MEAS_NOP = 1;
        /// <summary>
        /// Record count the grid was last rebuilt for. Each tick, UpdateUI2 compares
        /// BatteryData.MeasQnt with it and rebuilds every row only when they differ. Because it
        /// starts at 0, an empty store causes no rebuild.
        /// </summary>
        private static int QntRowTable;
        /// <summary>
        /// Record count the temperature and resistance charts were last drawn for. InitChart sets
        /// it to 0. While it is 0 and the store is empty, UpdateUI2 redraws the placeholders on
        /// every tick.
        /// </summary>
        private static int QntMeasGraf;
        /// <summary>
        /// Mouse X position in pixels captured on mouse down over Chart_T. MouseUp_Chart_T compares
        /// it with the release position to tell a left drag from a right one.
        /// </summary>
        private int PosX_Chart_T;

        /// <summary>
        /// Row model for CellTable: one instance per stored record, holding that record's values as
        /// text. Each setter stores the value and then calls OnPropertyChanged with the property's
        /// name, which is how rows filled after binding still reach the grid. The string passed
        /// must match the property name exactly.
        /// </summary>
        private class TableData : VM
        {
            /// <summary>
            /// Backing fields for the nine leading columns: row number, time, date, gas type,
            /// reference voltage, the two temperatures and the two Rt values.
            /// </summary>
            private int _Table_Num;
            private string _Table_Time;
            private string _Table_Date;
            private string _Table_TypeGas;
            private string _Table_Uop;
            private string _Table_T1;
            private string _Table_T2;
            private string _Table_Rt1;
            private string _Table_Rt2;

            /// <summary>
            /// Backing fields for the 38 resistance columns. Each holds text that UpdateUI2 has
            /// already formatted with two decimals.
            /// </summary>
            private string _Table_R1;
            private string _Table_R2;
            private string _Table_R3;
            private string _Table_R4;
            private string _Table_R5;
            private string _Table_R6;
            private string _Table_R7;
            private string _Table_R8;
            private string _Table_R9;
            private string _Table_R10;
            private string _Table_R11;
            private string _Table_R12;
            private string _Table_R13;
            private string _Table_R14;
            private string _Table_R15;
            private string _Table_R16;
            private string _Table_R17;
            private string _Table_R18;
            private string _Table_R19;
            private string _Table_R20;
            private string _Table_R21;
            private string _Table_R22;
            private string _Table_R23;
            private string _Table_R24;
            private string _Table_R25;
            private string _Table_R26;
            private string _Table_R27;
            private string _Table_R28;
            private string _Table_R29;
            private string _Table_R30;
            private string _Table_R31;
            private string _Table_R32;
            private string _Table_R33;
            private string _Table_R34;
            private string _Table_R35;
            private string _Table_R36;
            private string _Table_R37;
            private string _Table_R38;

            /// <summary>
            /// Set once, to the row's 1-based position, when UpdateUI2 creates the row. It is the
            /// only numeric property.
            /// </summary>
            public int Table_Num
            {
                get { return _Table_Num; }
                set
                {
                    _Table_Num = value;
                    OnPropertyChanged("Table_Num");
                }
            }
            /// <summary>
            /// Filled from MeasParam.Time as stored, without reformatting.
            /// </summary>
            public string Table_Time
            {
                get { return _Table_Time; }
                set
                {
                    _Table_Time = value;
                    OnPropertyChanged("Table_Time");
                }
            }
            /// <summary>
            /// Holds the full date and time string. Only the chart code cuts the time part out of
            /// it.
            /// </summary>
            public string Table_Date
            {
                get { return _Table_Date; }
                set
                {
                    _Table_Date = value;
                    OnPropertyChanged("Table_Date");
                }
            }
            /// <summary>
            /// Copied from MeasParam.TypeGas.
            /// </summary>
            public string Table_TypeGas
            {
                get { return _Table_TypeGas; }
                set
                {
                    _Table_TypeGas = value;
                    OnPropertyChanged("Table_TypeGas");
                }
            }
            /// <summary>
            /// Filled from MeasParam.Chip_Uref. Its header reads Uоп or Uref depending on the
            /// language.
            /// </summary>
            public string Table_Uop
            {
                get { return _Table_Uop; }
                set
                {
                    _Table_Uop = value;
                    OnPropertyChanged("Table_Uop");
                }
            }
            public string Table_T1
            {
                get { return _Table_T1; }
                set
                {
                    _Table_T1 = value;
                    OnPropertyChanged("Table_T1");
                }
            }
            /// <summary>
            /// Filled from Chip_T2, the value behind the second temperature line of Chart_T.
            /// </summary>
            public string Table_T2
            {
                get { return _Table_T2; }
                set
                {
                    _Table_T2 = value;
                    OnPropertyChanged("Table_T2");
                }
            }
            /// <summary>
            /// Filled from MeasParam.Chip_Rh1 despite the Rt name. ExportExcel writes the same
            /// value under an Rt1 header.
            /// </summary>
            public string Table_Rt1
            {
                get { return _Table_Rt1; }
                set
                {
                    _Table_Rt1 = value;
                    OnPropertyChanged("Table_Rt1");
                }
            }
            /// <summary>
            /// Filled from MeasParam.Chip_Rh2, which is paired with Rt2 in the export header.
            /// </summary>
            public string Table_Rt2
            {
                get { return _Table_Rt2; }
                set
                {
                    _Table_Rt2 = value;
                    OnPropertyChanged("Table_Rt2");
                }
            }
            /// <summary>
            /// First resistance column. CellSelect parses its text, for example "250300.46", back
            /// to a number for spoke 1 of the radar.
            /// </summary>
            public string Table_R1
            {
                get { return _Table_R1; }
                set
                {
                    _Table_R1 = value;
                    OnPropertyChanged("Table_R1");
                }
            }

            public string Table_R2
            {
                get { return _Table_R2; }
                set
                {
                    _Table_R2 = value;
                    OnPropertyChanged("Table_R2");
                }
            }
            public string Table_R3
            {
                get { return _Table_R3; }
                set
                {
                    _Table_R3 = value;
                    OnPropertyChanged("Table_R3");
                }
            }
            public string Table_R4
            {
                get { return _Table_R4; }
                set
                {
                    _Table_R4 = value;
                    OnPropertyChanged("Table_R4");
                }
            }
            public string Table_R5
            {
                get { return _Table_R5; }
                set
                {
                    _Table_R5 = value;
                    OnPropertyChanged("Table_R5");
                }
            }
            public string Table_R6
            {
                get { return _Table_R6; }
                set
                {
                    _Table_R6 = value;
                    OnPropertyChanged("Table_R6");
                }
            }
            public string Table_R7
            {
                get { return _Table_R7; }
                set
                {
                    _Table_R7 = value;
                    OnPropertyChanged("Table_R7");
                }
            }
            public string Table_R8
            {
                get { return _Table_R8; }
                set
                {
                    _Table_R8 = value;
                    OnPropertyChanged("Table_R8");
                }
            }
            public string Table_R9
            {
                get { return _Table_R9; }
                set
                {
                    _Table_R9 = value;
                    OnPropertyChanged("Table_R9");
                }
            }
            public string Table_R10
            {
                get { return _Table_R10; }
                set
                {
                    _Table_R10 = value;
                    OnPropertyChanged("Table_R10");
                }
            }
            public string Table_R11
            {
                get { return _Table_R11; }
                set
                {
                    _Table_R11 = value;
                    OnPropertyChanged("Table_R11");
                }
            }
            public string Table_R12
            {
                get { return _Table_R12; }
                set
                {
                    _Table_R12 = value;
                    OnPropertyChanged("Table_R12");
                }
            }
            public string Table_R13
            {
                get { return _Table_R13; }
                set
                {
                    _Table_R13 = value;
                    OnPropertyChanged("Table_R13");
                }
            }
            public string Table_R14
            {
                get { return _Table_R14; }
                set
                {
                    _Table_R14 = value;
                    OnPropertyChanged("Table_R14");
                }
            }
            public string Table_R15
            {
                get { return _Table_R15; }
                set
                {
                    _Table_R15 = value;
                    OnPropertyChanged("Table_R15");
                }
            }
            public string Table_R16
            {
                get { return _Table_R16; }
                set
                {
                    _Table_R16 = value;
                    OnPropertyChanged("Table_R16");
                }
            }
            public string Table_R17
            {
                get { return _Table_R17; }
                set
                {
                    _Table_R17 = value;
                    OnPropertyChanged("Table_R17");
                }
            }
            public string Table_R18
            {
                get { return _Table_R18; }
                set
                {
                    _Table_R18 = value;
                    OnPropertyChanged("Table_R18");
                }
            }
            public string Table_R19
            {
                get { return _Table_R19; }
                set
                {
                    _Table_R19 = value;
                    OnPropertyChanged("Table_R19");
                }
            }
            public string Table_R20
            {
                get { return _Table_R20; }
                set
                {
                    _Table_R20 = value;
                    OnPropertyChanged("Table_R20");
                }
            }
            public string Table_R21
            {
                get { return _Table_R21; }
                set
                {
                    _Table_R21 = value;
                    OnPropertyChanged("Table_R21");
                }
            }
            public string Table_R22
            {
                get { return _Table_R22; }
                set
                {
                    _Table_R22 = value;
                    OnPropertyChanged("Table_R22");
                }
            }
            public string Table_R23
            {
                get { return _Table_R23; }
                set
                {
                    _Table_R23 = value;
                    OnPropertyChanged("Table_R23");
                }
            }
            public string Table_R24
            {
                get { return _Table_R24; }
                set
                {
                    _Table_R24 = value;
                    OnPropertyChanged("Table_R24");
                }
            }
            public string Table_R25
            {
                get { return _Table_R25; }
                set
                {
                    _Table_R25 = value;
                    OnPropertyChanged("Table_R25");
                }
            }
            public string Table_R26
            {
                get { return _Table_R26; }
                set
                {
                    _Table_R26 = value;
                    OnPropertyChanged("Table_R26");
                }
            }
            public string Table_R27
            {
                get { return _Table_R27; }
                set
                {
                    _Table_R27 = value;
                    OnPropertyChanged("Table_R27");
                }
            }
            public string Table_R28
            {
                get { return _Table_R28; }
                set
                {
                    _Table_R28 = value;
                    OnPropertyChanged("Table_R28");
                }
            }
            public string Table_R29
            {
                get { return _Table_R29; }
                set
                {
                    _Table_R29 = value;
                    OnPropertyChanged("Table_R29");
                }
            }
            public string Table_R30
            {
                get { return _Table_R30; }
                set
                {
                    _Table_R30 = value;
                    OnPropertyChanged("Table_R30");
                }
            }
            public string Table_R31
            {
                get { return _Table_R31; }
                set
                {
                    _Table_R31 = value;
                    OnPropertyChanged("Table_R31");
                }
            }
            public string Table_R32
            {
                get { return _Table_R32; }
                set
                {
                    _Table_R32 = value;
                    OnPropertyChanged("Table_R32");
                }
            }
            public string Table_R33
            {
                get { return _Table_R33; }
                set
                {
                    _Table_R33 = value;
                    OnPropertyChanged("Table_R33");
                }
            }
            public string Table_R34
            {
                get { return _Table_R34; }
                set
                {
                    _Table_R34 = value;
                    OnPropertyChanged("Table_R34");
                }
            }
            public string Table_R35
            {
                get { return _Table_R35; }
                set
                {
                    _Table_R35 = value;
                    OnPropertyChanged("Table_R35");
                }
            }
            public string Table_R36
            {
                get { return _Table_R36; }
                set
                {
                    _Table_R36 = value;
                    OnPropertyChanged("Table_R36");
                }
            }
            public string Table_R37
            {
                get { return _Table_R37; }
                set
                {
                    _Table_R37 = value;
                    OnPropertyChanged("Table_R37");
                }
            }
            /// <summary>
            /// Last resistance column. CellSelect reaches it as selected cell 46, that is 9 + 37.
            /// </summary>
            public string Table_R38
            {
                get { return _Table_R38; }
                set
                {
                    _Table_R38 = value;
                    OnPropertyChanged("Table_R38");
                }
            }
        }

        /// <summary>
        /// Rows shown in CellTable. UpdateUI2 replaces the whole list whenever the record count
        /// changes rather than appending, so the row order follows BatteryData's index order. The
        /// field is static and shared by every instance of the page.
        /// </summary>
        private static BindingList<TableData> _TableData;

        System.Windows.Threading.DispatcherTimer TimerShow = new System.Windows.Threading.DispatcherTimer();


        /// <summary>
        /// View model set as the page's DataContext. BtnGetExcel_Click turns its BtnGetFile_Enabled
        /// off while an export runs.
        /// </summary>
        private ModelView2 ModelView = new ModelView2();

        /// <summary>
        /// Builds the page, binds it to ModelView and starts the refresh thread. The charts are not
        /// configured here: Run2 has InitChart run on the UI thread before the first refresh.
        /// </summary>
        public Page2()
        {
            InitializeComponent();
            DataContext = ModelView;

            // Captured here because the constructor runs on the UI thread. Run2 needs this context
            // to run chart and grid code on that thread.
            SynchronizationContext mSynchronizationContext = SynchronizationContext.Current;
            Thread t = new Thread(new ParameterizedThreadStart(Run2));
            // A background thread does not keep the process alive, which matters because the loop
            // in Run2 has no exit.
            t.IsBackground = true;
            t.Start(mSynchronizationContext);
        }

        /// <summary>
        /// Spoke labels and values of the radar chart. The empty-store branch of UpdateUI2 and
        /// CellSelect write them, and UpdateUI2 rebinds them whenever the record count changes, so
        /// the radar shows whatever they last held.
        /// </summary>
        string[] axisX_Radar = new string[BatteryData.QNT_SENSER];
        double[] axisY_Radar = new double[BatteryData.QNT_SENSER];

        /// <summary>
        /// Per-sensor visibility flags: Show_R[n - 1] controls SeriesN of Chart_R. The check box
        /// handlers write them, ShowGraf_Rn reads them, and InitChart sets them all to true.
        /// </summary>
        private static Boolean[] Show_R = new Boolean[BatteryData.QNT_SENSER];
        /// <summary>
        /// Index of the first record in the five-record window of Chart_T that MouseUp_Chart_T
        /// draws. It is kept between drags and clamped so the window stays inside the stored
        /// records.
        /// </summary>
        int Shift_Chart_T = 0;
        /// <summary>
        /// Width of that window in records. It is also the length of the arrays bound to Chart_T
        /// after a drag.
        /// </summary>
        int Point_Chart_T = 5;

        /// <summary>
        /// Creates the chart areas and series of the three charts on the UI thread, called through
        /// Run2. Every later method finds areas and series by the names given here (Areas_Radar,
        /// SeriesRadar, Areas_T, Series_T1, Series_T2, Areas_R, Series_nop, Series1 onward), so
        /// renaming one means renaming it everywhere. It must run only once per chart, because it
        /// adds entries under fixed names.
        /// </summary>
        private void InitChart()
        {
            for (int j = 0; j < BatteryData.QNT_SENSER; j++)
                Show_R[j] = true;

            // Resets the chart count so the first UpdateUI2 tick compares against zero. An empty
            // store then draws the placeholders, and any stored records are drawn in full.
            QntMeasGraf = 0;

            //--------------------------- график лепестковой ------------------------//
            ChartRadar.ChartAreas.Add(new System.Windows.Forms.DataVisualization.Charting.ChartArea("Areas_Radar"));
            // A single radar series holds one point per sensor. UpdateUI2 and CellSelect bind it.
            ChartRadar.Series.Add(new System.Windows.Forms.DataVisualization.Charting.Series("SeriesRadar"));

            ChartRadar.Series["SeriesRadar"].ChartArea = "Areas_Radar";
            ChartRadar.Series["SeriesRadar"].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Radar;

            // Radial value labels are hidden and spoke labels are shown, so each spoke carries its
            // sensor number.
            ChartRadar.ChartAreas["Areas_Radar"].AxisY.LabelStyle.Enabled = false;
            ChartRadar.ChartAreas["Areas_Radar"].AxisX.LabelStyle.Enabled = true;
            ChartRadar.ChartAreas["Areas_Radar"].BackColor = System.Drawing.Color.WhiteSmoke;

            ChartRadar.ChartAreas["Areas_Radar"].AxisX.LineWidth = 1;
            ChartRadar.ChartAreas["Areas_Radar"].AxisY.LineWidth = 1;

            ChartRadar.ChartAreas["Areas_Radar"].AxisX.MajorGrid.LineColor = System.Drawing.Color.Gray;
            ChartRadar.ChartAreas["Areas_Radar"].AxisY.MajorGrid.LineColor = System.Drawing.Color.Gray;

            //--------------------------- график температурнй ------------------------//
            Chart_T.ChartAreas.Add(new System.Windows.Forms.DataVisualization.Charting.ChartArea("Areas_T"));

            Chart_T.ChartAreas["Areas_T"].AxisX.IsStartedFromZero = true;
            Chart_T.ChartAreas["Areas_T"].AxisY.LabelStyle.Enabled = true;
            Chart_T.ChartAreas["Areas_T"].AxisX.LabelStyle.Enabled = true;
            Chart_T.ChartAreas["Areas_T"].BackColor = System.Drawing.Color.White;

            Chart_T.ChartAreas["Areas_T"].AxisX.LineWidth = 2;
            Chart_T.ChartAreas["Areas_T"].AxisY.LineWidth = 2;
            Chart_T.ChartAreas["Areas_T"].AxisX.LineColor = System.Drawing.Color.Gray;
            Chart_T.ChartAreas["Areas_T"].AxisY.LineColor = System.Drawing.Color.Gray;

            Chart_T.ChartAreas["Areas_T"].AxisX.MajorGrid.LineColor = System.Drawing.Color.LightGray;
            Chart_T.ChartAreas["Areas_T"].AxisY.MajorGrid.LineColor = System.Drawing.Color.LightGray;

            Chart_T.ChartAreas["Areas_T"].AxisX.MajorGrid.LineWidth = 1;
            Chart_T.ChartAreas["Areas_T"].AxisY.MajorGrid.LineWidth = 1;

            // ElementPosition takes X, Y, width and height as percentages of the area. Here the
            // plot spans 8% to 98% across and 4% to 79% down, leaving the bottom 21% of the area
            // outside the plot.
            Chart_T.ChartAreas["Areas_T"].InnerPlotPosition = new System.Windows.Forms.DataVisualization.Charting.ElementPosition(8, 4, 90, 75);

            // Two line series, one per temperature value. Every update of Chart_T rebinds both
            // together.
            Chart_T.Series.Add(new System.Windows.Forms.DataVisualization.Charting.Series("Series_T1"));
            Chart_T.Series["Series_T1"].ChartArea = "Areas_T";
            Chart_T.Series["Series_T1"].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            Chart_T.Series["Series_T1"].BorderWidth = 2;
            Chart_T.Series.Add(new System.Windows.Forms.DataVisualization.Charting.Series("Series_T2"));
            Chart_T.Series["Series_T2"].ChartArea = "Areas_T";
            Chart_T.Series["Series_T2"].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            Chart_T.Series["Series_T2"].BorderWidth = 2;

            //--------------------------- график сопротивлений -----------------------//
            Chart_R.ChartAreas.Add(new System.Windows.Forms.DataVisualization.Charting.ChartArea("Areas_R"));

            Chart_R.ChartAreas["Areas_R"].AxisY.LabelStyle.Enabled = true;
            Chart_R.ChartAreas["Areas_R"].AxisX.LabelStyle.Enabled = true;
            Chart_R.ChartAreas["Areas_R"].BackColor = System.Drawing.Color.White;

            Chart_R.ChartAreas["Areas_R"].AxisX.LineWidth = 2;
            Chart_R.ChartAreas["Areas_R"].AxisY.LineWidth = 2;
            Chart_R.ChartAreas["Areas_R"].AxisX.LineColor = System.Drawing.Color.Gray;
            Chart_R.ChartAreas["Areas_R"].AxisY.LineColor = System.Drawing.Color.Gray;

            Chart_R.ChartAreas["Areas_R"].AxisX.IsStartedFromZero = true;
            // Same layout scheme as Chart_T: the plot spans 10% to 100% across and 10% to 85%
            // down.
            Chart_R.ChartAreas["Areas_R"].InnerPlotPosition = new System.Windows.Forms.DataVisualization.Charting.ElementPosition(10, 10, 90, 75);

            Chart_R.ChartAreas["Areas_R"].AxisX.MajorGrid.LineColor = System.Drawing.Color.LightGray;
            Chart_R.ChartAreas["Areas_R"].AxisY.MajorGrid.LineColor = System.Drawing.Color.LightGray;

            Chart_R.ChartAreas["Areas_R"].AxisX.MajorGrid.LineWidth = 1;
            Chart_R.ChartAreas["Areas_R"].AxisY.MajorGrid.LineWidth = 1;

            // Thin black placeholder line. It is enabled when the store is empty or no sensor is
            // selected, so the resistance chart still has a line to draw.
            Chart_R.Series.Add(new System.Windows.Forms.DataVisualization.Charting.Series("Series_nop"));
            Chart_R.Series["Series_nop"].ChartArea = "Areas_R";
            Chart_R.Series["Series_nop"].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            Chart_R.Series["Series_nop"].BorderWidth = 1;
            Chart_R.Series["Series_nop"].Color = System.Drawing.Color.Black;

            // Creates Series1 to SeriesN, where N is BatteryData.QNT_SENSER. ShowGraf_Rn finds its
            // series by exactly this name, for example "Series7" for sensor 7.
            for (int n = 1; n <= BatteryData.QNT_SENSER; n++)
            {
                Chart_R.Series.Add(new System.Windows.Forms.DataVisualization.Charting.Series("Series" + n.ToString()));
                Chart_R.Series["Series" + n.ToString()].ChartArea = "Areas_R";
                Chart_R.Series["Series" + n.ToString()].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
                Chart_R.Series["Series" + n.ToString()].BorderWidth = 2;
            }
            // Colors are set by name up to Series38, so these lines need QNT_SENSER to be at least
            // 38. Several colors repeat; Red, for instance, is used by Series1, Series10, Series25
            // and Series34.
            Chart_R.Series["Series1"].Color = System.Drawing.Color.Red;
            Chart_R.Series["Series2"].Color = System.Drawing.Color.Blue;
            Chart_R.Series["Series3"].Color = System.Drawing.Color.Green;
            Chart_R.Series["Series4"].Color = System.Drawing.Color.Black;
            Chart_R.Series["Series5"].Color = System.Drawing.Color.Orange;
            Chart_R.Series["Series6"].Color = System.Drawing.Color.Aqua;
            Chart_R.Series["Series7"].Color = System.Drawing.Color.Brown;
            Chart_R.Series["Series8"].Color = System.Drawing.Color.DarkKhaki;
            Chart_R.Series["Series9"].Color = System.Drawing.Color.Violet;
            Chart_R.Series["Series10"].Color = System.Drawing.Color.Red;
            Chart_R.Series["Series11"].Color = System.Drawing.Color.LightSeaGreen;
            Chart_R.Series["Series12"].Color = System.Drawing.Color.LightSalmon;
            Chart_R.Series["Series13"].Color = System.Drawing.Color.Blue;
            Chart_R.Series["Series14"].Color = System.Drawing.Color.Lime;
            Chart_R.Series["Series15"].Color = System.Drawing.Color.Magenta;
            Chart_R.Series["Series16"].Color = System.Drawing.Color.Tomato;
            Chart_R.Series["Series17"].Color = System.Drawing.Color.Blue;
            Chart_R.Series["Series18"].Color = System.Drawing.Color.Maroon;
            Chart_R.Series["Series19"].Color = System.Drawing.Color.Magenta;
            Chart_R.Series["Series20"].Color = System.Drawing.Color.Olive;
            Chart_R.Series["Series21"].Color = System.Drawing.Color.DarkSalmon;
            Chart_R.Series["Series22"].Color = System.Drawing.Color.CadetBlue;
            Chart_R.Series["Series23"].Color = System.Drawing.Color.Orange;
            Chart_R.Series["Series24"].Color = System.Drawing.Color.Green;
            Chart_R.Series["Series25"].Color = System.Drawing.Color.Red;
            Chart_R.Series["Series26"].Color = System.Drawing.Color.OliveDrab;
            Chart_R.Series["Series27"].Color = System.Drawing.Color.DeepPink;
            Chart_R.Series["Series28"].Color = System.Drawing.Color.Orange;
            Chart_R.Series["Series29"].Color = System.Drawing.Color.Lime;
            Chart_R.Series["Series30"].Color = System.Drawing.Color.Blue;
            Chart_R.Series["Series31"].Color = System.Drawing.Color.Brown;
            Chart_R.Series["Series32"].Color = System.Drawing.Color.Olive;
            Chart_R.Series["Series33"].Color = System.Drawing.Color.Black;
            Chart_R.Series["Series34"].Color = System.Drawing.Color.Red;
            Chart_R.Series["Series35"].Color = System.Drawing.Color.Blue;
            Chart_R.Series["Series36"].Color = System.Drawing.Color.Lime;
            Chart_R.Series["Series37"].Color = System.Drawing.Color.DeepPink;
            Chart_R.Series["Series38"].Color = System.Drawing.Color.Brown;
        }
        /// <summary>
        /// Clears the shared measurement store through BatteryData, so opening this page starts
        /// without earlier records. Run2 calls it right after InitChart.
        /// </summary>
        private void InitTable()
        {
            BatteryData.MeasParamClear();
        }

        //------------------------------------- отображение графиков --------------------------------//
        private void ShowGraf_R_nop()
        {
            // Draws the flat placeholder in Series_nop: QNT_MEAS_NOP points at zero, with the Y
            // maximum fixed at 10000. It runs when the store is empty and when CheckBox_R_All
            // clears every sensor. Any later ShowGraf_Rn call sets the maximum back to automatic.
            try
            {
                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = 10000.0;

                // Parsing a bare time gives today's date at midnight, and only the time part is
                // printed. After one AddSeconds(1), the single label is "00:00:01".
                DateTime myTime = System.DateTime.Parse("00:00:00");

                string[] axisX = new string[QNT_MEAS_NOP];
                double[] axisY = new double[QNT_MEAS_NOP];

                for (int i = 0; i < QNT_MEAS_NOP; i++)
                {
                    myTime = myTime.AddSeconds(1);
                    axisX[i] = myTime.ToString("HH:mm:ss");
                    axisY[i] = 0;
                }
                // Replaces all points of Series_nop. An exception here, such as a missing series
                // name, is swallowed and the chart stays as it was.
                Chart_R.Series["Series_nop"].Points.DataBindXY(axisX, axisY);
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Redraws sensor 1 in Series1 from every stored record, with the time of day as X and
        /// Chip_R1 as Y. ShowGraf_R2 to ShowGraf_R38 repeat this pattern, each with its own Chip_Rn
        /// property, series name and Show_R slot. UpdateUI2 calls all of them when the record count
        /// changes, and each check box handler calls its own one after a toggle.
        /// </summary>
        void ShowGraf_R1()
        {
            try
            {
                // The count is read once and sizes both arrays. Records added meanwhile wait for
                // the next count change.
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                // NaN returns the Y maximum to automatic scaling, undoing the fixed 10000 that
                // ShowGraf_R_nop sets.
                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    // Takes characters 10 to 18 of the date string. In the yyyy-MM-dd HH:mm:ss
                    // layout that BtnGetImitate_Click writes, these are the space and the HH:mm:ss
                    // time. A shorter date string throws, the empty catch ends the method, and the
                    // series keeps its old points.
                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R1;
                }
                // A hidden sensor is only disabled, not rebound, so its points go stale. Showing
                // it again calls this method, which rebinds before enabling.
                if (Show_R[0])
                {
                    Chart_R.Series["Series1"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series1"].Enabled = true;
                }
                else Chart_R.Series["Series1"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Sensor 2: plots Chip_R2 in Series2 when Show_R[1] is set. The flag index is one below
        /// the series number.
        /// </summary>
        void ShowGraf_R2()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R2;
                }
                if (Show_R[1])
                {
                    Chart_R.Series["Series2"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series2"].Enabled = true;
                }
                else Chart_R.Series["Series2"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 3: plots Chip_R3 in Series3, gated by Show_R[2]. Like the other ShowGraf_Rn
        /// methods, it also resets the shared Y maximum of Areas_R to automatic.
        /// </summary>
        void ShowGraf_R3()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R3;
                }
                if (Show_R[2])
                {
                    Chart_R.Series["Series3"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series3"].Enabled = true;
                }
                else Chart_R.Series["Series3"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 4 uses Series4 and Show_R[3]. Its line is black like the Series_nop placeholder,
        /// but twice as wide.
        /// </summary>
        void ShowGraf_R4()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R4;
                }
                if (Show_R[3])
                {
                    Chart_R.Series["Series4"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series4"].Enabled = true;
                }
                else Chart_R.Series["Series4"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 5 uses Series5 and Show_R[4]. Generated test values for this sensor stay between
        /// 300 and 100300.
        /// </summary>
        void ShowGraf_R5()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R5;
                }
                if (Show_R[4])
                {
                    Chart_R.Series["Series5"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series5"].Enabled = true;
                }
                else Chart_R.Series["Series5"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 6 uses Series6 and Show_R[5]. Each ShowGraf method has its own catch, so a bad
        /// record leaves this series unchanged while the other sensors can still update.
        /// </summary>
        void ShowGraf_R6()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R6;
                }
                if (Show_R[5])
                {
                    Chart_R.Series["Series6"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series6"].Enabled = true;
                }
                else Chart_R.Series["Series6"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 7: plots Chip_R7 in the brown Series7, gated by Show_R[6].
        /// </summary>
        void ShowGraf_R7()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R7;
                }
                if (Show_R[6])
                {
                    Chart_R.Series["Series7"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series7"].Enabled = true;
                }
                else Chart_R.Series["Series7"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 8: reads Chip_R8 from every record through MeasParam_Get and binds it to Series8
        /// when Show_R[7] is set.
        /// </summary>
        void ShowGraf_R8()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R8;
                }
                if (Show_R[7])
                {
                    Chart_R.Series["Series8"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series8"].Enabled = true;
                }
                else Chart_R.Series["Series8"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 9: plots Chip_R9 in Series9, with Show_R[8] as the flag.
        /// </summary>
        void ShowGraf_R9()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R9;
                }
                if (Show_R[8])
                {
                    Chart_R.Series["Series9"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series9"].Enabled = true;
                }
                else Chart_R.Series["Series9"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 10: plots Chip_R10 in Series10, gated by Show_R[9]. Series10 shares the red color
        /// of Series1.
        /// </summary>
        void ShowGraf_R10()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R10;
                }
                if (Show_R[9])
                {
                    Chart_R.Series["Series10"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series10"].Enabled = true;
                }
                else Chart_R.Series["Series10"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 11: plots Chip_R11 in Series11, gated by Show_R[10]. Generated values use the
        /// lower 100000 ceiling.
        /// </summary>
        void ShowGraf_R11()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R11;
                }
                if (Show_R[10])
                {
                    Chart_R.Series["Series11"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series11"].Enabled = true;
                }
                else Chart_R.Series["Series11"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 12: plots Chip_R12 in Series12 when Show_R[11] is set.
        /// </summary>
        void ShowGraf_R12()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R12;
                }
                if (Show_R[11])
                {
                    Chart_R.Series["Series12"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series12"].Enabled = true;
                }
                else Chart_R.Series["Series12"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 13 uses Series13, blue like Series2, and Show_R[12].
        /// </summary>
        void ShowGraf_R13()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R13;
                }
                if (Show_R[12])
                {
                    Chart_R.Series["Series13"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series13"].Enabled = true;
                }
                else Chart_R.Series["Series13"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 14: plots Chip_R14 in Series14, gated by Show_R[13]. Generated values stay below
        /// 100300.
        /// </summary>
        void ShowGraf_R14()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R14;
                }
                if (Show_R[13])
                {
                    Chart_R.Series["Series14"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series14"].Enabled = true;
                }
                else Chart_R.Series["Series14"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 15 uses Series15 and Show_R[14]. Its X labels come from the same date slice as
        /// every other sensor.
        /// </summary>
        void ShowGraf_R15()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R15;
                }
                if (Show_R[14])
                {
                    Chart_R.Series["Series15"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series15"].Enabled = true;
                }
                else Chart_R.Series["Series15"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 16: plots Chip_R16 in the tomato-colored Series16 when Show_R[15] is set.
        /// </summary>
        void ShowGraf_R16()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R16;
                }
                if (Show_R[15])
                {
                    Chart_R.Series["Series16"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series16"].Enabled = true;
                }
                else Chart_R.Series["Series16"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 17 uses Series17 and Show_R[16]. Its blue color is also used by Series2 and
        /// Series13.
        /// </summary>
        void ShowGraf_R17()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R17;
                }
                if (Show_R[16])
                {
                    Chart_R.Series["Series17"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series17"].Enabled = true;
                }
                else Chart_R.Series["Series17"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 18: plots Chip_R18 in Series18, gated by Show_R[17].
        /// </summary>
        void ShowGraf_R18()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R18;
                }
                if (Show_R[17])
                {
                    Chart_R.Series["Series18"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series18"].Enabled = true;
                }
                else Chart_R.Series["Series18"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 19 uses Series19 and Show_R[18]. Generated values use the 100000 ceiling.
        /// </summary>
        void ShowGraf_R19()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R19;
                }
                if (Show_R[18])
                {
                    Chart_R.Series["Series19"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series19"].Enabled = true;
                }
                else Chart_R.Series["Series19"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 20: plots Chip_R20 in Series20 when Show_R[19] is set.
        /// </summary>
        void ShowGraf_R20()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R20;
                }
                if (Show_R[19])
                {
                    Chart_R.Series["Series20"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series20"].Enabled = true;
                }
                else Chart_R.Series["Series20"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 21: plots Chip_R21 in Series21, gated by Show_R[20].
        /// </summary>
        void ShowGraf_R21()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R21;
                }
                if (Show_R[20])
                {
                    Chart_R.Series["Series21"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series21"].Enabled = true;
                }
                else Chart_R.Series["Series21"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 22 uses Series22 and Show_R[21]. The arrays are rebuilt from the whole store on
        /// every call.
        /// </summary>
        void ShowGraf_R22()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R22;
                }
                if (Show_R[21])
                {
                    Chart_R.Series["Series22"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series22"].Enabled = true;
                }
                else Chart_R.Series["Series22"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 23: plots Chip_R23 in Series23, with Show_R[22] as the flag.
        /// </summary>
        void ShowGraf_R23()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R23;
                }
                if (Show_R[22])
                {
                    Chart_R.Series["Series23"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series23"].Enabled = true;
                }
                else Chart_R.Series["Series23"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 24: plots Chip_R24 in Series24 when Show_R[23] is set.
        /// </summary>
        void ShowGraf_R24()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R24;
                }
                if (Show_R[23])
                {
                    Chart_R.Series["Series24"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series24"].Enabled = true;
                }
                else Chart_R.Series["Series24"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 25 uses Series25, red again, and Show_R[24]. Generated values stay below 100300.
        /// </summary>
        void ShowGraf_R25()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R25;
                }
                if (Show_R[24])
                {
                    Chart_R.Series["Series25"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series25"].Enabled = true;
                }
                else Chart_R.Series["Series25"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 26: plots Chip_R26 in Series26, gated by Show_R[25].
        /// </summary>
        void ShowGraf_R26()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R26;
                }
                if (Show_R[25])
                {
                    Chart_R.Series["Series26"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series26"].Enabled = true;
                }
                else Chart_R.Series["Series26"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 27: plots Chip_R27 in Series27 when Show_R[26] is set.
        /// </summary>
        void ShowGraf_R27()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R27;
                }
                if (Show_R[26])
                {
                    Chart_R.Series["Series27"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series27"].Enabled = true;
                }
                else Chart_R.Series["Series27"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 28 uses Series28 and Show_R[27], with the lower 100000 ceiling for generated
        /// values.
        /// </summary>
        void ShowGraf_R28()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R28;
                }
                if (Show_R[27])
                {
                    Chart_R.Series["Series28"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series28"].Enabled = true;
                }
                else Chart_R.Series["Series28"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 29: plots Chip_R29 in Series29, gated by Show_R[28].
        /// </summary>
        void ShowGraf_R29()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R29;
                }
                if (Show_R[28])
                {
                    Chart_R.Series["Series29"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series29"].Enabled = true;
                }
                else Chart_R.Series["Series29"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 30: plots Chip_R30 in Series30 when Show_R[29] is set.
        /// </summary>
        void ShowGraf_R30()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R30;
                }
                if (Show_R[29])
                {
                    Chart_R.Series["Series30"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series30"].Enabled = true;
                }
                else Chart_R.Series["Series30"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 31 uses Series31 and Show_R[30]. Generated values stay below 100300.
        /// </summary>
        void ShowGraf_R31()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R31;
                }
                if (Show_R[30])
                {
                    Chart_R.Series["Series31"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series31"].Enabled = true;
                }
                else Chart_R.Series["Series31"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 32: plots Chip_R32 in Series32, gated by Show_R[31].
        /// </summary>
        void ShowGraf_R32()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R32;
                }
                if (Show_R[31])
                {
                    Chart_R.Series["Series32"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series32"].Enabled = true;
                }
                else Chart_R.Series["Series32"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 33 uses Series33 and Show_R[32]. Its line is black like Series4.
        /// </summary>
        void ShowGraf_R33()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R33;
                }
                if (Show_R[32])
                {
                    Chart_R.Series["Series33"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series33"].Enabled = true;
                }
                else Chart_R.Series["Series33"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 34: plots Chip_R34 in Series34 when Show_R[33] is set.
        /// </summary>
        void ShowGraf_R34()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R34;
                }
                if (Show_R[33])
                {
                    Chart_R.Series["Series34"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series34"].Enabled = true;
                }
                else Chart_R.Series["Series34"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 35 uses Series35 and Show_R[34], with the lower 100000 ceiling for generated
        /// values.
        /// </summary>
        void ShowGraf_R35()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R35;
                }
                if (Show_R[34])
                {
                    Chart_R.Series["Series35"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series35"].Enabled = true;
                }
                else Chart_R.Series["Series35"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 36: plots Chip_R36 in Series36, gated by Show_R[35].
        /// </summary>
        void ShowGraf_R36()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R36;
                }
                if (Show_R[35])
                {
                    Chart_R.Series["Series36"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series36"].Enabled = true;
                }
                else Chart_R.Series["Series36"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 37: plots Chip_R37 in Series37 when Show_R[36] is set.
        /// </summary>
        void ShowGraf_R37()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R37;
                }
                if (Show_R[36])
                {
                    Chart_R.Series["Series37"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series37"].Enabled = true;
                }
                else Chart_R.Series["Series37"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sensor 38, the last series colored in InitChart, uses Series38 and Show_R[37].
        /// </summary>
        void ShowGraf_R38()
        {
            try
            {
                int qnt = BatteryData.MeasQnt;

                string[] axisX = new string[qnt];
                double[] axisY = new double[qnt];

                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;

                for (int i = 0; i < qnt; i++)
                {
                    TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                    axisX[i] = MeasParam.Date.Substring(10, 9);
                    axisY[i] = MeasParam.Chip_R38;
                }
                if (Show_R[37])
                {
                    Chart_R.Series["Series38"].Points.DataBindXY(axisX, axisY);
                    Chart_R.Series["Series38"].Enabled = true;
                }
                else Chart_R.Series["Series38"].Enabled = false;
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// This is the worker loop. It has the UI thread build the charts and clear the stored data
        /// once, then asks it to refresh every 300 ms for as long as the process runs. It never
        /// exits and has no stop condition.
        /// </summary>
        void Run2(object state)
        {
            // The constructor passes the UI thread's context as the thread argument, and the Send
            // and Post below run their delegates on that thread.
            SynchronizationContext mSynchronizationContext = state as SynchronizationContext;

            // The charts belong to the UI thread, so they are built there and not on this one.
            mSynchronizationContext.Send(s => { InitChart(); InitTable(); }, null);

            // Post does not wait, so this loop keeps its 300 ms rhythm. If one UpdateUI2 takes
            // longer than that, requests queue on the UI thread.
            while (true)
            {
                mSynchronizationContext.Post(UpdateUI2, "nop");
                Thread.Sleep(300);
            }
        }
        /// <summary>
        /// Source of the current menu language. UpdateUI2 reads it on every tick, and ExportExcel
        /// reads it at the start of each export.
        /// </summary>
        ServiceData Service = new ServiceData();
        /// <summary>
        /// Periodic refresh on the UI thread, posted by Run2 with an unused state argument. It runs
        /// three independent steps. First, it rewrites grid headers after a language change.
        /// Second, it rebuilds the grid after a record-count change. Third, it either redraws all
        /// line charts after a count change, redraws the placeholders while the store is empty, or
        /// switches Series_nop to match the check boxes.
        /// </summary>
        void UpdateUI2(object state)
        {
            // Headers change only when the reported language differs from the last one applied, so
            // the columns are not rewritten every 300 ms.
            if (Language != Service.Language_Get())
            {
                Language = Service.Language_Get();
                switch (Service.Language_Get())
                {
                    case MenuLanguage.RU:
                        // Only columns 0 to 6 get language-specific captions; the later columns
                        // keep their headers.
                        CellTable.Columns[0].Header = String.Format(" №");
                        CellTable.Columns[1].Header = String.Format(" Время, с");
                        CellTable.Columns[2].Header = String.Format(" Дата");
                        CellTable.Columns[3].Header = String.Format(" Тип газа");
                        CellTable.Columns[4].Header = String.Format(" Uоп, В");
                        CellTable.Columns[5].Header = String.Format(" T1, °C");
                        CellTable.Columns[6].Header = String.Format(" T2, °C");
                    break;

                    case MenuLanguage.GE:
                        CellTable.Columns[0].Header = String.Format(" №");
                        CellTable.Columns[1].Header = String.Format(" Zeit, sek");
                        CellTable.Columns[2].Header = String.Format(" Datum");
                        CellTable.Columns[3].Header = String.Format(" Gas-Typ");
                        CellTable.Columns[4].Header = String.Format(" Uref, V");
                        CellTable.Columns[5].Header = String.Format(" T1, °C");
                        CellTable.Columns[6].Header = String.Format(" T2, °C");
                    break;

                    case MenuLanguage.ENG:
                        CellTable.Columns[0].Header = String.Format(" №");
                        CellTable.Columns[1].Header = String.Format(" Time, sec");
                        CellTable.Columns[2].Header = String.Format(" Date");
                        CellTable.Columns[3].Header = String.Format(" Gas type");
                        CellTable.Columns[4].Header = String.Format(" Uref, V");
                        CellTable.Columns[5].Header = String.Format(" T1, °C");
                        CellTable.Columns[6].Header = String.Format(" T2, °C");
                    break;
                }
            }

            // The grid is rebuilt from scratch whenever the count differs in either direction,
            // including a drop to zero after a clear. Changed values at an unchanged count are not
            // picked up.
            if (BatteryData.MeasQnt != QntRowTable)
            {
                // Recorded before the rebuild, so this branch runs once per count change even when
                // the rebuild fails.
                QntRowTable = BatteryData.MeasQnt;

                try
                {
                    // Builds a fresh list with only the row numbers set; for 3 records the rows
                    // are numbered 1, 2 and 3.
                    _TableData = new BindingList<TableData>();
                    for (int i = 0; i < QntRowTable; i++)
                        _TableData.Add(new TableData { Table_Num = 1 + i });
                    // Detaching and then reattaching makes the grid take the new list as its rows.
                    CellTable.ItemsSource = null;
                    CellTable.ItemsSource = _TableData;
                }
                catch(Exception e)
                {

                }
                // Values are filled after the rows are bound. The change notification in each
                // setter is what updates the visible cells.
                for (int i = 0; i < QntRowTable; i++)
                {
                    // Assigns the page field MeasParam, not a local, unlike the chart methods.
                    MeasParam = BatteryData.MeasParam_Get(i);

                    // Time, date, gas type, Uref, the temperatures and the two Rh values are
                    // copied as the strings they are stored as.
                    _TableData[i].Table_Time = MeasParam.Time;
                    _TableData[i].Table_Date = MeasParam.Date;
                    _TableData[i].Table_TypeGas = MeasParam.TypeGas;
                    _TableData[i].Table_Uop = MeasParam.Chip_Uref;
                    _TableData[i].Table_T1 = MeasParam.Chip_T1;
                    _TableData[i].Table_T2 = MeasParam.Chip_T2;
                    _TableData[i].Table_Rt1 = MeasParam.Chip_Rh1;
                    _TableData[i].Table_Rt2 = MeasParam.Chip_Rh2;

                    // Resistances are numbers formatted to two decimals in the current culture;
                    // for example, 250300.456 becomes "250300.46". CellSelect parses this text
                    // back with the same culture.
                    _TableData[i].Table_R1 = String.Format("{0:0.00}", MeasParam.Chip_R1);
                    _TableData[i].Table_R2 = String.Format("{0:0.00}", MeasParam.Chip_R2);
                    _TableData[i].Table_R3 = String.Format("{0:0.00}", MeasParam.Chip_R3);
                    _TableData[i].Table_R4 = String.Format("{0:0.00}", MeasParam.Chip_R4);
                    _TableData[i].Table_R5 = String.Format("{0:0.00}", MeasParam.Chip_R5);
                    _TableData[i].Table_R6 = String.Format("{0:0.00}", MeasParam.Chip_R6);
                    _TableData[i].Table_R7 = String.Format("{0:0.00}", MeasParam.Chip_R7);
                    _TableData[i].Table_R8 = String.Format("{0:0.00}", MeasParam.Chip_R8);
                    _TableData[i].Table_R9 = String.Format("{0:0.00}", MeasParam.Chip_R9);
                    _TableData[i].Table_R10 = String.Format("{0:0.00}", MeasParam.Chip_R10);
                    _TableData[i].Table_R11 = String.Format("{0:0.00}", MeasParam.Chip_R11);
                    _TableData[i].Table_R12 = String.Format("{0:0.00}", MeasParam.Chip_R12);
                    _TableData[i].Table_R13 = String.Format("{0:0.00}", MeasParam.Chip_R13);
                    _TableData[i].Table_R14 = String.Format("{0:0.00}", MeasParam.Chip_R14);
                    _TableData[i].Table_R15 = String.Format("{0:0.00}", MeasParam.Chip_R15);
                    _TableData[i].Table_R16 = String.Format("{0:0.00}", MeasParam.Chip_R16);
                    _TableData[i].Table_R17 = String.Format("{0:0.00}", MeasParam.Chip_R17);
                    _TableData[i].Table_R18 = String.Format("{0:0.00}", MeasParam.Chip_R18);
                    _TableData[i].Table_R19 = String.Format("{0:0.00}", MeasParam.Chip_R19);
                    _TableData[i].Table_R20 = String.Format("{0:0.00}", MeasParam.Chip_R20);
                    _TableData[i].Table_R21 = String.Format("{0:0.00}", MeasParam.Chip_R21);
                    _TableData[i].Table_R22 = String.Format("{0:0.00}", MeasParam.Chip_R22);
                    _TableData[i].Table_R23 = String.Format("{0:0.00}", MeasParam.Chip_R23);
                    _TableData[i].Table_R24 = String.Format("{0:0.00}", MeasParam.Chip_R24);
                    _TableData[i].Table_R25 = String.Format("{0:0.00}", MeasParam.Chip_R25);
                    _TableData[i].Table_R26 = String.Format("{0:0.00}", MeasParam.Chip_R26);
                    _TableData[i].Table_R27 = String.Format("{0:0.00}", MeasParam.Chip_R27);
                    _TableData[i].Table_R28 = String.Format("{0:0.00}", MeasParam.Chip_R28);
                    _TableData[i].Table_R29 = String.Format("{0:0.00}", MeasParam.Chip_R29);
                    _TableData[i].Table_R30 = String.Format("{0:0.00}", MeasParam.Chip_R30);
                    _TableData[i].Table_R31 = String.Format("{0:0.00}", MeasParam.Chip_R31);
                    _TableData[i].Table_R32 = String.Format("{0:0.00}", MeasParam.Chip_R32);
                    _TableData[i].Table_R33 = String.Format("{0:0.00}", MeasParam.Chip_R33);
                    _TableData[i].Table_R34 = String.Format("{0:0.00}", MeasParam.Chip_R34);
                    _TableData[i].Table_R35 = String.Format("{0:0.00}", MeasParam.Chip_R35);
                    _TableData[i].Table_R36 = String.Format("{0:0.00}", MeasParam.Chip_R36);
                    _TableData[i].Table_R37 = String.Format("{0:0.00}", MeasParam.Chip_R37);
                    _TableData[i].Table_R38 = String.Format("{0:0.00}", MeasParam.Chip_R38);

                    switch (Service.Language_Get())
                    {
                        case MenuLanguage.RU:
                            break;
                        case MenuLanguage.ENG:
                            break;
                        case MenuLanguage.GE:
                            break;
                    }
                }
            }
            // Charts redraw only when the record count changed since the last draw. This branch
            // leaves the radar's maximum alone, so after the empty state it stays at 100000 until
            // CellSelect resets it.
            if (BatteryData.MeasQnt != QntMeasGraf)
            {
                // Both line charts return to automatic Y scaling, dropping the fixed maxima that
                // the empty-store branch set.
                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = Double.NaN;
                Chart_T.ChartAreas["Areas_T"].AxisY.Maximum = Double.NaN;

                QntMeasGraf = BatteryData.MeasQnt;

                // The radar is rebound with whatever axisX_Radar and axisY_Radar last held: either
                // the placeholder values or the last selected row.
                ChartRadar.Series["SeriesRadar"].Points.DataBindXY(axisX_Radar, axisY_Radar);

                try
                {
                    // The arrays cover every stored record, so a redraw here replaces any
                    // five-record window the user dragged Chart_T to.
                    string[] axisX = new string[QntMeasGraf];
                    double[] axisY = new double[QntMeasGraf];

                    for (int i = 0; i < QntMeasGraf; i++)
                    {
                        TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                        axisX[i] = MeasParam.Date.Substring(10, 9);
                        axisY[i] = Convert.ToDouble(MeasParam.Chip_T1);
                    }
                    Chart_T.Series["Series_T1"].Points.DataBindXY(axisX, axisY);

                    // The arrays are reused for T2. DataBindXY has already turned the T1 values
                    // into points, so overwriting the arrays does not alter Series_T1.
                    for (int i = 0; i < QntMeasGraf; i++)
                    {
                        TMeasParam MeasParam = BatteryData.MeasParam_Get(i);

                        axisX[i] = MeasParam.Date.Substring(10, 9);
                        axisY[i] = Convert.ToDouble(MeasParam.Chip_T2);
                    }
                    Chart_T.Series["Series_T2"].Points.DataBindXY(axisX, axisY);
                }
                catch(Exception e)
                {

                }

               // Each sensor line is redrawn by its own method with its own try, so one failing
               // sensor does not stop the others.
               ShowGraf_R1();
               ShowGraf_R2();
               ShowGraf_R3();
               ShowGraf_R4();
               ShowGraf_R5();
               ShowGraf_R6();
               ShowGraf_R7();
               ShowGraf_R8();
               ShowGraf_R9();
               ShowGraf_R10();
               ShowGraf_R11();
               ShowGraf_R12();
               ShowGraf_R13();
               ShowGraf_R14();
               ShowGraf_R15();
               ShowGraf_R16();
               ShowGraf_R17();
               ShowGraf_R18();
               ShowGraf_R19();
               ShowGraf_R20();
               ShowGraf_R21();
               ShowGraf_R22();
               ShowGraf_R23();
               ShowGraf_R24();
               ShowGraf_R25();
               ShowGraf_R26();
               ShowGraf_R27();
               ShowGraf_R28();
               ShowGraf_R29();
               ShowGraf_R30();
               ShowGraf_R31();
               ShowGraf_R32();
               ShowGraf_R33();
               ShowGraf_R34();
               ShowGraf_R35();
               ShowGraf_R36();
               ShowGraf_R37();
               ShowGraf_R38();
            }else if(QntMeasGraf == 0)
            {
                // This branch is reached while the count is unchanged and zero, so the placeholder
                // drawing repeats every tick while the store is empty. Every spoke gets the label
                // i + 1 and the same value, 0.1.
                for (int i = 0; i < BatteryData.QNT_SENSER; i++)
                {
                    axisX_Radar[i] = (i + 1).ToString();
                    axisY_Radar[i] = 0.1;
                }
                ChartRadar.Series["SeriesRadar"].Points.DataBindXY(axisX_Radar, axisY_Radar);

                // Fixed maxima give the empty charts a stable frame: 100000 for the radar, 10000
                // for resistance and 100 for temperature.
                ChartRadar.ChartAreas["Areas_Radar"].AxisY.Maximum = 100000;
                Chart_R.ChartAreas["Areas_R"].AxisY.Maximum = 10000.0;
                Chart_T.ChartAreas["Areas_T"].AxisY.Maximum = 100;

                // Builds one point labelled "00:00:01" at zero, shared by both temperature series.
                DateTime myTime = System.DateTime.Parse("00:00:00");

                string[] axisX = new string[1];
                double[] axisY = new double[1];
                for (int i = 0; i < 1; i++)
                {
                    myTime = myTime.AddSeconds(1);
                    axisX[i] = myTime.ToString("HH:mm:ss");
                    axisY[i] = 0;
                }
                Chart_T.Series["Series_T1"].Points.DataBindXY(axisX, axisY);
                Chart_T.Series["Series_T2"].Points.DataBindXY(axisX, axisY);

                // The placeholder resistance line is enabled and drawn. On a later tick, once a
                // record exists and a sensor is shown, the final else branch disables it.
                Chart_R.Series["Series_nop"].Enabled = true;
                ShowGraf_R_nop();
            }
            else
            {
                // With an unchanged, non-zero count, only Series_nop is adjusted: it is enabled
                // exactly when no Show_R flag is set. Single check box clicks rely on this step to
                // show or hide the placeholder within 300 ms. The line keeps whatever points it
                // last had.
                Boolean Any_R_shown = false;
                for (int i = 0; i < BatteryData.QNT_SENSER; i++)
                    if (Show_R[i]) Any_R_shown = true;

                if (!Any_R_shown)   Chart_R.Series["Series_nop"].Enabled = true;
                else Chart_R.Series["Series_nop"].Enabled = false;
            }
        }

        //-------------------------------------- обработка команд -------------------------------------//
        private async void BtnGetExcel_Click(object sender, RoutedEventArgs e)
        {
            // Both the button and the view model's enabled flag are turned off to block another
            // click while the export runs. They are restored after the await.
            BtnGetExcel.IsEnabled = false;
            ModelView.BtnGetFile_Enabled = false;

            // The export runs on a pool thread so the UI stays responsive. The code after the
            // await resumes on the UI thread, which is why it may touch the button.
            await Task.Run(new Action(ExportExcel));

            ModelView.BtnGetFile_Enabled = true;
            BtnGetExcel.IsEnabled = true;
        }

        /// <summary>
        /// Writes the stored measurements into a new Excel workbook under the table's captions,
        /// one row per record, then shows Excel. It runs on a pool thread and touches no control.
        /// </summary>
        private void ExportExcel()
        {
            // Captions for the nine leading columns, in the current language.
            string[] Head;
            switch (Service.Language_Get())
            {
                case MenuLanguage.GE: Head = new string[] { "№", "Zeit, sek", "Datum", "Gas-Typ", "Uref, V", "T1, °C", "T2, °C", "Rt1", "Rt2" }; break;
                case MenuLanguage.ENG: Head = new string[] { "№", "Time, sec", "Date", "Gas type", "Uref, V", "T1, °C", "T2, °C", "Rt1", "Rt2" }; break;
                // RU and any other value fall through to the Russian captions.
                default: Head = new string[] { "№", "Время, с", "Дата", "Тип газа", "Uоп, В", "T1, °C", "T2, °C", "Rt1", "Rt2" }; break;
            }
            // Starts an Excel instance through COM interop and adds a new workbook; all writing
            // goes to its active sheet.
            Excel.Application ExcelApp = new Excel.Application();
            Excel.Worksheet Sheet = (Excel.Worksheet)ExcelApp.Workbooks.Add().ActiveSheet;
            // Excel cells are 1-based. Caption j goes to row 1, column j + 1, so "№" lands in A1
            // and "Rt2" in column 9.
            for (int j = 0; j < Head.Length; j++)
                Sheet.Cells[1, j + 1] = Head[j];
            // The sensor captions follow: R1 in column 10, R2 in column 11, up to column 9 +
            // QNT_SENSER.
            for (int n = 1; n <= BatteryData.QNT_SENSER; n++)
                Sheet.Cells[1, Head.Length + n] = "R" + n.ToString();

            // Record i goes to row i + 2, below the header, so the first record fills row 2.
            for (int i = 0; i < BatteryData.MeasQnt; i++)
            {
                TMeasParam Param = BatteryData.MeasParam_Get(i);
                // Holds 47 values: the row number, eight stored fields, then R1 to R38. The header
                // uses QNT_SENSER, but this row lists 38 resistances, so the columns line up only
                // when QNT_SENSER is 38. Resistances are written as numbers and the other fields
                // as their stored strings.
                object[] Row = { i + 1, Param.Time, Param.Date, Param.TypeGas, Param.Chip_Uref, Param.Chip_T1, Param.Chip_T2, Param.Chip_Rh1, Param.Chip_Rh2,
                    Param.Chip_R1, Param.Chip_R2, Param.Chip_R3, Param.Chip_R4, Param.Chip_R5, Param.Chip_R6, Param.Chip_R7, Param.Chip_R8,
                    Param.Chip_R9, Param.Chip_R10, Param.Chip_R11, Param.Chip_R12, Param.Chip_R13, Param.Chip_R14, Param.Chip_R15, Param.Chip_R16,
                    Param.Chip_R17, Param.Chip_R18, Param.Chip_R19, Param.Chip_R20, Param.Chip_R21, Param.Chip_R22, Param.Chip_R23, Param.Chip_R24,
                    Param.Chip_R25, Param.Chip_R26, Param.Chip_R27, Param.Chip_R28, Param.Chip_R29, Param.Chip_R30, Param.Chip_R31, Param.Chip_R32,
                    Param.Chip_R33, Param.Chip_R34, Param.Chip_R35, Param.Chip_R36, Param.Chip_R37, Param.Chip_R38 };
                // Each cell is set individually, one interop call per value, so export time grows
                // with the number of records.
                for (int j = 0; j < Row.Length; j++)
                    Sheet.Cells[i + 2, j + 1] = Row[j];
            }
            // Excel is made visible only after all cells are written, and it stays open for the
            // user.
            ExcelApp.Visible = true;
        }

        /// <summary>
        /// Adds five randomly generated records to the store on a pool thread. UpdateUI2 picks up
        /// the new count on its next tick.
        /// </summary>
        private async void BtnGetImitate_Click(object sender, RoutedEventArgs e)
        {
            // One TMeasParam is filled and passed to MeasParam_Add on each of the five passes.
            TMeasParam Param = new TMeasParam();

            // Created on the UI thread and used only inside the task.
            Random rnd = new Random();
            await Task.Run(() =>
            {
                // Records are added only when five more would stay below MAX_QNT_MEAS. A store of
                // MAX_QNT_MEAS - 6 records grows to MAX_QNT_MEAS - 1; from MAX_QNT_MEAS - 5 on, a
                // click adds nothing.
                if (BatteryData.MeasQnt + 5 < BatteryData.MAX_QNT_MEAS)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        // The gas type is taken from the current general parameters for every
                        // generated record.
                        Param.TypeGas = BatteryData.GeneralParam.TypeGas;

                        double GetDouble = rnd.NextDouble();

                        // Time is 125 plus a fraction below 1; for example, 0.37 gives "125.37".
                        GetDouble += 125;
                        Param.Time = String.Format("{0:0.00}", GetDouble);
                        // Each record is 125 s after the previous one. The sequence starts at page
                        // creation or at the last clear.
                        DateImitate = DateImitate.AddSeconds(125);
                        // This layout puts the time of day at characters 10 to 18, which is the
                        // slice the charts plot.
                        Param.Date = DateImitate.ToString("yyyy-MM-dd HH:mm:ss");

                        Param.Chip_Uref = "3.0";

                        // Temperatures fall in [89.5, 90.5), and the two Rh values in [7.7, 8.7)
                        // and [7.6, 8.6).
                        GetDouble = rnd.NextDouble();
                        GetDouble += 89.5;
                        Param.Chip_T1 = String.Format("{0:0.00}", GetDouble);
                        GetDouble = rnd.NextDouble();
                        Param.Chip_Rh1 = String.Format("{0:0.00}", GetDouble + 7.7);
                        GetDouble = rnd.NextDouble();
                        GetDouble += 89.5;
                        Param.Chip_T2 = String.Format("{0:0.00}", GetDouble);
                        GetDouble = rnd.NextDouble();
                        Param.Chip_Rh2 = String.Format("{0:0.00}", GetDouble + 7.6);

                        // Resistances are 300 plus up to one million; for example, 0.25 gives
                        // 250300. Sensors with a 100000 ceiling get 300 to 100300 instead.
                        Param.Chip_R1 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R2 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R3 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R4 = (rnd.NextDouble()) * 100000 + 300.0;
                        Param.Chip_R5 = (rnd.NextDouble()) * 100000 + 300.0;
                        Param.Chip_R6 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R7 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R8 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R9 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R10 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R11 = (rnd.NextDouble()) * 100000 + 300.0;
                        Param.Chip_R12 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R13 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R14 = (rnd.NextDouble()) * 100000 + 300.0;
                        Param.Chip_R15 = (rnd.NextDouble()) * 100000 + 300.0;
                        Param.Chip_R16 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R17 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R18 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R19 = (rnd.NextDouble()) * 100000 + 300.0;
                        Param.Chip_R20 = (rnd.NextDouble()) * 100000 + 300.0;
                        Param.Chip_R21 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R22 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R23 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R24 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R25 = (rnd.NextDouble()) * 100000 + 300.0;
                        Param.Chip_R26 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R27 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R28 = (rnd.NextDouble()) * 100000 + 300.0;
                        Param.Chip_R29 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R30 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R31 = (rnd.NextDouble()) * 100000 + 300.0;
                        Param.Chip_R32 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R33 = (rnd.NextDouble()) * 100000 + 300.0;
                        Param.Chip_R34 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R35 = (rnd.NextDouble()) * 100000 + 300.0;
                        Param.Chip_R36 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R37 = (rnd.NextDouble()) * 1000000 + 300.0;
                        Param.Chip_R38 = (rnd.NextDouble()) * 100000 + 300.0;

                        // Called once per pass, so five times per accepted click.
                        BatteryData.MeasParam_Add(Param);
                    }
                }
            });
        }

        /// <summary>
        /// Timestamp of the last generated record. BtnClearData_Click resets it to the current
        /// time.
        /// </summary>
        DateTime DateImitate = System.DateTime.Now;

        /// <summary>
        /// Empties the store. When that brings MeasQnt to zero, the next tick rebuilds the grid
        /// with no rows, and the following tick draws the chart placeholders.
        /// </summary>
        private void BtnClearData_Click(object sender, RoutedEventArgs e)
        {
            BatteryData.MeasParamClear();

            // Generated timestamps restart from now instead of continuing after the cleared
            // records.
            DateImitate = System.DateTime.Now;
        }

        /// <summary>
        /// Scratch record used by the grid fill in UpdateUI2; the chart and export methods declare
        /// their own locals.
        /// </summary>
        TMeasParam MeasParam = new TMeasParam();

        /// <summary>
        /// Toggles the prepare flag of the outgoing command against the state reported in
        /// MeasCmd_in: 0 there sends 1, and anything else sends 0. Repeated clicks before
        /// MeasCmd_in changes therefore send the same request.
        /// </summary>
        private void BtnPrepare_Click(object sender, RoutedEventArgs e)
        {
            // Starts from the current outgoing command, so only prepare changes and every other
            // field is kept.
            TMeasCmd MeasCmd = BatteryData.MeasCmd_out;

            if (BatteryData.MeasCmd_in.prepare == 0)
               MeasCmd.prepare = 1;
            else
            {
               MeasCmd.prepare = 0;
            }
            // The command is stored before Num_Msg is set, so it is already in place when the
            // WRITE_CMD state appears.
            BatteryData.MeasCmd_out = MeasCmd;
            BatteryData.Num_Msg = State_MsgOut.WRITE_CMD;
        }

        /// <summary>
        /// Same toggle as BtnPrepare_Click, but for the cmd field: 0 in MeasCmd_in sends 1 and
        /// anything else sends 0. Num_Msg is set to WRITE_CMD after the command is stored.
        /// </summary>
        private void BtnStart_Click(object sender, RoutedEventArgs e)
        {
            TMeasCmd MeasCmd = BatteryData.MeasCmd_out;

            if(BatteryData.MeasCmd_in.cmd == 0)
               MeasCmd.cmd = 1;
            else
            {
               MeasCmd.cmd = 0;
            }
            BatteryData.MeasCmd_out = MeasCmd;
            BatteryData.Num_Msg = State_MsgOut.WRITE_CMD;
        }
        //-------------------------------------- события на страничке -------------------------------------//
        private void CellSelect(object sender, SelectionChangedEventArgs e)
        {
            // Fills the radar from the selected grid row, with one spoke per sensor. Each spoke
            // takes the row's displayed R text, or its base-10 logarithm when state_lg_Rx is set.
            // Values come from the grid, not from BatteryData.
            int i = CellTable.SelectedIndex;

            try
            {
                // SelectedIndex is -1 when nothing is selected, and the radar is then left
                // unchanged.
                if (i != -1)
                {
                    // Automatic scaling replaces the fixed 100000 of the empty-store radar.
                    ChartRadar.ChartAreas["Areas_Radar"].AxisY.Maximum = Double.NaN;
                    for (int j = 0; j < BatteryData.QNT_SENSER; j++)
                    {
                        axisX_Radar[j] = (j + 1).ToString();

                        // The nine leading columns come first (number, time, date, gas, Uref, T1,
                        // T2, Rt1 and Rt2), so sensor j is selected cell 9 + j: R1 is cell 9 and
                        // R38 is cell 46.
                        int k = 9 + j;
                        var cell = CellTable.SelectedCells[k];

                        // GetCellContent returns the element showing that cell. When it is not a
                        // TextBlock, the spoke keeps its previous value.
                        var cellContent = cell.Column.GetCellContent(cell.Item);
                        if (cellContent is System.Windows.Controls.TextBlock)
                        {
                            string cellValue = (cellContent as System.Windows.Controls.TextBlock).Text;

                            // Parsing uses the current culture, matching the format UpdateUI2
                            // used. In log mode, "1000.00" gives 3 and "250300.46" gives about
                            // 5.40.
                            if (!state_lg_Rx) axisY_Radar[j] = Convert.ToDouble(cellValue);
                            else axisY_Radar[j] = Math.Log10(Convert.ToDouble(cellValue));
                        }
                    }
                    // The whole radar is rebound once all spokes are filled. Any exception above
                    // skips this rebind, leaving the radar as it was.
                    ChartRadar.Series["SeriesRadar"].Points.DataBindXY(axisX_Radar, axisY_Radar);
                }
            }
            catch(Exception er)
            {

            }
        }

        /// <summary>
        /// Only records the option; the radar changes on the next selection.
        /// </summary>
        private void CheckBox_lg_Rx_Click(object sender, RoutedEventArgs e)
        {
            state_lg_Rx = (bool)CheckBox_lg_Rx.IsChecked;
        }
        /// <summary>
        /// Each CheckBox_Rn handler stores its box state in Show_R[n - 1] and redraws just that
        /// sensor. Series_nop is not touched here and follows on the next UpdateUI2 tick.
        /// </summary>
        private void CheckBox_R1_Click(object sender, RoutedEventArgs e)
        {
            Show_R[0] = (bool)CheckBox_R1.IsChecked;
            ShowGraf_R1();
        }

        /// <summary>
        /// Sensor 2: sets Show_R[1], then ShowGraf_R2 either rebinds or disables Series2.
        /// </summary>
        private void CheckBox_R2_Click(object sender, RoutedEventArgs e)
        {
            Show_R[1] = (bool)CheckBox_R2.IsChecked;
            ShowGraf_R2();
        }

        /// <summary>
        /// Sensor 3 writes Show_R[2] and redraws Series3.
        /// </summary>
        private void CheckBox_R3_Click(object sender, RoutedEventArgs e)
        {
            Show_R[2] = (bool)CheckBox_R3.IsChecked;
            ShowGraf_R3();
        }

        /// <summary>
        /// Sensor 4 writes Show_R[3]. Unchecking it only disables Series4 and leaves its old points
        /// in place.
        /// </summary>
        private void CheckBox_R4_Click(object sender, RoutedEventArgs e)
        {
            Show_R[3] = (bool)CheckBox_R4.IsChecked;
            ShowGraf_R4();
        }
        /// <summary>
        /// Sensor 5 writes Show_R[4] and redraws Series5.
        /// </summary>
        private void CheckBox_R5_Click(object sender, RoutedEventArgs e)
        {
            Show_R[4] = (bool)CheckBox_R5.IsChecked;
            ShowGraf_R5();
        }

        /// <summary>
        /// Sensor 6 writes Show_R[5]. Checking it rebinds Series6 from the whole store.
        /// </summary>
        private void CheckBox_R6_Click(object sender, RoutedEventArgs e)
        {
            Show_R[5] = (bool)CheckBox_R6.IsChecked;
            ShowGraf_R6();
        }

        /// <summary>
        /// Sensor 7 writes Show_R[6] and redraws Series7.
        /// </summary>
        private void CheckBox_R7_Click(object sender, RoutedEventArgs e)
        {
            Show_R[6] = (bool)CheckBox_R7.IsChecked;
            ShowGraf_R7();
        }

        /// <summary>
        /// Sensor 8 writes Show_R[7] and redraws Series8.
        /// </summary>
        private void CheckBox_R8_Click(object sender, RoutedEventArgs e)
        {
            Show_R[7] = (bool)CheckBox_R8.IsChecked;
            ShowGraf_R8();
        }

        /// <summary>
        /// Sensor 9 writes Show_R[8] and redraws Series9.
        /// </summary>
        private void CheckBox_R9_Click(object sender, RoutedEventArgs e)
        {
            Show_R[8] = (bool)CheckBox_R9.IsChecked;
            ShowGraf_R9();
        }

        /// <summary>
        /// Sensor 10 writes Show_R[9] and redraws Series10.
        /// </summary>
        private void CheckBox_R10_Click(object sender, RoutedEventArgs e)
        {
            Show_R[9] = (bool)CheckBox_R10.IsChecked;
            ShowGraf_R10();
        }

        /// <summary>
        /// Sensor 11 writes Show_R[10] and redraws Series11.
        /// </summary>
        private void CheckBox_R11_Click(object sender, RoutedEventArgs e)
        {
            Show_R[10] = (bool)CheckBox_R11.IsChecked;
            ShowGraf_R11();
        }

        /// <summary>
        /// Sensor 12 writes Show_R[11] and redraws Series12.
        /// </summary>
        private void CheckBox_R12_Click(object sender, RoutedEventArgs e)
        {
            Show_R[11] = (bool)CheckBox_R12.IsChecked;
            ShowGraf_R12();
        }

        /// <summary>
        /// Sensor 13 writes Show_R[12] and redraws Series13.
        /// </summary>
        private void CheckBox_R13_Click(object sender, RoutedEventArgs e)
        {
            Show_R[12] = (bool)CheckBox_R13.IsChecked;
            ShowGraf_R13();
        }

        /// <summary>
        /// Sensor 14 writes Show_R[13] and redraws Series14.
        /// </summary>
        private void CheckBox_R14_Click(object sender, RoutedEventArgs e)
        {
            Show_R[13] = (bool)CheckBox_R14.IsChecked;
            ShowGraf_R14();
        }

        /// <summary>
        /// Sensor 15 writes Show_R[14] and redraws Series15.
        /// </summary>
        private void CheckBox_R15_Click(object sender, RoutedEventArgs e)
        {
            Show_R[14] = (bool)CheckBox_R15.IsChecked;
            ShowGraf_R15();
        }

        /// <summary>
        /// Sensor 16 writes Show_R[15] and redraws Series16.
        /// </summary>
        private void CheckBox_R16_Click(object sender, RoutedEventArgs e)
        {
            Show_R[15] = (bool)CheckBox_R16.IsChecked;
            ShowGraf_R16();
        }

        /// <summary>
        /// Sensor 17 writes Show_R[16] and redraws Series17.
        /// </summary>
        private void CheckBox_R17_Click(object sender, RoutedEventArgs e)
        {
            Show_R[16] = (bool)CheckBox_R17.IsChecked;
            ShowGraf_R17();
        }

        /// <summary>
        /// Sensor 18 writes Show_R[17] and redraws Series18.
        /// </summary>
        private void CheckBox_R18_Click(object sender, RoutedEventArgs e)
        {
            Show_R[17] = (bool)CheckBox_R18.IsChecked;
            ShowGraf_R18();
        }

        /// <summary>
        /// Sensor 19 writes Show_R[18] and redraws Series19.
        /// </summary>
        private void CheckBox_R19_Click(object sender, RoutedEventArgs e)
        {
            Show_R[18] = (bool)CheckBox_R19.IsChecked;
            ShowGraf_R19();
        }

        /// <summary>
        /// Sensor 20 writes Show_R[19] and redraws Series20.
        /// </summary>
        private void CheckBox_R20_Click(object sender, RoutedEventArgs e)
        {
            Show_R[19] = (bool)CheckBox_R20.IsChecked;
            ShowGraf_R20();
        }

        /// <summary>
        /// Sensor 21 writes Show_R[20] and redraws Series21.
        /// </summary>
        private void CheckBox_R21_Click(object sender, RoutedEventArgs e)
        {
            Show_R[20] = (bool)CheckBox_R21.IsChecked;
            ShowGraf_R21();
        }

        /// <summary>
        /// Sensor 22 writes Show_R[21] and redraws Series22.
        /// </summary>
        private void CheckBox_R22_Click(object sender, RoutedEventArgs e)
        {
            Show_R[21] = (bool)CheckBox_R22.IsChecked;
            ShowGraf_R22();
        }

        /// <summary>
        /// Sensor 23 writes Show_R[22] and redraws Series23.
        /// </summary>
        private void CheckBox_R23_Click(object sender, RoutedEventArgs e)
        {
            Show_R[22] = (bool)CheckBox_R23.IsChecked;
            ShowGraf_R23();
        }

        /// <summary>
        /// Sensor 24 writes Show_R[23] and redraws Series24.
        /// </summary>
        private void CheckBox_R24_Click(object sender, RoutedEventArgs e)
        {
            Show_R[23] = (bool)CheckBox_R24.IsChecked;
            ShowGraf_R24();
        }

        /// <summary>
        /// Sensor 25 writes Show_R[24] and redraws Series25.
        /// </summary>
        private void CheckBox_R25_Click(object sender, RoutedEventArgs e)
        {
            Show_R[24] = (bool)CheckBox_R25.IsChecked;
            ShowGraf_R25();
        }

        /// <summary>
        /// Sensor 26 writes Show_R[25] and redraws Series26.
        /// </summary>
        private void CheckBox_R26_Click(object sender, RoutedEventArgs e)
        {
            Show_R[25] = (bool)CheckBox_R26.IsChecked;
            ShowGraf_R26();
        }

        /// <summary>
        /// Sensor 27 writes Show_R[26] and redraws Series27.
        /// </summary>
        private void CheckBox_R27_Click(object sender, RoutedEventArgs e)
        {
            Show_R[26] = (bool)CheckBox_R27.IsChecked;
            ShowGraf_R27();
        }

        /// <summary>
        /// Sensor 28 writes Show_R[27] and redraws Series28.
        /// </summary>
        private void CheckBox_R28_Click(object sender, RoutedEventArgs e)
        {
            Show_R[27] = (bool)CheckBox_R28.IsChecked;
            ShowGraf_R28();
        }

        /// <summary>
        /// Sensor 29 writes Show_R[28] and redraws Series29.
        /// </summary>
        private void CheckBox_R29_Click(object sender, RoutedEventArgs e)
        {
            Show_R[28] = (bool)CheckBox_R29.IsChecked;
            ShowGraf_R29();
        }

        /// <summary>
        /// Sensor 30 writes Show_R[29] and redraws Series30.
        /// </summary>
        private void CheckBox_R30_Click(object sender, RoutedEventArgs e)
        {
            Show_R[29] = (bool)CheckBox_R30.IsChecked;
            ShowGraf_R30();
        }

        /// <summary>
        /// Sensor 31 writes Show_R[30] and redraws Series31.
        /// </summary>
        private void CheckBox_R31_Click(object sender, RoutedEventArgs e)
        {
            Show_R[30] = (bool)CheckBox_R31.IsChecked;
            ShowGraf_R31();
        }

        /// <summary>
        /// Sensor 32 writes Show_R[31] and redraws Series32.
        /// </summary>
        private void CheckBox_R32_Click(object sender, RoutedEventArgs e)
        {
            Show_R[31] = (bool)CheckBox_R32.IsChecked;
            ShowGraf_R32();
        }

        /// <summary>
        /// Sensor 33 writes Show_R[32] and redraws Series33.
        /// </summary>
        private void CheckBox_R33_Click(object sender, RoutedEventArgs e)
        {
            Show_R[32] = (bool)CheckBox_R33.IsChecked;
            ShowGraf_R33();
        }

        /// <summary>
        /// Sensor 34 writes Show_R[33] and redraws Series34.
        /// </summary>
        private void CheckBox_R34_Click(object sender, RoutedEventArgs e)
        {
            Show_R[33] = (bool)CheckBox_R34.IsChecked;
            ShowGraf_R34();
        }

        /// <summary>
        /// Sensor 35 writes Show_R[34] and redraws Series35.
        /// </summary>
        private void CheckBox_R35_Click(object sender, RoutedEventArgs e)
        {
            Show_R[34] = (bool)CheckBox_R35.IsChecked;
            ShowGraf_R35();
        }

        /// <summary>
        /// Sensor 36 writes Show_R[35] and redraws Series36.
        /// </summary>
        private void CheckBox_R36_Click(object sender, RoutedEventArgs e)
        {
            Show_R[35] = (bool)CheckBox_R36.IsChecked;
            ShowGraf_R36();
        }

        /// <summary>
        /// Sensor 37 writes Show_R[36] and redraws Series37.
        /// </summary>
        private void CheckBox_R37_Click(object sender, RoutedEventArgs e)
        {
            Show_R[36] = (bool)CheckBox_R37.IsChecked;
            ShowGraf_R37();
        }

        /// <summary>
        /// Sensor 38 writes Show_R[37] and redraws Series38, the last flag slot.
        /// </summary>
        private void CheckBox_R38_Click(object sender, RoutedEventArgs e)
        {
            Show_R[37] = (bool)CheckBox_R38.IsChecked;
            ShowGraf_R38();
        }

        /// <summary>
        /// Applies the All box to every sensor. It sets each Show_R flag, mirrors the state onto
        /// the 38 individual boxes and redraws every line. When the box is cleared, it shows the
        /// placeholder at once instead of waiting for the next tick.
        /// </summary>
        private void CheckBox_R_All_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < BatteryData.QNT_SENSER; i++)
                Show_R[i] = (bool)CheckBox_R_All.IsChecked;

            // Setting IsChecked in code does not raise the boxes' Click events, so the individual
            // handlers do not run; the ShowGraf calls below do the redraw instead.
            CheckBox_R1.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R2.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R3.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R4.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R5.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R6.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R7.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R8.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R9.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R10.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R11.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R12.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R13.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R14.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R15.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R16.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R17.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R18.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R19.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R20.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R21.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R22.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R23.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R24.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R25.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R26.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R27.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R28.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R29.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R30.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R31.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R32.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R33.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R34.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R35.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R36.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R37.IsChecked = CheckBox_R_All.IsChecked;
            CheckBox_R38.IsChecked = CheckBox_R_All.IsChecked;

            // With the flags set, each call either rebinds its series from the store or disables
            // it.
            ShowGraf_R1();
            ShowGraf_R2();
            ShowGraf_R3();
            ShowGraf_R4();
            ShowGraf_R5();
            ShowGraf_R6();
            ShowGraf_R7();
            ShowGraf_R8();
            ShowGraf_R9();
            ShowGraf_R10();
            ShowGraf_R11();
            ShowGraf_R12();
            ShowGraf_R13();
            ShowGraf_R14();
            ShowGraf_R15();
            ShowGraf_R16();
            ShowGraf_R17();
            ShowGraf_R18();
            ShowGraf_R19();
            ShowGraf_R20();
            ShowGraf_R21();
            ShowGraf_R22();
            ShowGraf_R23();
            ShowGraf_R24();
            ShowGraf_R25();
            ShowGraf_R26();
            ShowGraf_R27();
            ShowGraf_R28();
            ShowGraf_R29();
            ShowGraf_R30();
            ShowGraf_R31();
            ShowGraf_R32();
            ShowGraf_R33();
            ShowGraf_R34();
            ShowGraf_R35();
            ShowGraf_R36();
            ShowGraf_R37();
            ShowGraf_R38();

            // The placeholder is drawn after the sensor redraws, so their NaN reset does not undo
            // its fixed 10000 maximum.
            if (!(bool)CheckBox_R_All.IsChecked)
            {
                Chart_R.Series["Series_nop"].Enabled = true;
                ShowGraf_R_nop();
            }
        }

        /// <summary>
        /// Records where a drag on the temperature chart started. These are Windows Forms mouse
        /// events raised by the hosted chart.
        /// </summary>
        private void MouseDown_Chart_T(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            PosX_Chart_T = e.X;
        }
        /// <summary>
        /// Pans Chart_T by one record per drag over a window of Point_Chart_T records. Releasing
        /// left of the press moves the window one record later; any other release moves it one
        /// record earlier, stopping at 0. The window start is then clamped to the stored records,
        /// and both temperature lines are rebound from it.
        /// </summary>
        private void MouseUp_Chart_T(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The count is read once, and an empty store leaves the chart untouched.
            int qnt = BatteryData.MeasQnt;

            try
            {
                if (qnt != 0)
                {
                    // A drag to the left shows later records. A release at the same X counts as a
                    // drag to the right.
                    if (PosX_Chart_T - e.X > 0)
                    {
                        Shift_Chart_T++;
                    }
                    else
                    {
                        if (Shift_Chart_T > 0) Shift_Chart_T--;
                    }

                    // With fewer records than the window, the start is forced to 0; otherwise it
                    // is limited to qnt - 5. With 12 records and a start of 7, one more left drag
                    // gives 8, which is clamped back to 7 and shows records 7 to 11.
                    if (qnt < Point_Chart_T) Shift_Chart_T = 0;
                    else if (Shift_Chart_T + Point_Chart_T > qnt) Shift_Chart_T = qnt - Point_Chart_T;

                    // Number of points actually filled: the records from the start onward, capped
                    // at the window width. With 12 records and a start of 1 that is 11, capped to
                    // 5.
                    int Case_qnt;
                    if (qnt > Shift_Chart_T) Case_qnt = qnt - Shift_Chart_T;
                    else Case_qnt = qnt;

                    // The arrays always have the window's length. With 3 records, the last two
                    // slots keep a null label and 0 and are bound as points too.
                    String[] axisX = new String[Point_Chart_T];
                    double[] axisY = new double[Point_Chart_T];

                    if (Case_qnt >= Point_Chart_T) Case_qnt = Point_Chart_T;

                    for (int i = 0; i < Case_qnt; i++)
                    {
                        // The record index is the window start plus the slot, so slot 0 shows
                        // record Shift_Chart_T.
                        TMeasParam MeasParam = BatteryData.MeasParam_Get(i + Shift_Chart_T);

                        axisX[i] = MeasParam.Date.Substring(10, 9);
                        axisY[i] = Convert.ToDouble(MeasParam.Chip_T1);
                    }
                    // This window holds only until the record count changes, when UpdateUI2
                    // rebinds the full series.
                    Chart_T.Series["Series_T1"].Points.DataBindXY(axisX, axisY);

                    for (int i = 0; i < Case_qnt; i++)
                    {
                        TMeasParam MeasParam = BatteryData.MeasParam_Get(i + Shift_Chart_T);

                        axisX[i] = MeasParam.Date.Substring(10, 9);
                        axisY[i] = Convert.ToDouble(MeasParam.Chip_T2);
                    }
                    Chart_T.Series["Series_T2"].Points.DataBindXY(axisX, axisY);
                }
            }
            catch(Exception er)
            {

            }
        }
    }
}
