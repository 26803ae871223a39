/*
 * STAND-IN FOR WINDOWS (not project code): the few kernel32, comdlg32 and user32 entry points
 * that first-commit files declare with [DllImport] themselves, served on a machine without
 * Windows. Mono reaches them through the dllmap entries in App.config.
 *
 * - CreateFile / DeviceIoControl are forwarded to the managed device stand-in
 *   (stubs/Win32/DeviceTree.cs), which registers its callbacks with win32stub_register.
 *   Errors go back as Win32 codes through errno, which Mono turns into GetLastWin32Error.
 * - GetSaveFileName plays a Save As dialog with a few fake windows, running the caller's hook
 *   (WM_INITDIALOG, CDN_INITDONE, CDN_FILEOK, WM_DESTROY). The answer comes from the
 *   environment variable SCANNER_SAVEAS="path|What" (What: All, USBDevice, RemovableDrive,
 *   Selection or the entry's number; default All); unset or empty means Cancel.
 *   The hook takes 32-bit handles and lParam, so the fake window handles are small numbers and
 *   everything handed over in lParam lives in memory mapped below 2 GB.
 * - GetSystemMetrics answers fixed values.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>

/* ---- kernel32: forwarded to the managed stand-in ---- */

typedef int32_t (*create_cb)(const char *name, uint32_t access, intptr_t *handle);
typedef int32_t (*ioctl_cb)(intptr_t handle, uint32_t code, void *in, int32_t in_size,
                            void *out, int32_t out_size, int32_t *returned);

static create_cb on_create;
static ioctl_cb on_ioctl;

void win32stub_register(create_cb create, ioctl_cb ioctl)
{
    on_create = create;
    on_ioctl = ioctl;
}

/* Called with SetLastError=true, so Mono keeps the code as the last Win32 error. */
void win32stub_set_last_error(int32_t code)
{
    errno = code;
}

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6

intptr_t CreateFile(const char *name, uint32_t access, uint32_t share, int32_t security,
                    uint32_t disposition, uint32_t flags, void *template_file)
{
    intptr_t handle = -1;
    int32_t error = on_create ? on_create(name, access, &handle) : ERROR_FILE_NOT_FOUND;
    if (error != 0) {
        errno = error;
        return -1;
    }
    return handle;
}

int32_t DeviceIoControl(intptr_t handle, uint32_t code, void *in, uint32_t in_size, void *out,
                        uint32_t out_size, int32_t *returned, void *overlapped)
{
    int32_t count = 0;
    int32_t error = on_ioctl ? on_ioctl(handle, code, in, (int32_t)in_size, out, (int32_t)out_size, &count)
                             : ERROR_INVALID_HANDLE;
    if (returned)
        *returned = error == 0 ? count : 0;
    if (error != 0) {
        errno = error;
        return 0;
    }
    return 1;
}

/* ---- user32: system metrics ---- */

#define SM_CYCAPTION 4

int32_t GetSystemMetrics(int32_t index)
{
    switch (index) {
    case SM_CYCAPTION: return 23;
    }
    return 0;
}

/* ---- comdlg32 / user32: the Save As dialog ---- */

typedef int32_t (*hook_proc)(int32_t hdlg, int32_t msg, int32_t wparam, int32_t lparam);

/* OPENFILENAME as SaveAsFileDialog.cs marshals it (natural alignment, 64-bit pointers). */
typedef struct {
    int32_t lStructSize;
    void *hwndOwner;
    int32_t hInstance;
    uint16_t *lpstrFilter;
    uint16_t *lpstrCustomFilter;
    int32_t nMaxCustFilter;
    int32_t nFilterIndex;
    uint16_t *lpstrFile;
    int32_t nMaxFile;
    uint16_t *lpstrFileTitle;
    int32_t nMaxFileTitle;
    uint16_t *lpstrInitialDir;
    uint16_t *lpstrTitle;
    int32_t Flags;
    int16_t nFileOffset;
    int16_t nFileExtension;
    uint16_t *lpstrDefExt;
    int32_t lCustData;
    hook_proc lpfnHook;
    uint16_t *lpTemplateName;
    int32_t pvReserved;
    int32_t dwReserved;
    int32_t FlagsEx;
} OPENFILENAME;

