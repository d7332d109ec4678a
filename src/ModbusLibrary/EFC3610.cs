/*
 * Controls a drive over Modbus TCP using one background I/O thread. RunForward, RunReverse, Stop
 * and FaultReset only queue register pairs. The thread writes each pair, and when no command
 * arrives within POLLING_PERIOD it reads five status registers into the read-only properties.
 * Update_GUI is raised on a thread-pool thread when CommunicationStatus changes and after every
 * idle poll. The thread empties the queue right after connecting, so commands queued before
 * OpenConnection are dropped. Register addresses and scale factors come from ResourceAccess.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ModbusLibrary
{
    public class EFC3610
    {
        #region " Connection "

        private const ushort REGISTER_ADDRESS_1 = 32752;
        private const ushort REGISTER_ADDRESS_2 = 32736;
        private const ushort STATUS_REGISTER_COUNT = 5;
        /// <summary>
        /// Written to the command register once each time the I/O thread finds the connection up,
        /// before any queued command is sent.
        /// </summary>
        private const ushort INITIAL_COMMAND = 128;
        private const ushort COMMAND_CODE_1 = 136;
        private const ushort COMMAND_CODE_2 = 129;
        private const ushort COMMAND_CODE_3 = 133;
        private const ushort COMMAND_CODE_4 = 160;
        /// <summary>
        /// Upper bound for RunForward and RunReverse; 0 or anything above it turns the call into a
        /// Stop.
        /// </summary>
        private const ushort MAX_SPEED = 4000;
        public const byte SLAVE_ADDRESS = 1;
        /// <summary>
        /// Used both as the sleep before the first write and as the wait timeout that decides when
        /// status is polled, so status is read after 100 ms without commands.
        /// </summary>
        private const int POLLING_PERIOD = 100;

        private Modbus_TCP mb_TCP;

        private Thread IoThread;

        /// <summary>
        /// Each entry is a two-element pair {first value, second value}, filled by
        /// AddRequestMessage and consumed in order by the I/O thread.
        /// </summary>
        private Queue<ushort[]> ReceivingQueue = new Queue<ushort[]>();

        private readonly object ReceivingQueueLock = new object();

        public event EventHandler Update_GUI;

        /// <summary>
        /// Called from thread-pool threads, so handlers do not run on the UI thread and must
        /// marshal any UI access themselves.
        /// </summary>
        protected virtual void OnUpdate_GUI(EventArgs e)
        {
            if (Update_GUI != null)
            {
                Update_GUI(this, e);
            }
        }

        /// <summary>
        /// Null means no connection state is known yet (never opened, or closed); true and false
        /// reflect whether the last cycle had transport errors.
        /// </summary>
        public bool? CommunicationStatus { get; private set; }

        public ushort? StatusWord { get; private set; }

        public float SettingFrequency { get; private set; }

        public ushort ActualSpeed { get; private set; }

        public float OutputCurrent { get; private set; }

        public float OutputPower { get; private set; }

        /// <summary>
        /// Bit 7 of StatusWord marks an error, and the high byte then holds the code. For example,
        /// 0x0385 has bit 7 set and yields 3, while 0x0305 yields 0. The result is null while
        /// StatusWord is null.
        /// </summary>
        public int? ErrorCode
        {
            get
            {
                ushort? status = StatusWord;

                if (!status.HasValue)
                {
                    return null;
                }

                if ((status.Value & 128) == 0)
                {
                    return 0;
                }

                return status.Value >> 8;
            }
        }

        /// <summary>
        /// Throws if a previous I/O thread is still running. Connect runs on the caller's thread
        /// before the poller starts.
        /// </summary>
        public void OpenConnection(string IP)
        {
            if (IoThread != null && IoThread.IsAlive)
            {
                throw new InvalidOperationException();
            }

            mb_TCP = new Modbus_TCP(IP, SLAVE_ADDRESS);
            mb_TCP.Connect();

            IoThread = new Thread(IoThreadRun);
            IoThread.Start();
        }

        /// <summary>
        /// Clearing StatusWord also makes ErrorCode null. The thread field is not reset, and the
        /// IsAlive check in OpenConnection is what allows a reopen afterwards.
        /// </summary>
        public void CloseConnection()
        {
            if (IoThread != null)
            {
                IoThread.Abort();
                IoThread.Join();
            }

            CommunicationStatus = null;
            StatusWord = null;

            if (mb_TCP != null)
            {
                mb_TCP.Disconnect();
            }
        }

        #endregion

        #region " Monitor and Control "

        /// <summary>
        /// Pulse wakes the I/O thread if it is inside Monitor.Wait, so a command is sent without
        /// waiting out the polling period.
        /// </summary>
        private void AddRequestMessage(ushort StartingAddress, ushort RegisterData)
        {
            lock (ReceivingQueueLock)
            {
                ReceivingQueue.Enqueue(new ushort[] { StartingAddress, RegisterData });

                Monitor.Pulse(ReceivingQueueLock);
            }
        }

        private void IoThreadRun()
        {
            while (true)
            {
                int ErrorCount = 0;
                bool TimedOut = false;

                // The inner loop below never returns, so this connected branch is entered at most
                // once per thread. Only the disconnected branch can run repeatedly.
                if (mb_TCP.ConnectionInfo == Modbus_TCP.CONNECTION_STATES.CONNECTED)
                {
                    Thread.Sleep(POLLING_PERIOD);

                    ushort[] request = { INITIAL_COMMAND };

                    // Only transport-level failures, meaning negative ExceptionCodes, are counted;
                    // a slave exception reply does not raise ErrorCount.
                    if (Modbus.CommunicationAnalysis(mb_TCP.WriteRegisters((ushort)ResourceAccess.GetInt(8), request)))
                    {
                        ErrorCount += 1;
                    }

                    // Drops any commands queued before the link was up.
                    lock (ReceivingQueueLock)
                    {
                        ReceivingQueue.Clear();
                    }

                    while (true)
                    {
                        //Send View Update
                        bool update_flag = (ErrorCount == 0);

                        // ErrorCount still holds the previous pass's result here. A timed-out pass
                        // always re-raises the event, even when the status is unchanged.
                        if (TimedOut || CommunicationStatus != update_flag)
                        {
                            CommunicationStatus = update_flag;

                            ThreadPool.QueueUserWorkItem(state => OnUpdate_GUI(EventArgs.Empty));
                        }

                        TimedOut = false;
                        ErrorCount = 0;

                        ushort[] CommandBuffer = null;

                        lock (ReceivingQueueLock)
                        {
                            // Loops on Count so a wakeup that finds the queue empty waits again. A
                            // timeout ends the wait with TimedOut set.
                            while (ReceivingQueue.Count == 0)
                            {
                                TimedOut = !Monitor.Wait(ReceivingQueueLock, POLLING_PERIOD);

                                if (TimedOut)
                                {
                                    break;
                                }
                            }

                            if (ReceivingQueue.Count != 0)
                            {
                                CommandBuffer = ReceivingQueue.Dequeue();
                            }
                        }

                        // The queued pair is written as two consecutive registers starting at the
                        // address from ResourceAccess.GetInt(8), not as an address and a value.
                        if (CommandBuffer != null && Modbus.CommunicationAnalysis(mb_TCP.WriteRegisters((ushort)ResourceAccess.GetInt(8), CommandBuffer)))
                        {
                            ErrorCount += 1;
                        }

                        // A command was taken, so the loop returns immediately to drain the queue,
                        // and status is polled only once the queue stays empty for a full period.
                        if (!TimedOut)
                        {
                            continue;
                        }

                        //get frequency and control status
                        ushort[] ReadData = null;

                        // ReadData stays null on failure, and the length check below then skips
                        // the update so the old values remain.
                        if (Modbus.CommunicationAnalysis(mb_TCP.ReadRegisters((ushort)ResourceAccess.GetInt(9), STATUS_REGISTER_COUNT, ref ReadData)))
                        {
                            ErrorCount += 1;
                        }

                        if (ReadData == null || ReadData.Length < STATUS_REGISTER_COUNT)
                        {
                            continue;
                        }

                        StatusWord = ReadData[0];

                        // Raw register values are divided by scale factors from ResourceAccess, so
                        // the units depend on those factors.
                        SettingFrequency = ReadData[1] / ResourceAccess.GetFloat(0);

                        //get actual speed
                        ActualSpeed = ReadData[2];

                        //get output current/output power
                        OutputCurrent = (short)ReadData[3] / ResourceAccess.GetFloat(1);

                        // Current and power are reinterpreted as signed 16-bit values, so 0xFFF6
                        // becomes -10 before scaling.
                        OutputPower = (short)ReadData[4] / ResourceAccess.GetFloat(1);
                    }
                }
                else if (mb_TCP.ConnectionInfo == Modbus_TCP.CONNECTION_STATES.DISCONNECTED)
                {
                    if (!CommunicationStatus.HasValue)
                    {
                        CommunicationStatus = false;

                        ThreadPool.QueueUserWorkItem(state => OnUpdate_GUI(EventArgs.Empty));
                    }
                }
            }
        }

        #endregion

        #region " State Machine "

        /// <summary>
        /// Out-of-range speeds are not rejected; they queue the same write as Stop.
        /// </summary>
        public void RunForward(ushort Speed)
        {
            if (Speed == 0 || Speed > MAX_SPEED)
            {
                AddRequestMessage((ushort)ResourceAccess.GetInt(14), 0);
            }
            else
            {
                AddRequestMessage((ushort)ResourceAccess.GetInt(15), HzToRPM(Speed));
            }
        }

        public void RunReverse(ushort Speed)
        {
            if (Speed == 0 || Speed > MAX_SPEED)
            {
                AddRequestMessage((ushort)ResourceAccess.GetInt(14), 0);
            }
            else
            {
                AddRequestMessage((ushort)ResourceAccess.GetInt(16), HzToRPM(Speed));
            }
        }

        public void Stop()
        {
            AddRequestMessage((ushort)ResourceAccess.GetInt(14), 0);
        }

        /// <summary>
        /// Two entries are queued in order, so the reset write always reaches the device before the
        /// follow-up write.
        /// </summary>
        public void FaultReset()
        {
            AddRequestMessage((ushort)ResourceAccess.GetInt(17), 0);
            AddRequestMessage((ushort)ResourceAccess.GetInt(14), 0);
        }

        /// <summary>
        /// Multiplies by two configured factors and truncates to ushort, so fractional results are
        /// dropped.
        /// </summary>
        private ushort HzToRPM(ushort Value)
        {
            return (ushort)(Value * ResourceAccess.GetFloat(2) * ResourceAccess.GetFloat(0));
        }

        #endregion
    }
}
