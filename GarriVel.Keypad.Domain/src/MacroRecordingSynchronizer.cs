/*
 * Splits macro recording coordination into two sides. The client side issues stop, restart and
 * recording calls and exposes keyboard data through AddKeyboardData. The server side raises a
 * request event for each of those calls and accepts keyboard events. MacroRecordingSynchronizer
 * joins both sides.
 */
using System;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Domain
{
    public interface MacroRecordingSynchronizer:MacroRecordingSynchronizerClient, MacroRecordingSynchronizerServer
    {
        bool DummyProperty { get;  }
    }

    public interface MacroRecordingSynchronizerClient
    {
        /// <summary>
        /// Its parameters match the server's AddKeyboardEvent: virtual key, message, scan code,
        /// flags and extra.
        /// </summary>
        event Action<ushort, int, short, ushort, int> AddKeyboardData;
        void StopSpecialKeysProcessing();
        void RestartSpecialKeysProcessing();
        void StartRecording();
        void StopRecording();
    }

    public interface MacroRecordingSynchronizerServer
    {
        event Action StopSpecialKeysProcessingRequested;
        event Action RestartSpecialKeysProcessingRequested;
        event Action StartRecordingRequested;
        event Action StopRecordingRequested;

        void AddKeyboardEvent(ushort virtualKey, int msg, short scanCode, ushort flags, int extra);
    }
}
