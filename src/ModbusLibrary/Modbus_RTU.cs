using System;
using System.IO.Ports;

namespace ModbusLibrary
{
    /// <summary>
    /// Modbus RTU master on a serial port. A frame is the slave address, the PDU and a CRC-16 with
    /// its low byte first.
    /// </summary>
    public class Modbus_RTU : Modbus
    {
        private const int TIMEOUT = 1000;

        private readonly SerialPort Port;

        private readonly byte SlaveAddress;

        public Modbus_RTU(string PortName, byte SlaveAddress)
        {
            // The serial line defaults of the Modbus specification: 19200 baud, 8 data bits, even
            // parity, one stop bit.
            Port = new SerialPort(PortName, 19200, Parity.Even, 8, StopBits.One) { ReadTimeout = TIMEOUT, WriteTimeout = TIMEOUT };

            this.SlaveAddress = SlaveAddress;
        }

        public static string[] GetAvailablePorts()
        {
            return SerialPort.GetPortNames();
        }

        /// <summary>
        /// Throws if the port cannot be opened.
        /// </summary>
        public override void Connect()
        {
            Port.Open();
        }

        public override void Disconnect()
        {
            Port.Close();
        }

        public override ExceptionCodes ReadRegisters(ushort StartingAddress, ushort NumberOfRegisters, ref ushort[] ReadData)
        {
            return Transaction(ProtocolDataUnit.MakeReadRegistersMessage(1, 2, StartingAddress, NumberOfRegisters), ref ReadData);
        }

        public override ExceptionCodes WriteRegisters(ushort StartingAddress, ushort[] RegistersData)
        {
            ushort[] NoData = null;

            return Transaction(ProtocolDataUnit.MakeWriteRegistersMessage(1, 2, StartingAddress, RegistersData), ref NoData);
        }

        private ExceptionCodes Transaction(byte[] Message, ref ushort[] ReadData)
        {
            Message[0] = SlaveAddress;

            ushort Crc = CRC16(Message, Message.Length - 2);

            Message[Message.Length - 2] = (byte)(Crc & 255);
            Message[Message.Length - 1] = (byte)(Crc / 256);

            try
            {
                // Bytes left from an earlier answer that timed out are dropped first.
                Port.DiscardInBuffer();

                Port.Write(Message, 0, Message.Length);
            }
            catch (Exception)
            {
                return ExceptionCodes.TX_ERROR;
            }

            byte[] Response = new byte[5 + 255];

            try
            {
                // The length follows from the first three bytes: an exception answer is 5 bytes,
                // a read answer 5 plus its byte count, a write answer 8.
                ReadExactly(Response, 0, 3);

                int Length = (Response[1] & 128) > 0 ? 5 : Response[1] == 3 ? 5 + Response[2] : 8;

                ReadExactly(Response, 3, Length - 3);

                Crc = CRC16(Response, Length - 2);

                if (Response[Length - 2] != (Crc & 255) || Response[Length - 1] != Crc / 256) return ExceptionCodes.CRC_ERROR;

                byte[] Pdu = new byte[Length - 3];

                Array.Copy(Response, 1, Pdu, 0, Pdu.Length);

                return ProtocolDataUnit.ResponseAnalysis(Pdu, ref ReadData);
            }
            catch (Exception)
            {
                return ExceptionCodes.RX_ERROR;
            }
        }

        private void ReadExactly(byte[] Buffer, int Offset, int Count)
        {
            while (Count > 0)
            {
                int Read = Port.Read(Buffer, Offset, Count);

                Offset += Read;

                Count -= Read;
            }
        }

        /// <summary>
        /// CRC-16 of Modbus: initial value 0xFFFF, reflected polynomial 0xA001.
        /// </summary>
        private static ushort CRC16(byte[] Data, int Count)
        {
            int value = 0xFFFF;

            for (int i = 0; i < Count; i++)
            {
                value ^= Data[i];

                for (int bit = 0; bit < 8; bit++)
                {
                    value = (value & 1) > 0 ? (value >> 1) ^ 0xA001 : value >> 1;
                }
            }

            return (ushort)value;
        }
    }
}
