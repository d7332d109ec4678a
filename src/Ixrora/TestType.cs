/*
 * Constant display strings naming four test kinds: dynamic and static backflow, air cleaning, test
 * point.
 */
namespace Ixrora
{
    public static class TestType
    {
        public const string TEST_BACK  = "Dinamic backflow";
        public const string TEST_BACK2 = "Static backflow"; 
        public const string TEST_AIRC  = "Aircleaning";
        public const string TEST_TP    = "TestPoint";
    }
}
