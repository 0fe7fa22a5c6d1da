/*
 * Exposes the PC model by reading it from the assigned ProfileService on every access, so
 * ProfileService must be set first.
 */
using GarriVel.ThermalControls.Domain.Profiles;

namespace GarriVel.ThermalControls.Domain.Classes
{
    internal class ActiveOpenServiceClass : ActiveOpenService
    {
        #region ActiveOpenService implementation
        public ProfileService ProfileService { get; set; }
        public string PCModel
        {
            get { return ProfileService.Model; }
        }

        #endregion
    }
}
