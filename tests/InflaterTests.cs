using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

// Inflater has no caller in the program yet; Decompress is its entry.
public class InflaterTests
{
    [Theory]
    [InlineData(40, 1, 10)]
    [InlineData(30000, 2, 5)]
    public void InflatesWhatDeflateStreamWrote(int size, int rfcType, int type)
    {
        byte[] original = Text(size);
        Assert.Equal(original, Inflate(WithInflaterHeader(Deflate(original), rfcType, type)));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void InflatesAStoredBlockAndTheBlockAfterIt(bool fewBytesPerRead)
    {
        byte[] stored = Encoding.ASCII.GetBytes("stored, "), after = Text(40);
        // Not final, type 11; the length follows at the byte boundary, XORed with 41736.
        int length = stored.Length ^ 41736;
        byte[] data = new byte[] { 11 << 1, (byte)length, (byte)(length >> 8) }.Concat(stored).Concat(WithInflaterHeader(Deflate(after), 1, 10)).ToArray();
        Assert.Equal(stored.Concat(after), Inflate(data, fewBytesPerRead));
    }

    private static byte[] Text(int size)
    {
        var random = new System.Random(7);
        string[] words = { "injector", "pump", "pressure", "rail", "flow", "bar", "12.5", "mm3/st", "test\r\n", new string('=', 300) };
        var text = new StringBuilder();
        while (text.Length < size) text.Append(words[random.Next(words.Length)]).Append(' ');
        return Encoding.ASCII.GetBytes(text.ToString());
    }

    private static byte[] Deflate(byte[] data)
    {
        var output = new MemoryStream();
        using (var deflate = new DeflateStream(output, CompressionLevel.Optimal)) deflate.Write(data, 0, data.Length);
        return output.ToArray();
    }

    /// <summary>
    /// Inflater reads a block header as the final bit and a four-bit type (11 stored, 10 fixed,
    /// 5 dynamic) where RFC 1951 has a two-bit one (0, 1, 2); this rewrites the header of a stream
    /// of one final block and shifts the rest along.
    /// </summary>
    private static byte[] WithInflaterHeader(byte[] deflate, int rfcType, int type)
    {
        Assert.Equal(1 | rfcType << 1, deflate[0] & 7);
        var bits = new List<bool> { true };
        for (int i = 0; i < 4; i++) bits.Add((type >> i & 1) != 0);
        for (int i = 3; i < deflate.Length * 8; i++) bits.Add((deflate[i >> 3] >> (i & 7) & 1) != 0);
        var result = new byte[(bits.Count + 7) / 8];
        for (int i = 0; i < bits.Count; i++) if (bits[i]) result[i >> 3] |= (byte)(1 << (i & 7));
        return result;
    }

    private static byte[] Inflate(byte[] data, bool fewBytesPerRead = false)
    {
        var output = new MemoryStream();
        Inflater.Decompress(fewBytesPerRead ? new FewBytesStream(data) : new MemoryStream(data), output);
        return output.ToArray();
    }

    /// <summary>Returns at most three bytes per Read, as a network stream may.</summary>
    private sealed class FewBytesStream : MemoryStream
    {
        public FewBytesStream(byte[] data) : base(data) { }

        public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, System.Math.Min(count, 3));
    }
}
