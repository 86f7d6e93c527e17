/*
 * xUnit tests that pin CAjrCsExt's routines to fixed results on the ASCII input "123456789":
 * overlapping memory copy, CRC and byte-sum calculation, appending and checking, and the three
 * writers. Each Set/Chk pair appends into CheckInput's spare zero bytes, checks the whole buffer,
 * then corrupts one byte so the check must fail. Writers run against a temporary file through
 * Written, which also asserts that each returns the data length.
 */
using System.IO;
using System.Text;
using Xunit;

namespace Zentanor.AjrCsExt.Tests
{
	public unsafe class CAjrCsExtTests
	{
		private delegate void SetCrcFn(void* p, int len, int ini);
		private delegate bool ChkCrcFn(void* p, int len, int ini);
		private delegate uint SetSumFn(void* p, int len);
		private delegate bool ChkSumFn(void* p, int len);
		private delegate uint WriteFn(int h, void* p, int len);

		/// <summary>
		/// The ASCII bytes of "123456789", the usual check input, followed by extra zero bytes.
		/// </summary>
		private static byte[] CheckInput(int extra) { byte[] b = new byte[9 + extra]; Encoding.ASCII.GetBytes("123456789", 0, 9, b, 0); return b; }

		[Fact]
		public void MemCopyCopiesOverlappingRangesInBothDirections()
		{
			byte[] up = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, down = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
			// up copies into a higher overlapping range and down into a lower one; up[4..7] must
			// become 2,3,4,5, not a repeated 0,1, so source bytes are read before being
			// overwritten.
			fixed (byte* u = up) fixed (byte* d = down) { CAjrCsExt.MemCopy(u + 2, u, 6); CAjrCsExt.MemCopy(d, d + 2, 6); }
			Assert.Equal(new byte[] { 0, 1, 0, 1, 2, 3, 4, 5, 8, 9 }, up);
			Assert.Equal(new byte[] { 2, 3, 4, 5, 6, 7, 6, 7, 8, 9 }, down);
		}

		[Fact]
		public void CrcIsCalculatedAppendedAndCheckedAndAFlippedBitFails()
		{
			byte[] b = CheckInput(2);
			fixed (byte* p = b)
			{
				Assert.Equal(0x29B1, CAjrCsExt.CalcCrcItL(p, 9, 0xFFFF));
				CAjrCsExt.SetCrcItL(p, 11, 0xFFFF);
				// The 0x29B1 result is stored low byte first after the nine data bytes, so the
				// big-endian check rejects the same buffer.
				Assert.Equal(new byte[] { 0xB1, 0x29 }, new[] { b[9], b[10] });
				Assert.True(CAjrCsExt.ChkCrcItL(p, 11, 0xFFFF));
				Assert.False(CAjrCsExt.ChkCrcItL_BE(p, 11, 0xFFFF));
				// Flipping bit 0 of '5' must make the stored CRC mismatch.
				b[4] ^= 0x01;
				Assert.False(CAjrCsExt.ChkCrcItL(p, 11, 0xFFFF));
			}
		}

		[Fact]
		public void EachCrcCalculatorGivesItsKnownValueOf123456789()
		{
			fixed (byte* p = CheckInput(0))
			{
				Assert.Equal(0x31C3, CAjrCsExt.CalcCrcItL(p, 9, 0));
				Assert.Equal(0x6F91, CAjrCsExt.CalcCrcItR(p, 9, 0xFFFF));
				Assert.Equal(0xFEE8, CAjrCsExt.CalcCrc16L(p, 9, 0));
				Assert.Equal(0x4B37, CAjrCsExt.CalcCrc16R(p, 9, 0xFFFF));
			}
		}

		[Fact]
		public void EachRemainingSetCrcWritesItsByteOrderThatOnlyItsOwnChkAcceptsAndAFlippedBitFails()
		{
			// Each row gives the Set routine, its own Chk, the opposite-byte-order Chk that must
			// reject the result, the initial value, the expected CRC and whether it is stored high
			// byte first.
			var rows = new (SetCrcFn set, ChkCrcFn chk, ChkCrcFn other, int ini, int crc, bool be)[]
			{
				(CAjrCsExt.SetCrcItL_BE, CAjrCsExt.ChkCrcItL_BE, CAjrCsExt.ChkCrcItL, 0, 0x31C3, true),
				(CAjrCsExt.SetCrcItR, CAjrCsExt.ChkCrcItR, CAjrCsExt.ChkCrcItR_BE, 0, 0x2189, false),
				(CAjrCsExt.SetCrcItR_BE, CAjrCsExt.ChkCrcItR_BE, CAjrCsExt.ChkCrcItR, 0, 0x2189, true),
				(CAjrCsExt.SetCrc16L, CAjrCsExt.ChkCrc16L, CAjrCsExt.ChkCrc16L_BE, 0xFFFF, 0xAEE7, false),
				(CAjrCsExt.SetCrc16L_BE, CAjrCsExt.ChkCrc16L_BE, CAjrCsExt.ChkCrc16L, 0xFFFF, 0xAEE7, true),
				(CAjrCsExt.SetCrc16R, CAjrCsExt.ChkCrc16R, CAjrCsExt.ChkCrc16R_BE, 0, 0xBB3D, false),
				(CAjrCsExt.SetCrc16R_BE, CAjrCsExt.ChkCrc16R_BE, CAjrCsExt.ChkCrc16R, 0, 0xBB3D, true),
			};
			foreach (var r in rows)
			{
				byte[] b = CheckInput(2);
				// For example 0xAEE7 gives lo 0xE7 and hi 0xAE, expected at b[9], b[10] as E7 AE
				// unless the row is big-endian.
				byte lo = (byte)r.crc, hi = (byte)(r.crc >> 8);
				fixed (byte* p = b)
				{
					r.set(p, 11, r.ini);
					Assert.Equal(r.be ? new[] { hi, lo } : new[] { lo, hi }, new[] { b[9], b[10] });
					Assert.True(r.chk(p, 11, r.ini));
					Assert.False(r.other(p, 11, r.ini));
					b[4] ^= 0x01;
					Assert.False(r.chk(p, 11, r.ini));
				}
			}
		}

