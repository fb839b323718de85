/* Stand-in for kernel32's LoadLibrary/GetProcAddress under Mono on Linux (DicCommon.dll.config maps
 * kernel32.dll here). As on Windows, a bare name is looked for in the application folder, which is
 * where this library itself lies. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <limits.h>
#include <stdio.h>
#include <string.h>

void *LoadLibrary(const char *name)
{
    char path[PATH_MAX];
    Dl_info self;
    if (!strchr(name, '/') && dladdr((void *)LoadLibrary, &self) && strrchr(self.dli_fname, '/')) {
        snprintf(path, sizeof path, "%.*s/%s", (int)(strrchr(self.dli_fname, '/') - self.dli_fname), self.dli_fname, name);
        name = path;
    }
    return dlopen(name, RTLD_NOW | RTLD_LOCAL);
}

void *GetProcAddress(void *module, const char *name)
{
    return module ? dlsym(module, name) : NULL;
}
