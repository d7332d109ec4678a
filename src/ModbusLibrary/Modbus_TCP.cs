using System;
using System.IO;
using System.Net.Sockets;

namespace ModbusLibrary
{
    /// <summary>
    /// Modbus TCP master. Each PDU goes out behind the MBAP header: transaction id, protocol 0,
    /// length of what follows, unit id.
    /// </summary>
    public class Modbus_TCP : Modbus
    {
        private const int HEADER_LENGTH = 7;

        private const int TIMEOUT = 1000;

        private readonly string IP;

        private readonly int Port;

        private readonly byte SlaveAddress;

        private TcpClient Client;

        private ushort TransactionId;

        public enum CONNECTION_STATES
        {
            CONNECTED,
            DISCONNECTED,
        }

        public CONNECTION_STATES ConnectionInfo { get; private set; } = CONNECTION_STATES.DISCONNECTED;

        /// <param name="Port">502 is the registered Modbus TCP port.</param>
        public Modbus_TCP(string IP, byte SlaveAddress, int Port = 502)
        {
            this.IP = IP;
            this.SlaveAddress = SlaveAddress;
            this.Port = Port;
        }

        /// <summary>
        /// A failed connection throws nothing; it leaves ConnectionInfo at DISCONNECTED.
        /// </summary>
        public override void Connect()
        {
            Client = new TcpClient { ReceiveTimeout = TIMEOUT, SendTimeout = TIMEOUT };

            try
            {
                Client.Connect(IP, Port);

                ConnectionInfo = CONNECTION_STATES.CONNECTED;
            }
            catch (SocketException)
            {
                Client.Close();

                ConnectionInfo = CONNECTION_STATES.DISCONNECTED;
            }
        }

        public override void Disconnect()
        {
            if (Client != null) Client.Close();

            ConnectionInfo = CONNECTION_STATES.DISCONNECTED;
        }

        public override ExceptionCodes ReadRegisters(ushort StartingAddress, ushort NumberOfRegisters, ref ushort[] ReadData)
        {
            return Transaction(ProtocolDataUnit.MakeReadRegistersMessage(HEADER_LENGTH, 0, StartingAddress, NumberOfRegisters), ref ReadData);
        }

        public override ExceptionCodes WriteRegisters(ushort StartingAddress, ushort[] RegistersData)
        {
            ushort[] NoData = null;

            return Transaction(ProtocolDataUnit.MakeWriteRegistersMessage(HEADER_LENGTH, 0, StartingAddress, RegistersData), ref NoData);
        }

        private ExceptionCodes Transaction(byte[] Message, ref ushort[] ReadData)
        {
            TransactionId++;

            Message[0] = (byte)(TransactionId / 256);
            Message[1] = (byte)(TransactionId & 255);
            Message[4] = (byte)((Message.Length - 6) / 256);
            Message[5] = (byte)((Message.Length - 6) & 255);
            Message[6] = SlaveAddress;

            NetworkStream Stream;

            try
            {
                Stream = Client.GetStream();

                Stream.Write(Message, 0, Message.Length);
            }
            catch (Exception)
            {
                return ExceptionCodes.TX_ERROR;
            }

            byte[] Header;

            byte[] Response;

            try
            {
                // A late answer to an earlier request that timed out is skipped by its
                // transaction id.
                do
                {
                    Header = ReadExactly(Stream, HEADER_LENGTH);

                    Response = ReadExactly(Stream, 256 * Header[4] + Header[5] - 1);
                }
                while (Header[0] != Message[0] || Header[1] != Message[1]);
            }
            catch (Exception)
            {
                return ExceptionCodes.RX_ERROR;
            }

            return ProtocolDataUnit.ResponseAnalysis(Response, ref ReadData);
        }

        private static byte[] ReadExactly(Stream Stream, int Count)
        {
            byte[] value = new byte[Count];

            int Offset = 0;

            while (Offset < Count)
            {
                int Read = Stream.Read(value, Offset, Count - Offset);

                if (Read == 0) throw new EndOfStreamException();

                Offset += Read;
            }

            return value;
        }
    }
}
