/* Stand-in for Windows' shlwapi.dll (not on these machines): SHCreateStreamOnFileW gives a
 * read-only IStream over a file. Built into libshlwapi.so beside the program, where Mono looks
 * for "shlwapi.dll". Read, Seek, Stat and Release work; the other methods answer E_NOTIMPL. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
#define S_OK 0
#define S_FALSE 1
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_POINTER ((HRESULT)0x80004003)
#define E_OUTOFMEMORY ((HRESULT)0x8007000E)
#define STG_E_FILENOTFOUND ((HRESULT)0x80030002)
#define STG_E_INVALIDFUNCTION ((HRESULT)0x80030001)

typedef struct Stream Stream;
typedef HRESULT (*Method)();

struct Stream {
    const void *vtable;
    uint32_t refs;
    FILE *file;
};

typedef struct {
    uint16_t *pwcsName;
    uint32_t type;
    uint64_t cbSize;
    uint64_t mtime, ctime, atime;
    uint32_t grfMode, grfLocksSupported;
    uint8_t clsid[16];
    uint32_t grfStateBits, reserved;
} STATSTG;

static const uint8_t IID_IUnknown[16] = {0, 0, 0, 0, 0, 0, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46};
static const uint8_t IID_ISequentialStream[16] = {0x30, 0x3A, 0x73, 0x0C, 0x1C, 0x2A, 0xCE, 0x11, 0xAD, 0xE5, 0x00, 0xAA, 0x00, 0x44, 0x77, 0x3D};
static const uint8_t IID_IStream[16] = {0x0C, 0, 0, 0, 0, 0, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46};

static uint32_t AddRef(Stream *self) { return ++self->refs; }

static HRESULT QueryInterface(Stream *self, const uint8_t *iid, void **out)
{
    if (!memcmp(iid, IID_IUnknown, 16) || !memcmp(iid, IID_ISequentialStream, 16) || !memcmp(iid, IID_IStream, 16)) {
        *out = self;
        AddRef(self);
        return S_OK;
    }
    *out = NULL;
    return E_NOINTERFACE;
}

static uint32_t Release(Stream *self)
{
    uint32_t refs = --self->refs;
    if (refs == 0) {
        fclose(self->file);
        free(self);
    }
    return refs;
}

static HRESULT Read(Stream *self, void *buffer, uint32_t size, uint32_t *read)
{
    size_t count = fread(buffer, 1, size, self->file);
    if (read)
        *read = (uint32_t)count;
    return count < size ? S_FALSE : S_OK;
}

static HRESULT Seek(Stream *self, int64_t move, uint32_t origin, uint64_t *position)
{
    if (origin > 2 || fseeko(self->file, move, origin == 0 ? SEEK_SET : origin == 1 ? SEEK_CUR : SEEK_END))
        return STG_E_INVALIDFUNCTION;
    if (position)
        *position = (uint64_t)ftello(self->file);
    return S_OK;
}

static HRESULT Stat(Stream *self, STATSTG *stat, uint32_t flags)
{
    off_t here = ftello(self->file);
    memset(stat, 0, sizeof *stat);
    stat->type = 2; /* STGTY_STREAM */
    fseeko(self->file, 0, SEEK_END);
    stat->cbSize = (uint64_t)ftello(self->file);
    fseeko(self->file, here, SEEK_SET);
    return S_OK;
}

static HRESULT NotImplemented(void) { return E_NOTIMPL; }

static const Method vtable[14] = {
    (Method)QueryInterface, (Method)AddRef, (Method)Release, (Method)Read,
    NotImplemented /* Write */, (Method)Seek, NotImplemented /* SetSize */, NotImplemented /* CopyTo */,
    NotImplemented /* Commit */, NotImplemented /* Revert */, NotImplemented /* LockRegion */,
    NotImplemented /* UnlockRegion */, (Method)Stat, NotImplemented /* Clone */,
};

/* The name arrives as UTF-16; it is opened as UTF-8, with '\' read as '/'. */
HRESULT SHCreateStreamOnFileW(const uint16_t *name, uint32_t mode, Stream **stream)
{
    char path[4096];
    size_t n = 0;
    if (!name || !stream)
        return E_POINTER;
    *stream = NULL;
    for (; *name && n + 4 < sizeof path; name++) {
        uint32_t c = *name;
        if (c >= 0xD800 && c < 0xDC00 && name[1] >= 0xDC00 && name[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++name - 0xDC00);
        if (c == '\\')
            c = '/';
        if (c < 0x80) {
            path[n++] = (char)c;
        } else if (c < 0x800) {
            path[n++] = (char)(0xC0 | c >> 6);
            path[n++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            path[n++] = (char)(0xE0 | c >> 12);
            path[n++] = (char)(0x80 | (c >> 6 & 0x3F));
            path[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            path[n++] = (char)(0xF0 | c >> 18);
            path[n++] = (char)(0x80 | (c >> 12 & 0x3F));
            path[n++] = (char)(0x80 | (c >> 6 & 0x3F));
            path[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    path[n] = 0;
    FILE *file = fopen(path, "rb");
    if (!file)
        return STG_E_FILENOTFOUND;
    Stream *self = malloc(sizeof *self);
    if (!self) {
        fclose(file);
        return E_OUTOFMEMORY;
    }
    self->vtable = vtable;
    self->refs = 1;
    self->file = file;
    *stream = self;
    return S_OK;
}
