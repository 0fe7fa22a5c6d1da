/*
 * Starts and stops monitoring, and exposes EnterGoDark and ExitGoDark events.
 */
using System;

namespace GarriVel.Keypad.Domain
{
    public interface KeypadEventManager
    {
        event Action EnterGoDark;
        event Action ExitGoDark;

        void StartMonitoring();
        void StopMonitoring();
    }
}
