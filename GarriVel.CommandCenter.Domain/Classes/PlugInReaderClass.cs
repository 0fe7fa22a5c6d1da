using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GarriVel.CC_PlugIn;

namespace GarriVel.CommandCenter.Domain.Classes
{
    /// <summary>
    /// Reads the plug-ins from the assemblies of one folder: every public class that implements
    /// ICommandCenterPlugIn in an assembly that references the plug-in contract, in file-name order.
    /// </summary>
    public class PlugInReaderClass : IPlugInReader
    {
        private readonly string folder;

        public PlugInReaderClass(string folder)
        {
            this.folder = folder;
            PlugIns = new PlugInCollection();
        }

        public PlugInCollection PlugIns { get; private set; }

        /// <summary>A plug-in that fails to start is left out.</summary>
        public bool ReadPlugIns()
        {
            PlugIns.Clear();
            foreach (Type type in FindPlugInTypes())
            {
                try
                {
                    PlugIns.Add((ICommandCenterPlugIn)Activator.CreateInstance(type));
                }
                catch (Exception)
                {
                }
            }

            return PlugIns.Count > 0;
        }

        public List<Type> FindPlugInTypes()
        {
            string contract = typeof(ICommandCenterPlugIn).Assembly.GetName().Name;
            var types = new List<Type>();
            var files = Directory.GetFiles(folder, "*.dll").Concat(Directory.GetFiles(folder, "*.exe"));

            foreach (string file in files.OrderBy(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase))
            {
                Type[] found;
                try
                {
                    Assembly assembly = Assembly.LoadFrom(file);
                    if (!assembly.GetReferencedAssemblies().Any(name => name.Name == contract)) continue;
                    found = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // Types that cannot load here are skipped; the others are still read.
                    found = ex.Types;
                }
                catch (Exception)
                {
                    // Not a .NET assembly.
                    continue;
                }

                types.AddRange(found.Where(type => type != null && type.IsClass && type.IsPublic && !type.IsAbstract
                    && type.GetInterfaces().Contains(typeof(ICommandCenterPlugIn))));
            }

            return types;
        }
    }
}
