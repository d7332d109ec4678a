/*
 * Drives a test bench from two threads. A worker thread, started in the constructor, blocks on a
 * message queue and handles command messages by sending CAN frames, pulse payloads and pump
 * commands and by updating stage fields. A DispatcherTimer created in StartMainTimer calls
 * OnTimerTick, which counts down shared counters and moves the injector and pump test sequences
 * forward. The two sides communicate through fields such as ActiveStage, pendingState,
 * injectionPending, pumpPending, TestState and delayCounter. Coriolis readings arrive through the
 * MASS2100 Update_GUI event and feed a sliding sample list whose average is kept in averageFlow.
 */
using Ixrora;
using ModbusLibrary;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

internal partial class CivDataGrid
{
    // CONST STATES to manage the MACHINE
    public const string StatusInit = "INIT";
    public const string StatusReady = "READY";
    public const string StatusAutoTest = "AUTOTEST";
    public const string StatusFreeTest = "FREETEST";
    public const string StatusMaintenance = "MAINTENANCE";
    public const string StatusOutOfOrder = "OUT OF ORDER";
    public const string StatusCheckInj = "CHECK INJ";
    //CONST TYPE OF WORKFLOW CONFIGURED
    public const string StatusNone = "NONE";
    public const string ModeDirectInj = "DIRECT_INJ";
    public const string ModeBackflowInj = "BACKFLOW_INJ";
    public const string ModeDirectPump = "DIRECT_PUMP";
    public const byte ByteZero = 0;
    public const byte ByteOne = 1;

    /// <summary>
    /// These are static, so every instance shares them and they can be read without an instance.
    /// The worker thread sets them from StringResources lookups when it handles most commands.
    /// </summary>
    public static string ActiveProfile;
    public static string ActiveStage;
    /// <summary>
    /// Holds the stage to enter once the spray check reported by command 11 passes. Commands 3 and
    /// 7 park a stage here when AppConfig.IsSprayOvpOnChannelA() holds, and ApplyInjectorSettings
    /// also reads it to choose where the channel comes from.
    /// </summary>
    private static string pendingState;
    private ThreadStart threadStart;
    private Thread workerThread;
    /// <summary>
    /// This is static and is read by the while condition in WorkerLoop before each dequeue. A
    /// change made while a message is being handled therefore takes effect only after that message
    /// finishes.
    /// </summary>
    private static bool running;
    /// <summary>
    /// OnTimerTick decrements this once per tick while it is above the compared resource value. On
    /// the tick that brings it to zero, a message is posted to the worker's queue key.
    /// </summary>
    private int pendingCount;
    private int pendingLevel;
    /// <summary>
    /// This is a per-tick countdown reduced by OnTimerTick. RunTestStep does nothing while it is
    /// above the threshold, and reloads it with the TestTime of each pump test it starts.
    /// </summary>
    private int delayCounter;
    public static readonly string CalibrationFilePath;
    public static readonly string CodePrefix;
    public static readonly string DataFolder;

