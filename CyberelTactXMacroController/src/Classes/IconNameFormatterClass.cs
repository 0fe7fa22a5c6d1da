/*
 * Builds embedded resource names for icons from format constants.
 */
namespace GarriVel.Keypad.Controller.Classes {
	public class IconNameFormatterClass : IconNameFormatter {
		public const string PNG_NAMESPACE = @"GarriVel.Keypad.Controller.Media.{0}.png",
		                    ICO_NAMESPACE = @"GarriVel.Keypad.Controller.Media.{0}.ico",
		                    STOP  = "stop",
		                    PLAY  = "play",
		                    KEYPAD= "keypad{0}";

		/// <summary>
		/// Uses the PNG format; for example, "stop" gives
		/// GarriVel.Keypad.Controller.Media.stop.png.
		/// </summary>
		public string GetIconName( string iconName ) {
			return string.Format( PNG_NAMESPACE, iconName );
		}

		/// <summary>
		/// The first argument is the format itself, such as ICO_NAMESPACE.
		/// </summary>
		public string GetIconName( string nameSpace,
		                           string iconName ) {
			return string.Format( nameSpace, iconName );
		}
	}
}
