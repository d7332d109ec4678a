using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ModbusLibrary;
using Xunit;

// MASS2100 and EFC3610 reach ResourceAccess (the register addresses) on their I/O thread at the
// first register access, so the transports are driven here as those classes drive them.
public class ModbusTests
{
    [Fact]
    public void TcpWritesAndReadsHoldingRegisters()
    {
        var registers = new ushort[100];
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Serve(() =>
        {
            using (var client = listener.AcceptTcpClient())
            {
                var stream = client.GetStream();
                var header = new byte[7];
                while (ReadFull(stream, header))
                {
                    var pdu = new byte[header[4] * 256 + header[5] - 1];
                    ReadFull(stream, pdu);
                    var answer = SlaveAnswer(registers, pdu);
                    header[5] = (byte)(answer.Length + 1);
                    stream.Write(header, 0, 7);
                    stream.Write(answer, 0, answer.Length);
                }
            }
            listener.Stop();
        });

        var master = new Modbus_TCP("127.0.0.1", 1, ((IPEndPoint)listener.LocalEndpoint).Port);
        master.Connect();
        Assert.Equal(Modbus_TCP.CONNECTION_STATES.CONNECTED, master.ConnectionInfo);

        Assert.Equal(Modbus.ExceptionCodes.OPERATION_OK, master.WriteRegisters(10, Modbus.GetFloatRepresentation(2.5f)));
        ushort[] data = null;
        Assert.Equal(Modbus.ExceptionCodes.OPERATION_OK, master.ReadRegisters(9, 3, ref data));
        Assert.Equal(0, data[0]);
        Assert.Equal(2.5f, Modbus.GetFloat(data, 1));

        // The slave's exception answer (function | 0x80, code 2) comes back as its code.
        data = null;
        var code = master.ReadRegisters(99, 2, ref data);
        Assert.Equal(Modbus.ExceptionCodes.ILLEGAL_DATA_ADDRESS, code);
        Assert.Null(data);
        Assert.False(Modbus.CommunicationAnalysis(code));
        master.Disconnect();
        Assert.Equal(Modbus_TCP.CONNECTION_STATES.DISCONNECTED, master.ConnectionInfo);
    }

