/* Stand-in for Windows user32 under Mono: only RegisterHotKey and
   UnregisterHotKey, as HotKeyRegister imports them. It keeps the registered
   combinations; no key press ever reaches it, so no WM_HOTKEY is posted. */
#include <errno.h>
#include <stddef.h>

#define ERROR_HOTKEY_ALREADY_REGISTERED 1409
#define MAX_HOTKEYS 256

struct hotkey { void *hwnd; int id; int modifiers; int vk; int used; };

static struct hotkey hotkeys[MAX_HOTKEYS];

int RegisterHotKey(void *hwnd, int id, int modifiers, int vk)
{
    struct hotkey *free_slot = NULL;
    for (int i = 0; i < MAX_HOTKEYS; i++) {
        if (!hotkeys[i].used) {
            if (free_slot == NULL)
                free_slot = &hotkeys[i];
        } else if (hotkeys[i].modifiers == modifiers && hotkeys[i].vk == vk) {
            /* Mono reads errno as the last error for SetLastError = true. */
            errno = ERROR_HOTKEY_ALREADY_REGISTERED;
            return 0;
        }
    }
    if (free_slot == NULL) {
        errno = ENOMEM;
        return 0;
    }
    *free_slot = (struct hotkey){ hwnd, id, modifiers, vk, 1 };
    return 1;
}

int UnregisterHotKey(void *hwnd, int id)
{
    for (int i = 0; i < MAX_HOTKEYS; i++) {
        if (hotkeys[i].used && hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) {
            hotkeys[i].used = 0;
            return 1;
        }
    }
    return 0;
}
