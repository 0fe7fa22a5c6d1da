using System.Linq;
using System.Windows;

namespace CalbeTo {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {
        /// <summary>
        /// A media-player plug-in starts the dialog as
        /// CalbeTo.exe &lt;plug-in id&gt; "&lt;device&gt;:&lt;zone&gt;,&lt;zone&gt;" ... (one argument per device);
        /// the exit code is 0 after OK, 1 after Cancel.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e) {
            base.OnStartup(e);
            int pluginId;
            int.TryParse(e.Args.FirstOrDefault(), out pluginId);
            string[][] devices = e.Args.Skip(1).Select(a => a.Split(new[] { ':' }, 2)).ToArray();
            var form = new MainForm(pluginId, devices.Select(d => d[0]).ToArray(),
                devices.Select(d => d.Length > 1 ? d[1].Split(',') : new string[0]).ToArray());
            Shutdown(form.ShowDialog() == true ? 0 : 1);
        }
    }
}
