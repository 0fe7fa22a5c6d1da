/*
 * Gives strongly typed access to the assembly's embedded string table. A lazily created
 * ResourceManager reads the embedded resources named
 * GarriVel.GalraLix.Controller.Properties.Resources, and each string property looks up its own key
 * with the culture held in Culture. Every member is static, and the internal constructor keeps
 * outside code from creating instances. Setting Culture changes the result of all later string
 * reads.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Diagnostics;
using System.Globalization;

namespace GarriVel.GalraLix.Controller.Properties
{
    /// <summary>
    /// DebuggerNonUserCode makes the debugger step over these members by default.
    /// </summary>
    [DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class Resources
    {
        /// <summary>
        /// Null until the first ResourceManager read; concurrent first reads may each build a
        /// manager, and the last assignment is kept.
        /// </summary>
        static ResourceManager resourceMan;
        /// <summary>
        /// Null means lookups use the current thread's UI culture.
        /// </summary>
        static CultureInfo resourceCulture;

        /// <summary>
        /// Internal, so only this assembly can create instances; no member uses instance state.
        /// </summary>
        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                // ReferenceEquals compares identity directly, which avoids any overloaded equality
                // operator.
                if (ReferenceEquals(resourceMan, null))
                {
                    // The base name must equal the embedded .resources name, or every GetString
                    // call throws MissingManifestResourceException.
                    ResourceManager manager = new ResourceManager("GarriVel.GalraLix.Controller.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                // The value is not validated; assigning null returns lookups to the thread's UI
                // culture.
                resourceCulture = value;
            }
        }

        public static string AccessError
        {
            get
            {
                // GetString returns null when the key is absent from the requested culture and its
                // whole fallback chain, so a missing key yields null rather than an exception.
                return ResourceManager.GetString("AccessError", resourceCulture);
            }
        }

        public static string ControllerCommunicationError
        {
            get
            {
                // Each property passes resourceCulture on every call instead of caching the
                // string, so a later Culture change shows up on the next read.
                return ResourceManager.GetString("ControllerCommunicationError", resourceCulture);
            }
        }

        public static string ControllerName
        {
            get
            {
                return ResourceManager.GetString("ControllerName", resourceCulture);
            }
        }

        public static string ControllerRunningError
        {
            get
            {
                return ResourceManager.GetString("ControllerRunningError", resourceCulture);
            }
        }

        public static string DarkenedInfo
        {
            get
            {
                return ResourceManager.GetString("DarkenedInfo", resourceCulture);
            }
        }

        public static string DelayInfo
        {
            get
            {
                return ResourceManager.GetString("DelayInfo", resourceCulture);
            }
        }

        /// <summary>
        /// The key is spelled exactly as in the resource table, and the property name and key must
        /// stay identical for the lookup to find the entry.
        /// </summary>
        public static string Dimligthsonbattery
        {
            get
            {
                return ResourceManager.GetString("Dimligthsonbattery", resourceCulture);
            }
        }

        public static string DisableGalraLixEvents
        {
            get
            {
                return ResourceManager.GetString("DisableGalraLixEvents", resourceCulture);
            }
        }

        public static string DisabledInfo
        {
            get
            {
                return ResourceManager.GetString("DisabledInfo", resourceCulture);
            }
        }

        public static string DisabledMode
        {
            get
            {
                return ResourceManager.GetString("DisabledMode", resourceCulture);
            }
        }

        public static string DisableNowInfo
        {
            get
            {
                return ResourceManager.GetString("DisableNowInfo", resourceCulture);
            }
        }

        public static string EditorName
        {
            get
            {
                // Reads go through the ResourceManager property, so the first string read from any
                // property also creates the manager.
                return ResourceManager.GetString("EditorName", resourceCulture);
            }
        }

        public static string EnableGalraLix
        {
            get
            {
                return ResourceManager.GetString("EnableGalraLix", resourceCulture);
            }
        }

        public static string EnableGalraLixEvents
        {
            get
            {
                return ResourceManager.GetString("EnableGalraLixEvents", resourceCulture);
            }
        }

        public static string EnableAPIAccess
        {
            get
            {
                return ResourceManager.GetString("EnableAPIAccess", resourceCulture);
            }
        }

        public static string Exit
        {
            get
            {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }

        public static string GoDark
        {
            get
            {
                return ResourceManager.GetString("GoDark", resourceCulture);
            }
        }

        /// <summary>
        /// For a culture with no entry for this key, the lookup falls back through parent cultures
        /// to the neutral resources.
        /// </summary>
        public static string GoDarkModeInfo
        {
            get
            {
                return ResourceManager.GetString("GoDarkModeInfo", resourceCulture);
            }
        }

        public static string GoLight
        {
            get
            {
                return ResourceManager.GetString("GoLight", resourceCulture);
            }
        }

        public static string IncludeStatusZonesOnGoDark
        {
            get
            {
                return ResourceManager.GetString("IncludeStatusZonesOnGoDark", resourceCulture);
            }
        }

        public static string KeepDimligthsalways
        {
            get
            {
                // Key matching is case-sensitive because IgnoreCase is left at its default, so the
                // casing here must match the resource entry.
                return ResourceManager.GetString("KeepDimligthsalways", resourceCulture);
            }
        }

        public static string KeepStatusZones
        {
            get
            {
                return ResourceManager.GetString("KeepStatusZones", resourceCulture);
            }
        }

        public static string QuickChange
        {
            get
            {
                return ResourceManager.GetString("QuickChange", resourceCulture);
            }
        }

        public static string Shutdown
        {
            get
            {
                return ResourceManager.GetString("Shutdown", resourceCulture);
            }
        }

        public static string StartingUpInfo
        {
            get
            {
                return ResourceManager.GetString("StartingUpInfo", resourceCulture);
            }
        }

        public static string ThirdPartyDisabledInfo
        {
            get
            {
                return ResourceManager.GetString("ThirdPartyDisabledInfo", resourceCulture);
            }
        }

        public static string UpdatingThemeInfo
        {
            get
            {
                return ResourceManager.GetString("UpdatingThemeInfo", resourceCulture);
            }
        }

        public static string UpgradingFirmwareInfo
        {
            get
            {
                // Adding a string means adding the entry to the resource table and a property of
                // this same shape; a property whose key has no entry returns null.
                return ResourceManager.GetString("UpgradingFirmwareInfo", resourceCulture);
            }
        }
    }
}
