/*
 * Wraps GZip compression from System.IO.Compression for strings, byte arrays, streams and files,
 * and adds a reversible byte reordering. The string helpers turn text into UTF-8 bytes and Base64.
 * The byte-array helpers wrap data in MemoryStreams, and the stream helpers do the actual
 * GZipStream copy, so CompressToBase64 runs through Compress and CompressTo, and
 * DecompressFromBase64 runs through Decompress and DecompressTo. Zip, Unzip, MyCompress and
 * MyDecompress repeat the same GZip round trip on their own, while the two file methods write .gz
 * files beside their sources or strip the extension to restore them. Myshrink and Mydeshrink run
 * one block-reversal that undoes itself, and no state is kept between calls.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Ixrora
{
    /// <summary>
    /// Every member is static, and the ones whose first parameter is marked this can be called as
    /// extensions on string, byte[] and Stream.
    /// </summary>
    public static class Comp
    {
        /// <summary>
        /// Compresses the specified string to a Base64 encoded string.
        /// </summary>
        public static string CompressToBase64(this string data) =>
            Convert.ToBase64String(
                Comp.Compress(System.Text.Encoding.UTF8.GetBytes(data))
            );

        /// <summary>
        /// Decompresses the specified Base64 encoded string.
        /// </summary>
        public static string DecompressFromBase64(this string data) =>
            System.Text.Encoding.UTF8.GetString(
                Comp.Decompress(Convert.FromBase64String((data)))
            );

        /** /// <summary>สำหรับบีบอัดข้อมูล
        /// </summary>/**/
        public static byte[] Compress(this byte[] data)
        {
            // The input array becomes the readable source, and the compressed bytes collect in
            // outputStream.
            using (var stream = new MemoryStream(data))
            using (var outputStream = new MemoryStream())
            {
                stream.CompressTo(outputStream);
                // ToArray comes only after CompressTo returns, because the GZip footer is written
                // when CompressTo disposes its GZipStream; that disposal also closes outputStream,
                // but MemoryStream.ToArray still works on a closed stream.
                return outputStream.ToArray();
            }
        }
        /** /// <summary>สำหรับแยกข้อมูลออกจากการบีบอัด ด้วย Memory Stream
        /// </summary>/**/
        public static byte[] Decompress(this byte[] data)
        {
            using (var stream = new MemoryStream(data))
            using (var outputStream = new MemoryStream())
            {
                // DecompressTo closes stream when its GZipStream is disposed but leaves
                // outputStream open; input that is not GZip data makes the copy throw
                // InvalidDataException.
                stream.DecompressTo(outputStream);
                return outputStream.ToArray();
            }
        }

        /// <summary>
        /// Compresses a stream to another stream.
        /// </summary>
        /** /// <summary>สำหรับบีบอัดข้อมูล  Stream
        /// </summary>/**/
        public static void CompressTo(this Stream stream, Stream outputStream)
        {
            // GZipStream is created without leaveOpen, so leaving this using block both completes
            // the compressed data and closes outputStream; the caller can write nothing further to
            // it afterwards, though a MemoryStream still gives ToArray.
            using (var zip = new GZipStream(outputStream, CompressionMode.Compress))
            {
                // Copies from the current position of stream, so a source that was partly read
                // already yields only its remainder.
                stream.CopyTo(zip);
                zip.Flush();
            }
        }
        /// <summary>
        /// Decompresses a stream to another stream.
        /// </summary>
        /** /// <summary>สำหรับแยกข้อมูลออกจากการบีบอัด ด้วย Stream
        /// </summary>/**/
        public static void DecompressTo(this Stream stream, Stream outputStream)
        {
            // Disposing zip also closes the source stream, while outputStream stays open with its
            // position just after the decompressed bytes.
            using (var zip = new GZipStream(stream, CompressionMode.Decompress))
                zip.CopyTo(outputStream);
        }


        /** /// <summary>สำหรับบีบอัดข้อมูลจาก แบบ string
        /// </summary>/**/
        public static byte[] Zip(string uncompressed)
        {
            byte[] result;

            // Three layers: the writer encodes the text as UTF-8 into gzip, which compresses into
            // output.
            using (var output = new MemoryStream())
            using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
            using (StreamWriter writer = new StreamWriter(gzip, System.Text.Encoding.UTF8))
            {
                writer.Write(uncompressed);
                // Close cascades from the writer through gzip to output, flushing buffered text
                // and writing the GZip footer, so reading output before it would give incomplete
                // data; the using blocks then dispose objects that are already closed.
                writer.Close();
                result = output.ToArray();
            }
                
            return result;
        }
        /// <summary>สำหรับบีบอัดข้อมูลจาก แบบ byte
        /// </summary>
        public static byte[] Zip(byte[] uncompressed)
        {
            byte[] result;

            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
                {
                    // A null array is skipped instead of throwing, so the result holds only what
                    // GZipStream writes for empty input.
                    if (uncompressed != null)
                        gzip.Write(uncompressed, 0, uncompressed.Length);
                }
                // Read after the inner using has disposed gzip, so the footer is already in
                // output.
                result = output.ToArray();
            }

            return result;
        }
        /** /// <summary>สำหรับคลายข้อมูลจาก แบบ string
        /// </summary>/**/
        public static string Unzip(byte[] compressed)
        {
            string result = null;
            using (var input = new MemoryStream(compressed))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, System.Text.Encoding.UTF8))
            {
                // The whole payload is decoded as UTF-8, matching Zip(string); output of
                // Zip(byte[]) or Compress reads back correctly only if those bytes were UTF-8
                // text.
                result = reader.ReadToEnd();
            }
            return result;
        }

    /// <summary>
    /// บีบอัดข้อมูลไบต์เป็นอาเรย์ของไบต์
    /// </summary>
    /// <param name="data">ตัวแปรไบต์อาเรย์ที่ต้องการบีบอัด</param>
    /// <returns>ไบต์อาเรย์ที่ถูกบีบอัดแล้ว</returns>
    /// <example>
    /// Example : <code>
    /// 
    /// byte[] myDataBytes = /* replace this with your actual data */;
    /// try
    /// {
    ///     Comp.MyCompress(myDataBytes);
    /// }
    /// catch (Exception ex)
    /// {
    ///     ex.Message;
    /// }
    /// </code>
    /// </example>
    public static byte[] MyCompress(byte[] data)
        {
            using (var outStream = new MemoryStream())
            {
                using (var zipStream = new GZipStream(outStream, CompressionMode.Compress))
                {
                    // A null data throws NullReferenceException at data.Length before anything is
                    // written.
                    zipStream.Write(data, 0, data.Length);
                    // Closing the GZipStream here, inside the using, writes the footer before
                    // ToArray reads outStream.
                    zipStream.Close();
                    return outStream.ToArray();
                }
            }
            
        }
    /// <summary>
    /// คลายการบีบอัดของข้อมูลเป็นอาเรย์ของไบต์ ที่เชื่อมสตรีม
    /// </summary>
    /// <param name="data">ตัวแปรไบต์อาเรย์ที่ต้องการคลาย</param>
    /// <returns>ไบต์อาเรย์ที่ถูกคลายแล้ว</returns>
    /// <example>
    /// Example : <code>
    /// 
    /// byte[] myMyCompressedByte = /* replace this with your actual data */;
    /// try
    /// {
    ///     Comp.MyDecompress(myMyCompressedByte);
    /// }
    /// catch (Exception ex)
    /// {
    ///     ex.Message;
    /// }
    /// </code>
    /// </example>
    public static byte[] MyDecompress(byte[] data)
        {
            using (var inStream = new MemoryStream(data))
            {
                using (var zipStream = new GZipStream(inStream, CompressionMode.Decompress))
                {
                    using (var outStream = new MemoryStream())
                    {
                        // Copies until the GZip data ends; corrupt input throws
                        // InvalidDataException.
                        zipStream.CopyTo(outStream);
                        return outStream.ToArray();
                    }
                }
            }
        }

        
        /// <summary>
        /// Returns a new array of length bytes taken from source at offset. Array.Copy throws
        /// ArgumentException if that range runs past the end of source.
        /// </summary>
        private static byte[] CopyToByteArray(int offset, int length, byte[] source)
        {
            byte[] tmpArry = new byte[length];
            Array.Copy(source, offset, tmpArry, 0, length);
            return tmpArry;
        }
    /// <example> 
    /// Example : <code>
    /// 
    /// byte[] myShrinkDataByte = /* replace this with your actual data */;
    /// try
    /// {
    ///     Comp.Myshrink(myShrinkDataByte);
    /// }
    /// catch (Exception ex)
    /// {
    ///     ex.Message;
    /// }
    /// </code>
    /// </example>
    public static byte[] Myshrink(byte[] data)
        {
            // l is the size of each of nine equal blocks, and the data.Length % 9 trailing bytes
            // fall outside them. For example, length 20 gives l = 2, with blocks starting at 0, 2,
            // 4 and so on up to 16, and bytes 18 and 19 left over. Below 9 bytes, l is 0 and the
            // result is an unchanged copy.
            int l = (data.Length / 9);
            // t1 to t9 are separate copies of the nine blocks in order, so writing into cloneArray
            // cannot disturb the bytes still to be placed.
            byte[] t1 = CopyToByteArray(offset: 0, length: l, source: data);
            byte[] t2 = CopyToByteArray(offset: l, length: l, source: data);
            byte[] t3 = CopyToByteArray(offset: (l * 2), length: l, source: data);
            byte[] t4 = CopyToByteArray(offset: (l * 3), length: l, source: data);
            byte[] t5 = CopyToByteArray(offset: (l * 4), length: l, source: data);
            byte[] t6 = CopyToByteArray(offset: (l * 5), length: l, source: data);
            byte[] t7 = CopyToByteArray(offset: (l * 6), length: l, source: data);
            byte[] t8 = CopyToByteArray(offset: (l * 7), length: l, source: data);
            byte[] t9 = CopyToByteArray(offset: (l * 8), length: l, source: data);

            //Merge to original Array
            byte[] cloneArray = new byte[data.Length];
            // Starting from a full copy keeps the leftover tail bytes in place, since the loops
            // below fill only the first 9 * l positions.
            Array.Copy(data, cloneArray, data.Length);
            int tmpIndex = 0;
            // The nine loops write the blocks in reverse block order, t9 first, and each block
            // keeps its own byte order. In the length 20 example, output 0-1 gets input 16-17,
            // output 2-3 gets input 14-15, and output 16-17 gets input 0-1.
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t9[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t8[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t7[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t6[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t5[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t4[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t3[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t2[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t1[i];
                tmpIndex = tmpIndex + 1;
            }

            // The result has the same length as data, and applying the method twice restores the
            // original, because reversing block order is its own inverse.
            return cloneArray;
        }
    /// <example> 
    /// Example : <code>
    /// 
    /// byte[] myDeshrinkDataByte = /* replace this with your actual data */;
    /// try
    /// {
    ///     Comp.Mydeshrink(myDeshrinkDataByte);
    /// }
    /// catch (Exception ex)
    /// {
    ///     ex.Message;
    /// }
    /// </code>
    /// </example>
    public static byte[] Mydeshrink(byte[] data)
        {
            // Same split as Myshrink: nine blocks of data.Length / 9 bytes, with the remainder
            // left in place by the copy below.
            int l = (data.Length / 9);
            byte[] t1 = CopyToByteArray(offset: 0, length: l, source: data);
            byte[] t2 = CopyToByteArray(offset: l, length: l, source: data);
            byte[] t3 = CopyToByteArray(offset: (l * 2), length: l, source: data);
            byte[] t4 = CopyToByteArray(offset: (l * 3), length: l, source: data);
            byte[] t5 = CopyToByteArray(offset: (l * 4), length: l, source: data);
            byte[] t6 = CopyToByteArray(offset: (l * 5), length: l, source: data);
            byte[] t7 = CopyToByteArray(offset: (l * 6), length: l, source: data);
            byte[] t8 = CopyToByteArray(offset: (l * 7), length: l, source: data);
            byte[] t9 = CopyToByteArray(offset: (l * 8), length: l, source: data);

            //Merge to original Array
            byte[] cloneArray = new byte[data.Length];
            Array.Copy(data, cloneArray, data.Length);

            int tmpIndex = 0;
            // These steps match Myshrink exactly, and because block reversal undoes itself, each
            // of the two methods turns the other's result back into the original bytes.
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t9[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t8[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t7[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t6[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t5[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t4[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t3[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t2[i];
                tmpIndex = tmpIndex + 1;
            }
            for (int i = 0; i < l; i = i + 1)
            {
                cloneArray[tmpIndex] = t1[i];
                tmpIndex = tmpIndex + 1;
            }

            return cloneArray;
        }
    /// <summary>
    /// บีบอัดไฟล์และแสดงขนาดก่อนและหลังการบีบอัด
    /// </summary>
    /// <param name="directorySelected">ไดเรกทอรี หรือข้อมูลโฟลเดอร์</param>
    public static void Compress(DirectoryInfo directorySelected)
    {
        // GetFiles without arguments lists only the top level of the directory, so files in
        // subfolders are not compressed.
        foreach (FileInfo fileToCompress in directorySelected.GetFiles())
        {
            // Each file is opened for reading before the hidden and extension test, so skipped
            // files are opened too.
            using (FileStream originalFileStream = fileToCompress.OpenRead())
            {
                // Skips hidden files and files whose extension is exactly .gz; the comparison is
                // case-sensitive, so a .GZ file is compressed again. The single & evaluates both
                // tests, which leaves the outcome unchanged.
                if ((File.GetAttributes(fileToCompress.FullName) & FileAttributes.Hidden) != FileAttributes.Hidden & fileToCompress.Extension != ".gz")
                {
                    // File.Create overwrites any existing target; for example, report.txt is
                    // written to report.txt.gz.
                    using (FileStream compressedFileStream = File.Create(fileToCompress.FullName + ".gz"))
                    {
                        using (GZipStream compressionStream = new GZipStream(compressedFileStream, CompressionMode.Compress))
                            originalFileStream.CopyTo(compressionStream);
                    }
                    // A fresh FileInfo is made after the streams are closed, so its Length is the
                    // size of the finished .gz file.
                    var info = new FileInfo(fileToCompress.FullName + ".gz");
                    Console.WriteLine($"Compressed {fileToCompress.Name} from {fileToCompress.Length.ToString()} to {info.Length.ToString()} bytes.");
                }
            }
        }
    }

    /// <summary>
    /// คลายการบีบอัดของไฟล์ลดความซับซ้อนของข้อมูล
    /// </summary>
    /// <param name="fileToDecompress">ไฟล์ที่ต้องการคลาย</param>
    /// <example> 
    /// Example : <code>
    /// 
    /// string intputFilename = @"D:\QuantumService\UserData\.db.gz";
    /// try
    /// {
    ///     FileInfo fileToDecompress = new FileInfo(intputFilename);
    ///     Comp.Decompress(fileToDecompress);
    /// }
    /// catch (Exception ex)
    /// {
    ///     ex.Message;
    /// }
    /// </code>
    /// </example>
    public static void Decompress(FileInfo fileToDecompress)
        {
            using (FileStream originalFileStream = fileToDecompress.OpenRead())
            {
                string currentFileName = fileToDecompress.FullName;
                // Removes whatever extension the file has, not only .gz: data.db.gz becomes
                // data.db, and data.bin would become data.
                string newFileName = currentFileName.Remove(currentFileName.Length - fileToDecompress.Extension.Length);
                // File.Create overwrites any existing file at the restored name.
                using (FileStream decompressedFileStream = File.Create(newFileName))
                {
                    using (GZipStream decompressionStream = new GZipStream(originalFileStream, CompressionMode.Decompress))
                    {
                        // Content that is not valid GZip throws InvalidDataException during the
                        // copy, after the output file has already been created.
                        decompressionStream.CopyTo(decompressedFileStream);
                        Console.WriteLine("Decompressed: " + fileToDecompress.Name);
                    }
                }
            }
        }
    }
}
