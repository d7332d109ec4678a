// Stand-in for the BoschCoding library, the maker's coding library for one injector family,
// which this source does not hold and no registry here serves. No coding rule is written here:
// it knows no code field, builds no code and accepts none.
using System;

namespace BoschCoding
{
    public static class BoschCoding
    {
        public static BoschCode CreateInstance(string codeType, int version) => new BoschCode();
    }

    public enum EnteredCodeInfo
    {
        NotValid = 1
    }

    public class BoschCode
    {
        // Trims are taken as they are, one step per unit.
        public double Quantisation => 1;

        public int GetMinValue(string field) => throw Unknown(field);

        public int GetMaxValue(string field) => throw Unknown(field);

        public void SetData(string field, int value) => throw Unknown(field);

        public int GetData(string field) => 0;

        public string GetCode() => string.Empty;

        public void ResetFields() { }

        public EnteredCodeInfo SetCode(string code) => EnteredCodeInfo.NotValid;

        private static Exception Unknown(string field) => new NotSupportedException("No code field " + field + ": the maker's coding library is not in this build.");
    }
}
