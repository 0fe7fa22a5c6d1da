/*
 * Names the profile actions and states, such as refreshing, cancelling, applying, saving, enabling
 * or disabling apply and delete, and whether a profile is active or selected.
 */
namespace GarriVel.ThermalControls.Domain.Profiles.Classes
{
    public enum ProfileActionType
    {
        RefreshAllView, 
        Cancel, 
        Apply,
        Save, 
        EnableApply, 
        DisableApply, 
        EnableDelete, 
        DisableDelete,
        View,
        Refresh,
        NewProfile,
        CurrentProfile,
        ProfileActive,
        ProfileNotActive,
        SelectedProfile,
        NotSelectedProfile

    }
}
