/* Stand-in for DicDAL.dll, the program's native network layer, and for the dictionary service
 * behind it; neither can be had. Exports and arguments are those of NetRequest's delegates: C strings
 * in, a C string out, *cmd set to the HTTP-like status (200 on success).
 * Real work where the service does real work: lookups, pinyin and versions come from the data files
 * in DicDAL.data/ beside this library (a file of the same name in the state folder wins); saved words,
 * tokens, SMS codes and bound phones are kept in the state folder, $DICDAL_STATE (default: the current
 * folder). Sign-in, SMS, billing, translation, speech and OCR are plain stand-ins computed from their
 * input; billing always answers unpaid, SMS refuses a number that is not 11 digits. No network is used. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <limits.h>
#include <stdarg.h>
#include <stdio.h>
#include <time.h>
#include "base64.h"

#define ERR(code, msg) "{\"error_code\":" #code ",\"error_msg\":\"" msg "\"}"

static char *ret(int *cmd, int status, const char *fmt, ...)
{
    char *s = NULL;
    va_list ap;
    va_start(ap, fmt);
    if (vasprintf(&s, fmt, ap) < 0) s = NULL;
    va_end(ap);
    *cmd = status;
    return s;
}

static char *state_path(const char *name)
{
    const char *dir = getenv("DICDAL_STATE");
    char *path = NULL;
    if (asprintf(&path, "%s/%s", dir && *dir ? dir : ".", name) < 0) return NULL;
    return path;
}

static char *read_all(const char *path)
{
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    char *s = malloc(n + 1);
    fseek(f, 0, SEEK_SET);
    s[fread(s, 1, n, f)] = 0;
    fclose(f);
    return s;
}

static char *read_state(const char *name)
{
    char *path = state_path(name), *s = read_all(path);
    free(path);
    return s;
}

static void write_state(const char *name, const char *text, const char *mode)
{
    char *path = state_path(name);
    FILE *f = fopen(path, mode);
    if (f) {
        fputs(text, f);
        fclose(f);
    }
    free(path);
}

/* A data file of the service: the state folder's copy first, else the one shipped beside this library. */
static char *data_file(const char *name)
{
    char *s = read_state(name), *path = NULL;
    Dl_info self;
    if (s || !dladdr((void *)data_file, &self)) return s;
    if (asprintf(&path, "%.*s/DicDAL.data/%s", (int)(strrchr(self.dli_fname, '/') - self.dli_fname), self.dli_fname, name) < 0) return NULL;
    s = read_all(path);
    free(path);
    return s;
}

/* The rest of the line whose first tab-separated field is key (the text is cut there), or NULL. */
static char *find_line(char *text, const char *key)
{
    size_t n = strlen(key);
    for (char *line = text; line && *line; line = strchr(line, '\n') ? strchr(line, '\n') + 1 : NULL) {
        if (strncmp(line, key, n) == 0 && line[n] == '\t') {
            char *end = strchr(line, '\n');
            if (end) *end = 0;
            return line + n + 1;
        }
    }
    return NULL;
}

static unsigned long hash(const char *s)
{
    unsigned long h = 5381;
    while (*s) h = h * 33 + (unsigned char)*s++;
    return h;
}

static char *json_escape(const char *s)
{
    char *out = malloc(strlen(s) * 2 + 1), *p = out;
    for (; *s; s++) {
        if (*s == '"' || *s == '\\') *p++ = '\\';
        *p++ = (*s == '\n' || *s == '\t') ? ' ' : *s;
    }
    *p = 0;
    return out;
}

/* The text value of "key":"…" in a flat JSON object, or "". */
static char *json_field(const char *json, const char *key)
{
    char *pattern = NULL;
    if (asprintf(&pattern, "\"%s\":\"", key) < 0) return strdup("");
    const char *start = strstr(json, pattern), *end;
    start = start ? start + strlen(pattern) : "";
    free(pattern);
    end = strchr(start, '"');
    return strndup(start, end ? (size_t)(end - start) : strlen(start));
}

/* The user a token was issued to, or NULL. */
static char *user_of(const char *token)
{
    char *tokens = read_state("tokens"), *user = NULL;
    if (tokens && *token && (user = find_line(tokens, token))) user = strdup(user);
    free(tokens);
    return user;
}

