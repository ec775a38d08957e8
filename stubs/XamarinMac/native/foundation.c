/* Stand-in for the two Foundation functions src calls by P/Invoke (Xamarin.Mac host, Foundation). */
#include <stdlib.h>

typedef struct { double x, y, w, h; } CGRect;

const char *NSHomeDirectory(void)
{
	const char *h = getenv("HOME");
	return h ? h : "/";
}

void NSDivideRect(CGRect in, CGRect *slice, CGRect *rem, double amount, unsigned long edge)
{
	double a = amount < 0 ? 0 : amount;
	double lim = (edge & 1) ? in.h : in.w;
	if (a > lim)
		a = lim;
	*slice = in;
	*rem = in;
	switch (edge) {
	case 0: slice->w = a; rem->x += a; rem->w -= a; break;
	case 1: slice->h = a; rem->y += a; rem->h -= a; break;
	case 2: slice->x += in.w - a; slice->w = a; rem->w -= a; break;
	default: slice->y += in.h - a; slice->h = a; rem->h -= a; break;
	}
}
