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

static int WriteAll(int fd, const BYTE *p, int len)
{
	while (len > 0) {
		ssize_t n = write(fd, p, (size_t)len);
		if (n <= 0) return 0;
		p += n; len -= (int)n;
	}
	return 1;
}

UINT AjcScmSendBinData(int hScm, const BYTE *p, int len) { return WriteAll(hScm, p, len) ? (UINT)len : 0; }

/* One frame: DLE STX, the data with each DLE doubled, DLE ETX. */
UINT AjcScmSendPacket(int hScm, const BYTE *p, int len)
{
	BYTE *f = malloc((size_t)len * 2 + 4);
	int n = 0, i, ok;
	f[n++] = 0x10; f[n++] = 0x02;
	for (i = 0; i < len; i++) {
		if (p[i] == 0x10) f[n++] = 0x10;
		f[n++] = p[i];
	}
	f[n++] = 0x10; f[n++] = 0x03;
	ok = WriteAll(hScm, f, n);
	free(f);
	return ok ? (UINT)len : 0;
}

/* 16 bytes a line: "0000:", " 41" for each byte, two spaces, the bytes as characters. */
UINT AjcVthHexDump(int hwnd, const BYTE *p, int len)
{
	char line[100];
	int i, j, n;
	for (i = 0; i < len; i += 16) {
		n = sprintf(line, "%04X:", i);
		for (j = i; j < len && j < i + 16; j++) n += sprintf(line + n, " %02X", p[j]);
		n += sprintf(line + n, "  ");
		for (j = i; j < len && j < i + 16; j++) line[n++] = (p[j] >= 0x20 && p[j] <= 0x7E) ? (char)p[j] : '.';
		line[n++] = '\n';
		if (!WriteAll(hwnd, (const BYTE *)line, n)) return 0;
	}
	return (UINT)len;
}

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
