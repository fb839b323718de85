/* Stand-in helper shared by the DicDAL.dll and Tools.dll stand-ins: Base64, the encoding of the
 * dictionary service's reply text (a protocol's encoding). */
#include <stdlib.h>
#include <string.h>

static const char b64chars[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";

static inline char *b64_encode(const unsigned char *in, size_t len)
{
    char *out = malloc(4 * ((len + 2) / 3) + 1), *p = out;
    for (size_t i = 0; i < len; i += 3) {
        unsigned v = in[i] << 16 | (i + 1 < len ? in[i + 1] << 8 : 0) | (i + 2 < len ? in[i + 2] : 0);
        *p++ = b64chars[v >> 18 & 63];
        *p++ = b64chars[v >> 12 & 63];
        *p++ = i + 1 < len ? b64chars[v >> 6 & 63] : '=';
        *p++ = i + 2 < len ? b64chars[v & 63] : '=';
    }
    *p = 0;
    return out;
}

static inline char *b64_decode(const char *in)
{
    char *out = malloc(strlen(in) / 4 * 3 + 4), *p = out;
    unsigned v = 0;
    int bits = 0;
    for (; *in && *in != '='; in++) {
        const char *c = strchr(b64chars, *in);
        if (!c) continue;
        v = v << 6 | (unsigned)(c - b64chars);
        if ((bits += 6) >= 8) *p++ = (char)(v >> (bits -= 8) & 0xFF);
    }
    *p = 0;
    return out;
}