    [Fact]
    public void TcpWithNoSlaveStaysDisconnectedAndFailsToSend()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var master = new Modbus_TCP("127.0.0.1", 1, port);
        master.Connect();
        Assert.Equal(Modbus_TCP.CONNECTION_STATES.DISCONNECTED, master.ConnectionInfo);
        Assert.Equal(Modbus.ExceptionCodes.TX_ERROR, master.WriteRegisters(0, new ushort[1]));
    }

    [Fact]
    public void RtuWritesAndReadsHoldingRegistersOverASerialPair()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string masterEnd = Path.Combine(dir, "master"), slaveEnd = Path.Combine(dir, "slave");
        var socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={masterEnd} pty,raw,echo=0,link={slaveEnd}") { RedirectStandardError = true });
        try
        {
            for (int i = 0; i < 100 && !(File.Exists(masterEnd) && File.Exists(slaveEnd)); i++) Thread.Sleep(50);

            var registers = new ushort[100];
            var frames = new List<byte[]>();
            var slave = new SerialPort(slaveEnd) { ReadTimeout = 5000 };
            slave.Open();
            Serve(() =>
            {
                try
                {
                    while (true)
                    {
                        // Address, function, starting address, quantity, then the CRC (read) or the
                        // byte count, data and CRC (write).
                        var frame = new byte[7];
                        ReadFull(slave.BaseStream, frame);
                        if (frame[1] == 16)
                        {
                            Array.Resize(ref frame, 9 + frame[6]);
                            ReadFull(slave.BaseStream, frame, 7);
                        }
                        else
                        {
                            Array.Resize(ref frame, 8);
                            ReadFull(slave.BaseStream, frame, 7);
                        }
                        lock (frames) frames.Add(frame);
                        var pdu = new byte[frame.Length - 3];
                        Array.Copy(frame, 1, pdu, 0, pdu.Length);
                        if (pdu[2] == 60) continue;
                        var answer = SlaveAnswer(registers, pdu);
                        var reply = new byte[answer.Length + 3];
                        reply[0] = 1;
                        answer.CopyTo(reply, 1);
                        int crc = Crc(reply, reply.Length - 2) ^ (pdu[2] == 50 ? 1 : 0);
                        reply[reply.Length - 2] = (byte)crc;
                        reply[reply.Length - 1] = (byte)(crc >> 8);
                        slave.BaseStream.Write(reply, 0, reply.Length);
                    }
                }
                catch (Exception) { }
            });

            var master = new Modbus_RTU(masterEnd, 1);
            master.Connect();
            ushort[] data = null;
            Assert.Equal(Modbus.ExceptionCodes.OPERATION_OK, master.ReadRegisters(0, 10, ref data));
            Assert.Equal(new ushort[10], data);
            // The reference request frame of the Modbus serial line: CRC 0xCDC5, low byte first.
            Assert.Equal(new byte[] { 1, 3, 0, 0, 0, 10, 0xC5, 0xCD }, frames[0]);

            Assert.Equal(Modbus.ExceptionCodes.OPERATION_OK, master.WriteRegisters(20, new ushort[] { 1234, 65535 }));
            Assert.Equal(Modbus.ExceptionCodes.OPERATION_OK, master.ReadRegisters(20, 2, ref data));
            Assert.Equal(new ushort[] { 1234, 65535 }, data);
            Assert.Equal(0, Crc(frames[1], frames[1].Length));

            data = null;
            Assert.Equal(Modbus.ExceptionCodes.ILLEGAL_DATA_ADDRESS, master.ReadRegisters(200, 1, ref data));
            Assert.Null(data);
            // The slave spoils the CRC of its answer at address 50 and does not answer at 60.
            Assert.Equal(Modbus.ExceptionCodes.CRC_ERROR, master.ReadRegisters(50, 1, ref data));
            Assert.Equal(Modbus.ExceptionCodes.RX_ERROR, master.ReadRegisters(60, 1, ref data));
            Assert.Equal(Modbus.ExceptionCodes.OPERATION_OK, master.ReadRegisters(20, 1, ref data));
            master.Disconnect();
            slave.Close();
        }
        finally
        {
            socat.Kill();
            socat.WaitForExit();
            Directory.Delete(dir, true);
        }
    }

    // The slaves run on their own threads: on a busy thread pool they could start too late.
    private static void Serve(ThreadStart slave) => new Thread(slave) { IsBackground = true }.Start();

    /// <summary>
    /// A slave with holding registers: function 3 answers the registers, 16 stores them and echoes
    /// address and quantity; past the last register it answers exception 2.
    /// </summary>
    private static byte[] SlaveAnswer(ushort[] registers, byte[] pdu)
    {
        int address = pdu[1] * 256 + pdu[2], count = pdu[3] * 256 + pdu[4];
        if (address + count > registers.Length) return new byte[] { (byte)(pdu[0] | 0x80), 2 };
        if (pdu[0] == 16)
        {
            for (int i = 0; i < count; i++) registers[address + i] = (ushort)(pdu[6 + 2 * i] * 256 + pdu[7 + 2 * i]);
            return pdu[..5];
        }
        var answer = new byte[2 + 2 * count];
        answer[0] = 3;
        answer[1] = (byte)(2 * count);
        for (int i = 0; i < count; i++)
        {
            answer[2 + 2 * i] = (byte)(registers[address + i] >> 8);
            answer[3 + 2 * i] = (byte)registers[address + i];
        }
        return answer;
    }

    private static int Crc(byte[] data, int count)
    {
        int crc = 0xFFFF;
        for (int i = 0; i < count; i++)
        {
            crc ^= data[i];
            for (int bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
        }
        return crc;
    }

    private static bool ReadFull(Stream stream, byte[] buffer, int offset = 0)
    {
        while (offset < buffer.Length)
        {
            int read = stream.Read(buffer, offset, buffer.Length - offset);
            if (read == 0) return false;
            offset += read;
        }
        return true;
    }
}
