/*
 * Advances an injector test bench by one step on each call to RunStateMachine. Each call takes the
 * current readings, counts down three wait counters, and then acts on TestState, with SubState and
 * CodingPhase choosing the step inside the measuring and coding states. Its waits are early
 * returns that are checked again on the next call against RemainingTime, RetryCount, PauseCounter,
 * pump speed or injector temperature, so progress depends on repeated calls. Commands go out
 * through PumpCommandSender, PulseController and the class's own frame senders. Measurements come
 * from Measurer, and outcomes are written to injectionResults[ResultIndex],
 * Entries[CurrentTestIndex] and statusText. Case 0 picks the next test or starts a cycle toward
 * cooling_pressure, case 1 waits for the speed to settle, case 2 measures, grades and codes, case
 * 4 holds until the injector cools below cooling_low, and case 3 posts a message once RetryCount
 * runs out.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Ixrora;

internal partial class CivDataGrid
{
    /// <summary>
    /// Performs one step and returns. Nothing here loops or blocks on hardware, so every wait is an
    /// early return that is checked again on a later call. Readings are fetched once, before the
    /// switch, and the same snapshot is used by the speed checks in cases 1 and 4 and by the intake
    /// check in case 2.
    /// </summary>
    private void RunStateMachine()
    {
        InverterController.InverterReadings readings = Measurer.GetReadings();
        // Each counter is reduced by the GetInt(4) step once per call, but only while it is above
        // the GetInt(1) floor. A counter at or below that floor is left alone. The decrement runs
        // before the switch, so a counter that a state arms during this call is first reduced at
        // the top of the next call, before any state checks it.
        if (RetryCount > ResourceAccess.GetInt(1))
        {
            RetryCount -= ResourceAccess.GetInt(4);
        }
        if (RemainingTime > ResourceAccess.GetInt(1))
        {
            RemainingTime -= ResourceAccess.GetInt(4);
        }
        if (PauseCounter > ResourceAccess.GetInt(1))
        {
            PauseCounter -= ResourceAccess.GetInt(4);
        }
        // TestState values handled here are 0, 5, 1, 2, 4 and 3. Any other value falls to the
        // default and does nothing, so the method makes no progress from such a state.
        switch (TestState)
        {
            case 0:
            {
                // These step flags are reset to the GetInt(1) value on every pass through case 0,
                // including passes that return early for the cooling or pause checks.
                IsStepComplete = (ResourceAccess.GetInt(1) != 0);
                StepIndicator = (byte)ResourceAccess.GetInt(1);
                // The temperature is rounded to GetInt(4) decimal places with Math.Round's default
                // to-even midpoint rule. The same rounding is applied to the stored inj_temp and
                // tank_temp and in case 4, so every threshold comparison sees values of the same
                // precision.
                float temperature = (float)Math.Round((double)Measurer.GetInjectorTemperature(), ResourceAccess.GetInt(4));
                // ResetReadings runs on every pass through case 0, after the temperature is read
                // and before any branch is taken.
                Measurer.ResetReadings();
                // The cooling check comes before the PauseCounter test, so a hot injector from
                // manufacturer 3466 starts a cycle even while a pause is counting down. It needs a
                // non-null CurrentInjectorResult, because case 4 reads its channel. Example: with
                // cooling_high at 60.0, a rounded reading of 60.1 enters the cycle and 60.0 does
                // not, because the test is strictly greater than.
                if (temperature > Calibration.curr_calibration.cooling_high && ParamDataInj.current_InjectorData.Manufacturer == StringResources.LookupString(3466) && CurrentInjectorResult != null)
                {
                    statusText = (string)Application.Current.Resources[StringResources.LookupString(3456)];
                    TestState = (byte)ResourceAccess.GetInt(12);
                    // SubState is set to the GetInt(11) value, which is the first value case 4
                    // matches when it sends the channel and pump frames. The triggering
                    // temperature is logged after message 2680.
                    SubState = (byte)ResourceAccess.GetInt(11);
                    LoggingSetup.LogInfo(StringResources.LookupString(2680) + temperature.ToString());
                    return;
                }
                // No new test is selected while PauseCounter is nonzero. The branches that finish
                // a test set PauseCounter to GetInt(3), which holds off the next selection until
                // the counter has been reduced.
                if (PauseCounter != 0)
                {
                    return;
                }
                // SelectInjectorTest supplies the next result record. Its testName is read without
                // a null check on the record itself. A null testName, or a set IsAborted, ends the
                // run.
                CurrentInjectorResult = SelectInjectorTest();
                if (CurrentInjectorResult.testName == null || IsAborted)
                {
                    // To end the run, the state moves to GetInt(11), ComputeAverageResponseTime
                    // runs, and the previous record's newcode, if there is one, is appended to the
                    // status text.
                    TestState = (byte)ResourceAccess.GetInt(11);
                    statusText = (string)Application.Current.Resources[StringResources.LookupString(2662)];
                    ComputeAverageResponseTime(ResourceAccess.GetInt(1) != 0);
                    // The record read is ResultIndex minus the GetInt(4) step, so ResultIndex must
                    // be at least that step here or the array index is out of range. Only a
                    // non-empty newcode is appended; an empty one leaves statusText as resource
                    // text 2662.
                    if (injectionResults[ResultIndex - ResourceAccess.GetInt(4)].newcode != "")
                    {
                        // The array has GetInt(10) slots and five of them are filled.
                        // string.Concat treats an unfilled null slot as empty, so the pieces (the
                        // status, separator 2655, resource 2641, separator 2655 again and the
                        // code) appear in the order of their slot indices.
                        string[] parts = new string[ResourceAccess.GetInt(10)];
                        parts[ResourceAccess.GetInt(1)] = statusText;
                        parts[ResourceAccess.GetInt(4)] = StringResources.LookupString(2655);
                        parts[ResourceAccess.GetInt(3)] = (string)Application.Current.Resources[StringResources.LookupString(2641)];
                        parts[ResourceAccess.GetInt(11)] = StringResources.LookupString(2655);
                        parts[ResourceAccess.GetInt(12)] = injectionResults[ResultIndex - ResourceAccess.GetInt(4)].newcode;
                        statusText = string.Concat(parts);
                    }
                    // RetryCount is armed here, and case 3 waits on it before queueing its
                    // message.
                    RetryCount = ResourceAccess.GetInt(4);
                    // The path to SaveInjectorResults requires IsAborted to be clear. A run that
                    // ends through an abort therefore returns without saving.
                    if (IsAborted)
                    {
                        return;
                    }
                    SaveInjectorResults();
                    return;
                }
                // The current result row is flagged for highlighting before ApplyTestSettings
                // configures the bench for the test at CurrentTestIndex.
                injectionResults[ResultIndex].IsHighlighted = (ResourceAccess.GetInt(4) != 0);
                ApplyTestSettings();
                // Machines whose name contains 2646 need a motor speed step first. The status
                // shows the speed text, and the state moves to GetInt(10) without starting the
                // test. If CurrentMotorSpeed already equals the test's MotorSpeed,
                // IsSpeedChangePending takes the GetInt(4) value and no warning is shown.
                // Otherwise ShowWarning runs and the flag takes the GetInt(1) value. Case 5 starts
                // the test only when the flag is true.
                if (Calibration.curr_calibration.machine.Contains(StringResources.LookupString(2646)))
                {
                    statusText = string.Concat((string)Application.Current.Resources[StringResources.LookupString(2636)], GetMotorSpeedText(ResourceAccess.GetInt(4) != 0), StringResources.LookupString(2630));
                    TestState = (byte)ResourceAccess.GetInt(10);
                    if (CurrentMotorSpeed == ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].MotorSpeed)
                    {
                        IsSpeedChangePending = (ResourceAccess.GetInt(4) != 0);
                        return;
                    }
                    ShowWarning(ResourceAccess.GetInt(4) != 0);
                    IsSpeedChangePending = (ResourceAccess.GetInt(1) != 0);
                    return;
                }
                IsRunning = (ResourceAccess.GetInt(1) != 0);
                // This timing rule is shared with case 5 and case 1: a nonzero AdjustingTime takes
                // precedence over TestTime. Example: AdjustingTime 0 with TestTime 30 gives
                // RemainingTime 30, while AdjustingTime 5 gives 5 whatever TestTime is.
                if (ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].AdjustingTime == 0)
                {
                    RemainingTime = ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].TestTime;
                }
                else
                {
                    RemainingTime = ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].AdjustingTime;
                }
                // ComputeFlowLimits runs on each test start, here and in case 5, after
                // RemainingTime is set and before the state changes.
                ComputeFlowLimits();
                statusText = (string)Application.Current.Resources[StringResources.LookupString(2619)];
                TestState = (byte)ResourceAccess.GetInt(4);
                // The log line joins message 2614, the injector model, message 2599 and the
                // channel number of the selected result.
                LoggingSetup.LogInfo(StringResources.LookupString(2614) + ParamDataInj.current_InjectorData.Model + StringResources.LookupString(2599) + CurrentInjectorResult.channel.ToString());
                // LastError is cleared only when MainWindow.credit_device is set. On other devices
                // it keeps its earlier value.
                if (!MainWindow.credit_device)
                {
                    return;
                }
                LastError = "";
                return;
            }
            case 5:
            {
                // This case continues a start that case 0 deferred for a motor speed change, and
                // it returns until IsSpeedChangePending is true. It then records the test's
                // MotorSpeed as CurrentMotorSpeed, so a later start in case 0 with the same speed
                // skips the warning. The flag is reset and the same start steps as case 0 follow.
                if (!IsSpeedChangePending)
                {
                    return;
                }
                CurrentMotorSpeed = ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].MotorSpeed;
                IsSpeedChangePending = (ResourceAccess.GetInt(1) != 0);
                IsRunning = (ResourceAccess.GetInt(1) != 0);
                if (ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].AdjustingTime == 0)
                {
                    RemainingTime = ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].TestTime;
                }
                else
                {
                    RemainingTime = ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].AdjustingTime;
                }
                ComputeFlowLimits();
                statusText = (string)Application.Current.Resources[StringResources.LookupString(2619)];
                TestState = (byte)ResourceAccess.GetInt(4);
                // The log line is the same one case 0 writes when it starts a test directly.
                LoggingSetup.LogInfo(StringResources.LookupString(2614) + ParamDataInj.current_InjectorData.Model + StringResources.LookupString(2599) + CurrentInjectorResult.channel.ToString());
                return;
            }
            case 1:
            {
                // The state waits for readings.rpmAverage to lie within GetInt(7) of the test's
                // SettedPressure, bounds included. Example: with SettedPressure 1000 and that
                // tolerance written as W, averages from 1000 − W through 1000 + W are accepted,
                // and anything else falls to the timeout check below.
                if (readings.rpmAverage >= ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].SettedPressure - ResourceAccess.GetInt(7) && readings.rpmAverage <= ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].SettedPressure + ResourceAccess.GetInt(7))
                {
                    // Measurement type 2580 sends the pump status frame with the GetInt(1) flag,
                    // the mode frame with GetInt(4), and sets profile 2574. Every other type sends
                    // the status frame with GetInt(4), may send the enable flag, picks the mode
                    // frame flag by whether the test name contains 2811, and sets profile 2815.
                    if (ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Measurement == StringResources.LookupString(2580))
                    {
                        PumpCommandSender.SendStatusFrame(ResourceAccess.GetInt(1) != 0);
                        PumpCommandSender.SendModeFrame(ResourceAccess.GetInt(4) != 0);
                        ActiveProfile = StringResources.LookupString(2574);
                    }
                    else
                    {
                        PumpCommandSender.SendStatusFrame(ResourceAccess.GetInt(4) != 0);
                        // The enable flag is sent only when the injector's DelayEnd equals
                        // GetInt(4). The same DelayEnd test also forces the start command below
                        // when the inverter feature is active.
                        if (ParamDataInj.current_InjectorData.DelayEnd == ResourceAccess.GetInt(4))
                        {
                            PumpCommandSender.SendEnableFlag(ResourceAccess.GetInt(4) != 0);
                        }
                        if (ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name.Contains(StringResources.LookupString(2811)))
                        {
                            PumpCommandSender.SendModeFrame(ResourceAccess.GetInt(4) != 0);
                        }
                        else
                        {
                            PumpCommandSender.SendModeFrame(ResourceAccess.GetInt(1) != 0);
                        }
                        ActiveProfile = StringResources.LookupString(2815);
                    }
                    // With the inverter feature active, tests named with 2794 or 2811, or
                    // injectors whose DelayEnd matches, get an explicit start command, and
                    // UseMeasurementTimer takes the GetInt(1) value. Other tests take it from
                    // GetInt(4). When the feature is inactive, UseMeasurementTimer keeps the value
                    // it already had.
                    if (InverterController.featureFlags.IsActive)
                    {
                        if (ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name.Contains(StringResources.LookupString(2794)) || ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name.Contains(StringResources.LookupString(2811)) || ParamDataInj.current_InjectorData.DelayEnd == ResourceAccess.GetInt(4))
                        {
                            PumpCommandSender.SendStartCommand();
                            UseMeasurementTimer = (ResourceAccess.GetInt(1) != 0);
                        }
                        else
                        {
                            UseMeasurementTimer = (ResourceAccess.GetInt(4) != 0);
                        }
                    }
                    // LastCorrection is reset at the start of each measured test. Case 2 stores it
                    // with each coding sample and in time_correction.
                    LastCorrection = ResourceAccess.GetInt(1);
                    // This SendStatusFrame is the class's own method, not PumpCommandSender's. It
                    // runs here only when TotalPulseTime exceeds the GetFloat(94) threshold.
                    if (ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].TotalPulseTime > ResourceAccess.GetFloat(94))
                    {
                        SendStatusFrame(ResourceAccess.GetInt(4) != 0);
                    }
                    // There are three ways forward. Coding mode 2787 with CodeField 2777 resets
                    // CodingPhase and sets SubState to GetInt(3), leaving RemainingTime as it was.
                    // Otherwise SubState becomes GetInt(4) with TestTime when AdjustingTime is 0,
                    // or GetInt(1) with AdjustingTime, which matches the precedence used in case
                    // 0.
                    if (CodingMode == StringResources.LookupString(2787) && ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].CodeField == StringResources.LookupString(2777))
                    {
                        CodingPhase = (byte)ResourceAccess.GetInt(1);
                        TestState = (byte)ResourceAccess.GetInt(3);
                        SubState = (byte)ResourceAccess.GetInt(3);
                    }
                    else if (ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].AdjustingTime == 0)
                    {
                        RemainingTime = ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].TestTime;
                        TestState = (byte)ResourceAccess.GetInt(3);
                        SubState = (byte)ResourceAccess.GetInt(4);
                        IsAdjusting = (ResourceAccess.GetInt(1) != 0);
                        // On the path without an adjustment, the status is the test name,
                        // separator 2655 and resource text 2781.
                        statusText = ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name + StringResources.LookupString(2655) + (string)Application.Current.Resources[StringResources.LookupString(2781)];
                    }
                    else
                    {
                        RemainingTime = ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].AdjustingTime;
                        TestState = (byte)ResourceAccess.GetInt(3);
                        SubState = (byte)ResourceAccess.GetInt(1);
                        statusText = (string)Application.Current.Resources[StringResources.LookupString(2774)];
                    }
                    IsStepComplete = (ResourceAccess.GetInt(4) != 0);
                    return;
                }
                // Outside the window, the state waits while RemainingTime, armed when the test
                // started in case 0 or 5, is nonzero. A test whose name contains 2811 has no
                // timeout here and keeps waiting for the speed window.
                if (RemainingTime != 0 || ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name.Contains(StringResources.LookupString(2811)))
                {
                    return;
                }
                // On timeout, the run is marked aborted, the result gets 2744 and the state moves
                // to GetInt(1). With IsAborted set, case 0 later ends the run without
                // SaveInjectorResults.
                IsAborted = (ResourceAccess.GetInt(4) != 0);
                statusText = (string)Application.Current.Resources[StringResources.LookupString(2767)];
                TestState = (byte)ResourceAccess.GetInt(1);
                injectionResults[ResultIndex].result = StringResources.LookupString(2744);
                return;
            }
            case 2:
                // SubState picks the phase of a measured test. Values 0 and 1 are the timed
                // measuring paths, and 2 steps through the Isa voltage table under CodingPhase.
                // Any other SubState does nothing.
                switch (SubState)
                {
                    case 0:
                    {
                        // When the wait ends, measurement starts and SubState moves on. In timer
                        // mode RemainingTime is not armed again here; it is set to MeasurementTime
                        // only when UseMeasurementTimer is false.
                        if (RemainingTime == 0)
                        {
                            IsStepComplete = (ResourceAccess.GetInt(1) != 0);
                            Measurer.StartMeasurement(UseMeasurementTimer);
                            if (!UseMeasurementTimer)
                            {
                                RemainingTime = ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].MeasurementTime;
                            }
                            SubState = (byte)ResourceAccess.GetInt(4);
                            IsAdjusting = (ResourceAccess.GetInt(1) != 0);
                            // The status shows the nominal flow unless that flow equals the
                            // GetFloat(9) value, in which case resource text 2731 is shown on its
                            // own.
                            if (ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].NominalFlow != ResourceAccess.GetFloat(9))
                            {
                                statusText = (string)Application.Current.Resources[StringResources.LookupString(2739)] + ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].NominalFlow.ToString();
                            }
                            else
                            {
                                statusText = (string)Application.Current.Resources[StringResources.LookupString(2731)];
                            }
                            // The coding sample buffers are reallocated with GetInt(43) slots each
                            // time measuring starts, and the sample index is reset, so samples
                            // from an earlier test do not carry over.
                            CodingFlows = new float[ResourceAccess.GetInt(43)];
                            CodingTimes = new int[ResourceAccess.GetInt(43)];
                            CodingSampleIndex = (byte)ResourceAccess.GetInt(1);
                            return;
                        }
                        // While waiting, measurement is restarted whenever RemainingTime is an
                        // exact multiple of GetInt(3). That value must be nonzero, or the modulo
                        // throws DivideByZeroException. Example: for a divisor d, the values 2d
                        // and d trigger restarts as the counter comes down.
                        if (RemainingTime % ResourceAccess.GetInt(3) != 0)
                        {
                            return;
                        }
                        Measurer.StartMeasurement(UseMeasurementTimer);
                        return;
                    }
                    case 1:
                    {
                        // The state waits for RemainingTime to end and then decides readiness.
                        // Without the inverter feature, ready keeps its GetInt(4) value. With the
                        // feature, a pending adjustment restarts measurement once, and timer mode
                        // also needs at least n_meausure samples. Example: n_meausure 50 with 42
                        // samples sets ready from GetInt(1), and the check repeats on the next
                        // call.
                        if (RemainingTime != 0)
                        {
                            return;
                        }
                        bool ready = (ResourceAccess.GetInt(4) != 0);
                        if (InverterController.featureFlags.IsActive)
                        {
                            if (IsAdjusting)
                            {
                                IsAdjusting = (ResourceAccess.GetInt(1) != 0);
                                Measurer.StartMeasurement(UseMeasurementTimer);
                            }
                            if (UseMeasurementTimer)
                            {
                                if (Measurer.GetSampleCount() >= Calibration.curr_calibration.n_meausure)
                                {
                                    ready = (ResourceAccess.GetInt(4) != 0);
                                }
                                else
                                {
                                    ready = (ResourceAccess.GetInt(1) != 0);
                                }
                            }
                        }
                        if (ready)
                        {
                            // For article code 2725, the intake reading is checked against
                            // SettedPressure plus or minus GetInt(7), the same window as the speed
                            // check in case 1. The result stores 2713 inside the window and 2716
                            // outside it, and a reading outside the window is logged.
                            if (ParamDataInj.current_InjectorData.ArticleCode == StringResources.LookupString(2725))
                            {
                                if (readings.intakeTemp >= ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].SettedPressure - ResourceAccess.GetInt(7) && readings.intakeTemp <= ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].SettedPressure + ResourceAccess.GetInt(7))
                                {
                                    injectionResults[ResultIndex].i_art_press = StringResources.LookupString(2713);
                                }
                                else
                                {
                                    injectionResults[ResultIndex].i_art_press = StringResources.LookupString(2716);
                                    LoggingSetup.LogInfo(StringResources.LookupString(2719) + readings.intakeTemp.ToString());
                                }
                            }
                            IsStepComplete = (ResourceAccess.GetInt(1) != 0);
                            Measurer.StopSampling();
                            float measuredFlow = Measurer.GetMeasuredFlow();
                            injectionResults[ResultIndex].response_time = Measurer.GetResponseTime();
                            // Injector temperature is stored unless the machine name contains 2646
                            // or 2690 and the manufacturer is not 3466. In that case
                            // readTemperature takes the GetInt(1) value and inj_temp gets the
                            // GetFloat(9) value. Tank temperature is stored on every pass.
                            bool readTemperature = (ResourceAccess.GetInt(4) != 0);
                            if (Calibration.curr_calibration.machine.Contains(StringResources.LookupString(2646)) || Calibration.curr_calibration.machine.Contains(StringResources.LookupString(2690)))
                            {
                                if (!(ParamDataInj.current_InjectorData.Manufacturer == StringResources.LookupString(3466)))
                                {
                                    readTemperature = (ResourceAccess.GetInt(1) != 0);
                                }
                            }
                            if (readTemperature)
                            {
                                injectionResults[ResultIndex].inj_temp = (float)Math.Round((double)Measurer.GetInjectorTemperature(), ResourceAccess.GetInt(4));
                            }
                            else
                            {
                                injectionResults[ResultIndex].inj_temp = ResourceAccess.GetFloat(9);
                            }
                            injectionResults[ResultIndex].tank_temp = (float)Math.Round((double)Measurer.GetTankTemperature(), ResourceAccess.GetInt(4));
                            // With the inverter feature active, the class's own status frame is
                            // sent with the GetInt(1) flag after the readings are taken.
                            if (InverterController.featureFlags.IsActive)
                            {
                                SendStatusFrame(ResourceAccess.GetInt(1) != 0);
                            }
                            LoggingSetup.LogInfo(StringResources.LookupString(2937) + measuredFlow.ToString());
                            // When both MinAcceptedFlow and MaxAcceptedFlow equal GetFloat(9), the
                            // grade is 2920 without any comparison. Otherwise an inclusive range
                            // check gives 2913 inside the range and 2910 outside it. Example:
                            // limits 9.5 and 10.5 grade a flow of 10.5 as 2913 and 10.6 as 2910.
                            string grade = "";
                            if (MinAcceptedFlow == ResourceAccess.GetFloat(9) && MaxAcceptedFlow == ResourceAccess.GetFloat(9))
                            {
                                grade = StringResources.LookupString(2920);
                            }
                            else if (measuredFlow >= MinAcceptedFlow && measuredFlow <= MaxAcceptedFlow)
                            {
                                grade = StringResources.LookupString(2913);
                            }
                            else
                            {
                                // A failed test whose name contains 2794 aborts the whole run when
                                // MainWindow.abort_bf_ko is set, and grade 2910 is still recorded.
                                if (ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name.Contains(StringResources.LookupString(2794)) && MainWindow.abort_bf_ko)
                                {
                                    IsAborted = (ResourceAccess.GetInt(4) != 0);
                                    statusText = (string)Application.Current.Resources[StringResources.LookupString(2918)];
                                }
                                grade = StringResources.LookupString(2910);
                            }
                            // The Entries row for this test is filled only for tests whose names
                            // contain neither 2794 nor 2811.
                            if (!ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name.Contains(StringResources.LookupString(2794)) && !ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name.Contains(StringResources.LookupString(2811)))
                            {
                                Entries[CurrentTestIndex].press = ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].SettedPressure;
                                // The cast to int drops any fraction of TotalPulseTime, so 1250.8
                                // is stored as 1250.
                                Entries[CurrentTestIndex].ElapsedTime = (int)ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].TotalPulseTime;
                                Entries[CurrentTestIndex].InjectedQuantity = measuredFlow;
                            }
                            // The coding branch applies when the record is marked isCoding and the
                            // injector has fewer than GetInt(65) points. Otherwise the plain
                            // branch further down records the result.
                            if (injectionResults[ResultIndex].isCoding && ParamDataInj.current_InjectorData.Points < ResourceAccess.GetInt(65))
                            {
                                // The flow and the correction in effect are stored at
                                // CodingSampleIndex. That index is set only when measuring starts
                                // in SubState 0, and nothing in this method advances it.
                                CodingFlows[(int)CodingSampleIndex] = measuredFlow;
                                CodingTimes[(int)CodingSampleIndex] = LastCorrection;
                                // FlowDeviation is nominal minus measured. Example: nominal 10.0
                                // and measured 12.5 give −2.5.
                                FlowDeviation = ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].NominalFlow - measuredFlow;
                                if (CodingMode == StringResources.LookupString(2787))
                                {
                                    // In mode 2787 the correction is the deviation, clamped to
                                    // plus or minus CodingFlowRange when that range is above
                                    // GetFloat(9). Example: a deviation of −2.5 with range 1.0
                                    // becomes −1.0 if −2.5 is below GetFloat(9), and +1.0
                                    // otherwise. A deviation whose size is within the range, such
                                    // as 0.4, is passed on unchanged.
                                    CodingCorrection = FlowDeviation;
                                    if (Math.Abs(FlowDeviation) > ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].CodingFlowRange && ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].CodingFlowRange > ResourceAccess.GetFloat(9))
                                    {
                                        if (FlowDeviation < ResourceAccess.GetFloat(9))
                                        {
                                            CodingCorrection = -ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].CodingFlowRange;
                                        }
                                        else
                                        {
                                            CodingCorrection = ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].CodingFlowRange;
                                        }
                                    }
                                    // SetLimitByName receives the clamped value, while
                                    // ApplyCorrection below receives the unclamped FlowDeviation.
                                    SetLimitByName(ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].CodeField, CodingCorrection);
                                    // Both branches store the flow and apply the correction. Only
                                    // canCoding differs: it takes the GetInt(4) value when the
                                    // grade is 2913 and the GetInt(1) value otherwise.
                                    if (grade == StringResources.LookupString(2913))
                                    {
                                        injectionResults[ResultIndex].canCoding = (ResourceAccess.GetInt(4) != 0);
                                        injectionResults[ResultIndex].data_result = measuredFlow;
                                        ApplyCorrection(FlowDeviation);
                                    }
                                    else
                                    {
                                        injectionResults[ResultIndex].canCoding = (ResourceAccess.GetInt(1) != 0);
                                        injectionResults[ResultIndex].data_result = measuredFlow;
                                        ApplyCorrection(FlowDeviation);
                                    }
                                    injectionResults[ResultIndex].isExecuted = (ResourceAccess.GetInt(4) != 0);
                                    injectionResults[ResultIndex].result = grade;
                                    // Pressure samples are cleared before the channel status is
                                    // read. A code is produced only for a selected channel whose
                                    // status is 2899, where an empty code stores the fixed 2892
                                    // marker. Status 2857 stores that marker too, and any other
                                    // status clears newcode.
                                    if (HasSelectedOnChannel())
                                    {
                                        Measurer.ClearPressureSamples();
                                        string channelStatus = GetChannelStatus();
                                        if (channelStatus == StringResources.LookupString(2899))
                                        {
                                            // When MainWindow.lic_expired is set, no code is built
                                            // and newcode keeps whatever value it already had.
                                            if (!MainWindow.lic_expired)
                                            {
                                                // BuildCode is given the injector's CodeType,
                                                // K_Coefficient and InjectorType.
                                                string text3 = BuildCode(ParamDataInj.current_InjectorData.CodeType, ParamDataInj.current_InjectorData.K_Coefficient, ParamDataInj.current_InjectorData.InjectorType);
                                                if (text3 == "")
                                                {
                                                    injectionResults[ResultIndex].newcode = StringResources.LookupString(2892);
                                                }
                                                else if (MainWindow.credit_device)
                                                {
                                                    // On credit devices, injectors needing QR
                                                    // subscription 2879 or of type 2867 are gated. When
                                                    // coding_disabled is set, an empty code is stored.
                                                    // Otherwise a set dec_120 for 2879, or dec_piezo for
                                                    // 2867, sends the code to SetError instead of
                                                    // newcode. If both conditions hold, the 2879 rule is
                                                    // applied. Other injectors, and devices that are not
                                                    // credit devices, store the code directly.
                                                    if (ParamDataInj.current_InjectorData.QR_SubscriptionNeeded == StringResources.LookupString(2879) || ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(2867))
                                                    {
                                                        if (MainWindow.coding_disabled)
                                                        {
                                                            injectionResults[ResultIndex].newcode = "";
                                                        }
                                                        else if (ParamDataInj.current_InjectorData.QR_SubscriptionNeeded == StringResources.LookupString(2879))
                                                        {
                                                            if (MainWindow.dec_credit.dec_120)
                                                            {
                                                                SetError(text3);
                                                            }
                                                            else
                                                            {
                                                                injectionResults[ResultIndex].newcode = text3;
                                                            }
                                                        }
                                                        else if (MainWindow.dec_credit.dec_piezo)
                                                        {
                                                            SetError(text3);
                                                        }
                                                        else
                                                        {
                                                            injectionResults[ResultIndex].newcode = text3;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        injectionResults[ResultIndex].newcode = text3;
                                                    }
                                                }
                                                else
                                                {
                                                    injectionResults[ResultIndex].newcode = text3;
                                                }
                                            }
                                        }
                                        else if (channelStatus == StringResources.LookupString(2857))
                                        {
                                            injectionResults[ResultIndex].newcode = StringResources.LookupString(2892);
                                        }
                                        else
                                        {
                                            injectionResults[ResultIndex].newcode = "";
                                        }
                                    }
                                    // Each outcome of mode 2787 finishes the test by setting the
                                    // state to GetInt(1) and PauseCounter to GetInt(3). Case 0
                                    // waits for that pause before it selects the next test.
                                    TestState = (byte)ResourceAccess.GetInt(1);
                                    PauseCounter = ResourceAccess.GetInt(3);
                                }
                                else if (MainWindow.coding_disabled)
                                {
                                    // With coding disabled, the result is recorded as 2920,
                                    // canCoding takes the GetInt(1) value, and ApplyCorrection is
                                    // not called.
                                    injectionResults[ResultIndex].isExecuted = (ResourceAccess.GetInt(4) != 0);
                                    injectionResults[ResultIndex].canCoding = (ResourceAccess.GetInt(1) != 0);
                                    injectionResults[ResultIndex].data_result = measuredFlow;
                                    injectionResults[ResultIndex].time_correction = LastCorrection;
                                    injectionResults[ResultIndex].result = StringResources.LookupString(2920);
                                    TestState = (byte)ResourceAccess.GetInt(1);
                                    PauseCounter = ResourceAccess.GetInt(3);
                                }
                                else if (measuredFlow >= CodingMinFlow && measuredFlow <= CodingMaxFlow)
                                {
                                    // A flow inside CodingMinFlow to CodingMaxFlow, bounds
                                    // included, passes the test as 2913. The correction is
                                    // applied, and time_correction records LastCorrection.
                                    injectionResults[ResultIndex].isExecuted = (ResourceAccess.GetInt(4) != 0);
                                    injectionResults[ResultIndex].canCoding = (ResourceAccess.GetInt(4) != 0);
                                    injectionResults[ResultIndex].data_result = measuredFlow;
                                    ApplyCorrection(FlowDeviation);
                                    injectionResults[ResultIndex].time_correction = LastCorrection;
                                    injectionResults[ResultIndex].result = StringResources.LookupString(2913);
                                    TestState = (byte)ResourceAccess.GetInt(1);
                                    PauseCounter = ResourceAccess.GetInt(3);
                                    // In mode 2848, with a nonzero Position and CodeType 2840,
                                    // CodeEncoder.WriteSymbol records the nominal and measured
                                    // flow at that position with the test's Resolution. Position
                                    // is cast to byte for the call.
                                    if (CodingMode == StringResources.LookupString(2848) && ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Position != 0 && ParamDataInj.current_InjectorData.CodeType == StringResources.LookupString(2840))
                                    {
                                        CodeEncoder.WriteSymbol((byte)ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Position, ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].NominalFlow, measuredFlow, ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Resolution);
                                    }
                                    // This uses the same channel-status rule as the mode 2787
                                    // branch, but the code comes from GenerateCode, and a false
                                    // return stores an empty newcode.
                                    if (HasSelectedOnChannel())
                                    {
                                        Measurer.ClearPressureSamples();
                                        string channelStatus = GetChannelStatus();
                                        if (channelStatus == StringResources.LookupString(2899))
                                        {
                                            if (!GenerateCode())
                                            {
                                                injectionResults[ResultIndex].newcode = "";
                                            }
                                        }
                                        else if (channelStatus == StringResources.LookupString(2857))
                                        {
                                            injectionResults[ResultIndex].newcode = StringResources.LookupString(2892);
                                        }
                                        else
                                        {
                                            injectionResults[ResultIndex].newcode = "";
                                        }
                                    }
                                }
                                else
                                {
                                    // For an out-of-range flow, modes 2842 and 3466 try another
                                    // correction step and measure again, while mode 2848 fails the
                                    // test at once. A successful step leaves TestState and
                                    // SubState unchanged, so the next pass through this state
                                    // measures again with the new offset.
                                    string mode = CodingMode;
                                    if (mode == StringResources.LookupString(2842))
                                    {
                                        ResultTestInj entry = injectionResults[ResultIndex];
                                        // The flow from each attempt is appended to data after
                                        // separator 2833, which builds a record of every try.
                                        entry.data = entry.data + StringResources.LookupString(2833) + measuredFlow.ToString();
                                        // adjusted starts from the GetInt(1) value and is replaced
                                        // only for CodeType 2835 or 2840, each of which passes its
                                        // own key, 2837 or 2824, to TryAdjustStep.
                                        bool adjusted = (ResourceAccess.GetInt(1) != 0);
                                        if (ParamDataInj.current_InjectorData.CodeType == StringResources.LookupString(2835))
                                        {
                                            adjusted = TryAdjustStep(StringResources.LookupString(2837), ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name, measuredFlow, CodingMaxFlow, CodingMinFlow, ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].NominalFlow);
                                        }
                                        else if (ParamDataInj.current_InjectorData.CodeType == StringResources.LookupString(2840))
                                        {
                                            adjusted = TryAdjustStep(StringResources.LookupString(2824), ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name, measuredFlow, CodingMaxFlow, CodingMinFlow, ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].NominalFlow);
                                        }
                                        if (adjusted)
                                        {
                                            // After a new step, measurement restarts. Timer mode
                                            // waits GetInt(10) and sets IsAdjusting so that the
                                            // ready check restarts measurement once more; other
                                            // modes wait GetInt(87). ConfigureInjectorPulseOffset
                                            // then receives LastCorrection.
                                            Measurer.StartMeasurement(UseMeasurementTimer);
                                            if (UseMeasurementTimer)
                                            {
                                                RemainingTime = ResourceAccess.GetInt(10);
                                                IsAdjusting = (ResourceAccess.GetInt(4) != 0);
                                            }
                                            else
                                            {
                                                RemainingTime = ResourceAccess.GetInt(87);
                                            }
                                            statusText = (string)Application.Current.Resources[StringResources.LookupString(2829)];
                                            ConfigureInjectorPulseOffset(LastCorrection);
                                        }
                                        else
                                        {
                                            // When no further step is taken, the result fails as
                                            // 2910 with the correction applied, and the test ends
                                            // with the usual pause.
                                            injectionResults[ResultIndex].isExecuted = (ResourceAccess.GetInt(4) != 0);
                                            injectionResults[ResultIndex].canCoding = (ResourceAccess.GetInt(1) != 0);
                                            injectionResults[ResultIndex].data_result = measuredFlow;
                                            ApplyCorrection(FlowDeviation);
                                            injectionResults[ResultIndex].time_correction = LastCorrection;
                                            injectionResults[ResultIndex].result = StringResources.LookupString(2910);
                                            TestState = (byte)ResourceAccess.GetInt(1);
                                            PauseCounter = ResourceAccess.GetInt(3);
                                        }
                                    }
                                    else if (mode == StringResources.LookupString(3466))
                                    {
                                        ResultTestInj entry = injectionResults[ResultIndex];
                                        entry.data = entry.data + StringResources.LookupString(2833) + measuredFlow.ToString();
                                        // Mode 3466 uses TryAdvanceStep, which also receives the
                                        // test's MaxCorrection. Its retry wait outside timer mode
                                        // is GetInt(33) instead of GetInt(87).
                                        bool advanced = TryAdvanceStep(ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name, measuredFlow, CodingMaxFlow, CodingMinFlow, ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].NominalFlow, ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].MaxCorrection);
                                        if (advanced)
                                        {
                                            Measurer.StartMeasurement(UseMeasurementTimer);
                                            if (UseMeasurementTimer)
                                            {
                                                RemainingTime = ResourceAccess.GetInt(10);
                                                IsAdjusting = (ResourceAccess.GetInt(4) != 0);
                                            }
                                            else
                                            {
                                                RemainingTime = ResourceAccess.GetInt(33);
                                            }
                                            statusText = (string)Application.Current.Resources[StringResources.LookupString(2829)];
                                            ConfigureInjectorPulseOffset(LastCorrection);
                                        }
                                        else
                                        {
                                            injectionResults[ResultIndex].isExecuted = (ResourceAccess.GetInt(4) != 0);
                                            injectionResults[ResultIndex].canCoding = (ResourceAccess.GetInt(1) != 0);
                                            injectionResults[ResultIndex].data_result = measuredFlow;
                                            ApplyCorrection(FlowDeviation);
                                            injectionResults[ResultIndex].time_correction = LastCorrection;
                                            injectionResults[ResultIndex].result = StringResources.LookupString(2910);
                                            TestState = (byte)ResourceAccess.GetInt(1);
                                            PauseCounter = ResourceAccess.GetInt(3);
                                        }
                                    }
                                    else if (mode == StringResources.LookupString(2848))
                                    {
                                        // Mode 2848 never retries, so an out-of-range flow fails
                                        // the test directly.
                                        injectionResults[ResultIndex].isExecuted = (ResourceAccess.GetInt(4) != 0);
                                        injectionResults[ResultIndex].canCoding = (ResourceAccess.GetInt(1) != 0);
                                        injectionResults[ResultIndex].data_result = measuredFlow;
                                        ApplyCorrection(FlowDeviation);
                                        injectionResults[ResultIndex].time_correction = LastCorrection;
                                        injectionResults[ResultIndex].result = StringResources.LookupString(2910);
                                        TestState = (byte)ResourceAccess.GetInt(1);
                                        PauseCounter = ResourceAccess.GetInt(3);
                                    }
                                }
                            }
                            else
                            {
                                // A result outside coding stores the grade and the flow, except
                                // that tests named with 2811 store GetFloat(9) as data_result.
                                // ApplyCorrection receives measured minus nominal here, the
                                // opposite sign to FlowDeviation: nominal 10.0 and measured 12.5
                                // pass +2.5, where the coding branch would pass −2.5.
                                injectionResults[ResultIndex].isExecuted = (ResourceAccess.GetInt(4) != 0);
                                injectionResults[ResultIndex].result = grade;
                                injectionResults[ResultIndex].data_result = measuredFlow;
                                if (ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name.Contains(StringResources.LookupString(2811)))
                                {
                                    injectionResults[ResultIndex].data_result = ResourceAccess.GetFloat(9);
                                }
                                ApplyCorrection(measuredFlow - ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].NominalFlow);
                                TestState = (byte)ResourceAccess.GetInt(1);
                                PauseCounter = ResourceAccess.GetInt(3);
                                // Injectors with at least GetInt(65) points are marked executed
                                // and codable. For a selected channel, SaveInjectorData runs when
                                // the record is isTrg; otherwise the channel status decides
                                // newcode by the same rule as the coding branches.
                                if (ParamDataInj.current_InjectorData.Points >= ResourceAccess.GetInt(65))
                                {
                                    injectionResults[ResultIndex].isExecuted = (ResourceAccess.GetInt(4) != 0);
                                    injectionResults[ResultIndex].canCoding = (ResourceAccess.GetInt(4) != 0);
                                    if (HasSelectedOnChannel())
                                    {
                                        if (injectionResults[ResultIndex].isTrg)
                                        {
                                            SaveInjectorData();
                                        }
                                        else
                                        {
                                            string channelStatus = GetChannelStatus();
                                            if (channelStatus == StringResources.LookupString(2899))
                                            {
                                                if (!GenerateCode())
                                                {
                                                    injectionResults[ResultIndex].newcode = "";
                                                }
                                            }
                                            else if (channelStatus == StringResources.LookupString(2857))
                                            {
                                                injectionResults[ResultIndex].newcode = StringResources.LookupString(2892);
                                            }
                                            else
                                            {
                                                injectionResults[ResultIndex].newcode = "";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // This runs on every call that gets past the RemainingTime wait, whether
                        // or not ready was true. After a test named with 2794 or 2811, a reset
                        // command is sent when the next selected test is of neither kind. A
                        // returned index of 0 sends nothing.
                        if (InverterController.featureFlags.IsActive && (ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name.Contains(StringResources.LookupString(2794)) || ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].Name.Contains(StringResources.LookupString(2811))))
                        {
                            int nextTestIndex = FindSelectedTestIndex();
                            if (nextTestIndex != 0 && !ParamDataInj.current_InjectorTestDataList[nextTestIndex].Name.Contains(StringResources.LookupString(2794)) && !ParamDataInj.current_InjectorTestDataList[nextTestIndex].Name.Contains(StringResources.LookupString(2811)))
                            {
                                PumpCommandSender.SendResetCommand();
                            }
                        }
                        return;
                    }
                    case 2:
                        // CodingPhase drives a search over the Isa voltage table. Phase 0 loads
                        // the table, phase 2 sends one level and starts measuring, phase 3
                        // compares the flow with nominal, and phases 4 to 6 record the outcome.
                        switch (CodingPhase)
                        {
                            case 0:
                            {
                                // IsaVoltage and IsaLevel are split on the BuildSeparator
                                // character, and each drops the entry at index Count minus
                                // GetInt(4). RemoveAt throws if that index is out of range.
                                string[] voltages = ParamDataInj.current_InjectorData.IsaVoltage.Split(BuildSeparator());
                                List<string> list = new List<string>(voltages);
                                list.RemoveAt(list.Count - ResourceAccess.GetInt(4));
                                voltages = list.ToArray();
                                string[] levels = ParamDataInj.current_InjectorData.IsaLevel.Split(BuildSeparator());
                                list.Clear();
                                list = new List<string>(levels);
                                list.RemoveAt(list.Count - ResourceAccess.GetInt(4));
                                levels = list.ToArray();
                                // Both tables are sized from the voltage count, so any extra
                                // IsaLevel entries are ignored.
                                IsaVoltages = new string[voltages.Length];
                                IsaLabels = new string[voltages.Length];
                                // The table is filled in reverse order. IsaLevel must have at
                                // least as many entries as IsaVoltage, or the index into levels
                                // throws outside any handler.
                                for (int i = ResourceAccess.GetInt(1); i < voltages.Length; i += ResourceAccess.GetInt(4))
                                {
                                    IsaVoltages[i] = voltages[voltages.Length - (ResourceAccess.GetInt(4) + i)];
                                    IsaLabels[i] = levels[voltages.Length - (ResourceAccess.GetInt(4) + i)];
                                    LoggingSetup.LogTrace(StringResources.LookupString(2823) + IsaVoltages[i] + StringResources.LookupString(3070) + IsaLabels[i]);
                                }
                                // The search restarts from CodeIndex set to GetInt(1) each time
                                // the table is loaded.
                                CodeIndex = (byte)ResourceAccess.GetInt(1);
                                CodingPhase = (byte)ResourceAccess.GetInt(3);
                                return;
                            }
                            case 2:
                            {
                                // Each pass sends the voltage at CodeIndex. Once CodeIndex reaches
                                // the table length, the phase moves to GetInt(24) and CurrentLabel
                                // is cleared.
                                if (IsaVoltages.Length > CodeIndex)
                                {
                                    try
                                    {
                                        // The voltage text must parse as a byte, 0 to 255, and the
                                        // level text as a byte index inside label string 3061. A
                                        // failure in parsing, in the lookup or in the calls
                                        // between them is caught, logged with the voltage text,
                                        // and moves the phase to GetInt(10).
                                        byte level = Convert.ToByte(IsaVoltages[(int)CodeIndex]);
                                        float rate = PulseController.ComputeRate((float)level);
                                        // The rate is computed from the parsed level, and the
                                        // value SendPiezoValue returns replaces that level in the
                                        // log line.
                                        level = PumpCommandSender.SendPiezoValue(level, ResourceAccess.GetInt(4) != 0, ResourceAccess.GetInt(4) != 0, rate);
                                        string labels = StringResources.LookupString(3061);
                                        char label = labels[(int)Convert.ToByte(IsaLabels[(int)CodeIndex])];
                                        LoggingSetup.LogTrace(StringResources.LookupString(3030) + label.ToString() + StringResources.LookupString(3000) + level.ToString());
                                        statusText = (string)Application.Current.Resources[StringResources.LookupString(2995)] + label.ToString();
                                        // After the level is sent, the phase changes,
                                        // RemainingTime is armed with the test's MeasurementTime,
                                        // and measurement starts.
                                        CodingPhase = (byte)ResourceAccess.GetInt(11);
                                        RemainingTime = ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].MeasurementTime;
                                        Measurer.StartMeasurement(UseMeasurementTimer);
                                    }
                                    catch (Exception ex)
                                    {
                                        LoggingSetup.LogError(StringResources.LookupString(2984) + IsaVoltages[(int)CodeIndex] + StringResources.LookupString(2969) + ex.Message);
                                        CodingPhase = (byte)ResourceAccess.GetInt(10);
                                    }
                                    return;
                                }
                                CodingPhase = (byte)ResourceAccess.GetInt(24);
                                CurrentLabel = "";
                                return;
                            }
                            case 3:
                            {
                                // Measurement is restarted once when RemainingTime equals
                                // GetInt(24), and the phase then waits for the counter to reach
                                // zero.
                                if (RemainingTime == ResourceAccess.GetInt(24))
                                {
                                    Measurer.StartMeasurement(UseMeasurementTimer);
                                }
                                if (RemainingTime != 0 || ResourceAccess.GetInt(4) == 0)
                                {
                                    return;
                                }
                                Measurer.StopSampling();
                                // A flow below nominal at the first level moves the phase to
                                // GetInt(24). A flow below nominal at a later level takes the
                                // label one step back, the last level that reached nominal, and
                                // moves to GetInt(12). Otherwise CodeIndex advances and the phase
                                // is set to GetInt(3). Example: with levels A, B and C, where A
                                // and B reach nominal and C does not, B's label is chosen.
                                if (Measurer.GetMeasuredFlow() < ParamDataInj.current_InjectorTestDataList[CurrentTestIndex].NominalFlow)
                                {
                                    if (CodeIndex == 0)
                                    {
                                        CodingPhase = (byte)ResourceAccess.GetInt(24);
                                        return;
                                    }
                                    CurrentLabel = IsaLabels[CodeIndex - ResourceAccess.GetInt(4)];
                                    CodingPhase = (byte)ResourceAccess.GetInt(12);
                                    return;
                                }
                                CodeIndex = (byte)(CodeIndex + ResourceAccess.GetInt(4));
                                CodingPhase = (byte)ResourceAccess.GetInt(3);
                                return;
                            }
                            case 4:
                            {
                                // On success, the class's status frame is sent with the GetInt(1)
                                // flag, and the record is marked codable and executed. The result
                                // becomes prefix 2974 plus the label character. CurrentLabel must
                                // parse as a byte index into string 3061, and no try block
                                // surrounds this lookup.
                                SendStatusFrame(ResourceAccess.GetInt(1) != 0);
                                injectionResults[ResultIndex].canCoding = (ResourceAccess.GetInt(4) != 0);
                                injectionResults[ResultIndex].isExecuted = (ResourceAccess.GetInt(4) != 0);
                                string labels = StringResources.LookupString(3061);
                                ResultTestInj entry = injectionResults[ResultIndex];
                                string prefix = StringResources.LookupString(2974);
                                char label = labels[(int)Convert.ToByte(CurrentLabel)];
                                entry.result = prefix + label.ToString();
                                TestState = (byte)ResourceAccess.GetInt(1);
                                PauseCounter = ResourceAccess.GetInt(3);
                                return;
                            }
                            case 5:
                                // This outcome records result 2956, aborts the run with status
                                // 2170 and arms the pause.
                                SendStatusFrame(ResourceAccess.GetInt(1) != 0);
                                injectionResults[ResultIndex].canCoding = (ResourceAccess.GetInt(1) != 0);
                                injectionResults[ResultIndex].isExecuted = (ResourceAccess.GetInt(4) != 0);
                                injectionResults[ResultIndex].result = StringResources.LookupString(2956);
                                IsAborted = (ResourceAccess.GetInt(4) != 0);
                                statusText = (string)Application.Current.Resources[StringResources.LookupString(2170)];
                                TestState = (byte)ResourceAccess.GetInt(1);
                                PauseCounter = ResourceAccess.GetInt(3);
                                return;
                            case 6:
                                // The result is 2161 when the search stopped at the first level
                                // (CodeIndex 0) and 2152 otherwise. The run is then aborted with
                                // status 2170.
                                SendStatusFrame(ResourceAccess.GetInt(1) != 0);
                                injectionResults[ResultIndex].canCoding = (ResourceAccess.GetInt(1) != 0);
                                injectionResults[ResultIndex].isExecuted = (ResourceAccess.GetInt(4) != 0);
                                injectionResults[ResultIndex].result = StringResources.LookupString(2161);
                                if (CodeIndex == 0)
                                {
                                    injectionResults[ResultIndex].result = StringResources.LookupString(2161);
                                }
                                else
                                {
                                    injectionResults[ResultIndex].result = StringResources.LookupString(2152);
                                }
                                statusText = (string)Application.Current.Resources[StringResources.LookupString(2170)];
                                IsAborted = (ResourceAccess.GetInt(4) != 0);
                                TestState = (byte)ResourceAccess.GetInt(1);
                                PauseCounter = ResourceAccess.GetInt(3);
                                return;
                            default:
                                return;
                        }
                    default:
                        return;
                }
            case 4:
            {
                // In the first step, every channel from GetInt(4) to GetInt(24) except the
                // selected one gets a channel frame with the GetInt(1) flag. The selected channel
                // gets its frame with the GetInt(4) flag after the loop, so it is sent last.
                if (SubState == ResourceAccess.GetInt(11))
                {
                    for (byte channel = (byte)ResourceAccess.GetInt(4); channel <= ResourceAccess.GetInt(24); channel = (byte)(channel + ResourceAccess.GetInt(4)))
                    {
                        if (channel != CurrentInjectorResult.channel)
                        {
                            PumpCommandSender.SendChannelFrame(channel, ResourceAccess.GetInt(1) != 0);
                        }
                    }
                    PumpCommandSender.SendChannelFrame(CurrentInjectorResult.channel, ResourceAccess.GetInt(4) != 0);
                    // The debug flags sent depend on whether the pump's default_vacuum matches
                    // 2159.
                    if (ParamDataPump.current_PumpData.default_vacuum == StringResources.LookupString(2159))
                    {
                        PumpCommandSender.SendDebugFlags(ResourceAccess.GetInt(1) != 0);
                    }
                    else
                    {
                        PumpCommandSender.SendDebugFlags(ResourceAccess.GetInt(4) != 0);
                    }
                    PumpCommandSender.SendPumpRegulators();
                    // cooling_pressure is sent as a scaled reading and also stored in
                    // PumpCommandSender.PumpId, both cast to ushort. The next step's speed window
                    // is centred on the same value.
                    PumpCommandSender.SendScaledReading((ushort)Calibration.curr_calibration.cooling_pressure);
                    PumpCommandSender.PumpId = (ushort)Calibration.curr_calibration.cooling_pressure;
                    PumpCommandSender.SendPumpFlag(ResourceAccess.GetInt(4) != 0);
                    PumpCommandSender.SendNumericValue(ResourceAccess.GetInt(179));
                    PumpCommandSender.SendInverterSetup(ParamDataPump.current_PumpData.PumpDirection);
                    IsStepComplete = (ResourceAccess.GetInt(4) != 0);
                    SubState = (byte)ResourceAccess.GetInt(12);
                    return;
                }
                if (SubState == ResourceAccess.GetInt(12))
                {
                    // The step waits until the speed average is within GetInt(100) of
                    // cooling_pressure, bounds included. Example: with cooling_pressure 1500 and
                    // that tolerance written as T, averages from 1500 − T through 1500 + T let the
                    // step continue.
                    if (readings.rpmAverage < Calibration.curr_calibration.cooling_pressure - ResourceAccess.GetInt(100) || readings.rpmAverage > Calibration.curr_calibration.cooling_pressure + ResourceAccess.GetInt(100))
                    {
                        return;
                    }
                    PumpCommandSender.SendStatusFrame(ResourceAccess.GetInt(4) != 0);
                    PumpCommandSender.SendModeFrame(ResourceAccess.GetInt(1) != 0);
                    ActiveProfile = StringResources.LookupString(2815);
                    PumpCommandSender.SendLimitFrame(ResourceAccess.GetInt(1) != 0);
                    LastCorrection = ResourceAccess.GetInt(1);
                    // Pulse time is written as a tail for injector type 2867 and as segments for
                    // other types. PulseController.ExtractPayload is then sent as the primary
                    // frame.
                    if (ParamDataInj.current_InjectorData.InjectorType == StringResources.LookupString(2867))
                    {
                        PulseController.WriteTail((uint)Calibration.curr_calibration.cooling_pulsetime);
                    }
                    else
                    {
                        PulseController.WriteSegments((uint)Calibration.curr_calibration.cooling_pulsetime);
                    }
                    SendPrimaryFrame(PulseController.ExtractPayload());
                    SendInjectionRateFrame((ushort)ResourceAccess.GetInt(56));
                    // flowScale is set to the GetFloat(94) value, the same threshold that case 1
                    // compares TotalPulseTime against.
                    InverterController.flowScale = ResourceAccess.GetFloat(94);
                    SendStatusFrame(ResourceAccess.GetInt(4) != 0);
                    // Machines whose name contains 2147 or 2138 use a channel byte frame when the
                    // inverter feature is active, and others use the toggle. The final step makes
                    // the same choice with the GetInt(1) flag, so both ends of the cycle go
                    // through the same command.
                    if (InverterController.featureFlags.IsActive && Calibration.curr_calibration.machine.Contains(StringResources.LookupString(2147)))
                    {
                        PumpCommandSender.SendByteWithFlag(PumpCommandSender.Channel, ResourceAccess.GetInt(4) != 0);
                    }
                    else if (InverterController.featureFlags.IsActive && Calibration.curr_calibration.machine.Contains(StringResources.LookupString(2138)))
                    {
                        PumpCommandSender.SendByteWithFlag(PumpCommandSender.Channel, ResourceAccess.GetInt(4) != 0);
                    }
                    else
                    {
                        PumpCommandSender.SendToggle(ResourceAccess.GetInt(4) != 0);
                    }
                    StepIndicator = (byte)ResourceAccess.GetInt(11);
                    SubState = (byte)ResourceAccess.GetInt(10);
                    return;
                }
                // Only SubState GetInt(10) continues past this point, and any other value returns
                // here.
                if (SubState != ResourceAccess.GetInt(10))
                {
                    return;
                }
                float temperature = (float)Math.Round((double)Measurer.GetInjectorTemperature(), ResourceAccess.GetInt(4));
                // The cycle ends when the rounded temperature falls strictly below cooling_low,
                // while case 0 starts it only when the temperature is strictly above cooling_high.
                // Example: with cooling_high 60 and cooling_low 45, a cycle started at 60.1 keeps
                // running at 50 and ends at 44.9. A NaN reading also keeps it waiting.
                if (!(temperature < Calibration.curr_calibration.cooling_low))
                {
                    return;
                }
                if (InverterController.featureFlags.IsActive && Calibration.curr_calibration.machine.Contains(StringResources.LookupString(2147)))
                {
                    PumpCommandSender.SendByteWithFlag(PumpCommandSender.Channel, ResourceAccess.GetInt(1) != 0);
                }
                else if (InverterController.featureFlags.IsActive && Calibration.curr_calibration.machine.Contains(StringResources.LookupString(2138)))
                {
                    PumpCommandSender.SendByteWithFlag(PumpCommandSender.Channel, ResourceAccess.GetInt(1) != 0);
                }
                else
                {
                    PumpCommandSender.SendToggle(ResourceAccess.GetInt(1) != 0);
                }
                // After that, the class's own status frame is sent with the GetInt(1) flag, and
                // the step indicators are reset.
                SendStatusFrame(ResourceAccess.GetInt(1) != 0);
                TestState = (byte)ResourceAccess.GetInt(1);
                StepIndicator = (byte)ResourceAccess.GetInt(1);
                IsStepComplete = (ResourceAccess.GetInt(1) != 0);
                return;
            }
            // Waits for RetryCount to run out. After that, a new message is queued on every call
            // until TestState is changed elsewhere.
            case 3:
            {
                if (RetryCount != 0)
                {
                    return;
                }
                // Only id_message is set on the default ThMessage. A new MessageQueues instance is
                // created for each enqueue, and GetInt(4) is passed as the second argument.
                ThMessage message = default(ThMessage);
                message.id_message = ResourceAccess.GetInt(189);
                new MessageQueues().Enqueue(message, ResourceAccess.GetInt(4));
                return;
            }
            default:
                return;
        }
    }

    /// <summary>
    /// Builds the separator array used for the IsaVoltage and IsaLevel splits in coding phase 0, as
    /// a new array on each call with GetInt(4) slots. Only the slot at GetInt(1) gets the character
    /// with code GetInt(84). Any other slot keeps '\0', which Split would also treat as a
    /// separator.
    /// </summary>
    private static char[] BuildSeparator()
    {
        char[] separator = new char[ResourceAccess.GetInt(4)];
        separator[ResourceAccess.GetInt(1)] = (char)ResourceAccess.GetInt(84);
        return separator;
    }
}