/* OFNOTIFY as a 32-bit process sees it, which is what the hook's int lParam can address. */
typedef struct {
    int32_t hwndFrom;
    int32_t idFrom;
    int32_t code;
    int32_t lpOFN;
    int32_t pszFile;
} OFNOTIFY32;

typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { int32_t x, y; } POINT;

#define OFN_ENABLEHOOK 0x00000020
#define WM_DESTROY 0x0002
#define WM_SETFONT 0x0030
#define WM_GETFONT 0x0031
#define WM_NOTIFY 0x004E
#define WM_INITDIALOG 0x0110
#define CB_ADDSTRING 0x0143
#define CB_GETCURSEL 0x0147
#define CB_SETCURSEL 0x014E
#define CB_ERR (-1)
#define CDN_INITDONE (-601)
#define CDN_FILEOK (-606)
#define SWP_NOSIZE 0x0001
#define SWP_NOMOVE 0x0002
#define FNERR_BUFFERTOOSMALL 0x3003

/* Fake windows: the dialog frame, the hook's child dialog, the "Save as type" label and
 * combo box, and the windows the hook creates. Child rectangles are kept relative to the
 * dialog's client area, which starts below the caption. */
enum { HWND_DIALOG = 0x1000, HWND_HOOK, HWND_TYPE_LABEL, HWND_TYPE_COMBO, HWND_CREATED };
enum { ID_TYPE_LABEL = 1089, ID_TYPE_COMBO = 1136 };
#define MAX_WINDOWS 16
#define MAX_ITEMS 32
#define DIALOG_FONT 0x2001
#define CLIENT_X 8
#define CLIENT_Y 31

typedef struct {
    int32_t hwnd, parent, is_combo, font, enabled, alive;
    RECT rect;
    int32_t count, cursel;
    uint16_t *items[MAX_ITEMS];
} WINDOW;

static WINDOW windows[MAX_WINDOWS];
static int32_t window_count;
static int32_t extended_error;

static WINDOW *find_window(int32_t hwnd)
{
    for (int32_t i = 0; i < window_count; i++)
        if (windows[i].hwnd == hwnd && windows[i].alive)
            return &windows[i];
    return NULL;
}

static WINDOW *add_window(int32_t hwnd, int32_t parent, int32_t is_combo, RECT rect)
{
    if (window_count == MAX_WINDOWS)
        return NULL;
    WINDOW *w = &windows[window_count++];
    memset(w, 0, sizeof(*w));
    w->hwnd = hwnd;
    w->parent = parent;
    w->is_combo = is_combo;
    w->font = DIALOG_FONT;
    w->enabled = 1;
    w->alive = 1;
    w->rect = rect;
    w->cursel = CB_ERR;
    return w;
}

static void reset_windows(void)
{
    for (int32_t i = 0; i < window_count; i++)
        for (int32_t j = 0; j < windows[i].count; j++)
            free(windows[i].items[j]);
    window_count = 0;
}

/* Screen rectangle of a window: the dialog's own, or its client origin plus the child's. */
static RECT screen_rect(WINDOW *w)
{
    if (w->hwnd == HWND_DIALOG)
        return w->rect;
    RECT d = find_window(HWND_DIALOG)->rect, r = w->rect;
    r.left += d.left + CLIENT_X;
    r.right += d.left + CLIENT_X;
    r.top += d.top + CLIENT_Y;
    r.bottom += d.top + CLIENT_Y;
    return r;
}

static uint16_t *copy_utf16(const uint16_t *s)
{
    size_t n = 0;
    while (s && s[n])
        n++;
    uint16_t *copy = calloc(n + 1, sizeof(uint16_t));
    if (s)
        memcpy(copy, s, n * sizeof(uint16_t));
    return copy;
}

int32_t GetParent(int32_t hwnd)
{
    WINDOW *w = find_window(hwnd);
    return w ? w->parent : 0;
}

int32_t GetDlgItem(int32_t hdlg, int32_t id)
{
    if (hdlg != HWND_DIALOG || !find_window(HWND_DIALOG))
        return 0;
    if (id == ID_TYPE_LABEL)
        return HWND_TYPE_LABEL;
    if (id == ID_TYPE_COMBO)
        return HWND_TYPE_COMBO;
    return 0;
}

int32_t GetWindowRect(int32_t hwnd, RECT *rect)
{
    WINDOW *w = find_window(hwnd);
    if (!w || !rect)
        return 0;
    *rect = screen_rect(w);
    return 1;
}

