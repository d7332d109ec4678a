/*
 * Builds injector coding strings from stored fuel trims and per-test results, and routes each
 * finished code either into the current result or into an error state. ResetLimits and
 * SetLimitByName fill the shared Level1–Level9 values and EnableLevel flags, and BuildCode then
 * reads them. Both BuildCode and BuildShortCode check each value against the code object's own
 * minimum and maximum before writing it. The other members walk the shared injectionResults list,
 * matching entries by channel, to work out channel status and response-time averages. GenerateCode
 * then picks an encoder by CodingMode and code type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrora;
using BoschCoding;

partial class CivDataGrid
{
    /// <summary>
    /// Returns the re-encoded code, or an empty string if any enabled field or the correction label
    /// is rejected. The Level fields are replaced in place by their quantised values, so after the
    /// call they hold steps rather than the trims set by SetLimitByName.
    /// </summary>
    private string BuildCode(string code, int codeVersion, string testState)
    {
        string newcode = "";
        // The code object is parsed from the incoming code and version, and its Quantisation gives
        // the step size used to scale every level below.
        BoschCode codicecs = BoschCoding.BoschCoding.CreateInstance(code, codeVersion);
        float res = (float)codicecs.Quantisation;

        // Each level is divided by the step and rounded to one decimal, and the later (int) casts
        // truncate it. For example, 12.3 with a step of 0.5 gives 24.6, and the field is written
        // as 24.
        Level1 = ((float)Math.Round((double)(Level1 / res), 1));
        Level4 = ((float)Math.Round((double)(Level4 / res), 1));

        Level2 = ((float)Math.Round((double)(Level2 / res), 1));
        Level3 = ((float)Math.Round((double)(Level3 / res), 1));
        Level5 = ((float)Math.Round((double)(Level5 / res), 1));
        Level6 = ((float)Math.Round((double)(Level6 / res), 1));
        Level7 = ((float)Math.Round((double)(Level7 / res), 1));
        Level8 = ((float)Math.Round((double)(Level8 / res), 1));
        Level9 = ((float)Math.Round((double)(Level9 / res), 1));

        // Stays true only while every check passes. A failed check clears it but does not stop the
        // remaining checks, so a single run logs every out-of-range field.
        bool fatto = true;

        try
        {
            // Only fields enabled by SetLimitByName are written, so fields left disabled keep
            // whatever value the parsed code already carried. The bounds test is inclusive at both
            // ends.
            if (EnableLevel1 == true)
            {
                if ((codicecs.GetMinValue("u16QntEndSOIH_0_Main_FIS0")) <= ((int)Level1) && (codicecs.GetMaxValue("u16QntEndSOIH_0_Main_FIS0")) >= ((int)Level1))
                {
                    codicecs.SetData("u16QntEndSOIH_0_Main_FIS0", ((int)Level1));
                }
                else
                {
                    fatto = false;
                    LoggingSetup.LogInfo("TRIM EOIH fuel value is out of the boundaries (" + codicecs.GetMinValue("u16QntEndSOIH_0_Main_FIS0").ToString() + " - " + (codicecs.GetMaxValue("u16QntEndSOIH_0_Main_FIS0")));
                }
            }
            // Fields are written in the order 1, 3, 2, 4, then 5 to 9. Each field name is checked
            // and written separately, so the order only changes which log lines come first.
            if (EnableLevel3 == true)
            {
                if ((codicecs.GetMinValue("u16QntSOIP_0_Main_FIS0")) <= ((int)Level3) && (codicecs.GetMaxValue("u16QntSOIP_0_Main_FIS0")) >= ((int)Level3))
                {
                    codicecs.SetData("u16QntSOIP_0_Main_FIS0", ((int)Level3));
                }
                else
                {
                    fatto = false;
                    LoggingSetup.LogInfo("Main SOI pilot injection fuel value is out of the boundaries (" + codicecs.GetMinValue("u16QntSOIP_0_Main_FIS0").ToString() + " - " + (codicecs.GetMaxValue("u16QntSOIP_0_Main_FIS0")));
                }
            }
            if (EnableLevel2 == true)
            {
                if ((codicecs.GetMinValue("u16QntEOIP_0_Main_FIS0")) <= ((int)Level2) && (codicecs.GetMaxValue("u16QntEOIP_0_Main_FIS0")) >= ((int)Level2))
                {
                    codicecs.SetData("u16QntEOIP_0_Main_FIS0", ((int)Level2));
                }
                else
                {
                    fatto = false;
                    LoggingSetup.LogInfo("Main EOI pilot injection fuel value is out of the boundaries (" + codicecs.GetMinValue("u16QntEOIP_0_Main_FIS0").ToString() + " - " + (codicecs.GetMaxValue("u16QntEOIP_0_Main_FIS0")));
                }
            }
            if (EnableLevel4 == true)
            {
                if ((codicecs.GetMinValue("u16QntSOIH_0_Main_FIS0")) <= ((int)Level4) && (codicecs.GetMaxValue("u16QntSOIH_0_Main_FIS0")) >= ((int)Level4))
                {
                    codicecs.SetData("u16QntSOIH_0_Main_FIS0", ((int)Level4));
                }
                else
                {
                    fatto = false;
                    LoggingSetup.LogInfo("Main SOI fuel value is out of the boundaries (" + codicecs.GetMinValue("u16QntSOIH_0_Main_FIS0").ToString() + " - " + (codicecs.GetMaxValue("u16QntSOIH_0_Main_FIS0")));
                }
            }
            if (EnableLevel5 == true)
            {
                if ((codicecs.GetMinValue("u16QntPre1SOIH_0_Main_FIS0")) <= ((int)Level5) && (codicecs.GetMaxValue("u16QntPre1SOIH_0_Main_FIS0")) >= ((int)Level5))
                {
                    codicecs.SetData("u16QntPre1SOIH_0_Main_FIS0", ((int)Level5));
                }
                else
                {
                    fatto = false;
                    LoggingSetup.LogInfo("Pre1_SOI fuel value is out of the boundaries (" + codicecs.GetMinValue("u16QntPre1SOIH_0_Main_FIS0").ToString() + " - " + (codicecs.GetMaxValue("u16QntPre1SOIH_0_Main_FIS0")));
                }
            }
            if (EnableLevel6 == true) // SOI Pre2
            {
                if ((codicecs.GetMinValue("u16QntPre2SOIH_0_Main_FIS0")) <= ((int)Level6) && (codicecs.GetMaxValue("u16QntPre2SOIH_0_Main_FIS0")) >= ((int)Level6))
                {
                    codicecs.SetData("u16QntPre2SOIH_0_Main_FIS0", ((int)Level6));
                }
                else
                {
                    fatto = false;
                    LoggingSetup.LogInfo("Pre2_SOI fuel value is out of the boundaries (" + codicecs.GetMinValue("u16QntPre2SOIH_0_Main_FIS0").ToString() + " - " + (codicecs.GetMaxValue("u16QntPre2SOIH_0_Main_FIS0")));
                }

            }
            if (EnableLevel7 == true)// EOI Pre1
            {
                if ((codicecs.GetMinValue("u16QntPre1EOIH_0_Main_FIS0")) <= ((int)Level7) && (codicecs.GetMaxValue("u16QntPre1EOIH_0_Main_FIS0")) >= ((int)Level7))
                {
                    codicecs.SetData("u16QntPre1EOIH_0_Main_FIS0", ((int)Level7));
                }
                else
                {
                    fatto = false;
                    LoggingSetup.LogInfo("Pre1_EOI fuel value is out of the boundaries (" + codicecs.GetMinValue("u16QntPre1EOIH_0_Main_FIS0").ToString() + " - " + (codicecs.GetMaxValue("u16QntPre1EOIH_0_Main_FIS0")));
                }

            }
            if (EnableLevel8 == true) // EOI Pre2
            {
                if ((codicecs.GetMinValue("u16QntPre2EOIH_0_Main_FIS0")) <= ((int)Level8) && (codicecs.GetMaxValue("u16QntPre2EOIH_0_Main_FIS0")) >= ((int)Level8))
                {
                    codicecs.SetData("u16QntPre2EOIH_0_Main_FIS0", ((int)Level8));
                }
                else
                {
                    fatto = false;
                    LoggingSetup.LogInfo("Pre2_EOI fuel value is out of the boundaries (" + codicecs.GetMinValue("u16QntPre2EOIH_0_Main_FIS0").ToString() + " - " + (codicecs.GetMaxValue("u16QntPre2EOIH_0_Main_FIS0")));
                }

            }
            if (EnableLevel9 == true) // EOI Main
            {
                if ((codicecs.GetMinValue("u16QntEOIMain_0_Main_FIS0")) <= ((int)Level9) && (codicecs.GetMaxValue("u16QntEOIMain_0_Main_FIS0")) >= ((int)Level9))
                {
                    codicecs.SetData("u16QntEOIMain_0_Main_FIS0", ((int)Level9));
                }
                else
                {
                    fatto = false;
                    LoggingSetup.LogInfo("Main_EOI fuel value is out of the boundaries (" + codicecs.GetMinValue("u16QntEOIMain_0_Main_FIS0").ToString() + " - " + (codicecs.GetMaxValue("u16QntEOIMain_0_Main_FIS0")));
                }

            }

            // The correction amount is written only in the START state and must be one or two
            // characters long. Convert.ToInt32 throws on non-numeric text, and the catch below
            // logs it and rejects the code. A signed two-character value such as "-5" passes.
            if (testState == "START")
            {
                // Length is counted in characters before conversion, so a three-character value
                // such as "100" is rejected here even though it is numeric.
                if (CurrentLabel.Length == 1 || CurrentLabel.Length == 2)
                {
                    int corrdata = Convert.ToInt32(CurrentLabel);
                    codicecs.SetData("u16InputCorrAmountF0_0_Main_FIS0", corrdata);
                }
                else
                {
                    fatto = false;
                    LoggingSetup.LogInfo("Fuel amount correction value is not acceptable " + CurrentLabel);
                }
            }


        }
        catch (Exception ea)
        {
            // Any exception from the parse, bounds or SetData calls lands here. Because fatto is
            // then false, the method returns an empty code rather than a partly updated one.
            fatto = false;
            LoggingSetup.LogInfo("An error has occured on getting Bosh C parameters: " + ea.Message);
        }

        if (fatto)
        {
            // The code is re-encoded only when every enabled field and the correction label were
            // accepted.
            newcode = codicecs.GetCode();
        }

        return newcode;
    }

    /// <summary>
    /// Stores a coding trim under the code field name that BuildCode writes it to, and enables that
    /// field. A name BuildCode does not write is ignored.
    /// </summary>
    private void SetLimitByName(string name, float value)
    {
        // Values are stored unscaled, because BuildCode divides them by the quantisation step
        // later. Note the crossed mapping: Level2 is the EOIP field and Level3 is the SOIP field.
        switch (name)
        {
            case "u16QntEndSOIH_0_Main_FIS0": Level1 = value; EnableLevel1 = true; break;
            case "u16QntEOIP_0_Main_FIS0": Level2 = value; EnableLevel2 = true; break;
            case "u16QntSOIP_0_Main_FIS0": Level3 = value; EnableLevel3 = true; break;
            case "u16QntSOIH_0_Main_FIS0": Level4 = value; EnableLevel4 = true; break;
            case "u16QntPre1SOIH_0_Main_FIS0": Level5 = value; EnableLevel5 = true; break;
            case "u16QntPre2SOIH_0_Main_FIS0": Level6 = value; EnableLevel6 = true; break;
            case "u16QntPre1EOIH_0_Main_FIS0": Level7 = value; EnableLevel7 = true; break;
            case "u16QntPre2EOIH_0_Main_FIS0": Level8 = value; EnableLevel8 = true; break;
            case "u16QntEOIMain_0_Main_FIS0": Level9 = value; EnableLevel9 = true; break;
        }
    }

    /// <summary>
    /// Clears every trim and disables every field, so a coding run starts with none set.
    /// </summary>
    private void ResetLimits()
    {
        Level1 = Level2 = Level3 = Level4 = Level5 = Level6 = Level7 = Level8 = Level9 = 0;
        EnableLevel1 = EnableLevel2 = EnableLevel3 = EnableLevel4 = EnableLevel5 = EnableLevel6 = EnableLevel7 = EnableLevel8 = EnableLevel9 = false;
    }

    /// <summary>
    /// Builds a code from a sample code taken from the string resources, with version 0, and with
    /// levels read from the resources rather than set by SetLimitByName. It overwrites the shared
    /// Level1–Level5 and CurrentLabel, so a later BuildCode reads these values unless the limits
    /// are set again.
    /// </summary>
    public string BuildShortCode()
    {
        string sampleCode = StringResources.LookupString(5912);
        int codeVersion = 0;
        string testState = StringResources.LookupString(5914);
        string newcode = "";
        BoschCode codicecs = BoschCoding.BoschCoding.CreateInstance(sampleCode, codeVersion);

        // Unlike BuildCode, these values are not divided by a quantisation step. They are only
        // truncated by the (int) casts below, so 7.9 is written as 7.
        Level1 = ResourceAccess.GetFloat(51);
        Level4 = ResourceAccess.GetFloat(97);
        Level2 = ResourceAccess.GetFloat(98);
        Level3 = ResourceAccess.GetFloat(99);
        Level5 = ResourceAccess.GetFloat(9);
        CurrentLabel = StringResources.LookupString(5904);

        bool fatto = true;

        try
        {
            // Every field here is checked without an enable flag. The inclusive bounds test and
            // the logging pattern match BuildCode, and a failure clears fatto but checking
            // continues.
            if ((codicecs.GetMinValue(StringResources.LookupString(5906))) <= ((int)Level1) && (codicecs.GetMaxValue(StringResources.LookupString(5906))) >= ((int)Level1))
            {
                codicecs.SetData(StringResources.LookupString(5906), ((int)Level1));
            }
            else
            {
                fatto = false;
                LoggingSetup.LogInfo(StringResources.LookupString(5909) + codicecs.GetMinValue(StringResources.LookupString(5906)).ToString() + StringResources.LookupString(6140) + codicecs.GetMaxValue(StringResources.LookupString(5906)).ToString());
            }
            if ((codicecs.GetMinValue(StringResources.LookupString(6130))) <= ((int)Level3) && (codicecs.GetMaxValue(StringResources.LookupString(6130))) >= ((int)Level3))
            {
                codicecs.SetData(StringResources.LookupString(6130), ((int)Level3));
            }
            else
            {
                fatto = false;
                LoggingSetup.LogInfo(StringResources.LookupString(6133) + codicecs.GetMinValue(StringResources.LookupString(6130)).ToString() + StringResources.LookupString(6140) + codicecs.GetMaxValue(StringResources.LookupString(6130)).ToString());
            }
            if ((codicecs.GetMinValue(StringResources.LookupString(6108))) <= ((int)Level2) && (codicecs.GetMaxValue(StringResources.LookupString(6108))) >= ((int)Level2))
            {
                codicecs.SetData(StringResources.LookupString(6108), ((int)Level2));
            }
            else
            {
                fatto = false;
                LoggingSetup.LogInfo(StringResources.LookupString(6111) + codicecs.GetMinValue(StringResources.LookupString(6108)).ToString() + StringResources.LookupString(6140) + codicecs.GetMaxValue(StringResources.LookupString(6108)).ToString());
            }
            if ((codicecs.GetMinValue(StringResources.LookupString(6086))) <= ((int)Level4) && (codicecs.GetMaxValue(StringResources.LookupString(6086))) >= ((int)Level4))
            {
                codicecs.SetData(StringResources.LookupString(6086), ((int)Level4));
            }
            else
            {
                fatto = false;
                LoggingSetup.LogInfo(StringResources.LookupString(6073) + codicecs.GetMinValue(StringResources.LookupString(6086)).ToString() + StringResources.LookupString(6140) + codicecs.GetMaxValue(StringResources.LookupString(6086)).ToString());
            }

            // The correction label and Level5 are alternatives. Level5 is range-checked and
            // written only when the state does not match, because its check is the else branch of
            // this test.
            if (testState == StringResources.LookupString(5914))
            {
                if (CurrentLabel.Length == 1 || CurrentLabel.Length == 2)
                {
                    // Convert.ToInt32 throws on non-numeric text. The catch below then logs the
                    // message and the method returns an empty string.
                    int corrdata = Convert.ToInt32(CurrentLabel);
                    codicecs.SetData(StringResources.LookupString(6048), corrdata);
                }
                else
                {
                    fatto = false;
                    LoggingSetup.LogInfo(StringResources.LookupString(6052) + CurrentLabel);
                }
            }
            else if ((codicecs.GetMinValue(StringResources.LookupString(6024))) <= ((int)Level5) && (codicecs.GetMaxValue(StringResources.LookupString(6024))) >= ((int)Level5))
            {
                codicecs.SetData(StringResources.LookupString(6024), ((int)Level5));
            }
            else
            {
                fatto = false;
                LoggingSetup.LogInfo(StringResources.LookupString(6028) + codicecs.GetMinValue(StringResources.LookupString(6024)).ToString() + StringResources.LookupString(6140) + codicecs.GetMaxValue(StringResources.LookupString(6024)).ToString());
            }
        }
        catch (Exception ea)
        {
            fatto = false;
            LoggingSetup.LogInfo(StringResources.LookupString(5236) + ea.Message);
        }

        if (fatto)
        {
            newcode = codicecs.GetCode();
        }

        return newcode;
    }

    /// <summary>
    /// Returns true if at least one probed entry on the current channel was executed but not
    /// selected. Only indices 1, 5, 9 … 189 are probed, which is 48 entries, so the list must hold
    /// at least 190 items or indexing throws.
    /// </summary>
    private bool HasSelectedOnChannel()
    {
        bool res = false;
        for (int g = 1; g < 191; g = g + 4)
        {
            byte itemChannel = injectionResults[g].channel;
            byte currentChannel = CurrentInjectorResult.channel;

            if (itemChannel == currentChannel)
            {
                if (injectionResults[g].isExecuted == true)
                {
                    if (injectionResults[g].isSelect == false)
                    {
                        res = true;
                    }
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Scans the list in order. The first entry on the current channel that triggers a rule decides
    /// the result, and "#" is returned when none does.
    /// </summary>
    private string GetChannelStatus()
    {
        string esiste = "#";
        for (int g = 0; g < injectionResults.Count; g++)
        {
            if (injectionResults[g].channel == CurrentInjectorResult.channel)
            {

                // An entry whose test name contains "Test_" and whose result is "NOT_REPEATED"
                // yields "REPEAT". This check comes before the executed check, so such an entry
                // gives "REPEAT" even if it never ran.
                if (injectionResults[g].testName.Contains("Test_"))
                {
                    if (injectionResults[g].result == "NOT_REPEATED")
                    {
                        return "REPEAT";
                    }
                }

                if (injectionResults[g].isExecuted == false)
                {
                    return "NOT_COMPLETED";
                }

                // A coding entry that was executed but cannot be coded also asks for a repeat.
                if ((injectionResults[g].isCoding == true) && (injectionResults[g].canCoding == false))
                {
                    return "REPEAT";
                }
            }


        }


        return esiste;
    }

    /// <summary>
    /// Returns the response time of the first entry named for the response-time test, on any
    /// channel, because no channel filter is applied. It returns 0 when no entry matches.
    /// </summary>
    private int GetResponseTime()
    {
        int responseTime = 0;
        // The resource value 191 marks "not found" both here and in the comparison after the loop.
        int esiste = ResourceAccess.GetInt(191);

        for (int g = 0; g < injectionResults.Count; g++)
        {
            if (injectionResults[g].testName == ParamDataInj.current_InjectorData.TestForResponseTime)
            {
                esiste = g;
                break;
            }
        }

        if (esiste != ResourceAccess.GetInt(191))
        {
            responseTime = injectionResults[esiste].response_time;
        }

        return responseTime;

    }

    /// <summary>
    /// Averages the response times of every entry on ChannelNumber that carries the response-time
    /// test. It returns the raw average when keepRaw is true, and the average minus the injector's
    /// reference ResponseTime otherwise. The result is 0 when nothing matches or when
    /// injectionResults is null.
    /// </summary>
    private int ComputeAverageResponseTime(bool keepRaw)
    {
        int average = 0;
        int esiste_c = ResourceAccess.GetInt(191);
        List<int> responseTimes = new List<int>();

        if (injectionResults != null)
        {
            // This first pass finds only the first matching index. The second pass starts from
            // that index, so it includes the first match.
            for (int g = 0; g < injectionResults.Count; g++)
            {
                if (ChannelNumber == injectionResults[g].channel)
                {
                    if (injectionResults[g].testName == ParamDataInj.current_InjectorData.TestForResponseTime)
                    {
                        esiste_c = g;
                        break;
                    }
                }
            }

            for (int i = esiste_c; i < injectionResults.Count; i++)
            {
                if (ChannelNumber == injectionResults[i].channel)
                {
                    if (injectionResults[i].testName == ParamDataInj.current_InjectorData.TestForResponseTime)
                    {
                        responseTimes.Add(injectionResults[i].response_time);
                        LoggingSetup.LogInfo("Response time inj " + injectionResults[i].response_time.ToString());
                    }
                }
            }

            // Average returns a double, and the cast truncates it. For example, 310, 315 and 320
            // average to 315, and with a reference of 300 the keepRaw false result is 15. The
            // values 310 and 311 give 310.
            if (esiste_c != ResourceAccess.GetInt(191))
            {
                // The first match is marked valid and its response_time is replaced by the raw
                // average whatever keepRaw says. Later reads, including GetResponseTime and repeat
                // calls, therefore see the averaged value.
                injectionResults[esiste_c].valid_rt = true;
                if (keepRaw)
                {
                    average = (int)responseTimes.Average();
                }
                else
                {
                    average = (int)responseTimes.Average() - ParamDataInj.current_InjectorData.ResponseTime;
                }
                injectionResults[esiste_c].response_time = ((int)responseTimes.Average());
            }
        }

        LoggingSetup.LogInfo("Average response time " + average.ToString());
        return average;
    }

    /// <summary>
    /// Returns the index of the first entry on ChannelNumber. It returns 0 when none exists, which
    /// is the same as a match at index 0.
    /// </summary>
    private int FindChannelIndex()
    {
        for (int g = 0; g < injectionResults.Count; g++)
        {
            if (injectionResults[g].channel == ChannelNumber)
            {
                return g;
            }
        }

        return 0;
    }

    /// <summary>
    /// Computes the code for the current channel according to CodingMode, and stores the text in
    /// the current result or hands it to SetError. It returns false only when an exception is
    /// caught, and in that case newcode is not assigned.
    /// </summary>
    private bool GenerateCode()
    {
        bool res = true;
        try
        {
            // Every result index below is an offset from the channel's first entry, so a channel's
            // entries must be contiguous and in a fixed order.
            int channelStart = FindChannelIndex();
            CodeEncoder.CodeResult result;
            string mode = CodingMode;

            if (mode == StringResources.LookupString(5173))
            {
                // If CodeType matches none of the three types, result keeps this default value and
                // flows into the IsValid check.
                result = default(CodeEncoder.CodeResult);

                // The standard encoder takes the adjusted average response time plus nine time
                // corrections, at offsets 2–5 and at offsets read from the resources. The wide
                // encoder below takes a longer set of offsets.
                if (ParamDataInj.current_InjectorData.CodeType == StringResources.LookupString(5146))
                    result = CodeEncoder.EncodeInputs(ComputeAverageResponseTime(false), injectionResults[2 + channelStart].time_correction, injectionResults[3 + channelStart].time_correction, injectionResults[4 + channelStart].time_correction, injectionResults[5 + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(24) + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(42) + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(6) + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(43) + channelStart].time_correction, ParamDataInj.current_InjectorData.CheckSum_M);

                else if (ParamDataInj.current_InjectorData.CodeType == StringResources.LookupString(5148))

                    result = CodeEncoder.EncodeWideInputs(ComputeAverageResponseTime(false), injectionResults[2 + channelStart].time_correction, injectionResults[3 + channelStart].time_correction, injectionResults[4 + channelStart].time_correction, injectionResults[5 + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(24) + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(42) + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(6) + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(43) + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(46) + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(47) + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(44) + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(48) + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(49) + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(50) + channelStart].time_correction, injectionResults[ResourceAccess.GetInt(29) + channelStart].time_correction, ParamDataInj.current_InjectorData.CheckSum_M);

                else if (ParamDataInj.current_InjectorData.CodeType == StringResources.LookupString(5150))
                {
                    TargetCorrector corrector = new TargetCorrector();
                    // Only elapsed time, pressure and injected quantity are copied from Entries,
                    // and the corrector works on that copy.
                    civdata[] copy = new civdata[Entries.Length];

                    for (int i = 0; i < Entries.Length; i++)
                    {
                        copy[i].ElapsedTime = Entries[i].ElapsedTime;
                        copy[i].press = Entries[i].press;
                        copy[i].InjectedQuantity = Entries[i].InjectedQuantity;
                    }

                    string targetPath = MainWindow.pathTrg + ParamDataInj.current_InjectorData.InjectorCode + StringResources.LookupString(5136);
                    string calibrationPath = MainWindow.pathCal + ParamDataInj.current_InjectorData.OLD_CODICE;

                    // The raw average response time is passed here, not the one adjusted by the
                    // reference.
                    result = CodeEncoder.EncodeList(corrector.ComputeCorrectionValues(copy, targetPath, calibrationPath, ComputeAverageResponseTime(true)));
                }

                if (result.IsValid)
                {
                    // When a credit device is active, the code is sent to SetError instead of the
                    // result if the flag for this code type is set. The type 5146 path skips the
                    // credit check entirely.
                    if (MainWindow.credit_device && ParamDataInj.current_InjectorData.CodeType != StringResources.LookupString(5146))
                    {
                        if (ParamDataInj.current_InjectorData.CodeType == StringResources.LookupString(5148))
                        {
                            if (MainWindow.dec_credit.dec_c3)
                            {
                                SetError(result.Text);
                            }
                            else
                            {
                                injectionResults[ResultIndex].newcode = result.Text;
                            }
                        }
                        else
                        {
                            if (MainWindow.dec_credit.dec_c4)
                            {
                                SetError(result.Text);
                            }
                            else
                            {
                                injectionResults[ResultIndex].newcode = result.Text;
                            }
                        }
                    }
                    else
                    {
                        injectionResults[ResultIndex].newcode = result.Text;
                    }
                }
                else if (result.ErrorCode == ResourceAccess.GetInt(136))
                {
                    injectionResults[ResultIndex].newcode = StringResources.LookupString(5142);
                }
                else
                {
                    injectionResults[ResultIndex].newcode = "Error calculating shimming" + result.Text;
                }
            }
            else if (mode == StringResources.LookupString(5164))
            {
                // The return value is discarded. The call runs for its side effects: it marks the
                // first response-time entry valid and stores the averaged response time in it.
                ComputeAverageResponseTime(true);
                result = default(CodeEncoder.CodeResult);
                // One time correction is read per calibration point, starting at offset 2. For
                // example, with Points = 4 and channelStart = 8, entries 10 to 13 are used.
                int[] timeCorrections = new int[(int)ParamDataInj.current_InjectorData.Points];
                for (int i = 0; i < ParamDataInj.current_InjectorData.Points; i++)
                {
                    timeCorrections[i] = injectionResults[2 + i + channelStart].time_correction;
                }
                result = CodeEncoder.BuildResult(ParamDataInj.current_InjectorData.CodeType, (int)ParamDataInj.current_InjectorData.Points, ParamDataInj.current_InjectorData.Calibration_Id, timeCorrections);

                if (result.IsValid)
                {
                    if (MainWindow.credit_device)
                    {
                        if (MainWindow.dec_credit.dec_denso)
                        {
                            SetError(result.Text);
                        }
                        else
                        {
                            injectionResults[ResultIndex].newcode = result.Text;
                        }
                    }
                    else
                    {
                        injectionResults[ResultIndex].newcode = result.Text;
                    }
                }
                else
                {
                    injectionResults[ResultIndex].newcode = "Error calculating shimming";
                }
            }
            else if (mode == StringResources.LookupString(5154))
            {
                ComputeAverageResponseTime(true);
                // ParseCode receives no arguments from this method, and its result goes through
                // the same credit gating and error text as the second mode.
                result = CodeEncoder.ParseCode();
                if (result.IsValid)
                {
                    if (MainWindow.credit_device)
                    {
                        if (MainWindow.dec_credit.dec_siem)
                        {
                            SetError(result.Text);
                        }
                        else
                        {
                            injectionResults[ResultIndex].newcode = result.Text;
                        }
                    }
                    else
                    {
                        injectionResults[ResultIndex].newcode = result.Text;
                    }
                }
                else
                {
                    injectionResults[ResultIndex].newcode = "Error calculating shimming";
                }
            }
        }
        catch (Exception ex)
        {
            // The exception is logged and the method reports failure.
            LoggingSetup.LogError(StringResources.LookupString(5348) + ex.Message);
            res = false;
        }

        return res;
    }

    /// <summary>
    /// Records the code text as the last error, ties it to the current result index, and sets
    /// IsSimulated. It does not write the code to newcode.
    /// </summary>
    private void SetError(string a)
    {
        string codice = a;
        LastError = codice;
        ProcessId = ResultIndex;
        IsSimulated = true;
    }

    /// <summary>
    /// Resets only the flag. LastError and ProcessId keep their values.
    /// </summary>
    public void ClearError()
    {
        IsSimulated = false;
    }

    /// <summary>
    /// Records the flow correction of the current injector result.
    /// </summary>
    private void ApplyCorrection(float value)
    {
        injectionResults[ResultIndex].correction = value;
    }

    public void UpdateNewCode(int resultIndex, string codice)
    {
        // The code is stored on the given result, and then the status text is appended with the
        // separator from resource 5320, the localized "esiti_after_coding" label, the separator
        // again, and the code.
        injectionResults[resultIndex].newcode = codice;

        statusText = statusText + StringResources.LookupString(5320) + (string)System.Windows.Application.Current.Resources["esiti_after_coding"] + StringResources.LookupString(5320) + codice;

    }
}
