using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Ixrora;

/// <summary>
/// JSON through Newtonsoft.Json, XML through XmlSerializer. The files read back with
/// DeserializeFileObject are either kind: a first character '<' is taken as XML, anything else as
/// JSON. WritePaginator (WPF) is in Serializer.Xps.cs.
/// </summary>
static partial class Serializer
{
    public static T DeserializeFileObject<T>(string path)
    {
        string text = File.ReadAllText(path);
        if (text.TrimStart().StartsWith("<"))
        {
            using (StringReader reader = new StringReader(text))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
        return JsonConvert.DeserializeObject<T>(text);
    }

    /// <summary>
    /// The number written in the file at path, or value when there is no such file.
    /// </summary>
    public static float ReadFloatFromFile(string path, float value)
    {
        if (!File.Exists(path))
            return value;
        return float.Parse(File.ReadAllText(path).Trim(), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The settings file is written indented so that it can be read and edited by hand.
    /// </summary>
    public static string out_put(Calibration data)
    {
        return JsonConvert.SerializeObject(data, Formatting.Indented);
    }

    /// <summary>
    /// Today's date as a web server gives it (the Date header of the page LicenseChecker tests the
    /// connection with), so the clock of this machine does not decide it. Any failure gives
    /// default(DateTime), whose Year is 1.
    /// </summary>
    public static DateTime GetWebDate()
    {
        try
        {
            WebRequest request = WebRequest.Create("http://www.google.com/");
            request.Method = "HEAD";
            request.Timeout = 5000;
            using (WebResponse response = request.GetResponse())
                return DateTime.Parse(response.Headers["Date"], CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return default(DateTime);
        }
    }

    /// <summary>
    /// The date of the startup report: the date GetWebDate gives, or a date in year 2000 when
    /// there is no connection, which tells MainWindow to send no mail.
    /// </summary>
    public static DateTime GetLastReportDate()
    {
        DateTime date = GetWebDate();
        if (date.Year == 1)
            return new DateTime(2000, 1, 1);
        return date;
    }

    public static MemoryStream ToStream(object data)
    {
        return new MemoryStream(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data)));
    }

    public static T FromStream<T>(MemoryStream stream)
    {
        return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(stream.ToArray()));
    }

    /// <summary>
    /// Writes data as JSON to path: mode "a" appends to the file, any other mode replaces it.
    /// </summary>
    public static void SerialJson(string path, object data, string mode)
    {
        if (mode == "a")
            File.AppendAllText(path, JsonConvert.SerializeObject(data));
        else
            File.WriteAllText(path, JsonConvert.SerializeObject(data));
    }

    /// <summary>
    /// The fields of text between the two separators, in order: "a[b]c" split at "[" and "]"
    /// gives a, b and c.
    /// </summary>
    public static IEnumerable<string> SplitFields(string text, string first, string second)
    {
        return text.Split(new string[] { first, second }, StringSplitOptions.None);
    }

    public static float ConvertToFloat(int value)
    {
        return (float)value;
    }

    /// <summary>
    /// The pump PWM value for the drive type. No drive type in this source reverses it, so the
    /// amplitude goes out as it is.
    /// </summary>
    public static ushort DrvPolarity(ushort value, string drvType)
    {
        return value;
    }

    public static class Interpolation
    {
        /// <summary>
        /// The y on the straight line through (x0, y0) and (x1, y1) at x; outside x0..x1 the line
        /// is extended.
        /// </summary>
        public static double Linear(double x, double x0, double x1, double y0, double y1)
        {
            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }
    }

    /// <summary>
    /// The program's names and versions from its assembly. This source keeps no record of the
    /// versions stored with the data nor of the versions they require, so ReadDbInfo and
    /// ReadRequiredVersions answer empty versions, which InfoWin and MainWindow take as none
    /// recorded; nothing sets idcomponent_pump, so the pump protocol line ends without a number.
    /// </summary>
    public static class AppInfo
    {
        static readonly Assembly assembly = typeof(Serializer).Assembly;

        public static string Name => assembly.GetName().Name;

        public static string Description => assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description ?? "";

        public static Version Version => assembly.GetName().Version;

        public static string FileVersion => assembly.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version;

        public static string idcomponent_pump { get; set; }

        public static string[] ReadDbInfo()
        {
            return new string[] { "", "" };
        }

        public static string[] ReadRequiredVersions()
        {
            return new string[] { "", "" };
        }
    }
}
