/* Stand-in for the native "crypto" library as the game's log handler DORNEMEXLog uses it: a log
   sink. DebugLog writes each message as one line to standard output. */
#include <stdio.h>

void DebugLog(const char *s)
{
	if (s == NULL)
		return;
	fputs(s, stdout);
	fputc('\n', stdout);
	fflush(stdout);
}