    /// <summary>
    /// Command 0 loads this instance copy from CalibrationFilePath, and it supplies use_coriolis,
    /// com_port_modbus and shots_cyl. low_pressure_ctrl and machine are read instead from the
    /// static Calibration.curr_calibration.
    /// </summary>
    private Calibration calibration = new Calibration();
    private InverterController pumpController;
    /// <summary>
    /// The constructor sets this from a resource. Commands 1 and 2 change it, and command 2 calls
    /// ConfigureValves only when it equals one particular resource value.
    /// </summary>
    private byte currentMode;
    public const byte ModeOne = 1;
    public const byte ModeTwo = 2;
    /// <summary>
    /// Created inside WorkerLoop rather than in the constructor, so ConfigureValves can only
    /// transmit once the worker thread has reached that point.
    /// </summary>
    private InverterController Measurer;
    public const byte FlagNone = 0;
    public const byte FlagFirst = 1;
    public const byte FlagSecond = 2;
    public const byte FlagFour = 4;
    public const byte FlagEight = 8;
    public const byte FlagHigh = 128;
    /// <summary>
    /// The worker sets these two flags. OnTimerTick polls them on every tick and calls
    /// RunStateMachine or RunTestStep while the matching flag is set; commands 4, 8 and 15 clear
    /// both.
    /// </summary>
    public bool injectionPending;
    public bool pumpPending;
    public bool IsRunning;
    /// <summary>
    /// Commands 7 and 6 fill these by casting the message object. The cast keeps the sender's list
    /// instead of copying it, so results written here land in the list the sender holds.
    /// </summary>
    private List<ResultTestInj> injectionResults;
    private List<ResultTestPump> pumpResults;
    private string statusText;
    private bool IsStepComplete;
    private DispatcherTimer mainTimer;
    private const int TickIntervalMs = 1000;
    private const int RetryLimit = 1;
    private const int SettleSeconds = 30;
    private const int PurgeCycles = 3;
    private const int PressureWindow = 30;
    private const int FlowWindow = 40;
    private const int DrainSeconds = 5;
    private const int SampleLimit = 3;
    private bool IsAdjusting;
    private int RetryCount;
    private int RemainingTime;
    /// <summary>
    /// SetCountdown arms this and OnTimerTick counts it down. The pump flag is sent only on the
    /// tick where the decrement lands exactly on zero.
    /// </summary>
    public int Countdown;
    private int pendingTimeout;
    private const int MaxWaitMs = 200;
    private int PauseCounter;
    /// <summary>
    /// Commands 6, 7 and 11 reset this to the same resource value. RunTestStep treats that value as
    /// "sequence not started yet".
    /// </summary>
    private byte TestState;
    private ResultTestInj CurrentInjectorResult;
    /// <summary>
    /// Indexes ParamDataPump.current_PumpTestDataList for the pump test currently running;
    /// GetResultIndex also returns it.
    /// </summary>
    private int ResultIndex;
    private byte ChannelNumber;
    private int CurrentTestIndex;
    private ResultTestPump activeTest;
    private bool IsAborted;
    private byte SubState;
    private const byte StepIdle = 0;
    private const byte StepStart = 1;
    private const byte StepRun = 2;
    private const byte StepWait = 3;
    private const byte StepStop = 4;
    private const byte StepDone = 5;
    private float MinAcceptedFlow;
    private float MaxAcceptedFlow;
    private float CodingMinFlow;
    private float CodingMaxFlow;
    private float minPressure;
    private float maxPressure;
    private byte phase;
    private string rangeLabel;
    private byte phaseStep;
    private string flowCheckMode;
    private float firstReference;
    private float highTemperature;
    private float averageTemperature;
    private byte measureStage;
    private const byte StepOne = 1;
    private const byte StepTwo = 2;
    private const byte StepThree = 3;
    private float CodingCorrection;
    private float Level1;
    private float Level2;
    private float Level3;
    private float Level4;
    private float Level5;
    private float Level6;
    private float Level7;
    private float Level8;
    private float Level9;
    private bool EnableLevel1;
    private bool EnableLevel4;
    private bool EnableLevel5;
    private bool EnableLevel2;
    private bool EnableLevel3;
    private bool EnableLevel6;
    private bool EnableLevel7;
    private bool EnableLevel8;
    private bool EnableLevel9;
    private int elapsedSeconds;
    private string CodingMode;
    public byte CodingPhase;
    private string[] IsaVoltages;
    private string[] IsaLabels;
    private byte CodeIndex;
    private string CurrentLabel;
    private const string CodingErrorPrefix = "Coding impossible ";
    private const string ResponseTimeoutMessage = "Response time out of range";
    private static int LastCorrection;
    private static int stepLimit;
    private float[] CodingFlows;
    private int[] CodingTimes;
    private float FlowDeviation;
    private const byte MaxRetries = 8;
    private byte CodingSampleIndex;
    private byte StepIndicator;
    public const byte StateOff = 0;
    public const byte StateOn = 1;
    public const byte StateStandby = 2;
    public const byte StateError = 3;
    private bool IsSpeedChangePending;
    /// <summary>
    /// Holds two pulse payloads. The first carries the injector or pump pulse file. The second is
    /// used only for the injector type that also loads Coil2_NewPulseFileName in command 3.
    /// </summary>
    private PayloadFile PulseController;
    private PayloadFile coil2Pulse;
    /// <summary>
    /// Command 7 sizes this from the injector's Points count.
    /// </summary>
    public civdata[] Entries;
    public civdata[] pumpData;
    /// <summary>
    /// ShowWarning creates this and command 4 closes it.
    /// </summary>
    private WinWarning warningWindow;
    public static bool isManual;
    private MASS2100 modbusDevice;
    public static bool isConnectionOpen;
    private float currentFlow;
    public float density;
    public float temperature;
    /// <summary>
    /// A sliding window of recent VolumeFlow readings, capped at the count read from resource 55.
    /// Only OnModbusUpdate fills it.
    /// </summary>
    private List<float> coriolisSamples;
    private const byte HistorySize = 20;
    /// <summary>
    /// The rounded mean of coriolisSamples, never below the floor from GetFloat(9).
    /// </summary>
    public float averageFlow;
    public uint alarmsWord1;
    public uint alarmsWord2;
    private bool isInjectorActive;
    private int messageId;
    private int lastMessageId;
    private int waitCounter;
    private int idleCounter;
    private DispatcherTimer secondaryTimer;
    private int CurrentMotorSpeed;
    private bool UseMeasurementTimer;
    public static bool IsSimulated;
    public static int ProcessId;
    public static string LastError;

    /// <summary>
    /// The constructor starts the worker thread before it sets currentMode or creates the Modbus
    /// device and sample list. The worker builds its own PulseController, coil2Pulse and Measurer,
    /// so those objects exist only after the worker has started running.
    /// </summary>
    public CivDataGrid()
    {
        running = ResourceAccess.GetInt(4) != 0;
        threadStart = new ThreadStart(WorkerLoop);  //Thread IS CREATED
        workerThread = new Thread(threadStart);  //Thread OBJECT IS CREATED
        workerThread.Start();
        currentMode = (byte)ResourceAccess.GetInt(1);
        modbusDevice = new MASS2100();
        // Attaching Update_GUI is the only path in this code that updates currentFlow, density,
        // temperature, the alarm words and averageFlow.
        modbusDevice.Update_GUI += OnModbusUpdate;
        coriolisSamples = new List<float>();
    }

