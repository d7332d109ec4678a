/*
 * Holds the state of the application's main WPF window as one part of a partial class that derives
 * from Window; this part declares only fields and constants, with no methods. The fields fall into
 * three kinds. The first is per-instance working state such as sample lists, plot graph lists,
 * result lists, child window references and flags. The second is static fields, which every
 * MainWindow instance shares and whose public ones any other class can read or overwrite. The
 * third is internal references to the window's named controls, which any class in the same
 * assembly can reach. Lists that collect data are created empty at declaration, while many object
 * references and strings, including two float lists, start as null and depend on being assigned
 * before use.
 */
using LiteDB;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using Spire.Pdf;
using Spire.Pdf.Annotations.Appearance;
using System;

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;



namespace Ixrora
{
    public partial class MainWindow : Window
    {
        #region variabili locali
        /// <summary>
        /// Starts as an empty list rather than null, so Add, Count and foreach work on it at once;
        /// the same holds for the other generic lists initialised at declaration below, but not for
        /// pressureSamples and currentSamples.
        /// </summary>
        List<int> queueChannels = new List<int>();
        /// <summary>
        /// Has no initializer, so the timer is null until assigned; a DispatcherTimer raises Tick
        /// on the thread of its Dispatcher, so a handler attached to it can update the window's
        /// controls without marshalling.
        /// </summary>
        System.Windows.Threading.DispatcherTimer refreshTimer;
        /// <summary>
        /// Set to 0 explicitly, which is also the default for long, so a value of 0 cannot be told
        /// apart from one that was never assigned.
        /// </summary>
        long startTicks = 0;

        /// <summary>
        /// These three references have no initializer and stay null until assigned, so reaching any
        /// member through them before then throws NullReferenceException.
        /// </summary>
        private InverterController acquisition;
        private CivDataGrid dataStore;
        private Calibration calibration;
        /// <summary>
        /// Starts false, which matches the default for bool, so the initializer only makes the
        /// starting state explicit.
        /// </summary>
        bool profileSendPending = false;
        /// <summary>
        /// profileSendCountdown starts at 5 rather than the byte default of 0, so a check for 0 does
        /// not match the state before the first update.
        /// </summary>
        byte profileSendCountdown = 5;
        /// <summary>
        /// Both paths are null until assigned; in C# string concatenation a null operand counts as
        /// empty, so building a path from them while unset does not throw but drops that part.
        /// </summary>
        string selectedInjectorFile;
        string selectedPumpFile;
        /// <summary>
        /// Static, so one folder value is shared by every MainWindow instance, unlike the two
        /// instance paths above.
        /// </summary>
        private static string profileFolder;
        //costanti globali stringhe percorso
        private const String testPlanFolder = "TestPlan\\";
        /// <summary>
        /// Each folder literal ends in an escaped backslash, so the string ends with one backslash
        /// and a name can be appended directly, for example trgDataFolder plus a name gives
        /// Data\Trg\name; being relative, they resolve against the process's current directory
        /// unless joined to an absolute base. trgDataFolder and calDataFolder repeat the text of
        /// dataFolder rather than being built from it, so changing dataFolder alone leaves them
        /// unchanged.
        /// </summary>
        private const String pilotingFolder = "Piloting\\";
        private const String parametersFolder = "Parameters\\";
        private const String trgDataFolder = "Data\\Trg\\";
        private const String calDataFolder = "Data\\Cal\\";
        private const String dataFolder = "Data\\";
        //stringhe percorsi di riferimento dati test plan e calib
        public static string pathParametersInj;
        public static string pathParametersPump;
        public static string pathPiloting;
        public static string pathTrg;
        public static string pathCal;
        public static string pathDb;
        public static string fileTrg;
        public static string connstr;

        /// <summary>
        /// Six separate static strings rather than an array, so code working from a channel number
        /// has to choose the field by name; each starts null.
        /// </summary>
        private static string orCodeInj1;
        private static string orCodeInj2;
        private static string orCodeInj3;
        private static string orCodeInj4;
        private static string orCodeInj5;
        private static string orCodeInj6;

        /// <summary>
        /// Created empty with the window; a List grows by reallocating its backing array as items
        /// are added and keeps every sample until cleared or replaced.
        /// </summary>
        System.Collections.Generic.List<double> flowSamples = new System.Collections.Generic.List<double>();

        /// <summary>
        /// Four separate lists of PlotGraph, each created empty; a graph added to one of them does
        /// not appear in the other three.
        /// </summary>
        System.Collections.Generic.List<PlotGraph> flowPlotGraphs = new System.Collections.Generic.List<PlotGraph>();
        System.Collections.Generic.List<PlotGraph> pumpFlowPlotGraphs = new System.Collections.Generic.List<PlotGraph>();
        System.Collections.Generic.List<PlotGraph> rpmPlotGraphs = new System.Collections.Generic.List<PlotGraph>();
        System.Collections.Generic.List<PlotGraph> injectionPlotGraphs = new System.Collections.Generic.List<PlotGraph>();
        /// <summary>
        /// autoPumpFlowPlotGraphs is a list of its own; adding a graph to one of the four
        /// per-quantity lists above does not add it here.
        /// </summary>
        System.Collections.Generic.List<PlotGraph> autoPumpFlowPlotGraphs = new System.Collections.Generic.List<PlotGraph>();
        /// <summary>
        /// plotSampleCount and currentTestIndex start at 0; an index of 0 before any test is
        /// indistinguishable from the first test.
        /// </summary>
        int plotSampleCount;
        /// <summary>
        /// Created empty, so Count is 0 until results are added and reading any index before then
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        System.Collections.Generic.List<ResultTestInj> injResults = new System.Collections.Generic.List<ResultTestInj>();
        int currentTestIndex;
        /// <summary>
        /// Kept apart from injResults and typed ResultTestPump, so injector and pump results never
        /// share a list.
        /// </summary>
        System.Collections.Generic.List<ResultTestPump> pumpResults = new System.Collections.Generic.List<ResultTestPump>();

        /// <summary>
        /// Per-instance flag, false until set, unlike the static thermoreg just below, which all
        /// instances and other classes share.
        /// </summary>
        private bool autoTestRunning;
        public static bool thermoreg = false;
        /// <summary>
        /// Being const, the value 30 is fixed at build time and copied into each place that uses
        /// it, so it cannot be changed at run time; pollIntervalMs and historyLength below behave
        /// the same way.
        /// </summary>
        private const int refreshIntervalSeconds = 30;

