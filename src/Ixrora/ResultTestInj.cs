namespace Ixrora
{
    public class ResultTestInj : ParamDataInj
    {
        #region param

        public bool isExecuted { get; set; }
        public bool isCoding { get; set; }
        public bool isTrg { get; set; }
        public bool isSelect { get; set; }
        public bool isEnabled { get; set; }
        public bool IsHighlighted { get; set; }
        public bool canCoding { get; set; }
        public string testName { get; set; }
        public byte channel { get; set; }
        public string data { get; set; }
        public string result { get; set; }
        public float data_result { get; set; }
        public float correction { get; set; }
        public string newcode { get; set; }
        public int time_correction { get; set; }
        public int response_time { get; set; }
        public bool valid_rt { get; set; }
        public float inj_temp { get; set; }
        public float tank_temp { get; set; }
        public string i_art_press { get; set; }

        #endregion param
    }
}
