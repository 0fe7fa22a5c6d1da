/*
 * Declares a register string and its value, plus read-only properties giving a double-entry flag
 * and the low and high parts of each.
 */
namespace FanCurveToolsDomain
{
    public interface RegistryInfo
    {
        string Registry { get; set; }
        string AWValue { get; set; }

        bool ContainsDoubleEntry { get; }
        string LowRegistryEntry {  get; }
        string HighRegistryEntry { get; }
        string LowRegistryAWValue { get; }
        string HighRegistryAWValue { get; }
    }
}