        /// <summary>
        /// Public static strings, null until assigned and writable from any class.
        /// </summary>
        public static string debug_information;
        public static string volt_information;
        /// <summary>
        /// These static display flags all start false, the default for bool, and are shared by
        /// every instance.
        /// </summary>
        private static bool pumpPanelsHidden;
        private static bool injectorPanelsHidden;
        private static bool showPumpTemperature;
        private static bool showInputPressure;
        private static bool showInternalPressure;
        /// <summary>
        /// Static and null until assigned, so one language setting serves all instances.
        /// </summary>
        private static string activeLanguage;
        /// <summary>
        /// Static license references start null; any class can read or replace them because they
        /// are public.
        /// </summary>
        public static DataLicense cur_license;
        public static DataOption cur_lic_option;
        public static InjectorList injectorList;
        /// <summary>
        /// DateTime is a value type, so these three static fields hold DateTime.MinValue rather
        /// than null when never assigned; comparing an unset one with the current time treats it as
        /// lying far in the past.
        /// </summary>
        public static DateTime DataTicket;
        public static DateTime DataScadenzaTicket;
        public static DateTime DataScadenzaC4;
        /// <summary>
        /// Set false explicitly, the same value an unset bool holds; lic_expired further down
        /// follows the same pattern.
        /// </summary>
        public static bool ticket_expired = false;
        /// <summary>
        /// Per-instance references to child windows, null until a window is created and stored.
        /// </summary>
        private InfoWin infoWindow;
        private WinLogo logoWindow;
        /// <summary>
        /// Both types are nested in MainWindow and named through it; with no initializer each field
        /// holds the default value of its type.
        /// </summary>
        public static MainWindow.CodingEnabled curr_status_coding;
        public static MainWindow.HWCongig hWCongig;
        public static bool lic_expired = false;
        /// <summary>
        /// Static, so configValue starts null and configNumber 0, and both are shared by all
        /// instances.
        /// </summary>
        private static string configValue;
        private static int configNumber;
        /// <summary>
        /// The cast turns the int literal 0 into a byte; the result equals the default, so the
        /// field starts at 0 either way.
        /// </summary>
        public static byte info_cr = (byte)0;
        private WinRabotti rabottiWindow;
        /// <summary>
        /// Public static byte starting at 0; a byte holds 0 to 255, and in an unchecked context
        /// arithmetic past 255 wraps, so 255 plus 1 stored back gives 0.
        /// </summary>
        public static byte manual_inj_channel = 0;
        /// <summary>
        /// exitRequested here and isClosing at the end are separate flags; setting one leaves the
        /// other unchanged.
        /// </summary>
        private bool exitRequested;
        /// <summary>
        /// Public static and null until assigned.
        /// </summary>
        public static SaveReport saveReport;

        /// <summary>
        /// reportCopyEnabled starts false and exportCopyPath null; both are static.
        /// </summary>
        private static bool reportCopyEnabled;
        private static string exportCopyPath;
        /// <summary>
        /// Static flag, false at start, shared by all instances.
        /// </summary>
        private static bool connectionLost;
        /// <summary>
        /// Static, so one BackgroundWorker reference serves all MainWindow instances; a
        /// BackgroundWorker raises ProgressChanged and RunWorkerCompleted through the
        /// synchronization context current when RunWorkerAsync was called, so when started from the
        /// UI thread those handlers may touch controls.
        /// </summary>
        private static System.ComponentModel.BackgroundWorker backgroundWorker;
        /// <summary>
        /// Null until a device object is assigned.
        /// </summary>
        private USB231 usbDevice;
        /// <summary>
        /// readonly, so it can be assigned only in its declaration or in a constructor of this
        /// class; with no initializer it stays null unless a constructor sets it.
        /// </summary>
        private readonly GraphAcqData acqData;

        /// <summary>
        /// Both public static flags are set false explicitly, equal to the bool default.
        /// </summary>
        public static bool xml_enabled = false;
        public static bool credit_device = false;
        /// <summary>
        /// dec_credit starts at set_disabled explicitly, with every coding family off.
        /// </summary>
        public static MainWindow.dec_cred dec_credit = MainWindow.dec_cred.set_disabled;
        /// <summary>
        /// Per-instance reference, null until assigned.
        /// </summary>
        private DeviceController controllerLink;
        /// <summary>
        /// cred_recharge starts null and req_recharge false; both are public static and writable
        /// from any class.
        /// </summary>
        public static CreditItem cred_recharge;
        public static bool req_recharge;
        /// <summary>
        /// Constant 500, fixed at build time and copied into each place that uses it.
        /// </summary>
        private const int pollIntervalMs = 500;
        /// <summary>
        /// Two independent public static flags, both false at start; setting one does not affect
        /// the other.
        /// </summary>
        public static bool RCC_coding_disabled;
        public static bool coding_disabled;
        /// <summary>
        /// Start false and 0; a stored status byte of 0 cannot be told apart from one never read.
        /// </summary>
        private bool creditStatusChanged;
        private byte lastCreditStatus;
        /// <summary>
        /// Per-instance flag, false at start.
        /// </summary>
        private bool shortPressureLatched;

        /// <summary>
        /// Public static flag set false explicitly.
        /// </summary>
        public static bool enable_LDE = false;
        /// <summary>
        /// Unlike the lists above, these two float lists have no initializer and are null, so
        /// calling Add or Count on them before assignment throws NullReferenceException.
        /// </summary>
        private System.Collections.Generic.List<float> pressureSamples;
        private System.Collections.Generic.List<float> currentSamples;
        /// <summary>
        /// Constant 30, fixed at build time.
        /// </summary>
        private const int historyLength = 30;
        /// <summary>
        /// Null until a Random is created; a System.Random instance is not meant to be used from
        /// several threads at once.
        /// </summary>
        private System.Random random;
        /// <summary>
        /// errorCode starts at 0 as a byte and retryCount at 0 as an int.
        /// </summary>
        private byte errorCode;
        private int retryCount;
        /// <summary>
        /// Both flags start false.
        /// </summary>
        private bool outputEnabled;
        private bool fanActive;
        /// <summary>
        /// A 64-bit value starting at 0, like startTicks above.
        /// </summary>
        private long manualPumpStopTicks;
        /// <summary>
        /// A byte starting at 0, so it holds 0 to 255.
        /// </summary>
        private byte promptChannel;
        /// <summary>
        /// Four independent bools, all false at start, kept as separate fields rather than an
        /// array.
        /// </summary>
        private bool air1On;
        private bool air2On;
        private bool air3On;
        private bool air4On;
        /// <summary>
        /// Public static flag set false explicitly.
        /// </summary>
        public static bool abort_bf_ko = false;

