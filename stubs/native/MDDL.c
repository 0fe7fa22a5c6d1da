/*
 * Stand-in for MDDL.dll, the device library that reports the keyboard's backlight (KB) and
 * stealth-mode (SM) status, which is not on this machine. Built into libMDDL.so
 * (stubs/Stubs.csproj) and mapped in place of MDDL.dll by the dllmap of
 * GarriVel.Tools.CCMadDog.COM.dll.config.
 *
 * The device's state comes from the environment, read at each call: GARRIVEL_MDDL_KB (keyboard
 * lit, nonzero) and GARRIVEL_MDDL_SM (stealth mode), numbers, 0 when unset. Returns 1 (done).
 */
#include <stdlib.h>

static unsigned char state(const char *name)
{
    const char *value = getenv(name);
    return value ? (unsigned char)strtol(value, NULL, 0) : 0;
}

int MDDL_GetAlienKBSMStatus(unsigned char *kb, unsigned char *sm)
{
    *kb = state("GARRIVEL_MDDL_KB");
    *sm = state("GARRIVEL_MDDL_SM");
    return 1;
}
