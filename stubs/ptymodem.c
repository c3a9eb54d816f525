/*
 * Stand-in for a serial device's modem lines, for tests on a pseudo-terminal pair (socat).
 *
 * Mono's SerialPort.Open reads and sets the modem lines (DTR, RTS, ...) with the TIOCMGET and
 * TIOCMSET ioctls. A pty has no modem lines and the kernel refuses those ioctls (ENOTTY), so
 * Open fails on a pty. Loaded with LD_PRELOAD, this library passes every ioctl on to the C
 * library and, only when a modem-line ioctl (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC) is refused
 * on a pty, answers it from a per-descriptor line state instead. A real serial port is never
 * touched, since the kernel answers its ioctls itself.
 *
 * Build: gcc -shared -fPIC -O2 -o stubs/libptymodem.so stubs/ptymodem.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <pthread.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <termios.h>

#define MAX_FDS 4096

/* Lines a connected device shows: data set ready, clear to send, carrier; DTR and RTS raised. */
#define DEFAULT_LINES (TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR)

static int (*real_ioctl)(int, unsigned long, ...);
static int lines[MAX_FDS];
static unsigned char known[MAX_FDS];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* A pty: a UNIX98 slave (majors 136 to 143) or the /dev/ptmx master (5, 2). */
static int is_pty(int fd)
{
    struct stat st;
    if (fstat(fd, &st) != 0 || !S_ISCHR(st.st_mode))
        return 0;
    unsigned int maj = major(st.st_rdev);
    return (maj >= 136 && maj <= 143) || (maj == 5 && minor(st.st_rdev) == 2);
}

static int modem_lines(int fd, unsigned long request, int *arg)
{
    if (fd < 0 || fd >= MAX_FDS || arg == 0) {
        errno = EINVAL;
        return -1;
    }
    pthread_mutex_lock(&lock);
    if (!known[fd]) {
        lines[fd] = DEFAULT_LINES;
        known[fd] = 1;
    }
    switch (request) {
    case TIOCMGET: *arg = lines[fd]; break;
    case TIOCMSET: lines[fd] = *arg; break;
    case TIOCMBIS: lines[fd] |= *arg; break;
    case TIOCMBIC: lines[fd] &= ~*arg; break;
    }
    pthread_mutex_unlock(&lock);
    return 0;
}

int ioctl(int fd, unsigned long request, ...)
{
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    int result = real_ioctl(fd, request, arg);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC) &&
        is_pty(fd))
        return modem_lines(fd, request, (int *)arg);
    return result;
}
