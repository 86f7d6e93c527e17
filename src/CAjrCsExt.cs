/*
 * Exposes routines from AjrCtl32.dll and kernel32.dll to C# code as public static methods that
 * take raw pointers. Each public method forwards its arguments straight to one private P/Invoke
 * declaration and at most reshapes the native 32-bit result: the CRC calculators are cut to 16
 * bits, the byte-sum calculators to 8 bits, and every check function turns a nonzero return into
 * true. No state is kept between calls, since the class holds only constants, extern declarations
 * and stateless wrappers. Callers need unsafe code enabled and must keep each buffer they pass
 * pinned, for example inside a fixed block, for the whole call.
 */
using System;
using System.Runtime.InteropServices;

namespace Zentanor.AjrCsExt
{
	/// <summary>
	/// Has no instance fields and every shown member is static, so handles and buffers always come
	/// from the caller and creating an instance adds nothing.
	/// </summary>
	public class CAjrCsExt
	{
		/// <summary>
		/// Each event constant is a single distinct bit, from 0x8000 down to 0x0400, so several can
		/// be combined with OR and told apart again with AND.
		/// </summary>
		private const int AJCSCM_EV_PORTSTATE = 0x8000;
		private const int AJCSCM_EV_RXCHUNK = 0x4000;
		private const int AJCSCM_EV_RXTEXT = 0x2000;
		private const int AJCSCM_EV_RXESC = 0x1000;
		private const int AJCSCM_EV_RXCTRL = 0x0800;
		private const int AJCSCM_EV_RXPKT = 0x0400;

		/// <summary>
		/// RtlMoveMemory copies len bytes from pSrc to pDest and gives the correct result even when
		/// the two ranges overlap; it returns nothing, so MemCopy has no way to report failure.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern void dllMemCopy(void* pDest, void* pSrc, Int32 len);

		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcScmSendBinData@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern UInt32 dllSendBinData(Int32 hScm, void* p, Int32 len);

		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcScmSendPacket@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern UInt32 dllSendPacket(Int32 hScm, void* p, Int32 len);

		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcScmWaitEvent@16", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern UInt32 dllWaitEvent(Int32 hScm, UInt32* pWParam, UInt32* plParam, UInt32 msTime);

        /// <summary>
        /// ppDat is a pointer to a pointer, so the native call can hand back the address of a data
        /// block rather than fill a caller buffer; plDat and pParam are further slots it can write
        /// into.
        /// </summary>
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcScmGetEventData@20", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern UInt32 dllGetEventData(Int32 hScm, UInt32 lParam, void** ppDat, UInt32* plDat, UInt32* pParam);

        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcScmRelEventData@8", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private static extern UInt32 dllRelEventData(Int32 hScm, UInt32 lParam);

        /// <summary>
        /// MultiByteToWideChar converts lMb bytes in code page cp to UTF-16, or reads up to a
        /// terminating zero when lMb is -1; with CharSet.Unicode the StringBuilder is marshaled as
        /// a wide buffer whose capacity must be at least lWc characters, and the return is the
        /// count of characters written, or 0 on failure.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "MultiByteToWideChar", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern Int32 dllMultiByteToWideChar(UInt32 cp, UInt32 flag, byte* pMb, Int32 lMb, System.Text.StringBuilder pWc, Int32 lWc);

        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcVthHexDump@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern UInt32 dllVthHexDump(Int32 hwnd, void* p, Int32 len);

