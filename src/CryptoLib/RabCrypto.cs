using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Xml.Linq;

namespace CryptoLib
{
    public class RSAxParameters
    {
        public enum RSAxHashAlgorithm
        {
            SHA1,
            SHA256
        }
    }

    /// <summary>
    /// RSA that can also encrypt with the private key and decrypt with the public one, for records
    /// signed by their maker and read by the program with his public key. The key is given in the
    /// XML form of RSA.ToXmlString (RSAKeyValue with Modulus, Exponent and, for a private key, D);
    /// any other text throws XmlException. Data longer than one block goes in blocks of the
    /// modulus length. The hash algorithm is used by OAEP padding.
    /// </summary>
    public class RabCrypto
    {
        private readonly BigInteger modulus;
        private readonly BigInteger exponent;
        private readonly BigInteger privateExponent;
        private readonly bool hasPrivate;
        private readonly int length;

        public RSAxParameters.RSAxHashAlgorithm RSAxHashAlgorithm { get; set; }

        /// <summary>
        /// keySize is the size the caller names; the block length is taken from the key itself.
        /// </summary>
        public RabCrypto(string key, int keySize)
        {
            XElement xml = XElement.Parse(key);
            byte[] n = Convert.FromBase64String((string)xml.Element("Modulus"));
            modulus = ToInteger(n);
            exponent = ToInteger(Convert.FromBase64String((string)xml.Element("Exponent")));
            hasPrivate = xml.Element("D") != null;
            if (hasPrivate)
                privateExponent = ToInteger(Convert.FromBase64String((string)xml.Element("D")));
            length = n.SkipWhile(b => b == 0).Count();
        }

        public byte[] Encrypt(byte[] data, bool usePrivateKey, bool useOAEP)
        {
            int room = useOAEP ? length - 2 * HashLength() - 2 : length - 11;
            List<byte> result = new List<byte>();
            for (int i = 0; i == 0 || i < data.Length; i += room)
            {
                byte[] part = data.Skip(i).Take(room).ToArray();
                byte[] block = useOAEP ? PadOaep(part) : PadPkcs1(part, usePrivateKey);
                result.AddRange(ToBytes(BigInteger.ModPow(ToInteger(block), Exponent(usePrivateKey), modulus)));
            }
            return result.ToArray();
        }

        public byte[] Decrypt(byte[] data, bool usePrivateKey, bool useOAEP)
        {
            if (data.Length == 0 || data.Length % length != 0)
                throw new CryptographicException("The data is not a whole number of blocks.");
            List<byte> result = new List<byte>();
            for (int i = 0; i < data.Length; i += length)
            {
                BigInteger c = ToInteger(data.Skip(i).Take(length).ToArray());
                if (c >= modulus)
                    throw new CryptographicException("The block is out of range for the key.");
                byte[] block = ToBytes(BigInteger.ModPow(c, Exponent(usePrivateKey), modulus));
                result.AddRange(useOAEP ? UnpadOaep(block) : UnpadPkcs1(block));
            }
            return result.ToArray();
        }

        private BigInteger Exponent(bool usePrivateKey)
        {
            if (!usePrivateKey)
                return exponent;
            if (!hasPrivate)
                throw new CryptographicException("The key has no private part.");
            return privateExponent;
        }

        /// <summary>
        /// PKCS#1 v1.5: 00 01 FF..FF 00 data with the private key, 00 02 random non-zero 00 data with
        /// the public key.
        /// </summary>
        private byte[] PadPkcs1(byte[] data, bool usePrivateKey)
        {
            byte[] block = new byte[length];
            block[1] = (byte)(usePrivateKey ? 1 : 2);
            byte[] random = new byte[1];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                for (int i = 2; i < length - data.Length - 1; i++)
                {
                    if (usePrivateKey)
                        block[i] = 0xFF;
                    else
                    {
                        do rng.GetBytes(random); while (random[0] == 0);
                        block[i] = random[0];
                    }
                }
            }
            Array.Copy(data, 0, block, length - data.Length, data.Length);
            return block;
        }

        private byte[] UnpadPkcs1(byte[] block)
        {
            int end = Array.IndexOf(block, (byte)0, 2);
            if (block[0] != 0 || (block[1] != 1 && block[1] != 2) || end < 10)
                throw new CryptographicException("Bad PKCS#1 padding.");
            return block.Skip(end + 1).ToArray();
        }

        /// <summary>
        /// OAEP (RFC 8017) with an empty label, MGF1 over the same hash.
        /// </summary>
        private byte[] PadOaep(byte[] data)
        {
            int h = HashLength();
            byte[] db = new byte[length - h - 1];
            Array.Copy(Hash(new byte[0]), db, h);
            db[db.Length - data.Length - 1] = 1;
            Array.Copy(data, 0, db, db.Length - data.Length, data.Length);
            byte[] seed = new byte[h];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(seed);
            Xor(db, Mgf1(seed, db.Length));
            Xor(seed, Mgf1(db, h));
            return new byte[] { 0 }.Concat(seed).Concat(db).ToArray();
        }

        private byte[] UnpadOaep(byte[] block)
        {
            int h = HashLength();
            byte[] seed = block.Skip(1).Take(h).ToArray();
            byte[] db = block.Skip(1 + h).ToArray();
            Xor(seed, Mgf1(db, h));
            Xor(db, Mgf1(seed, db.Length));
            int one = h;
            while (one < db.Length && db[one] == 0)
                one++;
            if (block[0] != 0 || !db.Take(h).SequenceEqual(Hash(new byte[0])) || one == db.Length || db[one] != 1)
                throw new CryptographicException("Bad OAEP padding.");
            return db.Skip(one + 1).ToArray();
        }

        private byte[] Mgf1(byte[] seed, int count)
        {
            List<byte> mask = new List<byte>();
            for (int counter = 0; mask.Count < count; counter++)
                mask.AddRange(Hash(seed.Concat(new byte[] { (byte)(counter >> 24), (byte)(counter >> 16), (byte)(counter >> 8), (byte)counter }).ToArray()));
            return mask.Take(count).ToArray();
        }

        private static void Xor(byte[] data, byte[] mask)
        {
            for (int i = 0; i < data.Length; i++)
                data[i] ^= mask[i];
        }

        private byte[] Hash(byte[] data)
        {
            using (HashAlgorithm hash = RSAxHashAlgorithm == RSAxParameters.RSAxHashAlgorithm.SHA256 ? (HashAlgorithm)SHA256.Create() : SHA1.Create())
                return hash.ComputeHash(data);
        }

        private int HashLength()
        {
            return RSAxHashAlgorithm == RSAxParameters.RSAxHashAlgorithm.SHA256 ? 32 : 20;
        }

        // Big-endian unsigned bytes to and from BigInteger, which keeps little-endian two's
        // complement.
        private static BigInteger ToInteger(byte[] bigEndian)
        {
            return new BigInteger(bigEndian.Reverse().Concat(new byte[] { 0 }).ToArray());
        }

        private byte[] ToBytes(BigInteger value)
        {
            byte[] little = value.ToByteArray();
            byte[] block = new byte[length];
            for (int i = 0; i < length && i < little.Length; i++)
                block[length - 1 - i] = little[i];
            return block;
        }
    }
}
