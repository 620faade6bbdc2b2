/* Stand-in for the emulator core "emulate1", the native library behind global's DllImports.
 * The real core (an emulated ZX Spectrum with its processor, tape, disks and sound chip) is not
 * here. This one keeps the machine's 48K memory and border and draws its screen, plays a tape
 * for its length, holds the drives, the settings and a sound dump, and makes the key click. It
 * runs no processor. Each call that changes its state appends a line to emulate1.log in the
 * files folder given to init. Built by Stubs.csproj with gcc into libemulate1.so. */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define WIDTH 640
#define HEIGHT 480
#define SAMPLES 882
#define RAM 0x4000
#define RAM_SIZE 49152
#define TAPE_BYTES_A_FRAME 30

static int32_t video[WIDTH * HEIGHT];
static char fn[1024];
static int32_t sound[SAMPLES];

static unsigned char memory[65536];
static int border;
static long tape_length, tape_position;
static int click;
static FILE *dump;

static char files[1024], home[1024], disk[4][1024];
static char log_path[1100], settings_path[1100], path[2100];
static int tape_traps, joystick, mode, stereo;

/* The machine's 8 colours, then the same made bright, as ARGB. */
static const uint32_t palette[16] = {
	0xFF000000, 0xFF0000CD, 0xFFCD0000, 0xFFCD00CD, 0xFF00CD00, 0xFF00CDCD, 0xFFCDCD00, 0xFFCDCDCD,
	0xFF000000, 0xFF0000FF, 0xFFFF0000, 0xFFFF00FF, 0xFF00FF00, 0xFF00FFFF, 0xFFFFFF00, 0xFFFFFFFF
};

static void note(const char *format, ...)
{
	FILE *log = fopen(log_path, "a");
	if (!log)
		return;
	va_list args;
	va_start(args, format);
	vfprintf(log, format, args);
	va_end(args);
	fputc('\n', log);
	fclose(log);
}

/* fn resolved against the home dir. */
static const char *resolve(void)
{
	snprintf(path, sizeof path, "%s/%s", home, fn);
	return path;
}

static int has_extension(const char *name, const char *extension)
{
	size_t n = strlen(name), m = strlen(extension);
	return n >= m && !strcasecmp(name + n - m, extension);
}

int32_t *Get_VM(void) { return video; }
char *Get_FN(void) { return fn; }
int32_t *Get_SB(void) { return sound; }

/* Memory from 0x4000 cleared, white paper and black ink, a white border, no tape. */
static void start(void)
{
	memset(memory + RAM, 0, RAM_SIZE);
	memset(memory + 0x5800, 0x38, 768);
	border = 7;
	tape_length = tape_position = 0;
}

void init(void)
{
	snprintf(files, sizeof files, "%s", fn);
	snprintf(log_path, sizeof log_path, "%s/emulate1.log", files);
	snprintf(settings_path, sizeof settings_path, "%s/emulate1.cfg", files);
	if (dump)
		fclose(dump);
	dump = NULL;
	click = 0;
	start();
	snprintf(home, sizeof home, "%s", files);
	tape_traps = joystick = mode = stereo = 0;
	memset(disk, 0, sizeof disk);

	FILE *settings = fopen(settings_path, "r");
	if (!settings)
		return;
	char line[1100];
	while (fgets(line, sizeof line, settings)) {
		line[strcspn(line, "\n")] = 0;
		char *value = strchr(line, '=');
		if (!value)
			continue;
		*value++ = 0;
		if (!strcmp(line, "home"))
			snprintf(home, sizeof home, "%s", value);
		else if (!strcmp(line, "tape_traps"))
			tape_traps = atoi(value);
		else if (!strcmp(line, "joystick"))
			joystick = atoi(value);
		else if (!strcmp(line, "mode"))
			mode = atoi(value);
		else if (!strcmp(line, "stereo"))
			stereo = atoi(value);
		else if (!strcmp(line, "disk_b"))
			snprintf(disk[1], sizeof disk[1], "%s", value);
	}
	fclose(settings);
}

/* The 48K screen at twice its size in the middle of the frame, inside the border. */
static void draw(void)
{
	for (int i = 0; i < WIDTH * HEIGHT; i++)
		video[i] = (int32_t)palette[border];
	for (int y = 0; y < 192; y++)
		for (int x = 0; x < 256; x++) {
			int bits = memory[0x4000 | (y & 0xC0) << 5 | (y & 7) << 8 | (y & 0x38) << 2 | x >> 3];
			int attribute = memory[0x5800 + (y >> 3) * 32 + (x >> 3)];
			int colour = bits >> (7 - (x & 7)) & 1 ? attribute & 7 : attribute >> 3 & 7;
			int32_t pixel = (int32_t)palette[colour | (attribute & 0x40 ? 8 : 0)];
			int32_t *p = video + (48 + y * 2) * WIDTH + 64 + x * 2;
			p[0] = p[1] = p[WIDTH] = p[WIDTH + 1] = pixel;
		}
}

/* One 1/50 s frame. */
void step(void)
{
	if (tape_position < tape_length)
		tape_position += TAPE_BYTES_A_FRAME;
	if (dump) {
		fputc(0xFF, dump);
		fflush(dump);
	}
	/* Silence, but for the ROM's short click in the frame after a key press. */
	for (int i = 0; i < SAMPLES; i++)
		sound[i] = click && i < 64 ? (i & 8 ? 0x20002000 : (int32_t)0xE000E000) : 0;
	click = 0;
	draw();
}

