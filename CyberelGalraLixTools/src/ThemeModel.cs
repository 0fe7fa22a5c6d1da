using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Tools
{
    /// <summary>
    /// Where a device stands: in the theme (Present, Theme, ConfigFoundInTheme), in the computer
    /// (Connected, Hardware), both; the editor asks to remove a device only in the theme and to
    /// add one only connected.
    /// </summary>
    [Flags]
    public enum DevicesPresenceStatus
    {
        Nothing = 0,
        NotPresent = 1,
        NoVisible = 2,
        Present = 4,
        Connected = 8,
        ConfigFoundInTheme = Present,
        Theme = Present,
        Hardware = Connected,
    }

    /// <summary>A lighting device as the editor lists it.</summary>
    public class Device
    {
        public Device(string description, DeviceType deviceTypeID, string productId, string model, string name, int deviceID,
                      ImageSource thumbnail, DevicesPresenceStatus presenceStatus)
        {
            Description = description;
            DeviceTypeID = deviceTypeID;
            ProductId = productId;
            Model = model;
            Name = name;
            DeviceID = deviceID;
            Thumbnail = thumbnail;
            PresenceStatus = presenceStatus;
        }

        public string Description { get; private set; }
        public DeviceType DeviceTypeID { get; private set; }
        public string ProductId { get; private set; }
        public string Model { get; private set; }
        public string Name { get; private set; }
        public int DeviceID { get; set; }
        public ImageSource Thumbnail { get; set; }
        public DevicesPresenceStatus PresenceStatus { get; set; }
    }

    public class Devices : List<Device>
    {
        public Device CurrentDevice { get; set; }

        /// <summary>The device of a model; null when none is listed.</summary>
        public Device this[string model]
        {
            get { return Find(device => device.Model == model); }
        }
    }

    /// <summary>The LEDs of one group of a zone.</summary>
    public class GroupLeds
    {
        public GroupLeds(string name)
        {
            Name = name;
            Leds = new List<Led>();
        }

        public string Name { get; private set; }
        public List<Led> Leds { get; private set; }
    }

    /// <summary>A zone of a visualization: its LED groups and the actions it plays in turn.</summary>
    public class Zone : INotifyPropertyChanged
    {
        private bool loop;

        public Zone(int zoneID, string name, bool isFixed, bool loop)
        {
            ZoneID = zoneID;
            Name = name;
            Fixed = isFixed;
            Loop = loop;
            Groups = new List<GroupLeds>();
            Actions = new ObservableCollection<Action>();
            IsColorAllowed = IsMorphAllowed = IsPulseAllowed = IsAddAllowed = IsRemoveAllowed = IsUpdateAllowed = true;
        }

        public int ZoneID { get; set; }
        public string Name { get; set; }
        public bool Fixed { get; set; }
        /// <summary>Raises PropertyChanged, so the editor's loop box follows a change made in code.</summary>
        public bool Loop
        {
            get { return loop; }
            set
            {
                loop = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Loop"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public List<GroupLeds> Groups { get; private set; }
        /// <summary>Observable, so that the editor's actions list shows an action added or removed.</summary>
        public ObservableCollection<Action> Actions { get; private set; }
        public bool IsColorAllowed { get; set; }
        public bool IsMorphAllowed { get; set; }
        public bool IsPulseAllowed { get; set; }
        public bool IsAddAllowed { get; set; }
        public bool IsRemoveAllowed { get; set; }
        public bool IsUpdateAllowed { get; set; }

        /// <summary>A zone that loops as soon as it holds an action.</summary>
        public bool ForceLoopIfActionsPresent { get; set; }

        public Action FirstAction
        {
            get { return Actions.Count > 0 ? Actions[0] : null; }
        }

        public Color PrimaryInitialColor
        {
            get { return FirstAction != null ? FirstAction.Color1 : Colors.Black; }
        }

        public Color SecondaryInitialColor
        {
            get { return FirstAction != null ? FirstAction.Color2 : Colors.Black; }
        }

        /// <summary>True when the zone holds an action that is no light (bank colour, personality, power-state colours).</summary>
        public bool HasPseudoAction()
        {
            return Actions.Any(action => action.Type >= ActionEnum.SimpleLightsInformation && action.Type <= ActionEnum.PPSColors);
        }

        /// <summary>
        /// The colour the zone shows at a step of a preview: its actions in turn, a morph or pulse
        /// showing its second colour on odd steps; endOfSequence once the last action is reached
        /// (never for a looping zone).
        /// </summary>
        public Color GetColorForIteration(int iteration, out bool endOfSequence)
        {
            endOfSequence = !Loop && iteration >= Actions.Count - 1;
            if (Actions.Count == 0)
                return Colors.Black;
            Action action = Actions[Loop ? iteration % Actions.Count : Math.Min(iteration, Actions.Count - 1)];
            return action.Type == ActionEnum.Color || iteration % 2 == 0 ? action.Color1 : action.Color2;
        }

        public void SetColorsToFirstAction(Color primaryColor, Color secondaryColor)
        {
            Action first = FirstAction;
            if (first != null)
                first.SetData(first.Type, primaryColor, secondaryColor, first.Tempo, first.Duration);
        }

        public void SetFirstActionTypeInSelectedZones(ActionEnum type)
        {
            Action first = FirstAction;
            if (first != null)
                first.SetData(type, first.Color1, first.Color2, first.Tempo, first.Duration);
        }
    }

    /// <summary>The zones of a visualization; DataModified tells that one of them changed.</summary>
    public class Zones : List<Zone>
    {
        public event EventHandler DataModified;

        public Zone this[string name]
        {
            get { return Find(zone => zone.Name == name); }
        }

        public Zone GetZoneFromGroupName(string groupName)
        {
            return Find(zone => zone.Groups.Any(group => group.Name == groupName));
        }

        public List<Zone> GetSortedZonesByZoneID()
        {
            return this.OrderBy(zone => zone.ZoneID).ToList();
        }

        /// <summary>Tells the listeners that the zones changed (zonesOnly: no action changed).</summary>
        public void SetDataModified(bool zonesOnly)
        {
            if (DataModified != null)
                DataModified(this, EventArgs.Empty);
        }

        /// <summary>A handler that marks these zones changed, for a copy of them to report through.</summary>
        public EventHandler GetDataModifiedHandler()
        {
            return (sender, e) => SetDataModified(false);
        }
    }

    /// <summary>What a device shows for an event: the regular lights, an application, new mail, ...</summary>
    public class Visualization
    {
        public Visualization(int id, string name, VisualizationType type, string applicationName, int deviceID, string model)
        {
            ID = id;
            Name = name;
            Type = type;
            ApplicationName = applicationName;
            DeviceID = deviceID;
            Model = model;
            Zones = new Zones();
        }

        public int ID { get; private set; }
        public string Name { get; set; }
        public VisualizationType Type { get; private set; }
        public string ApplicationName { get; set; }
        public int DeviceID { get; private set; }
        public string Model { get; private set; }
        public Zones Zones { get; set; }
        public bool Hidden { get; set; }

        /// <summary>The name the editor's visualizations tree shows.</summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class Visualizations : List<Visualization>
    {
        public Visualization this[string model, string name]
        {
            get { return Find(visualization => visualization.Model == model && visualization.Name == name); }
        }

        public Visualizations SelectVisualizations(VisualizationType type)
        {
            var selected = new Visualizations();
            selected.AddRange(FindAll(visualization => visualization.Type == type));
            return selected;
        }
    }

    /// <summary>What the device shows of one LED in a live preview.</summary>
    public class PreviewData
    {
        public PreviewData(uint ledID, ActionEnum type, Color color1, Color color2)
        {
            LedID = ledID;
            Type = type;
            Color1 = color1;
            Color2 = color2;
        }

        public uint LedID { get; private set; }
        public ActionEnum Type { get; private set; }
        public Color Color1 { get; private set; }
        public Color Color2 { get; private set; }
    }
}
