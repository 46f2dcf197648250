/// <summary>
/// CRC-32 (the zip/PNG checksum: reflected polynomial 0xEDB88320, start and final xor 0xFFFFFFFF),
/// as the patch list gives it for each asset bundle.
/// </summary>
public static class CRC
{
	private static uint[] _table;

	private static uint[] Table
	{
		get
		{
			if (_table == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = ((c & 1) != 0) ? (0xEDB88320u ^ (c >> 1)) : (c >> 1);
					}
					table[n] = c;
				}
				_table = table;
			}
			return _table;
		}
	}

	/// <summary>CRC-32 of length bytes of buf from offset.</summary>
	public static uint CalculateDigest(byte[] buf, int offset, uint length)
	{
		uint[] table = Table;
		uint crc = 0xFFFFFFFFu;
		for (uint i = 0; i < length; i++)
		{
			crc = table[(crc ^ buf[offset + i]) & 0xFF] ^ (crc >> 8);
		}
		return crc ^ 0xFFFFFFFFu;
	}
}
