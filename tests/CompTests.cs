using System;
using System.IO;
using System.Linq;
using Ixrora;
using Xunit;

public class CompTests
{
    [Fact]
    public void FolderFilesCompressAndDecompressBack()
    {
        DirectoryInfo dir = Directory.CreateTempSubdirectory("comp");
        try
        {
            byte[] content = Enumerable.Range(0, 5000).Select(i => (byte)(i % 7)).ToArray();
            File.WriteAllBytes(Path.Combine(dir.FullName, "data.db"), content);

            Comp.Compress(dir);
            File.Delete(Path.Combine(dir.FullName, "data.db"));
            Comp.Decompress(new FileInfo(Path.Combine(dir.FullName, "data.db.gz")));

            Assert.Equal(content, File.ReadAllBytes(Path.Combine(dir.FullName, "data.db")));
        }
        finally
        {
            dir.Delete(true);
        }
    }

    [Fact]
    public void BytesShrinkAndCompressBack()
    {
        // The order StreamCipher reads its files in: Mydeshrink, then MyDecompress.
        byte[] data = Enumerable.Range(0, 100).Select(i => (byte)i).ToArray();
        byte[] packed = Comp.Myshrink(Comp.MyCompress(data));
        Assert.Equal(data, Comp.MyDecompress(Comp.Mydeshrink(packed)));
        Assert.Equal("àé text", Comp.Unzip(Comp.Zip("àé text")));
        Assert.Equal("àé text", "àé text".CompressToBase64().DecompressFromBase64());
    }
}
