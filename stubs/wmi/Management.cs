// Stand-in for WMI (System.Management) under Mono: the types and members the suite calls.
// Instances come from wmi.txt beside this assembly (or the file GARRIVEL_WMI_DATA names), one
// instance a line, "Class: Name=Value; Name=Value", and Win32_PnPEntity has one more instance per
// board the board stand-in (libgarrivel-board.so) has plugged in. Queries are WQL:
// SELECT ... FROM Class [WHERE Name = 'v' | Name LIKE 'p%', joined by AND / OR].
// Event watchers look for boards plugged in or out every half second and raise
// Win32_DeviceChangeEvent (EventType 2 arrival, 3 removal). The classes derive from what the
// framework's do (Component), since the callers' compiled calls (Dispose) name those.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Management
{
    public class ManagementBaseObject : Component
    {
        internal readonly string ClassName;
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementBaseObject(string className)
        {
            ClassName = className;
        }

        public object this[string propertyName]
        {
            get { return GetPropertyValue(propertyName); }
            set { Values[propertyName] = value; }
        }

        public object GetPropertyValue(string propertyName)
        {
            object value;
            if (!Values.TryGetValue(propertyName, out value))
                throw new ManagementException("Not found");
            return value;
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(string className) : base(className)
        {
        }
    }

    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementScope
    {
        public ManagementScope(string path)
        {
            Path = path;
        }

        internal string Path { get; private set; }
    }

    public class ManagementQuery
    {
        internal ManagementQuery(string query)
        {
            QueryString = query;
        }

        public virtual string QueryString { get; set; }
    }

    public class ObjectQuery : ManagementQuery
    {
        public ObjectQuery(string query) : base(query)
        {
        }
    }

    public class EventQuery : ManagementQuery
    {
        public EventQuery(string query) : base(query)
        {
        }
    }

    public class WqlEventQuery : EventQuery
    {
        public WqlEventQuery(string queryOrEventClassName) : base(queryOrEventClassName)
        {
        }
    }

    public class ManagementObjectCollection : ICollection, IEnumerable, IDisposable
    {
        private readonly List<ManagementBaseObject> objects;

        internal ManagementObjectCollection(List<ManagementBaseObject> objects)
        {
            this.objects = objects;
        }

        public int Count { get { return objects.Count; } }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return this; } }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)objects).CopyTo(array, index);
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(objects);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private readonly List<ManagementBaseObject> objects;
            private int index = -1;

            internal ManagementObjectEnumerator(List<ManagementBaseObject> objects)
            {
                this.objects = objects;
            }

            public ManagementBaseObject Current { get { return objects[index]; } }
            object IEnumerator.Current { get { return Current; } }

            public bool MoveNext()
            {
                return ++index < objects.Count;
            }

            public void Reset()
            {
                index = -1;
            }

            public void Dispose()
            {
            }
        }
    }

    public class ManagementObjectSearcher : Component
    {
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            var wql = Wql.Parse(query.QueryString);
            var found = Repository.Instances(wql.ClassName).Where(wql.Matches).ToList();
            return new ManagementObjectCollection(found);
        }
    }

    public class ManagementEventArgs : EventArgs
    {
        internal ManagementEventArgs()
        {
        }
    }

    public class EventArrivedEventArgs : ManagementEventArgs
    {
        internal EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            NewEvent = newEvent;
        }

        public ManagementBaseObject NewEvent { get; private set; }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class ManagementEventWatcher : Component
    {
        private readonly Wql wql;
        private Timer timer;
        private HashSet<string> known;

        public ManagementEventWatcher(EventQuery query)
        {
            wql = Wql.Parse(query.QueryString);
        }

        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
            lock (this)
            {
                if (timer != null) return;
                known = Devices();
                timer = new Timer(Poll, null, 500, 500);
            }
        }

        public void Stop()
        {
            lock (this)
            {
                if (timer != null) timer.Dispose();
                timer = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            Stop();
            base.Dispose(disposing);
        }

        private static HashSet<string> Devices()
        {
            return new HashSet<string>(Repository.Instances("Win32_PnPEntity").Select(device => (string)device["DeviceID"]));
        }

        private void Poll(object state)
        {
            HashSet<string> now = Devices(), before;
            lock (this)
            {
                if (timer == null) return;
                before = known;
                known = now;
            }
            foreach (var added in now.Except(before)) Raise(true);
            foreach (var removed in before.Except(now)) Raise(false);
        }

        private void Raise(bool arrival)
        {
            if (!wql.ClassName.Equals("Win32_DeviceChangeEvent", StringComparison.OrdinalIgnoreCase))
                return;
            var e = new ManagementBaseObject(wql.ClassName);
            e["EventType"] = (ushort)(arrival ? 2 : 3);
            var handler = EventArrived;
            if (handler != null && wql.Matches(e)) handler(this, new EventArrivedEventArgs(e));
        }
    }

    /// <summary>
    /// The instances WMI answers with: those of the data file, and the boards plugged in.
    /// </summary>
    internal static class Repository
    {
        [DllImport("libgarrivel-board.so")]
        private static extern int GarriVelBoardList([Out] ushort[] pids, int max);

        internal static IEnumerable<ManagementBaseObject> Instances(string className)
        {
            string path = Environment.GetEnvironmentVariable("GARRIVEL_WMI_DATA");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Path.GetDirectoryName(typeof(Repository).Assembly.Location), "wmi.txt");
            var lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
            foreach (var line in lines)
            {
                int colon = line.IndexOf(':');
                if (colon < 0 || line.StartsWith("#") || !line.Substring(0, colon).Trim().Equals(className, StringComparison.OrdinalIgnoreCase))
                    continue;
                var instance = new ManagementObject(className);
                foreach (var pair in line.Substring(colon + 1).Split(';').Where(p => p.Contains('=')))
                {
                    var value = pair.Substring(pair.IndexOf('=') + 1).Trim();
                    ushort number;
                    instance[pair.Substring(0, pair.IndexOf('=')).Trim()] = ushort.TryParse(value, out number) ? (object)number : value;
                }
                yield return instance;
            }
            if (className.Equals("Win32_PnPEntity", StringComparison.OrdinalIgnoreCase))
            {
                var pids = new ushort[16];
                int count;
                try
                {
                    count = GarriVelBoardList(pids, pids.Length);
                }
                catch (DllNotFoundException)
                {
                    count = 0;
                }
                for (int i = 0; i < count; i++)
                    yield return Device(string.Format(@"HID\VID_187C&PID_{0:X4}\1&{1:X4}", pids[i], i));
            }
        }

        internal static ManagementBaseObject Device(string deviceId)
        {
            var device = new ManagementObject("Win32_PnPEntity");
            device["DeviceID"] = deviceId;
            device["PNPDeviceID"] = deviceId;
            device["Name"] = "HID-compliant device";
            return device;
        }
    }

    /// <summary>
    /// A parsed WQL query: the class, and the WHERE clause as OR-ed groups of AND-ed tests.
    /// </summary>
    internal class Wql
    {
        internal string ClassName;
        private readonly List<List<string[]>> anyOf = new List<List<string[]>>();

        internal static Wql Parse(string query)
        {
            var m = Regex.Match(query, @"^\s*SELECT\s+.+?\s+FROM\s+(\w+)(?:\s+WHERE\s+(.*))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success)
                throw new ManagementException("Invalid query");
            var wql = new Wql { ClassName = m.Groups[1].Value };
            if (m.Groups[2].Success)
            {
                foreach (var any in Regex.Split(m.Groups[2].Value, @"\s+OR\s+", RegexOptions.IgnoreCase))
                {
                    wql.anyOf.Add(Regex.Split(any, @"\s+AND\s+", RegexOptions.IgnoreCase).Select(test =>
                    {
                        var t = Regex.Match(test.Trim(), @"^([\w.]+)\s*(=|\bLIKE\b)\s*'?([^']*)'?$", RegexOptions.IgnoreCase);
                        if (!t.Success) throw new ManagementException("Invalid query");
                        return new[] { t.Groups[1].Value, t.Groups[2].Value.ToUpperInvariant(), t.Groups[3].Value };
                    }).ToList());
                }
            }
            return wql;
        }

        internal bool Matches(ManagementBaseObject instance)
        {
            return anyOf.Count == 0 || anyOf.Any(all => all.All(test => Matches(instance, test)));
        }

        private static bool Matches(ManagementBaseObject instance, string[] test)
        {
            object value;
            string text = instance.Values.TryGetValue(test[0], out value) && value != null ? value.ToString() : "";
            if (test[1] == "LIKE")
            {
                var pattern = "^" + Regex.Escape(test[2]).Replace("%", ".*").Replace("_", ".") + "$";
                return Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            return text.Equals(test[2], StringComparison.OrdinalIgnoreCase);
        }
    }
}