static char *user_reply(int *cmd, const char *token, const char *user)
{
    char name[64], *phone;
    snprintf(name, sizeof name, "phone_%s", user);
    phone = read_state(name);
    char *s = ret(cmd, 200, "{\"error_code\":0,\"error_msg\":\"ok\",\"data\":{\"access_token\":\"%s\",\"expires_in\":2592000,"
        "\"user_info\":{\"id\":\"%s\",\"phone\":{\"phone\":\"%s\"},\"wechat\":{\"nickname\":\"user%s\",\"headimgurl\":\"\","
        "\"unionid\":\"un%s\",\"openid\":\"op%s\"}},\"vip\":{\"timestamp\":0,\"vip\":false}}}",
        token, user, phone ? phone : "", user, user, user);
    free(phone);
    return s;
}

static char *collect_file(const char *user)
{
    static char name[64];
    snprintf(name, sizeof name, "collect_%s", user);
    return name;
}

/* Drops the saved word whose first field is chinese; says whether one was there. */
static int remove_word(const char *user, const char *chinese)
{
    char *text = read_state(collect_file(user)), *line, *next;
    int found = 0;
    size_t n = strlen(chinese);
    char *kept = NULL;
    size_t len = 0;
    FILE *out = open_memstream(&kept, &len);
    for (line = text; line && *line; line = next) {
        next = strchr(line, '\n');
        next = next ? next + 1 : line + strlen(line);
        if (strncmp(line, chinese, n) == 0 && line[n] == '\t') found = 1;
        else fwrite(line, 1, next - line, out);
    }
    fclose(out);
    write_state(collect_file(user), kept, "w");
    free(kept);
    free(text);
    return found;
}

static char *dictionary_entry(const char *word)
{
    char *dict = data_file("dictionary.tsv"), *line = dict ? find_line(dict, word) : NULL;
    line = line ? strdup(line) : NULL;
    free(dict);
    return line; /* translation \t entries */
}

char *CheckWord(const char *word64, const char *type, const char *token, int *cmd)
{
    char *word = b64_decode(word64), *entry = dictionary_entry(word);
    char *s = ret(cmd, 200, "{\"status\":%d}", entry != NULL);
    free(word);
    free(entry);
    return s;
}

char *dictionary(const char *word, const char *lang, const char *token, int *cmd)
{
    char *entry = dictionary_entry(word), *entries = entry ? strchr(entry, '\t') : NULL;
    if (!entries) {
        free(entry);
        return ret(cmd, 200, "{\"status\":0,\"data\":null}");
    }
    char *text = b64_encode((unsigned char *)entries + 1, strlen(entries + 1));
    char *s = ret(cmd, 200, "{\"status\":1,\"data\":{\"key_index\":\"0\",\"key_text\":\"base64\",\"text\":\"%s\"}}", text);
    free(text);
    free(entry);
    return s;
}

char *translate(const char *text, const char *unionid, const char *phone, const char *token, int *cmd)
{
    char *user = user_of(token), *entry, *result, *s;
    if (!user) return ret(cmd, 40001, "");
    entry = dictionary_entry(text);
    if (entry) *strchr(entry, '\t') = 0;
    result = json_escape(entry ? entry : text);
    int chinese = (unsigned char)text[0] >= 0xE0;
    s = ret(cmd, 200, "{\"success\":\"true\",\"data\":{\"result\":\"%s\",\"src\":\"%s\",\"dest\":\"%s\"}}",
        result, chinese ? "zh" : "ug", chinese ? "ug" : "zh");
    free(user);
    free(entry);
    free(result);
    return s;
}

/* Speech: a WAV tone in the state folder, a tenth of a second per byte of text; its file URL. */
char *trumpet(const char *text64, const char *type, const char *token, int *cmd)
{
    char *text = b64_decode(text64), name[64], *path, full[PATH_MAX];
    unsigned samples = 800 * (unsigned)(strlen(text) + 1);
    unsigned header[] = { 0x46464952, 36 + samples, 0x45564157, 0x20746d66, 16, 0x00010001, 8000, 8000, 0x00080001, 0x61746164, samples };
    snprintf(name, sizeof name, "tts_%lx.wav", hash(text));
    path = state_path(name);
    FILE *f = fopen(path, "wb");
    if (!f || !realpath(path, full)) {
        free(text);
        free(path);
        if (f) fclose(f);
        return ret(cmd, 500, "");
    }
    fwrite(header, 4, 11, f);
    for (unsigned i = 0; i < samples; i++) fputc(i % 16 < 8 ? 160 : 96, f);
    fclose(f);
    free(text);
    free(path);
    return ret(cmd, 200, "file://%s", full);
}

