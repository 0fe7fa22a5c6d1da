/*
 * Declares an empty public class with no members.
 */
namespace GarriVel.CommandCenter.Tools
{

	public class HelperReaders
	{
	}
}
