/*
 * Decodes packed data in two ways: a pipeline that runs bytes through Ixrora.Comp.Mydeshrink, then
 * Ixrora.Comp.MyDecompress, then mCmp.Decrypt, and Rijndael streams keyed by one key field with a
 * second field as IV. ConvertSettingsFile and DecodeToStream use only the pipeline. Each
 * EncryptWithKeyN pairs with the DecryptWithKeyN of the same number. DecryptWithKey5 chooses
 * between the pipeline and Rijndael from the static Ixrora.MainWindow.info_cr. All instances share
 * the one static mCmp.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

class StreamCipher
{
    private byte[] key1, key2, key3, key4, key5, key6, aes_key;

    static BlockCipher mCmp = new BlockCipher();

    // The keys are not in this source: the constructors keep their arguments and set no key, so
    // a decryption with a key stops at the missing key.
    private int offset, configNumber;
    private byte info_cr;

    public StreamCipher(int offset)
    {
        this.offset = offset;
    }

    public StreamCipher(int configNumber, byte info_cr)
    {
        this.configNumber = configNumber;
        this.info_cr = info_cr;
    }

    public void ConvertSettingsFile()
    {
        FileStream files = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "\\Aegis\\Aegis.inwf", FileMode.Open, FileAccess.Read);

        byte[] arr = new byte[files.Length];
        int anv = files.Read(arr, 0, arr.Length);

        // The steps run in this order: Mydeshrink first, then MyDecompress, then Decrypt. The
        // output buffer is sized to the decompressed length b.Length.
        byte[] b = Ixrora.Comp.MyDecompress(Ixrora.Comp.Mydeshrink(arr));

        byte[] byteArray = new byte[b.Length];
        int bra = mCmp.Decrypt(b, ref byteArray);

        // Encoding.Default depends on the runtime, so the same bytes can give different text. It
        // is the ANSI code page on .NET Framework and UTF-8 on .NET Core. Trim('\0') removes NULs
        // at both ends, so unfilled zero bytes at the end of byteArray do not reach the file.
        string decomp = System.Text.Encoding.Default.GetString(byteArray);
        decomp = decomp.Trim('\0');

        File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "\\Aegis\\Aegis.bundle", decomp);
    }

    public void DecodeToStream(FileStream fsIn, MemoryStream fsOut)
    {
        byte[] arr = new byte[fsIn.Length];
        var anv = fsIn.Read(arr, 0, arr.Length);

        byte[] b = Ixrora.Comp.MyDecompress(Ixrora.Comp.Mydeshrink(arr));

        byte[] byteArray = new byte[b.Length];
        int bra = mCmp.Decrypt(b, ref byteArray);

        // Only the bra bytes that Decrypt reports are written, so the zero tail of byteArray is
        // not copied. The stream is then rewound so the caller reads from the start.
        fsOut.Write(byteArray, 0, bra);

        fsOut.Position = 0;
    }

    public void EncryptWithKey1(Stream fsInput, Stream fsEncrypted)
    {
        byte[] arr = new byte[fsInput.Length];
        // The input is rewound so the whole stream is encrypted, whatever its current position.
        fsInput.Position = 0;
        fsInput.Read(arr, 0, arr.Length);
        Rijndael Aes = Rijndael.Create();

        // The second argument of CreateEncryptor is the IV. Rijndael.Create defaults to CBC with
        // PKCS7 padding and 16-byte blocks, so 20 input bytes give 32 output bytes.
        CryptoStream cs = new System.Security.Cryptography.CryptoStream(fsEncrypted, Aes.CreateEncryptor(key1, aes_key), CryptoStreamMode.Write);
        cs.Write(arr, 0, arr.Length);

        // Close flushes the final padded block and also closes fsEncrypted. Without it the last
        // block is never written.
        cs.Close();
    }
    public void EncryptWithKey2(Stream fsInput, Stream fsEncrypted)
    {
        byte[] arr = new byte[fsInput.Length];
        fsInput.Position = 0;
        fsInput.Read(arr, 0, arr.Length);
        Rijndael Aes = Rijndael.Create();

        CryptoStream cs = new System.Security.Cryptography.CryptoStream(fsEncrypted, Aes.CreateEncryptor(key2, aes_key), CryptoStreamMode.Write);
        cs.Write(arr, 0, arr.Length);

        cs.Close();
    }
    public void EncryptWithKey3(Stream fsInput, Stream fsEncrypted)
    {
        byte[] arr = new byte[fsInput.Length];
        fsInput.Position = 0;
        fsInput.Read(arr, 0, arr.Length);
        Rijndael Aes = Rijndael.Create();

        CryptoStream cs = new System.Security.Cryptography.CryptoStream(fsEncrypted, Aes.CreateEncryptor(key3, aes_key), CryptoStreamMode.Write);
        cs.Write(arr, 0, arr.Length);

        cs.Close();
    }
    public void EncryptWithKey4(Stream fsInput, Stream fsEncrypted)
    {
        byte[] arr = new byte[fsInput.Length];
        fsInput.Position = 0;
        fsInput.Read(arr, 0, arr.Length);
        Rijndael Aes = Rijndael.Create();

        // Key4 uses key6 as its IV, not aes_key. DecryptWithKey4 must use the same pair.
        CryptoStream cs = new System.Security.Cryptography.CryptoStream(fsEncrypted, Aes.CreateEncryptor(key4, key6), CryptoStreamMode.Write);
        cs.Write(arr, 0, arr.Length);

        cs.Close();
    }
    public void DecryptWithKey1(Stream fsInput, Stream fsEncrypted)
    {
        // The 39-byte buffer is only a chunk size. The loop copies until Read returns 0, so any
        // size gives the same output.
        byte[] arr = new byte[39];
        Rijndael Aes = Rijndael.Create();

        CryptoStream cs = new CryptoStream(fsInput, Aes.CreateDecryptor(key1, aes_key), CryptoStreamMode.Read);
        int read;
        while((read = cs.Read(arr, 0, arr.Length)) > 0)
        {
            fsEncrypted.Write(arr, 0, read);
        }

        // The output is rewound before Close. Close closes fsInput, the stream the CryptoStream
        // wraps, and leaves fsEncrypted open for the caller.
        fsEncrypted.Position = 0;
        cs.Close();
    }
    public void DecryptWithKey2(Stream fsInput, Stream fsEncrypted)
    {
        byte[] arr = new byte[39];
        Rijndael Aes = Rijndael.Create();

        CryptoStream cs = new CryptoStream(fsInput, Aes.CreateDecryptor(key2, aes_key), CryptoStreamMode.Read);
        int read;
        while ((read = cs.Read(arr, 0, arr.Length)) > 0)
        {
            fsEncrypted.Write(arr, 0, read);
        }

        fsEncrypted.Position = 0;
        cs.Close();
    }
    public void DecryptWithKey3(Stream fsInput, Stream fsEncrypted)
    {
        byte[] arr = new byte[39];
        Rijndael Aes = Rijndael.Create();

        CryptoStream cs = new CryptoStream(fsInput, Aes.CreateDecryptor(key3, aes_key), CryptoStreamMode.Read);
        int read;
        while ((read = cs.Read(arr, 0, arr.Length)) > 0)
        {
            fsEncrypted.Write(arr, 0, read);
        }

        fsEncrypted.Position = 0;
        cs.Close();
    }
    public void DecryptWithKey4(Stream fsInput, Stream fsEncrypted)
    {
        byte[] arr = new byte[39];
        Rijndael Aes = Rijndael.Create();

        CryptoStream cs = new CryptoStream(fsInput, Aes.CreateDecryptor(key4, key6), CryptoStreamMode.Read);
        int read;
        while ((read = cs.Read(arr, 0, arr.Length)) > 0)
        {
            fsEncrypted.Write(arr, 0, read);
        }

        fsEncrypted.Position = 0;
        cs.Close();
    }
    public void DecryptWithKey5(Stream fsInput, Stream fsEncrypted)
    {
        // This reads the static Ixrora.MainWindow.info_cr, not this instance's info_cr field. Any
        // positive value takes the pipeline branch; zero or a negative value takes the Rijndael
        // branch with key5.
        int volumeX = Ixrora.MainWindow.info_cr;
        int i = 0;
        if (volumeX > i)
        {

            byte[] arr = new byte[fsInput.Length];

            // Unlike the EncryptWithKey methods, fsInput is not rewound, so reading starts at its
            // current position.
            fsInput.Read(arr, 0, arr.Length);

            byte[] b = Ixrora.Comp.MyDecompress(Ixrora.Comp.Mydeshrink(arr));

            byte[] byteArray = new byte[b.Length];

            int bra = mCmp.Decrypt(b, ref byteArray);

            string decomp = System.Text.Encoding.Default.GetString(byteArray);
            decomp = decomp.Trim('\0');


            // ASCII.GetBytes turns every non-ASCII character into '?', so this output can differ
            // from the raw bytes that DecodeToStream writes.
            byte[] sm = System.Text.Encoding.ASCII.GetBytes(decomp);
            fsEncrypted.Write(sm, 0, sm.Length);



            fsEncrypted.Position = 0;
            // The return skips the Rijndael branch and leaves fsInput open.
            return;
        }
        byte[] arr2 = new byte[39];
        Rijndael Aes2 = Rijndael.Create();

        CryptoStream cs = new CryptoStream(fsInput, Aes2.CreateDecryptor(key5, aes_key), CryptoStreamMode.Read);
        int read;
        while ((read = cs.Read(arr2, 0, arr2.Length)) > 0)
        {
            fsEncrypted.Write(arr2, 0, read);
        }

        fsEncrypted.Position = 0;
        cs.Close();


    }
}
