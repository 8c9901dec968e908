/*
 * Stand-in for the few Windows API functions the code calls through DllImport and Mono lacks
 * (kernel32 GetShortPathName, GetTempFileName, GetUserDefaultLCID, GetLocaleInfo,
 * GetVolumeInformation; winmm timeGetTime; user32 SendMessage for EM_FORMATRANGE and
 * EM_DISPLAYBAND). Built as libwin32stub.so and mapped with Mono's dllmap in the .config of
 * each assembly that calls it. Strings come in and go out as UTF-8: Mono marshals CharSet.Ansi
 * and CharSet.Auto so on Linux.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <langinfo.h>
#include <locale.h>
#include <mntent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

/* Copies s into buf of size characters; returns like the Win32 string getters: the length
   without the terminator, or the size needed with it when buf is too small. */
static unsigned int copy_out(const char *s, char *buf, unsigned int size)
{
	size_t len = strlen(s);
	if (buf == NULL || len + 1 > size)
		return (unsigned int)len + 1;
	memcpy(buf, s, len + 1);
	return (unsigned int)len;
}

/* A Linux path has no 8.3 form: the short name of an existing path is the path itself. */
EXPORT unsigned int GetShortPathName(const char *longPath, char *shortPath, unsigned int size)
{
	struct stat st;
	if (longPath == NULL || stat(longPath, &st) != 0)
		return 0;
	return copy_out(longPath, shortPath, size);
}

/* Builds <path>/<first 3 of prefix><hex unique>.TMP. With unique 0 it picks a number from the
   clock, creates the file (the first name not taken) and returns that number; otherwise it only
   builds the name and returns unique. Returns 0 on failure. */
EXPORT unsigned int GetTempFileName(const char *path, const char *prefix, unsigned int unique, char *tempFileName)
{
	const char *sep = (path[0] && path[strlen(path) - 1] != '/') ? "/" : "";
	unsigned int n = unique & 0xFFFF, tries;
	struct timespec ts;

	if (unique != 0)
		return snprintf(tempFileName, 260, "%s%s%.3s%X.TMP", path, sep, prefix, n) < 260 ? unique : 0;

	clock_gettime(CLOCK_REALTIME, &ts);
	n = (unsigned int)(ts.tv_nsec / 1000) & 0xFFFF;
	for (tries = 0; tries < 0x10000; tries++, n = (n + 1) & 0xFFFF)
	{
		int fd;
		if (n == 0)
			continue;
		if (snprintf(tempFileName, 260, "%s%s%.3s%X.TMP", path, sep, prefix, n) >= 260)
			return 0;
		fd = open(tempFileName, O_CREAT | O_EXCL | O_WRONLY, 0644);
		if (fd >= 0)
		{
			close(fd);
			return n;
		}
		if (errno != EEXIST)
			return 0;
	}
	return 0;
}

/* LOCALE_USER_DEFAULT: the user's locale, taken from the environment (LANG, LC_*). */
EXPORT int GetUserDefaultLCID(void)
{
	return 0x0400;
}

/* Answers LOCALE_IMEASURE ("0" metric, "1" U.S.) for the user or system default locale, from
   the environment's LC_MEASUREMENT. Returns the characters written with the terminator, the
   size needed when size is 0, or 0 for another locale or item. */
EXPORT int GetLocaleInfo(int lcid, int lctype, char *data, int size)
{
	const char *value;
	locale_t loc;
	unsigned int n;

	if ((lcid != 0x0400 && lcid != 0x0800 && lcid != 0) || lctype != 0x0D)
	{
		errno = 87; /* ERROR_INVALID_PARAMETER */
		return 0;
	}
	loc = newlocale(LC_MEASUREMENT_MASK, "", (locale_t)0);
	if (loc == (locale_t)0)
		loc = newlocale(LC_MEASUREMENT_MASK, "C", (locale_t)0);
	value = nl_langinfo_l(_NL_MEASUREMENT_MEASUREMENT, loc)[0] == 2 ? "1" : "0";
	freelocale(loc);
	if (size == 0)
		return 2;
	n = copy_out(value, data, (unsigned int)size);
	if (n + 1 > (unsigned int)size)
	{
		errno = 122; /* ERROR_INSUFFICIENT_BUFFER */
		return 0;
	}
	return (int)n + 1;
}

/* Volume facts for the file system holding rootPath: the mount's source as the volume name,
   the file system id as the serial number, the longest file name, case-sensitive and
   case-preserving names (plus read-only), and the file system type as its name. */
