/*
 * Holds enums and small value structs with no behaviour. Callers store and cast their numeric
 * values, so renumbering a member changes its meaning.
 */
namespace Ixrora
{
    /// <summary>
    /// Fatal is 3 and Error is 4; All is last at 5.
    /// </summary>
    internal enum AppenderType
    {
        Debug = 0,
        Info = 1,
        Warn = 2,
        Fatal = 3,
        Error = 4,
        All = 5
    }

    public struct VoltageRange
    {
        public double Minimum;

        public double Maximum;
    }

    public enum BoschTestsNames
    {
        /// <summary>
        /// NONE is -1, so 0 remains the first real test, EM.
        /// </summary>
        NONE = -1,
        EM = 0,
        LL = 1,
        VL = 2,
        VE = 3,
        VE2 = 4,
        KEM = 5,
        VE3 = 6,
        ISA = 7,
        TP4 = 8,
        TP2 = 9,
        TP6 = 10,
        TP7 = 11
    }

    public enum EncodingType
    {
        /// <summary>
        /// Only NO_CODING has an explicit value; TYPE_0 to TYPE_7 follow implicitly as 0 to 7.
        /// </summary>
        NO_CODING = -1,
        TYPE_0,
        TYPE_1,
        TYPE_2,
        TYPE_3,
        TYPE_4,
        TYPE_5,
        TYPE_6,
        TYPE_7
    }

    public enum Equipment
    {
        NONE = 0,
        G3P_KIT = 1
    }

    /// <summary>
    /// Codes run 1000–1016 and 2000–2010, with TH_EXIT at 9999. Every value is explicit, so
    /// inserting a member cannot shift the others.
    /// </summary>
    public enum IdThMessage: int
    {
        START_APP = 1000,
        TIMEOUT_APP = 1001,
        BOARD_RESPONSE = 1002,
        MANUAL_TEST_REQUEST = 1003,
        STOP_REQUEST = 1004,
        MANUAL_TEST_PUMP = 1005,
        AUTO_REQUEST_PUMP = 1006,
        AUTO_REQUEST_INJ = 1007,
        END_AUTOTEST = 1008,
        INJECTION_REQUEST = 1009,
        SPEED_ACK = 1010,
        RES_VALUE = 1011,
        MEAS_INJ_TYPE = 1012,
        ADJUST_SPEED = 1013,
        MANUAL_TEST_PUMP_LPP = 1014,
        SHORTCIRCUIT_EVENT = 1015,
        SEND_PROFILE_PUMP = 1016,
        SEND_TO_BOARD = 2000,
        RELOAD_CALIBRATION = 2001,
        STOP_RR_INV = 2002,
        SET_SPEED_RR_INV = 2003,
        ACTIVE_LP_CONTROL = 2004,
        DEACTIVE_LP_CONTROL = 2005,
        ACTIVE_SAMSON_CONTROL = 2006,
        DEACTIVE_SAMSON_CONTROL = 2007,
        DISABLE_SAMSON_CONTROL = 2008,
        ENABLE_SAMSON_CONTROL = 2009,
        RESTART_SAMSON_CONTROL = 2010,
        TH_EXIT = 9999
    }

    public enum InjectorType : byte
    {
        /// <summary>
        /// COIL and PIEZO use the same 0 and 1 as NORMAL and PIEZO in Conversions.InjectorType.
        /// </summary>
        COIL = 0,
        PIEZO = 1
    }

    public struct RangeSolution
    {
        public double Qmin;

        public double Qmax;

        public double PC2;

        public double PC3;
    }
}
