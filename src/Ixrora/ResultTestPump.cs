/*
 * Holds the state of one pump test result: selection, execution, enable and highlight flags, the
 * phase, a text and a numeric measured value with units, backflow, pressure, an NTC temperature
 * and a result string. Each property wraps a private field with no checks. Because the class
 * derives from ParamDataPump, every instance also exposes the readers and the same static pump
 * data.
 */
namespace Ixrora
{

    public class ResultTestPump : ParamDataPump
    {
        private bool _isExecuted;
        public bool isExecuted { get { return _isExecuted; } set { _isExecuted = value; } }

        private bool _isSelect;
        public bool isSelect { get { return _isSelect; } set { _isSelect = value; } }

        private string _tName;
        public string testName { get { return _tName; } set { _tName = value; } }

        private byte _testPhase;
        public byte testPhase { get { return _testPhase; } set { _testPhase = value; } }

        private string _data;
        public string data { get { return _data; } set { _data = value; } }

        private string _result;
        public string result { get { return _result; } set { _result = value; } }

        private float _data_result;
        public float data_result { get { return _data_result; } set { _data_result = value; } }

        private float _backflow;
        public float backflow { get { return _backflow; } set { _backflow = value; } }

        private bool _isEnabled;
        public bool isEnabled { get { return _isEnabled; } set { _isEnabled = value; } }

        private bool _isHighlighted;
        public bool IsHighlighted { get { return _isHighlighted; } set { _isHighlighted = value; } }

        private string _units;
        public string units { get { return _units; } set { _units = value; } }

        /// <summary>
        /// ntc_temp is the only double here; the other measurements are float.
        /// </summary>
        private double _ntc_temp;
        public double ntc_temp { get { return _ntc_temp; } set { _ntc_temp = value; } }

        private float _pressure;
        public float pressure { get { return _pressure; } set { _pressure = value; } }
    }
}
