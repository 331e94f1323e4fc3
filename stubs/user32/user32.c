/* Stand-in for the Windows user32 window calls that BomEasySettingWizard makes (the system menu
 * and bringing an earlier instance forward). Mono maps them here through the dllmap of the
 * program's config. There is no system menu under X11: the menu handed out only counts the
 * items inserted into it, and window calls answer as for a window that is not minimised. */
#include <stdint.h>

typedef struct { unsigned int items; } menu_t;
static menu_t system_menu;

void *GetSystemMenu(void *hwnd, int revert) { (void)hwnd; (void)revert; return &system_menu; }
int GetMenuItemCount(void *menu) { return menu ? (int)((menu_t *)menu)->items : -1; }
int InsertMenuItem(void *menu, unsigned int item, int by_position, const void *info)
{
    (void)item; (void)by_position; (void)info;
    if (!menu) return 0;
    ((menu_t *)menu)->items++;
    return 1;
}
int SetForegroundWindow(void *hwnd) { return hwnd != 0; }
int ShowWindowAsync(void *hwnd, int cmd) { (void)cmd; return hwnd != 0; }
int IsIconic(void *hwnd) { (void)hwnd; return 0; }
