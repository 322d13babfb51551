/*
 * Stand-in for the parts of Windows' user32 that MessageBoxTimeOut calls and Mono lacks;
 * Zenrolor.Basic.dll.config maps "user32.dll" here. FindWindow finds an X11 window on $DISPLAY
 * by its title, and PostMessage(WM_CLOSE) sends it WM_DELETE_WINDOW, which Mono's WinForms turns
 * into closing the form.
 */
#include <string.h>
#include <X11/Xlib.h>

#define WM_CLOSE 0x0010

static Display *display;

static Display *open_display(void)
{
    if (!display)
    {
        display = XOpenDisplay(NULL);
    }
    return display;
}

/* A window may go away while the tree is walked; its errors are passed over. */
static int ignore_error(Display *d, XErrorEvent *error)
{
    return 0;
}

/* Whether the window's _NET_WM_NAME (UTF-8) or WM_NAME equals title. */
static int has_title(Display *d, Window window, const char *title)
{
    Atom type;
    int format;
    unsigned long count, after;
    unsigned char *name = NULL;
    char *old_name = NULL;
    int same = 0;
    if (XGetWindowProperty(d, window, XInternAtom(d, "_NET_WM_NAME", False), 0, 1024, False,
            XInternAtom(d, "UTF8_STRING", False), &type, &format, &count, &after, &name) == Success && name)
    {
        same = strcmp((char *)name, title) == 0;
        XFree(name);
    }
    if (!same && XFetchName(d, window, &old_name) && old_name)
    {
        same = strcmp(old_name, title) == 0;
        XFree(old_name);
    }
    return same;
}

static Window find_window(Display *d, Window window, const char *title)
{
    Window root, parent, found = 0;
    Window *children = NULL;
    unsigned int count, i;
    if (has_title(d, window, title))
    {
        return window;
    }
    if (XQueryTree(d, window, &root, &parent, &children, &count))
    {
        for (i = 0; i < count && !found; i++)
        {
            found = find_window(d, children[i], title);
        }
        if (children)
        {
            XFree(children);
        }
    }
    return found;
}

/* Returns the id of the window whose title equals windowName, else 0. */
void *FindWindow(const char *className, const char *windowName)
{
    Display *d = open_display();
    XErrorHandler previous;
    Window found;
    if (!d || !windowName)
    {
        return NULL;
    }
    previous = XSetErrorHandler(ignore_error);
    found = find_window(d, DefaultRootWindow(d), windowName);
    XSync(d, False);
    XSetErrorHandler(previous);
    return (void *)found;
}

/* Only WM_CLOSE is posted by the library; it returns nonzero when the message was sent. */
int PostMessage(void *hwnd, int msg, void *wParam, void *lParam)
{
    Display *d = open_display();
    XEvent event;
    if (!d || msg != WM_CLOSE)
    {
        return 0;
    }
    memset(&event, 0, sizeof event);
    event.xclient.type = ClientMessage;
    event.xclient.window = (Window)hwnd;
    event.xclient.message_type = XInternAtom(d, "WM_PROTOCOLS", False);
    event.xclient.format = 32;
    event.xclient.data.l[0] = XInternAtom(d, "WM_DELETE_WINDOW", False);
    event.xclient.data.l[1] = CurrentTime;
    XSendEvent(d, (Window)hwnd, False, NoEventMask, &event);
    XFlush(d);
    return 1;
}
