/*
 * Chooses Full or Lite UI mode once per instance: a "full" or "lite" UIMode registry value, in any
 * case, wins; otherwise the current UI culture decides, and the result is cached in mode.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows;

using GarriVel.Tools;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class UIModeProviderClass : UIModeProvider
	{
		private static readonly List<string> supportedLanguages = new List<string>
		                                                          {"ar", "da", "de", "el", "es", "fi", 
																  "fr", "it", "ja", "ko", "nl", "no", 
																  "pl", "pt", "en", "ru", "sv", "tr", "zh"};

	    UIMode? mode;

		public UIMode Mode
		{
			get
			{
				return (mode ?? (mode = InitUIMode())).Value;
			}
		}

		public RegistryService RegistryService
		{
			get; 
			set;
		}

		public UIMode InitUIMode()
		{
			switch(UIModeBasedOnPredefinedValue.ToLower())
			{
				case "full": return UIMode.Full;
				case "lite": return UIMode.Lite;
			}

			return UIModeBasedOnSupportedLanguages;
		}

		public virtual string UIModeBasedOnPredefinedValue
		{
			get
			{
				// The "auto" default matches neither case in InitUIMode, so it falls through to
				// the language check.
				return RegistryService.GetRegistryValue("UIMode", "auto").ToString();
			}
		}

		public virtual UIMode UIModeBasedOnSupportedLanguages
		{
			get
			{
				string culture = CurrentUICulture;

			    // Looks for a listed code that the lowercased culture name starts with, e.g.
			    // "pt-br" matches "pt" and gives Full; "hu-hu", or the invariant culture's empty
			    // name, matches nothing and gives Lite.
			    bool existSupport = supportedLanguages.Find(culture.StartsWith) != null;

				if (!existSupport)
				{
					return UIMode.Lite;
				}

				return UIMode.Full;
			}
		}

		public virtual string CurrentUICulture
		{
			get
			{
				return Thread.CurrentThread.CurrentUICulture.Name.ToLower();
			}
		}
	}
}
