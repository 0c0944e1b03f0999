/*
 * Stand-in for the modem lines of a real serial port (not part of the product).
 *
 * Mono's SerialPort.Open sets DTR/RTS with ioctl(TIOCMGET/TIOCMSET), which a pseudo-terminal
 * (socat pty pair) refuses with ENOTTY/EINVAL, so Open throws "Inappropriate ioctl for device".
 * Preloaded with LD_PRELOAD=.../libptyshim.so, this shim lets every ioctl through to libc and,
 * only when a modem-line request fails, answers it from a remembered line state (CTS/DSR/CD up).
 * Built by stubs/ElsaviaDevice/ElsaviaDevice.csproj: gcc -shared -fPIC -o bin/libptyshim.so ptyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines = TIOCM_DTR | TIOCM_RTS;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int rc = real_ioctl(fd, request, arg);
    if (rc == 0 || (errno != ENOTTY && errno != EINVAL))
        return rc;
    switch (request) {
    case TIOCMGET: *(int *)arg = lines | TIOCM_CTS | TIOCM_DSR | TIOCM_CD; return 0;
    case TIOCMSET: lines = *(int *)arg; return 0;
    case TIOCMBIS: lines |= *(int *)arg; return 0;
    case TIOCMBIC: lines &= ~*(int *)arg; return 0;
    case TIOCSBRK: case TIOCCBRK: return 0;
    }
    return rc;
}