EXPORT int GetVolumeInformation(const char *rootPath, char *volumeName, int volumeNameSize,
	uint32_t *serial, uint32_t *maxComponentLength, uint32_t *flags, char *fsName, int fsNameSize)
{
	struct statvfs sv;
	char real[4096], source[4096] = "", type[256] = "";
	size_t best = 0;
	struct mntent *m;
	FILE *f;

	if (rootPath == NULL || statvfs(rootPath, &sv) != 0 || realpath(rootPath, real) == NULL)
		return 0;

	/* The mount holding the path is the one with the longest matching mount point. */
	f = setmntent("/proc/self/mounts", "r");
	while (f != NULL && (m = getmntent(f)) != NULL)
	{
		size_t len = strlen(m->mnt_dir);
		if (len >= best && strncmp(real, m->mnt_dir, len) == 0
			&& (real[len] == '/' || real[len] == '\0' || len == 1))
		{
			best = len;
			snprintf(source, sizeof source, "%s", m->mnt_fsname);
			snprintf(type, sizeof type, "%s", m->mnt_type);
		}
	}
	if (f != NULL)
		endmntent(f);

	if (serial != NULL)
		*serial = (uint32_t)sv.f_fsid;
	if (maxComponentLength != NULL)
		*maxComponentLength = (uint32_t)sv.f_namemax;
	if (flags != NULL)
		*flags = 0x1 | 0x2 | ((sv.f_flag & ST_RDONLY) ? 0x80000 : 0); /* FILE_CASE_SENSITIVE_SEARCH, FILE_CASE_PRESERVED_NAMES, FILE_READ_ONLY_VOLUME */
	if (volumeName != NULL && volumeNameSize > 0)
		snprintf(volumeName, (size_t)volumeNameSize, "%s", source);
	if (fsName != NULL && fsNameSize > 0)
		snprintf(fsName, (size_t)fsNameSize, "%s", type);
	return 1;
}

/* Milliseconds of a clock that never goes back, wrapping at 2^32 like the Windows one. */
EXPORT uint32_t timeGetTime(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return (uint32_t)((uint64_t)ts.tv_sec * 1000u + (uint64_t)ts.tv_nsec / 1000000u);
}

/*
 * SendMessage for a RichTextBox under Mono, whose handle is no Win32 window. The text is read
 * from the control through Mono's embedding API (Control.FromHandle(hwnd).Text), and measured
 * and drawn with libgdiplus: under Mono, Graphics.GetHdc hands over the GpGraphics itself.
 * EM_FORMATRANGE with a FORMATRANGE measures the characters from chrg.cpMin that fit in rc
 * (twips), remembers that band, draws it when wParam is not 0, and returns the index of the
 * first character that did not fit; with lParam NULL it forgets the band and returns 0.
 * EM_DISPLAYBAND draws the remembered band.
 */
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int cpMin, cpMax; } CHARRANGE;
typedef struct { void *hdc, *hdcTarget; RECT rc, rcPage; CHARRANGE chrg; } FORMATRANGE;
typedef struct { float x, y, width, height; } RectF;

extern void *mono_image_loaded(const char *name);
extern void *mono_class_from_name(void *image, const char *nameSpace, const char *name);
extern void *mono_class_get_method_from_name(void *klass, const char *name, int paramCount);
extern void *mono_runtime_invoke(void *method, void *obj, void **params, void **exc);
extern void *mono_object_get_class(void *obj);
extern void *mono_class_get_property_from_name(void *klass, const char *name);
extern void *mono_property_get_value(void *prop, void *obj, void **params, void **exc);
extern uint16_t *mono_string_chars(void *s);
extern int mono_string_length(void *s);

extern int GdipGetDC(void *graphics, void **hdc);
extern int GdipReleaseDC(void *graphics, void *hdc);
extern int GdipGetPageUnit(void *graphics, int *unit);
extern int GdipGetPageScale(void *graphics, float *scale);
extern int GdipGetDpiX(void *graphics, float *dpi);
extern int GdipGetDpiY(void *graphics, float *dpi);
extern int GdipCreateMatrix(void **matrix);
extern int GdipGetWorldTransform(void *graphics, void *matrix);
extern int GdipGetMatrixElements(void *matrix, float *elements);
extern int GdipDeleteMatrix(void *matrix);
extern int GdipGetGenericFontFamilySansSerif(void **family);
extern int GdipCreateFont(void *family, float emSize, int style, int unit, void **font);
extern int GdipCreateStringFormat(int flags, int language, void **format);
extern int GdipCreateSolidFill(uint32_t argb, void **brush);
extern int GdipMeasureString(void *graphics, const uint16_t *text, int length, void *font,
	const RectF *layout, void *format, RectF *box, int *codepointsFitted, int *linesFilled);
extern int GdipDrawString(void *graphics, const uint16_t *text, int length, void *font,
	const RectF *layout, void *format, void *brush);

#define EM_DISPLAYBAND 0x0433
#define EM_FORMATRANGE 0x0439

static void *band_graphics;
static uint16_t *band_text;
static int band_length;
static void *font, *format, *brush;

