/*
 * Loads a 134-byte parameter record from a file, checks its byte sum, rewrites count and timing
 * fields in place, and builds a 134-byte request from part of it. Load must succeed first, because
 * every other method reads ORIGINAL and the fields that Load fills. The Write methods split one
 * requested total across fixed fields in a set order. They store the results low byte first back
 * into ORIGINAL. ComputeRate reads them back, and the Extract methods copy the edited record out.
 */
using System;
using System.Text;
using System.IO;
using Ixrora;

namespace Ixrora
{
    public static class TypesExtensions
    {
        /// <summary>
        /// Writes the value low byte first, so the caller must leave room for two bytes from
        /// StartIndex.
        /// </summary>
        public static void SetDestinationBytes(this System.UInt16 ThisValue, Byte[] Destination, int StartIndex)
        {
            Destination[StartIndex] = (byte)ThisValue;
            Destination[StartIndex + 1] = (byte)(ThisValue >> 8);
        }

        public static void SetDestinationBytes(this System.UInt32 ThisValue, Byte[] Destination, int StartIndex)
        {
            Destination[StartIndex] = (byte)ThisValue;
            Destination[StartIndex + 1] = (byte)(ThisValue >> 8);
            Destination[StartIndex + 2] = (byte)(ThisValue >> 16);
            Destination[StartIndex + 3] = (byte)(ThisValue >> 24);
        }

        /// <summary>
        /// Unlike the integer overloads, the byte order here comes from BitConverter, so it follows
        /// the platform rather than being fixed.
        /// </summary>
        public static void SetDestinationBytes(this System.Single ThisValue, Byte[] Destination, int StartIndex)
        {
            var tmp = BitConverter.GetBytes(ThisValue);
            Destination[StartIndex] = tmp[0];
            Destination[StartIndex + 1] = tmp[1];
            Destination[StartIndex + 2] = tmp[2];
            Destination[StartIndex + 3] = tmp[3];
        }
    }
}

class PayloadFile
{
    /// <summary>
    /// This equals the 50000 factor in the Write methods, so a scaled input keeps its value: 1500
    /// stays 1500.
    /// </summary>
    const uint VALUE_MAX = 50000;
    const int PROTOCOL_LEN = 134;
    private byte[] ORIGINAL;
    private byte[] REQUEST;

    private byte PGA_INDEX;
    private byte EXPONENT;
    private UInt32 RES;
    private UInt32 TAU;
    private UInt32 NCOUNT;
    private UInt32 NSKIP;
    private UInt32 NAVG;
    private UInt32 REQ_TAU;

    /// <summary>
    /// Returns false and leaves ORIGINAL null when the file has fewer than 134 bytes or the
    /// checksum fails. Bytes after the first 134 are ignored, and the loop handles short reads.
    /// </summary>
    public bool Load(string Path)
    {
        this.ORIGINAL = null;

        int BtsReaded = 0;

        using (FileStream FS = File.OpenRead(Path))
        {
            this.ORIGINAL = new Byte[134];

            FS.Seek(0, SeekOrigin.Begin);
            while (BtsReaded < 134)
            {
                int NewBytes = FS.Read(this.ORIGINAL, BtsReaded, 134 - BtsReaded);

                if (NewBytes == 0)
                    break;

                BtsReaded += NewBytes;
            }
        }

        if (BtsReaded != 134)
        {
            this.ORIGINAL = null;
            return false;
        }

        uint tmp_check_summ = 0;

        // The sum of bytes 0..129 must equal the UInt32 at offset 130. The sum is at most 130 *
        // 255 = 33150, so it cannot wrap.
        for (int i = 0; i < 130; i++)
        {
            tmp_check_summ += this.ORIGINAL[i];
        }

        if (tmp_check_summ != BitConverter.ToUInt32(this.ORIGINAL, 130))
        {
            this.ORIGINAL = null;
            return false;
        }


        // These fields keep their loaded values because the Write methods change only ORIGINAL, so
        // repeated calls start from the same limits.
        this.PGA_INDEX = this.ORIGINAL[42];
        this.EXPONENT = this.ORIGINAL[51];
        this.RES = BitConverter.ToUInt32(this.ORIGINAL, 11);
        this.TAU = BitConverter.ToUInt32(this.ORIGINAL, 48);
        this.NCOUNT = BitConverter.ToUInt32(this.ORIGINAL, 68);
        this.NSKIP = BitConverter.ToUInt32(this.ORIGINAL, 81);
        this.NAVG = BitConverter.ToUInt32(this.ORIGINAL, 98);
        this.REQ_TAU = BitConverter.ToUInt32(this.ORIGINAL, 54);

        return true;
    }


