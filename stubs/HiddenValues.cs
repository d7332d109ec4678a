// Stand-in for the program's hidden strings and numbers. The original build hid these values and
// this source does not hold them: no value is kept here and none is decoded. Every lookup stops
// with NotSupportedException naming the id.
using System;

public static class StringResources
{
    public static string LookupString(int id) => throw new NotSupportedException("Hidden string " + id + " is not in this source.");
}

public static class ResourceAccess
{
    public static int GetInt(int id) => throw new NotSupportedException("Hidden number " + id + " is not in this source.");

    public static float GetFloat(int id) => throw new NotSupportedException("Hidden number " + id + " is not in this source.");

    public static double GetDouble(int id) => throw new NotSupportedException("Hidden number " + id + " is not in this source.");
}