        /// <summary>
        /// A field whose type is this same class; being internal, it and every control reference
        /// below can be read and replaced by any class in the same assembly.
        /// </summary>
        internal MainWindow MainWindow1;
        /// <summary>
        /// The menu uses Telerik RadMenu and RadMenuItem types, so code that reaches these fields
        /// works through the Telerik API rather than the WPF MenuItem one.
        /// </summary>
        internal Telerik.Windows.Controls.RadMenu MainMenu;
        internal Telerik.Windows.Controls.RadMenuItem MenuFile;
        internal Telerik.Windows.Controls.RadMenuItem PrintMenu;
        internal Telerik.Windows.Controls.RadMenuItem printReportInj;
        internal Telerik.Windows.Controls.RadMenuItem printReportPump;
        internal Telerik.Windows.Controls.RadMenuItem UserMenu;
        internal Telerik.Windows.Controls.RadMenuItem ExitMenu;
        internal Telerik.Windows.Controls.RadMenuItem MenuOption;
        internal Telerik.Windows.Controls.RadMenuItem SettingMenu;
        internal Telerik.Windows.Controls.RadMenuItem CustomMenu;
        internal Telerik.Windows.Controls.RadMenuItem ShowDataMenu;
        internal Telerik.Windows.Controls.RadMenuItem LangMenu;
        /// <summary>
        /// Six language choices are separate RadRadioButton fields, not a collection, so code
        /// handling all of them has to name each one.
        /// </summary>
        internal Telerik.Windows.Controls.RadRadioButton RadioItalian;
        internal Telerik.Windows.Controls.RadRadioButton RadioEnglish;
        internal Telerik.Windows.Controls.RadRadioButton RadioGerman;
        internal Telerik.Windows.Controls.RadRadioButton RadioPortuguese;
        internal Telerik.Windows.Controls.RadRadioButton RadioSpanish;
        internal Telerik.Windows.Controls.RadRadioButton RadioFrench;
        internal Telerik.Windows.Controls.RadMenuItem MenuInfo;
        internal Telerik.Windows.Controls.RadMenuItem InfoMenu;
        internal Telerik.Windows.Controls.RadMenuItem GuideMenu;
        /// <summary>
        /// The readouts here mix Telerik group boxes, gauges and numeric indicators with WPF
        /// TextBlock and Label controls, so the way a displayed value is set depends on each
        /// control's type.
        /// </summary>
        internal Telerik.Windows.Controls.GroupBox RT_group;
        internal Telerik.Windows.Controls.GroupBox groupPumpflow;
        internal System.Windows.Controls.Grid grid_pumpflow;
        internal System.Windows.Controls.TextBlock TextTPPump;
        internal Telerik.Windows.Controls.Gauge.NumericIndicator flowPumpIndicator;
        internal Telerik.Windows.Controls.RadVerticalLinearGauge gauge_back_pump;
        internal Telerik.Windows.Controls.Gauge.NumericIndicator backflowPumpIndicator;
        internal Telerik.Windows.Controls.GroupBox groupInjflow;
        internal Telerik.Windows.Controls.Gauge.NumericIndicator flowInjIndicator;
        internal System.Windows.Controls.TextBlock TextTPInj;
        internal System.Windows.Controls.TextBlock tblock_RTinj;
        internal Telerik.Windows.Controls.GroupBox groupPressure;
        internal System.Windows.Controls.Label label_press_int;
        internal System.Windows.Controls.Label label_press_gauge;
        internal System.Windows.Controls.TextBlock tblock_internal_press;
        internal System.Windows.Controls.TextBlock tblock_input_press;
        internal Telerik.Windows.Controls.Gauge.NumericIndicator pressureIndicator;
        internal Telerik.Windows.Controls.GroupBox grouprpm;
        internal Telerik.Windows.Controls.Gauge.NumericIndicator pumpRMP;
        internal System.Windows.Controls.Label label_tank;
        internal System.Windows.Controls.Label label_outpump;
        internal System.Windows.Controls.Label label_temp2;
        internal System.Windows.Controls.Label label_temp4;
        internal System.Windows.Controls.TextBlock tblock_PumpTemp;
        internal System.Windows.Controls.TextBlock tblock_injbacktemp;
        internal System.Windows.Controls.TextBlock tblock_coriolis_temp;
        internal System.Windows.Controls.Image img_temp_tank;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge ledLAN;
        internal System.Windows.Controls.TextBlock tblock_oiltemp;
        /// <summary>
        /// Fifteen separate Telerik StateIndicator fields follow, then the statelabel TextBlock.
        /// </summary>
        internal Telerik.Windows.Controls.Gauge.StateIndicator stateEmergency;
        internal Telerik.Windows.Controls.Gauge.StateIndicator statedoor;
        internal Telerik.Windows.Controls.Gauge.StateIndicator stateoil;
        internal Telerik.Windows.Controls.Gauge.StateIndicator stateair;
        internal Telerik.Windows.Controls.Gauge.StateIndicator statemagneto;
        internal Telerik.Windows.Controls.Gauge.StateIndicator statefilter2;
        internal Telerik.Windows.Controls.Gauge.StateIndicator stateshort;
        internal Telerik.Windows.Controls.Gauge.StateIndicator statechiller;
        internal Telerik.Windows.Controls.Gauge.StateIndicator statethermo;
        internal Telerik.Windows.Controls.Gauge.StateIndicator stateflow;
        internal Telerik.Windows.Controls.Gauge.StateIndicator stateI1;
        internal Telerik.Windows.Controls.Gauge.StateIndicator stateI2;
        internal Telerik.Windows.Controls.Gauge.StateIndicator statecyl;
        internal Telerik.Windows.Controls.Gauge.StateIndicator statecor;
        internal Telerik.Windows.Controls.Gauge.StateIndicator statebfd;
        internal System.Windows.Controls.TextBlock statelabel;
        /// <summary>
        /// Eight Telerik linear-gauge fields follow, in addition to ledLAN above.
        /// </summary>
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge ledRele;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge ledDRV;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge ledPower;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge ledPulser;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge ledPulser2;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge ledmodcyl;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge led_acqb;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge led_cred;
        /// <summary>
        /// The main tab control is a MahApps MetroAnimatedSingleRowTabControl, while the nested tab
        /// controls below are plain WPF TabControl.
        /// </summary>
        internal MahApps.Metro.Controls.MetroAnimatedSingleRowTabControl MainTabControl;
        internal System.Windows.Controls.TabItem tab_select;
        internal System.Windows.Controls.TabControl tabcontrolselect;
        internal System.Windows.Controls.TabItem tab_select_pump;
        internal Telerik.Windows.Controls.GroupBox groupPumpSelect;
        internal System.Windows.Controls.ComboBox cbox_brandpump;
        internal System.Windows.Controls.ListBox ListBoxPump;
        internal System.Windows.Controls.TextBox TextBoxSearchPump;
        internal Telerik.Windows.Controls.RadButton buttonSelectPump;
        internal Telerik.Windows.Controls.RadButton buttonRemovePump;
        /// <summary>
        /// fd_pump_info is a FlowDocument held inside this RichTextBox, so its content can be
        /// changed through either reference.
        /// </summary>
        internal System.Windows.Controls.RichTextBox RichTextBoxInfoPump;
        internal System.Windows.Documents.FlowDocument fd_pump_info;
        internal System.Windows.Controls.Image img_pump_install;
        internal System.Windows.Controls.Label label_pump_install;
        internal System.Windows.Controls.Label labelsnPump;
        internal System.Windows.Controls.TextBox tb_serialPump;
        internal Telerik.Windows.Controls.RadRibbonButton btn_LastPump;
        internal System.Windows.Controls.TabItem tab_select_inj;
        internal Telerik.Windows.Controls.GroupBox groupInjSelect;
        internal System.Windows.Controls.ComboBox cbox_brandinj;
        internal Telerik.Windows.Controls.RadButton buttonSelectInj;
        internal Telerik.Windows.Controls.RadButton buttonRemoveInj;
        internal System.Windows.Controls.ListBox ListBoxInj;
        internal System.Windows.Controls.TextBox TextBoxSearch;
        /// <summary>
        /// The per-channel fields come in sixes named labelsnCH, btn_orcode, tb_serialinj and
        /// tb_orcode_inj; the tb_orcode_inj fields are Label controls despite the tb prefix, while
        /// the tb_serialinj fields are TextBox controls.
        /// </summary>
        internal System.Windows.Controls.Label labelsnCH1;
        internal Telerik.Windows.Controls.RadButton btn_orcode1;
        internal System.Windows.Controls.Label labelsnCH2;
        internal Telerik.Windows.Controls.RadButton btn_orcode2;
        internal System.Windows.Controls.Label labelsnCH3;
        internal Telerik.Windows.Controls.RadButton btn_orcode3;
        internal System.Windows.Controls.Label labelsnCH4;
        internal Telerik.Windows.Controls.RadButton btn_orcode4;
        internal System.Windows.Controls.Label labelsnCH5;
        internal Telerik.Windows.Controls.RadButton btn_orcode5;
        internal System.Windows.Controls.Label labelsnCH6;
        internal Telerik.Windows.Controls.RadButton btn_orcode6;
        internal System.Windows.Controls.TextBox tb_serialinj1;
        internal System.Windows.Controls.Label tb_orcode_inj1;
        internal System.Windows.Controls.TextBox tb_serialinj2;
        internal System.Windows.Controls.Label tb_orcode_inj2;
        internal System.Windows.Controls.TextBox tb_serialinj3;
        internal System.Windows.Controls.Label tb_orcode_inj3;
        internal System.Windows.Controls.TextBox tb_serialinj4;
        internal System.Windows.Controls.Label tb_orcode_inj4;
        internal System.Windows.Controls.TextBox tb_serialinj5;
        internal System.Windows.Controls.Label tb_orcode_inj5;
        internal System.Windows.Controls.TextBox tb_serialinj6;
        internal System.Windows.Controls.Label tb_orcode_inj6;
        /// <summary>
        /// The first four channel check boxes are chkb_ch1 to chkb_ch4, but the fifth and sixth are
        /// ChkChannel5 and ChkChannel6, so a search by one name pattern finds only part of the set.
        /// </summary>
        internal System.Windows.Controls.CheckBox chkb_ch1;
        internal System.Windows.Controls.CheckBox chkb_ch2;
        internal System.Windows.Controls.CheckBox chkb_ch3;
        internal System.Windows.Controls.CheckBox chkb_ch4;
        internal System.Windows.Controls.CheckBox ChkChannel5;
        internal System.Windows.Controls.CheckBox ChkChannel6;
        /// <summary>
        /// Six calibration check boxes, one field each, separate from the channel check boxes
        /// above.
        /// </summary>
        internal System.Windows.Controls.CheckBox ChkCalibration1;
        internal System.Windows.Controls.CheckBox ChkCalibration2;
        internal System.Windows.Controls.CheckBox ChkCalibration3;
        internal System.Windows.Controls.CheckBox ChkCalibration4;
        internal System.Windows.Controls.CheckBox ChkCalibration5;
        internal System.Windows.Controls.CheckBox ChkCalibration6;
        internal System.Windows.Controls.RichTextBox RichTextBoxInfoInj;
        internal System.Windows.Controls.TabItem tab_autotest;
        internal System.Windows.Controls.TabControl tabcontrolauto;
        internal System.Windows.Controls.TabItem tab_auto_pump;
        internal System.Windows.Controls.Grid grid_auto_pump;
        /// <summary>
        /// The pump list view has five GridViewColumn fields and the injector view below has seven,
        /// each with its own start and stop buttons, time text and Telerik area-series chart.
        /// </summary>
        internal System.Windows.Controls.ListView listViewAutoPump;
        internal System.Windows.Controls.GridViewColumn ColumnPumpName;
        internal System.Windows.Controls.GridViewColumn ColumnPumpStatus;
        internal System.Windows.Controls.GridViewColumn ColumnPumpFlow;
        internal System.Windows.Controls.GridViewColumn ColumnPumpTime;
        internal System.Windows.Controls.GridViewColumn ColumnPumpResult;
        internal Telerik.Windows.Controls.RadRibbonButton ButtonStartAutoPump;
        internal Telerik.Windows.Controls.RadRibbonButton ButtonStopAutoPump;
        internal System.Windows.Controls.TextBlock TestBlocktesttimePump;
        internal Telerik.Windows.Controls.RadCartesianChart ChartFlowAutoPump;
        internal Telerik.Windows.Controls.ChartView.LinearAxis chart_auto_pump;
        internal Telerik.Windows.Controls.ChartView.AreaSeries SerieFlowAutoPump;
        internal System.Windows.Controls.TabItem tab_auto_inj;
        internal System.Windows.Controls.Grid grid_auto_inj;
        internal System.Windows.Controls.ListView listViewAuto;
        internal System.Windows.Controls.GridViewColumn ColumnInjName;
        internal System.Windows.Controls.GridViewColumn ColumnInjStatus;
        internal System.Windows.Controls.GridViewColumn ColumnInjChannel;
        internal System.Windows.Controls.GridViewColumn ColumnInjFlow;
        internal System.Windows.Controls.GridViewColumn ColumnInjTime;
        internal System.Windows.Controls.GridViewColumn ColumnInjPulse;
        internal System.Windows.Controls.GridViewColumn ColumnInjResult;
        internal Telerik.Windows.Controls.RadRibbonButton ButtonStartAuto;
        internal Telerik.Windows.Controls.RadRibbonButton ButtonStopAuto;
        internal System.Windows.Controls.TextBlock TestBlocknametest;
        internal System.Windows.Controls.TextBlock TestBlocktesttime;
        internal Telerik.Windows.Controls.RadCartesianChart ChartFlowAutoInj;
        internal Telerik.Windows.Controls.ChartView.LinearAxis chart_auto_inj;
        internal Telerik.Windows.Controls.ChartView.AreaSeries SerieFlowAutoInj;
        /// <summary>
        /// chkbox_alltestinj, six per-channel boxes and chkbox_failbf are independent CheckBox
        /// fields; checking one does not change the others by itself.
        /// </summary>
        internal System.Windows.Controls.CheckBox chkbox_alltestinj;
        internal System.Windows.Controls.CheckBox chkbox_alltestch1;
        internal System.Windows.Controls.CheckBox chkbox_alltestch2;
        internal System.Windows.Controls.CheckBox chkbox_alltestch3;
        internal System.Windows.Controls.CheckBox chkbox_alltestch4;
        internal System.Windows.Controls.CheckBox chkbox_alltestch5;
        internal System.Windows.Controls.CheckBox chkbox_alltestch6;
        internal System.Windows.Controls.CheckBox chkbox_failbf;
        internal System.Windows.Controls.TabItem tab_manual;
        /// <summary>
        /// Manual pressure is entered in a TextBox, whose Text is a string that must be parsed,
        /// while RPM uses a RadNumericUpDown that holds a numeric Value.
        /// </summary>
        internal System.Windows.Controls.Label labelPressureMan;
        internal System.Windows.Controls.TextBox textPressureMan;
        internal Telerik.Windows.Controls.RadButton ButtonSetPressure;
        internal System.Windows.Controls.Label LabelRPM;
        internal Telerik.Windows.Controls.RadNumericUpDown textRPM;
        internal Telerik.Windows.Controls.RadButton ButtonSetRPM;
        internal Telerik.Windows.Controls.RadCartesianChart ChartPressMan;
        internal Telerik.Windows.Controls.ChartView.AreaSeries SeriePressMan;
        internal System.Windows.Controls.TabControl tabcontrolmanual;
        internal System.Windows.Controls.TabItem tab_manual_pump;
        internal System.Windows.Controls.Grid grid_manual_pump;
        internal Telerik.Windows.Controls.RadCartesianChart ChartFlowPump;
        internal Telerik.Windows.Controls.ChartView.LinearAxis chart_man_pump;
        internal Telerik.Windows.Controls.ChartView.AreaSeries SerieFlowManPump;
        /// <summary>
        /// Each of these numeric inputs has its own set button.
        /// </summary>
        internal Telerik.Windows.Controls.RadNumericUpDown NumUpDwRPO1;
        internal Telerik.Windows.Controls.RadButton BtnSetRPO1;
        internal Telerik.Windows.Controls.RadNumericUpDown NumUpDwRPO2;
        internal Telerik.Windows.Controls.RadButton BtnSetRPO2;
        internal Telerik.Windows.Controls.RadNumericUpDown NumUpDwDRVP;
        internal Telerik.Windows.Controls.RadButton BtnSetDRVP;
        internal System.Windows.Controls.Label labelbarLPP;
        internal Telerik.Windows.Controls.RadNumericUpDown NumUpDwAngle;
        internal Telerik.Windows.Controls.RadRibbonButton ButtonStartManPump;
        internal Telerik.Windows.Controls.RadRibbonButton ButtonStopManPump;
        internal System.Windows.Controls.CheckBox chk_skip_samson;
        internal Telerik.Windows.Controls.RadButton BtnSetAngle;
        internal Telerik.Windows.Controls.RadComboBox cbox_pumping;
        internal System.Windows.Controls.TabItem tab_manual_inj;
        internal System.Windows.Controls.Grid grid_manual_inj;
        internal Telerik.Windows.Controls.RadRibbonButton BtnStartManualInj;
        internal Telerik.Windows.Controls.RadRibbonButton BtnStopManualInj;
        /// <summary>
        /// Injection rate and pulse time are TextBox inputs, so their values arrive as strings; the
        /// label names LebelInjrate and LebePulseTime are used as they stand.
        /// </summary>
        internal System.Windows.Controls.TextBox textInjRate;
        internal Telerik.Windows.Controls.RadButton ButtonInjRate;
        internal Telerik.Windows.Controls.RadComboBox CboxProfile;
        internal System.Windows.Controls.Label LebelInjrate;
        internal System.Windows.Controls.Label LebePulseTime;
        internal System.Windows.Controls.TextBox textPulsetime;
        internal Telerik.Windows.Controls.RadButton ButtonPulsetime;
        internal Telerik.Windows.Controls.RadCartesianChart ChartFlowMan;
        internal Telerik.Windows.Controls.ChartView.LinearAxis chart_man_inj;
        internal Telerik.Windows.Controls.ChartView.AreaSeries SerieFlowMan;
        /// <summary>
        /// Six channel radio buttons ch1man to ch6man, then chDir and chBack as a separate pair.
        /// </summary>
        internal Telerik.Windows.Controls.RadRadioButton ch1man;
        internal Telerik.Windows.Controls.RadRadioButton ch2man;
        internal Telerik.Windows.Controls.RadRadioButton ch3man;
        internal Telerik.Windows.Controls.RadRadioButton ch4man;
        internal Telerik.Windows.Controls.RadRadioButton ch5man;
        internal Telerik.Windows.Controls.RadRadioButton ch6man;
        internal Telerik.Windows.Controls.RadRadioButton chDir;
        internal Telerik.Windows.Controls.RadRadioButton chBack;
        internal Telerik.Windows.Controls.RadNumericUpDown NumUpDwVolt;
        internal Telerik.Windows.Controls.RadButton BtnSetVolt;
        /// <summary>
        /// Coil delay and pulse values are TextBox inputs, so they are strings until parsed.
        /// </summary>
        internal System.Windows.Controls.TextBox textCoil1delay;
        internal System.Windows.Controls.TextBox textCoil2delay;
        internal System.Windows.Controls.TextBox textCoil2pulse;
        internal System.Windows.Controls.TabItem TabAcq;
        internal System.Windows.Controls.TabItem TabAcqCurr;
        internal System.Windows.Controls.Grid gridAcqCurr;
        /// <summary>
        /// This chart is an OxyPlot.Wpf PlotView, unlike the Telerik RadCartesianChart charts
        /// elsewhere, so it is driven through an OxyPlot PlotModel rather than Telerik series.
        /// </summary>
        internal OxyPlot.Wpf.PlotView chart_vect_curr;
        internal Telerik.Windows.Controls.RadButton btn_refresh_current;
        internal System.Windows.Controls.RadioButton radio_curr;
        internal System.Windows.Controls.RadioButton radio_pow;
        internal System.Windows.Controls.CheckBox chk_auto_ref;
        internal Telerik.Windows.Controls.RadButton btn_refresh_exp_inverter;
        internal System.Windows.Controls.TabItem TabAcqPress;
        internal Telerik.Windows.Controls.RadButton btn_refresh_press;
        internal System.Windows.Controls.CheckBox chk_auto_press;
        internal Telerik.Windows.Controls.RadButton btn_refresh_exp_press;
        /// <summary>
        /// Range and axis limits for the pressure view are numeric up-down inputs.
        /// </summary>
        internal Telerik.Windows.Controls.RadNumericUpDown num_press_range;
        internal Telerik.Windows.Controls.RadNumericUpDown num_x_min;
        internal Telerik.Windows.Controls.RadNumericUpDown num_x_max;
        internal System.Windows.Controls.TabItem tab_reportInj;
        internal Telerik.Windows.Controls.RadButton Btn_printRepInj;
        internal System.Windows.Controls.TextBox textboxINFOinj;
        /// <summary>
        /// Both report tabs show their content in FlowDocumentScrollViewer controls next to a
        /// TextBox and a print button.
        /// </summary>
        internal System.Windows.Controls.FlowDocumentScrollViewer fdsv;
        internal System.Windows.Controls.TabItem tab_reportPump;
        internal Telerik.Windows.Controls.RadButton Btn_printRepPump;
        internal System.Windows.Controls.TextBox textboxINFOpump;
        internal System.Windows.Controls.FlowDocumentScrollViewer fdsv_pump;
        internal System.Windows.Controls.TabItem tab_diagnostic;
        internal Telerik.Windows.Controls.GroupBox GroupAnalog;
        /// <summary>
        /// Diagnostic readouts are TextBlock fields, set through their Text strings.
        /// </summary>
        internal System.Windows.Controls.TextBlock tblock_I_DRVR;
        internal System.Windows.Controls.TextBlock tblock_I_DRVP;
        internal System.Windows.Controls.TextBlock tblock_I_RPO;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge ledRDS;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge ledPID;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge ledCAL;
        internal System.Windows.Controls.TextBlock tblock_cnt_frame;
        internal System.Windows.Controls.TextBlock tblock_rele_status;
        internal System.Windows.Controls.TextBlock tblock_counter;
        internal System.Windows.Controls.TextBlock tblock_anl2;
        internal System.Windows.Controls.TextBlock tblock_anl3;
        internal System.Windows.Controls.TextBlock tblock_ch3;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge ledcyl_on;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge ledcyl_prox;
        internal Telerik.Windows.Controls.RadHorizontalLinearGauge ledcyl_cal_err;
        internal Telerik.Windows.Controls.GroupBox GridOutput;
        /// <summary>
        /// Sixteen Telerik StateIndicator fields named ledEV_, six of them per channel.
        /// </summary>
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_DIR;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_BACK;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_COOLING;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_CH1;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_CH2;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_CH3;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_CH4;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_CH5;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_CH6;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_PUMP;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_VACUUM;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_PRESSURE;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_RES_TANK;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_MEAS_PUMP;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_AIR;
        internal Telerik.Windows.Controls.Gauge.StateIndicator ledEV_KIT;
        internal System.Windows.Controls.Label labelEV15;
        /// <summary>
        /// Six RadRadioButton fields named chkRele despite the chk prefix.
        /// </summary>
        internal Telerik.Windows.Controls.RadRadioButton chkRele1;
        internal Telerik.Windows.Controls.RadRadioButton chkRele2;
        internal Telerik.Windows.Controls.RadRadioButton chkRele3;
        internal Telerik.Windows.Controls.RadRadioButton chkRele4;
        internal Telerik.Windows.Controls.RadRadioButton chkRele5;
        internal Telerik.Windows.Controls.RadRadioButton chkRele6;
        internal Telerik.Windows.Controls.RadButton ButtonUpdatePress;
        internal Telerik.Windows.Controls.RadButton ButtonStopPress;
        internal Telerik.Windows.Controls.RadNumericUpDown PressDiagnVal;
        /// <summary>
        /// numUDman_Idrv3 here and num_max_Idrv3 further down are MahApps NumericUpDown controls,
        /// while the other numeric inputs are Telerik RadNumericUpDown; they are distinct classes
        /// with their own properties and events.
        /// </summary>
        internal MahApps.Metro.Controls.NumericUpDown numUDman_Idrv3;
        internal Telerik.Windows.Controls.RadButton BtnSetDRV3;
        internal System.Windows.Controls.CheckBox Check_LPControl;
        internal System.Windows.Controls.TextBlock tblock_press_inp_pump;
        internal System.Windows.Controls.TextBlock tblock_press_int_pump;
        internal System.Windows.Controls.TextBlock tblock_temp_tank;
        internal System.Windows.Controls.Label label_raw_temp2;
        internal System.Windows.Controls.TextBlock tblock_temp_backinj;
        internal System.Windows.Controls.TextBlock tblock_temp_outpump;
        internal System.Windows.Controls.TextBlock tblock_kobold;
        internal System.Windows.Controls.TextBlock tblock_titan;
        internal System.Windows.Controls.TextBlock tblock_rds;
        internal System.Windows.Controls.TextBlock tblock_cyl_pos;
        internal System.Windows.Controls.TextBlock tblock_VSams;
        internal System.Windows.Controls.TextBlock tblock_inj_t1;
        internal System.Windows.Controls.TextBlock tblock_inj_t2;
        internal System.Windows.Controls.TextBlock tblock_inj_t3;
        internal System.Windows.Controls.TextBlock tblock_inj_t4;
        internal System.Windows.Controls.TextBlock tblock_meas_dens;
        internal Telerik.Windows.Controls.GroupBox g_diagn_option;
        internal System.Windows.Controls.TextBlock tblock_alcol1;
        internal System.Windows.Controls.TextBlock tblock_alcol2;
        internal System.Windows.Controls.TextBlock tblock_rr_status;
        internal Telerik.Windows.Controls.RadButton ButtonEnOut;
        internal System.Windows.Controls.TabItem TabReport;
        /// <summary>
        /// The report tab holds both a FlowDocumentScrollViewer and a FlowDocumentPageViewer; a
        /// FlowDocument can be shown by only one viewer at a time.
        /// </summary>
        internal System.Windows.Controls.FlowDocumentScrollViewer fd_report;
        internal System.Windows.Controls.Image imagelogo;
        internal System.Windows.Controls.FlowDocumentPageViewer page_report;
        internal System.Windows.Controls.TabItem TabInfo;
        internal System.Windows.Documents.FlowDocument flowdocnews;
        internal System.Windows.Controls.TabItem TabWeb;
        internal Telerik.Windows.Controls.RadRibbonButton buttonwebleft;
        internal Telerik.Windows.Controls.RadRibbonButton buttonwebright;
        /// <summary>
        /// The WPF WebBrowser control hosts a native browser window, which draws above any WPF
        /// content placed over its area.
        /// </summary>
        internal System.Windows.Controls.WebBrowser localweb;
        internal System.Windows.Controls.TabItem TabCalib;
        /// <summary>
        /// Network settings are plain TextBox inputs, so addresses and ports arrive as strings.
        /// </summary>
        internal System.Windows.Controls.TextBox tbox_ip;
        internal System.Windows.Controls.TextBox tbox_port;
        internal System.Windows.Controls.TextBox tbox_ip_inverter;
        internal System.Windows.Controls.TextBox tbox_ip_server;
        internal System.Windows.Controls.TextBox tbox_port_server;
        internal Telerik.Windows.Controls.GroupBox grbox_motr;
        internal System.Windows.Controls.Label label_invtype;
        internal System.Windows.Controls.Label label_maxspeed;
        internal System.Windows.Controls.Label label_kspeed;
        internal System.Windows.Controls.TextBox tbox_maxspeed;
        internal Telerik.Windows.Controls.RadNumericUpDown num_kspeed;
        internal Telerik.Windows.Controls.RadComboBox cbox_inverter;
        internal System.Windows.Controls.Label label_thrt;
        internal System.Windows.Controls.Label label_offrt;
        internal System.Windows.Controls.Label label_kpiezo;
        internal Telerik.Windows.Controls.RadNumericUpDown num_rt_th;
        internal Telerik.Windows.Controls.RadNumericUpDown num_rt_off;
        internal Telerik.Windows.Controls.RadNumericUpDown num_kpiezo;
        internal System.Windows.Controls.CheckBox checkb_puls2;
        internal System.Windows.Controls.CheckBox checkb_short;
        internal Telerik.Windows.Controls.RadComboBox cbox_com_crdev;
        internal System.Windows.Controls.Label label_crdev;
        internal System.Windows.Controls.CheckBox check_acq_board;
        internal Telerik.Windows.Controls.RadNumericUpDown num_z_plot;
        internal Telerik.Windows.Controls.RadNumericUpDown num_k_plot;
        internal System.Windows.Controls.Label label_kob;
        internal System.Windows.Controls.Label label_tit;
        internal System.Windows.Controls.Label label_ktoll;
        internal System.Windows.Controls.TextBox tbox_kfinj;
        internal System.Windows.Controls.TextBox tbox_kfpump;
        internal Telerik.Windows.Controls.RadNumericUpDown num_koboldtoll;
        internal System.Windows.Controls.RadioButton rb_back_kobold;
        internal System.Windows.Controls.RadioButton rb_back_titan;
        internal System.Windows.Controls.CheckBox check_coriol;
        internal Telerik.Windows.Controls.RadComboBox cbox_com;
        internal System.Windows.Controls.CheckBox check_low_press_ctrl;
        internal MahApps.Metro.Controls.NumericUpDown num_max_Idrv3;
        internal System.Windows.Controls.Label label_ztemp;
        internal System.Windows.Controls.Label label_ktemp;
        /// <summary>
        /// Each z value uses a TextBox and each k value a RadNumericUpDown, so the z side yields
        /// strings and the k side numbers.
        /// </summary>
        internal System.Windows.Controls.TextBox tbox_ztemp1;
        internal Telerik.Windows.Controls.RadNumericUpDown num_ktemp1;
        internal System.Windows.Controls.TextBox tbox_ztemp2;
        internal Telerik.Windows.Controls.RadNumericUpDown num_ktemp2;
        internal System.Windows.Controls.TextBox tbox_ztemp3;
        internal Telerik.Windows.Controls.RadNumericUpDown num_ktemp3;
        internal System.Windows.Controls.TextBox tbox_setpoint;
        internal System.Windows.Controls.TextBox tbox_mintemp;
        internal System.Windows.Controls.Label label_setpoint;
        internal System.Windows.Controls.Label label_mintemp;
        internal System.Windows.Controls.Label label_zpress;
        internal System.Windows.Controls.Label label_koeffpress;
        internal System.Windows.Controls.Label label_rds;
        internal System.Windows.Controls.Label label_iart;
        internal System.Windows.Controls.TextBox tbox_zrds;
        internal System.Windows.Controls.TextBox tbox_ziart;
        internal Telerik.Windows.Controls.RadNumericUpDown num_kiart;
        internal Telerik.Windows.Controls.RadNumericUpDown num_krds;
        internal System.Windows.Controls.CheckBox chkb_intpump;
        internal System.Windows.Controls.TextBox tbox_zintpump;
        internal Telerik.Windows.Controls.RadNumericUpDown num_kintpump;
        internal System.Windows.Controls.CheckBox chkb_inppump;
        /// <summary>
        /// tbox_zinppump is a RadNumericUpDown despite its tbox prefix, while its neighbour
        /// tbox_zintpump is a TextBox, so the prefix does not tell the control type.
        /// </summary>
        internal Telerik.Windows.Controls.RadNumericUpDown tbox_zinppump;
        internal Telerik.Windows.Controls.RadNumericUpDown num_kinppump;
        internal System.Windows.Controls.Label label_Irpo;
        internal Telerik.Windows.Controls.RadNumericUpDown num_Irpo;
        internal Telerik.Windows.Controls.RadNumericUpDown num_DeltaProx;
        internal System.Windows.Controls.Label label_deltaprox;
        internal System.Windows.Controls.CheckBox ckbox_pumpback;
        internal Telerik.Windows.Controls.RadComboBox cbox_drv;
        internal System.Windows.Controls.Label label_benchtype;
        internal System.Windows.Controls.Label label_ch;
        internal System.Windows.Controls.Label label_sn;
        internal Telerik.Windows.Controls.RadNumericUpDown num_ch;
        internal System.Windows.Controls.TextBox tbox_sn;
        internal Telerik.Windows.Controls.RadComboBox cbox_machine;
        internal System.Windows.Controls.Label label_coolLow;
        internal System.Windows.Controls.Label label_coolHigh;
        internal System.Windows.Controls.Label label_coolPress;
        internal System.Windows.Controls.Label label_coolPulse;
        /// <summary>
        /// Cooling settings are TextBox inputs, read as strings.
        /// </summary>
        internal System.Windows.Controls.TextBox tbox_coolLow;
        internal System.Windows.Controls.TextBox tbox_coolHigh;
        internal System.Windows.Controls.TextBox tbox_coolPress;
        internal System.Windows.Controls.TextBox tbox_coolPulse;
        internal Telerik.Windows.Controls.RadRibbonButton ButtonSaveCalib;
        internal Telerik.Windows.Controls.RadRibbonButton BtnRestoreCalib;
        internal System.Windows.Controls.TabItem TabCalibCyl;
        internal System.Windows.Controls.Label label_kcyl;
        internal Telerik.Windows.Controls.RadNumericUpDown textbox_kcyl;
        internal Telerik.Windows.Controls.GroupBox gr_box_temp_cyl;
        /// <summary>
        /// The cylinder tab has four channels, ch1 to ch4, for temperature and threshold settings,
        /// unlike the six-channel sets on the selection tab.
        /// </summary>
        internal System.Windows.Controls.TextBox tbox_ztemp_ch1;
        internal Telerik.Windows.Controls.RadNumericUpDown num_ktemp_ch1;
        internal System.Windows.Controls.TextBox tbox_ztemp_ch2;
        internal Telerik.Windows.Controls.RadNumericUpDown num_ktemp_ch2;
        internal System.Windows.Controls.TextBox tbox_ztemp_ch3;
        internal Telerik.Windows.Controls.RadNumericUpDown num_ktemp_ch3;
        internal System.Windows.Controls.TextBox tbox_ztemp_ch4;
        internal Telerik.Windows.Controls.RadNumericUpDown num_ktemp_ch4;
        internal Telerik.Windows.Controls.GroupBox gr_box_rt_cyl;
        internal Telerik.Windows.Controls.RadNumericUpDown num_rt_th_ch1;
        internal Telerik.Windows.Controls.RadNumericUpDown num_rt_off_ch1;
        internal Telerik.Windows.Controls.RadNumericUpDown num_rt_th_ch2;
        internal Telerik.Windows.Controls.RadNumericUpDown num_rt_off_ch2;
        internal Telerik.Windows.Controls.RadNumericUpDown num_rt_th_ch3;
        internal Telerik.Windows.Controls.RadNumericUpDown num_rt_off_ch3;
        internal Telerik.Windows.Controls.RadNumericUpDown num_rt_th_ch4;
        internal Telerik.Windows.Controls.RadNumericUpDown num_rt_off_ch4;
        internal Telerik.Windows.Controls.RadNumericUpDown num_shots_ave;
        internal Telerik.Windows.Controls.RadNumericUpDown num_meas_test;
        internal System.Windows.Controls.Label label_kob2;
        internal System.Windows.Controls.TextBox tbox_kfinj2;
        /// <summary>
        /// Status bar parts: text, an image, a progress bar and an info text.
        /// </summary>
        internal System.Windows.Controls.Primitives.StatusBar status;
        internal System.Windows.Controls.TextBlock textStatus;
        internal System.Windows.Controls.Image img_correction;
        internal System.Windows.Controls.ProgressBar progressBar;
        internal System.Windows.Controls.TextBlock textInfo;
        /// <summary>
        /// Toolbar buttons are Telerik RadRibbonButton fields.
        /// </summary>
        internal Telerik.Windows.Controls.RadRibbonButton btn_thermo;
        internal Telerik.Windows.Controls.RadRibbonButton btn_MainStop;
        internal Telerik.Windows.Controls.RadRibbonButton btn_Fan;
        internal Telerik.Windows.Controls.RadRibbonButton btn_Vacuum;
        internal Telerik.Windows.Controls.GroupBox gr_air_tec101;
        /// <summary>
        /// Four air buttons, the same count as the air1On to air4On flags above.
        /// </summary>
        internal Telerik.Windows.Controls.RadButton Btn_air1;
        internal Telerik.Windows.Controls.RadButton Btn_air2;
        internal Telerik.Windows.Controls.RadButton Btn_air3;
        internal Telerik.Windows.Controls.RadButton Btn_air4;

        /// <summary>
        /// Per-instance flag, false until set, separate from exitRequested.
        /// </summary>
        private bool isClosing;
        #endregion
    }
}
