using System;
using System.IO;
using System.Linq;
using Xunit;

public class PayloadFileTests
{
    [Fact]
    public void FileWithChecksumOfItsDataLoads()
    {
        byte[] bytes = new byte[134];
        for (int i = 0; i < 130; i++)
            bytes[i] = (byte)i;
        BitConverter.GetBytes((uint)bytes.Take(130).Sum(b => b)).CopyTo(bytes, 130);
        string file = Path.GetTempFileName();
        try
        {
            File.WriteAllBytes(file, bytes);
            Assert.True(new PayloadFile().Load(file));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