int32_t SetWindowPos(int32_t hwnd, int32_t after, int32_t x, int32_t y, int32_t cx, int32_t cy, uint32_t flags)
{
    WINDOW *w = find_window(hwnd);
    if (!w)
        return 0;
    if (!(flags & SWP_NOMOVE)) {
        w->rect.right += x - w->rect.left;
        w->rect.bottom += y - w->rect.top;
        w->rect.left = x;
        w->rect.top = y;
    }
    if (!(flags & SWP_NOSIZE)) {
        w->rect.right = w->rect.left + cx;
        w->rect.bottom = w->rect.top + cy;
    }
    return 1;
}

int32_t ScreenToClient(int32_t hwnd, POINT *point)
{
    WINDOW *w = find_window(hwnd);
    if (!w || !point)
        return 0;
    RECT r = screen_rect(w);
    point->x -= r.left + (hwnd == HWND_DIALOG ? CLIENT_X : 0);
    point->y -= r.top + (hwnd == HWND_DIALOG ? CLIENT_Y : 0);
    return 1;
}

int32_t CreateWindowEx(int32_t ex_style, const uint16_t *class_name, const uint16_t *window_name,
                       uint32_t style, int32_t x, int32_t y, int32_t width, int32_t height,
                       int32_t parent, int32_t menu, int32_t instance, int32_t param)
{
    static const char combo[] = "COMBOBOX";
    int32_t is_combo = 1;
    for (int32_t i = 0; i < (int32_t)sizeof(combo); i++)
        if (!class_name || class_name[i] != (uint16_t)combo[i])
            is_combo = 0;
    if (!find_window(parent))
        return 0;
    RECT r = { x, y, x + width, y + height };
    WINDOW *w = add_window(HWND_CREATED + window_count, parent, is_combo, r);
    return w ? w->hwnd : 0;
}

int32_t SetWindowText(int32_t hwnd, const uint16_t *text)
{
    return find_window(hwnd) != NULL;
}

int32_t DestroyWindow(int32_t hwnd)
{
    WINDOW *w = find_window(hwnd);
    if (!w)
        return 0;
    w->alive = 0;
    return 1;
}

int32_t EnableWindow(int32_t hwnd, int32_t enable)
{
    WINDOW *w = find_window(hwnd);
    if (!w)
        return 0;
    int32_t was_disabled = !w->enabled;
    w->enabled = enable != 0;
    return was_disabled;
}

/* Both managed overloads (int and string lParam) land here; lParam is a pointer only for
 * CB_ADDSTRING, where the string overload is used. */
intptr_t SendMessage(int32_t hwnd, int32_t msg, int32_t wparam, intptr_t lparam)
{
    WINDOW *w = find_window(hwnd);
    if (!w)
        return 0;
    switch (msg) {
    case WM_GETFONT:
        return w->font;
    case WM_SETFONT:
        w->font = wparam;
        return 0;
    case CB_ADDSTRING:
        if (!w->is_combo || w->count == MAX_ITEMS)
            return CB_ERR;
        w->items[w->count] = copy_utf16((const uint16_t *)lparam);
        return w->count++;
    case CB_SETCURSEL:
        if (!w->is_combo)
            return 0;
        w->cursel = (wparam >= 0 && wparam < w->count) ? wparam : CB_ERR;
        return w->cursel;
    case CB_GETCURSEL:
        return w->is_combo ? w->cursel : 0;
    }
    return 0;
}

int32_t CommDlgExtendedError(void)
{
    return extended_error;
}

