/*
 * Two field-only structs: a named target with entries, family and index, and a message with
 * result.
 */
using Ixrora;

internal struct TargetRecord
{
    public string Name;

    public string Description;

    public trgdata Target;

    public civdata[] Entries;

    public civfam Family;

    public int Index;
}

internal struct TestResult
{
    public string Message;

    public c_result Result;

    public trgdata Target;
}
