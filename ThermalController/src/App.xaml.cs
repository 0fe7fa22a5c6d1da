namespace GarriVel.ThermalControls.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Forms;
    using GarriVel.ThermalControls.Controller.Classes;
    using GarriVel.ThermalControls.Domain;
    using GarriVel.ThermalControls.Domain.Classes;
    using GarriVel.ThermalControls.Tools;
    using GarriVel.ThermalControls.Tools.Classes;
    using Application = System.Windows.Application;
    using Texts = GarriVel.ThermalControls.Controller.Properties.Resources;

    /// <summary>
    /// ThermalController.exe, started by the required-applications launcher as
    /// "ThermalController.exe /auto" (where a manual startup setting keeps it from running) or by
    /// the user. Starts the controller's work, then shows the tray icon with its menu (settings,
    /// gadgets per fan and sensor, close gadgets, Thermal Controls, exit) and the desktop gadgets.
    /// </summary>
    public partial class App : Application
    {
        private readonly ThermalControllerClass controller = new ThermalControllerClass();
        private readonly GadgetSentinelClass gadgets = new GadgetSentinelClass();
        private readonly Dictionary<string, GadgetWindow> gadgetWindows = new Dictionary<string, GadgetWindow>();
        private ThermalService thermalService;
        private Mutex single;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            bool first;
            single = new Mutex(true, "ThermalController", out first);
            bool auto = e.Args.Any(arg => string.Compare(arg, "/auto", true) == 0);
            if (!first || (auto && new SettingsRegistryDataReader().Read().ManualStartup))
            {
                Shutdown();
                return;
            }

            controller.Start();

            ThermalControlsTrayIcon.DoubleClick += (sender, args) => openThermalControls();
            FluxControllerObjectFactory.NewTrayIconOperations(ThermalControlsTrayIcon.Icon).ChangeContextMenu(newMenu());
            ThermalControlsTrayIcon.Show();

            thermalService = Domain.ObjectFactory.NewThermalService();
            thermalService.Refresh();
            thermalService.RefreshThermalStatusInformation();
            thermalService.RefreshThermalControlInformation();
            Domain.ObjectFactory.NewThermalMonitorHolder().MonitorUpdated += (sender, args) => Dispatcher.BeginInvoke(new Action(updateGadgetValues));
            gadgets.GadgetAdded += data => Dispatcher.BeginInvoke(new Action(() => showGadget(data)));
            gadgets.GadgetRemoved += data => Dispatcher.BeginInvoke(new Action(() => closeGadget(data.Id)));
            gadgets.Start();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (single != null) single.Dispose();
            base.OnExit(e);
        }

        private ContextMenu newMenu()
        {
            var fans = new MenuItem(Texts.FansText);
            var sensors = new MenuItem(Texts.SensorsText);
            fans.Popup += (sender, e) => fillGadgetItems(fans, controller.ProfileManager.ActiveProfile.Fans.Select(fan => fan.FanID.ToString()));
            sensors.Popup += (sender, e) => fillGadgetItems(sensors, controller.ProfileManager.ActiveProfile.Sensors.Select(sensor => sensor.ToString()));
            // A placeholder item lets the submenus open before they are filled.
            fans.MenuItems.Add("-");
            sensors.MenuItems.Add("-");
            return new ContextMenu(new[]
            {
                new MenuItem(Texts.ControllerName, (sender, e) => openThermalControls()) { DefaultItem = true },
                new MenuItem(Texts.Settings, (sender, e) => showSettings()),
                fans,
                sensors,
                new MenuItem(Texts.CloseWidgets, (sender, e) => gadgets.RemoveAll()),
                new MenuItem("-"),
                new MenuItem(Texts.Exit, (sender, e) => exit())
            });
        }

        /// <summary>One item per fan or sensor, checked while its gadget is shown; a click shows or closes it.</summary>
        private void fillGadgetItems(MenuItem parent, IEnumerable<string> ids)
        {
            parent.MenuItems.Clear();
            foreach (string id in ids)
            {
                string gadget = id;
                parent.MenuItems.Add(new MenuItem(gadget, (sender, e) =>
                {
                    if (gadgets.Contains(gadget)) gadgets.Remove(gadget); else gadgets.Add(gadget);
                    gadgets.Check();
                }) { Checked = gadgets.Contains(gadget) });
            }
        }

        private void openThermalControls()
        {
            FluxControllerObjectFactory.NewThermalControlsProcess().Start();
        }

        /// <summary>The settings window; OK stores its values and sets the running monitor's interval.</summary>
        private void showSettings()
        {
            SettingsRegistryData data = new SettingsRegistryDataReader().Read();
            if (new SettingsWindow(data).ShowDialog() != true) return;
            SettingsRegistryHelper.Write(data);
            Domain.ObjectFactory.NewThermalMonitorHolder().PollingInterval = data.PollingInterval;
        }

        private void showGadget(GadgetData data)
        {
            object value = (object)thermalService.ThermalStatusInformation.FirstOrDefault(info => info.Id == data.Id)
                           ?? thermalService.ThermalControlInformation.FirstOrDefault(info => info.Id == data.Id);
            if (value == null || gadgetWindows.ContainsKey(data.Id)) return;
            var window = new GadgetWindow { Tag = data, DataContext = value };
            window.Attached += (sender, e) =>
            {
                data.Location = new Point(window.Left, window.Top);
                gadgets.Save(data);
            };
            gadgetWindows.Add(data.Id, window);
            window.Show();
        }

        private void closeGadget(string id)
        {
            GadgetWindow window;
            if (!gadgetWindows.TryGetValue(id, out window)) return;
            gadgetWindows.Remove(id);
            window.Close();
        }

        private void updateGadgetValues()
        {
            thermalService.UpdateThermalStatusInformation();
            thermalService.UpdateThermalControlInformation();
        }

        private void exit()
        {
            gadgets.Stop();
            controller.Stop();
            ThermalControlsTrayIcon.Release();
            Shutdown();
        }
    }
}
