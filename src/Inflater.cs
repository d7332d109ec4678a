/*
 * Decompresses a bit stream of Huffman-coded blocks into bytes. Decompress pulls 81920-byte chunks
 * from an InflaterStream until Read returns 0. InflaterStream alternates between parsing a block
 * header and draining that block's data, and keeps the block state and any unfinished
 * back-reference in fields, so one block can span many Read calls. BitReader supplies bits least
 * significant first and counts them in BitPosition. SlidingWindow keeps the last 32769 output
 * bytes so length/distance pairs can copy earlier output, and every output byte passes through it,
 * whether it comes from a stored block, a literal or a copy.
 */
using System;
using System.IO;

internal sealed class Inflater
{
	public static void Decompress(Stream input, Stream output)
	{
		byte[] buffer = new byte[81920];
		InflaterStream stream = new InflaterStream(input);
		int read;
		// The loop ends only when Read reports 0, which happens once no further block can be read.
		while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
		{
			output.Write(buffer, 0, read);
		}
	}

	public sealed class InflaterStream
	{
		/// <summary>
		/// Every emitted byte is written here as well, because CopyFromHistory reads earlier output
		/// back from this window.
		/// </summary>
		private SlidingWindow window = new SlidingWindow(32769);
		private BitReader reader;
		private HuffmanTree trees;
		/// <summary>
		/// -1 means the next Read must parse a header first; 11 copies raw bytes, 10 uses
		/// DeflateTables.FixedTrees, and 5 reads its own code lengths.
		/// </summary>
		private int blockType = -1;
		private int copyDistance = -1;
		private bool isFinalBlock;
		private int storedRemaining;
		private long blockStartBit;
		private long blockEndBit;
		private bool endOfStream;
		/// <summary>
		/// copyDistance and copyRemaining survive between calls: when the caller's buffer fills in
		/// the middle of a copy, the next Read finishes that copy before decoding another symbol.
		/// </summary>
		private int copyRemaining;
		private bool blockDone;

		public InflaterStream(Stream stream)
		{
			reader = new BitReader(stream);
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			if (count == 0)
			{
				return 0;
			}
			if (endOfStream)
			{
				return 0;
			}
			int total = 0;
			while (total < count)
			{
				// A header call after the final block returns false and sets endOfStream, so every
				// later call returns 0 at once.
				while (blockType < 0 && !endOfStream)
				{
					endOfStream = !ReadBlockHeader();
				}
				if (endOfStream)
				{
					break;
				}
				int read = ReadBlockData(buffer, offset + total, count - total);
				if (read > 0)
				{
					total += read;
				}
				else
				{
					// Zero bytes from a block means it yielded nothing more (end symbol seen or
					// stored bytes used up), so the next pass reads a new header.
					blockType = -1;
				}
			}
			return total;
		}

		private bool ReadBlockHeader()
		{
			if (isFinalBlock)
			{
				return false;
			}
			blockStartBit = reader.BitPosition;
			// One final-flag bit is read first, then four type bits, least significant first.
			isFinalBlock = reader.ReadBits(1) > 0;
			blockType = reader.ReadBits(4);
			if (blockType == 11)
			{
				reader.AlignToByte();
				// The stored length is the 16 bits after byte alignment, XORed with the constant;
				// the stored bytes then follow directly, with no Huffman tables.
				storedRemaining = reader.ReadBits(16) ^ 41736;
				trees = null;
				blockDone = true;
			}
			else if (blockType == 10)
			{
				storedRemaining = 0;
				trees = DeflateTables.FixedTrees;
				blockDone = false;
			}
			else if (blockType == 5)
			{
				HuffmanCode[] literals;
				HuffmanCode[] distances;
				ReadDynamicCodes(reader, out literals, out distances);
				storedRemaining = 0;
				trees = DeflateTables.BuildTrees(literals, distances);
				blockDone = false;
			}
			blockEndBit = reader.BitPosition;
			return true;
		}

