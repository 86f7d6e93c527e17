/*
 * Stand-in for the Windows DLLs AjrCtl32.dll and kernel32.dll (RtlMoveMemory) on Linux, built
 * with gcc into libAjrCtl32.so. AjrCsExt.dll.config maps each entry point to a function here.
 * A serial port handle (hScm) and a text window handle (hwnd) are open file descriptors: the
 * port and the window are not rebuilt, the bytes are written to the descriptor.
 */
#include <stdlib.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

typedef unsigned char BYTE;
typedef unsigned int UINT;

void RtlMoveMemory(void *pDest, const void *pSrc, int len) { memmove(pDest, pSrc, (size_t)len); }

/* L: MSB first with the polynomial as it is; R: LSB first with the reflected polynomial. */
static UINT CrcL(const BYTE *p, int len, int ini, UINT poly)
{
	UINT crc = (UINT)ini & 0xFFFF;
	int i, b;
	for (i = 0; i < len; i++) {
		crc ^= (UINT)p[i] << 8;
		for (b = 0; b < 8; b++) crc = ((crc & 0x8000) ? (crc << 1) ^ poly : crc << 1) & 0xFFFF;
	}
	return crc;
}

static UINT CrcR(const BYTE *p, int len, int ini, UINT poly)
{
	UINT crc = (UINT)ini & 0xFFFF;
	int i, b;
	for (i = 0; i < len; i++) {
		crc ^= p[i];
		for (b = 0; b < 8; b++) crc = (crc & 1) ? (crc >> 1) ^ poly : crc >> 1;
	}
	return crc;
}

#define CRC_IT_L(p, len, ini) CrcL(p, len, ini, 0x1021)
#define CRC_IT_R(p, len, ini) CrcR(p, len, ini, 0x8408)
#define CRC_16_L(p, len, ini) CrcL(p, len, ini, 0x8005)
#define CRC_16_R(p, len, ini) CrcR(p, len, ini, 0xA001)

/* The CRC goes into the last two bytes: low byte first, or with be high byte first. */
static void PutCrc(BYTE *p, int len, UINT crc, int be) { p[len - 2 + be] = (BYTE)crc; p[len - 1 - be] = (BYTE)(crc >> 8); }
static UINT IsCrc(const BYTE *p, int len, UINT crc, int be) { return p[len - 2 + be] == (BYTE)crc && p[len - 1 - be] == (BYTE)(crc >> 8); }

UINT AjcBlkCrcItL(const BYTE *p, int len, int ini) { return CRC_IT_L(p, len, ini); }
UINT AjcBlkCrcItR(const BYTE *p, int len, int ini) { return CRC_IT_R(p, len, ini); }
UINT AjcBlkCrc16L(const BYTE *p, int len, int ini) { return CRC_16_L(p, len, ini); }
UINT AjcBlkCrc16R(const BYTE *p, int len, int ini) { return CRC_16_R(p, len, ini); }
void AjcSetCrcItL(BYTE *p, int len, int ini) { PutCrc(p, len, CRC_IT_L(p, len - 2, ini), 0); }
void AjcSetCrcItR(BYTE *p, int len, int ini) { PutCrc(p, len, CRC_IT_R(p, len - 2, ini), 0); }
void AjcSetCrc16L(BYTE *p, int len, int ini) { PutCrc(p, len, CRC_16_L(p, len - 2, ini), 0); }
void AjcSetCrc16R(BYTE *p, int len, int ini) { PutCrc(p, len, CRC_16_R(p, len - 2, ini), 0); }
void AjcSetCrcItL_BE(BYTE *p, int len, int ini) { PutCrc(p, len, CRC_IT_L(p, len - 2, ini), 1); }
void AjcSetCrcItR_BE(BYTE *p, int len, int ini) { PutCrc(p, len, CRC_IT_R(p, len - 2, ini), 1); }
void AjcSetCrc16L_BE(BYTE *p, int len, int ini) { PutCrc(p, len, CRC_16_L(p, len - 2, ini), 1); }
void AjcSetCrc16R_BE(BYTE *p, int len, int ini) { PutCrc(p, len, CRC_16_R(p, len - 2, ini), 1); }
UINT AjcChkCrcItL(const BYTE *p, int len, int ini) { return IsCrc(p, len, CRC_IT_L(p, len - 2, ini), 0); }
UINT AjcChkCrcItR(const BYTE *p, int len, int ini) { return IsCrc(p, len, CRC_IT_R(p, len - 2, ini), 0); }
UINT AjcChkCrc16L(const BYTE *p, int len, int ini) { return IsCrc(p, len, CRC_16_L(p, len - 2, ini), 0); }
UINT AjcChkCrc16R(const BYTE *p, int len, int ini) { return IsCrc(p, len, CRC_16_R(p, len - 2, ini), 0); }
UINT AjcChkCrcItL_BE(const BYTE *p, int len, int ini) { return IsCrc(p, len, CRC_IT_L(p, len - 2, ini), 1); }
UINT AjcChkCrcItR_BE(const BYTE *p, int len, int ini) { return IsCrc(p, len, CRC_IT_R(p, len - 2, ini), 1); }
UINT AjcChkCrc16L_BE(const BYTE *p, int len, int ini) { return IsCrc(p, len, CRC_16_L(p, len - 2, ini), 1); }
UINT AjcChkCrc16R_BE(const BYTE *p, int len, int ini) { return IsCrc(p, len, CRC_16_R(p, len - 2, ini), 1); }

/* Byte sums: the 32-bit total, its NOT (N), its negation (S), or the XOR of the bytes (X). */
static UINT Sum(const BYTE *p, int len) { UINT s = 0; while (len-- > 0) s += *p++; return s; }
static UINT Xor(const BYTE *p, int len) { UINT x = 0; while (len-- > 0) x ^= *p++; return x; }
static UINT PutSum(BYTE *p, int len, UINT s) { p[len - 1] = (BYTE)s; return s; }

UINT AjcCalcByteSum(const BYTE *p, int len) { return Sum(p, len); }
UINT AjcCalcByteSumN(const BYTE *p, int len) { return ~Sum(p, len); }
UINT AjcCalcByteSumS(const BYTE *p, int len) { return 0u - Sum(p, len); }
UINT AjcCalcByteSumX(const BYTE *p, int len) { return Xor(p, len); }
UINT AjcSetByteSum(BYTE *p, int len) { return PutSum(p, len, Sum(p, len - 1)); }
UINT AjcSetByteSumN(BYTE *p, int len) { return PutSum(p, len, ~Sum(p, len - 1)); }
UINT AjcSetByteSumS(BYTE *p, int len) { return PutSum(p, len, 0u - Sum(p, len - 1)); }
UINT AjcSetByteSumX(BYTE *p, int len) { return PutSum(p, len, Xor(p, len - 1)); }
UINT AjcChkByteSum(const BYTE *p, int len) { return p[len - 1] == (BYTE)Sum(p, len - 1); }
UINT AjcChkByteSumN(const BYTE *p, int len) { return p[len - 1] == (BYTE)~Sum(p, len - 1); }
UINT AjcChkByteSumS(const BYTE *p, int len) { return p[len - 1] == (BYTE)(0u - Sum(p, len - 1)); }
UINT AjcChkByteSumX(const BYTE *p, int len) { return p[len - 1] == (BYTE)Xor(p, len - 1); }
