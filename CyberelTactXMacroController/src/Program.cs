/*
 * Runs the controller form unless another instance in this session already holds the named mutex,
 * and shows any exception escaping the form in a message box titled with the product name.
 */
using System;
using GarriVel.Keypad.Domain.Classes;
using GarriVel.Keypad.Controller.Properties;
using GarriVel.Keypad.Domain;
using GarriVel.Tools;
using System.Threading;
using System.Reflection;

namespace GarriVel.Keypad.Controller {
	static class Program {
		[STAThread]
		static void Main() {
			bool createdNew;

			// The Local prefix scopes the mutex to the current session.
			string error_mutex_name = "Local\\" + Assembly.GetExecutingAssembly().GetName().Name;

			Mutex mutex = new Mutex( false, error_mutex_name, out createdNew );

			if(!createdNew)
				return;

			try {
				System.Windows.Forms.Application.EnableVisualStyles();
				System.Windows.Forms.Application.SetCompatibleTextRenderingDefault( false );
				System.Windows.Forms.Application.Run(new ControllerMainForm());
			}
			catch(Exception ex) {
				MsgBox.Show( Keypad.Domain.Properties.Resources.ProductName.ToUpper(), ex.ToString() );
			}

			mutex.Close();
		}
	}
}
