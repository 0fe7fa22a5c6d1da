/*
 * Checks model names against the DeviceModels enum and loads per-model data embedded as manifest
 * resources in the executing assembly. ModelValidator accepts a name only when it exactly matches
 * an enum member and is not Unsupported. ModelDataReader is one shared instance: ReadModelData
 * deserializes a model's ModelData.xml with XmlSerializer, and ReadSystemLedsContent picks a
 * SystemLeds file by a zone count mapped from the model name and returns its bytes. Both return
 * null when the resource is absent.
 */
using System;
using System.Reflection;
using System.IO;

namespace GarriVel.GalraLix.ModelResources
{
    /// <summary>
    /// This static class determines if a model id is supported by the ID Resource assembly
    /// </summary>
    public static class ModelValidator
    {
        public static bool IsModelDefined(string model)
        {
            return Enum.IsDefined(typeof(DeviceModels), model);
        }

        public static bool IsSupported(string model)
        {
            // Enum.IsDefined with a string is case-sensitive, and && short-circuits, so ToLower
            // only runs on names that already match an enum member exactly.
            return ModelValidator.IsModelDefined(model) && model.ToLower() != DeviceModels.Unsupported.ToString().ToLower();
        }
    }

    public class ModelDataReader
    {
        public const string RESOURCE_NAMESPACE_PREFIX = "GarriVel.GalraLix.ModelResources";

        /// <summary>
        /// Eagerly created singleton; the private constructor stops any other instance being made.
        /// </summary>
        private static readonly ModelDataReader instance = new ModelDataReader();
        public static ModelDataReader Instance { get { return instance; } }

        private ModelDataReader() { }

        public ModelData ReadModelData(string model)
        {
            // Example: "M17xR3" gives "GarriVel.GalraLix.ModelResources.M17xR3.ModelData.xml";
            // resource names are case-sensitive.
            string modelDataNamespace = string.Format("{0}.{1}.ModelData.xml", RESOURCE_NAMESPACE_PREFIX, model);
            Stream resStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(modelDataNamespace);
            if (resStream == null) return null;
            ModelData modelData;
            using (resStream)
            {
                // The using block disposes the resource stream whether or not deserialization
                // succeeds.
                modelData = readFromStream(model, resStream);
            }
            return modelData;
        }

        private ModelData readFromStream(string model, Stream stream)
        {
            // Any deserialization error, such as malformed XML, is swallowed and reported to the
            // caller as null.
            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ModelDataClass));
                // The as cast yields null for an unexpected root type; otherwise Model is
                // overwritten with the requested name.
                ModelDataClass data = serializer.Deserialize(stream) as ModelDataClass;
                if(data != null) data.Model = model;
                return data;
            }
            catch { return null; }
        }

        private string getModelSystemLedsNamespace(string model)
        {
            int zone;
            // Matching ignores case, but the original model string is still used in the
            // case-sensitive resource name, so "aurora" maps to zone 4 yet looks up a lowercase
            // path.
            switch (model.ToUpper())
            {
                case "MERCILESS": 
                    zone = 1;
                    break;
                case "TANARIS":
                    zone = 2;
                    break;
                case "AREA51":
                case "AREA51ALX":
                    zone = 5;
                    break;
                case "AURORA":
                    zone = 4;
                    break;
                case "AURORAALX":
                    zone = 8;
                    break;
                case "M11X":
                case "M11XR3":
                case "M15X":
                case "M17X":
                    zone = 10;
                    break;
                case "M14X":
                case "M17XR3":
                case "M18X":
                    zone = 9;
                    break;
                // Unlisted models fall back to zone 0, giving a name like "SystemLeds0Zones.xml";
                // if no such resource exists the caller gets null.
                default: zone = 0;
                    break;
            }

            // Example: "Aurora" gives
            // "GarriVel.GalraLix.ModelResources.Aurora.SystemLeds4Zones.xml".
            return string.Format("{0}.{1}.SystemLeds{2}Zones.xml", RESOURCE_NAMESPACE_PREFIX, model, zone);
        }

        public MemoryStream ReadSystemLedsContent(string model)
        {
            if(string.IsNullOrEmpty(model)) return null;
            string systemLedsModelNamespace = getModelSystemLedsNamespace(model);
            Stream resStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(systemLedsModelNamespace);
            if (resStream == null) return null;
            // The bytes are copied out so the returned MemoryStream stays usable after the
            // resource stream is closed.
            byte[] bytes = new byte[resStream.Length];
            resStream.Read(bytes, 0, (int)resStream.Length);
            resStream.Close();
            return new MemoryStream(bytes);
        }

    }
}
