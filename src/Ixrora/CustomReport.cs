using System;
using System.IO;
using Newtonsoft.Json;

namespace Ixrora
{
    /// <summary>
    /// The customer's name, address and logo for the report header. They are kept in
    /// custom_report.json beside the program and edited in WinLogo.
    /// </summary>
    public class CustomReport
    {
        public struct CustomData
        {
            public string name;
            public string address;
            public string file_logo;    // relative to the program's folder
        }

        public static CustomData currdata;

        private static string FilePath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory + "custom_report.json"; }
        }

        /// <summary>
        /// Reads the saved data into currdata; with no file, currdata keeps what it holds.
        /// </summary>
        public CustomReport GetCustomReport()
        {
            if (File.Exists(FilePath))
                currdata = JsonConvert.DeserializeObject<CustomData>(File.ReadAllText(FilePath));
            return this;
        }

        public void SaveCustomReport()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(currdata));
        }
    }
}
