namespace Ixrora
{
    /// <summary>
    /// MainWindow.ApplyDriveValue scales the DRV3 control by drive_max into the code it sends.
    /// This source holds no value for it, so until one is set the code sent is 0.
    /// </summary>
    static class TestSetup
    {
        public static double drive_max;
    }
}
