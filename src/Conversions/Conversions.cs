namespace Conversions
{
    /// <summary>
    /// Same values as Ixrora.InjectorType, so a cast between the two keeps the meaning.
    /// </summary>
    public enum InjectorType : byte
    {
        NORMAL = 0,
        PIEZO = 1
    }

    public enum PressureControl : byte
    {
        WITH_DRVR_AND_DRVP = 0,
        ONLY_WITH_DRVR = 1
    }

    public enum PumpDirection : byte
    {
        RIGHT = 0,
        LEFT = 1
    }

    public enum PumpEquipment : byte
    {
        NO_REGULATOR = 0,
        THIRD_ELEMENT_SWITCH = 1,
        ONE_REGULATOR = 2,
        TWO_REGULATORS = 3,
        CP2_PUMP = 4
    }

    public enum RegulatorType : byte
    {
        NORMALLY_OPEN = 0,
        NORMALLY_CLOSE = 1
    }
}
