namespace Ixrora
{
    public class TestData
    {
        #region Params
        public string TP { get; set; }
        public string NameTest { get; set; }
        public string Info { get; set; }
        public BoschTestsNames CodeField { get; set; }
        public MeasurementType Measurement { get; set; }
        public int TimeAdj { get; set; }
        public int TimeMeas { get; set; }
        public int Pulser_HV { get; set; }
        public int Pressure { get; set; }
        public int RPM { get; set; }
        public int Pulse { get; set; }
        public int InjectionRate { get; set; }
        public float Target { get; set; }
        public float Tolerance { get; set; }
        public float StdDev { get; set; }
        public float CodingFlowRange { get; set; }
        public float Resolution { get; set; }
        public int MaxCorrection { get; set; }
        public int Position { get; set; }
        #endregion Params

        /// <summary>
        /// constructor
        /// </summary>
        public TestData()
        {
            CodeField = BoschTestsNames.NONE;
            Pulser_HV = -1;
            Pulse = -1;
            InjectionRate = -1;
            Target = ResourceAccess.GetFloat(93);
            Tolerance = ResourceAccess.GetFloat(93);
            StdDev = ResourceAccess.GetFloat(93);
            CodingFlowRange = ResourceAccess.GetFloat(93);
            Resolution = ResourceAccess.GetFloat(93);
            MaxCorrection = -1;
            Position = -1;
        }
    }
}
