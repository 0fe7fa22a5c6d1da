using System.Collections.ObjectModel;

namespace GarriVel.ThermalControls.Domain.Profiles
{


    /// <summary>
    /// This interface specifies the requirements for the profile xml writer
    /// </summary>
    public interface ProfileWriter
    {

        /// <summary>
        /// Writes a collection of profiles to the specified path.
        /// the collection will be written to an xml document
        /// along with the active profile
        /// </summary>
        /// <param name="profiles">The profiles.</param>
        /// <param name="ActiveProfile">The active profile.</param>
        /// <param name="path">The path.</param>
        void Write(ObservableCollection<Profile> profiles, Profile ActiveProfile, string path);
        /// <summary>
        /// Writes the specified profile to the specified path.
        /// this funciton is to be used when writing single profiles to the xml file
        /// if there is more than one, then the +1 function of this
        /// collection gets executed. This way, only the one profile only 
        /// exists in the xml file.
        /// 
        /// This can use more support to future versions of the tool.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="path">The path.</param>
        void Write(Profile profile, string path);
    }
}
