namespace GarriVel.CommandCenter.Classes
{
  using System.Windows;
  using CC_PlugIn;

  /// <summary>
  /// Data model for individual information displayed on the CommandCenter main window.
  /// </summary>
  public class PlugInData
  {
    /// <summary>
    /// The Name of the CommaneCenter Plugins
    /// </summary>
    public string Name
    {
      // Name is set independently; nothing here keeps it equal to the plugin's own name.
      get;
      set;
    }

    /// <summary>
    /// The CommandCenter Plugin
    /// </summary>
    public ICommandCenterPlugIn PlugIn
    {
      get;
      set;
    }
  }
}