char *ocrRequest(const char *image, const char *type, const char *token, int *cmd)
{
    return ret(cmd, 200, "{\"success\":\"true\",\"data\":{\"result\":\"\"}}");
}

char *collect_addWord(const char *json, const char *unused, const char *token, int *cmd)
{
    char *user = user_of(token);
    if (!user) return ret(cmd, 200, ERR(40001, "token invalid"));
    char *chinese = json_field(json, "chinese"), *uyghur = json_field(json, "uyghur"), *pinyin = json_field(json, "pinyin"), *line, now[32];
    time_t t = time(NULL);
    strftime(now, sizeof now, "%Y-%m-%d %H:%M:%S", localtime(&t));
    remove_word(user, chinese);
    if (asprintf(&line, "%s\t%s\t%s\t%s\n", chinese, uyghur, pinyin, now) >= 0) {
        write_state(collect_file(user), line, "a");
        free(line);
    }
    free(chinese);
    free(uyghur);
    free(pinyin);
    free(user);
    return ret(cmd, 200, ERR(0, "ok"));
}

/* The user's saved words, newest first, page by page (pages count from 0). */
char *collect_getData(const char *page, const char *size, const char *token, int *cmd)
{
    char *user = user_of(token);
    if (!user) return ret(cmd, 200, ERR(40001, "token invalid"));
    char *text = read_state(collect_file(user)), *rows[4096], *out = NULL, *line;
    int total = 0, first = atoi(page) * atoi(size), last = first + atoi(size);
    size_t len;
    for (line = text ? strtok(text, "\n") : NULL; line && total < 4096; line = strtok(NULL, "\n")) rows[total++] = line;
    FILE *m = open_memstream(&out, &len);
    fprintf(m, "{\"error_code\":0,\"error_msg\":\"ok\",\"data\":{\"total\":%d,\"data_list\":[", total);
    for (int i = first; i < last && i < total; i++) {
        char *row = rows[total - 1 - i], *f[4];
        for (int k = 0; k < 4; k++) {
            f[k] = row;
            row = strchr(row, '\t');
            if (row) *row++ = 0; else row = "";
        }
        fprintf(m, "%s{\"chinese\":\"%s\",\"uyghur\":\"%s\",\"pinyin\":\"%s\",\"updated_at\":\"%s\"}", i > first ? "," : "", f[0], f[1], f[2], f[3]);
    }
    fprintf(m, "]}}");
    fclose(m);
    free(text);
    free(user);
    *cmd = 200;
    return out;
}

char *collect_delete(const char *chinese64, const char *unused, const char *token, int *cmd)
{
    char *user = user_of(token);
    if (!user) return ret(cmd, 200, ERR(40001, "token invalid"));
    char *chinese = b64_decode(chinese64);
    int found = remove_word(user, chinese);
    free(chinese);
    free(user);
    return found ? ret(cmd, 200, ERR(0, "ok")) : ret(cmd, 200, ERR(40046, "word not saved"));
}

static char *serve(const char *name, int *cmd)
{
    char *s = data_file(name);
    *cmd = s ? 200 : 404;
    return s ? s : strdup("");
}

char *calendarPhrases(const char *unused, const char *token, int *cmd) { return serve("calendar.json", cmd); }

char *checkVersion(const char *unused, const char *token, int *cmd) { return serve("version.json", cmd); }

char *getVipConf(const char *token, const char *unused, int *cmd) { return serve("vipconf.json", cmd); }

/* One pinyin a character, from the table; any character it lacks makes the answer unsuccessful. */
char *getPinyin(const char *word, const char *token, int *cmd)
{
    char *table = data_file("pinyin.tsv"), *out = NULL, ch[8];
    size_t len;
    int ok = table != NULL, n = 0;
    FILE *m = open_memstream(&out, &len);
    for (const char *p = word; *p && ok; p += n) {
        for (n = 1; (p[n] & 0xC0) == 0x80; n++) { }
        snprintf(ch, sizeof ch, "%.*s", n, p);
        char *copy = strdup(table), *pinyin = find_line(copy, ch);
        ok = pinyin != NULL;
        if (ok) fprintf(m, "%s\"%s\"", p == word ? "" : ",", pinyin);
        free(copy);
    }
    fclose(m);
    char *s = ret(cmd, 200, "{\"success\":\"%s\",\"data\":[%s]}", ok ? "true" : "false", ok ? out : "");
    free(out);
    free(table);
    return s;
}

