/*
 * Holds GUID strings, two of which give the COM interface and class their identities.
 */
namespace GarriVel.Tools.CCMadDog.COM
{
    public class Settings
    {
        public const string APPIDCCMadDogCom = "1D388A5D-FC38-4b93-B781-901B3179822A";
        public const string IIDCCMadDog = "1D388A5D-AAAA-4b93-B781-901B3179822A";
        public const string CLASSIDCCMadDog = "1D388A5D-BBBB-4b93-B781-901B3179822A";
    }
}
