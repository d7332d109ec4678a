using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ixrora;
using Xunit;

// Calibration.curr_calibration is one static that other test classes replace too, so the classes
// run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The test plays the bench board on 127.0.0.1, at the address the calibration names.
/// </summary>
public class InverterControllerTests
{
    static TcpListener StartBoard()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Calibration.curr_calibration = new Calibration
        {
            ip_board = "127.0.0.1",
            port_board = ((IPEndPoint)listener.LocalEndpoint).Port
        };
        return listener;
    }

    /// <summary>
    /// The board side of the connection that ConnectBoard opens.
    /// </summary>
    static TcpClient ConnectedBoard(InverterController controller)
    {
        var listener = StartBoard();
        controller.ConnectBoard();
        TcpClient board = listener.AcceptTcpClient();
        listener.Stop();
        return board;
    }

    static void Write(BinaryWriter board, string name, string payload)
    {
        foreach (byte[] block in new[] { Encoding.UTF8.GetBytes(name), Encoding.UTF8.GetBytes(payload) })
        {
            board.Write(block.Length);
            board.Write(block);
        }
    }

    static (string, byte[]) Read(BinaryReader board)
    {
        string name = Encoding.UTF8.GetString(board.ReadBytes(board.ReadInt32()));
        return (name, board.ReadBytes(board.ReadInt32()));
    }

    static void WaitFor(Func<bool> condition)
    {
        bool met = false;
        for (int i = 0; i < 500 && !(met = condition()); i++)
            Thread.Sleep(10);
        Assert.True(met);
    }

    [Fact]
    public void ConnectBoardReachesConfiguredAddressAndFramesArriveWhole()
    {
        using var board = ConnectedBoard(new InverterController(true));
        var reader = new BinaryReader(board.GetStream());

        new InverterController(false).transmit_message_to_CAN(new Frame("shm_th_input", new byte[] { 3, 1 }));

        var (name, payload) = Read(reader);
        Assert.Equal("shm_th_input", name);
        Assert.Equal(new byte[] { 3, 1 }, payload);
        Assert.Equal("", InverterController.GetErrorText());
    }

    [Fact]
    public void BoardReportsComeBackThroughGetReadingsAndNextStatusMessage()
    {
        var acquisition = new InverterController(true);
        using var board = ConnectedBoard(acquisition);
        var writer = new BinaryWriter(board.GetStream());

        Write(writer, "readings", "{\"temperature1\":41.5,\"rpmAverage\":800,\"auxRaw\":-1}");
        Write(writer, "status", "{\"groundFault\":true}");
        Write(writer, "message", "first");
        Write(writer, "message", "second");
        writer.Flush();

        string info = null;
        WaitFor(() => (info = acquisition.NextStatusMessage()) != null);
        Assert.Equal("first", info);
        Assert.Equal("second", acquisition.NextStatusMessage());
        Assert.Null(acquisition.NextStatusMessage());
        var readings = acquisition.GetReadings();
        Assert.Equal(41.5f, readings.temperature1);
        Assert.Equal(800f, readings.rpmAverage);
        Assert.Equal(-1, readings.auxRaw);
        Assert.True(acquisition.GetStatusFlags().groundFault);
    }

    [Fact]
    public void MeasurementStartsFromZeroOnTheBoardAndItsFlowIsScaled()
    {
        var measurer = new InverterController(false);
        using var board = ConnectedBoard(measurer);
        var writer = new BinaryWriter(board.GetStream());
        var reader = new BinaryReader(board.GetStream());

        Write(writer, "measure", "{\"sampleCount\":5,\"measuredFlow\":2.5}");
        writer.Flush();
        WaitFor(() => measurer.GetSampleCount() == 5);
        InverterController.flowScale = 4;
        Assert.Equal(10f, measurer.GetMeasuredFlow());
        InverterController.flowScale = 1;

        measurer.StartMeasurement(true);
        Assert.Equal(0, measurer.GetSampleCount());
        var (name, payload) = Read(reader);
        Assert.Equal("StartMeasurement", name);
        Assert.Equal(new byte[] { 1 }, payload);
    }

    [Fact]
    public void BoardNotAnsweringIsReportedAndFramesAreDropped()
    {
        var listener = StartBoard();
        listener.Stop();
        new InverterController(true).ConnectBoard();
        Assert.NotEqual("", InverterController.GetErrorText());
        new InverterController(false).transmit_message_to_CAN(new Frame("shm_th_input", new byte[] { 3, 1 }));

        var acquisition = new InverterController(true);
        ConnectedBoard(acquisition).Close();
        WaitFor(() => InverterController.GetErrorText() != "");
        acquisition.transmit_message_to_CAN(new Frame("shm_th_input", new byte[] { 3, 1 }));
    }
}
