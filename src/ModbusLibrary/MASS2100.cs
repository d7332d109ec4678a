/*
 * Polls a meter over Modbus RTU from a background thread and exposes flow, density, temperature
 * and two alarm words. Control requests are merged as bit flags rather than queued, so a repeated
 * request is sent once per cycle. When the wait for requests times out, the thread reads two
 * register blocks. Update_GUI is raised on a thread-pool thread after every idle read and whenever
 * CommunicationStatus changes. The control methods do nothing unless OpenConnection has set
 * ConnectionOpen.
 */
using System;
using System.Threading;

namespace ModbusLibrary
{
    public class MASS2100
    {
        #region " Connection "

        public const byte SLAVE_ADDRESS = 1;

        /// <summary>
        /// Wait timeout in milliseconds; a timeout is what triggers a measurement read.
        /// </summary>
        private const int TIMEOUT = 300;

        public event EventHandler Update_GUI;

        private Modbus_RTU mb_RTU;

        private bool ConnectionOpen;

        /// <summary>
        /// Holds the OR of pending ControlFlags, not a queue; zero means nothing pending.
        /// </summary>
        private ControlFlags ReceivingQueue;

        private Thread IoThread;

        private readonly object ReceivingQueueLock = new object();

        /// <summary>
        /// Each value is a single bit so requests can be combined and tested independently.
        /// </summary>
        [Flags]
        private enum ControlFlags : ushort
        {
            WriteProtectionDisable = 1,
            SimulationEnable = 2,
            SimulationDisable = 4,
        }

        protected virtual void OnUpdate_GUI(EventArgs e)
        {
            if (Update_GUI != null)
            {
                Update_GUI(this, e);
            }
        }

        public bool? CommunicationStatus { get; private set; }

        public float VolumeFlow { get; private set; }

        public float Density { get; private set; }

        public float Temperature { get; private set; }

        public uint Alarms_1 { get; private set; }

        public uint Alarms_2 { get; private set; }

        public void OpenConnection(string PortName)
        {
            if (ConnectionOpen) throw new InvalidOperationException();

            mb_RTU = new Modbus_RTU(PortName, SLAVE_ADDRESS);

            mb_RTU.Connect();

            IoThread = new Thread(IoThreadRun);

            IoThread.Start();

            ConnectionOpen = true;
        }

        /// <summary>
        /// Pending flags are not cleared here, so a leftover request is sent after the next
        /// OpenConnection.
        /// </summary>
        public void CloseConnection()
        {
            if (!ConnectionOpen) return;

            IoThread.Abort();

            IoThread.Join();

            mb_RTU.Disconnect();

            CommunicationStatus = null;

            ConnectionOpen = false;
        }

        /// <summary>
        /// ORing means a second request of the same kind before the thread runs adds nothing.
        /// </summary>
        private void AddRequestMessage(ControlFlags CommandFlag)
        {
            lock (ReceivingQueueLock)
            {
                ReceivingQueue = ReceivingQueue | CommandFlag;

                Monitor.Pulse(ReceivingQueueLock);
            }
        }

        private void IoThreadRun()
        {
            while (true)
            {
                //get request

                bool TimedOut = false;

                ControlFlags newCommandFlag;

                int ErrorCount = 0;

                lock (ReceivingQueueLock)
                {
                    while (ReceivingQueue == 0)
                    {
                        // A timeout can still find flags set after the lock is reacquired, in
                        // which case both the commands and the read run in this pass.
                        TimedOut = !Monitor.Wait(ReceivingQueueLock, TIMEOUT);

                        if (TimedOut) break;
                    }

                    // Taking and zeroing the flags under the lock means a request added afterwards
                    // is handled in the next pass.
                    newCommandFlag = ReceivingQueue;

                    ReceivingQueue = 0;
                }

                // The checks run in a fixed order, so if both SimulationEnable and
                // SimulationDisable are pending, disable is written last and wins.
                if ((newCommandFlag & ControlFlags.WriteProtectionDisable) != 0)
                {
                    if (Modbus.CommunicationAnalysis(mb_RTU.WriteRegisters((ushort)ResourceAccess.GetInt(19), new ushort[] { (ushort)ResourceAccess.GetInt(20) }))) ErrorCount += 1;
                }

                if ((newCommandFlag & ControlFlags.SimulationEnable) != 0)
                {
                    if (Modbus.CommunicationAnalysis(mb_RTU.WriteRegisters((ushort)ResourceAccess.GetInt(21), new ushort[] { 2 }))) ErrorCount += 1;
                }

                if ((newCommandFlag & ControlFlags.SimulationDisable) != 0)
                {
                    // new ushort[1] writes a single register with value 0.
                    if (Modbus.CommunicationAnalysis(mb_RTU.WriteRegisters((ushort)ResourceAccess.GetInt(21), new ushort[1]))) ErrorCount += 1;
                }

                //read values

                if (TimedOut)
                {
                    // Measurements are read only on timeout, that is, after TIMEOUT ms with no
                    // requests.
                    ushort[] Results = null;

                    // Four registers hold two floats, each with its high word first, at offsets 0
                    // and 2.
                    if (Modbus.CommunicationAnalysis(mb_RTU.ReadRegisters((ushort)ResourceAccess.GetInt(22), 4, ref Results))) ErrorCount += 1;

                    if (Results != null && Results.Length >= 4)
                    {
                        VolumeFlow = Modbus.GetFloat(Results, 0);

                        Density = Modbus.GetFloat(Results, 2);
                    }

                    Results = null;

                    if (Modbus.CommunicationAnalysis(mb_RTU.ReadRegisters((ushort)ResourceAccess.GetInt(23), 6, ref Results))) ErrorCount += 1;

                    if (Results != null && Results.Length >= 6)
                    {
                        Temperature = Modbus.GetFloat(Results, 0);

                        // The first register is the high word. For example, [0x0001, 0x0002] gives
                        // 65538.
                        Alarms_1 = (uint)(65536 * Results[2] + Results[3]);

                        Alarms_2 = (uint)(65536 * Results[4] + Results[5]);
                    }
                }

                // Reflects only this pass's transport errors, counting both command writes and
                // reads.
                bool UpdateData = (ErrorCount == 0);

                if (TimedOut || CommunicationStatus != UpdateData)
                {
                    CommunicationStatus = UpdateData;

                    ThreadPool.QueueUserWorkItem(state => OnUpdate_GUI(EventArgs.Empty));
                }
            }
        }

        #endregion

        /// <summary>
        /// Requests made while closed are silently ignored.
        /// </summary>
        public void DisableWriteProtection()
        {
            if (ConnectionOpen)
            {
                AddRequestMessage(ControlFlags.WriteProtectionDisable);
            }
        }

        public void EnableSimulation()
        {
            if (ConnectionOpen)
            {
                AddRequestMessage(ControlFlags.SimulationEnable);
            }
        }

        public void DisableSimulation()
        {
            if (ConnectionOpen)
            {
                AddRequestMessage(ControlFlags.SimulationDisable);
            }
        }
    }
}