/* Memory below 2 GB for what the hook receives in its 32-bit lParam. */
static void *low_memory(void)
{
    static void *block;
    if (!block) {
        block = mmap(NULL, 4096, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
        if (block == MAP_FAILED)
            block = NULL;
    }
    return block;
}

static int32_t save_what(const char *what)
{
    static const char *names[] = { "All", "USBDevice", "RemovableDrive", "Selection" };
    if (!what || !*what)
        return 0;
    for (int32_t i = 0; i < 4; i++)
        if (strcasecmp(what, names[i]) == 0)
            return i;
    char *end;
    long n = strtol(what, &end, 10);
    return (*end == 0 && n >= 0) ? (int32_t)n : -1;
}

/* Decodes UTF-8 into dst (at most max units, NUL included); returns the length or -1. */
static int32_t utf8_to_utf16(const char *src, uint16_t *dst, int32_t max)
{
    int32_t n = 0;
    const unsigned char *s = (const unsigned char *)src;
    while (*s) {
        uint32_t c = *s++;
        int32_t extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (extra)
            c &= 0x3F >> extra;
        while (extra-- > 0 && (*s & 0xC0) == 0x80)
            c = (c << 6) | (*s++ & 0x3F);
        if (c >= 0x10000) {
            if (n + 2 >= max)
                return -1;
            c -= 0x10000;
            dst[n++] = (uint16_t)(0xD800 | (c >> 10));
            dst[n++] = (uint16_t)(0xDC00 | (c & 0x3FF));
        } else {
            if (n + 1 >= max)
                return -1;
            dst[n++] = (uint16_t)c;
        }
    }
    dst[n] = 0;
    return n;
}

static void notify(hook_proc hook, OFNOTIFY32 *note, int32_t code)
{
    note->hwndFrom = HWND_DIALOG;
    note->idFrom = 0;
    note->code = code;
    hook(HWND_HOOK, WM_NOTIFY, 0, (int32_t)(intptr_t)note);
}

int32_t GetSaveFileName(OPENFILENAME *ofn)
{
    extended_error = 0;
    reset_windows();
    RECT dialog = { 100, 100, 700, 520 };
    RECT label = { 8, 390, 98, 406 };
    RECT combo = { 104, 386, 580, 408 };
    add_window(HWND_DIALOG, 0, 0, dialog);
    add_window(HWND_HOOK, HWND_DIALOG, 0, (RECT){ 0, 0, 0, 0 });
    add_window(HWND_TYPE_LABEL, HWND_DIALOG, 0, label);
    WINDOW *types = add_window(HWND_TYPE_COMBO, HWND_DIALOG, 1, combo);
    for (const uint16_t *f = ofn->lpstrFilter; f && *f && types->count < MAX_ITEMS;) {
        types->items[types->count++] = copy_utf16(f);
        while (*f++) ;
        while (*f++) ;
    }
    types->cursel = ofn->nFilterIndex > 0 ? ofn->nFilterIndex - 1 : 0;

    hook_proc hook = (ofn->Flags & OFN_ENABLEHOOK) ? ofn->lpfnHook : NULL;
    char *low = low_memory();
    OPENFILENAME *low_ofn = (OPENFILENAME *)low;
    OFNOTIFY32 *note = (OFNOTIFY32 *)(low + 512);
    if (low) {
        *low_ofn = *ofn;
        note->lpOFN = (int32_t)(intptr_t)low_ofn;
        note->pszFile = 0;
    }
    if (hook && low) {
        hook(HWND_HOOK, WM_INITDIALOG, 0, (int32_t)(intptr_t)low_ofn);
        notify(hook, note, CDN_INITDONE);
    }

    int32_t ok = 0;
    const char *answer = getenv("SCANNER_SAVEAS");
    if (answer && *answer) {
        char *path = strdup(answer);
        char *what = strchr(path, '|');
        if (what)
            *what++ = 0;
        int32_t choice = save_what(what);
        /* The user picks the entry in the hook's own combo box, the one it created. */
        for (int32_t i = 0; i < window_count; i++)
            if (windows[i].hwnd >= HWND_CREATED && windows[i].is_combo && windows[i].alive)
                windows[i].cursel = (choice >= 0 && choice < windows[i].count) ? choice : CB_ERR;
        int32_t length = utf8_to_utf16(path, ofn->lpstrFile, ofn->nMaxFile);
        if (length < 0) {
            extended_error = FNERR_BUFFERTOOSMALL;
        } else {
            int32_t offset = 0, ext = 0;
            for (int32_t i = 0; i < length; i++) {
                if (ofn->lpstrFile[i] == '/' || ofn->lpstrFile[i] == '\\')
                    offset = i + 1, ext = 0;
                else if (ofn->lpstrFile[i] == '.')
                    ext = i + 1;
            }
            ofn->nFileOffset = (int16_t)offset;
            ofn->nFileExtension = (int16_t)(ext ? ext : length);
            if (hook && low) {
                low_ofn->lpstrFile = ofn->lpstrFile;
                notify(hook, note, CDN_FILEOK);
            }
            ok = 1;
        }
        free(path);
    }

    if (hook)
        hook(HWND_HOOK, WM_DESTROY, 0, 0);
    reset_windows();
    return ok;
}
