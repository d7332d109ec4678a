/// <summary>
/// A node of a Huffman decoding tree: IsLeaf marks a leaf, whose Symbol is the decoded symbol; an
/// inner node goes to Zero on a 0 bit and to One on a 1 bit.
/// </summary>
internal sealed class HuffmanNode
{
	public bool IsLeaf;

	public int Symbol;

	public HuffmanNode Zero;

	public HuffmanNode One;
}

/// <summary>
/// The decoding trees of one block: Literals for literals and lengths, Distances for distances.
/// </summary>
internal sealed class HuffmanTree
{
	public HuffmanNode Literals;

	public HuffmanNode Distances;
}

/// <summary>
/// The fixed tables of DEFLATE (RFC 1951, 3.2.5 to 3.2.7) and the building of canonical Huffman
/// decoding trees.
/// </summary>
internal static class DeflateTables
{
	/// <summary>
	/// Order in which the code-length code lengths are sent.
	/// </summary>
	public static readonly int[] CodeLengthOrder = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

	/// <summary>
	/// Base distance and extra bits of distance codes 0-29.
	/// </summary>
	public static readonly int[] DistanceBase = { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };

	public static readonly int[] DistanceExtra = { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };

	private static readonly int[] lengthBase = { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };

	private static readonly int[] lengthExtra = { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };

	/// <summary>
	/// The fixed trees: literals 0-143 take 8 bits, 144-255 take 9, 256-279 take 7 and 280-287
	/// take 8; the 30 distance codes take 5 bits each.
	/// </summary>
	public static readonly HuffmanTree FixedTrees = BuildTrees(MakeCodes(FixedLengths(288, 144, 8, 256, 9, 280, 7, 288, 8)), MakeCodes(FixedLengths(30, 30, 5)));

	private static int[] FixedLengths(int count, params int[] runs)
	{
		int[] lengths = new int[count];
		int symbol = 0;
		for (int i = 0; i < runs.Length; i += 2)
		{
			while (symbol < runs[i])
			{
				lengths[symbol++] = runs[i + 1];
			}
		}
		return lengths;
	}

	/// <summary>
	/// Base length and extra bits of length symbol 257-285.
	/// </summary>
	public static void GetLength(int symbol, out int baseLength, out int extraBits)
	{
		baseLength = lengthBase[symbol - 257];
		extraBits = lengthExtra[symbol - 257];
	}

	public static HuffmanTree BuildTrees(HuffmanCode[] literals, HuffmanCode[] distances)
	{
		return new HuffmanTree { Literals = BuildTree(literals), Distances = BuildTree(distances) };
	}

	/// <summary>
	/// Makes the codes of the given lengths, indexed by symbol.
	/// </summary>
	public static HuffmanCode[] MakeCodes(int[] lengths)
	{
		HuffmanCode[] codes = new HuffmanCode[lengths.Length];
		for (int i = 0; i < lengths.Length; i++)
		{
			codes[i].Length = lengths[i];
		}
		AssignCodes(codes);
		return codes;
	}

	/// <summary>
	/// Gives each code of non-zero Length its canonical code in Symbol (RFC 1951, 3.2.2): shorter
	/// codes come first, and codes of one length follow the symbol order.
	/// </summary>
	public static void AssignCodes(HuffmanCode[] codes)
	{
		int[] lengthCount = new int[16];
		foreach (HuffmanCode code in codes)
		{
			lengthCount[code.Length]++;
		}
		lengthCount[0] = 0;
		int[] nextCode = new int[16];
		for (int bits = 1; bits < 16; bits++)
		{
			nextCode[bits] = (nextCode[bits - 1] + lengthCount[bits - 1]) << 1;
		}
		for (int i = 0; i < codes.Length; i++)
		{
			if (codes[i].Length > 0)
			{
				codes[i].Code = nextCode[codes[i].Length]++;
			}
		}
	}

	/// <summary>
	/// Builds the decoding tree of codes made by AssignCodes; the first bit read is the code's
	/// highest.
	/// </summary>
	public static HuffmanNode BuildTree(HuffmanCode[] codes)
	{
		HuffmanNode root = new HuffmanNode();
		for (int i = 0; i < codes.Length; i++)
		{
			HuffmanNode node = root;
			for (int bit = codes[i].Length - 1; bit >= 0; bit--)
			{
				if (((codes[i].Code >> bit) & 1) > 0)
				{
					node = node.One ?? (node.One = new HuffmanNode());
				}
				else
				{
					node = node.Zero ?? (node.Zero = new HuffmanNode());
				}
			}
			if (node != root)
			{
				node.IsLeaf = true;
				node.Symbol = i;
			}
		}
		return root;
	}
}
