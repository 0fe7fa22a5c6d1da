using System;
using System.Reflection;
using System.Threading;

namespace GarriVel.GalraLix.Tools
{
    /// <summary>
    /// Watches the Outlook inbox (through its COM automation object) and signals EMAIL_PENDING_ON
    /// when unread mail arrives and EMAIL_PENDING_OFF when none is left. Without Outlook it does
    /// nothing.
    /// </summary>
    public class NewEmailNotifier
    {
        private const int OL_FOLDER_INBOX = 6;

        private readonly NamedEvent pendingOn = new NamedEvent("EMAIL_PENDING_ON", false, false);
        private readonly NamedEvent pendingOff = new NamedEvent("EMAIL_PENDING_OFF", false, false);
        private object outlook;
        private Timer timer;
        private bool? pending;

        public NewEmailNotifier(bool startOutlook, int pollInterval)
        {
            try
            {
                Type type = Type.GetTypeFromProgID("Outlook.Application");
                if (type == null || !startOutlook)
                    return;
                outlook = Activator.CreateInstance(type);
                timer = new Timer(poll, null, 0, pollInterval);
            }
            catch (Exception e)
            {
                LogManager.Log(LogLevel.Error, "NewEmailNotifier", e.Message);
            }
        }

        private static object call(object target, string name, BindingFlags kind, params object[] args)
        {
            return target.GetType().InvokeMember(name, kind, null, target, args);
        }

        private void poll(object state)
        {
            try
            {
                object nameSpace = call(outlook, "GetNamespace", BindingFlags.InvokeMethod, "MAPI");
                object inbox = call(nameSpace, "GetDefaultFolder", BindingFlags.InvokeMethod, OL_FOLDER_INBOX);
                bool unread = Convert.ToInt32(call(inbox, "UnReadItemCount", BindingFlags.GetProperty)) > 0;
                if (pending == unread)
                    return;
                pending = unread;
                (unread ? pendingOn : pendingOff).Set();
            }
            catch (Exception e)
            {
                LogManager.Log(LogLevel.Error, "NewEmailNotifier", e.Message);
            }
        }

        public void ShutdownOutlook()
        {
            if (timer != null)
                timer.Dispose();
            timer = null;
            if (outlook != null && System.Runtime.InteropServices.Marshal.IsComObject(outlook))
                System.Runtime.InteropServices.Marshal.ReleaseComObject(outlook);
            outlook = null;
        }
    }
}
