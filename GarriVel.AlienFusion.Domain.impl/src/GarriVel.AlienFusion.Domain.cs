using System;
using System.Linq;
using GarriVel.AlienFusion.Domain.impl;
using GarriVel.AlienFusion.Domain.impl.Data;
using System.Xml.Serialization;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using System.Management;
using System.Security.Principal;

namespace GarriVel.AlienFusion.Domain.impl {
    /// <summary>
    /// Interface to the PowerPlan DataStore
    /// </summary>
    public interface IPowerPlanDS {
        /// <summary>
        /// Adds a new plan to the Datastore for a given personality
        /// </summary>
        /// <param name="guid">the GUID of the power plan to add</param>
        /// <param name="personality">the GUID of the personality applying this plan</param>
        /// <param name="preferred">true if the plan is the most preferred power plan for the given personality</param>
        void addPlan(Guid guid, Guid personality, bool preferred);

        /// <summary>
        /// Retrieves the details of a given plan
        /// </summary>
        /// <param name="plan">the power plan to retrieve</param>
        /// <returns>a SettingsDS.PlansRow containing the details of the plan</returns>
        SettingsDS.PlansRow getPlan(IPowerPlan plan);

        /// <summary>
        /// Retrieves the details of a given plan
        /// </summary>
        /// <param name="guid">the GUID of the plan to retrieve</param>
        /// <returns>a SettingsDS.PlansRow containing the details of the plan</returns>
        SettingsDS.PlansRow getPlan(Guid guid);
        
        /// <summary>
        /// Saves a power plan in the Datastore
        /// </summary>
        /// <param name="plan">the power plan to save</param>
        void save(IPowerPlan plan);

        /// <summary>
        /// Deletes a given plan from the DataStore
        /// </summary>
        /// <param name="plan">the power plan to delete</param>
        void delete(IPowerPlan plan);
    }
  
    /// <summary>
    /// Field order and types mirror the native PROCESS_INFORMATION layout; reordering or resizing
    /// fields breaks marshalling of the filled-in result.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PROCESS_INFORMATION {
        /// <summary>
        /// IntPtr keeps handle fields pointer-sized, so the struct matches on both 32-bit and
        /// 64-bit processes.
        /// </summary>
        public IntPtr hProcess;
        public IntPtr hThread;
        public int dwProcessID;
        public int dwThreadID;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SECURITY_ATTRIBUTES {
        /// <summary>
        /// Must be set to the struct's marshalled size before passing it to native code.
        /// </summary>
        public Int32 Length;
        public IntPtr lpSecurityDescriptor;
        public bool bInheritHandle;
    }

    /// <summary>
    /// Members rely on implicit values 0 to 3, which must stay in this order to match the native
    /// impersonation levels.
    /// </summary>
    internal enum SECURITY_IMPERSONATION_LEVEL : int {
        SecurityAnonymous,
        SecurityIdentification,
        SecurityImpersonation,
        SecurityDelegation
    }

    /// <summary>
    /// Values match the native service state codes, so reading a state as this enum depends on them
    /// staying as they are.
    /// </summary>
    public enum SERVICE_STATUS : int {
        STOPPED = 1,
        START_PENDING = 2,
        STOP_PENDING = 3,
        RUNNING = 4,
        CONTINUE_PENDING = 5,
        PAUSE_PENDING = 6,
        PAUSED = 7
    }

    /// <summary>
    /// Control codes a service handler receives; only stop, shutdown and power events are listed
    /// here.
    /// </summary>
    public enum SERVICE_CONTROL : int {
        STOP = 1,
        SHUTDOWN = 5,
        POWEREVENT = 13
    }

    /// <summary>
    /// These are bit flags, unlike SERVICE_CONTROL, so they can be combined with OR.
    /// </summary>
    public enum SERVICE_CONTROLS_ACCEPTED : int {
        STOP = 1,
        SHUTDOWN = 4,
        POWEREVENT = 64,
        /// <summary>
        /// Combines the three flags: 1 | 4 | 64 = 69.
        /// </summary>
        STOP_SHUTDOWN_AND_POWEREVENT = (STOP | SHUTDOWN | POWEREVENT)
    }

    internal enum TOKEN_TYPE : int {
        /// <summary>
        /// Starts at 1, so TokenImpersonation is implicitly 2.
        /// </summary>
        TokenPrimary = 1,
        TokenImpersonation
    }
}
