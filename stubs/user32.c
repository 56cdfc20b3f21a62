/* Stand-in for Windows' user32.dll: the four calls that MPACIWrapper makes, done with
   Xlib on the X11 windows of Mono's Windows Forms, where a control's handle is its
   client window, held by its outer window, a child of its parent's client window. */
#include <X11/Xlib.h>

typedef int (*EnumChildProc)(Window hwnd, int lParam);
typedef struct { int left, top, right, bottom; } RECT;

static Display *display;
static Time time;

static Display *Open(void) {
    if (!display) {
        XInitThreads();
        display = XOpenDisplay(NULL);
    }
    return display;
}

/* Calls proc for each client window below w, top of the stacking order first. */
static int Enum(Window w, EnumChildProc proc, int lParam) {
    Window root, parent, *outer, *client;
    unsigned int n, m;
    int go = 1;
    if (!XQueryTree(Open(), w, &root, &parent, &outer, &n)) return 1;
    while (go && n--) {
        if (!XQueryTree(display, outer[n], &root, &parent, &client, &m)) continue;
        while (go && m--) go = proc(client[m], lParam) && Enum(client[m], proc, lParam);
        if (client) XFree(client);
    }
    if (outer) XFree(outer);
    return go;
}

int EnumChildWindows(Window hwnd, EnumChildProc proc, int lParam) {
    Enum(hwnd, proc, lParam);
    return 1;
}

int GetClientRect(Window hwnd, RECT *rect) {
    Window root;
    int x, y;
    unsigned int width, height, border, depth;
    if (!XGetGeometry(Open(), hwnd, &root, &x, &y, &width, &height, &border, &depth)) return 0;
    rect->left = rect->top = 0;
    rect->right = width;
    rect->bottom = height;
    return 1;
}

/* WM_LBUTTONDOWN and WM_LBUTTONUP become a press and a release of the left button,
   each far enough in time from the last that no two make a double click. */
int PostMessage(Window hwnd, int msg, int wParam, int lParam) {
    XEvent e = { 0 };
    if (msg != 0x201 && msg != 0x202) return 0;
    e.xbutton.type = msg == 0x201 ? ButtonPress : ButtonRelease;
    e.xbutton.window = hwnd;
    e.xbutton.time = time += 10000;
    e.xbutton.button = Button1;
    e.xbutton.x = (short)lParam;
    e.xbutton.y = lParam >> 16;
    e.xbutton.same_screen = True;
    XSendEvent(Open(), hwnd, False, NoEventMask, &e);
    XFlush(display);
    return 1;
}

int SendMessage(Window hwnd, int msg, int wParam, int lParam) {
    PostMessage(hwnd, msg, wParam, lParam);
    return 0;
}
