using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using GarriVel.GalraLix.Tools;
using Action = GarriVel.GalraLix.Tools.Action;

namespace GarriVel.GalraLix.Editor
{
    public delegate void ActionDataChangedEventHandler(Action action);
    public delegate void ButtonPressedEventHandler(bool accepted);
    public delegate void CurrentVisualizationChangedEventHandler(Visualization currentVisualization);
    public delegate void DeviceSelectedChangedEventHandler(string model);
    public delegate void SyncChangedEventHandler(bool sync);
    public delegate void MultipleSelectedZoneChangedEventHandler(List<string> zoneNames);
    public delegate void PPSColorsChangedEventHandler(Color color1, Color color2);
    public delegate void ZoneColorChangedEventHandler(string zoneName, Color newColor);
    public delegate void ZoneNameChangedEventHandler();
    public delegate void SelectedZoneChangedEventHandler(string zoneName);
    public delegate void SelectedZoneActionsChangedEventHandler(string zoneName);
    public delegate void EnabledStateChangeRequestedEventHandler(bool enabled);
    public delegate void ThemeModifiedChangedEventHandler();
    public delegate void ThemeNameChangedEventHandler();
    public delegate void PreviewDoneEventHandler();

    /// <summary>The branches of the visualizations tree, in their fixed order; Common is the defaults branch, whose first visualization is selected, and Empty the branch the user can empty (Applications).</summary>
    public enum BranchType
    {
        DefaultVisualizations = 0,
        VisualizationEffects = 1,
        Applications = 2,
        Common = DefaultVisualizations,
        Empty = Applications,
    }

    public enum ApplictionTreeNodeType
    {
        Folder = 0,
        File = 1,
    }

    /// <summary>Whether the colour picker was closed by its OK (Accepted) or Cancel button.</summary>
    public enum ChangesStatus
    {
        NotAvailable,
        Accepted,
        Canceled,
    }

    /// <summary>A branch of the visualizations tree and its visualizations.</summary>
    public class BranchItem
    {
        public BranchItem(BranchType branchType, List<Visualization> visualizations)
        {
            BranchType = branchType;
            Visualizations = new ObservableCollection<Visualization>(visualizations ?? new List<Visualization>());
        }

        public BranchType BranchType { get; private set; }
        public ObservableCollection<Visualization> Visualizations { get; private set; }

        public override string ToString()
        {
            switch (BranchType)
            {
                case BranchType.DefaultVisualizations:
                    return Properties.Resources.Default;
                case BranchType.VisualizationEffects:
                    return Properties.Resources.SystemEvents;
                case BranchType.Applications:
                    return Properties.Resources.Applications;
            }
            return "";
        }
    }

    /// <summary>A zone in the basic zone list, with its check state.</summary>
    public class ZoneView : INotifyPropertyChanged
    {
        private bool selected;

        public ZoneView(Zone zone)
        {
            Zone = zone;
        }

        public Zone Zone { get; private set; }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Selected"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>An action as a button of the advanced actions list shows it.</summary>
    public class ActionView
    {
        public ActionView(Action action)
        {
            Action = action;
        }

        public Action Action { get; private set; }
        public Color Color1 { get { return Action.Color1; } }
        public Color Color2 { get { return Action.Color2; } }
        public ActionEnum Type { get { return Action.Type; } }
    }
}
