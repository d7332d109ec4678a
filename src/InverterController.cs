using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Ixrora;
using Newtonsoft.Json;

/// <summary>
/// The bench board driver. ConnectBoard opens one TCP connection to Calibration's ip_board and
/// port_board; every instance sends on it and reads what the board last reported.
/// Wire format, both ways: a message is a name block then a payload block, and a block is a
/// 4-byte little-endian length followed by that many bytes. The program sends each Frame as its
/// Name (UTF-8) and its Payload (empty when null). StartMeasurement (payload one byte, 1 in timer
/// mode), StopSampling, AbortInit, Update and CommitSettings go out as frames named after the
/// method. The board reports a value under a field name of Board below, with the value as UTF-8
/// JSON, for example "readings" {"temperature1":41.5,"rpmAverage":800}; a "message" carries one
/// line of text for NextStatusMessage. With no connection frames are dropped, and GetErrorText holds
/// why the last connection failed or ended ("" while connected).
/// </summary>
internal class InverterController
{
    public struct InverterReadings
    {
        public float temperature1, temperature2, temperature3, intakeTemp, supplyPressure, pumpTempAverage, rpmAverage;
        public float rotationSpeed, rotationSpeedAverage, flowAverage, cylinderPressureAverage, backflowAverage;
        public int alarmCode, auxCodeA, auxCodeB, auxInt, auxRaw, auxRaw2, rtOffsetTemp;
        public int channel1Raw, channel2Raw, channel3Raw, channel4Raw, inputPumpRaw, pumpTempRaw, temp1Raw, temp2Raw, temp3Raw;
        public int injectionTimeRaw, pumpFlowRaw, rdsTempRaw, speedRaw, pressureRaw, flowRaw, intakeTempRaw, coilTempRaw;
        public int inputStateA, inputStateB, inputStateC, inputStateD, inputStateE, inputStateF;
        public string messageText1, messageText2, messageText3;
    }
    public struct InverterStatusFlags
    {
        public bool readyFlag, highPressureAlarm, inputLowAlarm, inverterFault, commFault, currentLimitAlarm, thermalFault;
        public bool shortCircuitAlarm, phaseLossAlarm, groundFault, sensorFault, motorStall, lowPressureAlarm;
        public bool timeoutA, timeoutB, timeoutC, timeoutD, timeoutE, timeoutF, timeoutG, resetRequest, overTempAlarm, standbyFlag;
    }
    public struct RelayFlags
    {
        public bool PumpRelay, ValveRelay, AlarmRelay, StartRelay, StopRelay, DriveRelay, BrakeRelay, HeaterRelay;
        public bool FanRelay, LampRelay, ChargeRelay, BypassRelay, PurgeRelay, DrainRelay, LockRelay, ResetRelay;
    }
    public struct Measurement
    {
        public int sampleCount, responseTime;
        public float measuredFlow, injectorTemperature, tankTemperature;
    }
    /// <summary>
    /// ApplyMachineFeatures sets the Supports* switches and the panels read the same switches
    /// under the names below. Names with no Supports* counterpart are set by nothing.
    /// </summary>
    public static class featureFlags
    {
        public static bool SupportsPressureSensor, SupportsFlowSensor, SupportsTempSensor, SupportsSpeedControl, SupportsValveControl;
        public static bool SupportsDualChannel, SupportsRemoteStart, SupportsCylinderTemp, SupportsPressureLimit, SupportsOverload;
        public static bool SupportsCurrentSense, SupportsAlarmOutput, SupportsPhaseCheck, SupportsFaultReset, SupportsEnergyMeter;
        public static bool SupportsInjectionControl, SupportsStepMode, SupportsRdsTemp, SupportsAuxRelay, SupportsDoorSwitch;
        public static bool SupportsBrakeControl, SupportsExtendedStatus, SupportsExtendedAlarm, SupportsDirectionSense;
        public static bool SupportsLevelSensor, SupportsVibrationSensor;
        // Set from calibration.shortc, from calibration.pulser2 and where statecor is shown.
        public static bool use_short_pressure => SupportsDirectionSense;
        public static bool use_pulser2 => SupportsLevelSensor;
        public static bool use_thermik => SupportsVibrationSensor;
        // Set where statebfd is shown.
        public static bool use_bfdswitch => SupportsExtendedStatus;
        public static bool use_doorswitch => SupportsDoorSwitch;
        public static bool use_flowswitch => SupportsFlowSensor;
        public static bool use_thermoswitch => SupportsTempSensor;
        public static bool use_cylindersys => SupportsCylinderTemp;
        public static bool use_rele => SupportsAuxRelay;
        public static bool use_balance => SupportsRdsTemp;
        public static bool use_DRV => SupportsValveControl;
        public static bool use_magnetothermal => SupportsOverload;
        public static bool use_inverter => SupportsSpeedControl;
        public static bool use_chiller, use_inverter2, use_bfdswitch2, use_airswitch, use_oilswitch, use_emergencyswitch;
        public static bool use_pulser, use_24germh, use_calibration, IsActive, atj, actAllow, isSingleQ100;
    }
    public static class AlarmMask
    {
        public static bool extendedAlarms => featureFlags.SupportsExtendedAlarm;
        public static bool temperatureCheck;
    }

