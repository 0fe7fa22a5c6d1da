using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarriVel.GalraLix.Tools;
using GarriVel.ThermalControls.Tools.Enums;

namespace GarriVel.ThermalControls.App.Views.Classes
{
    /// <summary>An application, or a folder of them, of the Start menu's programs.</summary>
    public class ApplicationTreeNode
    {
        public ApplicationTreeNode(ApplicationTreeNodeType type, string name, string fullPath)
        {
            Type = type;
            Name = name;
            FullPath = fullPath;
            Children = new ObservableCollection<ApplicationTreeNode>();
        }

        public ApplicationTreeNodeType Type { get; private set; }
        public string Name { get; private set; }
        public string FullPath { get; private set; }
        public ObservableCollection<ApplicationTreeNode> Children { get; private set; }

        /// <summary>Adds the folders that hold applications and the applications of a folder: its .exe files and its shortcuts' existing .exe targets.</summary>
        public static void Populate(Collection<ApplicationTreeNode> nodes, string folder)
        {
            if (!Directory.Exists(folder)) return;
            foreach (string sub in Directory.GetDirectories(folder))
            {
                var node = nodes.FirstOrDefault(n => n.Type == ApplicationTreeNodeType.Folder && string.Compare(n.Name, Path.GetFileName(sub), true) == 0)
                           ?? new ApplicationTreeNode(ApplicationTreeNodeType.Folder, Path.GetFileName(sub), sub);
                Populate(node.Children, sub);
                if (node.Children.Count > 0 && !nodes.Contains(node)) nodes.Add(node);
            }
            foreach (string file in Directory.GetFiles(folder))
            {
                string target = string.Equals(Path.GetExtension(file), ".lnk", StringComparison.OrdinalIgnoreCase) ? new ShellLink(file).Target : file;
                if (File.Exists(target) && string.Equals(Path.GetExtension(target), ".exe", StringComparison.OrdinalIgnoreCase))
                    nodes.Add(new ApplicationTreeNode(ApplicationTreeNodeType.Application, Path.GetFileNameWithoutExtension(file), target));
            }
        }
    }

    /// <summary>
    /// Picks an application from the Start menu's programs (the user's and all users'); OK
    /// closes it with DialogResult true and the application in ApplicationSelected.
    /// </summary>
    public class ApplicationsWindows : Window
    {
        readonly TreeView tree = new TreeView { Height = 360, Margin = new Thickness(8) };

        public ApplicationsWindows()
        {
            Title = Properties.Resources.Applications;
            Width = 420;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var forest = new ObservableCollection<ApplicationTreeNode>();
            ApplicationTreeNode.Populate(forest, Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms));
            ApplicationTreeNode.Populate(forest, Environment.GetFolderPath(Environment.SpecialFolder.Programs));
            var template = new HierarchicalDataTemplate(typeof(ApplicationTreeNode)) { ItemsSource = new System.Windows.Data.Binding("Children") };
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Name"));
            template.VisualTree = text;
            tree.ItemTemplate = template;
            tree.ItemsSource = forest;

            var ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(8), IsEnabled = false };
            var cancel = new Button { Content = "Cancel", IsCancel = true, Width = 80, Margin = new Thickness(8) };
            tree.SelectedItemChanged += (sender, e) => ok.IsEnabled = ApplicationSelected != null;
            ok.Click += (sender, e) => DialogResult = true;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel();
            panel.Children.Add(tree);
            panel.Children.Add(buttons);
            Content = panel;
        }

        public ApplicationTreeNode ApplicationSelected
        {
            get
            {
                var node = tree.SelectedItem as ApplicationTreeNode;
                return node != null && node.Type == ApplicationTreeNodeType.Application ? node : null;
            }
        }
    }
}
