/* Plain stand-in for the two pieces of Windows that NortaRel meets under Mono on Linux, loaded
 * with LD_PRELOAD:
 * - kernel32's SetThreadExecutionState (Form_Main_Load keeps the system awake): Mono looks the
 *   entry up among the process's own symbols, so defining it here answers the call;
 * - the modem-line ioctls (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC), which fail on the socat
 *   pseudo-terminal that stands in for the TTP's USB serial port ("Inappropriate ioctl for
 *   device") and would make Mono's SerialPort.Open fail: here they succeed. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stdint.h>
#include <sys/ioctl.h>

uint32_t SetThreadExecutionState(uint32_t flags)
{
    return flags;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result < 0 && (errno == ENOTTY || errno == EINVAL)
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET && arg)
            *(int *)arg = TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
        errno = 0;
        return 0;
    }
    return result;
}