    /// <summary>
    /// What the board last reported, one field per report name.
    /// </summary>
    class Board
    {
        public InverterReadings readings;
        public InverterStatusFlags status;
        public RelayFlags relays;
        public Measurement measure;
        public List<float> currentAcquired = new List<float>(), pressureAcquired = new List<float>();
        public List<float> tableAmpl = new List<float>(), tableAmplPlan = new List<float>();
        public int statusWord;
        public string errorText = "";
    }
    static readonly Board board = new Board();
    static readonly Queue<string> messages = new Queue<string>();
    static readonly object sending = new object();
    static TcpClient client;
    static BinaryWriter writer = BinaryWriter.Null;

    /// <summary>
    /// Set by the program before a measurement; GetMeasuredFlow multiplies the board's flow by it.
    /// </summary>
    public static float flowScale = 1;
    public static int statusWord => board.statusWord;

    /// <summary>
    /// All instances share the one connection, so the flag the callers pass changes nothing.
    /// </summary>
    public InverterController(bool init)
    {
    }

    public void ConnectBoard()
    {
        try
        {
            TcpClient connection = new TcpClient(Calibration.curr_calibration.ip_board, Calibration.curr_calibration.port_board);
            lock (sending)
            {
                client = connection;
                writer = new BinaryWriter(connection.GetStream());
            }
            board.errorText = "";
            new Thread(Receive) { IsBackground = true }.Start(connection);
        }
        catch (Exception ex)
        {
            board.errorText = ex.Message;
        }
    }

    static void Receive(object connection)
    {
        BinaryReader reader = new BinaryReader(((TcpClient)connection).GetStream());
        try
        {
            while (true)
            {
                string name = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                string text = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                FieldInfo field = typeof(Board).GetField(name);
                lock (board)
                {
                    if (name == "message")
                        messages.Enqueue(text);
                    else if (field != null)
                        field.SetValue(board, JsonConvert.DeserializeObject(text, field.FieldType));
                }
            }
        }
        catch (Exception ex)
        {
            // A connection replaced by a later ConnectBoard ends quietly.
            lock (sending)
            {
                if (client == connection)
                {
                    board.errorText = ex.Message;
                    writer = BinaryWriter.Null;
                }
            }
        }
    }

    static void Send(string name, byte[] payload = null)
    {
        byte[] text = Encoding.UTF8.GetBytes(name);
        payload = payload ?? new byte[0];
        lock (sending)
        {
            try
            {
                writer.Write(text.Length);
                writer.Write(text);
                writer.Write(payload.Length);
                writer.Write(payload);
                writer.Flush();
            }
            catch (Exception ex)
            {
                board.errorText = ex.Message;
                writer = BinaryWriter.Null;
            }
        }
    }

    public void transmit_message_to_CAN(Frame frame)
    {
        Send(frame.Name, frame.Payload);
    }

    public static void Update()
    {
        Send(nameof(Update));
    }

    public static void CommitSettings()
    {
        Send(nameof(CommitSettings));
    }

    public void AbortInit()
    {
        Send(nameof(AbortInit));
    }

    /// <summary>
    /// The counters start again from zero, so a count from the last measurement is never taken
    /// for this one.
    /// </summary>
    public void StartMeasurement(bool timer)
    {
        lock (board) board.measure = default(Measurement);
        Send(nameof(StartMeasurement), BitConverter.GetBytes(timer));
    }

    public void StopSampling()
    {
        Send(nameof(StopSampling));
    }

    public void Stop()
    {
        client?.Close();
    }

    public InverterReadings GetReadings()
    {
        lock (board) return board.readings;
    }

    public InverterStatusFlags GetStatusFlags()
    {
        lock (board) return board.status;
    }

    public RelayFlags GetRelayFlags()
    {
        lock (board) return board.relays;
    }

    public void ResetReadings()
    {
        lock (board)
        {
            board.readings = default(InverterReadings);
            board.measure = default(Measurement);
        }
    }

    public void ClearPressureSamples()
    {
        board.pressureAcquired = new List<float>();
    }

    public List<float> GetCurrentAcquired() { return board.currentAcquired; }
    public List<float> GetPressureAcquired() { return board.pressureAcquired; }
    public List<float> GetTableAmpl() { return board.tableAmpl; }
    public List<float> GetTableAmplPlan() { return board.tableAmplPlan; }
    public int GetSampleCount() { return board.measure.sampleCount; }
    public float GetMeasuredFlow() { return board.measure.measuredFlow * flowScale; }
    public int GetResponseTime() { return board.measure.responseTime; }
    public float GetInjectorTemperature() { return board.measure.injectorTemperature; }
    public float GetTankTemperature() { return board.measure.tankTemperature; }
    public static string GetErrorText() { return board.errorText; }

    /// <summary>
    /// The oldest status message not yet taken, or null when none is left.
    /// </summary>
    public string NextStatusMessage()
    {
        lock (board) return messages.Count > 0 ? messages.Dequeue() : null;
    }
}
