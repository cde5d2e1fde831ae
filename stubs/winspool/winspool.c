/* Stands in for the Windows spooler (winspool.drv) that SelriNo's BadgePrintService calls: EnumPrinters lists CUPS's printers. */
#include <dlfcn.h>
#include <stdint.h>
#include <string.h>

typedef struct { char *name; char *value; } cups_option_t;
typedef struct { char *name; char *instance; int is_default; int num_options; cups_option_t *options; } cups_dest_t;

/* PRINTER_INFO_2 as BadgePrintService declares it (strings are UTF-8 pointers on Linux). */
typedef struct
{
    char *pServerName, *pPrinterName, *pShareName, *pPortName, *pDriverName, *pComment, *pLocation;
    void *pDevMode;
    char *pSepFile, *pPrintProcessor, *pDatatype, *pParameters;
    void *pSecurityDescriptor;
    uint32_t Attributes, Priority, DefaultPriority, StartTime, UntilTime, Status, cJobs, AveragePPM;
} PRINTER_INFO_2;

/* Level 2 only; the printers come from CUPS (libcups.so.2). A CUPS queue whose printer-state is 5 (stopped)
   reports Status 1 (paused), any other 0 (ready). Without CUPS the list is empty. */
int EnumPrinters(uint32_t flags, const char *name, uint32_t level, uint8_t *buffer, uint32_t size,
                 uint32_t *needed, uint32_t *returned)
{
    (void)flags; (void)name;
    *needed = 0;
    *returned = 0;
    if (level != 2)
        return 0;
    void *cups = dlopen("libcups.so.2", RTLD_NOW);
    if (cups == NULL)
        return 1;
    int (*getDests)(cups_dest_t **) = (int (*)(cups_dest_t **))dlsym(cups, "cupsGetDests");
    void (*freeDests)(int, cups_dest_t *) = (void (*)(int, cups_dest_t *))dlsym(cups, "cupsFreeDests");
    const char *(*getOption)(const char *, int, cups_option_t *) =
        (const char *(*)(const char *, int, cups_option_t *))dlsym(cups, "cupsGetOption");
    cups_dest_t *dests = NULL;
    int count = getDests(&dests), printers = 0;
    uint32_t total = 0;
    for (int i = 0; i < count; i++)
        if (dests[i].instance == NULL)
        {
            printers++;
            total += sizeof(PRINTER_INFO_2) + (uint32_t)strlen(dests[i].name) + 1;
        }
    *needed = total;
    int ok = buffer != NULL && size >= total;
    if (ok)
    {
        memset(buffer, 0, total);
        PRINTER_INFO_2 *info = (PRINTER_INFO_2 *)buffer;
        char *text = (char *)(info + printers);
        for (int i = 0; i < count; i++)
        {
            if (dests[i].instance != NULL)
                continue;
            const char *state = getOption("printer-state", dests[i].num_options, dests[i].options);
            strcpy(text, dests[i].name);
            info->pPrinterName = text;
            info->Status = state != NULL && strcmp(state, "5") == 0 ? 1 : 0;
            text += strlen(text) + 1;
            info++;
        }
        *returned = (uint32_t)printers;
    }
    freeDests(count, dests);
    /* libcups stays loaded: its per-thread data has destructors that run when the calling thread ends. */
    return ok || total == 0;
}
