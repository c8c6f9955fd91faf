/* Stand-in for the console platform's native "StreamingInstall" plug-in (libStreamingInstall.so).
   A package of CHUNK_COUNT numbered chunks installs in order, one chunk per UpdatePlugin() call. */
#include <stdbool.h>
#include <stdint.h>
#include <stdio.h>
#include <uchar.h>

#define CHUNK_COUNT 8

typedef void (*InstallChangedCallback)(uint32_t value);
typedef void (*InstallCompletedCallback)(void);

static bool installed[CHUNK_COUNT];
static int32_t pending[CHUNK_COUNT]; /* chunk ids still to install, next first */
static int pendingCount;
static InstallChangedCallback chunkChanged, progressChanged;
static InstallCompletedCallback installCompleted;

int32_t InitializePlugin(int32_t creationFlags)
{
	(void)creationFlags;
	for (int i = 0; i < CHUNK_COUNT; i++) {
		installed[i] = false;
		pending[i] = i;
	}
	pendingCount = CHUNK_COUNT;
	chunkChanged = progressChanged = NULL;
	installCompleted = NULL;
	return 0;
}

int32_t UpdatePlugin(void)
{
	if (pendingCount == 0)
		return 0;
	int32_t chunk = pending[0];
	for (int i = 1; i < pendingCount; i++)
		pending[i - 1] = pending[i];
	pendingCount--;
	installed[chunk] = true;
	if (chunkChanged)
		chunkChanged((uint32_t)chunk);
	if (progressChanged)
		progressChanged((uint32_t)((CHUNK_COUNT - pendingCount) * 100 / CHUNK_COUNT));
	if (pendingCount == 0 && installCompleted)
		installCompleted();
	return 0;
}

void RegisterInstallCompletedCallback(InstallCompletedCallback cb) { installCompleted = cb; }
void RemoveInstallCompletedCallback(InstallCompletedCallback cb) { if (installCompleted == cb) installCompleted = NULL; }
void RegisterProgressChangedCallback(InstallChangedCallback cb) { progressChanged = cb; }
void RemoveProgressChangedCallback(InstallChangedCallback cb) { if (progressChanged == cb) progressChanged = NULL; }
void RegisterChunkChangedCallback(InstallChangedCallback cb) { chunkChanged = cb; }
void RemoveChunkChangedCallback(InstallChangedCallback cb) { if (chunkChanged == cb) chunkChanged = NULL; }

bool IsChunkInstalled(uint32_t chunkId)
{
	return chunkId < CHUNK_COUNT && installed[chunkId];
}

bool AreChunksInstalled(const int32_t *chunkIds, int32_t chunkCount)
{
	for (int32_t i = 0; i < chunkCount; i++)
		if (chunkIds[i] < 0 || !IsChunkInstalled((uint32_t)chunkIds[i]))
			return false;
	return true;
}

bool IsPackageFullyInstalled(void)
{
	return pendingCount == 0;
}

/* Moves the asked chunks, in the asked order, to the front of the pending order.
   Fails without change when an id is out of range; installed chunks are skipped. */
bool UpdateInstallOrder(const int32_t *chunkIds, int32_t chunkCount)
{
	for (int32_t i = 0; i < chunkCount; i++)
		if (chunkIds[i] < 0 || chunkIds[i] >= CHUNK_COUNT)
			return false;
	for (int32_t i = chunkCount - 1; i >= 0; i--) {
		int at = 0;
		while (at < pendingCount && pending[at] != chunkIds[i])
			at++;
		if (at == pendingCount)
			continue;
		for (; at > 0; at--)
			pending[at] = pending[at - 1];
		pending[0] = chunkIds[i];
	}
	return true;
}

/* The message comes as UTF-16 (LPWStr as .NET marshals it on Linux); written out as UTF-8. */
void LogCallbackException(const char16_t *message)
{
	for (const char16_t *p = message; p && *p; p++) {
		uint32_t c = *p;
		if (c >= 0xD800 && c < 0xDC00 && p[1] >= 0xDC00 && p[1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (*++p - 0xDC00);
		if (c < 0x80)
			fputc((int)c, stderr);
		else if (c < 0x800)
			fprintf(stderr, "%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
		else if (c < 0x10000)
			fprintf(stderr, "%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
		else
			fprintf(stderr, "%c%c%c%c", 0xF0 | (c >> 18), 0x80 | ((c >> 12) & 0x3F), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
	}
	fputc('\n', stderr);
}
