/*
 * Defines the transport-independent part of a Modbus master. Subclasses supply Connect,
 * Disconnect, ReadRegisters and WriteRegisters, and use ProtocolDataUnit to build the
 * function-code part of messages and parse replies. The static helpers convert between a float and
 * a pair of 16-bit registers. ExceptionCodes merges locally detected transport errors (negative
 * values) with the slave's exception codes (positive values).
 */
using System;

namespace ModbusLibrary
{
    /// <summary>
    /// To better understand the behavior of this library check the Modbus Application Protocol Specification V1.1b3
    /// </summary>
    public abstract class Modbus
    {
        public abstract void Connect();

        public abstract void Disconnect();

        /// <summary>
        /// Reads the contents of contiguous registers object.
        /// </summary>
        /// <param name="ReadData">Register content; [null] if read operation fails.</param>
        public abstract ExceptionCodes ReadRegisters(ushort StartingAddress, ushort NumberOfRegisters, ref ushort[] ReadData);

        /// <summary>
        /// Writes the Single/Multiple registers object.
        /// See [The Modbus Application Protocol Specification V1.1b3] for use.
        /// </summary>
        public abstract ExceptionCodes WriteRegisters(ushort StartingAddress, ushort[] RegistersData);

        /// <summary>
        /// Checks error type inside <paramref name="ExC"/> returned by read/write methods.
        /// </summary>
        /// <param name="ExC">[Modbus.ExceptionCodes] representing Modbus error type.</param>
        /// <returns>True if the communication failed.</returns>
        public static bool CommunicationAnalysis(ExceptionCodes ExC)
        {
            // Only negative, locally detected codes count as failure; a slave exception such as
            // ILLEGAL_DATA_ADDRESS (2) returns false.
            return ExC < ExceptionCodes.OPERATION_OK;
        }

        /// <summary>
        /// Splits the float so the upper 16 bits come first, relying on BitConverter's host byte
        /// order. For example, 1.0f (0x3F800000) gives [0x3F80, 0x0000] on a little-endian host.
        /// </summary>
        public static ushort[] GetFloatRepresentation(float DataToConvert)
        {
            ushort[] value = new ushort[2];

            byte[] ByteBuffer = BitConverter.GetBytes(DataToConvert);

            value[0] = (ushort)((ByteBuffer[3] << 8) + ByteBuffer[2]);

            value[1] = (ushort)((ByteBuffer[1] << 8) + ByteBuffer[0]);

            return value;
        }

        /// <summary>
        /// Inverse of GetFloatRepresentation: the register at Offset supplies the upper 16 bits and
        /// the next register the lower 16. Offset + 1 must be inside the array.
        /// </summary>
        public static float GetFloat(ushort[] DataToConvert, int Offset)
        {
            byte[] ByteBuffer = new byte[4];

            BitConverter.GetBytes(DataToConvert[1 + Offset]).CopyTo(ByteBuffer, 0);

            BitConverter.GetBytes(DataToConvert[0 + Offset]).CopyTo(ByteBuffer, 2);

            return BitConverter.ToSingle(ByteBuffer, 0);
        }

        /// <summary>
        /// Messages start at the function code; HeaderSpace and TailSpace leave zeroed room for the
        /// caller's transport framing.
        /// </summary>
        protected static class ProtocolDataUnit
        {
            private const byte ReadFunctionCode = 3;
            private const byte WriteFunctionCode = 16;

            /// <summary>
            /// Address and count are big-endian. For example, address 0x1234 and N = 5 give [3,
            /// 0x12, 0x34, 0x00, 0x05] after the header space.
            /// </summary>
            public static byte[] MakeReadRegistersMessage(int HeaderSpace, int TailSpace, ushort StartingAddress, ushort N)
            {
                byte[] value = new byte[HeaderSpace + 5 + TailSpace];
                value[HeaderSpace] = ReadFunctionCode;
                value[HeaderSpace + 1] = (byte)(StartingAddress / 256);
                value[HeaderSpace + 2] = (byte)(StartingAddress & 255);
                value[HeaderSpace + 3] = (byte)(N / 256);
                value[HeaderSpace + 4] = (byte)(N & 255);
                return value;
            }

            public static byte[] MakeWriteRegistersMessage(int HeaderSpace, int TailSpace, ushort StartingAddress, ushort[] RegistersData)
            {
                int N = RegistersData.Length;

                // The cap of 123 keeps the byte count (2N = 246 at most) within one byte and lets
                // the quantity's high byte stay 0.
                if (N == 0 || N > 123)
                {
                    throw new ArgumentException();
                }

                byte[] value = new byte[HeaderSpace + 6 + 2 * N + TailSpace];

                value[HeaderSpace] = WriteFunctionCode;
                value[HeaderSpace + 1] = (byte)(StartingAddress / 256);
                value[HeaderSpace + 2] = (byte)(StartingAddress & 255);
                value[HeaderSpace + 3] = 0;
                value[HeaderSpace + 4] = (byte)N;
                value[HeaderSpace + 5] = (byte)(2 * N);

                for (int i = 0; i < N; i++)
                {
                    value[HeaderSpace + 6 + 2 * i] = (byte)(RegistersData[i] / 256);
                    value[HeaderSpace + 6 + 2 * i + 1] = (byte)(RegistersData[i] & 255);
                }

                return value;
            }

            /// <summary>
            /// Expects the reply starting at its function code. ReadData is only assigned on a
            /// successful read reply, so error paths leave the caller's value untouched.
            /// </summary>
            public static ExceptionCodes ResponseAnalysis(byte[] SlaveResponse, ref ushort[] ReadData)
            {
                if (SlaveResponse == null || SlaveResponse.Length < 2) return ExceptionCodes.RX_ERROR;

                // A set high bit marks an exception reply, whose second byte is returned as the
                // code; values above 4 map to no named member.
                if ((SlaveResponse[0] & 128) > 0) return (ExceptionCodes)SlaveResponse[1];

                if (SlaveResponse[0] == ReadFunctionCode)
                {
                    // The byte count is halved into registers. For example, a count of 10 needs at
                    // least 12 bytes and yields 5 big-endian registers.
                    int N = SlaveResponse[1] / 2;

                    if (SlaveResponse.Length < 2 + 2 * N) return ExceptionCodes.RX_ERROR;

                    ReadData = new ushort[N];

                    int i = 0;

                    while (i < N)
                    {
                        ReadData[i] = (ushort)(256 * SlaveResponse[2 + 2 * i] + SlaveResponse[2 + 2 * i + 1]);

                        i += 1;
                    }
                }

                // Write replies are not parsed beyond the exception bit.
                return ExceptionCodes.OPERATION_OK;
            }
        }

        /// <summary>
        /// Negative values are produced locally by the transport; positive values are copied from
        /// the slave's exception reply.
        /// </summary>
        public enum ExceptionCodes : int
        {
            TX_ERROR = -3,
            CRC_ERROR = -2,
            RX_ERROR = -1,
            OPERATION_OK = 0,
            ILLEGAL_FUNCTION = 1,
            ILLEGAL_DATA_ADDRESS = 2,
            ILLEGAL_DATA_VALUE = 3,
            OPERATION_FAILURE = 4,
        }
    }
}
