using System.Globalization;
using System.Resources;

namespace GarriVel.TouchPad.App.Properties
{
    /// <summary>The plug-in's captions, looked up in Resources.resx for the current UI culture.</summary>
    public class Resources
    {
        static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("GarriVel.TouchPad.App.Properties.Resources", typeof(Resources).Assembly)); }
        }

        public static CultureInfo Culture { get; set; }

        public static string ApplicationName { get { return ResourceManager.GetString("ApplicationName", Culture); } }
        public static string RestoreDefaultValuesQuestion { get { return ResourceManager.GetString("RestoreDefaultValuesQuestion", Culture); } }
        public static string Apply { get { return ResourceManager.GetString("Apply", Culture); } }
        public static string Cancel { get { return ResourceManager.GetString("Cancel", Culture); } }
        public static string RestoreDefaults { get { return ResourceManager.GetString("RestoreDefaults", Culture); } }
        public static string TappingViewLinkText { get { return ResourceManager.GetString("TappingViewLinkText", Culture); } }
        public static string SensitivityViewLinkText { get { return ResourceManager.GetString("SensitivityViewLinkText", Culture); } }
        public static string VirtualScrollingViewLinkText { get { return ResourceManager.GetString("VirtualScrollingViewLinkText", Culture); } }
        public static string TappingTitleText { get { return ResourceManager.GetString("TappingTitleText", Culture); } }
        public static string IsTapEnabledText { get { return ResourceManager.GetString("IsTapEnabledText", Culture); } }
        public static string IsDragEnabledText { get { return ResourceManager.GetString("IsDragEnabledText", Culture); } }
        public static string IsDragLockEnabledText { get { return ResourceManager.GetString("IsDragLockEnabledText", Culture); } }
        public static string IsDisabledIfMouseAttachedText { get { return ResourceManager.GetString("IsDisabledIfMouseAttachedText", Culture); } }
        public static string SensitivityTitleText { get { return ResourceManager.GetString("SensitivityTitleText", Culture); } }
        public static string ContactAreaTitle { get { return ResourceManager.GetString("ContactAreaTitle", Culture); } }
        public static string ContactAreaHelp { get { return ResourceManager.GetString("ContactAreaHelp", Culture); } }
        public static string FingerPressureTitle { get { return ResourceManager.GetString("FingerPressureTitle", Culture); } }
        public static string FingerPressureHelp { get { return ResourceManager.GetString("FingerPressureHelp", Culture); } }
        public static string SensitivityMinText { get { return ResourceManager.GetString("SensitivityMinText", Culture); } }
        public static string SensitivityMaxText { get { return ResourceManager.GetString("SensitivityMaxText", Culture); } }
        public static string VirtualScrollingTitleText { get { return ResourceManager.GetString("VirtualScrollingTitleText", Culture); } }
        public static string LongDistanceTitleText { get { return ResourceManager.GetString("LongDistanceTitleText", Culture); } }
        public static string MoreInfoText { get { return ResourceManager.GetString("MoreInfoText", Culture); } }
        public static string IsEnabledVerticalScrollingText { get { return ResourceManager.GetString("IsEnabledVerticalScrollingText", Culture); } }
        public static string IsEnabledVerticalScrollingHelp { get { return ResourceManager.GetString("IsEnabledVerticalScrollingHelp", Culture); } }
        public static string IsEnabledHorizontalScrollingText { get { return ResourceManager.GetString("IsEnabledHorizontalScrollingText", Culture); } }
        public static string IsEnabledHorizontalScrollingHelp { get { return ResourceManager.GetString("IsEnabledHorizontalScrollingHelp", Culture); } }
        public static string IsEnabledCoastingText { get { return ResourceManager.GetString("IsEnabledCoastingText", Culture); } }
        public static string IsEnabledCoastingHelp { get { return ResourceManager.GetString("IsEnabledCoastingHelp", Culture); } }
        public static string IsEnabledEdgeMotionText { get { return ResourceManager.GetString("IsEnabledEdgeMotionText", Culture); } }
        public static string IsEnabledEdgeMotionHelp { get { return ResourceManager.GetString("IsEnabledEdgeMotionHelp", Culture); } }
        public static string IsEnabledChiralMotionText { get { return ResourceManager.GetString("IsEnabledChiralMotionText", Culture); } }
        public static string IsEnabledChiralMotionHelp { get { return ResourceManager.GetString("IsEnabledChiralMotionHelp", Culture); } }
        public static string ScrollingSpeedTitle { get { return ResourceManager.GetString("ScrollingSpeedTitle", Culture); } }
        public static string ScrollingSpeedHelp { get { return ResourceManager.GetString("ScrollingSpeedHelp", Culture); } }
        public static string ScrollingSpeedMinText { get { return ResourceManager.GetString("ScrollingSpeedMinText", Culture); } }
        public static string ScrollingSpeedMaxText { get { return ResourceManager.GetString("ScrollingSpeedMaxText", Culture); } }
        public static string ScrollingRegionTitleText { get { return ResourceManager.GetString("ScrollingRegionTitleText", Culture); } }
        public static string ScrollingRegionTitleHelp { get { return ResourceManager.GetString("ScrollingRegionTitleHelp", Culture); } }
        public static string ScrollingSelectionTitleHelp { get { return ResourceManager.GetString("ScrollingSelectionTitleHelp", Culture); } }
        public static string ScrollItemUnderPointerText { get { return ResourceManager.GetString("ScrollItemUnderPointerText", Culture); } }
        public static string ScrollSelectedItemText { get { return ResourceManager.GetString("ScrollSelectedItemText", Culture); } }
    }
}
