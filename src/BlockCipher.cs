/*
 * Encrypts and decrypts byte arrays block by block with a substitution and permutation cipher
 * driven by a table of round keys. Setting Key fills that table by chaining ExpandRoundKey from
 * the raw key, so Key must be set before Encrypt or Decrypt give useful output. Encrypt splits its
 * input into fixed-size blocks, pads a trailing partial block, and runs each block through
 * EncryptBlock. Each encryption round applies byte substitution, Permute, Mix and a round-key XOR.
 * Decrypt runs whole blocks through DecryptBlock, which applies InverseMix, InversePermute and the
 * inverse substitution in reverse round order. Sizes, loop bounds and byte positions are read from
 * ResourceAccess.GetInt at run time, and ReductionByte is the only public constant the methods
 * use, as ShiftAndReduce's default.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Symmetric block cipher for encrypting and decrypting byte arrays.
/// </summary>
class BlockCipher
{
    /// <summary>Size of block to be encrypted in bytes</summary>
    public const int BlockSize = 16;
    /// <summary>
    /// Key length in bytes, but the Key setter checks length against a value from ResourceAccess,
    /// not this constant.
    /// </summary>
    public const int KeySize = 16;
    public const int RoundCount = 10;
    /// <summary>Constant for modulo GF multiplication (GF - Galois field)</summary>
    public const byte ReductionByte = 0x1B;
    /// <summary>Reduction polynomial for GF multiplication</summary>
    public const ushort ReductionPolynomial = 0x11b;

    public byte[] Key
    {
        get => keyBytes;
        // A null key or a key of the wrong length is silently ignored, leaving the previous key
        // and round keys in place. The caller's array is stored by reference, not copied, so later
        // changes to it show through the Key getter but do not rebuild the round keys.
        set
        {
            if (value == null) return;
            if (value.Length != ResourceAccess.GetInt(29)) return;
            keyBytes = value;
            // The first round-key slot holds the raw key itself. EncryptBlock and DecryptBlock XOR
            // it in before and after the rounds.
            System.Array.Copy(keyBytes, roundKeyTable[ResourceAccess.GetInt(1)], ResourceAccess.GetInt(29));
            // Each pass copies the previous round key forward, then transforms the copy in place,
            // so every round key depends on the one before it and the slots must be filled in
            // ascending order.
            for (int round = ResourceAccess.GetInt(1); round < ResourceAccess.GetInt(46); round += ResourceAccess.GetInt(4))
            {
                System.Array.Copy(roundKeyTable[round], roundKeyTable[round + ResourceAccess.GetInt(4)], ResourceAccess.GetInt(29));
                ExpandRoundKey(roundKeyTable[round + ResourceAccess.GetInt(4)], round);
            }
        }
    }

    /// <summary>
    /// Returns the live table rather than a copy, so writes through it change the keys that later
    /// Encrypt and Decrypt calls use.
    /// </summary>
    public byte[][] RoundKeys { get => roundKeyTable; }

    /// <summary>
    /// Rounds outside the accepted range leave data unchanged. Otherwise four bytes are rotated by
    /// one position, each passing through the substitution box on the way. The round constant for
    /// this round is XORed into the first of them, which is what makes each round key differ from
    /// the others.
    /// </summary>
    private void SubstituteKeyBytes(ref byte[] data, int round)
    {
        if (round < ResourceAccess.GetInt(1)) return;
        if (round > ResourceAccess.GetInt(43)) return;
        // The first byte is saved because it is overwritten before it can be moved into the last
        // position.
        byte saved = data[ResourceAccess.GetInt(1)];
        data[ResourceAccess.GetInt(1)] = (byte)(substitutionBox[data[ResourceAccess.GetInt(4)]] ^ roundConstants[round]);
        data[ResourceAccess.GetInt(4)] = substitutionBox[data[ResourceAccess.GetInt(3)]];
        data[ResourceAccess.GetInt(3)] = substitutionBox[data[ResourceAccess.GetInt(11)]];
        data[ResourceAccess.GetInt(11)] = substitutionBox[saved];
    }

    #region "Class variables"
    /// <summary>
    /// Forward substitution table, indexed by byte value. EncryptBlock and the key schedule read
    /// it, so it must have an entry for every byte value.
    /// </summary>
    private readonly byte[] substitutionBox;
    /// <summary>
    /// Inverse of substitutionBox, used by DecryptBlock. Decryption only recovers the plaintext if
    /// each entry maps a substituted byte back to its original.
    /// </summary>
    private readonly byte[] inverseSubstitutionBox;
    /// <summary>
    /// Indexed by round number in SubstituteKeyBytes.
    /// </summary>
    private readonly byte[] roundConstants;

    private byte[] keyBytes;
    /// <summary>
    /// One slot per round key. Slot zero holds the raw key and each later slot is derived from the
    /// one before by the Key setter.
    /// </summary>
    private byte[][] roundKeyTable;
    /// <summary>
    /// Indexed by the bits of a product above the low byte. MultiplyInField XORs the entry in to
    /// fold those bits back into a single byte.
    /// </summary>
    private byte[] reductionTable;
    /// <summary>
    /// Coefficients read by InverseMix in sliding windows of four, one window for each output row.
    /// </summary>
    private byte[] inverseMixCoefficients;
    #endregion

    /// <summary>
    /// A slice of the round key is copied into temp and transformed by SubstituteKeyBytes. The
    /// result is XORed into the leading bytes of the key, then propagated forward through the rest
    /// of it.
    /// </summary>
    private void ExpandRoundKey(byte[] roundKey, int round)
    {
        byte[] temp = new byte[ResourceAccess.GetInt(12)];
        System.Array.Copy(roundKey, ResourceAccess.GetInt(44), temp, ResourceAccess.GetInt(1), ResourceAccess.GetInt(12));
        SubstituteKeyBytes(ref temp, round);
        for (int index = ResourceAccess.GetInt(1); index < ResourceAccess.GetInt(12); index += ResourceAccess.GetInt(4))
            roundKey[index] ^= temp[index];
        // The loop runs in ascending order, so a byte updated in one step can be read as the
        // source in a later step; running it backwards would produce different round keys.
        for (int index = ResourceAccess.GetInt(1); index < ResourceAccess.GetInt(44); index += ResourceAccess.GetInt(4))
            roundKey[index + ResourceAccess.GetInt(12)] ^= roundKey[index];
    }

    /// <summary>
    /// Moves bytes in place as one four-byte cycle, two swaps and a second four-byte cycle, reusing
    /// a single temporary.
    /// </summary>
    private void Permute(ref byte[] data)
    {
        byte saved = data[ResourceAccess.GetInt(4)];
        data[ResourceAccess.GetInt(4)] = data[ResourceAccess.GetInt(10)];
        data[ResourceAccess.GetInt(10)] = data[ResourceAccess.GetInt(43)];
        data[ResourceAccess.GetInt(43)] = data[ResourceAccess.GetInt(48)];
        data[ResourceAccess.GetInt(48)] = saved;
        saved = data[ResourceAccess.GetInt(3)];
        data[ResourceAccess.GetInt(3)] = data[ResourceAccess.GetInt(46)];
        data[ResourceAccess.GetInt(46)] = saved;
        saved = data[ResourceAccess.GetInt(24)];
        data[ResourceAccess.GetInt(24)] = data[ResourceAccess.GetInt(49)];
        data[ResourceAccess.GetInt(49)] = saved;
        saved = data[ResourceAccess.GetInt(50)];
        data[ResourceAccess.GetInt(50)] = data[ResourceAccess.GetInt(47)];
        data[ResourceAccess.GetInt(47)] = data[ResourceAccess.GetInt(42)];
        data[ResourceAccess.GetInt(42)] = data[ResourceAccess.GetInt(11)];
        data[ResourceAccess.GetInt(11)] = saved;
    }

    /// <summary>
    /// Uses the same positions as Permute but runs both four-byte cycles in the opposite direction,
    /// and the swaps undo themselves. Any change to the positions in Permute must be mirrored here.
    /// </summary>
    private void InversePermute(ref byte[] data)
    {
        byte saved = data[ResourceAccess.GetInt(4)];
        data[ResourceAccess.GetInt(4)] = data[ResourceAccess.GetInt(48)];
        data[ResourceAccess.GetInt(48)] = data[ResourceAccess.GetInt(43)];
        data[ResourceAccess.GetInt(43)] = data[ResourceAccess.GetInt(10)];
        data[ResourceAccess.GetInt(10)] = saved;
        saved = data[ResourceAccess.GetInt(3)];
        data[ResourceAccess.GetInt(3)] = data[ResourceAccess.GetInt(46)];
        data[ResourceAccess.GetInt(46)] = saved;
        saved = data[ResourceAccess.GetInt(24)];
        data[ResourceAccess.GetInt(24)] = data[ResourceAccess.GetInt(49)];
        data[ResourceAccess.GetInt(49)] = saved;
        saved = data[ResourceAccess.GetInt(50)];
        data[ResourceAccess.GetInt(50)] = data[ResourceAccess.GetInt(11)];
        data[ResourceAccess.GetInt(11)] = data[ResourceAccess.GetInt(42)];
        data[ResourceAccess.GetInt(42)] = data[ResourceAccess.GetInt(47)];
        data[ResourceAccess.GetInt(47)] = saved;
    }

    /// <summary>
    /// Shifts value left by one step of the field. When value reaches the threshold, the bit that
    /// would fall off the byte is replaced by XORing in the reduction byte. The cast keeps only the
    /// low byte.
    /// </summary>
    private byte ShiftAndReduce(byte value, byte reduction = ReductionByte)
    {
        if (value < ResourceAccess.GetInt(5))
            return (byte)(value << ResourceAccess.GetInt(4));
        return (byte)((value << ResourceAccess.GetInt(4)) ^ reduction);
    }

    /// <summary>
    /// Builds the product from shifted copies of value, each chosen by a test on factor. Bits above
    /// the low byte are then folded back through reductionTable.
    /// </summary>
    private byte MultiplyInField(byte value, byte factor)
    {
        int product = value << ResourceAccess.GetInt(11);
        if (factor != ResourceAccess.GetInt(49))
            product ^= value;
        if (factor > ResourceAccess.GetInt(44))
            product ^= value << ResourceAccess.GetInt(3);
        if ((factor & ResourceAccess.GetInt(3)) > ResourceAccess.GetInt(1))
            product ^= value << ResourceAccess.GetInt(4);
        var reduction = reductionTable[product >> ResourceAccess.GetInt(6)];
        if (reduction != 0) return (byte)(product ^ reduction);
        return (byte)product;
    }

    /// <summary>
    /// Each output byte of a column is the ShiftAndReduce of one input byte, XOR the ShiftAndReduce
    /// of the next input byte XOR that byte itself, XOR the remaining two bytes. The roles rotate
    /// by one position for each output row.
    /// </summary>
    private void Mix(ref byte[] data)
    {
        // Outputs are collected in a scratch array because every output reads all four input bytes
        // of the column; writing back in place would corrupt the later outputs.
        byte[] mixed = new byte[ResourceAccess.GetInt(12)];
        for (int column = ResourceAccess.GetInt(1); column < ResourceAccess.GetInt(12); column += ResourceAccess.GetInt(4))
        {
            int offset = column * ResourceAccess.GetInt(12);
            byte polynomial = (byte)ResourceAccess.GetInt(69);
            mixed[ResourceAccess.GetInt(1)] = (byte)
                (ShiftAndReduce(data[offset], polynomial)
                ^ (ShiftAndReduce(data[offset + ResourceAccess.GetInt(4)], polynomial) ^ data[offset + ResourceAccess.GetInt(4)])
                ^ data[offset + ResourceAccess.GetInt(3)]
                ^ data[offset + ResourceAccess.GetInt(11)]
                );
            mixed[ResourceAccess.GetInt(4)] = (byte)
                (ShiftAndReduce(data[offset + ResourceAccess.GetInt(4)], polynomial)
                ^ (ShiftAndReduce(data[offset + ResourceAccess.GetInt(3)], polynomial) ^ data[offset + ResourceAccess.GetInt(3)])
                ^ data[offset + ResourceAccess.GetInt(11)]
                ^ data[offset]
                );
            mixed[ResourceAccess.GetInt(3)] = (byte)
                (ShiftAndReduce(data[offset + ResourceAccess.GetInt(3)], polynomial)
                ^ (ShiftAndReduce(data[offset + ResourceAccess.GetInt(11)], polynomial) ^ data[offset + ResourceAccess.GetInt(11)])
                ^ data[offset]
                ^ data[offset + ResourceAccess.GetInt(4)]
                );
            mixed[ResourceAccess.GetInt(11)] = (byte)
                (ShiftAndReduce(data[offset + ResourceAccess.GetInt(11)], polynomial)
                ^ (ShiftAndReduce(data[offset], polynomial) ^ data[offset])
                ^ data[offset + ResourceAccess.GetInt(4)]
                ^ data[offset + ResourceAccess.GetInt(3)]
                );
            System.Array.Copy(mixed, ResourceAccess.GetInt(1), data, offset, ResourceAccess.GetInt(12));
        }
    }

    /// <summary>
    /// Each output byte is the XOR of four MultiplyInField products. The coefficient window start
    /// moves as index advances, so each row uses a rotated set of coefficients. A scratch array is
    /// used for the same reason as in Mix.
    /// </summary>
    private void InverseMix(ref byte[] data)
    {
        byte[] mixed = new byte[ResourceAccess.GetInt(12)];
        for (int column = ResourceAccess.GetInt(1); column < ResourceAccess.GetInt(12); column += ResourceAccess.GetInt(4))
        {
            int offset = column * ResourceAccess.GetInt(12);
            for (int index = ResourceAccess.GetInt(1); index < ResourceAccess.GetInt(12); index += ResourceAccess.GetInt(4))
            {
                int start = ResourceAccess.GetInt(11) - index;
                mixed[index] = (byte)
                    (MultiplyInField(data[offset], inverseMixCoefficients[start])
                    ^ MultiplyInField(data[offset + ResourceAccess.GetInt(4)], inverseMixCoefficients[start + ResourceAccess.GetInt(4)])
                    ^ MultiplyInField(data[offset + ResourceAccess.GetInt(3)], inverseMixCoefficients[start + ResourceAccess.GetInt(3)])
                    ^ MultiplyInField(data[offset + ResourceAccess.GetInt(11)], inverseMixCoefficients[start + ResourceAccess.GetInt(11)])
                    );
            }
            System.Array.Copy(mixed, ResourceAccess.GetInt(1), data, offset, ResourceAccess.GetInt(12));
        }
    }

    /// <summary>
    /// Copying input into output first lets the caller pass the same array as both, as Encrypt
    /// does. The first round key is XORed in before any round runs.
    /// </summary>
    private int EncryptBlock(byte[] input, ref byte[] output)
    {
        int result = ResourceAccess.GetInt(1);
        input.CopyTo(output, ResourceAccess.GetInt(1));
        for (int index = ResourceAccess.GetInt(1); index < ResourceAccess.GetInt(29); index += ResourceAccess.GetInt(4))
        {
            output[index] ^= RoundKeys[ResourceAccess.GetInt(1)][index];
        }

        for (int round = ResourceAccess.GetInt(1); round < ResourceAccess.GetInt(46); round += ResourceAccess.GetInt(4))
        {
            for (int index = ResourceAccess.GetInt(1); index < ResourceAccess.GetInt(29); index += ResourceAccess.GetInt(4))
            {
                output[index] = substitutionBox[output[index]];
            }
            Permute(ref output);
            // The mix step is skipped once round reaches the threshold, and DecryptBlock mirrors
            // this by skipping InverseMix on its first pass.
            if (round < ResourceAccess.GetInt(43))
                Mix(ref output);
            for (int index = ResourceAccess.GetInt(1); index < ResourceAccess.GetInt(29); index += ResourceAccess.GetInt(4))
            {
                // Round r uses the key in slot r plus one step, since slot zero was consumed
                // before the loop. result ends up as the last index written; Encrypt discards it.
                output[index] ^= RoundKeys[round + ResourceAccess.GetInt(4)][index];
                result = index;
            }
        }

        return result;
    }

    private int DecryptBlock(byte[] input, ref byte[] output)
    {
        int result = ResourceAccess.GetInt(1);
        input.CopyTo(output, ResourceAccess.GetInt(1));

        // Round keys are taken from the end of the table backwards, undoing EncryptBlock's steps
        // in reverse order: key, then mix, then permutation, then substitution.
        for (int round = ResourceAccess.GetInt(1); round < ResourceAccess.GetInt(46); round += ResourceAccess.GetInt(4))
        {
            for (int index = ResourceAccess.GetInt(1); index < ResourceAccess.GetInt(29); index += ResourceAccess.GetInt(4))
            {
                output[index] ^= RoundKeys[ResourceAccess.GetInt(46) - round][index];
            }
            if (round > ResourceAccess.GetInt(1)) InverseMix(ref output);
            InversePermute(ref output);
            for (int index = ResourceAccess.GetInt(1); index < ResourceAccess.GetInt(29); index += ResourceAccess.GetInt(4))
            {
                output[index] = inverseSubstitutionBox[output[index]];
            }
        }
        // Removes the whitening key that EncryptBlock added first.
        for (int index = ResourceAccess.GetInt(1); index < ResourceAccess.GetInt(29); index += ResourceAccess.GetInt(4))
        {
            output[index] ^= RoundKeys[ResourceAccess.GetInt(1)][index];
        }
        return result;
    }

    /// <summary>
    /// Null arrays, an output shorter than the input, or an input of the rejected length return a
    /// sentinel from ResourceAccess without writing anything.
    /// </summary>
    public int Encrypt(byte[] input, ref byte[] output)
    {
        if (input == null) return ResourceAccess.GetInt(1);
        if (output == null) return ResourceAccess.GetInt(1);

        if (output.Length < input.Length) return ResourceAccess.GetInt(1);
        if (input.Length == ResourceAccess.GetInt(1)) return ResourceAccess.GetInt(1);

        int remainder = input.Length % ResourceAccess.GetInt(29);
        // For this capacity check, a partial trailing block counts as a whole block. For example,
        // with block size B and an input of 2B+3 bytes, three blocks of output space are required.
        int blockCount = input.Length / ResourceAccess.GetInt(29) + (remainder > ResourceAccess.GetInt(1) ? 1 : 0);
        if (output.Length / ResourceAccess.GetInt(29) < blockCount) return ResourceAccess.GetInt(1);
        // blockCount is recomputed to count only full blocks. In the 2B+3 example it becomes 2,
        // and the tail is handled after the loop.
        blockCount = input.Length / ResourceAccess.GetInt(29);
        byte[] block = new byte[ResourceAccess.GetInt(29)];
        int offset = ResourceAccess.GetInt(1);
        for (int blockIndex = ResourceAccess.GetInt(1); blockIndex < blockCount; blockIndex += ResourceAccess.GetInt(4))
        {
            offset = blockIndex * ResourceAccess.GetInt(29);
            System.Array.Copy(input, offset, block, ResourceAccess.GetInt(1), ResourceAccess.GetInt(29));
            // Each block is encrypted in the scratch array in place, then copied to the same
            // offset in output.
            EncryptBlock(block, ref block);
            System.Array.Copy(block, ResourceAccess.GetInt(1), output, offset, ResourceAccess.GetInt(29));
        }
        if (remainder > ResourceAccess.GetInt(1))
        {
            offset = blockCount * ResourceAccess.GetInt(29);
            System.Array.Copy(input, offset, block, ResourceAccess.GetInt(1), remainder);
            // Positions after the copied tail bytes are filled with a constant before encryption.
            // In the example, the tail is written at offset 2B and the method returns 3B.
            for (int index = remainder; index < ResourceAccess.GetInt(29); index += ResourceAccess.GetInt(4))
                block[index] = (byte)ResourceAccess.GetInt(1);
            EncryptBlock(block, ref block);
            System.Array.Copy(block, ResourceAccess.GetInt(1), output, offset, ResourceAccess.GetInt(29));
        }
        // Returns the end of the last block written, which is the number of output bytes used.
        return offset + ResourceAccess.GetInt(29);
    }

    public int Decrypt(byte[] input, ref byte[] output)
    {
        if (input == null) return ResourceAccess.GetInt(1);
        if (output == null) return ResourceAccess.GetInt(1);

        // Only whole blocks are decrypted. Trailing bytes that do not fill a block are ignored,
        // and padding added by Encrypt is not removed.
        int blockCount = input.Length / ResourceAccess.GetInt(29);
        if (output.Length / ResourceAccess.GetInt(29) < blockCount) return ResourceAccess.GetInt(1);
        byte[] block = new byte[ResourceAccess.GetInt(29)];
        int offset = ResourceAccess.GetInt(1);
        for (int blockIndex = ResourceAccess.GetInt(1); blockIndex < blockCount; blockIndex += ResourceAccess.GetInt(4))
        {
            offset = blockIndex * ResourceAccess.GetInt(29);
            System.Array.Copy(input, offset, block, ResourceAccess.GetInt(1), ResourceAccess.GetInt(29));
            DecryptBlock(block, ref block);
            System.Array.Copy(block, ResourceAccess.GetInt(1), output, offset, ResourceAccess.GetInt(29));
        }
        // Counts decrypted bytes including any padding that was in the last block.
        return blockCount * ResourceAccess.GetInt(29);
    }

}
