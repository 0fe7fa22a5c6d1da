namespace GarriVel.Tools.Controls
{
	/// <summary>The Command Center's progress bar.</summary>
	public class CustomProgressBar : System.Windows.Controls.ProgressBar
	{
	}
}

namespace GarriVel.Tools.Communication
{
	/// <summary>Window messages and power broadcast events the suite handles.</summary>
	public static class Messages
	{
		public const int WM_POWERBROADCAST = 0x0218;
		public const int PBT_APMSUSPEND = 0x0004;
		public const int PBT_APMRESUMESUSPEND = 0x0007;
		public const int PBT_APMRESUMEAUTOMATIC = 0x0012;
	}
}
