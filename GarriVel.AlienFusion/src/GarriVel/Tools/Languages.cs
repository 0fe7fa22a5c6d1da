/*
 * Names three languages as enum members with fixed, explicit integer values.
 */
namespace GarriVel.Tools
{
	using System;
	using System.Diagnostics.CodeAnalysis;

	#region Enum Definition

	#region Languages
	public enum Languages
	{

		German = 1031,
		English = 1033,
		French = 1036,

	}
	#endregion
	#endregion
}
