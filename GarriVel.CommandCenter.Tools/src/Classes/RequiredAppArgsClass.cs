/*
 * Describes an application to launch, and none of its values change after construction: executable
 * name, command-line parameters, and the delay in milliseconds waited after starting it.
 */
namespace GarriVel.CommandCenter.Tools.Classes
{
	public class RequiredAppArgsClass : RequiredAppArgs
	{
		public string Name
		{
			get;
			private set;
		}

		public string Parameters
		{
			get;
			private set;
		}

		public int Delay
		{
			get; 
			private set;
		}
		
		public RequiredAppArgsClass(string name, string parameters, int delay)
		{
			Name = name;
			Parameters = parameters;
			Delay = delay;
		}
	}
}
