using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using CryptoLib;
using Xunit;

// One class: the licence files sit in the base directory.
public class LicenseCheckerTests : IDisposable
{
    static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
    static readonly string[] Files = { "FenlaRia-Ixrora.cfs", "FenlaRia-Ixrora.dat", "Uprise.cfs", "config.cfs" };

    public LicenseCheckerTests() => Dispose();

    public void Dispose()
    {
        foreach (string f in Files)
            File.Delete(Dir + f);
    }

    static void WriteUnreadable(string name) =>
        File.WriteAllText(Dir + name, Convert.ToBase64String(Encoding.UTF8.GetBytes("not a licence")));

    [Fact]
    public void NoLicenceFilesGiveNoLicenceAndNoActivation()
    {
        var checker = new LicenseChecker();
        Assert.Null(checker.LoadLicense());
        Assert.Null(checker.LoadOption());
        Assert.False(checker.CheckActivation(false, "code"));
        Assert.False(checker.TouchActivation());
    }

    [Fact]
    public void ExpiryFileThatDoesNotDecryptIsRefused()
    {
        WriteUnreadable("Uprise.cfs");
        var checker = new LicenseChecker();
        Assert.Equal(-1, checker.GetDaysRemaining());
        Assert.Contains("License Error", checker.StatusMessage);
    }

    [Fact]
    public void LicenceAndActivationFilesStopAtTheNamedKeys()
    {
        // The keys LicenseChecker and CryptoHelper name are not in this source: their names are no
        // RSA key, so every decryption stops there.
        WriteUnreadable("FenlaRia-Ixrora.cfs");
        WriteUnreadable("FenlaRia-Ixrora.dat");
        var checker = new LicenseChecker();
        Assert.Throws<XmlException>(() => checker.LoadLicense());
        Assert.False(checker.CheckActivation(false, "code"));
        Assert.Throws<XmlException>(() => CryptoHelper.DecryptText(File.ReadAllText(Dir + "FenlaRia-Ixrora.dat")));
    }

    [Fact]
    public void RecordEncryptedWithThePrivateKeyReadsBackWithThePublicKey()
    {
        // As EncryptText and DecryptText use RabCrypto, over a key pair made here for the test.
        CryptoHelper.GenerateRsaKeys(1024, out string publicKey, out string privateKey);
        byte[] record = Encoding.UTF8.GetBytes(new string('x', 300) + "{\"Code\":\"A1\"}");
        var hash = RSAxParameters.RSAxHashAlgorithm.SHA256;

        byte[] sealedRecord = new RabCrypto(privateKey, 181) { RSAxHashAlgorithm = hash }.Encrypt(record, true, false);
        Assert.Equal(record, new RabCrypto(publicKey, 181) { RSAxHashAlgorithm = hash }.Decrypt(sealedRecord, false, false));

        sealedRecord[5] ^= 1;
        Assert.Throws<CryptographicException>(() => new RabCrypto(publicKey, 181) { RSAxHashAlgorithm = hash }.Decrypt(sealedRecord, false, false));
        Assert.Throws<CryptographicException>(() => new RabCrypto(publicKey, 181).Encrypt(record, true, false));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PublicKeyEncryptionMatchesTheFrameworksRsa(bool oaep)
    {
        using RSA rsa = RSA.Create(1024);
        byte[] data = Encoding.UTF8.GetBytes("credit record");
        var crypto = new RabCrypto(rsa.ToXmlString(true), 178) { RSAxHashAlgorithm = RSAxParameters.RSAxHashAlgorithm.SHA1 };
        RSAEncryptionPadding padding = oaep ? RSAEncryptionPadding.OaepSHA1 : RSAEncryptionPadding.Pkcs1;

        Assert.Equal(data, rsa.Decrypt(crypto.Encrypt(data, false, oaep), padding));
        Assert.Equal(data, crypto.Decrypt(rsa.Encrypt(data, padding), true, oaep));
    }
}
