/*
 * Persists finished injector and pump test results and computes the next time correction from
 * sampled flows toward a target. The save methods copy each executed result into database rows
 * stamped with one shared time, insert them, then ask the main window on the UI thread to save a
 * report, logging failures at either stage instead of rethrowing them. TryAdvanceStep drives the
 * correction search: it reads the sampled flows and times in CodingFlows and CodingTimes at
 * CodingSampleIndex, brackets the target with FindPeakIndex and FindMinimumIndex, interpolates a
 * time, clamps it to the caller's limit, and updates LastCorrection, StepIndicator and the sample
 * index for the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixrora;

internal partial class CivDataGrid
{
    /// <summary>
    /// Runs once before the class is first used; the three path fields join the application base
    /// directory with a looked-up string, so they follow the install location rather than the
    /// working directory.
    /// </summary>
    static CivDataGrid()
    {
        ActiveProfile = StringResources.LookupString(4462);
        ActiveStage = StringResources.LookupString(4451);
        CalibrationFilePath = string.Concat(AppDomain.CurrentDomain.BaseDirectory, StringResources.LookupString(4440));
        CodePrefix = string.Concat(AppDomain.CurrentDomain.BaseDirectory, StringResources.LookupString(4424));
        DataFolder = string.Concat(AppDomain.CurrentDomain.BaseDirectory, StringResources.LookupString(4418));
        IsSimulated = ResourceAccess.GetInt(1) != 0;
    }

    /// <summary>
    /// Each executed entry of injectionResults becomes one row carrying the current injector's
    /// manufacturer and code; unexecuted entries are skipped, and an empty list is still handed to
    /// the insert.
    /// </summary>
    private void SaveInjectorResults()
    {
        // Read once, so every row from this save carries the identical timestamp.
        DateTime currdatetime = DateTime.Now;

        List<InjectorItems> items = new List<InjectorItems>();

        foreach (ResultTestInj item in this.injectionResults)
        {
            if (item.isExecuted)
            {
                InjectorItems injectorItem = new InjectorItems
                {
                    Manufacturer = ParamDataInj.current_InjectorData.Manufacturer,
                    currdatetime = currdatetime,
                    injector_code = ParamDataInj.current_InjectorData.InjectorCode,
                    channel = item.channel,
                    correction = item.correction,
                    data = item.data,
                    data_result = item.data_result,
                    inj_temp = item.inj_temp,
                    newcode = item.newcode,
                    response_time = item.response_time,
                    result = item.result,
                    tank_temp = item.tank_temp,
                    testName = item.testName,
                    time_correction = item.time_correction,
                };

                items.Add(injectorItem);
            }
        }

        DatabaseRepository conn = new DatabaseRepository(MainWindow.connstr);

        // A failed insert is logged and swallowed; the report save below still runs, so a report
        // can be produced even when no rows were stored.
        try
        {
            conn.InsertInjectorItems(items);
        }

        catch (Exception ex)
        {
            LoggingSetup.LogError(StringResources.LookupString(4311) + ex.Message);
        }


        try
        {
            // Dispatcher.Invoke runs saveReport on the UI thread and blocks until it finishes, so
            // this method can be called from a worker thread; exceptions thrown inside it surface
            // here and are logged.
            Application.Current.Dispatcher.Invoke(() => MainWindow.saveReport(StringResources.LookupString(4411)));
        }
        catch (Exception ex)
        {
            LoggingSetup.LogError(StringResources.LookupString(4265) + ex.Message);
        }
    }

    /// <summary>
    /// Same flow as SaveInjectorResults over pumpResults, taking manufacturer and pump code from
    /// the current pump data and keeping each executed result's phase and ntc_temp.
    /// </summary>
    private void SavePumpResults()
    {
        DateTime currdatetime = DateTime.Now;

        List<PumpItems> list = new List<PumpItems>();

        foreach (ResultTestPump item in this.pumpResults)
        {
            if (item.isExecuted)
            {
                PumpItems pumpItems = new PumpItems
                {
                    Manufacturer = ParamDataPump.current_PumpData.Manufacturer,
                    currdatetime = currdatetime,
                    pump_code = ParamDataPump.current_PumpData.PumpCode,
                    data = item.data,
                    data_result = item.data_result,
                    ntc_temp = item.ntc_temp,
                    result = item.result,
                    testName = item.testName,
                    testPhase = item.testPhase
                };

                list.Add(pumpItems);
            }
        }

        DatabaseRepository conn = new DatabaseRepository(MainWindow.connstr);

        // Insert and report failures are logged under separate messages, and the second step runs
        // regardless of the first.
        try
        {
            conn.InsertPumpItems(list);
        }

        catch (Exception ex)
        {
            LoggingSetup.LogError(StringResources.LookupString(4252) + ex.Message);
        }


        try
        {
            Application.Current.Dispatcher.Invoke(() => MainWindow.saveReport(StringResources.LookupString(4415)));
        }

        catch (Exception ex)
        {
            LoggingSetup.LogError(StringResources.LookupString(4474) + ex.Message);
        }


    }

    #region методы тестов
    public struct InjectorPayload
    {
        public string Label;
        public UInt16 Channel;
        public UInt32 StartTick;
        public UInt32 EndTick;
        public byte Flags;
        public UInt32 Offset;
        public UInt32 Length;
    }

    /// <summary>
    /// Returns the default step limit while value is inside the limits. Outside them, the step
    /// limit comes from a per-step-name table. A name not in the table leaves step at its default,
    /// so limit becomes that default truncated to int.
    /// </summary>
    private int LookupStepLimit(String stepName, float value, float upperLimit, float lowerLimit)
    {
        int limit = ResourceAccess.GetInt(1);
        float step = ResourceAccess.GetFloat(9);

        if (value < lowerLimit)
        {
            // Names are compared in order and the first match wins; several names share one
            // resource value, and the (int) cast truncates it before it goes back into the float
            // step, so a resource value of 12.7 yields a limit of 12.
            if (stepName == StringResources.LookupString(5021))
            {
                step = (int)ResourceAccess.GetFloat(20);
            }
            else if (stepName == StringResources.LookupString(5009))
            {
                step = (int)ResourceAccess.GetFloat(39);
            }
            else if (stepName == StringResources.LookupString(5013))
            {
                step = (int)ResourceAccess.GetFloat(31);
            }
            else if (stepName == StringResources.LookupString(5001))
            {
                step = (int)ResourceAccess.GetFloat(41);
            }
            else if (stepName == StringResources.LookupString(5005))
            {
                step = (int)ResourceAccess.GetFloat(18);
            }
            else if (stepName == StringResources.LookupString(4993))
            {
                step = (int)ResourceAccess.GetFloat(358);
            }
            else if (stepName == StringResources.LookupString(4997))
            {
                step = (int)ResourceAccess.GetFloat(34);
            }
            else if (stepName == StringResources.LookupString(4217))
            {
                step = (int)ResourceAccess.GetFloat(45);
            }
            else if (stepName == StringResources.LookupString(4221))
            {
                step = (int)ResourceAccess.GetFloat(20);
            }
            else if (stepName == StringResources.LookupString(4209))
            {
                step = (int)ResourceAccess.GetFloat(46);
            }
            else if (stepName == StringResources.LookupString(4213))
            {
                step = (int)ResourceAccess.GetFloat(34);
            }
            else if (stepName == StringResources.LookupString(4201))
            {
                step = (int)ResourceAccess.GetFloat(18);
            }
            else if (stepName == StringResources.LookupString(4205))
            {
                step = (int)ResourceAccess.GetFloat(18);
            }
            else if (stepName == StringResources.LookupString(4193))
            {
                step = (int)ResourceAccess.GetFloat(28);
            }
            else if (stepName == StringResources.LookupString(4197))
            {
                step = (int)ResourceAccess.GetFloat(38);
            }

            limit = (int)step;
        }

        // Checked independently of the lower test; if lowerLimit exceeds upperLimit a value can
        // satisfy both, and this second table then overrides the first.
        if (value > upperLimit)
        {
            if (stepName == StringResources.LookupString(5021))
            {
                step = (int)ResourceAccess.GetFloat(363);
            }
            else if (stepName == StringResources.LookupString(5009))
            {
                step = (int)ResourceAccess.GetFloat(9);
            }
            else if (stepName == StringResources.LookupString(5013))
            {
                step = (int)ResourceAccess.GetFloat(356);
            }
            else if (stepName == StringResources.LookupString(5001))
            {
                step = (int)ResourceAccess.GetFloat(359);
            }
            else if (stepName == StringResources.LookupString(5005))
            {
                step = (int)ResourceAccess.GetFloat(361);
            }
            else if (stepName == StringResources.LookupString(4993))
            {
                step = (int)ResourceAccess.GetFloat(42);
            }
            else if (stepName == StringResources.LookupString(4997))
            {
                step = (int)ResourceAccess.GetFloat(364);
            }
            else if (stepName == StringResources.LookupString(4217))
            {
                step = (int)ResourceAccess.GetFloat(357);
            }
            else if (stepName == StringResources.LookupString(4221))
            {
                step = (int)ResourceAccess.GetFloat(363);
            }
            else if (stepName == StringResources.LookupString(4209))
            {
                step = (int)ResourceAccess.GetFloat(356);
            }
            else if (stepName == StringResources.LookupString(4213))
            {
                step = (int)ResourceAccess.GetFloat(362);
            }
            else if (stepName == StringResources.LookupString(4201))
            {
                step = (int)ResourceAccess.GetFloat(361);
            }
            else if (stepName == StringResources.LookupString(4205))
            {
                step = (int)ResourceAccess.GetFloat(361);
            }
            else if (stepName == StringResources.LookupString(4193))
            {
                step = (int)ResourceAccess.GetFloat(360);
            }
            else if (stepName == StringResources.LookupString(4197))
            {
                step = (int)ResourceAccess.GetFloat(340);
            }

            limit = (int)step;
        }

        return limit;
    }

    /// <summary>
    /// Returns the first scanned index holding the largest flow strictly between the GetFloat(9)
    /// bound and f, the nearest sample below the target; the GetInt(6) value doubles as a not-found
    /// sentinel that TryAdvanceStep checks.
    /// </summary>
    private int FindPeakIndex(float f)
    {
        // Slots that are not copied keep the float default of zero and take part in Max as zeros.
        float[] array = new float[ResourceAccess.GetInt(43)];
        int result = ResourceAccess.GetInt(6);

        for (int i = ResourceAccess.GetInt(1); i < ResourceAccess.GetInt(6); i += ResourceAccess.GetInt(4))
        {
            if (this.CodingFlows[i] > ResourceAccess.GetFloat(9) && this.CodingFlows[i] < f)
            {
                array[i] = this.CodingFlows[i];
            }
        }

        // For scanned flows 2, 5, 9 and 4 with f of 8 and the bound below 2, the kept values are
        // 2, 5 and 4, Max gives 5, and the loop below returns the first index holding 5.
        float num = array.Max();

        for (int j = ResourceAccess.GetInt(1); j < ResourceAccess.GetInt(6); j += ResourceAccess.GetInt(4))
        {
            // Matching uses exact equality against CodingFlows, so when several samples hold the
            // same value the earliest one is returned.
            if (num > ResourceAccess.GetFloat(9) && this.CodingFlows[j] == num)
            {
                result = j;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Mirror of FindPeakIndex that picks the smallest flow strictly above both the bound and f,
    /// the nearest sample above the target, with the same sentinel on failure.
    /// </summary>
    private int FindMinimumIndex(float f)
    {
        float[] array = new float[ResourceAccess.GetInt(43)];
        int result = ResourceAccess.GetInt(6);

        for (int i = ResourceAccess.GetInt(1); i < ResourceAccess.GetInt(6); i += ResourceAccess.GetInt(4))
        {
            if (this.CodingFlows[i] > ResourceAccess.GetFloat(9) && this.CodingFlows[i] > f)
            {
                array[i] = this.CodingFlows[i];
            }
            else
            {
                // Rejected scanned slots get the GetFloat(365) filler instead of zero, so a
                // rejected slot cannot win the Min the way a zero could; unscanned slots still
                // hold zero.
                array[i] = ResourceAccess.GetFloat(365);
            }
        }

        // The slot at the sentinel index is set to the filler as well, because the scan loop stops
        // before reaching it.
        array[ResourceAccess.GetInt(6)] = ResourceAccess.GetFloat(365);
        // With scanned flows 2, 5, 9 and 4 and f of 3, the kept values are 5, 9 and 4, and Min
        // gives 4.
        float num = array.Min();

        for (int j = ResourceAccess.GetInt(1); j < ResourceAccess.GetInt(6); j += ResourceAccess.GetInt(4))
        {
            if (num > ResourceAccess.GetFloat(9) && this.CodingFlows[j] == num)
            {
                result = j;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Works out the next correction for stepName from the current reading and the sample history;
    /// it returns the GetInt(4)-derived flag unless a stop condition assigns the GetInt(1)-derived
    /// one, and every stop path resets the sample index so the next call starts a fresh search.
    /// </summary>
    private Boolean TryAdvanceStep(String stepName, float value, float upperLimit, float lowerLimit, float target, int limit)
    {
        bool found = ResourceAccess.GetInt(4) != 0;
        int correction = ResourceAccess.GetInt(1);

        // Readings below the GetFloat(94) threshold skip interpolation: the correction is the
        // current sample's time plus a fixed offset, it is saved to LastCorrection before the
        // limit check, and the sample index is not advanced.
        if (value < ResourceAccess.GetFloat(94))
        {
            correction = this.CodingTimes[(int)this.CodingSampleIndex] + ResourceAccess.GetInt(55);
            LastCorrection = correction;
            if (correction > limit)
            {
                LoggingSetup.LogInfo(StringResources.LookupString(4185));
                found = ResourceAccess.GetInt(1) != 0;
                this.CodingSampleIndex = (byte)ResourceAccess.GetInt(1);
                return found;
            }
            this.StepIndicator = (byte)ResourceAccess.GetInt(3);
            return found;
        }

        // With no earlier sample there is nothing to interpolate, so the first correction is a
        // fraction of limit, negated above the range, with a different divisor when value is at or
        // above GetFloat(1); integer division drops the remainder, and a value inside the range
        // leaves correction at its initial GetInt(1) value.
        if (this.CodingSampleIndex == 0)
        {
            if (value < lowerLimit)
            {
                correction = limit / ResourceAccess.GetInt(3);
            }
            if (value > upperLimit)
            {
                if (value >= ResourceAccess.GetFloat(1))
                {
                    correction = limit / ResourceAccess.GetInt(3);
                    correction *= -1;
                }
                else
                {
                    correction = limit / ResourceAccess.GetInt(12);
                    correction *= -1;
                }
            }
        }
        else
        {
            // lower is the sample just below target and upper the one just above; if either search
            // fails, both fall back to the previous and current samples, which need not bracket
            // target.
            int lower = this.FindPeakIndex(target);
            int upper = this.FindMinimumIndex(target);
            if (lower == ResourceAccess.GetInt(6))
            {
                LoggingSetup.LogTrace(StringResources.LookupString(4162));
            }
            if (upper == ResourceAccess.GetInt(6))
            {
                LoggingSetup.LogTrace(StringResources.LookupString(4147));
            }
            if (lower == ResourceAccess.GetInt(6) || upper == ResourceAccess.GetInt(6))
            {
                lower = this.CodingSampleIndex - ResourceAccess.GetInt(4);
                upper = this.CodingSampleIndex;
            }

            // Math.Ceiling rounds toward positive infinity before the int cast, so 12.1 becomes 13
            // and -12.9 becomes -12.
            correction = (int)Math.Ceiling(Serializer.Interpolation.Linear((double)target, (double)this.CodingFlows[lower], (double)this.CodingFlows[upper], (double)this.CodingTimes[lower], (double)this.CodingTimes[upper]));

            // Builds one trace line from labels and values placed at resource-given slots; any
            // slot left unassigned stays null, which string.Concat treats as empty.
            string[] parts = new string[ResourceAccess.GetInt(44)];
            parts[ResourceAccess.GetInt(1)] = StringResources.LookupString(4133);
            parts[ResourceAccess.GetInt(4)] = target.ToString();
            parts[ResourceAccess.GetInt(3)] = StringResources.LookupString(4126);
            parts[ResourceAccess.GetInt(11)] = this.CodingFlows[lower].ToString();
            parts[ResourceAccess.GetInt(12)] = StringResources.LookupString(4126);
            parts[ResourceAccess.GetInt(10)] = this.CodingFlows[upper].ToString();
            parts[ResourceAccess.GetInt(24)] = StringResources.LookupString(4126);
            parts[ResourceAccess.GetInt(42)] = this.CodingTimes[lower].ToString();
            parts[ResourceAccess.GetInt(6)] = StringResources.LookupString(4126);
            parts[ResourceAccess.GetInt(43)] = this.CodingTimes[upper].ToString();
            parts[ResourceAccess.GetInt(46)] = StringResources.LookupString(4112);
            parts[ResourceAccess.GetInt(47)] = LastCorrection.ToString();
            LoggingSetup.LogTrace(string.Concat(parts));

            int absCorrection;
            int absLast;
            // The sign test looks only at correction, so when correction is below the GetInt(1)
            // threshold both values are negated: a correction of -40 with LastCorrection 25 gives
            // absCorrection 40 and absLast -25.
            if (correction < ResourceAccess.GetInt(1))
            {
                absCorrection = correction * -1;
                absLast = LastCorrection * -1;
            }
            else
            {
                absCorrection = correction;
                absLast = LastCorrection;
            }

            // Past the limit or at the sample cap, the search stops when the cap is reached or
            // when the previous step was already a full-limit step; otherwise it clamps to limit,
            // signed from LastCorrection, so with limit 30, absCorrection 45 and absLast 20 the
            // result is 30 or -30.
            if (absCorrection > limit || this.CodingSampleIndex >= ResourceAccess.GetInt(6))
            {
                if (this.CodingSampleIndex >= ResourceAccess.GetInt(6))
                {
                    found = ResourceAccess.GetInt(1) != 0;
                }
                else if (absLast == limit)
                {
                    found = ResourceAccess.GetInt(1) != 0;
                }
                else if (LastCorrection < ResourceAccess.GetInt(1))
                {
                    correction = limit;
                    correction *= -1;
                }
                else
                {
                    correction = limit;
                }
            }
        }

        // Stopping resets the sample index to the GetInt(1) value before returning, so the search
        // history is not reused.
        if (!found)
        {
            LoggingSetup.LogInfo(StringResources.LookupString(4340));
            this.CodingSampleIndex = (byte)ResourceAccess.GetInt(1);
            return found;
        }

        // The byte cast wraps on overflow past 255.
        this.CodingSampleIndex = (byte)(this.CodingSampleIndex + ResourceAccess.GetInt(4));
        LoggingSetup.LogTrace(string.Concat(StringResources.LookupString(4104), stepName, StringResources.LookupString(4349), correction.ToString()));
        // When value lies inside the range neither block runs, so LastCorrection and StepIndicator
        // keep their earlier values.
        if (value < lowerLimit)
        {
            LastCorrection = correction;
            this.StepIndicator = (byte)ResourceAccess.GetInt(3);
        }
        // StepIndicator differs by direction: one value below lowerLimit, another above upperLimit.
        if (value > upperLimit)
        {
            LastCorrection = correction;
            this.StepIndicator = (byte)ResourceAccess.GetInt(4);
        }
        return found;
    }

    /// <summary>
    /// Turns a raw reading f into a temperature: the first line is a divider-style resistance,
    /// k1*f*k2 / (k3 - f*k2), and the return rearranges to 1/(1/reference + ln(resistance/r0)/beta)
    /// minus a constant, the Beta-equation form. If f*k2 equals k3 the division yields infinity,
    /// and a negative ratio inside Math.Log gives NaN.
    /// </summary>
    private double CalculateLogTemperature(float f)
    {
        double resistance = ResourceAccess.GetFloat(366) * f * ResourceAccess.GetFloat(367) / (ResourceAccess.GetDouble(21) - f * ResourceAccess.GetFloat(367));
        float beta = ResourceAccess.GetFloat(368);
        float reference = ResourceAccess.GetFloat(369);
        return beta * reference / (beta + reference * Math.Log(resistance / ResourceAccess.GetDouble(22))) - ResourceAccess.GetDouble(23);
    }

    #endregion

    /// <summary>
    /// The explicit byte values fix each member's number, so casting a byte from 0 to 3 gives a
    /// named member and any other byte gives an unnamed value.
    /// </summary>
    public enum TestStep : byte
    {
        Idle = 0,
        Running = 1,
        Paused = 2,
        Done = 3,
    }

    /// <summary>
    /// Byte-backed like TestStep; bytes 0 to 5 map to named members.
    /// </summary>
    private enum StatusCode : byte
    {
        Open = 0,
        Closed = 1,
        Error = 2,
        Busy = 3,
        Ready = 4,
        Unknown = 5,
    }
}
