/*
 * Stand-in for the native FMOD sound library (fmod.dll) that MP3Play calls. FMOD and the sound
 * device are not rebuilt here: this library plays nothing aloud. It opens the file a stream is
 * made from, reports its length in bytes, and moves the position on with the clock while the
 * stream plays, so that MP3Play sees progress and the end of the track.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef struct
{
    int length;          /* bytes */
    int bytesPerSecond;
    int position;        /* bytes, as it was at 'started' */
    int playing;
    double started;      /* seconds */
} stream;

static double now(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

static int position(stream *s)
{
    double p = s->position;
    if (s->playing)
        p += (now() - s->started) * s->bytesPerSecond;
    return p < s->length ? (int)p : s->length;
}

int FSOUND_Init(int mixrate, int maxsoftwarechannels, int flags)
{
    return 1;
}

/* data points to the file's name, a Windows path whose backslashes are taken as slashes */
stream *FSOUND_Stream_Open(const char *data, int mode, int offset, int length)
{
    char *name = strdup(data);
    for (char *c = name; *c; c++)
        if (*c == '\\') *c = '/';
    FILE *f = fopen(name, "rb");
    free(name);
    if (!f) return NULL;

    unsigned char header[32] = {0};
    size_t got = fread(header, 1, sizeof header, f);
    fseek(f, 0, SEEK_END);
    stream *s = calloc(1, sizeof(stream));
    s->length = (int)ftell(f);
    fclose(f);
    /* a WAV file names its byte rate; anything else is taken as a 128 kbit/s MP3 */
    s->bytesPerSecond = 16000;
    if (got >= 32 && !memcmp(header, "RIFF", 4) && !memcmp(header + 8, "WAVE", 4))
        s->bytesPerSecond = header[28] | header[29] << 8 | header[30] << 16 | header[31] << 24;
    if (s->bytesPerSecond <= 0) s->bytesPerSecond = 16000;
    return s;
}

int FSOUND_Stream_Play(int channel, stream *s)
{
    if (!s) return -1;
    s->position = position(s);
    s->started = now();
    s->playing = 1;
    return channel;
}

/* a stream that has played to its end starts from the beginning when played again */
int FSOUND_Stream_Stop(stream *s)
{
    if (!s) return 0;
    s->position = position(s);
    if (s->position >= s->length) s->position = 0;
    s->playing = 0;
    return 1;
}

int FSOUND_Stream_SetPosition(stream *s, int pos)
{
    if (!s || pos < 0 || pos > s->length) return 0;
    s->position = pos;
    s->started = now();
    return 1;
}

int FSOUND_Stream_GetPosition(stream *s)
{
    return s ? position(s) : 0;
}

int FSOUND_Stream_GetLength(stream *s)
{
    return s ? s->length : 0;
}

/* milliseconds played */
int FSOUND_Stream_GetTime(stream *s)
{
    return s ? (int)((long long)position(s) * 1000 / s->bytesPerSecond) : 0;
}

void FSOUND_Close(void)
{
}
