/*
 * Stand-in for the modem lines of a serial cable when a pseudo-terminal pair (socat) is the
 * cable: a pty has no DTR, RTS, CTS, DSR or CD, and the kernel answers the modem-line ioctls with
 * ENOTTY, which Mono 6.8's SerialPort.Open takes as a failure. Preloaded into a Mono process
 * (LD_PRELOAD=bin/libptymodem.so), it lets those ioctls succeed on a pty: the lines the program
 * sets are kept, and CTS, DSR and CD read as on, as from a device that is ready.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

__attribute__((visibility("default"))) int ioctl(int fd, unsigned long request, ...)
{
	static int (*real)(int, unsigned long, void *);
	static int lines = TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
	va_list ap;
	void *arg;
	int result;

	va_start(ap, request);
	arg = va_arg(ap, void *);
	va_end(ap);
	if (real == NULL)
		real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
	result = real(fd, request, arg);
	if (result != -1 || errno != ENOTTY || arg == NULL)
		return result;

	switch (request)
	{
	case TIOCMGET: *(int *)arg = lines; return 0;
	case TIOCMSET: lines = *(int *)arg | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR; return 0;
	case TIOCMBIS: lines |= *(int *)arg; return 0;
	case TIOCMBIC: lines &= ~*(int *)arg | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR; return 0;
	default: return result;
	}
}
