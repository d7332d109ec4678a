/*
 * Byte-backed enum choosing direct flow, back flow, or both together.
 */
namespace Ixrora
{
    public enum MeasurementType : byte
    {
        DIRECT                  = 0,
        BACK_FLOW               = 1,
        DIRECT_AND_BACK_FLOW    = 2   
    }
}
