/*
 * Hosts the hidden window that owns the application controller: its handle receives raw keyboard
 * input, its Load and FormClosing events drive the controller's Load and Close, and the tray Exit
 * item closes it.
 */
using System;
using System.Windows.Forms;
using GarriVel.Keypad.Controller.Classes.Factories;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;
using GarriVel.Keypad.Domain.Classes.Repositories;

namespace GarriVel.Keypad.Controller
{
    public partial class ControllerMainForm : Form
    {
        private ApplicationController applicationController;

        public ControllerMainForm()
        {
            InitializeComponent();
            initApplicationController();
        }

        protected override void WndProc( ref Message m )
        {
            // WM_INPUT carries the raw input handle in LParam; the message still goes on to the
            // base procedure.
            const int WM_INPUT = 0xFF;
            
            if(m.Msg == WM_INPUT)
            {
                applicationController.ProcessRawInput( m.LParam );
            }

            base.WndProc( ref m );
        }

        private void initApplicationController()
        {
            // Reading Handle in the constructor creates the window handle early, so Load can
            // register raw input on it.
            applicationController = ObjectFactory.NewApplicationControllerClass( Handle );

            applicationController.ClosingRequested += closingRequested;
        }

        /// <summary>
        /// Hides the form whenever it is activated, so only the tray icon stays visible.
        /// </summary>
        private void activated( object sender, EventArgs e )
        {
            Visible = false;
        }

        private void closing( object sender,
                              FormClosingEventArgs e )
        {
            applicationController.Close();
        }

        private void load( object sender,
                           EventArgs e )
        {
            applicationController.Load();
        }

        private void closingRequested()
        {
            Close();
        }
    }
}
