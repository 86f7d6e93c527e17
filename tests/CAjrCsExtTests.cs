using System;
using System.IO;
using System.Text;
using Xunit;

namespace Zentanor.AjrCsExt.Tests
{
	public unsafe class CAjrCsExtTests
	{

		[Fact]
		public void MemCopyCopiesOverlappingRangesInBothDirections()
		{
			byte[] up = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, down = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
			fixed (byte* u = up) fixed (byte* d = down) { CAjrCsExt.MemCopy(u + 2, u, 6); CAjrCsExt.MemCopy(d, d + 2, 6); }
			Assert.Equal(new byte[] { 0, 1, 0, 1, 2, 3, 4, 5, 8, 9 }, up);
			Assert.Equal(new byte[] { 2, 3, 4, 5, 6, 7, 6, 7, 8, 9 }, down);
		}
	}
}