    /// <summary>
    /// Copies the latest meter values and pushes the flow reading into the sliding window. Below
    /// the cap a reading is simply appended. At the cap, one entry is removed, at the position
    /// given by resource 1, before the new reading goes in, so Count stays at the cap instead of
    /// growing.
    /// </summary>
    private void OnModbusUpdate(object sender, EventArgs e)
    {
        currentFlow = modbusDevice.VolumeFlow;
        density = modbusDevice.Density;
        temperature = modbusDevice.Temperature;
        alarmsWord1 = modbusDevice.Alarms_1;
        alarmsWord2 = modbusDevice.Alarms_2;

        if (coriolisSamples.Count < ResourceAccess.GetInt(55))
            coriolisSamples.Add(currentFlow);
        else
        {
            coriolisSamples.RemoveAt(ResourceAccess.GetInt(1));
            coriolisSamples.Add(currentFlow);
        }
        // Average never sees an empty list here because both branches have just added a reading.
        // As an example, samples 1.0, 1.5 and 2.0 average to 1.5, which is then rounded to the
        // number of digits given by resource 11.
        averageFlow = (float)Math.Round(coriolisSamples.Average(), ResourceAccess.GetInt(11));
        // This clamps to a lower bound: any rounded average below GetFloat(9) is replaced by that
        // floor.
        if (averageFlow < ResourceAccess.GetFloat(9)) averageFlow = ResourceAccess.GetFloat(9);
    }

    /// <summary>
    /// Posts a message whose id equals the base that WorkerLoop subtracts, so the worker sees it as
    /// command 0 and loads the calibration. The default DispatcherTimer constructor binds to the
    /// calling thread's dispatcher, so OnTimerTick runs on that thread and not on the worker.
    /// </summary>
    public void StartMainTimer()
    {
        ThMessage th_m = new ThMessage();
        th_m.id_message = ResourceAccess.GetInt(179);
        MessageQueues ch_m = new MessageQueues();
        ch_m.Enqueue(th_m, ResourceAccess.GetInt(4));
        mainTimer = new DispatcherTimer();
        mainTimer.Tick += OnTimerTick;
        // Uses the five-argument TimeSpan constructor (days, hours, minutes, seconds,
        // milliseconds). Only the millisecond part is read from a different resource key than the
        // other four.
        mainTimer.Interval = new TimeSpan(ResourceAccess.GetInt(1), ResourceAccess.GetInt(1), ResourceAccess.GetInt(1),
            ResourceAccess.GetInt(1), ResourceAccess.GetInt(179));
        //Start timer
        mainTimer.Start();
    }

    /// <summary>
    /// Runs on every tick of either timer. The counters are updated first, then the injector
    /// sequence, then the pump sequence, then Countdown. Because RunTestStep checks delayCounter,
    /// reducing it first lets a pump test advance on the same tick its time runs out.
    /// </summary>
    private void OnTimerTick(object sender, EventArgs e)
    {
        if (pendingCount > ResourceAccess.GetInt(1))
        {
            // Interlocked is used because WorkerLoop also assigns pendingCount, and it does so
            // from the worker thread.
            Interlocked.Decrement(ref pendingCount);
            if (pendingCount == 0)
            {
                // The message is posted to the worker's queue key once, on the tick that brings
                // the count to zero.
                ThMessage th_m = new ThMessage();
                th_m.id_message = ResourceAccess.GetInt(182);
                new MessageQueues().Enqueue(th_m, ResourceAccess.GetInt(4));
            }
        }
        if (delayCounter > ResourceAccess.GetInt(1))
        {
            delayCounter -= ResourceAccess.GetInt(4);
        }
        // Both sequences can run on the same tick if both flags are set.
        if (injectionPending)
        {
            RunStateMachine();
        }
        if (pumpPending)
        {
            RunTestStep();
        }
        if (Countdown > ResourceAccess.GetInt(1))
        {
            Countdown -= ResourceAccess.GetInt(4);
            if (Countdown == 0)
            {
                PumpCommandSender.SendPumpFlag(ResourceAccess.GetInt(4) != 0);
            }
        }
    }

    /// <summary>
    /// Each call restarts the countdown from the full resource value, whatever value is left.
    /// </summary>
    public void SetCountdown()
    {
        Countdown = ResourceAccess.GetInt(11);
    }

    /// <summary>
    /// Sends three fixed CAN frames through Measurer in this order. It then sends the shots_cyl
    /// reserve byte when the atj feature flag is set, and finishes with either the range flag or
    /// the debug flags. Every caller shown runs on the worker thread, after Measurer exists.
    /// </summary>
    private void ConfigureValves()
    {
        LoggingSetup.LogInfo(StringResources.LookupString(3157));
        Frame first = new Frame(StringResources.LookupString(3136));
        Measurer.transmit_message_to_CAN(first);
        Frame second = new Frame(StringResources.LookupString(3141));
        Measurer.transmit_message_to_CAN(second);
        Frame third = new Frame(StringResources.LookupString(3130));
        Measurer.transmit_message_to_CAN(third);
        if (InverterController.featureFlags.atj)
        {
            PumpCommandSender.SendReserveByte((byte)calibration.shots_cyl);
        }
        if (Calibration.curr_calibration.low_pressure_ctrl)
        {
            PumpCommandSender.SendRangeFlag(ResourceAccess.GetInt(4) != 0);
            // The early return means the range flag and the debug flags are never both sent in one
            // call.
            return;
        }
        PumpCommandSender.SendDebugFlags(ResourceAccess.GetInt(1) != 0);
    }

