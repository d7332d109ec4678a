// Stand-in for the injector-code encoders of other makers (CodeEncoder), which this source does
// not hold and no caller shows the rules of. No coding rule is written here: every code it is
// asked to build is not valid, and every code it is asked to check fails.
using System.Collections.Generic;

public static class CodeEncoder
{
    public struct CodeResult
    {
        public bool IsValid;
        public string Text;
        public int ErrorCode;
    }

    // Not valid, with no text; the error code -1 stands for "no encoder".
    private static CodeResult NotAvailable() => new CodeResult { IsValid = false, Text = string.Empty, ErrorCode = -1 };

    public static void InitTables() { }

    public static CodeResult EncodeInputs(int responseTime, int t1, int t2, int t3, int t4, int t5, int t6, int t7, int t8, int checkSum) => NotAvailable();

    public static CodeResult EncodeWideInputs(int responseTime, int t1, int t2, int t3, int t4, int t5, int t6, int t7, int t8, int t9, int t10, int t11, int t12, int t13, int t14, int t15, int checkSum) => NotAvailable();

    public static CodeResult EncodeList(List<int> values) => NotAvailable();

    public static CodeResult BuildResult(string codeType, int points, string calibrationId, int[] values) => NotAvailable();

    public static CodeResult ParseCode() => NotAvailable();

    public static void WriteSymbol(byte position, float nominalFlow, float measuredFlow, float resolution) { }

    public static bool VerifyCheckDigit(string code, int checkSum) => false;

    public static bool VerifyCheckedString(string codeType, string code, string calibrationId) => false;

    public static bool VerifyPayload(string code) => false;

    public static bool VerifyPayloadAlt(string code) => false;

    public static bool VerifySegmentsA(string code) => false;
}