/* An even code presses a key, the odd code after it releases it. */
void key(int code)
{
	if (!(code & 1))
		click = 1;
	note("key %d", code);
}

static int load_sna(const unsigned char *data, long length)
{
	if (length < 27 + RAM_SIZE)
		return 0;
	memcpy(memory + RAM, data + 27, RAM_SIZE);
	border = data[26] & 7;
	return 1;
}

/* Version 1 only: PC in bytes 6-7 is 0 in later versions. */
static int load_z80(const unsigned char *data, long length)
{
	static unsigned char ram[RAM_SIZE];
	if (length < 30 || !(data[6] | data[7]))
		return 0;
	int flags = data[12] == 255 ? 1 : data[12];
	long i = 30, o = 0;
	if (flags & 0x20) {
		while (i < length && o < RAM_SIZE)
			if (i + 3 < length && data[i] == 0xED && data[i + 1] == 0xED) {
				for (int k = 0; k < data[i + 2] && o < RAM_SIZE; k++)
					ram[o++] = data[i + 3];
				i += 4;
			} else
				ram[o++] = data[i++];
	} else if (length >= 30 + RAM_SIZE) {
		memcpy(ram, data + 30, RAM_SIZE);
		o = RAM_SIZE;
	}
	if (o < RAM_SIZE)
		return 0;
	memcpy(memory + RAM, ram, RAM_SIZE);
	border = flags >> 1 & 7;
	return 1;
}

static void open_file(const char *name)
{
	FILE *file = fopen(name, "rb");
	if (!file)
		return;
	long length = fseek(file, 0, SEEK_END) ? -1 : ftell(file);
	unsigned char *data = length > 0 ? malloc(length) : NULL;
	int read = data && fseek(file, 0, SEEK_SET) == 0 && fread(data, 1, length, file) == (size_t)length;
	fclose(file);
	int opened = 0;
	if (read) {
		if (has_extension(name, ".sna"))
			opened = load_sna(data, length);
		else if (has_extension(name, ".z80"))
			opened = load_z80(data, length);
		else if (has_extension(name, ".tap") || has_extension(name, ".tzx") || has_extension(name, ".wav")) {
			tape_length = length;
			tape_position = tape_traps ? length : 0;
			opened = 1;
		} else if (has_extension(name, ".trd") || has_extension(name, ".scl") || has_extension(name, ".fdi")) {
			snprintf(disk[0], sizeof disk[0], "%s", name);
			opened = 1;
		}
	}
	free(data);
	if (opened)
		note("open %s", name);
}

void F_open(void) { open_file(resolve()); }
void F_open_full(void) { open_file(fn); }

/* A version-1 .z80, not compressed. No processor runs, so its registers are 0, but for PC,
 * which a version-1 file can't hold as 0: the 48K ROM's main loop. */
void save(void)
{
	unsigned char header[30] = { 0 };
	header[6] = 0xA2;
	header[7] = 0x12;
	header[12] = border << 1;
	header[29] = 1;
	FILE *file = fopen(resolve(), "wb");
	if (!file)
		return;
	fwrite(header, 1, sizeof header, file);
	fwrite(memory + RAM, 1, RAM_SIZE, file);
	fclose(file);
	note("save %s", path);
}

void reset(void)
{
	start();
	note("reset");
}

/* There is no processor to interrupt: the NMI is only recorded. */
void NMI(void) { note("nmi"); }

int GetTapeTraps(void) { return tape_traps; }
void SetTapeTraps(int on) { tape_traps = on; note("tape traps %d", on); }
int GetJOY1(void) { return joystick; }
void SetJOY1(int type) { joystick = type; note("joystick %d", type); }
int GetMode1(void) { return mode; }
void SetMode1(int value) { mode = value; note("architecture %d", value); }
int Get_stereo(void) { return stereo; }
void Set_stereo(int value) { stereo = value; note("stereo %d", value); }

/* 2 while a tape plays, else 0. */
int Gett(void) { return tape_position < tape_length ? 2 : 0; }

void SaveSettings(void)
{
	FILE *settings = fopen(settings_path, "w");
	if (!settings)
		return;
	fprintf(settings, "home=%s\ntape_traps=%d\njoystick=%d\nmode=%d\nstereo=%d\ndisk_b=%s\n",
		home, tape_traps, joystick, mode, stereo, disk[1]);
	fclose(settings);
	note("settings saved");
}

void sethomedir(void)
{
	snprintf(home, sizeof home, "%s", fn);
	note("home %s", home);
}

char *gethomedir(void) { return home; }

void SetDisk(int n)
{
	if (n < 0 || n > 3)
		return;
	snprintf(disk[n], sizeof disk[n], "%s", fn);
	note("disk %d %s", n, disk[n]);
}

char *GetDisk(int n) { return n < 0 || n > 3 ? "" : disk[n]; }

/* 1 starts a PSG file named fn in the home dir, 0 closes it; each frame adds its end mark. */
void DumpPSG1(int begin)
{
	static const unsigned char header[16] = { 'P', 'S', 'G', 0x1A };
	if (dump)
		fclose(dump);
	dump = NULL;
	if (!begin) {
		note("dump stop");
		return;
	}
	dump = fopen(resolve(), "wb");
	if (!dump)
		return;
	fwrite(header, 1, sizeof header, dump);
	fflush(dump);
	note("dump start %s", path);
}