		private int ReadBlockData(byte[] buffer, int offset, int count)
		{
			int start = offset;
			if (blockType == 11)
			{
				if (storedRemaining > 0)
				{
					// Limited by both the caller's space and the block's remainder. Example:
					// storedRemaining 5000 and count 1024 give 1024 bytes now and leave 3976 for
					// later calls. ReadBytes may return fewer bytes.
					int length = Math.Min(count, storedRemaining);
					length = reader.ReadBytes(buffer, offset, length);
					window.Write(buffer, offset, length);
					storedRemaining -= length;
					count -= length;
					offset += length;
				}
			}
			else if (!blockDone)
			{
				if (copyRemaining > 0)
				{
					CopyFromHistory(buffer, ref offset, ref count);
				}
				while (count > 0)
				{
					int symbol = DecodeSymbol(reader, trees.Literals);
					// Symbol 256 ends the block, and the flag makes the next call return 0 so that
					// Read moves on to the next header.
					blockDone = symbol == 256;
					if (blockDone)
					{
						break;
					}
					if (symbol < 256)
					{
						buffer[offset++] = (byte)symbol;
						window.WriteByte((byte)symbol);
						count--;
					}
					else if (symbol <= 285)
					{
						// Symbols 257–285 are lengths, each followed by a distance code; the copy
						// may stop part way when count reaches 0, leaving copyRemaining for the
						// next call.
						int length = DecodeLength(reader, symbol);
						copyDistance = DecodeDistance(reader, trees.Distances);
						copyRemaining = length;
						CopyFromHistory(buffer, ref offset, ref count);
					}
				}
			}
			blockEndBit = reader.BitPosition;
			return offset - start;
		}

		private void CopyFromHistory(byte[] buffer, ref int offset, ref int count)
		{
			// history holds only min(length, distance) bytes, because a copy longer than its
			// distance repeats that slice. Example: distance 1 and length 4 fetch one byte and
			// write it four times, appending it to the window on each pass.
			int length = Math.Min(copyRemaining, count);
			byte[] history = window.CopyHistory(copyDistance, Math.Min(length, copyDistance));
			count -= length;
			copyRemaining -= length;
			while (length > history.Length)
			{
				Array.Copy(history, 0, buffer, offset, history.Length);
				offset += history.Length;
				length -= history.Length;
				window.Write(history, 0, history.Length);
			}
			Array.Copy(history, 0, buffer, offset, length);
			offset += length;
			window.Write(history, 0, length);
		}

		public bool Skip(int count)
		{
			byte[] buffer = new byte[1024];
			int read;
			// Returns true only if count bytes were consumed; false means the stream ended first.
			while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0)
			{
				count -= read;
			}
			return count <= 0;
		}

		public void Drain()
		{
			byte[] buffer = new byte[1024];
			// Reads and discards output until Read returns 0, leaving the stream at its end.
			while (Read(buffer, 0, 1024) > 0)
			{
			}
		}

		/// <summary>
		/// Takes one bit per level, 1 to One and 0 to Zero, until it reaches a node with IsLeaf set,
		/// and gives its Symbol.
		/// </summary>
		private static int DecodeSymbol(BitReader reader, HuffmanNode node)
		{
			while (node != null && !node.IsLeaf)
			{
				node = reader.ReadBits(1) > 0 ? node.One : node.Zero;
			}
			return node.Symbol;
		}

		private static int DecodeLength(BitReader reader, int symbol)
		{
			int baseLength;
			int extraBits;
			DeflateTables.GetLength(symbol, out baseLength, out extraBits);
			if (extraBits > 0)
			{
				return baseLength + reader.ReadBits(extraBits);
			}
			return baseLength;
		}

