/*
 * Parses each command-line argument as one hex byte, runs the CAjrCsExt copy, CRC, byte-sum and
 * output routines over those bytes, and prints each result. The Set routines append their value to
 * padded copies of the data, and the matching Chk routines then verify those copies.
 */
using System;
using System.Globalization;

namespace Zentanor.AjrCsExt.Example
{
	/// <summary>
	/// Calls each job of CAjrCsExt once on the data bytes given as hex on the command line, such as
	/// 31 32 33, and sends the results to standard output (descriptor 1).
	/// </summary>
	public class Program
	{
		public static unsafe void Main(string[] args)
		{
			int len = args.Length;
			// crc has two spare bytes for the appended CRC and sum has one for the appended sum
			// byte; both are filled with copies of dat below.
			byte[] dat = new byte[len], crc = new byte[len + 2], sum = new byte[len + 1];
			for (int i = 0; i < len; i++) dat[i] = byte.Parse(args[i], NumberStyles.HexNumber);
			fixed (byte* p = dat) fixed (byte* c = crc) fixed (byte* s = sum)
			{
				CAjrCsExt.MemCopy(c, p, len);
				CAjrCsExt.MemCopy(s, p, len);
				Console.WriteLine("MemCopy: {0}", BitConverter.ToString(crc, 0, len));
				Console.WriteLine("CRC (ini 0): ItL {0:X4}, ItR {1:X4}, 16L {2:X4}, 16R {3:X4}", CAjrCsExt.CalcCrcItL(p, len, 0), CAjrCsExt.CalcCrcItR(p, len, 0), CAjrCsExt.CalcCrc16L(p, len, 0), CAjrCsExt.CalcCrc16R(p, len, 0));
				Console.WriteLine("Byte sum: {0:X2}, N {1:X2}, S {2:X2}, X {3:X2}", CAjrCsExt.CalcByteSum(p, len), CAjrCsExt.CalcByteSumN(p, len), CAjrCsExt.CalcByteSumS(p, len), CAjrCsExt.CalcByteSumX(p, len));
				CAjrCsExt.SetCrcItL(c, len + 2, 0);
				Console.WriteLine("SetCrcItL: {0}, ChkCrcItL: {1}", BitConverter.ToString(crc), CAjrCsExt.ChkCrcItL(c, len + 2, 0));
				uint set = CAjrCsExt.SetByteSum(s, len + 1);
				Console.WriteLine("SetByteSum: {0:X}, {1}, ChkByteSum: {2}", set, BitConverter.ToString(sum), CAjrCsExt.ChkByteSum(s, len + 1));
				Console.Write("SendBinData: ");
				// Passes 1 as the handle, so the bytes go to standard output; n is the count the
				// routine returns.
				uint n = CAjrCsExt.SendBinData(1, p, len);
				Console.WriteLine(" ({0})", n);
				Console.Write("SendPacket: ");
				n = CAjrCsExt.SendPacket(1, p, len);
				Console.WriteLine(" ({0})", n);
				Console.WriteLine("VthHexDump:");
				n = CAjrCsExt.VthHexDump(1, p, len);
				Console.WriteLine("({0})", n);
			}
		}
	}
}
