using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Ixrora
{
    /// <summary>
    /// Save and Load act on their arguments and return values, never on this instance, so any
    /// TestPlan, even an empty one, can call them.
    /// </summary>
    public class TestPlan
    {
        #region PUBLIC VARIABLE

        public string Injname { get; set; }
        public string DataTestPlan { get; set; }
        public string Profilename { get; set; }
        public List<TestData2> listTestData { get; set; }

        #endregion

        #region PUBLIC METHOD

        /// <summary>
        /// Save the test plan into the given file
        /// </summary>
        /// <returns>True if the file has been written</returns>
        public bool Save(TestPlan currtp, string filename)
        {
            // Starts true and turns false on any exception from serializing or writing. The
            // exception is dropped, not logged, so callers only see the flag.
            bool isSaved = true;
            try
            {
                // The whole text is built before the file is opened, so a failure in
                // JsonConvert.SerializeObject leaves any existing file untouched.
                string content = JsonConvert.SerializeObject(currtp);
                File.WriteAllText(filename, content);
            }
            catch (Exception)
            {
                isSaved = false;
            }
            return isSaved;
        }

        /// <summary>
        /// Load the test plan from the given file
        /// </summary>
        public TestPlan Load(string filename)
        {
            // A missing file or a failed read returns this fresh plan. Its strings and
            // listTestData are null, so callers must null-check before iterating.
            TestPlan plan = new TestPlan();
            if (File.Exists(filename))
            {
                try
                {
                    plan = Serializer.DeserializeFileObject<TestPlan>(filename);
                }
                catch (Exception e)
                {
                    // The failure is only logged. The caller gets the empty plan and cannot tell
                    // it from a missing file.
                    LoggingSetup.LogError(StringResources.LookupString(10506) + e.Message);
                }
            }
            return plan;
        }

        #endregion
    }

    /// <summary>
    /// Contain data related to one LOOP TEST for single injector
    /// </summary>
    public class TestData2
    {
        #region PUBLIC VARIABLE

        public string testType { get; set; }
        public string testName { get; set; }
        public string data { get; set; }
        public int pressure { get; set; }
        public int pulse { get; set; }
        public int injRate { get; set; }
        public int timetest { get; set; }
        public float target { get; set; }
        public float toll_target { get; set; }
        public float bendAngle { get; set; }
        public float toll_bendAngle { get; set; }
        public float sprayAngle { get; set; }
        public float toll_sprayAngle { get; set; }
        public int verticalPen { get; set; }
        public int toll_verticalPen { get; set; }
        public int delay_trigger { get; set; }
        public bool cam1 { get; set; }
        public bool cam2 { get; set; }

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Leaves every member at its default: null strings, zero numbers, false camera flags.
        /// </summary>
        public TestData2()
        { }

        /// <summary>
        /// Construct a new object of TestData class.
        /// </summary>
        /// <param name="testType">Type of test used (spray leakage, etc...)</param>
        /// <param name="testName">Mnemonic name of the test</param>
        /// <param name="data">String of data contains the injection time, jump time and duration for each command</param>
        public TestData2(string testType, string testName, string data, int pressure, int pulse, int injRate, int timetest, float target, float toll_target, float bendAngle, float toll_bendAngle, float sprayAngle, float toll_sprayangle, int verticalPen, int toll_verticalPen, int delay_trigger)
        {
            // cam1 and cam2 are not parameters, so they stay false here.
            this.testType = testType;
            this.testName = testName;
            this.data = data;
            this.pressure = pressure;
            this.pulse = pulse;
            this.injRate = injRate;
            this.timetest = timetest;
            this.target = target;
            this.toll_target = toll_target;
            this.bendAngle = bendAngle;
            this.toll_bendAngle = toll_bendAngle;
            this.sprayAngle = sprayAngle;
            this.toll_sprayAngle = toll_sprayangle;
            this.verticalPen = verticalPen;
            this.toll_verticalPen = toll_verticalPen;
            this.delay_trigger = delay_trigger;
        }

        #endregion
    }

    /// <summary>
    /// Contain data related to a test performed.
    /// </summary>
    public class TestDataResult : TestData2
    {
        #region PUBLIC VARIABLE

        /// <summary>
        /// Both flags start false.
        /// </summary>
        public bool isExecuted { get; set; }

        public bool isSelect { get; set; }

        /// <summary>
        /// Test result in text
        /// </summary>
        public string result { get; set; }

        /// <summary>
        /// Test data result of test
        /// </summary>
        public float data_result { get; set; }

        /// <summary>
        /// This is a separate member from TestPlan.Profilename. Nothing shown copies one into the
        /// other.
        /// </summary>
        public string Profilename { get; set; }

        #endregion
    }

}
