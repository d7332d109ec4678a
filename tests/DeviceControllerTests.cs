using System;
using Xunit;

public class DeviceControllerTests
{
    [Fact]
    public void CreditDeviceStopsAtItsHiddenNoCreditValue()
    {
        // MainWindow creates the controller before looking for the device; its first step sets
        // Credits to the hidden value that means no credit read, and the job stops there.
        var ex = Assert.Throws<NotSupportedException>(() => new DeviceController());
        Assert.Contains("number 37 ", ex.Message);
    }
}
