// Stand-in for Measurement Computing's MccDaq (Universal Library), which no registry here serves:
// a plain stand-in USB-231 board with the members USB231.cs calls. It is always attached, scans
// continuously from the moment AInScan starts and reads zeros. Not the vendor's code.
using System;
using System.Diagnostics;
using System.Threading;

namespace MccDaq
{
    public enum DaqDeviceInterface { Usb }

    public enum FunctionType { AiFunction }

    [Flags]
    public enum ScanOptions { ExtTrigger = 1, ContinuousOp = 2, ConvertData = 4, ScaleData = 8 }

    public enum Range { Bip10Volts }

    public enum AInputMode { SingleEnded }

    public class ErrorInfo
    {
        public enum ErrorCode { NoErrors }

        // The stand-in board never fails.
        public ErrorCode Value => ErrorCode.NoErrors;

        internal static readonly ErrorInfo Success = new ErrorInfo();
    }

    public class DaqDeviceDescriptor
    {
        public string ProductName { get; internal set; }
    }

    public static class DaqDeviceManager
    {
        public static void IgnoreInstaCal() { }

        public static DaqDeviceDescriptor[] GetDaqDeviceInventory(DaqDeviceInterface interfaceType) =>
            new[] { new DaqDeviceDescriptor { ProductName = "USB-231" } };

        public static MccBoard CreateDaqDevice(int boardNum, DaqDeviceDescriptor descriptor) => new MccBoard();

        public static ErrorInfo ReleaseDaqDevice(MccBoard board)
        {
            board?.StopBackground(FunctionType.AiFunction);
            return ErrorInfo.Success;
        }
    }

    public static class MccService
    {
        private static int lastHandle;

        public static IntPtr ScaledWinBufAllocEx(int numPoints) => new IntPtr(Interlocked.Increment(ref lastHandle));

        public static ErrorInfo WinBufFreeEx(IntPtr memHandle) => ErrorInfo.Success;

        // Nothing is written into a buffer, so every sample read from one is zero.
        public static ErrorInfo ScaledWinBufToArray(IntPtr memHandle, double[] dataArray, int firstPoint, int count)
        {
            Array.Clear(dataArray, 0, count);
            return ErrorInfo.Success;
        }
    }

    public class MccBoard
    {
        private Stopwatch scan;
        private int rate;
        private int count;

        public ErrorInfo AInputMode(AInputMode mode) => ErrorInfo.Success;

        // The scan starts at once (no trigger is waited for) and writes nothing into the buffer;
        // it only counts the samples it would have taken at the rate asked for.
        public ErrorInfo AInScan(int lowChan, int highChan, int numPoints, ref int rate, Range range, IntPtr memHandle, ScanOptions options)
        {
            this.rate = rate;
            count = numPoints;
            scan = Stopwatch.StartNew();
            return ErrorInfo.Success;
        }

        public ErrorInfo GetStatus(out short status, out int curCount, out int curIndex, FunctionType functionType)
        {
            long samples = scan == null ? 0 : (long)(scan.Elapsed.TotalSeconds * rate);
            status = (short)(scan == null ? 0 : 1);
            curCount = (int)Math.Min(samples, int.MaxValue);
            curIndex = scan == null || samples == 0 ? -1 : (int)((samples - 1) % count);
            return ErrorInfo.Success;
        }

        public ErrorInfo StopBackground(FunctionType functionType)
        {
            scan = null;
            return ErrorInfo.Success;
        }
    }
}
