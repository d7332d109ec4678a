/*
 * Finds a USB-231 data-acquisition device and runs a continuous, externally triggered analog scan
 * into an unmanaged buffer. It then hands out one completed block of samples at a time. Connect
 * must come before Start, and Start before GetData. The scan keeps writing while GetData copies
 * whichever block the device is not filling. Stop and the finalizer release the buffer.
 */
using System;
using MccDaq;


namespace Ixrora
{
    public class USB231
    {
        const int BoardNum = 0;
        private MccDaq.MccBoard DaqBoard;
        private int TotalCount;
        private int CurrentCount;
        /// <summary>
        /// Records which block GetData returned last, 3 or 4, so that the same block is not handed
        /// out twice.
        /// </summary>
        private int PreviousBlockMarker;
        private IntPtr MemHandle = IntPtr.Zero;

        public bool ConnectionFlag { get; private set; }
        public USB231()
        {
        }
        ~USB231()
        {
            ErrorInfo ULStat = DaqDeviceManager.ReleaseDaqDevice(DaqBoard);


            ErrorInfo ULStat2 = MccDaq.MccService.WinBufFreeEx(this.MemHandle);
        }

        /// <summary>
        /// Releases any earlier device and buffer, then polls the USB inventory until a device
        /// named USB-231 appears. If none is attached, the loop does not end.
        /// </summary>
        public bool Connect()
        {
            ErrorInfo ULStat = DaqDeviceManager.ReleaseDaqDevice(DaqBoard);
            ErrorInfo ULStat2 = MccDaq.MccService.WinBufFreeEx(this.MemHandle);
            this.MemHandle = IntPtr.Zero;

            ConnectionFlag = false;

            while (ConnectionFlag == false)
            {
                DaqDeviceManager.IgnoreInstaCal();

                DaqDeviceDescriptor[] InventoryArray = DaqDeviceManager.GetDaqDeviceInventory(DaqDeviceInterface.Usb);

                for (int i = 0; i < InventoryArray.Length; i++)
                {
                    DaqDeviceDescriptor desc = InventoryArray[i];

                    if (desc.ProductName == "USB-231")
                    {
                        DaqBoard = MccDaq.DaqDeviceManager.CreateDaqDevice(i, desc);

                        ConnectionFlag = true;
                        break;
                    }
                }


            }
            return ConnectionFlag;
        }

        public void Stop()
        {
            if ((object)DaqBoard == null)
                return;

            ErrorInfo err = DaqBoard.StopBackground(FunctionType.AiFunction);

            ErrorInfo ULStat2 = MccDaq.MccService.WinBufFreeEx(this.MemHandle);
            this.MemHandle = IntPtr.Zero;

        }

        /// <summary>
        /// Returns -1 if there is no device or the buffer cannot be allocated, and otherwise
        /// returns the scan's error code as an int.
        /// </summary>
        public int Start(int PointsNumber, int SamplingRate)
        {
            if ((object)DaqBoard == null)
                return -1;

            // Получаем ошибку о остановке прошлого асинхронного запроса (AIn)
            ErrorInfo err = DaqBoard.StopBackground(FunctionType.AiFunction);
            CurrentCount = 0;
            PreviousBlockMarker = 0;
            TotalCount = PointsNumber;

            ErrorInfo Err2 = MccDaq.MccService.WinBufFreeEx(this.MemHandle);
            // The buffer holds three blocks of PointsNumber samples, and the continuous scan wraps
            // around it.
            this.MemHandle = MccDaq.MccService.ScaledWinBufAllocEx(PointsNumber * 3);

            if (this.MemHandle == IntPtr.Zero)
                return -1;

            ScanOptions ScanOptions = ScanOptions.ExtTrigger | ScanOptions.ContinuousOp | ScanOptions.ConvertData | ScanOptions.ScaleData;
            DaqBoard.AInputMode(AInputMode.SingleEnded);

            ErrorInfo func = DaqBoard.AInScan(0, 0, PointsNumber * 3, ref SamplingRate, Range.Bip10Volts, this.MemHandle, ScanOptions);


            return (int)func.Value;
        }


        /// <summary>
        /// Returns null on a status error, which also clears ConnectionFlag. It also returns null
        /// when the scan is idle, before TotalCount samples exist, or when no new block is
        /// complete.
        /// </summary>
        public double[] GetData()
        {
            if ((object)DaqBoard == null)
                return null;

            short Status;
            Int32 CurCount;
            Int32 CurIndex;


            ErrorInfo err = DaqBoard.GetStatus(out Status, out CurCount, out CurIndex, FunctionType.AiFunction);

            if (err.Value != ErrorInfo.ErrorCode.NoErrors)
            {
                this.ConnectionFlag = false;
                return null;
            }

            if (Status == 0)
            {
                return null;
            }

            if (CurCount < TotalCount)
            {
                return null;
            }

            double[] DataBuffer = new double[TotalCount];
            bool DataFlag = false;

            Int32 BlockMarker = 0;

            // Makes up to three tries to copy a block the scan is not writing, rechecking the
            // write index after each copy.
            for (int i = 0; i < 3; i++)
            {
                // With TotalCount=1000 and CurIndex=400, the scan is in the first block. Samples
                // 1000 to 1999 are copied and kept if the index is still below 1000 afterwards.
                if (CurIndex < TotalCount)
                {
                    ErrorInfo Status1 = MccDaq.MccService.ScaledWinBufToArray(this.MemHandle, DataBuffer, TotalCount, TotalCount);
                    err = DaqBoard.GetStatus(out Status, out CurCount, out CurIndex, FunctionType.AiFunction);
                    if (err.Value != ErrorInfo.ErrorCode.NoErrors)
                        break;

                    // The scan moved into the block just copied, so that data may be mixed and the
                    // copy is tried again.
                    if (CurIndex >= TotalCount)
                        continue;

                    BlockMarker = 3;
                    DataFlag = true;
                    break;
                }

                // The scan is past the first block, so samples 0 to TotalCount-1 are copied. They
                // count only if the index is still past that block afterwards.
                ErrorInfo Status2 = MccDaq.MccService.ScaledWinBufToArray(this.MemHandle, DataBuffer, 0, TotalCount);

                err = DaqBoard.GetStatus(out Status, out CurCount, out CurIndex, FunctionType.AiFunction);

                if (err.Value != ErrorInfo.ErrorCode.NoErrors)
                    break;

                if (CurIndex >= TotalCount)
                {
                    BlockMarker = 4;
                    DataFlag = true;
                    break;
                }
            }

            if (err.Value != ErrorInfo.ErrorCode.NoErrors)
            {
                this.ConnectionFlag = false;
                return null;
            }

            if (DataFlag)
            {
                // The same block in a row counts only after at least TotalCount more samples have
                // arrived, meaning the scan has refilled it.
                if (PreviousBlockMarker == BlockMarker)
                {
                    if ((CurCount - CurrentCount) < TotalCount)
                    {
                        return null;
                    }
                }

                CurrentCount = CurCount;
                PreviousBlockMarker = BlockMarker;

                return DataBuffer;
            }
            else
            {
                return null;
            }
        }
    }
}