		[Fact]
		public void ByteSumIsCalculatedAppendedUntruncatedAndChecked()
		{
			byte[] b = CheckInput(1);
			fixed (byte* p = b)
			{
				Assert.Equal(0xDD, CAjrCsExt.CalcByteSum(p, 9));
				// The bytes 0x31 to 0x39 sum to 0x1DD; SetByteSum returns that whole sum but
				// stores only the low byte 0xDD in b[9].
				Assert.Equal(0x1DDu, CAjrCsExt.SetByteSum(p, 10));
				Assert.Equal(0xDD, b[9]);
				Assert.True(CAjrCsExt.ChkByteSum(p, 10));
				b[9]++;
				Assert.False(CAjrCsExt.ChkByteSum(p, 10));
			}
		}

		[Fact]
		public void EachByteSumKindGivesItsOwnValueOf123456789()
		{
			fixed (byte* p = CheckInput(0))
			{
				// With the plain sum 0x1DD, 0x22 is the low byte of its complement, 0x23 of its
				// negation, and 0x31 the XOR of all nine bytes.
				Assert.Equal(0x22, CAjrCsExt.CalcByteSumN(p, 9));
				Assert.Equal(0x23, CAjrCsExt.CalcByteSumS(p, 9));
				Assert.Equal(0x31, CAjrCsExt.CalcByteSumX(p, 9));
			}
		}

		[Fact]
		public void EachSetByteSumReturnsTheWholeValueThatOnlyItsChkAcceptsAndAByteOffByOneFails()
		{
			// Expected returns are whole 32-bit values: 0xFFFFFE22 is ~0x1DD and 0xFFFFFE23 is
			// -0x1DD, while the XOR stays 0x31.
			var rows = new (SetSumFn set, ChkSumFn chk, uint sum)[]
			{
				(CAjrCsExt.SetByteSumN, CAjrCsExt.ChkByteSumN, 0xFFFFFE22),
				(CAjrCsExt.SetByteSumS, CAjrCsExt.ChkByteSumS, 0xFFFFFE23),
				(CAjrCsExt.SetByteSumX, CAjrCsExt.ChkByteSumX, 0x31),
			};
			foreach (var r in rows)
			{
				byte[] b = CheckInput(1);
				fixed (byte* p = b)
				{
					Assert.Equal(r.sum, r.set(p, 10));
					Assert.Equal((byte)r.sum, b[9]);
					Assert.True(r.chk(p, 10));
					Assert.False(CAjrCsExt.ChkByteSum(p, 10));
					b[9]--;
					Assert.False(r.chk(p, 10));
				}
			}
		}

		/// <summary>
		/// Hands a temporary file's descriptor to the writer, as the port or window handle, and
		/// returns what it wrote there.
		/// </summary>
		private static byte[] Written(WriteFn write, byte[] data)
		{
			string path = Path.GetTempFileName();
			try
			{
				using (var fs = new FileStream(path, FileMode.Create))
				fixed (byte* p = data)
					Assert.Equal((uint)data.Length, write((int)fs.SafeFileHandle.DangerousGetHandle(), p, data.Length));
				// Read back only after the using block has disposed the stream, since the writer
				// wrote through the raw handle rather than through fs.
				return File.ReadAllBytes(path);
			}
			finally { File.Delete(path); }
		}

		[Fact]
		public void SendBinDataWritesTheBytesAsTheyAre()
		{
			byte[] data = { 0x31, 0x10, 0x00, 0xFF };
			Assert.Equal(data, Written(CAjrCsExt.SendBinData, data));
		}

		[Fact]
		public void SendPacketWritesOneFrameWithEachDleDoubled()
		{
			// Expected frame: a 10 02 header, each 0x10 in the data sent twice, then a 10 03
			// trailer.
			Assert.Equal(new byte[] { 0x10, 0x02, 0x31, 0x10, 0x10, 0x00, 0xFF, 0x10, 0x03 }, Written(CAjrCsExt.SendPacket, new byte[] { 0x31, 0x10, 0x00, 0xFF }));
		}

		[Fact]
		public void VthHexDumpWrites16BytesALineWithTheirCharacters()
		{
			byte[] data = new byte[20];
			Encoding.ASCII.GetBytes("0123456789abcdef", 0, 16, data, 0);
			data[16] = 0x20; data[17] = 0x7E; data[18] = 0x1F; data[19] = 0x7F;
			// Offsets are four hex digits, bytes outside 0x20 to 0x7E show as '.', and the short
			// last line's characters follow two spaces without padding to full width.
			Assert.Equal("0000: 30 31 32 33 34 35 36 37 38 39 61 62 63 64 65 66  0123456789abcdef\n0010: 20 7E 1F 7F   ~..\n",
				Encoding.ASCII.GetString(Written(CAjrCsExt.VthHexDump, data)));
		}

		[Fact]
		public void EachWriterGivesZeroOnABadDescriptor()
		{
			byte* p = stackalloc byte[1];
			// A handle of -1 must make each writer return 0.
			Assert.Equal(0u, CAjrCsExt.SendBinData(-1, p, 1));
			Assert.Equal(0u, CAjrCsExt.SendPacket(-1, p, 1));
			Assert.Equal(0u, CAjrCsExt.VthHexDump(-1, p, 1));
		}
	}
}