    /// <summary>
    /// This is the worker thread's body. Dequeue blocks until a message arrives, the id minus the
    /// base offset selects a case, and the switch applies it. Ids that match no listed case fall to
    /// default, where only the exit id has any effect.
    /// </summary>
    private void WorkerLoop()
    {
        pendingCount = ResourceAccess.GetInt(1);
        MessageQueues chQueue = new MessageQueues();
        int threadId = Thread.CurrentThread.ManagedThreadId;//thread
        // Ties this thread to the same queue key that the Dequeue below and the posts in
        // StartMainTimer and OnTimerTick use.
        chQueue.AssignSignal(threadId, ResourceAccess.GetInt(4));
        // PulseController, coil2Pulse and Measurer are created on this thread before the loop
        // starts. ConfigureValves and the pulse-file cases rely on them existing.
        PulseController = new PayloadFile();
        coil2Pulse = new PayloadFile();
        Measurer = new InverterController(ResourceAccess.GetInt(1) != 0);
        while (running)
        {
            //Wait for a work order
            ThMessage th_m = (ThMessage)chQueue.Dequeue(ResourceAccess.GetInt(4));
            // Subtracting the base maps message ids onto the small case numbers. StartMainTimer
            // posts exactly the base, which yields case 0.
            int command = th_m.id_message - ResourceAccess.GetInt(179);
            switch (command)
            {
                // flgOk stays set when the calibration file does not exist, so valve setup and the
                // Modbus open still run with the calibration already held.
                case 0:
                    bool flgOk = ResourceAccess.GetInt(4) != 0;
                    if (File.Exists(CalibrationFilePath))
                    {
                        // A fresh Calibration is assigned before deserializing, so if the file
                        // throws, calibration is left as a default object rather than the one held
                        // before. When the file is missing, the calibration already held is kept, a
                        // default one until a file has been read.
                        calibration = new Calibration();
                        try
                        {
                            calibration = Serializer.DeserializeFileObject<Calibration>(CalibrationFilePath);
                        }
                        catch (Exception ex)
                        {
                            LoggingSetup.LogError(StringResources.LookupString(3135) + ex.Message);
                            // A failed read clears flgOk, which skips valve configuration, the
                            // pending state and the Modbus connection below.
                            flgOk = ResourceAccess.GetInt(1) != 0;
                        }
                    }
                    if (flgOk)
                    {
                        ConfigureValves();
                        SetPendingState(ResourceAccess.GetInt(10), ResourceAccess.GetInt(4));
                        // Without a port name no connection is attempted, and the static
                        // isConnectionOpen keeps whatever value it had before.
                        if (calibration.use_coriolis && calibration.com_port_modbus != null)
                        {
                            try
                            {
                                modbusDevice.OpenConnection(calibration.com_port_modbus);
                                isConnectionOpen = ResourceAccess.GetInt(4) != 0;
                                LoggingSetup.LogInfo(StringResources.LookupString(3104));
                            }
                            catch (Exception ex)
                            {
                                isConnectionOpen = ResourceAccess.GetInt(1) != 0;
                                LoggingSetup.LogError(StringResources.LookupString(3085) + ex.Message);
                            }
                        }
                    }
                    break;
                // ConfigureValves runs only when leaving the mode that matches resource 4.
                // currentMode is then switched, and ActiveStage is reset only if it was one of the
                // two listed stages.
                case 2:
                    if (currentMode == ResourceAccess.GetInt(4))
                    {
                        ConfigureValves();
                    }
                    currentMode = (byte)ResourceAccess.GetInt(3);
                    if (ActiveStage == StringResources.LookupString(3304) || ActiveStage == StringResources.LookupString(3309))
                    {
                        ActiveStage = StringResources.LookupString(3290);
                    }
                    SetPendingState(ResourceAccess.GetInt(10), ResourceAccess.GetInt(4));
                    break;
                // Acts only when pendingLevel matches; otherwise the message has no effect.
                case 1:
                    if (pendingLevel == ResourceAccess.GetInt(4))
                    {
                        currentMode = (byte)ResourceAccess.GetInt(4);
                        ActiveStage = StringResources.LookupString(3309);
                    }
                    break;
                // message must hold a boxed bool. Unboxing any other type throws, and nothing in
                // the loop catches it.
                case 12:
                    if ((bool)th_m.message)
                        ActiveProfile = StringResources.LookupString(3280);
                    else
                        ActiveProfile = StringResources.LookupString(3275);
                    break;
                // Flags selects one of three paths. Either of two values does the full pulse
                // setup, a third sends only the injection-rate frame, and any other value switches
                // the status frame off and resets the stage.
                case 3:
                    isManual = ResourceAccess.GetInt(1) != 0;
                    InjectorPayload payload = (InjectorPayload)th_m.message;
                    if (payload.Flags == ResourceAccess.GetInt(3) || payload.Flags == ResourceAccess.GetInt(4))
                    {
                        if (ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(3256))
                        {
                            string pulseFile = DataFolder + StringResources.LookupString(3250) + payload.Label;
                            PulseController.Load(pulseFile);
                            string coilFile = DataFolder + StringResources.LookupString(3250) + ParamDataInj.current_InjectorData.Coil2_NewPulseFileName;
                            coil2Pulse.Load(coilFile);
                            // A zero Offset sends one id byte and any nonzero Offset sends the
                            // other, before the pulse frames go out.
                            if (payload.Offset == 0)
                                PumpCommandSender.SendIdByte((byte)ResourceAccess.GetInt(1));
                            else
                                PumpCommandSender.SendIdByte((byte)ResourceAccess.GetInt(4));
                            if (Calibration.curr_calibration.machine.Contains(StringResources.LookupString(3252)))
                            {
                                PumpCommandSender.SendByte((byte)ResourceAccess.GetInt(24));
                            }
                            // The argument order differs between coils: EndTick then StartTick for
                            // coil one, Offset then Length for coil two.
                            PulseController.WriteRanges(payload.EndTick, payload.StartTick);
                            SendPrimaryFrame(PulseController.ExtractPayload());
                            coil2Pulse.WriteRanges(payload.Offset, payload.Length);
                            SendSecondaryFrame(coil2Pulse.ExtractPayload());
                        }
                        else
                        {
                            string pulseFile = DataFolder + StringResources.LookupString(3250) + payload.Label;
                            PulseController.Load(pulseFile);
                            PumpCommandSender.SendIdByte((byte)ResourceAccess.GetInt(1));
                            if (ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(3243)
                                && Calibration.curr_calibration.machine.Contains(StringResources.LookupString(3252)))
                            {
                                PumpCommandSender.SendByte((byte)ResourceAccess.GetInt(24));
                            }
                            // One injector type writes only the tail from EndTick; every other
                            // type in this branch writes segments.
                            if (ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(3247))
                                PulseController.WriteTail(payload.EndTick);
                            else
                                PulseController.WriteSegments(payload.EndTick);
                            SendPrimaryFrame(PulseController.ExtractPayload());
                        }
                        ApplyRtThreshold();
                        SendInjectionRateFrame(payload.Channel);
                        // When the channel-A spray check is configured and Flags is the second of
                        // the two accepted values, the stage becomes the intermediate check. The
                        // target stage waits in pendingState until command 11 applies it.
                        if (AppConfig.IsSprayOvpOnChannelA() && payload.Flags == ResourceAccess.GetInt(4))
                        {
                            pendingState = StringResources.LookupString(3237);
                            ActiveStage = StringResources.LookupString(3230);
                            ApplyInjectorSettings();
                        }
                        else
                        {
                            SendStatusFrame(ResourceAccess.GetInt(4) != 0);
                            ActiveStage = StringResources.LookupString(3237);
                        }
                    }
                    else if (payload.Flags == ResourceAccess.GetInt(11))
                    {
                        SendInjectionRateFrame(payload.Channel);
                    }
                    else
                    {
                        SendStatusFrame(ResourceAccess.GetInt(1) != 0);
                        ActiveStage = StringResources.LookupString(3290);
                    }
                    // The same vacuum request ends commands 3, 5, 6 and 7. SendVacuumMessage
                    // checks low_pressure_ctrl again on its own.
                    if (Calibration.curr_calibration.low_pressure_ctrl
                        && ParamDataPump.current_PumpData.default_vacuum == StringResources.LookupString(3208))
                    {
                        SendVacuumMessage(ResourceAccess.GetInt(4) != 0);
                    }
                    break;
                // message must be a ushort array long enough to cover every index read from
                // resources in this case.
                case 5:
                    isManual = ResourceAccess.GetInt(1) != 0;
                    ActiveProfile = StringResources.LookupString(3212);
                    ushort[] values = (ushort[])th_m.message;
                    if (ParamDataPump.current_PumpData.RegulatorType == StringResources.LookupString(3448))
                    {
                        // The byte cast keeps only the low byte of the array element that is
                        // passed as the direction.
                        ApplyPumpSettings(values[ResourceAccess.GetInt(4)], (byte)values[ResourceAccess.GetInt(1)]);
                    }
                    else
                    {
                        string equipment = ParamDataPump.current_PumpData.PumpEquipment;
                        if (equipment == StringResources.LookupString(3445) || equipment == StringResources.LookupString(3427))
                        {
                            PumpCommandSender.SendUShortValue(values[ResourceAccess.GetInt(1)]);
                        }
                        else if (equipment == StringResources.LookupString(3400))
                        {
                            PumpCommandSender.SendUShortValue(values[ResourceAccess.GetInt(1)]);
                            PumpCommandSender.SendUShortValue(values[ResourceAccess.GetInt(4)]);
                        }
                        // The pressure limit is sent only when PressureControl matches, and only
                        // on the path without the regulator type.
                        if (ParamDataPump.current_PumpData.PressureControl == StringResources.LookupString(3399))
                        {
                            PumpCommandSender.SendUShortLimit(values[ResourceAccess.GetInt(3)]);
                        }
                    }
                    // flowScale is static on InverterController, and commands 5, 6 and 14 set it
                    // to the same value.
                    InverterController.flowScale = ResourceAccess.GetFloat(94);
                    ActiveStage = StringResources.LookupString(3237);
                    if (Calibration.curr_calibration.low_pressure_ctrl
                        && ParamDataPump.current_PumpData.default_vacuum == StringResources.LookupString(3208))
                    {
                        SendVacuumMessage(ResourceAccess.GetInt(4) != 0);
                    }
                    break;
                case 14:
                    isManual = ResourceAccess.GetInt(1) != 0;
                    ActiveProfile = StringResources.LookupString(3212);
                    InverterController.flowScale = ResourceAccess.GetFloat(94);
                    // message must hold a boxed float here.
                    SendPressureMessage(ResourceAccess.GetInt(4) != 0, (float)th_m.message);
                    ActiveStage = StringResources.LookupString(3237);
                    break;
                // Starts the injector test. With the spray check configured, the stage parks in
                // pendingState and injectionPending is left untouched until command 11 passes.
                // Otherwise the sequence starts on the next tick.
                case 7:
                    isManual = ResourceAccess.GetInt(1) != 0;
                    ActiveProfile = StringResources.LookupString(3280);
                    IsRunning = ResourceAccess.GetInt(4) != 0;
                    injectionResults = (List<ResultTestInj>)th_m.message;
                    // When Points is zero, a fixed size from resource 55 is used. Otherwise the
                    // size is Points plus the extra count from resource 11.
                    if (ParamDataInj.current_InjectorData.Points == 0)
                        Entries = new civdata[ResourceAccess.GetInt(55)];
                    else
                        Entries = new civdata[ParamDataInj.current_InjectorData.Points + ResourceAccess.GetInt(11)];
                    CodingMode = ParamDataInj.current_InjectorData.Manufacturer;
                    // Manufacturer chooses the coding preparation: one manufacturer resets the
                    // limits, another builds the encoder tables, and any other does neither.
                    if (CodingMode == StringResources.LookupString(3370))
                        ResetLimits();
                    else if (CodingMode == StringResources.LookupString(3360))
                        CodeEncoder.InitTables();
                    IsAborted = ResourceAccess.GetInt(1) != 0;
                    if (AppConfig.IsSprayOvpOnChannelA())
                    {
                        pendingState = StringResources.LookupString(3352);
                        ActiveStage = StringResources.LookupString(3230);
                        ApplyInjectorSettings();
                    }
                    else
                    {
                        ActiveStage = StringResources.LookupString(3352);
                        injectionPending = ResourceAccess.GetInt(4) != 0;
                        TestState = (byte)ResourceAccess.GetInt(1);
                        PauseCounter = ResourceAccess.GetInt(1);
                    }
                    if (Calibration.curr_calibration.low_pressure_ctrl
                        && ParamDataPump.current_PumpData.default_vacuum == StringResources.LookupString(3208))
                    {
                        SendVacuumMessage(ResourceAccess.GetInt(4) != 0);
                    }
                    break;
                // Starts the pump test. Unlike command 7, it sets pumpPending at once and has no
                // spray-check step. Resetting TestState lets RunTestStep start the secondary timer
                // on its first call.
                case 6:
                    isManual = ResourceAccess.GetInt(1) != 0;
                    ActiveProfile = StringResources.LookupString(3212);
                    pumpPending = ResourceAccess.GetInt(4) != 0;
                    IsRunning = ResourceAccess.GetInt(4) != 0;
                    pumpResults = (List<ResultTestPump>)th_m.message;
                    IsAborted = ResourceAccess.GetInt(1) != 0;
                    ActiveStage = StringResources.LookupString(3352);
                    InverterController.flowScale = ResourceAccess.GetFloat(94);
                    TestState = (byte)ResourceAccess.GetInt(1);
                    if (Calibration.curr_calibration.low_pressure_ctrl
                        && ParamDataPump.current_PumpData.default_vacuum == StringResources.LookupString(3208))
                    {
                        SendVacuumMessage(ResourceAccess.GetInt(4) != 0);
                    }
                    break;
                // Clears both pending flags so OnTimerTick stops driving the sequences. It resets
                // the motor speed, sends a type byte for one regulator type only, reinitializes
                // the hardware and closes any warning window.
                case 4:
                    ActiveProfile = StringResources.LookupString(3345);
                    isInjectorActive = ResourceAccess.GetInt(1) != 0;
                    injectionPending = ResourceAccess.GetInt(1) != 0;
                    pumpPending = ResourceAccess.GetInt(1) != 0;
                    CurrentMotorSpeed = ResourceAccess.GetInt(1);
                    if (ParamDataPump.current_PumpData.RegulatorType == StringResources.LookupString(3448))
                    {
                        PumpCommandSender.SendTypeByte((byte)ResourceAccess.GetInt(1));
                    }
                    InitializeHardware();
                    if (warningWindow != null) warningWindow.CloseWin();
                    ActiveStage = StringResources.LookupString(3290);
                    break;
                // Does the same as command 4 except that it leaves isInjectorActive alone, sends
                // no type byte and leaves the warning window open.
                case 8:
                    ActiveProfile = StringResources.LookupString(3345);
                    injectionPending = ResourceAccess.GetInt(1) != 0;
                    pumpPending = ResourceAccess.GetInt(1) != 0;
                    CurrentMotorSpeed = ResourceAccess.GetInt(1);
                    InitializeHardware();
                    ActiveStage = StringResources.LookupString(3290);
                    break;
                case 10:
                    IsSpeedChangePending = ResourceAccess.GetInt(4) != 0;
                    break;
                // message must be a boxed float holding the spray-check result. Above
                // GetFloat(52), the parked stage becomes active. The stage that commands 3, 5 and
                // 14 use (lookup 3237) gets the status frame, and the stage that commands 6 and 7
                // use (lookup 3352) restarts the injector sequence.
                case 11:
                    PumpCommandSender.SendBytePair((byte)ResourceAccess.GetInt(11), (byte)ResourceAccess.GetInt(1));
                    if ((float)th_m.message > ResourceAccess.GetFloat(52))
                    {
                        isManual = ResourceAccess.GetInt(1) != 0;
                        ActiveStage = pendingState;
                        if (ActiveStage == StringResources.LookupString(3237))
                        {
                            SendStatusFrame(ResourceAccess.GetInt(4) != 0);
                        }
                        else if (ActiveStage == StringResources.LookupString(3352))
                        {
                            injectionPending = ResourceAccess.GetInt(4) != 0;
                            TestState = (byte)ResourceAccess.GetInt(1);
                            PauseCounter = ResourceAccess.GetInt(1);
                        }
                    }
                    else
                    {
                        // Here isManual is set from resource 4, while every other branch sets it
                        // from resource 1.
                        isManual = ResourceAccess.GetInt(4) != 0;
                        InitializeHardware();
                        ActiveStage = StringResources.LookupString(3290);
                    }
                    break;
                // Stores the id and replies on queue key 3 rather than the worker's own key.
                case 13:
                    messageId = (int)th_m.message;
                    ThMessage reply = new ThMessage();
                    reply.id_message = ResourceAccess.GetInt(184);
                    new MessageQueues().Enqueue(reply, ResourceAccess.GetInt(3));
                    break;
                // Works like command 4 but reinitializes the hardware first and sends the type
                // byte for every regulator type. It ends in the stage that command 1 sets (lookup
                // 3309).
                case 15:
                    InitializeHardware();
                    PumpCommandSender.SendTypeByte((byte)ResourceAccess.GetInt(1));
                    ActiveProfile = StringResources.LookupString(3345);
                    isInjectorActive = ResourceAccess.GetInt(1) != 0;
                    injectionPending = ResourceAccess.GetInt(1) != 0;
                    pumpPending = ResourceAccess.GetInt(1) != 0;
                    CurrentMotorSpeed = ResourceAccess.GetInt(1);
                    LoggingSetup.LogInfo(StringResources.LookupString(3350));
                    ActiveStage = StringResources.LookupString(3309);
                    break;
                // Loads the pump pulse file into the same PulseController that command 3 uses, so
                // a later injector command replaces it.
                case 16:
                    string pumpPulseFile = DataFolder + StringResources.LookupString(3250) + ParamDataPump.current_PumpData.PulseFileName;
                    PulseController.Load(pumpPulseFile);
                    SendPrimaryFrame(PulseController.ExtractPayload());
                    break;
                // This command is received and has no effect.
                case 9:
                    break;
                default:
                    // Of the unmatched ids, only the exit id is acted on. It stops the main timer,
                    // lets the loop end after this pass, and closes Modbus under the same
                    // condition that was used to open it.
                    if (th_m.id_message == ResourceAccess.GetInt(183))
                    {
                        // mainTimer stays null until StartMainTimer has run.
                        if (mainTimer != null) mainTimer.Stop();
                        running = ResourceAccess.GetInt(1) != 0;           //EXIT
                        if (calibration.use_coriolis && calibration.com_port_modbus != null)
                        {
                            try
                            {
                                modbusDevice.CloseConnection();
                                LoggingSetup.LogInfo(StringResources.LookupString(3580));
                            }
                            catch (Exception ex)
                            {
                                LoggingSetup.LogError(StringResources.LookupString(3546) + ex.Message);
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Sends the speed together with the lobe count, then a direction byte. Three machine names use
    /// one pair of byte values and every other machine uses another pair. The type byte and the
    /// start command go last, so the pump starts only after speed and direction are set.
    /// </summary>
    private void ApplyPumpSettings(ushort speed, byte direction)
    {
        PumpCommandSender.SendProximityOffset(speed, ParamDataPump.current_PumpData.Lobes);
        if (Calibration.curr_calibration.machine.Contains(StringResources.LookupString(3525))
            || Calibration.curr_calibration.machine.Contains(StringResources.LookupString(3518))
            || Calibration.curr_calibration.machine.Contains(StringResources.LookupString(3509)))
        {
            if (direction == ResourceAccess.GetInt(4))
                PumpCommandSender.SendByte((byte)ResourceAccess.GetInt(4));
            else
                PumpCommandSender.SendByte((byte)ResourceAccess.GetInt(3));
        }
        else
        {
            if (direction == ResourceAccess.GetInt(4))
                PumpCommandSender.SendByte((byte)ResourceAccess.GetInt(10));
            else
                PumpCommandSender.SendByte((byte)ResourceAccess.GetInt(24));
        }
        PumpCommandSender.SendTypeByte((byte)ResourceAccess.GetInt(4));
        PumpCommandSender.SendStartCommand();
    }

    /// <summary>
    /// Posts either the on message or the off message to queue key 3. When low_pressure_ctrl is off
    /// it does nothing, even when enable is false.
    /// </summary>
    private void SendVacuumMessage(bool enable)
    {
        if (Calibration.curr_calibration.low_pressure_ctrl)
        {
            if (enable)
            {
                ThMessage th_m = new ThMessage();
                th_m.id_message = ResourceAccess.GetInt(185);
                MessageQueues ch_m = new MessageQueues();
                ch_m.Enqueue(th_m, ResourceAccess.GetInt(3));
            }
            else
            {
                ThMessage th_m = new ThMessage();
                th_m.id_message = ResourceAccess.GetInt(186);
                MessageQueues ch_m = new MessageQueues();
                ch_m.Enqueue(th_m, ResourceAccess.GetInt(3));
            }
        }
    }

    /// <summary>
    /// Enabling sends the pressure value with the on message, while disabling sends the off message
    /// with no value.
    /// </summary>
    private void SendPressureMessage(bool enable, float pressure)
    {
        if (enable)
        {
            ThMessage th_m = new ThMessage();
            th_m.id_message = ResourceAccess.GetInt(187);
            th_m.message = pressure;
            MessageQueues ch_m = new MessageQueues();
            ch_m.Enqueue(th_m, ResourceAccess.GetInt(3));
            return;
        }
        ThMessage th_off = new ThMessage();
        th_off.id_message = ResourceAccess.GetInt(188);
        MessageQueues ch_off = new MessageQueues();
        ch_off.Enqueue(th_off, ResourceAccess.GetInt(3));
    }

    /// <summary>
    /// Two injector types on one machine always use a fixed channel. Otherwise the channel comes
    /// from MainWindow when pendingState equals lookup 3500, or from GetSelectedChannel in every
    /// other case.
    /// </summary>
    public void ApplyInjectorSettings()
    {
        byte channel;
        bool fixedChannel = Calibration.curr_calibration.machine.Contains(StringResources.LookupString(3493))
            && (ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(3484)
                || ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(3472));
        if (pendingState == StringResources.LookupString(3500))
        {
            if (fixedChannel)
                channel = (byte)ResourceAccess.GetInt(24);
            else
                channel = MainWindow.manual_inj_channel;
        }
        else
        {
            if (fixedChannel)
                channel = (byte)ResourceAccess.GetInt(24);
            else
                channel = GetSelectedChannel();
        }
        PumpCommandSender.SendByte(channel);
        // StopSecondaryTimer sends the same byte pair and acknowledge.
        PumpCommandSender.SendBytePair((byte)ResourceAccess.GetInt(11), (byte)ResourceAccess.GetInt(4));
        PumpCommandSender.SendAcknowledge();
    }

    /// <summary>
    /// The secondary timer uses the same OnTimerTick handler, with its millisecond part taken from
    /// resource 39. While it runs, both timers drive OnTimerTick, so delayCounter, pendingCount and
    /// Countdown drop on ticks of either. Each call creates a new timer, and the field keeps only
    /// the latest one.
    /// </summary>
    private void StartSecondaryTimer()
    {
        secondaryTimer = new DispatcherTimer();
        secondaryTimer.Tick += OnTimerTick;
        secondaryTimer.Interval = new TimeSpan(ResourceAccess.GetInt(1), ResourceAccess.GetInt(1), ResourceAccess.GetInt(1),
            ResourceAccess.GetInt(1), ResourceAccess.GetInt(39));
        secondaryTimer.Start();
    }

    /// <summary>
    /// The byte pair and acknowledge are sent before the timer stops. secondaryTimer must already
    /// have been created by StartSecondaryTimer.
    /// </summary>
    private void StopSecondaryTimer()
    {
        PumpCommandSender.SendBytePair((byte)ResourceAccess.GetInt(11), (byte)ResourceAccess.GetInt(4));
        PumpCommandSender.SendAcknowledge();
        secondaryTimer.Stop();
    }

    /// <summary>
    /// Pump counterpart of RunStateMachine. Case 6 leaves TestState at its entry value, so the first
    /// call starts the secondary timer. Each selected test then runs with its settings for its
    /// TestTime, which OnTimerTick counts down in delayCounter. When FindFreePumpSlot finds no
    /// other pending test, the timer is stopped and the results are saved.
    /// </summary>
    private void RunTestStep()
    {
        // Waits while the current test's time is still counting down; OnTimerTick reduces
        // delayCounter just before this call.
        if (delayCounter > ResourceAccess.GetInt(1))
        {
            return;
        }
        if (TestState == ResourceAccess.GetInt(1))
        {
            StartSecondaryTimer();
            // After this, each expiry of delayCounter goes to the else branch.
            TestState = (byte)ResourceAccess.GetInt(4);
        }
        else
        {
            // The test whose time has run out is done. FindFreePumpSlot returns its starting
            // value when no other test is pending.
            bool last = FindFreePumpSlot(ResultIndex) == ResourceAccess.GetInt(1);
            // activeTest is the test that SelectPumpTest chose on the previous pass, and it is
            // marked done even when it is the last one.
            activeTest.isExecuted = true;
            if (last)
            {
                pumpPending = false;
                StopSecondaryTimer();
                SavePumpResults();
                return;
            }
        }
        activeTest = SelectPumpTest();
        ApplyPumpSettings(true);
        // TestTime is read at ResultIndex, so the wait length belongs to whichever test
        // ResultIndex points at after SelectPumpTest.
        delayCounter = ParamDataPump.current_PumpTestDataList[ResultIndex].TestTime;
    }

    /// <summary>
    /// Shows the motor speed to set for the injector test (true) or the pump test (false), as
    /// GetMotorSpeedText reads it. Case 4 closes the window.
    /// </summary>
    private void ShowWarning(bool injectorTest)
    {
        // Each call creates a new window and replaces the reference; any earlier window is not
        // closed here.
        warningWindow = new WinWarning(GetMotorSpeedText(injectorTest));
        warningWindow.Show();
    }

    /// <summary>
    /// Uses integer division, so any remainder of RemainingTime is dropped.
    /// </summary>
    public int GetRemainingTime()
    {
        return RemainingTime / ResourceAccess.GetInt(4);
    }

    public string GetTestName()
    {
        // Returns an empty string until an injector result becomes current.
        if (CurrentInjectorResult != null)
            return CurrentInjectorResult.testName;
        return "";
    }

    public string GetResultText()
    {
        // Returns statusText exactly as last assigned.
        return statusText;
    }

    public bool IsTestFinished()
    {
        // Returns IsStepComplete as it is, with no check of the pending flags.
        return IsStepComplete;
    }

    public int GetRemainingProgress()
    {
        // This is the same computation as GetRemainingTime and carries the same divide-by-zero
        // condition.
        return RemainingTime / ResourceAccess.GetInt(4);
    }

    public int GetResultIndex()
    {
        // This is the same index that RunTestStep uses into
        // ParamDataPump.current_PumpTestDataList.
        return ResultIndex;
    }

    public byte GetCurrentStep()
    {
        // Returns StepIndicator as it stands.
        return StepIndicator;
    }
}