    /// <summary>
    /// Take TAU=100, NSKIP=20, NCOUNT=1000, NAVG=200 and new_value=1500. First 120 is reserved,
    /// leaving 1380. NCOUNT takes 1000 and NAVG takes 200. The last 180 go to the field at 54,
    /// which is capped at 5000.
    /// </summary>
    public void WriteSegments(UInt32 new_value)
    {

        UInt32 tmp_n_value = (TAU + NSKIP);

        int p_n = (int)(new_value * 50000.0 / VALUE_MAX);

        UInt32 tmp_rest = (UInt32)p_n;
        tmp_rest = tmp_rest >= tmp_n_value ? tmp_rest - tmp_n_value : 0;

        UInt32 newNCOUNT = tmp_rest >= NCOUNT ? NCOUNT : tmp_rest;
        tmp_rest -= newNCOUNT;

        UInt32 newNAVG = tmp_rest >= NAVG ? NAVG : tmp_rest;
        tmp_rest -= newNAVG;

        UInt32 newREQ_TAU = tmp_rest < 5000 ? tmp_rest : (UInt32)5000;


        newNCOUNT.SetDestinationBytes(ORIGINAL, 68);
        newNAVG.SetDestinationBytes(ORIGINAL, 98);
        newREQ_TAU.SetDestinationBytes(ORIGINAL, 54);
    }


    /// <summary>
    /// Splits new_value the same way as WriteSegments and also stores the scaled res_value at
    /// offset 11.
    /// </summary>
    public void WriteRanges(UInt32 new_value, UInt32 res_value)
    {
        UInt32 tmp_n_value = (TAU + NSKIP);

        int p_n = (int)(new_value * 50000.0 / VALUE_MAX);
        int p_res = (int)(res_value * 50000.0 / VALUE_MAX);

        UInt32 newRES = (UInt32)p_res;

        UInt32 tmp_rest = (UInt32)p_n;
        tmp_rest = tmp_rest >= tmp_n_value ? tmp_rest - tmp_n_value : 0;

        UInt32 newNCOUNT = tmp_rest >= NCOUNT ? NCOUNT : tmp_rest;
        tmp_rest -= newNCOUNT;

        UInt32 newNAVG = tmp_rest >= NAVG ? NAVG : tmp_rest;
        tmp_rest -= newNAVG;

        UInt32 newREQ_TAU = tmp_rest < 5000 ? tmp_rest : (UInt32)5000;

        newRES.SetDestinationBytes(ORIGINAL, 11);
        newNCOUNT.SetDestinationBytes(ORIGINAL, 68);
        newNAVG.SetDestinationBytes(ORIGINAL, 98);
        newREQ_TAU.SetDestinationBytes(ORIGINAL, 54);
    }


    public void WriteTail(UInt32 new_value)
    {
        // Reserves RES plus 128 before TAU takes its share, and any rest up to 5000 goes to the
        // count at 68.
        UInt32 tmp_n_value = (UInt32)((int)RES + 128);

        int p_n = (int)(new_value * 50000.0 / VALUE_MAX);

        UInt32 tmp_rest = (UInt32)p_n;
        tmp_rest = tmp_rest >= tmp_n_value ? tmp_rest - tmp_n_value : 0;

        UInt32 newTAU = tmp_rest >= TAU ? TAU : tmp_rest;
        tmp_rest -= newTAU;

        UInt32 newNCOUNT = tmp_rest < 5000 ? tmp_rest : (UInt32)5000;

        newTAU.SetDestinationBytes(ORIGINAL, 48);
        newNCOUNT.SetDestinationBytes(ORIGINAL, 68);
    }

    #region Функция регулировки

    /// <summary>
    /// The divisor is a mean of PGA_INDEX and EXPONENT weighted by RES and TAU. With Pga=2,
    /// Exponent=4 and equal Res and Tau, the result is value*31/3. Tau is read from ORIGINAL, so it
    /// reflects WriteTail.
    /// </summary>
    public float ComputeRate(float value)
    {
        float Res = RES;
        float Tau = BitConverter.ToUInt32(ORIGINAL, 48);
        float Pga = PGA_INDEX;
        float Exponent = EXPONENT;

        return value * ((float)31.000) / (Res * Pga / (Res + Tau) + Tau * Exponent / (Res + Tau));
    }


    #endregion


    /// <summary>
    /// Метод возвращает оригинальный массив байтов для протокола 0x74.
    /// </summary>
    public byte[] ExtractPayload()
    {
        // Bytes 11 to 76 fill positions 0 to 65, position 66 gets byte 59 and position 132 gets
        // byte 130. All other positions stay zero.
        this.REQUEST = new Byte[PROTOCOL_LEN];

        Array.Copy(this.ORIGINAL, 11, this.REQUEST, 0, 66);

        this.REQUEST[66] = this.ORIGINAL[59];

        this.REQUEST[132] = this.ORIGINAL[130];


        return REQUEST;
    }

    /// <summary>
    /// Uses the same layout as ExtractPayload, except that position 66 comes from the argument.
    /// </summary>
    public byte[] ExtractPayloadFilled(byte NEW_EXPONENT)
    {
        this.REQUEST = new Byte[PROTOCOL_LEN];

        Array.Copy(this.ORIGINAL, 11, this.REQUEST, 0, 66);

        this.REQUEST[66] = NEW_EXPONENT;

        this.REQUEST[132] = this.ORIGINAL[130];


        return REQUEST;
    }
}