/* The control's text, copied; NULL when the handle is no control. */
static uint16_t *control_text(void *hwnd, int *length)
{
	void *image = mono_image_loaded("System.Windows.Forms");
	void *klass, *method, *control, *prop, *text, *exc = NULL, *args[1];
	uint16_t *copy;

	if (image == NULL || (klass = mono_class_from_name(image, "System.Windows.Forms", "Control")) == NULL
		|| (method = mono_class_get_method_from_name(klass, "FromHandle", 1)) == NULL)
		return NULL;
	args[0] = &hwnd;
	control = mono_runtime_invoke(method, NULL, args, &exc);
	if (control == NULL || exc != NULL
		|| (prop = mono_class_get_property_from_name(mono_object_get_class(control), "Text")) == NULL)
		return NULL;
	text = mono_property_get_value(prop, control, NULL, &exc);
	if (text == NULL || exc != NULL)
		return NULL;
	*length = mono_string_length(text);
	copy = malloc(sizeof(uint16_t) * (size_t)(*length + 1));
	memcpy(copy, mono_string_chars(text), sizeof(uint16_t) * (size_t)*length);
	return copy;
}

/* Twips to the graphics' world units: page units (GDI+ Unit: World, Display, Pixel, Point, Inch,
   Document, Millimeter; Display is 1/100 inch as on a printer page) less the world transform's
   scale. */
static RectF twips_to_page(void *graphics, const RECT *rc)
{
	static const float perInch[] = { 0, 100, 0, 72, 1, 300, 25.4f };
	int unit = 2;
	float scale = 1, dpiX = 96, dpiY = 96, fx, fy, m[6] = { 1, 0, 0, 1, 0, 0 };
	void *matrix = NULL;
	RectF r;

	GdipGetPageUnit(graphics, &unit);
	GdipGetPageScale(graphics, &scale);
	GdipGetDpiX(graphics, &dpiX);
	GdipGetDpiY(graphics, &dpiY);
	if (GdipCreateMatrix(&matrix) == 0)
	{
		GdipGetWorldTransform(graphics, matrix);
		GdipGetMatrixElements(matrix, m);
		GdipDeleteMatrix(matrix);
	}
	fx = (unit > 0 && unit < 7 && perInch[unit] > 0) ? perInch[unit] : dpiX;
	fy = (unit > 0 && unit < 7 && perInch[unit] > 0) ? perInch[unit] : dpiY;
	fx /= 1440.0f * scale * m[0];
	fy /= 1440.0f * scale * m[3];
	r.x = rc->left * fx;
	r.y = rc->top * fy;
	r.width = (rc->right - rc->left) * fx;
	r.height = (rc->bottom - rc->top) * fy;
	return r;
}

/* Measures the band in rc, setting fitted to the characters that fit, or with fitted NULL draws
   it. GetHdc leaves the graphics busy, so it is handed back for the work and taken again after
   it, as the managed ReleaseHdc expects. */
static void use_band(const RECT *rc, int *fitted)
{
	void *hdc = band_graphics;
	int lines;
	RectF r, box;

	GdipReleaseDC(band_graphics, hdc);
	r = twips_to_page(band_graphics, rc);
	if (fitted != NULL)
		GdipMeasureString(band_graphics, band_text, band_length, font, &r, format, &box, fitted, &lines);
	else
		GdipDrawString(band_graphics, band_text, band_length, font, &r, format, brush);
	GdipGetDC(band_graphics, &hdc);
}

static void forget_band(void)
{
	free(band_text);
	band_text = NULL;
	band_graphics = NULL;
	band_length = 0;
}

EXPORT intptr_t SendMessage(void *hwnd, int msg, intptr_t wParam, void *lParam)
{
	FORMATRANGE *fr = lParam;
	uint16_t *text;
	int length = 0, first, last, fitted = 0;

	if (msg == EM_DISPLAYBAND)
	{
		if (band_graphics != NULL)
			use_band(lParam, NULL);
		return band_graphics != NULL;
	}
	if (msg != EM_FORMATRANGE)
		return 0;
	forget_band();
	if (fr == NULL || (text = control_text(hwnd, &length)) == NULL)
		return 0;

	if (font == NULL)
	{
		void *family;
		GdipGetGenericFontFamilySansSerif(&family);
		GdipCreateFont(family, 10, 0, 3 /* UnitPoint */, &font);
		GdipCreateStringFormat(0x2000 /* StringFormatFlagsLineLimit */, 0, &format);
		GdipCreateSolidFill(0xFF000000, &brush);
	}
	first = fr->chrg.cpMin < 0 ? 0 : (fr->chrg.cpMin > length ? length : fr->chrg.cpMin);
	last = (fr->chrg.cpMax < 0 || fr->chrg.cpMax > length) ? length : fr->chrg.cpMax;
	band_graphics = fr->hdc;
	band_length = last > first ? last - first : 0;
	band_text = memmove(text, text + first, sizeof(uint16_t) * (size_t)band_length);

	use_band(&fr->rc, &fitted);
	band_length = fitted;
	if ((int)wParam != 0)
		use_band(&fr->rc, NULL);
	return first + fitted;
}
