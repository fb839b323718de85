/* Stand-in for Tools.dll, the decoder of the dictionary service's reply (not to be had).
 * Decode(key_index, key_text, text) reverses the DicDAL.dll stand-in's encoding: Base64. */
#include "base64.h"

char *Decode(const char *key_index, const char *key_text, const char *text)
{
    (void)key_index;
    (void)key_text;
    return b64_decode(text ? text : "");
}
