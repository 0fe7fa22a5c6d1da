using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using GarriVel.GalraLix.ModelResources;

namespace GarriVel.GalraLix.Tools
{
    /// <summary>
    /// A model's settings, from its model data (CyberelGalraLixModelResources); a model without data supports nothing and
    /// keeps full brightness.
    /// </summary>
    public class ModelSettings
    {
        private ModelData data;

        public ModelSettings(string model)
        {
            ReadModelDataFor(model);
        }

        /// <summary>Takes the settings of another model.</summary>
        public void ReadModelDataFor(string model)
        {
            data = Read(model);
        }

        public static ModelData Read(string model)
        {
            return string.IsNullOrEmpty(model) ? null : ModelDataReader.Instance.ReadModelData(model);
        }

        public int MinimumTempo { get { return data == null ? 0 : data.MinimumTempo; } }
        public int MaximumTempo { get { return data == null ? 0 : data.MaximumTempo; } }
        public int DefaultTempo { get { return data == null ? 0 : data.DefaultTempo; } }
        public bool SupportTempo { get { return data != null && data.SupportTempo; } }
        public bool SupportPreview { get { return data != null && data.SupportPreview; } }
        public bool SupportGoDark { get { return data != null && data.SupportGoDark; } }
        public bool SupportKeypad { get { return data != null && data.SupportKeypad; } }
        public int MinimumBrightness { get { return data == null ? 100 : data.MinimumBrightness; } }
        public int GoDarkShortcutKeyCode { get { return data == null ? 0 : data.GoDarkShortcutKeyCode; } }
        public string GoDarkShortcutText { get { return data == null ? "" : data.GoDarkShortcutText ?? ""; } }
    }

    public class ColorData
    {
        public string ColorToShow { get; set; }
        public string RealColor { get; set; }
    }

    /// <summary>The quick-change colours of a supported model (the embedded ColorList.xml).</summary>
    public class ColorListReader
    {
        public List<ColorData> ReadColorList(string model)
        {
            var colors = new List<ColorData>();
            if (string.IsNullOrEmpty(model) || !ModelValidator.IsSupported(model))
                return colors;

            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GarriVel.GalraLix.Tools.ColorList.xml"))
            {
                foreach (XElement color in XDocument.Load(stream).Root.Elements("Color"))
                    colors.Add(new ColorData { ColorToShow = (string)color.Attribute("Show"), RealColor = (string)color.Attribute("Real") });
            }
            return colors;
        }
    }

    /// <summary>The LEDs of a model lit on their own (its model data's IndependentLeds), one bit per LED.</summary>
    public class IndependentLedsReader
    {
        public uint ReadColorListAsBits(string model, IndepedentLedType type)
        {
            uint bits = 0;
            var data = ModelSettings.Read(model) as ModelDataClass;
            if (data != null && data.IndependentLeds != null)
                data.IndependentLeds.FindAll(led => led.Type == type).ForEach(led => bits |= 1u << led.LedID);
            return bits;
        }
    }
}