/* Sign-in: the code names the account; the token issued for it is recorded. */
char *login_wechat(const char *code, const char *unused, int *cmd)
{
    char token[32], user[16], *line;
    if (!*code) return ret(cmd, 200, ERR(40029, "invalid code"));
    snprintf(user, sizeof user, "%lu", 100000 + hash(code) % 900000);
    snprintf(token, sizeof token, "tk%lx", hash(code) * 31 + 7);
    char *known = user_of(token);
    if (!known && asprintf(&line, "%s\t%s\n", token, user) >= 0) {
        write_state("tokens", line, "a");
        free(line);
    }
    free(known);
    return user_reply(cmd, token, user);
}

char *checkVIP(const char *token, const char *unused, int *cmd)
{
    char *user = user_of(token);
    if (!user) return ret(cmd, 200, ERR(40001, "token invalid"));
    char *s = user_reply(cmd, token, user);
    free(user);
    return s;
}

char *tokenAuth(const char *input, const char *language, const char *token, int *cmd)
{
    char *user = user_of(token);
    if (!user) return ret(cmd, 200, ERR(40001, "token invalid"));
    free(user);
    return ret(cmd, 200, ERR(0, "ok"));
}

/* A mobile number is 11 digits; the SMS service refuses anything else. */
static int bad_phone(const char *phone)
{
    return strlen(phone) != 11 || strspn(phone, "0123456789") != 11;
}

/* SMS: the code "sent" to the phone is recorded in the state folder. */
char *getSMS(const char *phone, const char *token, int *cmd)
{
    char *user = user_of(token), name[64], code[8];
    if (!user) return ret(cmd, 200, ERR(40001, "token invalid"));
    if (bad_phone(phone)) { free(user); return ret(cmd, 200, ERR(422, "invalid phone")); }
    snprintf(name, sizeof name, "sms_%s", phone);
    snprintf(code, sizeof code, "%04lu", hash(phone) % 10000);
    write_state(name, code, "w");
    free(user);
    return ret(cmd, 200, "{\"error_code\":0,\"error_msg\":\"ok\",\"data\":{\"code\":\"\"}}");
}

char *verifyPhone(const char *phone, const char *code, const char *token, int *cmd)
{
    char *user = user_of(token), name[64], *sent;
    if (!user) return ret(cmd, 200, ERR(40001, "token invalid"));
    if (bad_phone(phone)) { free(user); return ret(cmd, 200, ERR(422, "invalid phone")); }
    snprintf(name, sizeof name, "sms_%s", phone);
    sent = read_state(name);
    char *s;
    if (sent && strcmp(sent, code) == 0) {
        snprintf(name, sizeof name, "phone_%s", user);
        write_state(name, phone, "w");
        s = user_reply(cmd, token, user);
    } else s = ret(cmd, 200, ERR(40022, "wrong code"));
    free(sent);
    free(user);
    return s;
}

/* Billing stand-in: orders are made but never paid. */
char *getPayUrl(const char *product, const char *token, int *cmd)
{
    char *user = user_of(token);
    if (!user) return ret(cmd, 200, ERR(40001, "token invalid"));
    char trade[48];
    snprintf(trade, sizeof trade, "QT%lx%lx", (unsigned long)time(NULL), hash(product) ^ hash(token));
    free(user);
    return ret(cmd, 200, "{\"error_code\":0,\"error_msg\":\"ok\",\"data\":{\"code_url\":\"weixin://wxpay/bizpayurl?pr=%s\",\"out_trade_no\":\"%s\",\"is_contract\":false}}", trade, trade);
}

char *orderQuery(const char *trade, const char *token, int *cmd)
{
    char *user = user_of(token);
    if (!user) return ret(cmd, 200, ERR(40001, "token invalid"));
    free(user);
    return ret(cmd, 200, "{\"error_code\":0,\"error_msg\":\"ok\",\"data\":{\"code\":\"\",\"result\":0}}");
}

/* GET: only file URLs are served. */
char *getRequest(const char *url, const char *unused, int *cmd)
{
    char *s = strncmp(url, "file://", 7) == 0 ? read_all(url + 7) : NULL;
    *cmd = s ? 200 : 404;
    return s ? s : strdup("");
}
