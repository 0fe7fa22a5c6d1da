using System.Collections.Generic;

namespace GarriVel.GalraLix.ModelResources
{
    /// <summary>
    /// A model's data as its embedded &lt;Model&gt;.ModelData.xml holds it (XmlSerializer); Model
    /// is set from the name it was read for.
    /// </summary>
    public class ModelDataClass : ModelData
    {
        public string Model { get; set; }
        public bool SupportTempo { get; set; }
        public int MinimumTempo { get; set; }
        public int MaximumTempo { get; set; }
        public int DefaultTempo { get; set; }
        public bool SupportExtendedDuration { get; set; }
        public bool SupportPreview { get; set; }
        public bool SupportGoDark { get; set; }
        public int MinimumBrightness { get; set; }
        public int GoDarkShortcutKeyCode { get; set; }
        public string GoDarkShortcutText { get; set; }
        public bool NeedToCheckForALXModel { get; set; }
        public bool SupportKeypad { get; set; }

        /// <summary>The LEDs lit on their own, outside the zones (the keypad's).</summary>
        public List<IndependentLed> IndependentLeds { get; set; }
    }
}
