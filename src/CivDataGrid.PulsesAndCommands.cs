using System;
using Ixrora;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

internal partial class CivDataGrid
{
    #region METODOS CLASSE
    /// <summary>
    /// Configura o pulso do injetor para o teste atual
    /// </summary>
    private void ConfigureInjectorPulse()
    {
        // CurrentTestIndex must be a valid index into current_InjectorTestDataList, because every
        // branch below reads the same entry.
        float flt_TotalPulseTime = Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].TotalPulseTime;
        float milisecond = ResourceAccess.GetFloat(94);
        // Only a total pulse time strictly above resource float 94 programs a pulse. A time equal
        // to or below it takes the last branch, which sends only a status frame.
        if (flt_TotalPulseTime > milisecond)
        {
            // The path is DataFolder, then a resource string, then the injector's pulse file name,
            // joined with no separator added. Load runs before the Write and ExtractPayload calls
            // on the same controller, so they act on this file's pulse.
            string file_name = DataFolder + StringResources.LookupString(4647) + Ixrora.ParamDataInj.current_InjectorData.NewPulseFileName;
            PulseController.Load(file_name);
            // For this injector type both coils are driven. coil2Pulse gets its own file and its
            // own timing, and a second frame is sent.
            if (Ixrora.ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(4633))
            {
                file_name = DataFolder + StringResources.LookupString(4647) + Ixrora.ParamDataInj.current_InjectorData.Coil2_NewPulseFileName;
                coil2Pulse.Load(file_name);
                // An exact float equality against resource float 9 chooses which ID byte goes to
                // the pump. A coil 2 time that differs only by rounding takes the else branch.
                if (Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Coil2_TotalPulseTime == ResourceAccess.GetFloat(9))
                {
                    PumpCommandSender.SendIdByte((byte)ResourceAccess.GetInt(1));
                }
                else
                {
                    PumpCommandSender.SendIdByte((byte)ResourceAccess.GetInt(4));
                }
                // Contains is a substring test on the machine name, so any machine whose name
                // includes this resource string gets the extra byte.
                if (Ixrora.Calibration.curr_calibration.machine.Contains(StringResources.LookupString(4627)))
                {
                    PumpCommandSender.SendByte((byte)ResourceAccess.GetInt(24));
                }
                // The (int) cast drops the fraction of the pulse time, so 12.7 becomes 12. The
                // logging at the end of the method reports this value.
                elapsedSeconds = (int)Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].TotalPulseTime;
                // Coil 1 is written and its frame sent before coil 2 is written, so the primary
                // frame always goes out ahead of the secondary. Time and delay are both truncated
                // by the uint cast.
                PulseController.WriteRanges((uint)Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].TotalPulseTime, (uint)Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Coil1_Delay);
                SendPrimaryFrame(PulseController.ExtractPayload());
                coil2Pulse.WriteRanges((uint)Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Coil2_TotalPulseTime, (uint)Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Coil2_Delay);
                SendSecondaryFrame(coil2Pulse.ExtractPayload());
            }
            else
            {
                // On the single coil path the ID byte is fixed. The extra byte needs both an
                // article code match and a machine substring match, while the dual coil path
                // checks only the machine.
                PumpCommandSender.SendIdByte((byte)ResourceAccess.GetInt(1));
                if (Ixrora.ParamDataInj.current_InjectorData.ArticleCode == StringResources.LookupString(4618) && Ixrora.Calibration.curr_calibration.machine.Contains(StringResources.LookupString(4627)))
                {
                    PumpCommandSender.SendByte((byte)ResourceAccess.GetInt(24));
                }
                elapsedSeconds = (int)Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].TotalPulseTime;
                // Injector type 4622 chooses WriteTail over WriteSegments. The same type string is
                // tested again below to choose among the filled payload branches.
                if (Ixrora.ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(4622))
                {
                    PulseController.WriteTail((uint)Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].TotalPulseTime);
                }
                else
                {
                    PulseController.WriteSegments((uint)Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].TotalPulseTime);
                }
                // The first matching branch wins. For this manufacturer and test code the plain
                // payload is sent, and then ApplyIsaVoltage runs with the set pressure.
                // ApplyIsaVoltage does nothing unless its own manufacturer and type strings match.
                if (Ixrora.ParamDataInj.current_InjectorData.Manufacturer == StringResources.LookupString(4612) && Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].CodeField == StringResources.LookupString(4858))
                {
                    SendPrimaryFrame(PulseController.ExtractPayload());
                    ApplyIsaVoltage(Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].SettedPressure);
                }
                else if (Ixrora.ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(4622) && Ixrora.ParamDataInj.current_InjectorData.Manufacturer == StringResources.LookupString(4612) && Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Pulser_HV != -1)
                {
                    int pulser_hv = Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Pulser_HV;
                    // In C#'s default unchecked context the (byte) cast keeps only the low 8 bits,
                    // so a Pulser_HV of 300 would be sent as 44.
                    SendPrimaryFrame(PulseController.ExtractPayloadFilled((byte)pulser_hv));
                }
                else if (Ixrora.ParamDataInj.current_InjectorData.Manufacturer == StringResources.LookupString(4612) && Ixrora.ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(4622))
                {
                    // The high pressure flag starts from resource int 1 and is replaced by
                    // resource int 4 only for test code 4862.
                    bool high_pressure = ResourceAccess.GetInt(1) != 0;
                    if (Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].CodeField == StringResources.LookupString(4862))
                    {
                        high_pressure = ResourceAccess.GetInt(4) != 0;
                    }
                    // ComputePressureCode returns its default byte unless its own manufacturer and
                    // type strings match. In that case the filled payload carries the default
                    // code.
                    byte pressure_code = ComputePressureCode(Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].SettedPressure, high_pressure);
                    SendPrimaryFrame(PulseController.ExtractPayloadFilled(pressure_code));
                }
                else
                {
                    SendPrimaryFrame(PulseController.ExtractPayload());
                }
            }
            // Both coil paths reach this point. The injection rate is truncated to ushort for the
            // frame. flowScale is a float division, so an InjectionRate of zero gives infinity or
            // NaN instead of an exception.
            SendInjectionRateFrame((ushort)Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].InjectionRate);
            InverterController.flowScale = ResourceAccess.GetFloat(84) / Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].InjectionRate;
        }
        else
        {
            // No pulse is loaded or written here. The status frame carries the flag from resource
            // int 1, and elapsedSeconds takes resource int 1 as its value.
            SendStatusFrame(ResourceAccess.GetInt(1) != 0);
            elapsedSeconds = ResourceAccess.GetInt(1);
        }
        // Both branches reach this logging, so the log and MainWindow.debug_information always
        // show the elapsedSeconds that was just set.
        LoggingSetup.LogInfo(StringResources.LookupString(4849) + elapsedSeconds.ToString());
        Ixrora.MainWindow.debug_information = StringResources.LookupString(4846) + elapsedSeconds.ToString();
    }
    /// <summary>
    /// Configura o pulso do injetor somando um deslocamento ao tempo total
    /// </summary>
    private void ConfigureInjectorPulseOffset(int offset)
    {
        // No Load call is made here, so this writes into whatever pulse PulseController holds from
        // an earlier ConfigureInjectorPulse for the current injector.
        float flt_TotalPulseTime = Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].TotalPulseTime;
        float milisecond = ResourceAccess.GetFloat(94);
        if (flt_TotalPulseTime > milisecond)
        {
            // The offset is added after truncation, so a pulse time of 12.7 with an offset of 3
            // gives 15. The sum must not be negative, because it is then cast to uint.
            elapsedSeconds = (int)Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].TotalPulseTime + offset;
            // The tail decision here uses type string 4839, not 4622 as in ConfigureInjectorPulse.
            bool use_tail = Ixrora.ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(4839);
            if (use_tail)
            {
                PulseController.WriteTail((uint)elapsedSeconds);
            }
            else
            {
                PulseController.WriteSegments((uint)elapsedSeconds);
            }
            SendPrimaryFrame(PulseController.ExtractPayload());
            // After the shifted pulse the status flag comes from resource int 4, while the
            // no-pulse path in ConfigureInjectorPulse uses resource int 1.
            SendStatusFrame(ResourceAccess.GetInt(4) != 0);
        }
        // At or below the threshold nothing is sent and elapsedSeconds keeps its previous value,
        // which is still logged with the offset.
        LoggingSetup.LogInfo(StringResources.LookupString(4829) + elapsedSeconds.ToString() + StringResources.LookupString(4810) + offset.ToString());
        Ixrora.MainWindow.debug_information = StringResources.LookupString(4802) + elapsedSeconds.ToString();
    }
    /// <summary>
    /// Returns the field's own list instance, so callers share it and any change they make is
    /// visible to this object.
    /// </summary>
    public List<Ixrora.ResultTestInj> GetInjectionResults()
    {
        return this.injectionResults;
    }
    public List<Ixrora.ResultTestPump> GetPumpResults()
    {
        return this.pumpResults;
    }
    public int GetTestIndex()
    {
        return this.CurrentTestIndex;
    }
    public byte GetCurrentMode()
    {
        return this.currentMode;
    }
    public string GetActiveStage()
    {
        return ActiveStage;
    }
    public string GetActiveProfile()
    {
        return ActiveProfile;
    }
    /// <summary>
    /// The state as GetCurrentMode reads it, ModeOne or ModeTwo, as text.
    /// </summary>
    public string GetConfState()
    {
        return currentMode.ToString();
    }
    /// <summary>
    /// Returns the same machine string that the Contains and equality tests in this class compare
    /// against.
    /// </summary>
    public string GetMachineType()
    {
        return Ixrora.Calibration.curr_calibration.machine;
    }
    /// <summary>
    /// Static, so it reads ActiveProfile and ActiveStage at class level. Resource int 4 decides the
    /// result only when both profile and stage match; every other case uses resource int 1.
    /// </summary>
    public static bool IsFastTestActive()
    {
        bool st_Profile = (ActiveProfile == StringResources.LookupString(4795));
        if (st_Profile && ActiveStage == StringResources.LookupString(4791))
        {
            return ResourceAccess.GetInt(4) != 0;
        }
        return ResourceAccess.GetInt(1) != 0;
    }
    /// <summary>
    /// CurrentTestIndex must be in range for the injector list when injectorTest is true, and for
    /// the pump list when it is false.
    /// </summary>
    public string GetMotorSpeedText(bool injectorTest)
    {
        if (injectorTest)
        {
            Ixrora.ParamDataInj.InjectorData.TestData dataTest = Ixrora.ParamDataInj.current_InjectorTestDataList[CurrentTestIndex];
            return dataTest.MotorSpeed.ToString();
        }
        else
        {
            Ixrora.ParamDataPump.PumpData.TestData dataTest = Ixrora.ParamDataPump.current_PumpTestDataList[CurrentTestIndex];
            return dataTest.MotorSpeed.ToString();
        }
    }
    /// <summary>
    /// Only the count is written with Interlocked.Exchange. The level is a plain write, so the pair
    /// is not updated as one atomic unit.
    /// </summary>
    private void SetPendingState(int count, int level)
    {
        System.Threading.Interlocked.Exchange(ref this.pendingCount, count);
        pendingLevel = level;
    }
    #endregion

    #region COMANDOS / VARIÁVEIS

    /// <summary>
    /// SendPrimaryFrame and SendSecondaryFrame differ only in the frame identifier string. The
    /// payload is passed through unchanged.
    /// </summary>
    private void SendPrimaryFrame(byte[] cmd)
    {
        Frame TIME_PULSE = new Frame(StringResources.LookupString(4768), cmd);
        Measurer.transmit_message_to_CAN(TIME_PULSE);
    }
    private void SendSecondaryFrame(byte[] cmd)
    {
        Frame TIME_PULSE = new Frame(StringResources.LookupString(4773), cmd);
        Measurer.transmit_message_to_CAN(TIME_PULSE);
    }
    /// <summary>
    /// The payload length comes from resource int 4. Only the element at index resource int 1 is
    /// set, to one of two resource values, and any other elements stay zero, as new arrays are
    /// zeroed.
    /// </summary>
    private void SendStatusFrame(bool cmd)
    {
        byte[] cmds = new byte[ResourceAccess.GetInt(4)];
        if (cmd)
        {
            cmds[ResourceAccess.GetInt(1)] = (byte)ResourceAccess.GetInt(4);
        }
        else
        {
            cmds[ResourceAccess.GetInt(1)] = (byte)ResourceAccess.GetInt(1);
        }
        Frame STATUS = new Frame(StringResources.LookupString(4762), cmds);
        Measurer.transmit_message_to_CAN(STATUS);
        // The CAN status frame is transmitted first. A false flag then also sends a pump stop, but
        // only when the inverter feature flags are active.
        if (InverterController.featureFlags.IsActive && !cmd)
        {
            PumpCommandSender.SendStopCommand();
        }
    }
    /// <summary>
    /// Starts from the calibration's general rt_threshold and replaces it with a per-channel value
    /// for two machine kinds. Each of those paths sends an offset and returns, while any other
    /// machine sends the plain value.
    /// </summary>
    private void ApplyRtThreshold()
    {
        short threshold = Ixrora.Calibration.curr_calibration.rt_threshold;
        if (InverterController.featureFlags.IsActive && Ixrora.Calibration.curr_calibration.machine.Contains(StringResources.LookupString(4767)))
        {
            PumpCommandSender.SendCodeByte(PumpCommandSender.Channel);
            byte channel = PumpCommandSender.Channel;
            // The channel minus resource int 4 picks one of four channel thresholds. Any other
            // difference leaves the general threshold in place, which is still sent as an offset.
            switch (channel - ResourceAccess.GetInt(4))
            {
                case 0:
                    threshold = Ixrora.Calibration.curr_calibration.rt_threshold_ch1;
                    break;
                case 1:
                    threshold = Ixrora.Calibration.curr_calibration.rt_threshold_ch2;
                    break;
                case 2:
                    threshold = Ixrora.Calibration.curr_calibration.rt_threshold_ch3;
                    break;
                case 3:
                    threshold = Ixrora.Calibration.curr_calibration.rt_threshold_ch4;
                    break;
            }
            PumpCommandSender.SendShortOffset(threshold);
            return;
        }
        // This is reached only when the first machine substring did not match, so a name
        // containing both strings uses the four-channel mapping.
        if (InverterController.featureFlags.IsActive && Ixrora.Calibration.curr_calibration.machine.Contains(StringResources.LookupString(4758)))
        {
            PumpCommandSender.SendCodeByte(PumpCommandSender.Channel);
            byte channel = PumpCommandSender.Channel;
            // This machine kind maps just two channel values. Any other channel keeps the general
            // threshold.
            if (channel == ResourceAccess.GetInt(4))
            {
                threshold = Ixrora.Calibration.curr_calibration.rt_threshold_ch1;
            }
            else if (channel == ResourceAccess.GetInt(3))
            {
                threshold = Ixrora.Calibration.curr_calibration.rt_threshold_ch2;
            }
            PumpCommandSender.SendShortOffset(threshold);
            return;
        }
        PumpCommandSender.SendShortValue(threshold);
    }
    private void SendInjectionRateFrame(ushort cmd)
    {
        byte[] cmds = new byte[ResourceAccess.GetInt(3)];
        // BitConverter.GetBytes on a ushort returns two bytes in the platform's byte order, given
        // by BitConverter.IsLittleEndian. The placement below therefore depends on that order.
        cmds = BitConverter.GetBytes(cmd);
        byte[] cmds_temp = new byte[ResourceAccess.GetInt(11)];
        {
            // The two rate bytes are copied to positions resource int 4 and resource int 3 of the
            // larger buffer. Every other position stays zero.
            cmds_temp[ResourceAccess.GetInt(4)] = cmds[ResourceAccess.GetInt(1)];
            cmds_temp[ResourceAccess.GetInt(3)] = cmds[ResourceAccess.GetInt(4)];
        };
        Frame FREQUENCY = new Frame(StringResources.LookupString(4749), cmds_temp);
        Measurer.transmit_message_to_CAN(FREQUENCY);
    }
    /// <summary>
    /// The order of sends is fixed. First come the optional vacuum and pressure messages, then an
    /// empty configuration frame, the status frame, the pump reset values and the calibration
    /// pairs, and last the optional reset, the timing byte and the enable flag.
    /// </summary>
    private void InitializeHardware()
    {
        // All three conditions must hold: low pressure control enabled, the pump's default vacuum
        // matching the resource string, and the pump mode equal to resource int 4.
        if (Ixrora.Calibration.curr_calibration.low_pressure_ctrl
            && Ixrora.ParamDataPump.current_PumpData.default_vacuum == StringResources.LookupString(4738)
            && PumpCommandSender.Mode == ResourceAccess.GetInt(4))
        {
            PumpCommandSender.SendRangeFlag(ResourceAccess.GetInt(4) != 0);
            SendVacuumMessage(ResourceAccess.GetInt(1) != 0);
        }
        // This is an exact equality on the machine name, unlike the substring tests used elsewhere
        // in this class.
        if (Ixrora.Calibration.curr_calibration.machine == StringResources.LookupString(4742))
        {
            SendPressureMessage(ResourceAccess.GetInt(1) != 0, ResourceAccess.GetFloat(9));
        }
        // This frame is built from the identifier alone, with no payload array.
        Frame CONFIGURATION = new Frame(StringResources.LookupString(4989));
        Measurer.transmit_message_to_CAN(CONFIGURATION);
        SendStatusFrame(ResourceAccess.GetInt(1) != 0);
        PumpCommandSender.SendNumericValue(ResourceAccess.GetInt(1));
        PumpCommandSender.SendScaledReading((ushort)ResourceAccess.GetInt(1));
        PumpCommandSender.SendInverterDefaults();
        RemainingTime = ResourceAccess.GetInt(1);
        SendCalibrationFrames();
        if (InverterController.featureFlags.IsActive)
        {
            PumpCommandSender.SendResetCommand();
        }
        PumpCommandSender.SendTimingByte((byte)ResourceAccess.GetInt(1));
        Ixrora.ParamDataInj.InjectorData injector = Ixrora.ParamDataInj.current_InjectorData;
        // The enable flag is sent only when the injector's DelayEnd equals resource int 4.
        if (injector.DelayEnd == ResourceAccess.GetInt(4))
        {
            PumpCommandSender.SendEnableFlag(ResourceAccess.GetInt(1) != 0);
        }
    }
    /// <summary>
    /// The payload length comes from resource int 3. param1 and param2 go to the positions given by
    /// resource ints 1 and 4, and any other bytes stay zero.
    /// </summary>
    private void SendParameterPair(byte param1, byte param2)
    {
        byte[] cmds = new byte[ResourceAccess.GetInt(3)];
        {
            cmds[ResourceAccess.GetInt(1)] = param1;
            cmds[ResourceAccess.GetInt(4)] = param2;
        };
        Frame LDC = new Frame(StringResources.LookupString(4978), cmds);
        Measurer.transmit_message_to_CAN(LDC);
    }
    /// <summary>
    /// Sends nine parameter frames in a fixed order. Each first byte is a resource integer, and
    /// every second byte is resource int 1.
    /// </summary>
    private void SendCalibrationFrames()
    {
        SendParameterPair((byte)ResourceAccess.GetInt(4), (byte)ResourceAccess.GetInt(1));
        SendParameterPair((byte)ResourceAccess.GetInt(3), (byte)ResourceAccess.GetInt(1));
        SendParameterPair((byte)ResourceAccess.GetInt(24), (byte)ResourceAccess.GetInt(1));
        SendParameterPair((byte)ResourceAccess.GetInt(42), (byte)ResourceAccess.GetInt(1));
        SendParameterPair((byte)ResourceAccess.GetInt(6), (byte)ResourceAccess.GetInt(1));
        SendParameterPair((byte)ResourceAccess.GetInt(43), (byte)ResourceAccess.GetInt(1));
        SendParameterPair((byte)ResourceAccess.GetInt(46), (byte)ResourceAccess.GetInt(1));
        SendParameterPair((byte)ResourceAccess.GetInt(47), (byte)ResourceAccess.GetInt(1));
        SendParameterPair((byte)ResourceAccess.GetInt(29), (byte)ResourceAccess.GetInt(1));
    }
    /// <summary>
    /// Splits IsaVoltage on a separator character and drops one entry counted from the end. It then
    /// fills IsaVoltages reading the list from its end, and sends the first entry as a piezo value
    /// only when it is not zero.
    /// </summary>
    private void ApplyIsaVoltage(int pressure)
    {
        // Runs only for one manufacturer and injector type pair. Otherwise IsaVoltages is left as
        // it was.
        if (Ixrora.ParamDataInj.current_InjectorData.Manufacturer == StringResources.LookupString(4983) && Ixrora.ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(4973))
        {
            // Any element of the separator array left unset holds '\0', and String.Split treats
            // every element of the array as a separator.
            char[] separator = new char[ResourceAccess.GetInt(4)];
            separator[ResourceAccess.GetInt(1)] = (char)ResourceAccess.GetInt(84);
            string[] voltages = Ixrora.ParamDataInj.current_InjectorData.IsaVoltage.Split(separator);
            List<string> list_temp = new List<string>(voltages);
            // RemoveAt throws ArgumentOutOfRangeException if the split yields too few entries for
            // the computed index.
            list_temp.RemoveAt(list_temp.Count - ResourceAccess.GetInt(4));
            voltages = list_temp.ToArray();
            IsaVoltages = new string[voltages.Length];
            for (int i = ResourceAccess.GetInt(1); i < voltages.Length; i += ResourceAccess.GetInt(4))
            {
                IsaVoltages[i] = voltages[voltages.Length - (ResourceAccess.GetInt(4) + i)];
            }
            // Convert.ToByte throws FormatException for non-numeric text and OverflowException
            // above 255, so each IsaVoltage entry must hold a byte-sized number.
            byte voltage = Convert.ToByte(IsaVoltages[ResourceAccess.GetInt(1)]);
            if (voltage != 0)
            {
                // The voltage is passed to PulseController.ComputeRate, and the result goes to
                // SendPiezoValue together with the original voltage and two flags from resource
                // int 4.
                float complemento = PulseController.ComputeRate((float)voltage);
                voltage = PumpCommandSender.SendPiezoValue(voltage, ResourceAccess.GetInt(4) != 0, ResourceAccess.GetInt(4) != 0, complemento);
            }
        }
    }
    /// <summary>
    /// Returns the default byte from resource int 1 unless both the manufacturer and the injector
    /// type strings match. Only then is the ISA table lookup done.
    /// </summary>
    private byte ComputePressureCode(int pressure, bool value_high_press)
    {
        byte result = (byte)ResourceAccess.GetInt(1);
        if (Ixrora.ParamDataInj.current_InjectorData.Manufacturer == StringResources.LookupString(4963))
        {
            if (Ixrora.ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(4953))
            {
                result = ComputeIsaCode(pressure);
            }
        }
        return result;
    }
    private byte ComputeIsaCode(int value)
    {
        byte result = (byte)ResourceAccess.GetInt(1);
        // Integer division truncates, so the pressure is reduced to whole steps of resource int 46
        // before it is compared with the table pressures.
        value = value / ResourceAccess.GetInt(46);
        char[] separator = new char[ResourceAccess.GetInt(4)];
        separator[ResourceAccess.GetInt(1)] = (char)ResourceAccess.GetInt(84);
        string[] isaLevels = Ixrora.ParamDataInj.current_InjectorData.IsaLevel.Split(separator);
        byte column = (byte)ResourceAccess.GetInt(1);
        bool label_found = (byte)ResourceAccess.GetInt(1) != 0;
        // When the first two level entries are equal and match CurrentLabel, the column is fixed
        // at resource int 12 and no search runs.
        if (isaLevels[ResourceAccess.GetInt(1)] == isaLevels[ResourceAccess.GetInt(4)] && CurrentLabel == isaLevels[ResourceAccess.GetInt(1)])
        {
            column = (byte)ResourceAccess.GetInt(12);
            label_found = (byte)ResourceAccess.GetInt(4) != 0;
        }
        else
        {
            // Otherwise the column counts the entries before the first entry equal to
            // CurrentLabel. If none matches, label_found stays at its default.
            for (int i = ResourceAccess.GetInt(1); i < isaLevels.Length; i += ResourceAccess.GetInt(4))
            {
                if (isaLevels[i] == CurrentLabel)
                {
                    label_found = (byte)ResourceAccess.GetInt(4) != 0;
                    break;
                }
                column = (byte)(column + ResourceAccess.GetInt(4));
            }
        }
        // Returns early, before any voltage table is parsed, so a missing label never reaches the
        // Convert calls below.
        if (!label_found || CurrentLabel == "")
        {
            return result;
        }
        // Each pressure string is split by Serializer.SplitFields with the same two delimiter
        // strings. The first field is that table's pressure, and the second is a
        // separator-delimited list indexed by column.
        IEnumerable<string> lowFields = Serializer.SplitFields(Ixrora.ParamDataInj.current_InjectorData.IsaVoltageLowPressure, StringResources.LookupString(4959), StringResources.LookupString(4945));
        IEnumerable<string> midFields = Serializer.SplitFields(Ixrora.ParamDataInj.current_InjectorData.IsaVoltageMidPressure, StringResources.LookupString(4959), StringResources.LookupString(4945));
        IEnumerable<string> nominalFields = Serializer.SplitFields(Ixrora.ParamDataInj.current_InjectorData.IsaVoltageNominalPressure, StringResources.LookupString(4959), StringResources.LookupString(4945));
        byte value_low = (byte)ResourceAccess.GetInt(1);
        byte value_bar = (byte)ResourceAccess.GetInt(1);
        byte value_nominal = (byte)ResourceAccess.GetInt(1);
        // Each array holds resource int 3 entries. More fields than that makes the foreach
        // assignment throw IndexOutOfRangeException, and fewer leaves the second entry null for
        // the Split call.
        string[] isaVLP = new string[ResourceAccess.GetInt(3)];
        string[] isaVMP = new string[ResourceAccess.GetInt(3)];
        string[] isaVNP = new string[ResourceAccess.GetInt(3)];
        byte count = (byte)ResourceAccess.GetInt(1);
        foreach (string item in lowFields)
        {
            isaVLP[count] = item;
            count = (byte)(count + ResourceAccess.GetInt(4));
        }
        value_low = Convert.ToByte(isaVLP[ResourceAccess.GetInt(1)]);
        string[] regIsaLP = isaVLP[ResourceAccess.GetInt(4)].Split(separator);
        count = (byte)ResourceAccess.GetInt(1);
        foreach (string item in midFields)
        {
            isaVMP[count] = item;
            count = (byte)(count + ResourceAccess.GetInt(4));
        }
        // Only the mid pressure may be empty. An empty low or nominal pressure makes
        // Convert.ToByte throw FormatException.
        if (isaVMP[ResourceAccess.GetInt(1)] != "")
        {
            value_bar = Convert.ToByte(isaVMP[ResourceAccess.GetInt(1)]);
        }
        string[] regIsaMP = isaVMP[ResourceAccess.GetInt(4)].Split(separator);
        count = (byte)ResourceAccess.GetInt(1);
        foreach (string item in nominalFields)
        {
            isaVNP[count] = item;
            count = (byte)(count + ResourceAccess.GetInt(4));
        }
        value_nominal = Convert.ToByte(isaVNP[ResourceAccess.GetInt(1)]);
        string[] regIsaNP = isaVNP[ResourceAccess.GetInt(4)].Split(separator);
        // Branch order matters. A value at or below the low pressure takes the low entry directly,
        // and a value at or above nominal takes the nominal entry before the mid cases. With no mid pressure,
        // the last branch draws one line from low to nominal.
        if (value <= value_low)
        {
            // A column beyond the end of the selected list throws IndexOutOfRangeException.
            result = Convert.ToByte(regIsaLP[column]);
        }
        else if (value >= value_nominal)
        {
            result = Convert.ToByte(regIsaNP[column]);
        }
        else if (value == value_bar)
        {
            result = Convert.ToByte(regIsaMP[column]);
        }
        else if (value > value_low && value < value_bar)
        {
            // Math.Round uses banker's rounding by default, so an interpolated 2.5 becomes 2 and
            // 3.5 becomes 4 before the byte cast.
            result = (byte)Math.Round(Serializer.Interpolation.Linear(value, value_low, value_bar, Convert.ToByte(regIsaLP[column]), Convert.ToByte(regIsaMP[column])));
        }
        else if (value > value_bar && value < value_nominal && value_bar != 0)
        {
            result = (byte)Math.Round(Serializer.Interpolation.Linear(value, value_bar, value_nominal, Convert.ToByte(regIsaMP[column]), Convert.ToByte(regIsaNP[column])));
        }
        else if (value_bar == 0)
        {
            result = (byte)Math.Round(Serializer.Interpolation.Linear(value, value_low, value_nominal, Convert.ToByte(regIsaLP[column]), Convert.ToByte(regIsaNP[column])));
        }
        return result;
    }
    private bool TryAdjustStep(string mode, string testName, float measured, float upper, float lower, float nominalFlow)
    {
        // Every failure path below sets success to false and resets CodingSampleIndex to resource
        // int 1, so the next call starts a new sequence.
        bool success = ResourceAccess.GetInt(4) != 0;
        int correction = ResourceAccess.GetInt(1);
        // Below the resource threshold the flow is not fitted. The correction is the stored time
        // for the current sample plus a fixed offset, checked only against the limit for this
        // test. This path returns without advancing CodingSampleIndex.
        if (measured < ResourceAccess.GetFloat(94))
        {
            // CodingTimes is indexed by CodingSampleIndex, so the current sample's time must
            // already be stored.
            correction = CodingTimes[CodingSampleIndex] + ResourceAccess.GetInt(55);
            LastCorrection = correction;
            if (mode == StringResources.LookupString(4947))
            {
                // Mode 4947 uses ComputeStepLimit and mode 4927 uses LookupStepLimit. The same
                // mode split appears again at the first sample below.
                if (correction > ComputeStepLimit(testName, measured, upper, lower))
                {
                    LoggingSetup.LogInfo(StringResources.LookupString(4950));
                    success = ResourceAccess.GetInt(1) != 0;
                    CodingSampleIndex = (byte)ResourceAccess.GetInt(1);
                    return success;
                }
                StepIndicator = (byte)ResourceAccess.GetInt(3);
            }
            else if (mode == StringResources.LookupString(4927))
            {
                if (correction > LookupStepLimit(testName, measured, upper, lower))
                {
                    LoggingSetup.LogInfo(StringResources.LookupString(4950));
                    success = ResourceAccess.GetInt(1) != 0;
                    CodingSampleIndex = (byte)ResourceAccess.GetInt(1);
                    return success;
                }
                StepIndicator = (byte)ResourceAccess.GetInt(3);
            }
            // A mode that matches neither name returns here with StepIndicator and CodingSampleIndex
            // untouched.
            return success;
        }
        // The first sample has no flow history to fit, so the correction is a fraction of the
        // limit for the test. It is positive when the flow is below the band and negated when
        // above it, and inside the band it keeps the default.
        if (CodingSampleIndex == 0)
        {
            // A first sample inside the band leaves the correction at its default and still goes
            // on to advance the index.
            if (measured < lower)
            {
                if (mode == StringResources.LookupString(4947))
                {
                    // stepLimit is a field, so the value set here at the first sample is also the
                    // limit for clamping later samples. If the first sample was inside the band,
                    // those samples use a value from an earlier sequence.
                    stepLimit = ComputeStepLimit(testName, measured, upper, lower);
                }
                else if (mode == StringResources.LookupString(4927))
                {
                    stepLimit = LookupStepLimit(testName, measured, upper, lower);
                }
                // Integer division truncates toward zero. When mode matches neither name,
                // stepLimit keeps its value from an earlier call.
                correction = stepLimit / ResourceAccess.GetInt(3);
            }
            if (measured > upper)
            {
                if (mode == StringResources.LookupString(4947))
                {
                    stepLimit = ComputeStepLimit(testName, measured, upper, lower);
                }
                else if (mode == StringResources.LookupString(4927))
                {
                    stepLimit = LookupStepLimit(testName, measured, upper, lower);
                }
                // Above the band the divisor depends on whether measured reaches a second resource
                // threshold, so a different fraction of stepLimit is used.
                if (measured >= ResourceAccess.GetFloat(1))
                {
                    // Integer division then negation: with a stepLimit of 7 and a divisor of 2 the
                    // correction is 3, which becomes -3.
                    correction = stepLimit / ResourceAccess.GetInt(3);
                    correction *= -1;
                }
                else
                {
                    correction = stepLimit / ResourceAccess.GetInt(12);
                    correction *= -1;
                }
            }
        }
        else
        {
            // A peak or minimum index equal to resource int 6 marks a failed search. In that case
            // the previous and current samples are used as the two interpolation points.
            int peak = FindPeakIndex(nominalFlow);
            int minimum = FindMinimumIndex(nominalFlow);
            if (peak == ResourceAccess.GetInt(6))
            {
                LoggingSetup.LogTrace(StringResources.LookupString(4914));
            }
            if (minimum == ResourceAccess.GetInt(6))
            {
                LoggingSetup.LogTrace(StringResources.LookupString(4899));
            }
            if (peak == ResourceAccess.GetInt(6) || minimum == ResourceAccess.GetInt(6))
            {
                peak = CodingSampleIndex - ResourceAccess.GetInt(4);
                minimum = CodingSampleIndex;
            }
            // Math.Ceiling rounds toward positive infinity, so 4.2 becomes 5 and -4.2 becomes -4.
            correction = (int)Math.Ceiling(Serializer.Interpolation.Linear(nominalFlow, CodingFlows[peak], CodingFlows[minimum], CodingTimes[peak], CodingTimes[minimum]));
            LoggingSetup.LogTrace(StringResources.LookupString(4885) + nominalFlow.ToString()
                + StringResources.LookupString(4878) + CodingFlows[peak].ToString()
                + StringResources.LookupString(4878) + CodingFlows[minimum].ToString()
                + StringResources.LookupString(4878) + CodingTimes[peak].ToString()
                + StringResources.LookupString(4878) + CodingTimes[minimum].ToString()
                + StringResources.LookupString(4864) + LastCorrection.ToString());
            // Both absolute values follow the sign of the new correction. With a correction of -5
            // and a LastCorrection of 3, abs_last becomes -3, which cannot equal stepLimit.
            int abs_correction = ResourceAccess.GetInt(1);
            int abs_last = ResourceAccess.GetInt(1);
            if (correction < ResourceAccess.GetInt(1))
            {
                abs_correction = correction * -1;
                abs_last = LastCorrection * -1;
            }
            else
            {
                abs_correction = correction;
                abs_last = LastCorrection;
            }
            // A step larger than the limit is clamped to stepLimit with the sign of the previous
            // correction. It fails instead when the sample count has reached its maximum or the
            // previous step was already at the limit.
            if (abs_correction > stepLimit || CodingSampleIndex >= ResourceAccess.GetInt(6))
            {
                if (CodingSampleIndex >= ResourceAccess.GetInt(6))
                {
                    success = ResourceAccess.GetInt(1) != 0;
                }
                else if (abs_last == stepLimit)
                {
                    success = ResourceAccess.GetInt(1) != 0;
                }
                else if (LastCorrection < ResourceAccess.GetInt(1))
                {
                    correction = stepLimit;
                    correction *= -1;
                }
                else
                {
                    correction = stepLimit;
                }
            }
        }
        // A failure returns before the correction is logged or stored, so LastCorrection and
        // StepIndicator keep their previous values.
        if (!success)
        {
            LoggingSetup.LogInfo(StringResources.LookupString(5104));
            CodingSampleIndex = (byte)ResourceAccess.GetInt(1);
            return success;
        }
        // The index advances only after a successful step. For this mode and the two test names
        // below, reaching the given count turns the result into a failure, but the correction is
        // still logged and stored.
        CodingSampleIndex = (byte)(CodingSampleIndex + ResourceAccess.GetInt(4));
        // The sample count cap applies only to mode 4927 and the two test names below. Other modes
        // and names may continue until the general limit of resource int 6.
        if (mode == StringResources.LookupString(4927))
        {
            if (testName == StringResources.LookupString(5112) || testName == StringResources.LookupString(5116))
            {
                if (CodingSampleIndex >= ResourceAccess.GetInt(3))
                {
                    success = ResourceAccess.GetInt(1) != 0;
                    LoggingSetup.LogInfo(StringResources.LookupString(5104));
                    CodingSampleIndex = (byte)ResourceAccess.GetInt(1);
                }
            }
        }
        LoggingSetup.LogTrace(StringResources.LookupString(5075) + mode
            + StringResources.LookupString(4878) + testName
            + StringResources.LookupString(5062) + correction.ToString());
        // LastCorrection and StepIndicator change only when the flow is outside the band, and
        // StepIndicator differs for a low and a high flow. If lower exceeds upper both blocks run and
        // the second wins.
        if (measured < lower)
        {
            LastCorrection = correction;
            StepIndicator = (byte)ResourceAccess.GetInt(3);
        }
        if (measured > upper)
        {
            LastCorrection = correction;
            StepIndicator = (byte)ResourceAccess.GetInt(4);
        }
        return success;
    }
    /// <summary>
    /// Returns the step limit for a test name, from separate tables for a flow below and above the
    /// band. A flow inside the band, or a name in neither table, gives the default. The (int) cast
    /// drops the fraction, so 12.9 becomes 12.
    /// </summary>
    private int ComputeStepLimit(string testName, float measured, float upper, float lower)
    {
        // The below-band and above-band blocks are separate if statements. If lower exceeds upper,
        // both run and the above-band value is returned.
        int limit = ResourceAccess.GetInt(1);
        // A test name missing from the tables returns resource float 9 truncated, not the value of
        // limit set on the line above.
        float selected = ResourceAccess.GetFloat(9);
        if (measured < lower)
        {
            if (testName == StringResources.LookupString(5053))
            {
                selected = ResourceAccess.GetFloat(20);
            }
            else if (testName == StringResources.LookupString(5041))
            {
                selected = ResourceAccess.GetFloat(353);
            }
            else if (testName == StringResources.LookupString(5045))
            {
                selected = ResourceAccess.GetFloat(20);
            }
            else if (testName == StringResources.LookupString(5033))
            {
                selected = ResourceAccess.GetFloat(353);
            }
            else if (testName == StringResources.LookupString(5037))
            {
                selected = ResourceAccess.GetFloat(18);
            }
            else if (testName == StringResources.LookupString(5025))
            {
                selected = ResourceAccess.GetFloat(0);
            }
            else if (testName == StringResources.LookupString(5029))
            {
                selected = ResourceAccess.GetFloat(16);
            }
            else if (testName == StringResources.LookupString(5017))
            {
                selected = ResourceAccess.GetFloat(0);
            }
            limit = (int)selected;
        }
        // Above the band, six of the eight names share resource float 352. Only names 5037 and
        // 5029 have their own entries.
        if (measured > upper)
        {
            if (testName == StringResources.LookupString(5053))
            {
                selected = ResourceAccess.GetFloat(352);
            }
            else if (testName == StringResources.LookupString(5041))
            {
                selected = ResourceAccess.GetFloat(352);
            }
            else if (testName == StringResources.LookupString(5045))
            {
                selected = ResourceAccess.GetFloat(352);
            }
            else if (testName == StringResources.LookupString(5033))
            {
                selected = ResourceAccess.GetFloat(352);
            }
            else if (testName == StringResources.LookupString(5037))
            {
                selected = ResourceAccess.GetFloat(354);
            }
            else if (testName == StringResources.LookupString(5025))
            {
                selected = ResourceAccess.GetFloat(352);
            }
            else if (testName == StringResources.LookupString(5029))
            {
                selected = ResourceAccess.GetFloat(355);
            }
            else if (testName == StringResources.LookupString(5017))
            {
                selected = ResourceAccess.GetFloat(352);
            }
            // The float is truncated toward zero, so a negative table value such as -3.7 becomes
            // -3.
            limit = (int)selected;
        }
        return limit;
    }
    #endregion
}
