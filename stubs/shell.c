/*
 * Stand-in for the Windows libraries user32.dll and shell32.dll, which don't exist outside
 * Windows. Built as libuser32.so and libshell32.so (Mono loads "user32.dll" as libuser32.so),
 * it holds only the six functions that Find In Files calls (src/Shell/API.cs):
 *   SendMessage          answers 0: no extended list view styles
 *   FindWindow           finds no window
 *   SetForegroundWindow  does nothing
 *   DestroyIcon          frees an icon that SHGetFileInfo handed out
 *   SHParseDisplayName   hands back a new empty item id list, which the caller frees
 *                        (Marshal.FreeCoTaskMem is free() under Mono)
 *   SHGetFileInfo        hands back icon index 0 and a new blank 16x16 icon
 * Under Mono an icon handle is a libgdiplus image, so the icon is made with libgdiplus.
 */
#include <dlfcn.h>
#include <stddef.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

int SendMessage(void *hwnd, int msg, int wparam, int lparam)
{
	return 0;
}

void *FindWindow(const char *class_name, const char *window_name)
{
	return NULL;
}

int SetForegroundWindow(void *hwnd)
{
	return 0;
}

static void *gdiplus_function(const char *name)
{
	static void *gdiplus;
	if (gdiplus == NULL)
		gdiplus = dlopen("libgdiplus.so.0", RTLD_LAZY);
	return gdiplus == NULL ? NULL : dlsym(gdiplus, name);
}

int DestroyIcon(void *icon)
{
	int (*dispose)(void *) = (int (*)(void *))gdiplus_function("GdipDisposeImage");
	return icon != NULL && dispose != NULL && dispose(icon) == 0;
}

int SHParseDisplayName(const uint16_t *name, void *bind_ctx, void **pidl, uint32_t sfgao_in, uint32_t *sfgao_out)
{
	/* An item id list ends with a 16-bit zero: this one is only that end */
	*pidl = calloc(1, sizeof(uint16_t));
	if (sfgao_out != NULL)
		*sfgao_out = 0;
	return 0;
}

/* The start of SHFILEINFO: the rest (attributes and names) is never read by the caller */
struct file_info_head {
	void *icon;
	int32_t icon_index;
};

static void *blank_icon(void)
{
	void *icon = NULL;
	int (*create)(int, int, int, int, void *, void **) =
		(int (*)(int, int, int, int, void *, void **))gdiplus_function("GdipCreateBitmapFromScan0");
	/* 16x16, PixelFormat32bppARGB, pixels allocated and cleared by libgdiplus */
	if (create == NULL || create(16, 16, 0, 0x26200A, NULL, &icon) != 0)
		icon = NULL;
	return icon;
}

uintptr_t SHGetFileInfo(const void *pidl, uint32_t attributes, void *info, uint32_t info_size, uint32_t flags)
{
	struct file_info_head head;
	memset(&head, 0, sizeof head);
	head.icon = blank_icon();
	head.icon_index = 0;
	/* Mono gives a marshalled copy of the struct of the size it says: write no further */
	memcpy(info, &head, info_size < sizeof head ? info_size : sizeof head);
	return 1;
}
