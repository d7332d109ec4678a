/*
 * Connects this window's markup to its code. InitializeComponent loads mainwindow.xaml once. While
 * that load runs, the WPF loader calls Connect once for each element in the markup that has a name
 * or an event, passing an integer id and the object the markup created. Connect subtracts an
 * offset read from ResourceAccess from that id and uses the result to choose which field receives
 * the object. It then subscribes this window's handlers to that element's events. The fields set
 * here stay null until InitializeComponent has run, and no handler wired here can fire before its
 * element has been connected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using OxyPlot.Wpf;
using MccDaq;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using Telerik.Windows.Controls.ChartView;
using Spire.Pdf;
using Spire.Pdf.Graphics;
using LiteDB;
using Telerik.Windows.Data;
using Telerik.Windows.Controls.Gauge;
using System.Net.Sockets;
using System.Linq.Expressions;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using CryptoLib;
using log4net;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Documents;
using System.Management;
using MahApps.Metro.Controls;
using System.Windows.Resources;
using System.Media;
using System.Security.Cryptography;
using System.Windows.Interop;
using RadControls = Telerik.Windows.Controls;

namespace Ixrora
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Guards InitializeComponent. The first call sets this flag and loads the markup from the
        /// pack URI "/Ixrora;component/mainwindow.xaml", which names the mainwindow.xaml resource
        /// inside the Ixrora assembly. Every later call returns at once. Loading again would run
        /// Connect again, and every += below would subscribe its handler a second time, so each
        /// event would call that handler twice.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// Loads the window's markup, mainwindow.xaml, which calls Connect for each named element.
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Ixrora;component/mainwindow.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Application.LoadComponent calls this during the load; no code shown here calls it
        /// directly. The target can be a control, a list column, a chart axis or series, or a
        /// FlowDocument, which is why the parameter is object and each case casts it to the field's
        /// exact type. A cast that does not match the real object throws InvalidCastException and
        /// stops the window from loading. Each id must keep pointing at the same markup element.
        /// Adding, removing or moving a named or event-bearing element in mainwindow.xaml shifts
        /// the ids that follow, and these cases have to shift with them.
        /// </summary>
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            // The switch key is the loader's id minus the integer that ResourceAccess.GetInt(4)
            // returns. Case 0 therefore matches an id equal to that value, and case 75 matches an
            // id exactly 75 higher. GetInt is called again for every connection, so it must return
            // the same number throughout the load. Otherwise later elements would land in the
            // wrong fields, or fail their casts. The cases run consecutively from 0 to 458.
            switch (connectionId - ResourceAccess.GetInt(4))
            {
                // Case 0 is the window object itself, so MainWindow1 and this refer to the same
                // instance once the load has finished.
                case 0:
                    MainWindow1 = (MainWindow)target;
                    // Closed is raised after the window has closed, when it can no longer be
                    // cancelled. Work in OnWindowClosed therefore cannot keep the window open.
                    MainWindow1.Closed += OnWindowClosed;
                    // KeyDown on the window sees key presses that bubble up from whichever child
                    // has focus. It only sees a press if no element on the way has marked it
                    // handled. For example, keys that a focused TextBox consumes for editing never
                    // reach OnMainWindowKeyDown.
                    MainWindow1.KeyDown += OnMainWindowKeyDown;
                    // ContentRendered is raised after the window's content has been laid out and
                    // drawn. OnWindowContentRendered therefore runs later than the constructor and
                    // later than InitializeComponent, when every field in this switch is already
                    // assigned.
                    MainWindow1.ContentRendered += OnWindowContentRendered;
                    break;
                case 1: MainMenu = (RadControls.RadMenu)target; break;
                case 2: MenuFile = (RadControls.RadMenuItem)target; break;
                case 3: PrintMenu = (RadControls.RadMenuItem)target; break;
                // Each print menu item gets its own handler, so the injector report and the pump
                // report are printed through separate paths. The print buttons on the report tabs,
                // cases 249 and 253, are wired to PrintInjectorDocument and PrintPumpDocument.
                // Those are different handlers from the two menu items.
                case 4:
                    printReportInj = (RadControls.RadMenuItem)target;
                    printReportInj.Click += OnPrintReportInjClick;
                    break;
                case 5:
                    printReportPump = (RadControls.RadMenuItem)target;
                    printReportPump.Click += OnPrintReportPumpClick;
                    break;
                case 6:
                    UserMenu = (RadControls.RadMenuItem)target;
                    UserMenu.Click += OpenUserWindow;
                    break;
                // ExitMenu runs OnExitMenuClick. The window's own Closed event, wired in case 0,
                // still fires afterwards if that handler closes the window.
                case 7:
                    ExitMenu = (RadControls.RadMenuItem)target;
                    ExitMenu.Click += OnExitMenuClick;
                    break;
                case 8: MenuOption = (RadControls.RadMenuItem)target; break;
                case 9:
                    SettingMenu = (RadControls.RadMenuItem)target;
                    SettingMenu.Click += OnSettingMenuClick;
                    break;
                case 10:
                    CustomMenu = (RadControls.RadMenuItem)target;
                    CustomMenu.Click += OnCustomMenuClick;
                    break;
                case 11:
                    ShowDataMenu = (RadControls.RadMenuItem)target;
                    ShowDataMenu.Click += OpenWorkWindowClick;
                    break;
                case 12: LangMenu = (RadControls.RadMenuItem)target; break;
                // Cases 13 to 18 attach one handler, OnLanguageChecked, to six radio buttons, so
                // any per-language choice has to come from the sender. The handler is attached to
                // ButtonBase.Click. It runs on every user click, including a click on the language
                // that is already selected. It does not run when IsChecked is changed from code.
                case 13:
                    RadioItalian = (RadControls.RadRadioButton)target;
                    ((ButtonBase)RadioItalian).Click += OnLanguageChecked;
                    break;
                case 14:
                    RadioEnglish = (RadControls.RadRadioButton)target;
                    ((ButtonBase)RadioEnglish).Click += OnLanguageChecked;
                    break;
                case 15:
                    RadioGerman = (RadControls.RadRadioButton)target;
                    ((ButtonBase)RadioGerman).Click += OnLanguageChecked;
                    break;
                case 16:
                    RadioPortuguese = (RadControls.RadRadioButton)target;
                    ((ButtonBase)RadioPortuguese).Click += OnLanguageChecked;
                    break;
                case 17:
                    RadioSpanish = (RadControls.RadRadioButton)target;
                    ((ButtonBase)RadioSpanish).Click += OnLanguageChecked;
                    break;
                case 18:
                    RadioFrench = (RadControls.RadRadioButton)target;
                    ((ButtonBase)RadioFrench).Click += OnLanguageChecked;
                    break;
                // Each of the six channel checkboxes gets its own Click handler. Click is raised
                // only by user activation, and by then IsChecked already holds the new state.
                // Setting IsChecked from code changes the box without running any of these
                // handlers.
                case 19: MenuInfo = (RadControls.RadMenuItem)target; break;
                case 20:
                    InfoMenu = (RadControls.RadMenuItem)target;
                    InfoMenu.Click += OnInfoMenuClick;
                    break;
                case 21:
                    // The calibration boxes subscribe to Checked rather than Click. The handler
                    // runs when a box becomes checked, whether by a click or by code setting
                    // IsChecked to true. Nothing runs when a box is unchecked. Setting IsChecked
                    // to true on a box that is already checked raises nothing.
                    GuideMenu = (RadControls.RadMenuItem)target;
                    GuideMenu.Click += OnGuideMenuClick;
                    break;
                case 22: RT_group = (RadControls.GroupBox)target; break;
                case 23: groupPumpflow = (RadControls.GroupBox)target; break;
                case 24: grid_pumpflow = (Grid)target; break;
                case 25: TextTPPump = (TextBlock)target; break;
                case 26: flowPumpIndicator = (NumericIndicator)target; break;
                case 27: gauge_back_pump = (RadControls.RadVerticalLinearGauge)target; break;
                case 28: backflowPumpIndicator = (NumericIndicator)target; break;
                case 29: groupInjflow = (RadControls.GroupBox)target; break;
                // The automatic pump list and its five columns, cases 140 to 145, arrive one by
                // one. GridViewColumn objects are not UI elements, but the loader still hands them
                // to Connect like any other named object. The injector list repeats this in cases
                // 154 to 161, with seven columns.
                case 30: flowInjIndicator = (NumericIndicator)target; break;
                case 31: TextTPInj = (TextBlock)target; break;
                case 32: tblock_RTinj = (TextBlock)target; break;
                case 33: groupPressure = (RadControls.GroupBox)target; break;
                case 34: label_press_int = (Label)target; break;
                case 35: label_press_gauge = (Label)target; break;
                // The start button for the automatic pump test runs StartAutoTest. The button next
                // to it, in case 147, runs ClearSelectionAndNotify.
                case 36: tblock_internal_press = (TextBlock)target; break;
                case 37: tblock_input_press = (TextBlock)target; break;
                case 38: pressureIndicator = (NumericIndicator)target; break;
                // For the automatic pump test, the chart, its LinearAxis and its AreaSeries come
                // in as three separate objects, in cases 149, 150 and 151. The injector test
                // repeats this in cases 166 to 168. The manual pump chart does the same in cases
                // 189 to 191, and the manual injector chart in cases 216 to 218.
                case 39: grouprpm = (RadControls.GroupBox)target; break;
                case 40: pumpRMP = (NumericIndicator)target; break;
                case 41: label_tank = (Label)target; break;
                case 42: label_outpump = (Label)target; break;
                case 43: label_temp2 = (Label)target; break;
                case 44: label_temp4 = (Label)target; break;
                case 45: tblock_PumpTemp = (TextBlock)target; break;
                case 46: tblock_injbacktemp = (TextBlock)target; break;
                case 47: tblock_coriolis_temp = (TextBlock)target; break;
                case 48: img_temp_tank = (Image)target; break;
                case 49: ledLAN = (RadControls.RadHorizontalLinearGauge)target; break;
                case 50: tblock_oiltemp = (TextBlock)target; break;
                case 51: stateEmergency = (StateIndicator)target; break;
                // The start and stop buttons for the automatic injector test have separate
                // handlers, OnStartAutoInjClick and OnStopAutoInjClick. Both are attached through
                // ButtonBase.Click.
                case 52: statedoor = (StateIndicator)target; break;
                case 53: stateoil = (StateIndicator)target; break;
                case 54: stateair = (StateIndicator)target; break;
                case 55: statemagneto = (StateIndicator)target; break;
                case 56: statefilter2 = (StateIndicator)target; break;
                case 57: stateshort = (StateIndicator)target; break;
                case 58: statechiller = (StateIndicator)target; break;
                // Seven Click-driven boxes follow, cases 169 to 175. One covers all injection
                // tests, and each of channels 1 to 6 has its own. Each box has a separate handler.
                // Because they use Click, changing their IsChecked from code does not call these
                // handlers.
                case 59: statethermo = (StateIndicator)target; break;
                case 60: stateflow = (StateIndicator)target; break;
                case 61: stateI1 = (StateIndicator)target; break;
                case 62: stateI2 = (StateIndicator)target; break;
                case 63: statecyl = (StateIndicator)target; break;
                case 64: statecor = (StateIndicator)target; break;
                case 65: statebfd = (StateIndicator)target; break;
                // chkbox_failbf uses Click as well. AbortOnFailChanged therefore runs only when
                // the user toggles the box, not when code sets it.
                case 66: statelabel = (TextBlock)target; break;
                case 67: ledRele = (RadControls.RadHorizontalLinearGauge)target; break;
                case 68: ledDRV = (RadControls.RadHorizontalLinearGauge)target; break;
                case 69: ledPower = (RadControls.RadHorizontalLinearGauge)target; break;
                case 70: ledPulser = (RadControls.RadHorizontalLinearGauge)target; break;
                case 71: ledPulser2 = (RadControls.RadHorizontalLinearGauge)target; break;
                case 72: ledmodcyl = (RadControls.RadHorizontalLinearGauge)target; break;
                // textRPM in case 182 is a RadNumericUpDown, while the pressure input in case 179
                // is a plain TextBox behind the digit filter. The two setpoints therefore reach
                // SendRpmSetpoint and OnApplyPressureClick from different control types.
                case 73: led_acqb = (RadControls.RadHorizontalLinearGauge)target; break;
                // The manual pressure chart arrives as a chart and a series only. Unlike the flow
                // charts, it has no separately named axis.
                case 74: led_cred = (RadControls.RadHorizontalLinearGauge)target; break;
                case 75:
                    MainTabControl = (MetroAnimatedSingleRowTabControl)target;
                    ((Selector)MainTabControl).SelectionChanged += OnMainTabChanged;
                    break;
                case 76: tab_select = (TabItem)target; break;
                case 77: tabcontrolselect = (TabControl)target; break;
                case 78: tab_select_pump = (TabItem)target; break;
                // Each setpoint pairs a RadNumericUpDown with a Set button in the next case: RPO1
                // in cases 192 and 193, RPO2 in 194 and 195, and DRVP in 196 and 197. The up-downs
                // get no handler here. Changing one raises nothing from this wiring until its
                // button is clicked.
                case 79: groupPumpSelect = (RadControls.GroupBox)target; break;
                case 80:
                    cbox_brandpump = (ComboBox)target;
                    cbox_brandpump.SelectionChanged += OnPumpBrandChanged;
                    break;
                case 81: ListBoxPump = (ListBox)target; break;
                case 82:
                    // NumUpDwAngle is read through its Set button, BtnSetAngle in case 203, which
                    // is not the next case.
                    TextBoxSearchPump = (TextBox)target;
                    TextBoxSearchPump.TextChanged += OnPumpSearchChanged;
                    break;
                // One checkbox drives two handlers: checking it runs StartClick, and unchecking it
                // runs StopClick. Both events also fire when IsChecked is changed from code, not
                // only on user clicks. Neither fires if IsChecked is set to the value it already
                // holds.
                case 83:
                    buttonSelectPump = (RadControls.RadButton)target;
                    ((ButtonBase)buttonSelectPump).Click += OnSelectPumpClick;
                    break;
                case 84:
                    // The manual injector start and stop buttons, cases 207 and 208, use separate
                    // handlers, as the manual pump buttons do in cases 200 and 201.
                    buttonRemovePump = (RadControls.RadButton)target;
                    ((ButtonBase)buttonRemovePump).Click += OnClearPumpSelectionClicked;
                    break;
                case 85: RichTextBoxInfoPump = (RichTextBox)target; break;
                // CboxProfile gets no SelectionChanged handler here. Choosing a profile runs no
                // code from this wiring.
                case 86: fd_pump_info = (FlowDocument)target; break;
                case 87: img_pump_install = (Image)target; break;
                case 88: label_pump_install = (Label)target; break;
                case 89: labelsnPump = (Label)target; break;
                case 90: tb_serialPump = (TextBox)target; break;
                case 91:
                    btn_LastPump = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)btn_LastPump).Click += LoadLastPumpClick;
                    // The six manual channel radios, cases 219 to 224, have no handler here,
                    // unlike chDir and chBack just below. Code that needs the chosen channel has
                    // to read their IsChecked values.
                    break;
                case 92: tab_select_inj = (TabItem)target; break;
                case 93: groupInjSelect = (RadControls.GroupBox)target; break;
                case 94:
                    cbox_brandinj = (ComboBox)target;
                    cbox_brandinj.SelectionChanged += OnInjectorBrandChanged;
                    // Forward and back each get their own Click handler, OnForwardToggled and
                    // OnBackToggled. A click on the option that is already selected still calls
                    // its handler.
                    break;
                case 95:
                    // NumUpDwVolt is applied through BtnSetVolt, the next case, whose Click runs
                    // SetVoltageFromInput.
                    buttonSelectInj = (RadControls.RadButton)target;
                    ((ButtonBase)buttonSelectInj).Click += OnSelectInjectorClick;
                    // The three coil timing boxes, cases 229 to 231, share the digit filter and
                    // have no change handler. Their text is only read by whatever code uses them
                    // later.
                    break;
                case 96:
                    buttonRemoveInj = (RadControls.RadButton)target;
                    ((ButtonBase)buttonRemoveInj).Click += OnDeselectInjectorClick;
                    break;
                case 97: ListBoxInj = (ListBox)target; break;
                // chart_vect_curr is an OxyPlot PlotView, a different chart library from the
                // Telerik RadCartesianChart charts elsewhere in this switch.
                case 98:
                    TextBoxSearch = (TextBox)target;
                    // radio_curr and radio_pow are plain WPF RadioButtons with no handler here.
                    // Switching between them runs nothing until a refresh handler reads them.
                    TextBoxSearch.TextChanged += OnInjectorSearchChanged;
                    break;
                // chk_auto_ref turns automatic refresh of the current view on and off through a
                // Checked and Unchecked pair. Code that sets IsChecked also triggers these
                // handlers.
                case 99: labelsnCH1 = (Label)target; break;
                case 100:
                    // GotFocus is a focus event, not a selection event. PlotAcquiredData runs
                    // whenever keyboard focus reaches this tab item or bubbles up from an element
                    // beneath it. That can happen several times during one visit, or not at all
                    // when the tab is selected from code without moving focus.
                    btn_orcode1 = (RadControls.RadButton)target;
                    ((ButtonBase)btn_orcode1).Click += OnOrCode1Click;
                    // chk_auto_press mirrors chk_auto_ref in case 239, with its own enable and
                    // disable handlers for the pressure view.
                    break;
                case 101: labelsnCH2 = (Label)target; break;
                // num_press_range, num_x_min and num_x_max, cases 245 to 247, get no handler here.
                // New values take effect only when some other handler reads them.
                case 102:
                    btn_orcode2 = (RadControls.RadButton)target;
                    ((ButtonBase)btn_orcode2).Click += OnOrCode2Click;
                    break;
                case 103: labelsnCH3 = (Label)target; break;
                case 104:
                    // fdsv and fdsv_pump are the scroll viewers for the injector and pump report
                    // documents. Each has its own print button, in case 249 and case 253.
                    btn_orcode3 = (RadControls.RadButton)target;
                    ((ButtonBase)btn_orcode3).Click += OnOrCode3Click;
                    break;
                case 105: labelsnCH4 = (Label)target; break;
                case 106:
                    btn_orcode4 = (RadControls.RadButton)target;
                    ((ButtonBase)btn_orcode4).Click += OnOrCode4Click;
                    break;
                case 107: labelsnCH5 = (Label)target; break;
                case 108:
                    btn_orcode5 = (RadControls.RadButton)target;
                    ((ButtonBase)btn_orcode5).Click += OnOrCode5Click;
                    break;
                case 109: labelsnCH6 = (Label)target; break;
                case 110:
                    btn_orcode6 = (RadControls.RadButton)target;
                    ((ButtonBase)btn_orcode6).Click += OnOrCode6Click;
                    break;
                case 111: tb_serialinj1 = (TextBox)target; break;
                case 112: tb_orcode_inj1 = (Label)target; break;
                case 113: tb_serialinj2 = (TextBox)target; break;
                case 114: tb_orcode_inj2 = (Label)target; break;
                case 115: tb_serialinj3 = (TextBox)target; break;
                // Sixteen output indicators, cases 274 to 289, share OnStateIndicatorMouseDown, so
                // the clicked output has to be identified from the sender. The cast to UIElement
                // selects the bubbling MouseLeftButtonDown event. If an element inside the
                // indicator marks the press handled first, the handler does not run.
                case 116: tb_orcode_inj3 = (Label)target; break;
                case 117: tb_serialinj4 = (TextBox)target; break;
                case 118: tb_orcode_inj4 = (Label)target; break;
                case 119: tb_serialinj5 = (TextBox)target; break;
                case 120: tb_orcode_inj5 = (Label)target; break;
                case 121: tb_serialinj6 = (TextBox)target; break;
                case 122: tb_orcode_inj6 = (Label)target; break;
                case 123:
                    chkb_ch1 = (CheckBox)target;
                    chkb_ch1.Click += OnChannel1Clicked;
                    break;
                case 124:
                    chkb_ch2 = (CheckBox)target;
                    chkb_ch2.Click += OnChannel2Clicked;
                    break;
                case 125:
                    chkb_ch3 = (CheckBox)target;
                    // Six relay radio buttons, cases 291 to 296, share ApplyRadioSelection through
                    // ButtonBase.Click. It runs on every user click, even on the button that is
                    // already checked. Any per-relay choice has to come from the sender or from
                    // the buttons' IsChecked values.
                    chkb_ch3.Click += OnChannel3Clicked;
                    break;
                case 126:
                    chkb_ch4 = (CheckBox)target;
                    chkb_ch4.Click += OnChannel4Clicked;
                    break;
                // ButtonUpdatePress and ButtonStopPress run OnPressDiagnosticClick and
                // OnSetModeClick. The value they work with, PressDiagnVal, arrives after them in
                // case 299. The order of connection does not matter, because clicks only arrive
                // after the load has finished.
                case 127:
                    ChkChannel5 = (CheckBox)target;
                    ChkChannel5.Click += UpdateChannel5Controls;
                    // numUDman_Idrv3 and num_max_Idrv3, in case 371, are the only MahApps
                    // NumericUpDown fields. Every other numeric input in this switch is a Telerik
                    // RadNumericUpDown, so the two kinds cannot be cast to each other.
                    break;
                case 128:
                    // Check_LPControl switches low-pressure control with a Checked and Unchecked
                    // pair. check_low_press_ctrl in case 370 is a separate checkbox with no
                    // handler.
                    ChkChannel6 = (CheckBox)target;
                    // The raw sensor readouts from here to case 322 are display-only fields with
                    // no events.
                    ChkChannel6.Click += UpdateChannel6Controls;
                    break;
                case 129:
                    ChkCalibration1 = (CheckBox)target;
                    ChkCalibration1.Checked += OnCalibrationOption1Click;
                    break;
                case 130:
                    ChkCalibration2 = (CheckBox)target;
                    ChkCalibration2.Checked += OnCalibrationOption2Click;
                    break;
                case 131:
                    ChkCalibration3 = (CheckBox)target;
                    ChkCalibration3.Checked += OnCalibrationOption3Click;
                    break;
                case 132:
                    ChkCalibration4 = (CheckBox)target;
                    ChkCalibration4.Checked += OnCalibrationOption4Click;
                    break;
                case 133:
                    ChkCalibration5 = (CheckBox)target;
                    // ButtonEnOut is the only button in the diagnostic output area with a handler
                    // of its own. It runs ToggleEnOutput on each click.
                    ChkCalibration5.Checked += OnCalibrationOption5Click;
                    break;
                // The report tab holds a scroll viewer, a logo image and a page viewer, cases 325
                // to 327, and none of them has a handler.
                case 134:
                    ChkCalibration6 = (CheckBox)target;
                    ChkCalibration6.Checked += OnCalibrationOption6Click;
                    break;
                // flowdocnews is a FlowDocument, not a control. It reaches Connect because it is
                // named in the markup.
                case 135: RichTextBoxInfoInj = (RichTextBox)target; break;
                case 136: tab_autotest = (TabItem)target; break;
                // The web navigation buttons are connected before localweb in case 333. Their
                // clicks can only arrive after the whole load has finished, so by then the browser
                // field is assigned.
                case 137: tabcontrolauto = (TabControl)target; break;
                case 138: tab_auto_pump = (TabItem)target; break;
                // WebBrowser_Navigated is attached to LoadCompleted, not to the browser's
                // Navigated event. It runs later than Navigated would, once the document has
                // finished loading.
                case 139: grid_auto_pump = (Grid)target; break;
                case 140: listViewAutoPump = (ListView)target; break;
                // The address boxes in cases 335, 337 and 338 accept any typed text. Only the two
                // port boxes, in cases 336 and 339, go through OnDigitsOnlyInput.
                case 141: ColumnPumpName = (GridViewColumn)target; break;
                case 142: ColumnPumpStatus = (GridViewColumn)target; break;
                case 143: ColumnPumpFlow = (GridViewColumn)target; break;
                case 144: ColumnPumpTime = (GridViewColumn)target; break;
                case 145: ColumnPumpResult = (GridViewColumn)target; break;
                case 146:
                    ButtonStartAutoPump = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)ButtonStartAutoPump).Click += StartAutoTest;
                    break;
                // tbox_maxspeed is the only box with two handlers. Typed text passes through the
                // PreviewTextInput filter. KeyDown reaches OnMaxSpeedKeyDown only for keys that
                // the TextBox has not already handled during its own key processing.
                case 147:
                    // LoadCompleted fires after every finished navigation, including back and
                    // forward. Loaded can fire again each time the browser re-enters the visual
                    // tree, for example when its tab is shown again, so OnWebBrowserLoaded
                    // may run more than once.
                    ButtonStopAutoPump = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)ButtonStopAutoPump).Click += ClearSelectionAndNotify;
                    break;
                case 148: TestBlocktesttimePump = (TextBlock)target; break;
                case 149: ChartFlowAutoPump = (RadControls.RadCartesianChart)target; break;
                case 150: chart_auto_pump = (RadControls.ChartView.LinearAxis)target; break;
                // cbox_com_crdev here and cbox_com in case 369 get no SelectionChanged handler.
                // Their choice is only read when other code asks for it.
                case 151: SerieFlowAutoPump = (RadControls.ChartView.AreaSeries)target; break;
                case 152: tab_auto_inj = (TabItem)target; break;
                case 153: grid_auto_inj = (Grid)target; break;
                case 154: listViewAuto = (ListView)target; break;
                case 155: ColumnInjName = (GridViewColumn)target; break;
                case 156: ColumnInjStatus = (GridViewColumn)target; break;
                case 157: ColumnInjChannel = (GridViewColumn)target; break;
                case 158: ColumnInjFlow = (GridViewColumn)target; break;
                case 159: ColumnInjTime = (GridViewColumn)target; break;
                case 160: ColumnInjPulse = (GridViewColumn)target; break;
                case 161: ColumnInjResult = (GridViewColumn)target; break;
                // rb_back_kobold and rb_back_titan are plain radio buttons with no handler. Which
                // one is checked matters only to code that reads them.
                case 162:
                    ButtonStartAuto = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)ButtonStartAuto).Click += OnStartAutoInjClick;
                    break;
                case 163:
                    ButtonStopAuto = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)ButtonStopAuto).Click += OnStopAutoInjClick;
                    break;
                // The three temperature zero boxes, cases 374, 376 and 378, use the digit filter,
                // while each paired gain in the case after it is a RadNumericUpDown with its own
                // numeric input.
                case 164: TestBlocknametest = (TextBlock)target; break;
                case 165: TestBlocktesttime = (TextBlock)target; break;
                case 166: ChartFlowAutoInj = (RadControls.RadCartesianChart)target; break;
                case 167: chart_auto_inj = (RadControls.ChartView.LinearAxis)target; break;
                case 168: SerieFlowAutoInj = (RadControls.ChartView.AreaSeries)target; break;
                case 169:
                    chkbox_alltestinj = (CheckBox)target;
                    chkbox_alltestinj.Click += OnAllInjectionTestToggled;
                    break;
                case 170:
                    chkbox_alltestch1 = (CheckBox)target;
                    chkbox_alltestch1.Click += OnAllTestCh1Toggled;
                    break;
                case 171:
                    chkbox_alltestch2 = (CheckBox)target;
                    chkbox_alltestch2.Click += OnAllTestCh2Toggled;
                    break;
                case 172:
                    chkbox_alltestch3 = (CheckBox)target;
                    chkbox_alltestch3.Click += OnAllTestCh3Toggled;
                    break;
                case 173:
                    // tbox_zinppump holds a RadNumericUpDown, not a TextBox. Unlike tbox_zintpump
                    // in case 393, it is not wired to OnDigitsOnlyInput.
                    chkbox_alltestch4 = (CheckBox)target;
                    chkbox_alltestch4.Click += OnAllTestCh4Toggled;
                    break;
                case 174:
                    chkbox_alltestch5 = (CheckBox)target;
                    chkbox_alltestch5.Click += OnAllTestCh5Toggled;
                    break;
                // cbox_drv gets no handler, unlike cbox_machine in case 409 and cbox_inverter in
                // case 346, whose selection changes are wired to handlers.
                case 175:
                    chkbox_alltestch6 = (CheckBox)target;
                    chkbox_alltestch6.Click += OnAllTestCh6Toggled;
                    break;
                case 176:
                    chkbox_failbf = (CheckBox)target;
                    // OnMachineSelectionChanged runs on every selection change of cbox_machine,
                    // including changes made from code, for the same Selector reason as in case
                    // 346.
                    chkbox_failbf.Click += AbortOnFailChanged;
                    break;
                case 177: tab_manual = (TabItem)target; break;
                case 178: labelPressureMan = (Label)target; break;
                // OnDigitsOnlyInput is shared by many text boxes from here to case 444.
                // PreviewTextInput reaches the box before it inserts typed text, so a handler that
                // marks the event handled keeps that text out. Pasted text and the space key do
                // not raise this event, so this filter never sees them.
                case 179:
                    // The four cooling boxes, cases 414 to 417, all use the digit filter. Their
                    // paired labels, in cases 410 to 413, are connected only as fields.
                    textPressureMan = (TextBox)target;
                    textPressureMan.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 180:
                    // The calibration save and restore buttons, cases 418 and 419, run OnSaveClick
                    // and OnRefreshClick. Nothing on the calibration inputs above triggers a save
                    // on its own.
                    ButtonSetPressure = (RadControls.RadButton)target;
                    ((ButtonBase)ButtonSetPressure).Click += OnApplyPressureClick;
                    break;
                case 181: LabelRPM = (Label)target; break;
                case 182: textRPM = (RadControls.RadNumericUpDown)target; break;
                case 183:
                    // The per-channel temperature zero boxes, cases 424 to 430, repeat the
                    // digit-filter pattern. Each is followed by its RadNumericUpDown gain for the
                    // same channel.
                    ButtonSetRPM = (RadControls.RadButton)target;
                    ((ButtonBase)ButtonSetRPM).Click += SendRpmSetpoint;
                    break;
                case 184: ChartPressMan = (RadControls.RadCartesianChart)target; break;
                case 185: SeriePressMan = (RadControls.ChartView.AreaSeries)target; break;
                case 186: tabcontrolmanual = (TabControl)target; break;
                case 187: tab_manual_pump = (TabItem)target; break;
                case 188: grid_manual_pump = (Grid)target; break;
                case 189: ChartFlowPump = (RadControls.RadCartesianChart)target; break;
                // The per-channel threshold and offset pairs run from channel 1 to 4 in cases 433
                // to 440, threshold first. None of them has a handler.
                case 190: chart_man_pump = (RadControls.ChartView.LinearAxis)target; break;
                case 191: SerieFlowManPump = (RadControls.ChartView.AreaSeries)target; break;
                case 192: NumUpDwRPO1 = (RadControls.RadNumericUpDown)target; break;
                case 193:
                    BtnSetRPO1 = (RadControls.RadButton)target;
                    ((ButtonBase)BtnSetRPO1).Click += ApplyRpo1Limit;
                    break;
                case 194: NumUpDwRPO2 = (RadControls.RadNumericUpDown)target; break;
                case 195:
                    BtnSetRPO2 = (RadControls.RadButton)target;
                    ((ButtonBase)BtnSetRPO2).Click += ApplyRpo2Value;
                    break;
                // The status bar group, cases 445 to 449, holds the text, an image, a progress bar
                // and an info line. None of them has a handler.
                case 196: NumUpDwDRVP = (RadControls.RadNumericUpDown)target; break;
                case 197:
                    BtnSetDRVP = (RadControls.RadButton)target;
                    ((ButtonBase)BtnSetDRVP).Click += ApplyDrvpSetpoint;
                    break;
                // The ribbon buttons from here to case 453 each run their own handler: thermo,
                // main stop, fan and vacuum.
                case 198: labelbarLPP = (Label)target; break;
                case 199: NumUpDwAngle = (RadControls.RadNumericUpDown)target; break;
                case 200:
                    ButtonStartManPump = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)ButtonStartManPump).Click += StartPumpClick;
                    // The four air buttons, cases 455 to 458, each call their own toggle handler,
                    // ToggleAir1 to ToggleAir4.
                    break;
                case 201:
                    ButtonStopManPump = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)ButtonStopManPump).Click += StopManualPumpClick;
                    break;
                case 202:
                    chk_skip_samson = (CheckBox)target;
                    chk_skip_samson.Checked += StartClick;
                    chk_skip_samson.Unchecked += StopClick;
                    break;
                case 203:
                    BtnSetAngle = (RadControls.RadButton)target;
                    ((ButtonBase)BtnSetAngle).Click += ApplyAngleClick;
                    break;
                case 204: cbox_pumping = (RadControls.RadComboBox)target; break;
                case 205: tab_manual_inj = (TabItem)target; break;
                case 206: grid_manual_inj = (Grid)target; break;
                case 207:
                    BtnStartManualInj = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)BtnStartManualInj).Click += StartManualInjectorClick;
                    break;
                case 208:
                    BtnStopManualInj = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)BtnStopManualInj).Click += StopManualInjectorClick;
                    break;
                case 209:
                    textInjRate = (TextBox)target;
                    textInjRate.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 210:
                    ButtonInjRate = (RadControls.RadButton)target;
                    ((ButtonBase)ButtonInjRate).Click += OnInjRateClick;
                    break;
                case 211: CboxProfile = (RadControls.RadComboBox)target; break;
                case 212: LebelInjrate = (Label)target; break;
                case 213: LebePulseTime = (Label)target; break;
                case 214:
                    textPulsetime = (TextBox)target;
                    textPulsetime.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 215:
                    ButtonPulsetime = (RadControls.RadButton)target;
                    ((ButtonBase)ButtonPulsetime).Click += OnPulsetimeClick;
                    break;
                case 216: ChartFlowMan = (RadControls.RadCartesianChart)target; break;
                case 217: chart_man_inj = (RadControls.ChartView.LinearAxis)target; break;
                case 218: SerieFlowMan = (RadControls.ChartView.AreaSeries)target; break;
                case 219: ch1man = (RadControls.RadRadioButton)target; break;
                case 220: ch2man = (RadControls.RadRadioButton)target; break;
                case 221: ch3man = (RadControls.RadRadioButton)target; break;
                case 222: ch4man = (RadControls.RadRadioButton)target; break;
                case 223: ch5man = (RadControls.RadRadioButton)target; break;
                case 224: ch6man = (RadControls.RadRadioButton)target; break;
                case 225:
                    chDir = (RadControls.RadRadioButton)target;
                    ((ButtonBase)chDir).Click += OnForwardToggled;
                    break;
                case 226:
                    chBack = (RadControls.RadRadioButton)target;
                    ((ButtonBase)chBack).Click += OnBackToggled;
                    break;
                case 227: NumUpDwVolt = (RadControls.RadNumericUpDown)target; break;
                case 228:
                    BtnSetVolt = (RadControls.RadButton)target;
                    ((ButtonBase)BtnSetVolt).Click += SetVoltageFromInput;
                    break;
                case 229:
                    textCoil1delay = (TextBox)target;
                    textCoil1delay.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 230:
                    textCoil2delay = (TextBox)target;
                    textCoil2delay.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 231:
                    textCoil2pulse = (TextBox)target;
                    textCoil2pulse.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 232: TabAcq = (TabItem)target; break;
                case 233: TabAcqCurr = (TabItem)target; break;
                case 234: gridAcqCurr = (Grid)target; break;
                case 235: chart_vect_curr = (PlotView)target; break;
                case 236:
                    btn_refresh_current = (RadControls.RadButton)target;
                    ((ButtonBase)btn_refresh_current).Click += OnCurveRefresh;
                    break;
                case 237: radio_curr = (RadioButton)target; break;
                case 238: radio_pow = (RadioButton)target; break;
                case 239:
                    chk_auto_ref = (CheckBox)target;
                    chk_auto_ref.Checked += EnableCurrentRefresh;
                    chk_auto_ref.Unchecked += DisableCurrentRefresh;
                    break;
                case 240:
                    btn_refresh_exp_inverter = (RadControls.RadButton)target;
                    ((ButtonBase)btn_refresh_exp_inverter).Click += ExportValuesClick;
                    break;
                case 241:
                    TabAcqPress = (TabItem)target;
                    TabAcqPress.GotFocus += PlotAcquiredData;
                    break;
                case 242:
                    btn_refresh_press = (RadControls.RadButton)target;
                    ((ButtonBase)btn_refresh_press).Click += OnPlotRequested;
                    break;
                case 243:
                    chk_auto_press = (CheckBox)target;
                    chk_auto_press.Checked += EnablePressRefresh;
                    chk_auto_press.Unchecked += DisablePressRefresh;
                    break;
                case 244:
                    btn_refresh_exp_press = (RadControls.RadButton)target;
                    ((ButtonBase)btn_refresh_exp_press).Click += ExportGraphClick;
                    break;
                case 245: num_press_range = (RadControls.RadNumericUpDown)target; break;
                case 246: num_x_min = (RadControls.RadNumericUpDown)target; break;
                case 247: num_x_max = (RadControls.RadNumericUpDown)target; break;
                case 248: tab_reportInj = (TabItem)target; break;
                case 249:
                    Btn_printRepInj = (RadControls.RadButton)target;
                    ((ButtonBase)Btn_printRepInj).Click += PrintInjectorDocument;
                    break;
                case 250: textboxINFOinj = (TextBox)target; break;
                case 251: fdsv = (FlowDocumentScrollViewer)target; break;
                case 252: tab_reportPump = (TabItem)target; break;
                case 253:
                    Btn_printRepPump = (RadControls.RadButton)target;
                    ((ButtonBase)Btn_printRepPump).Click += PrintPumpDocument;
                    break;
                case 254: textboxINFOpump = (TextBox)target; break;
                case 255: fdsv_pump = (FlowDocumentScrollViewer)target; break;
                case 256: tab_diagnostic = (TabItem)target; break;
                case 257: GroupAnalog = (RadControls.GroupBox)target; break;
                case 258: tblock_I_DRVR = (TextBlock)target; break;
                case 259: tblock_I_DRVP = (TextBlock)target; break;
                case 260: tblock_I_RPO = (TextBlock)target; break;
                case 261: ledRDS = (RadControls.RadHorizontalLinearGauge)target; break;
                case 262: ledPID = (RadControls.RadHorizontalLinearGauge)target; break;
                case 263: ledCAL = (RadControls.RadHorizontalLinearGauge)target; break;
                case 264: tblock_cnt_frame = (TextBlock)target; break;
                case 265: tblock_rele_status = (TextBlock)target; break;
                case 266: tblock_counter = (TextBlock)target; break;
                case 267: tblock_anl2 = (TextBlock)target; break;
                case 268: tblock_anl3 = (TextBlock)target; break;
                case 269: tblock_ch3 = (TextBlock)target; break;
                case 270: ledcyl_on = (RadControls.RadHorizontalLinearGauge)target; break;
                case 271: ledcyl_prox = (RadControls.RadHorizontalLinearGauge)target; break;
                case 272: ledcyl_cal_err = (RadControls.RadHorizontalLinearGauge)target; break;
                case 273: GridOutput = (RadControls.GroupBox)target; break;
                case 274:
                    ledEV_DIR = (StateIndicator)target;
                    ((UIElement)ledEV_DIR).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 275:
                    ledEV_BACK = (StateIndicator)target;
                    ((UIElement)ledEV_BACK).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 276:
                    ledEV_COOLING = (StateIndicator)target;
                    ((UIElement)ledEV_COOLING).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 277:
                    ledEV_CH1 = (StateIndicator)target;
                    ((UIElement)ledEV_CH1).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 278:
                    ledEV_CH2 = (StateIndicator)target;
                    ((UIElement)ledEV_CH2).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 279:
                    ledEV_CH3 = (StateIndicator)target;
                    ((UIElement)ledEV_CH3).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 280:
                    ledEV_CH4 = (StateIndicator)target;
                    ((UIElement)ledEV_CH4).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 281:
                    ledEV_CH5 = (StateIndicator)target;
                    ((UIElement)ledEV_CH5).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 282:
                    ledEV_CH6 = (StateIndicator)target;
                    ((UIElement)ledEV_CH6).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 283:
                    ledEV_PUMP = (StateIndicator)target;
                    ((UIElement)ledEV_PUMP).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 284:
                    ledEV_VACUUM = (StateIndicator)target;
                    ((UIElement)ledEV_VACUUM).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 285:
                    ledEV_PRESSURE = (StateIndicator)target;
                    ((UIElement)ledEV_PRESSURE).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 286:
                    ledEV_RES_TANK = (StateIndicator)target;
                    ((UIElement)ledEV_RES_TANK).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 287:
                    ledEV_MEAS_PUMP = (StateIndicator)target;
                    ((UIElement)ledEV_MEAS_PUMP).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 288:
                    ledEV_AIR = (StateIndicator)target;
                    ((UIElement)ledEV_AIR).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 289:
                    ledEV_KIT = (StateIndicator)target;
                    ((UIElement)ledEV_KIT).MouseLeftButtonDown += OnStateIndicatorMouseDown;
                    break;
                case 290: labelEV15 = (Label)target; break;
                case 291:
                    chkRele1 = (RadControls.RadRadioButton)target;
                    ((ButtonBase)chkRele1).Click += ApplyRadioSelection;
                    break;
                case 292:
                    chkRele2 = (RadControls.RadRadioButton)target;
                    ((ButtonBase)chkRele2).Click += ApplyRadioSelection;
                    break;
                case 293:
                    chkRele3 = (RadControls.RadRadioButton)target;
                    ((ButtonBase)chkRele3).Click += ApplyRadioSelection;
                    break;
                case 294:
                    chkRele4 = (RadControls.RadRadioButton)target;
                    ((ButtonBase)chkRele4).Click += ApplyRadioSelection;
                    break;
                case 295:
                    chkRele5 = (RadControls.RadRadioButton)target;
                    ((ButtonBase)chkRele5).Click += ApplyRadioSelection;
                    break;
                case 296:
                    chkRele6 = (RadControls.RadRadioButton)target;
                    ((ButtonBase)chkRele6).Click += ApplyRadioSelection;
                    break;
                case 297:
                    ButtonUpdatePress = (RadControls.RadButton)target;
                    ((ButtonBase)ButtonUpdatePress).Click += OnPressDiagnosticClick;
                    break;
                case 298:
                    ButtonStopPress = (RadControls.RadButton)target;
                    ((ButtonBase)ButtonStopPress).Click += OnSetModeClick;
                    break;
                case 299: PressDiagnVal = (RadControls.RadNumericUpDown)target; break;
                case 300: numUDman_Idrv3 = (NumericUpDown)target; break;
                case 301:
                    BtnSetDRV3 = (RadControls.RadButton)target;
                    ((ButtonBase)BtnSetDRV3).Click += ApplyDriveValue;
                    break;
                case 302:
                    Check_LPControl = (CheckBox)target;
                    Check_LPControl.Checked += OnLowPressureControlChecked;
                    Check_LPControl.Unchecked += OnLowPressureControlUnchecked;
                    break;
                case 303: tblock_press_inp_pump = (TextBlock)target; break;
                case 304: tblock_press_int_pump = (TextBlock)target; break;
                case 305: tblock_temp_tank = (TextBlock)target; break;
                case 306: label_raw_temp2 = (Label)target; break;
                case 307: tblock_temp_backinj = (TextBlock)target; break;
                case 308: tblock_temp_outpump = (TextBlock)target; break;
                case 309: tblock_kobold = (TextBlock)target; break;
                case 310: tblock_titan = (TextBlock)target; break;
                case 311: tblock_rds = (TextBlock)target; break;
                case 312: tblock_cyl_pos = (TextBlock)target; break;
                case 313: tblock_VSams = (TextBlock)target; break;
                case 314: tblock_inj_t1 = (TextBlock)target; break;
                case 315: tblock_inj_t2 = (TextBlock)target; break;
                case 316: tblock_inj_t3 = (TextBlock)target; break;
                case 317: tblock_inj_t4 = (TextBlock)target; break;
                case 318: tblock_meas_dens = (TextBlock)target; break;
                case 319: g_diagn_option = (RadControls.GroupBox)target; break;
                case 320: tblock_alcol1 = (TextBlock)target; break;
                case 321: tblock_alcol2 = (TextBlock)target; break;
                case 322: tblock_rr_status = (TextBlock)target; break;
                case 323:
                    ButtonEnOut = (RadControls.RadButton)target;
                    ((ButtonBase)ButtonEnOut).Click += ToggleEnOutput;
                    break;
                case 324: TabReport = (TabItem)target; break;
                case 325: fd_report = (FlowDocumentScrollViewer)target; break;
                case 326: imagelogo = (Image)target; break;
                case 327: page_report = (FlowDocumentPageViewer)target; break;
                case 328: TabInfo = (TabItem)target; break;
                case 329: flowdocnews = (FlowDocument)target; break;
                case 330: TabWeb = (TabItem)target; break;
                case 331:
                    buttonwebleft = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)buttonwebleft).Click += GoBackButton_Click;
                    break;
                case 332:
                    buttonwebright = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)buttonwebright).Click += GoForwardButton_Click;
                    break;
                case 333:
                    localweb = (WebBrowser)target;
                    localweb.LoadCompleted += WebBrowser_Navigated;
                    localweb.Loaded += OnWebBrowserLoaded;
                    break;
                case 334: TabCalib = (TabItem)target; break;
                case 335: tbox_ip = (TextBox)target; break;
                case 336:
                    tbox_port = (TextBox)target;
                    tbox_port.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 337: tbox_ip_inverter = (TextBox)target; break;
                case 338: tbox_ip_server = (TextBox)target; break;
                case 339:
                    tbox_port_server = (TextBox)target;
                    tbox_port_server.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 340: grbox_motr = (RadControls.GroupBox)target; break;
                case 341: label_invtype = (Label)target; break;
                case 342: label_maxspeed = (Label)target; break;
                case 343: label_kspeed = (Label)target; break;
                case 344:
                    tbox_maxspeed = (TextBox)target;
                    tbox_maxspeed.PreviewTextInput += OnDigitsOnlyInput;
                    tbox_maxspeed.KeyDown += OnMaxSpeedKeyDown;
                    break;
                case 345: num_kspeed = (RadControls.RadNumericUpDown)target; break;
                case 346:
                    cbox_inverter = (RadControls.RadComboBox)target;
                    ((Selector)cbox_inverter).SelectionChanged += OnInverterSelectionChanged;
                    break;
                case 347: label_thrt = (Label)target; break;
                case 348: label_offrt = (Label)target; break;
                case 349: label_kpiezo = (Label)target; break;
                case 350: num_rt_th = (RadControls.RadNumericUpDown)target; break;
                case 351: num_rt_off = (RadControls.RadNumericUpDown)target; break;
                case 352: num_kpiezo = (RadControls.RadNumericUpDown)target; break;
                case 353: checkb_puls2 = (CheckBox)target; break;
                case 354: checkb_short = (CheckBox)target; break;
                case 355: cbox_com_crdev = (RadControls.RadComboBox)target; break;
                case 356: label_crdev = (Label)target; break;
                case 357: check_acq_board = (CheckBox)target; break;
                case 358: num_z_plot = (RadControls.RadNumericUpDown)target; break;
                case 359: num_k_plot = (RadControls.RadNumericUpDown)target; break;
                case 360: label_kob = (Label)target; break;
                case 361: label_tit = (Label)target; break;
                case 362: label_ktoll = (Label)target; break;
                case 363:
                    tbox_kfinj = (TextBox)target;
                    tbox_kfinj.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 364:
                    tbox_kfpump = (TextBox)target;
                    tbox_kfpump.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 365: num_koboldtoll = (RadControls.RadNumericUpDown)target; break;
                case 366: rb_back_kobold = (RadioButton)target; break;
                case 367: rb_back_titan = (RadioButton)target; break;
                case 368: check_coriol = (CheckBox)target; break;
                case 369: cbox_com = (RadControls.RadComboBox)target; break;
                case 370: check_low_press_ctrl = (CheckBox)target; break;
                case 371: num_max_Idrv3 = (NumericUpDown)target; break;
                case 372: label_ztemp = (Label)target; break;
                case 373: label_ktemp = (Label)target; break;
                case 374:
                    tbox_ztemp1 = (TextBox)target;
                    tbox_ztemp1.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 375: num_ktemp1 = (RadControls.RadNumericUpDown)target; break;
                case 376:
                    tbox_ztemp2 = (TextBox)target;
                    tbox_ztemp2.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 377: num_ktemp2 = (RadControls.RadNumericUpDown)target; break;
                case 378:
                    tbox_ztemp3 = (TextBox)target;
                    tbox_ztemp3.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 379: num_ktemp3 = (RadControls.RadNumericUpDown)target; break;
                case 380:
                    tbox_setpoint = (TextBox)target;
                    tbox_setpoint.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 381:
                    tbox_mintemp = (TextBox)target;
                    tbox_mintemp.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 382: label_setpoint = (Label)target; break;
                case 383: label_mintemp = (Label)target; break;
                case 384: label_zpress = (Label)target; break;
                case 385: label_koeffpress = (Label)target; break;
                case 386: label_rds = (Label)target; break;
                case 387: label_iart = (Label)target; break;
                case 388:
                    tbox_zrds = (TextBox)target;
                    tbox_zrds.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 389:
                    tbox_ziart = (TextBox)target;
                    tbox_ziart.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 390: num_kiart = (RadControls.RadNumericUpDown)target; break;
                case 391: num_krds = (RadControls.RadNumericUpDown)target; break;
                case 392: chkb_intpump = (CheckBox)target; break;
                case 393:
                    tbox_zintpump = (TextBox)target;
                    tbox_zintpump.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 394: num_kintpump = (RadControls.RadNumericUpDown)target; break;
                case 395: chkb_inppump = (CheckBox)target; break;
                case 396: tbox_zinppump = (RadControls.RadNumericUpDown)target; break;
                case 397: num_kinppump = (RadControls.RadNumericUpDown)target; break;
                case 398: label_Irpo = (Label)target; break;
                case 399: num_Irpo = (RadControls.RadNumericUpDown)target; break;
                case 400: num_DeltaProx = (RadControls.RadNumericUpDown)target; break;
                case 401: label_deltaprox = (Label)target; break;
                case 402: ckbox_pumpback = (CheckBox)target; break;
                case 403: cbox_drv = (RadControls.RadComboBox)target; break;
                case 404: label_benchtype = (Label)target; break;
                case 405: label_ch = (Label)target; break;
                case 406: label_sn = (Label)target; break;
                case 407: num_ch = (RadControls.RadNumericUpDown)target; break;
                case 408: tbox_sn = (TextBox)target; break;
                case 409:
                    cbox_machine = (RadControls.RadComboBox)target;
                    ((Selector)cbox_machine).SelectionChanged += OnMachineSelectionChanged;
                    break;
                case 410: label_coolLow = (Label)target; break;
                case 411: label_coolHigh = (Label)target; break;
                case 412: label_coolPress = (Label)target; break;
                case 413: label_coolPulse = (Label)target; break;
                case 414:
                    tbox_coolLow = (TextBox)target;
                    tbox_coolLow.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 415:
                    tbox_coolHigh = (TextBox)target;
                    tbox_coolHigh.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 416:
                    tbox_coolPress = (TextBox)target;
                    tbox_coolPress.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 417:
                    tbox_coolPulse = (TextBox)target;
                    tbox_coolPulse.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 418:
                    ButtonSaveCalib = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)ButtonSaveCalib).Click += OnSaveClick;
                    break;
                case 419:
                    BtnRestoreCalib = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)BtnRestoreCalib).Click += OnRefreshClick;
                    break;
                case 420: TabCalibCyl = (TabItem)target; break;
                case 421: label_kcyl = (Label)target; break;
                case 422: textbox_kcyl = (RadControls.RadNumericUpDown)target; break;
                case 423: gr_box_temp_cyl = (RadControls.GroupBox)target; break;
                case 424:
                    tbox_ztemp_ch1 = (TextBox)target;
                    tbox_ztemp_ch1.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 425: num_ktemp_ch1 = (RadControls.RadNumericUpDown)target; break;
                case 426:
                    tbox_ztemp_ch2 = (TextBox)target;
                    tbox_ztemp_ch2.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 427: num_ktemp_ch2 = (RadControls.RadNumericUpDown)target; break;
                case 428:
                    tbox_ztemp_ch3 = (TextBox)target;
                    tbox_ztemp_ch3.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 429: num_ktemp_ch3 = (RadControls.RadNumericUpDown)target; break;
                case 430:
                    tbox_ztemp_ch4 = (TextBox)target;
                    tbox_ztemp_ch4.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 431: num_ktemp_ch4 = (RadControls.RadNumericUpDown)target; break;
                case 432: gr_box_rt_cyl = (RadControls.GroupBox)target; break;
                case 433: num_rt_th_ch1 = (RadControls.RadNumericUpDown)target; break;
                case 434: num_rt_off_ch1 = (RadControls.RadNumericUpDown)target; break;
                case 435: num_rt_th_ch2 = (RadControls.RadNumericUpDown)target; break;
                case 436: num_rt_off_ch2 = (RadControls.RadNumericUpDown)target; break;
                case 437: num_rt_th_ch3 = (RadControls.RadNumericUpDown)target; break;
                case 438: num_rt_off_ch3 = (RadControls.RadNumericUpDown)target; break;
                case 439: num_rt_th_ch4 = (RadControls.RadNumericUpDown)target; break;
                case 440: num_rt_off_ch4 = (RadControls.RadNumericUpDown)target; break;
                case 441: num_shots_ave = (RadControls.RadNumericUpDown)target; break;
                case 442: num_meas_test = (RadControls.RadNumericUpDown)target; break;
                case 443: label_kob2 = (Label)target; break;
                case 444:
                    tbox_kfinj2 = (TextBox)target;
                    tbox_kfinj2.PreviewTextInput += OnDigitsOnlyInput;
                    break;
                case 445: status = (StatusBar)target; break;
                case 446: textStatus = (TextBlock)target; break;
                case 447: img_correction = (Image)target; break;
                case 448: progressBar = (ProgressBar)target; break;
                case 449: textInfo = (TextBlock)target; break;
                case 450:
                    btn_thermo = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)btn_thermo).Click += ThermoButton_Click;
                    break;
                case 451:
                    btn_MainStop = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)btn_MainStop).Click += MainStopClick;
                    break;
                case 452:
                    btn_Fan = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)btn_Fan).Click += FanButton_Click;
                    break;
                case 453:
                    btn_Vacuum = (RadControls.RadRibbonButton)target;
                    ((ButtonBase)btn_Vacuum).Click += UpdateVacuumButton;
                    break;
                case 454: gr_air_tec101 = (RadControls.GroupBox)target; break;
                case 455:
                    Btn_air1 = (RadControls.RadButton)target;
                    ((ButtonBase)Btn_air1).Click += ToggleAir1;
                    break;
                case 456:
                    Btn_air2 = (RadControls.RadButton)target;
                    ((ButtonBase)Btn_air2).Click += ToggleAir2;
                    break;
                case 457:
                    Btn_air3 = (RadControls.RadButton)target;
                    ((ButtonBase)Btn_air3).Click += ToggleAir3;
                    break;
                case 458:
                    Btn_air4 = (RadControls.RadButton)target;
                    ((ButtonBase)Btn_air4).Click += ToggleAir4;
                    break;
                // An id outside 0 to 458 after the offset connects no element. It only sets
                // isClosing to whether ResourceAccess.GetInt(4) returns a nonzero value.
                default:
                    isClosing = ResourceAccess.GetInt(4) != 0;
                    break;
            }
        }
    }
}
