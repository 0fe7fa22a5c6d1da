/*
 * Defines what the form needs from the controller: the window handle and collaborators it is built
 * with, Load and Close for the form's lifetime, and raw input handling.
 */
using System;
using GarriVel.Keypad.Controller.Classes;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Controller {
	public interface ApplicationController {
		event Action		ClosingRequested;

		IntPtr				          WindowHandle					  { get; set; }
		KeypadTrayIcon		        TrayIcon						  { get; set; }
		KeyboardRawInputRegister	KeyboardRawInputRegister		  { get; set; }
		SpecialKeysManager			SpecialKeysManager				{ get; set; }
		ProfileManagerHolder		  ProfileManagerHolder			  { get; set; }

		void	Load();

		void	Close();

		void	ProcessRawInput( IntPtr rawInputHandle );
	}
}