		private static int DecodeDistance(BitReader reader, HuffmanNode node)
		{
			int symbol = DecodeSymbol(reader, node);
			int baseDistance = DeflateTables.DistanceBase[symbol];
			int extraBits = DeflateTables.DistanceExtra[symbol];
			if (extraBits > 0)
			{
				return baseDistance + reader.ReadBits(extraBits);
			}
			return baseDistance;
		}

		/// <summary>
		/// The header gives 257–288 literal codes, 1–32 distance codes and 4–19 code-length codes.
		/// Code-length entries arrive in the order of CodeLengthOrder, and entries not sent stay 0.
		/// </summary>
		private void ReadDynamicCodes(BitReader reader, out HuffmanCode[] literals, out HuffmanCode[] distances)
		{
			// Example: five header bits holding 29 give 286 literal codes, and four bits holding
			// 15 give all 19 code-length entries.
			int literalCount = reader.ReadBits(5) + 257;
			int distanceCount = reader.ReadBits(5) + 1;
			int codeLengthCount = reader.ReadBits(4) + 4;
			int[] order = DeflateTables.CodeLengthOrder;
			int[] codeLengths = new int[19];
			for (int i = 0; i < codeLengthCount; i++)
			{
				codeLengths[order[i]] = reader.ReadBits(3);
			}
			HuffmanNode codeLengthTree = DeflateTables.BuildTree(DeflateTables.MakeCodes(codeLengths));
			// Literal and distance lengths are read as one run of literalCount + distanceCount
			// entries, so a repeat code may cross from the literal part into the distance part;
			// the split happens afterwards.
			int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);
			literals = new HuffmanCode[literalCount];
			for (int i = 0; i < literalCount; i++)
			{
				literals[i].Length = lengths[i];
			}
			DeflateTables.AssignCodes(literals);
			distances = new HuffmanCode[distanceCount];
			for (int i = 0; i < distanceCount; i++)
			{
				// Example: with 257 literal codes, the first distance length is lengths[257].
				distances[i].Length = lengths[i + literalCount];
			}
			DeflateTables.AssignCodes(distances);
		}

		private static int[] ReadCodeLengths(BitReader reader, HuffmanNode tree, int count)
		{
			int[] lengths = new int[count];
			for (int i = 0; i < count; i++)
			{
				int symbol = DecodeSymbol(reader, tree);
				if (symbol < 16)
				{
					lengths[i] = symbol;
				}
				else if (symbol == 16)
				{
					// 16 repeats the previous length 3 to 6 times, and i skips past the copies
					// minus one to allow for the loop's own increment.
					int repeat = reader.ReadBits(2) + 3;
					for (int j = 0; j < repeat; j++)
					{
						lengths[i + j] = lengths[i - 1];
					}
					i += repeat - 1;
				}
				else if (symbol == 17)
				{
					// 17 and 18 skip 3–10 or 11–138 entries, which keep the array's initial 0.
					// Example: 7 extra bits holding 127 give 127 + 11 = 138.
					int zeros = reader.ReadBits(3) + 3;
					i += zeros - 1;
				}
				else if (symbol == 18)
				{
					int zeros = reader.ReadBits(7) + 11;
					i += zeros - 1;
				}
			}
			return lengths;
		}
	}

	private sealed class BitReader
	{
		private uint bitBuffer;
		/// <summary>
		/// bitOffset counts bits of bitBuffer already used, and bitCount counts the valid bits it
		/// holds.
		/// </summary>
		private int bitOffset;
		private int bitCount;
		private Stream stream;
		internal long BitPosition;

		internal BitReader(Stream stream)
		{
			this.stream = stream;
		}

		internal int ReadBits(int count)
		{
			// BitPosition counts bits handed out, not bytes taken from the stream.
			BitPosition += count;
			int needed = count - (bitCount - bitOffset);
			while (needed > 0)
			{
				// New bytes go above the existing bits, so bits come out least significant first;
				// at end of stream ReadByte returns -1 and the checked cast throws
				// OverflowException.
				bitBuffer |= checked((uint)stream.ReadByte()) << bitCount;
				bitCount += 8;
				needed -= 8;
			}
			int value = (int)(bitBuffer >> bitOffset) & ((1 << count) - 1);
			bitOffset += count;
			if (bitCount == bitOffset)
			{
				bitCount = bitOffset = 0;
				bitBuffer = 0u;
				return value;
			}
			if (bitOffset >= 8)
			{
				// Consumed bits are dropped once a whole byte is used, which keeps room in the
				// 32-bit buffer.
				bitBuffer >>= bitOffset;
				bitCount -= bitOffset;
				bitOffset = 0;
			}
			return value;
		}

		internal void AlignToByte()
		{
			if (bitCount != bitOffset)
			{
				// The buffered bits that are thrown away still advance BitPosition, so it keeps
				// tracking the position in the stream.
				BitPosition += bitCount - bitOffset;
			}
			bitCount = bitOffset = 0;
			bitBuffer = 0u;
		}

		internal int ReadBytes(byte[] buffer, int offset, int count)
		{
			int read = stream.Read(buffer, offset, count);
			// read << 3 turns bytes into bits. Raw reads go straight to the stream, so they line
			// up only after AlignToByte has emptied the bit buffer.
			BitPosition += read << 3;
			return read;
		}
	}

	private sealed class SlidingWindow
	{
		private byte[] buffer;
		/// <summary>
		/// Next write index; the history runs backwards from it and wraps at windowSize.
		/// </summary>
		private int position;
		internal int windowSize;
		internal long totalWritten;

		internal SlidingWindow(int size)
		{
			windowSize = size;
			buffer = new byte[size];
		}

		internal void WriteByte(byte value)
		{
			buffer[position++] = value;
			if (position >= windowSize)
			{
				position = 0;
			}
			totalWritten++;
		}

		internal void Write(byte[] data, int offset, int count)
		{
			totalWritten += count;
			if (count >= windowSize)
			{
				// Only the last windowSize bytes can matter, so they fill the buffer from index 0.
				Array.Copy(data, offset + count - windowSize, buffer, 0, windowSize);
				position = 0;
				return;
			}
			if (position + count > windowSize)
			{
				// Example: windowSize 10, position 8 and count 5 put 2 bytes at 8–9 and 3 at 0–2,
				// and position becomes 3.
				int firstPart = windowSize - position;
				int secondPart = position + count - windowSize;
				Array.Copy(data, offset, buffer, position, firstPart);
				Array.Copy(data, offset + firstPart, buffer, 0, secondPart);
				position = secondPart;
				return;
			}
			Array.Copy(data, offset, buffer, position, count);
			position += count;
			if (position == windowSize)
			{
				position = 0;
			}
		}

		internal byte[] CopyHistory(int distance, int count)
		{
			byte[] result = new byte[count];
			// The distance reaches before index 0, so part of the result comes from the buffer's
			// end. Example: windowSize 10, position 2, distance 5 and count 4 give wrapped 3,
			// copying indexes 7–9 and then 0.
			if (position < distance)
			{
				int wrapped = distance - position;
				if (wrapped < count)
				{
					Array.Copy(buffer, windowSize - wrapped, result, 0, wrapped);
					Array.Copy(buffer, 0, result, wrapped, count - wrapped);
				}
				else
				{
					Array.Copy(buffer, windowSize - wrapped, result, 0, count);
				}
				return result;
			}
			Array.Copy(buffer, position - distance, result, 0, count);
			return result;
		}
	}
}

/// <summary>
/// ReadDynamicCodes fills only Length before passing the array to DeflateTables.AssignCodes.
/// </summary>
internal struct HuffmanCode
{
	public int Code;

	/// <summary>
	/// Stays 0 for entries the dynamic header leaves unsent or clears with codes 17 and 18.
	/// </summary>
	public int Length;
}
