/*
 * Stand-in for the parts of Windows' kernel32 that Zenrolor.Basic calls (Win32Tool, LocalTime)
 * and Mono lacks; Zenrolor.Basic.dll.config maps "kernel32" and "Kernel32.dll" here.
 * INI files are real. SetLocalTime is a plain stand-in of the clock: it checks and reports the
 * time it was asked to set and leaves this machine's clock alone.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct
{
    unsigned short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

/* Where a key stands in an INI text. */
typedef struct
{
    const char *section_end; /* end of the section's last line; NULL when there is no section */
    const char *line;        /* the key's line; NULL when the key is missing */
    const char *line_end;
    const char *value;
    const char *value_end;
} ini_place;

static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    char *text;
    long size;
    if (!f)
    {
        return NULL;
    }
    fseek(f, 0, SEEK_END);
    size = ftell(f);
    fseek(f, 0, SEEK_SET);
    text = malloc(size + 1);
    size = (long)fread(text, 1, size, f);
    text[size] = '\0';
    fclose(f);
    return text;
}

static void trim(const char **start, const char **end)
{
    while (*start < *end && (**start == ' ' || **start == '\t'))
    {
        (*start)++;
    }
    while (*end > *start && ((*end)[-1] == ' ' || (*end)[-1] == '\t'))
    {
        (*end)--;
    }
}

/* Whether [start, end) equals name without regard to case. */
static int same_name(const char *start, const char *end, const char *name)
{
    size_t length = strlen(name);
    return (size_t)(end - start) == length && strncasecmp(start, name, length) == 0;
}

static void ini_find(const char *text, const char *section, const char *key, ini_place *place)
{
    const char *line = text;
    int in_section = 0;
    memset(place, 0, sizeof *place);
    while (*line)
    {
        const char *eol = line + strcspn(line, "\r\n");
        const char *next = eol;
        const char *start = line;
        const char *end = eol;
        if (*next == '\r')
        {
            next++;
        }
        if (*next == '\n')
        {
            next++;
        }
        trim(&start, &end);
        if (start < end && *start == '[')
        {
            const char *close = memchr(start, ']', end - start);
            const char *name = start + 1;
            const char *name_end = close ? close : end;
            trim(&name, &name_end);
            in_section = same_name(name, name_end, section);
            if (in_section)
            {
                place->section_end = next;
            }
        }
        else if (in_section)
        {
            const char *equals = memchr(start, '=', end - start);
            place->section_end = next;
            if (equals)
            {
                const char *name_end = equals;
                const char *value = equals + 1;
                trim(&start, &name_end);
                trim(&value, &end);
                if (same_name(start, name_end, key))
                {
                    place->line = line;
                    place->line_end = next;
                    place->value = value;
                    place->value_end = end;
                    return;
                }
            }
        }
        line = next;
    }
}

/* Adds or replaces key=value in the section, creating the file and the section as needed.
   Returns nonzero on success. Deleting (a NULL key or value) is not called by the library. */
int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    char *text;
    FILE *f;
    ini_place place;
    int ok;
    if (!section || !key || !value || !path)
    {
        return 0;
    }
    text = read_file(path);
    if (!text)
    {
        text = calloc(1, 1);
    }
    ini_find(text, section, key, &place);
    f = fopen(path, "wb");
    if (!f)
    {
        free(text);
        return 0;
    }
    if (place.line)
    {
        fwrite(text, 1, place.line - text, f);
        fprintf(f, "%s=%s\n", key, value);
        fputs(place.line_end, f);
    }
    else if (place.section_end)
    {
        fwrite(text, 1, place.section_end - text, f);
        if (place.section_end[-1] != '\n')
        {
            fputc('\n', f);
        }
        fprintf(f, "%s=%s\n", key, value);
        fputs(place.section_end, f);
    }
    else
    {
        fputs(text, f);
        if (*text && text[strlen(text) - 1] != '\n')
        {
            fputc('\n', f);
        }
        fprintf(f, "[%s]\n%s=%s\n", section, key, value);
    }
    ok = fclose(f) == 0;
    free(text);
    return ok;
}

/* Copies the value, or the default when the file, section or key is missing, into buffer and
   returns the number of characters copied, not counting the terminating null. */
unsigned int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buffer, int size, const char *path)
{
    const char *value = def ? def : "";
    const char *value_end = value + strlen(value);
    char *text = path ? read_file(path) : NULL;
    long count = 0;
    if (text && section && key)
    {
        ini_place place;
        ini_find(text, section, key, &place);
        if (place.line)
        {
            value = place.value;
            value_end = place.value_end;
        }
    }
    if (buffer && size > 0)
    {
        count = value_end - value;
        if (count > size - 1)
        {
            count = size - 1;
        }
        memcpy(buffer, value, count);
        buffer[count] = '\0';
    }
    free(text);
    return count;
}

/* Returns TRUE when the fields form a valid date and time, FALSE otherwise. */
int SetLocalTime(const SYSTEMTIME *time)
{
    static const int days[] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
    int leap = (time->wYear % 4 == 0 && time->wYear % 100 != 0) || time->wYear % 400 == 0;
    int valid = time->wYear >= 1601 && time->wYear <= 30827
        && time->wMonth >= 1 && time->wMonth <= 12
        && time->wDay >= 1 && time->wDay <= days[time->wMonth - 1] + (time->wMonth == 2 && leap)
        && time->wHour < 24 && time->wMinute < 60 && time->wSecond < 60 && time->wMilliseconds < 1000;
    fprintf(stderr, "SetLocalTime (stand-in, the clock is left alone): %04u-%02u-%02u %02u:%02u:%02u\n",
        time->wYear, time->wMonth, time->wDay, time->wHour, time->wMinute, time->wSecond);
    return valid;
}
