/*
 * Reads typed values from the appSettings section of the application configuration. Every public
 * method passes a key to one of four private readers: some keys are fixed text and others come
 * from StringResources.LookupString. Each reader creates a new AppSettingsReader on every call and
 * casts the result of GetValue to string, int, double or bool. Nothing is cached, so each call
 * reads the setting again. A missing key or a value that cannot be converted raises an exception
 * from GetValue rather than returning a default.
 */
using System;
using System.Configuration;
using System.Linq;

/// <summary>
/// Holds no fields and has only static members, so no state is kept between calls.
/// </summary>
class AppConfig
{
    #region Private METHOD

    /// <summary>
    /// Allow to read the parameter located inside App.config
    /// </summary>
    static string ReadSetting(string key)
    {
        AppSettingsReader appSettingReader = new AppSettingsReader();
        // The key must exist in appSettings, otherwise GetValue throws InvalidOperationException
        // and the caller receives that exception.
        return (string)appSettingReader.GetValue(key, typeof(String));
    }

    static int ReadSettingInt(string key)
    {
        AppSettingsReader appSettingReader = new AppSettingsReader();
        // GetValue converts the stored text to Int32 before the unbox, so "5" yields 5, while
        // "5.0" or an empty value throws.
        return (int)appSettingReader.GetValue(key, typeof(Int32));
    }

    static double ReadSettingDouble(string key)
    {
        AppSettingsReader appSettingReader = new AppSettingsReader();
        return (double)appSettingReader.GetValue(key, typeof(double));
    }

    static bool ReadSettingBool(string key)
    {
        AppSettingsReader appSettingReader = new AppSettingsReader();
        // The text is parsed as a Boolean, so "true" and "False" both convert, while "1" or "yes"
        // throw.
        return (bool)appSettingReader.GetValue(key, typeof(bool));
    }
    #endregion

    #region PUBLIC METHOD

    public static string ReadDataPath()
    {
        return ReadSetting("DataPath");
    }

    public static int ReadComPowerSupply()
    {
        return ReadSettingInt("ComPowerSupply");
    }

    public static bool ReadComPowerFrontPanel()
    {
        return ReadSettingBool("COMPowerFrontPanel");
    }

    public static bool ReadComPowerOvp()
    {
        return ReadSettingBool("COMPowerOVP");
    }

    /// <summary>
    /// True if A is the OVP channel
    /// </summary>
    /// <returns></returns>
    public static bool IsOvpOnChannelA()
    {
        // Only the value 0 selects channel A, and 1 or any other integer returns false.
        if (ReadSettingInt("COMChannelForOVP") == 0)
            return true;
        else
            return false;
    }


    #region Spray OVP
    /// <summary>
    /// True if A is the OVP Spray COM channel
    /// </summary>
    /// <returns></returns>
    public static bool IsSprayOvpOnChannelA()
    {
        // Same rule as IsOvpOnChannelA, but read from its own key, so the two channels are
        // configured independently.
        if (ReadSettingInt("COMSprayChannelForOVP") == 0)
            return true;
        else
            return false;
    }
    #endregion

    public static bool ReadOptionFlag()
    {
        return ReadSettingBool(StringResources.LookupString(10673));
    }

    public static string ReadNamedString()
    {
        return ReadSetting(StringResources.LookupString(10664));
    }

    public static bool ReadAltFlag()
    {
        return ReadSettingBool(StringResources.LookupString(10660));
    }

    public static bool IsPortEnabled(string port)
    {
        // Stays false when no entry of the list equals port.
        bool isEnabled = false;
        // "COM1;COM3" gives two entries. A trailing or doubled ';' gives an empty entry, which
        // matches no port name.
        string[] arrayPort = ReadSetting("PortEnable").Split(';');
        foreach (string p in arrayPort)
        {
            // The whole name must match, so the entry "COM1" does not match "COM10". A null port
            // throws.
            if (port.Equals(p))
            {
                isEnabled = true;
                // Stops at the first match, so duplicates in the list do not change the result.
                break;
            }
        }

        return isEnabled;
    }

    public static int ReadComPowerSpraySupply()
    {
        return ReadSettingInt("ComPowerSpraySupply");
    }

    public static int ReadIntOption2()
    {
        return ReadSettingInt(StringResources.LookupString(10624));
    }

    public static string ReadStringOption()
    {
        return ReadSetting(StringResources.LookupString(13951));
    }

    public static double ReadDoubleSetting()
    {
        return ReadSettingDouble(StringResources.LookupString(13932));
    }

    public static int ReadIntOption3()
    {
        return ReadSettingInt(StringResources.LookupString(13927));
    }

    public static int ReadIntOption4()
    {
        return ReadSettingInt(StringResources.LookupString(13904));
    }

    public static int ReadIntOption5()
    {
        return ReadSettingInt(StringResources.LookupString(13897));
    }

    public static int ReadIntOption6()
    {
        return ReadSettingInt(StringResources.LookupString(13893));
    }

    public static double ReadDoubleOption()
    {
        return ReadSettingDouble(StringResources.LookupString(13873));
    }

    public static double ReadDoubleOption2()
    {
        return ReadSettingDouble(StringResources.LookupString(13867));
    }

    public static bool IsModeSelected()
    {
        // The == comparison is ordinal and case-sensitive, so a setting that differs from the
        // looked-up text only in letter case returns false.
        if (ReadSetting(StringResources.LookupString(13850)) == StringResources.LookupString(13842))
            return true;
        else
            return false;
    }

    public static int ReadIntOption7()
    {
        return ReadSettingInt(StringResources.LookupString(13846));
    }

    public static int ReadIntOption8()
    {
        return ReadSettingInt(StringResources.LookupString(13830));
    }

    public static int ReadIntOption9()
    {
        return ReadSettingInt(StringResources.LookupString(14070));
    }

    #endregion
}