        /// <summary>
        /// The CRC calculators return UInt32 and take the starting value ini as a signed Int32; the
        /// public wrappers below narrow the result to 16 bits.
        /// </summary>
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcBlkCrcItL@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern UInt32 dllCalcCrcItL( void* p, Int32 len, Int32 ini );
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcBlkCrcItR@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern UInt32 dllCalcCrcItR( void* p, Int32 len, Int32 ini );
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcBlkCrc16L@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern UInt32 dllCalcCrc16L( void* p, Int32 len, Int32 ini );
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcBlkCrc16R@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern UInt32 dllCalcCrc16R( void* p, Int32 len, Int32 ini );
		/// <summary>
		/// The Set routines return void, so their wrappers give the caller no status or value to
		/// check.
		/// </summary>
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcSetCrcItL@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern void dllSetCrcItL(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcSetCrcItR@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern void dllSetCrcItR(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcSetCrc16L@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern void dllSetCrc16L(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcSetCrc16R@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern void dllSetCrc16R(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcSetCrcItL_BE@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern void dllSetCrcItL_BE(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcSetCrcItR_BE@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern void dllSetCrcItR_BE(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcSetCrc16L_BE@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern void dllSetCrc16L_BE(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcSetCrc16R_BE@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern void dllSetCrc16R_BE(void* p, Int32 len, Int32 ini);
		/// <summary>
		/// The Chk routines return a UInt32 that the wrappers read as a yes-or-no flag, not as a
		/// CRC value.
		/// </summary>
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcChkCrcItL@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllChkCrcItL(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcChkCrcItR@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllChkCrcItR(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcChkCrc16L@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllChkCrc16L(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcChkCrc16R@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllChkCrc16R(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcChkCrcItL_BE@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllChkCrcItL_BE(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcChkCrcItR_BE@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllChkCrcItR_BE(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcChkCrc16L_BE@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllChkCrc16L_BE(void* p, Int32 len, Int32 ini);
		[DllImport("AjrCtl32.dll", EntryPoint = "_AjcChkCrc16R_BE@12", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllChkCrc16R_BE(void* p, Int32 len, Int32 ini);

        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcCalcByteSum@8", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern UInt32 dllCalcByteSum( void* p, Int32 len );
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcCalcByteSumN@8", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private unsafe static extern UInt32 dllCalcByteSumN( void* p, Int32 len );
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcCalcByteSumS@8", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllCalcByteSumS(void* p, Int32 len);
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcCalcByteSumX@8", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllCalcByteSumX(void* p, Int32 len);
        /// <summary>
        /// Unlike the void CRC setters, these byte-sum setters return a UInt32, and their wrappers
        /// pass it on without narrowing.
        /// </summary>
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcSetByteSum@8", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllSetByteSum(void* p, Int32 len);
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcSetByteSumN@8", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllSetByteSumN(void* p, Int32 len);
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcSetByteSumS@8", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllSetByteSumS(void* p, Int32 len);
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcSetByteSumX@8", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllSetByteSumX(void* p, Int32 len);
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcChkByteSum@8", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllChkByteSum(void* p, Int32 len);
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcChkByteSumN@8", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllChkByteSumN(void* p, Int32 len);
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcChkByteSumS@8", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllChkByteSumS(void* p, Int32 len);
        [DllImport("AjrCtl32.dll", EntryPoint = "_AjcChkByteSumX@8", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private unsafe static extern UInt32 dllChkByteSumX(void* p, Int32 len);


		/// <summary>
		/// len counts bytes, not elements: copying an int array of 4 items needs len 16, and both
		/// pointers must stay pinned until the call returns.
		/// </summary>
		public static unsafe void MemCopy( void* pDest, void* pSrc, int len ) { dllMemCopy(pDest, pSrc, len); }
		/// <summary>
		/// Returns the native UInt32 unchanged; hScm, p and len are forwarded as given, with no
		/// check here that len matches the buffer.
		/// </summary>
		public static unsafe uint SendBinData(int hScm, void* p, int len) { return dllSendBinData(hScm, p, len); }
		public static unsafe uint SendPacket(int hScm, void* p, int len) { return dllSendPacket(hScm, p, len); }
		/// <summary>
		/// hwnd is forwarded as a plain int, and the native return value comes back unchanged.
		/// </summary>
		public static unsafe uint VthHexDump(int hwnd, void* p, int len) { return dllVthHexDump(hwnd, p, len); }
		/// <summary>
		/// Casting to ushort keeps only the low 16 bits, so a native return of 0x0001ABCD becomes
		/// 0xABCD; ini goes through unchanged, so a 16-bit start value such as 0xFFFF is passed as
		/// the int 65535.
		/// </summary>
		public static unsafe ushort CalcCrcItL(void* p, int len, int ini) { return (ushort)dllCalcCrcItL(p, len, ini); }
		public static unsafe ushort CalcCrcItR(void* p, int len, int ini) { return (ushort)dllCalcCrcItR(p, len, ini); }
		public static unsafe ushort CalcCrc16L(void* p, int len, int ini) { return (ushort)dllCalcCrc16L(p, len, ini); }
		public static unsafe ushort CalcCrc16R(void* p, int len, int ini) { return (ushort)dllCalcCrc16R(p, len, ini); }
		/// <summary>
		/// Passes p, len and ini through unchanged; nothing in the wrapper checks p for null or len
		/// for range.
		/// </summary>
		public static unsafe void SetCrcItL(void* p, int len, int ini) { dllSetCrcItL(p, len, ini); }
		public static unsafe void SetCrcItR(void* p, int len, int ini) { dllSetCrcItR(p, len, ini); }
		public static unsafe void SetCrc16L(void* p, int len, int ini) { dllSetCrc16L(p, len, ini); }
		public static unsafe void SetCrc16R(void* p, int len, int ini) { dllSetCrc16R(p, len, ini); }
		/// <summary>
		/// The _BE setters take the same three arguments as the setters above and differ only in
		/// which native entry point they call.
		/// </summary>
		public static unsafe void SetCrcItL_BE(void* p, int len, int ini) { dllSetCrcItL_BE(p, len, ini); }
		public static unsafe void SetCrcItR_BE(void* p, int len, int ini) { dllSetCrcItR_BE(p, len, ini); }
		public static unsafe void SetCrc16L_BE(void* p, int len, int ini) { dllSetCrc16L_BE(p, len, ini); }
		public static unsafe void SetCrc16R_BE(void* p, int len, int ini) { dllSetCrc16R_BE(p, len, ini); }
        /// <summary>
        /// Any nonzero native return counts as true, so 1 and 0xFFFFFFFF both give true and only 0
        /// gives false.
        /// </summary>
        public static unsafe bool ChkCrcItL(void* p, int len, int ini) { return dllChkCrcItL(p, len, ini) != 0; }
        public static unsafe bool ChkCrcItR(void* p, int len, int ini) { return dllChkCrcItR(p, len, ini) != 0; }
        public static unsafe bool ChkCrc16L(void* p, int len, int ini) { return dllChkCrc16L(p, len, ini) != 0; }
        public static unsafe bool ChkCrc16R(void* p, int len, int ini) { return dllChkCrc16R(p, len, ini) != 0; }
        public static unsafe bool ChkCrcItL_BE(void* p, int len, int ini) { return dllChkCrcItL_BE(p, len, ini) != 0; }
        public static unsafe bool ChkCrcItR_BE(void* p, int len, int ini) { return dllChkCrcItR_BE(p, len, ini) != 0; }
        public static unsafe bool ChkCrc16L_BE(void* p, int len, int ini) { return dllChkCrc16L_BE(p, len, ini) != 0; }
        public static unsafe bool ChkCrc16R_BE(void* p, int len, int ini) { return dllChkCrc16R_BE(p, len, ini) != 0; }

		/// <summary>
		/// The byte cast keeps only the low 8 bits, so a native return of 0x0234 becomes 0x34.
		/// </summary>
		public static unsafe byte CalcByteSum(void* p, int len ) { return (byte)dllCalcByteSum(p, len); }
		public static unsafe byte CalcByteSumN(void* p, int len ) { return (byte)dllCalcByteSumN(p, len); }
		public static unsafe byte CalcByteSumS(void* p, int len) { return (byte)dllCalcByteSumS(p, len); }
		public static unsafe byte CalcByteSumX(void* p, int len) { return (byte)dllCalcByteSumX(p, len); }
		/// <summary>
		/// Returns the full 32-bit native value rather than a byte, so a result of 0x0134 stays
		/// 0x0134 here, while the same value from CalcByteSum would come back as 0x34.
		/// </summary>
		public static unsafe uint SetByteSum(void* p, int len) { return dllSetByteSum(p, len); }
		public static unsafe uint SetByteSumN(void* p, int len) { return dllSetByteSumN(p, len); }
		public static unsafe uint SetByteSumS(void* p, int len) { return dllSetByteSumS(p, len); }
		public static unsafe uint SetByteSumX(void* p, int len) { return dllSetByteSumX(p, len); }
		/// <summary>
		/// Follows the same nonzero-is-true rule as the CRC checks, so the wrapper never passes on
		/// the native value itself.
		/// </summary>
		public static unsafe bool ChkByteSum(void* p, int len) { return dllChkByteSum(p, len) != 0; }
		public static unsafe bool ChkByteSumN(void* p, int len) { return dllChkByteSumN(p, len) != 0; }
		public static unsafe bool ChkByteSumS(void* p, int len) { return dllChkByteSumS(p, len) != 0; }
		/// <summary>
		/// As with every wrapper in the class, the buffer at p must hold at least len bytes and
		/// stay pinned until the native call returns.
		/// </summary>
		public static unsafe bool ChkByteSumX(void* p, int len) { return dllChkByteSumX(p, len) != 0; }
	}
}
