/* Stand-in for the eye tracker's control interface, mpaci.dll: the device is not on
   these machines. Its messages come as lines "message param1 param2" from the file
   named by MPACI_INPUT, else from standard input, and go to the message callback. */
#include <fcntl.h>
#include <poll.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

typedef struct { int x, y, width, height; void *hwnd; } MPACI_ControlData;
typedef void (*MPACI_Callback)(int message, int param1, int param2);

static MPACI_Callback callback;
static pthread_t reader;
static volatile int running, paused;
static int input;

static void *Read(void *arg) {
    char line[256], c;
    size_t n = 0;
    int message, param1, param2;
    while (running) {
        struct pollfd p = { input, POLLIN, 0 };
        if (poll(&p, 1, 50) < 1 || read(input, &c, 1) < 1) {
            usleep(50000);
        } else if (c != '\n') {
            if (n < sizeof line - 1) line[n++] = c;
        } else {
            line[n] = 0;
            n = 0;
            if (sscanf(line, "%d %d %d", &message, &param1, &param2) == 3 && callback && !(paused && message == 1))
                callback(message, param1, param2);
        }
    }
    return NULL;
}

int MPACI_Terminate(void) {
    if (running) {
        running = 0;
        pthread_join(reader, NULL);
        if (input) close(input);
    }
    return 1;
}

int MPACI_Initialize(void) {
    const char *name = getenv("MPACI_INPUT");
    MPACI_Terminate();
    callback = NULL;
    paused = 0;
    input = name ? open(name, O_RDONLY | O_NONBLOCK) : 0;
    if (input < 0) return 0;
    running = 1;
    return pthread_create(&reader, NULL, Read, NULL) == 0;
}

int MPACI_SetMessageCallback(MPACI_Callback c) {
    callback = c;
    return 1;
}

int MPACI_SetControls(int type, MPACI_ControlData *controls, int count) {
    for (int i = 0; i < count; i++)
        dprintf(1, "mpaci: control %d: %dx%d\n", i, controls[i].width, controls[i].height);
    return 1;
}

int MPACI_SetPaused(int p) {
    paused = p;
    dprintf(1, "mpaci: %s\n", p ? "paused" : "resumed");
    return 1;
}

int MPACI_SetTrackStatusVisible(int visible) {
    dprintf(1, "mpaci: track status %s\n", visible ? "shown" : "hidden");
    return 1;
}
