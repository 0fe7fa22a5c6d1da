namespace GarriVel.CommandCenter.Tools.Classes
{
	/// <summary>
	/// The process's UI mode, from the shared UIModeProvider.
	/// </summary>
	public static class UIModeServiceProvider
	{
		public static bool IsFullMode
		{
			get { return ObjectFactory.NewUIModeProvider().Mode == UIMode.Full; }
		}

		public static bool IsLiteMode
		{
			get { return ObjectFactory.NewUIModeProvider().Mode == UIMode.Lite; }
		}
	}
}
