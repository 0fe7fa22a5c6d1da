/*
 * Formats an icon name into a resource name using a given format.
 */
namespace GarriVel.Keypad.Controller {
	public interface IconNameFormatter {
		string GetIconName( string nameSpace, string iconName );
	}
}
