/*
 * Lets WPF bindings treat an Action as an ActionView and back. Convert wraps the action in a view,
 * and ConvertBack hands back the view's Action. Null or wrongly typed input gives null in both
 * directions.
 */
using System;
using GarriVel.GalraLix.Tools;
using System.Windows.Data;
using System.Globalization;
using Action = GarriVel.GalraLix.Tools.Action;

namespace GarriVel.GalraLix.Editor
{
	[ValueConversion(typeof(Action), typeof(ActionView))]
	class ActionToActionViewConverter :  IValueConverter
	{

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			ActionView av = null;
			Action a = value as Action;

			if( a != null )
			{
				// A fresh wrapper is built on every conversion, so two conversions of one action
				// yield separate view objects.
				av = new ActionView(a);
			}

			return av;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Action a = null;

			ActionView av = value as ActionView;
			if (av != null)
			{
				a = av.Action;
			}
			return a;
		}

		#endregion
	}
}
