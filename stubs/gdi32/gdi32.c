/* Stands in for the Windows GDI (gdi32.dll) that RalteRia's page conversion calls: DeleteObject frees a bitmap handle.
   Here System.Drawing's GetHbitmap runs on libgdiplus, whose HBITMAP is a GDI+ image, so it is disposed there. */
#include <dlfcn.h>
#include <stddef.h>

int DeleteObject(void *handle)
{
    void *gdiplus = dlopen("libgdiplus.so", RTLD_NOW);
    if (gdiplus == NULL)
        return 0;
    int (*dispose)(void *) = (int (*)(void *))dlsym(gdiplus, "GdipDisposeImage");
    return dispose != NULL && dispose(handle) == 0;
}
