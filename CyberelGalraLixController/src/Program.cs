using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GarriVel.GalraLix.Tools;
using GarriVel.Tools;

namespace GarriVel.GalraLix.Controller
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            bool createdNew;
            Mutex mutex = new Mutex(false, "Local\\" + Assembly.GetExecutingAssembly().GetName().Name, out createdNew);
            if (!createdNew)
                return;

            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new ControllerMainForm());
            }
            catch (Exception ex)
            {
                MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), ex.ToString());
            }

            mutex.Close();
        }
    }
}
