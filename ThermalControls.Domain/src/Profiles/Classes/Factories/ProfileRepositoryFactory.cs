/*
 * Lazily builds and caches two independent profile repositories, each wired with a new reader,
 * creator and writer plus a processor from ObjectFactory. Each getter checks only its own static
 * field, so the first access constructs the repository and later accesses return that same object.
 */
using GarriVel.ThermalControls.Domain.Profiles.Classes;

namespace GarriVel.ThermalControls.Domain.Profiles.Classes.Factories
{
  public class ProfileRepositoryFactory
  {
    private static ProfileRepository profileRepositoryforAPP;
    private static ProfileRepository profileRepositoryforController;

    public static ProfileRepository ProfileRepositoryforAPP
    {
      get
      {
         if (profileRepositoryforAPP != null) return profileRepositoryforAPP;

        profileRepositoryforAPP = new ProfileRepositoryClass()
        {
          ProfileReader = new ProfileReaderClass(),
          ProfileCreator = new ProfileCreatorClass(),
          ProfileWriter = new ProfileWriterClass(),
          ProfileProcessor = ObjectFactory.NewProfileProcessor()
        };

        return profileRepositoryforAPP;
      }
    }

    /// <summary>
    /// Built separately from ProfileRepositoryforAPP, so the two repositories never share reader,
    /// creator or writer instances.
    /// </summary>
    public static ProfileRepository ProfileRepositoryforController
    {
      get
      {
        if (profileRepositoryforController != null) return profileRepositoryforController;

        profileRepositoryforController = new ProfileRepositoryClass()
        {
          ProfileReader = new ProfileReaderClass(),
          ProfileCreator = new ProfileCreatorClass(),
          ProfileWriter = new ProfileWriterClass(),
          ProfileProcessor = ObjectFactory.NewProfileProcessor()
        };

        return profileRepositoryforController;
      }
    }    
  }
}
