/*
 * Drives the lighting of the connected devices: it turns the current theme's visualizations into
 * per-device packet lists, converts them to byte commands, and sends them live through the
 * communication service or writes them to device EEPROM slots. Updates are triggered by the
 * visualization manager's refresh handler, by device add, remove or change events, and by focus
 * changes, which are queued and replayed on a lowest-priority background thread. The shared lock
 * on _syncObject serializes rebuilding of the per-device packet and excluded-LED maps with the
 * sends that read them. Most members read the event and visualization managers, which exist only
 * after Init has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Drawing;
using GarriVel.GalraLix.Communication;
using GarriVel.GalraLix.ModelResources;
using GarriVel.GalraLix.Tools;
using GarriVel.GalraLix.Tools.Classes;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.Tools;

namespace GarriVel.GalraLix.Controller
{
    public class LightsZoneController : IDisposable
    {
        /// <summary>
        /// Disabling makes updateLightsEffects return at once; otherwise it is Working while an
        /// update holds the lock and Idle when the update has finished.
        /// </summary>
        private LightsZoneControllerMode _updatingEffects;
        /// <summary>
        /// Both focus names start empty, so the repeat check in ProcessLostGotFocus lets the first
        /// focus change through.
        /// </summary>
        private string _lostFocusApplicationName = "";
        private string _gotFocusApplicationName = "";
        private EventManager _eventManager;
        private VisualizationManager _visualizationManager;
        /// <summary>
        /// Packet lists keyed by product ID, rebuilt by setPackets on every update.
        /// </summary>
        private Dictionary<string, Packets> _packets;
        /// <summary>
        /// Keypad LED bitmask per product ID, passed to the packet converter so those LEDs are left
        /// out of the live send.
        /// </summary>
        private Dictionary<string, int> _excludedLEDs;
        /// <summary>
        /// True only during Init, so that the first update builds the packets without sending
        /// anything or raising LightsUpdated.
        /// </summary>
        private bool _initializing = false;
        /// <summary>
        /// OR of the send results in the current round; the public send paths reset it to false and
        /// then accumulate into it through SetVisualization.
        /// </summary>
        private bool wasSuccessfulLastConnectionAttemp;

        public string ActiveTheme { get { return _visualizationManager.ActiveTheme; } }

        public virtual int Tempo { get { return _visualizationManager.GetThemeTempo(); } }

        /// <summary>
        /// Holds one focus change, the application that lost focus and the one that gained it, for
        /// the background thread.
        /// </summary>
        private class UpdateAppParameter
        {
            public readonly string LostFocus = "";
            public readonly string GotFocus = "";

            public UpdateAppParameter(string lostFocus, string gotFocus)
            {
                LostFocus = lostFocus;
                GotFocus = gotFocus;
            }
        }

        /// <summary>
        /// Shared between ProcessLostGotFocus and the background thread, and guarded by Monitor on
        /// the queue object itself.
        /// </summary>
        private readonly Queue<UpdateAppParameter> _appQueue = new Queue<UpdateAppParameter>();
        private readonly Thread _threadUpdateApp;
        /// <summary>
        /// Auto-reset, so a Set while the thread is busy stays signalled and the next WaitOne
        /// returns at once instead of losing the wake-up.
        /// </summary>
        private readonly AutoResetEvent _threadUpdateAppWait = new AutoResetEvent(false);
        /// <summary>
        /// Cleared by Dispose to end the background loop.
        /// </summary>
        private bool _continueRunning = true;

        /// <summary>
        /// Serializes updateLightsEffects, getDefaultZonesList and getCommandsInBlackButFixedZones,
        /// which all rebuild _packets and _excludedLEDs.
        /// </summary>
        private readonly object _syncObject = new object();
        private readonly GalraLixDeviceRepository deviceRepository;

        public LightsZoneController()
        {
            // The thread starts before the services below are created; it only blocks on the wait
            // handle until ProcessLostGotFocus signals it.
            _threadUpdateApp = new Thread(updateActiveApplication) { Priority = ThreadPriority.Lowest };
            _threadUpdateAppWait.Reset();
            _threadUpdateApp.Start();

            CommunicationService = ObjectFactory.NewCommunicationService();
            deviceRepository = ObjectFactory.NewGalraLixDeviceRepository();
            // Both repository events lead to EstablishThemeActive, so adding, removing or changing
            // a device re-applies the active theme.
            deviceRepository.DevicesChanged += deviceRepositoryDevicesChanged;
            deviceRepository.DevicesAddedRemoved += deviceRepositoryDevicesChanged;
        }

        public CommunicationService CommunicationService { get; set; }

        public void Dispose()
        {
            try
            {
                // The flag is cleared before the wait handle is set, so that the woken thread sees
                // it and leaves its loop instead of waiting again.
                _continueRunning = false;
                _threadUpdateAppWait.Set();
                deviceRepository.Dispose();
                CommunicationService.Dispose();
                EventManager.StopMonitoringEMail();
                if (_eventManager != null)
                    _eventManager.StopMonitoring();

                GC.SuppressFinalize(this);
            }
            catch (Exception excep)
            {
                // Any failure while shutting down is shown to the user in a message box and is not
                // rethrown.
                MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), excep.Message);
            }
        }

        /// <summary>
        /// Must run before any update: it creates the event and visualization managers that the
        /// rest of the class dereferences.
        /// </summary>
        internal void Init()
        {
            _initializing = true;

            _eventManager = new EventManager();
            _eventManager.NewEmail += eventManager_NewEmail;
            _eventManager.NoEmails += eventManager_NoEmails;
            _eventManager.RefreshControllerStatus += eventManager_RefreshControllerStatus;
            _eventManager.SetGoDarkStatus += eventManager_SetGoDarkStatus;
            // The controller's own handlers are attached before the visualization manager is built
            // on top of the event manager.
            _visualizationManager = new VisualizationManager(_eventManager);
            _visualizationManager.RefreshVisualizationHandler += updateLightsEffects;

            // Because _initializing is still true, this call only fills _packets and _excludedLEDs
            // and sends nothing.
            updateLightsEffects(VisEventType.ThemeChanged);

            _initializing = false;
        }

        /// <summary>
        /// Single entry point for refreshing the lights. It rebuilds the packets, and on a theme
        /// change it first writes the fixed visualizations to EEPROM, then sends the current
        /// visualization only if that step succeeded. When the outcome is false it clears the
        /// pending focus changes and ends Idle. Example: a theme change with no connected device
        /// gives false from updateFixedVisualizations, so the send is skipped and the focus queue
        /// is emptied.
        /// </summary>
        private void updateLightsEffects(VisEventType eventType)
        {
            // Calls that arrive while the disable path runs are dropped rather than queued.
            if (_updatingEffects == LightsZoneControllerMode.Disabling) return;

            var result = true;

            lock (_syncObject)
            {
                _updatingEffects = LightsZoneControllerMode.Working;

                try
                {
                    setPackets();
                    if (!_initializing)
                    {
                        // An application change skips the EEPROM step and only sends the live
                        // visualization.
                        if (eventType == VisEventType.ThemeChanged)
                            result = updateFixedVisualizations();

                        if (result)
                            result = SendCurrentVisualization();

                        // LightsUpdated is raised after the sends on every theme change, whatever
                        // their result.
                        if (eventType == VisEventType.ThemeChanged && LightsUpdated != null)
                            LightsUpdated();
                    }
                }
                catch (Exception ex)
                {
                    // An exception leaves result at its last value, so a failure after the sends
                    // still counts as success.
                    LogManager.Log(LogLevel.Error, "UpdateLightEffects", ex.Message + " " + DateTime.Now);
                }
            }

            if (!result)
            {
                _updatingEffects = LightsZoneControllerMode.Disabling;
                setDisableStatus();
            }

            _updatingEffects = LightsZoneControllerMode.Idle;
        }

        /// <summary>
        /// Decides whether the device's stored lighting must be rewritten. It returns true when the
        /// device cannot report its colours, false when the theme has no lighting visualization for
        /// this product, and otherwise compares the theme's LED and colour pairs with the device.
        /// </summary>
        private bool lightsAreDifferentsFromDefault(string productID)
        {
            if (!CommunicationService.CanReadLigthsColors(productID))
                return true;

            var lightsVisualizations = _visualizationManager.LookUpVisualization(VisualizationType.Lighting, "");
            if (lightsVisualizations == null)
                return false;

            var intendedLeds = new List<uint>();
            var activeLightsVis = lightsVisualizations.Find(x => x.PID == productID);
            if (activeLightsVis == null)
                return false;

            foreach (ThemeDataset.ZonesRow zoneRow in activeLightsVis.Row.GetZonesRows())
            {
                if (zoneRow.GetActionsRows().Length == 0)
                    continue;
                foreach (ThemeDataset.ZonesGroupsRow zoneGroupRow in zoneRow.GetZonesGroupsRows())
                {
                    foreach (ThemeDataset.LedsRow ledRow in zoneGroupRow.GroupsRow.GetLedsRows())
                    {
                        intendedLeds.Add((uint)ledRow.LedID);
                        // Each LED adds two entries, its ID and then a colour, so the list reads
                        // ID, colour, ID, colour. The colour comes from the zone's first action
                        // only, and zones with no actions are skipped above.
                        intendedLeds.Add(getColorUintFromColorString(zoneRow.GetActionsRows()[0].Color1.Replace("#", "")));
                    }
                }
            }

            // An empty list, meaning no zone has both actions and LEDs, also counts as different,
            // so the EEPROM write still runs.
            return intendedLeds.Count == 0 || !CommunicationService.LigthsAreEqualTo(productID, intendedLeds);
        }

        /// <summary>
        /// Packs the colour into a 32-bit ARGB value that keeps alpha whole and only the high
        /// nibble of red, green and blue. Example: alpha 0xFF, red 0x12, green 0xAB, blue 0x34
        /// gives 0xFF10A030.
        /// </summary>
        private uint getColorUintFromColorString(string color)
        {
            byte alpha;
            byte red;
            byte green;
            byte blue;

            Utils.GetColorComponents(color, out alpha, out red, out green, out blue);

            return ((uint)alpha << 24) | (((uint)red & 0xF0U) << 16) | (((uint)green & 0xF0U) << 8) | ((uint)blue & 0xF0U);
        }

        /// <summary>
        /// ORs the per-device results, so it is true if any connected device succeeded and false
        /// when none is connected.
        /// </summary>
        private bool updateFixedVisualizations()
        {
            var result = false;
            getAllConnectedDevices().ForEach(device => result |= updateFixedVisualizations(device.ProductId));

            return result;
        }

        /// <summary>
        /// Writes or clears this product's EEPROM slots for every theme visualization that has a
        /// positive Token; the token, cast to a byte, selects the slot.
        /// </summary>
        private bool updateFixedVisualizations(string productID)
        {
            if (!lightsAreDifferentsFromDefault(productID))
                return true; //because nothing changes from the default!!

            var result = true;

            foreach (VisualizationItem visualization in _visualizationManager.GetVisualizationsFromTheme())
            {
                if (visualization.Token <= 0 || visualization.PID != productID)
                    continue;

                if (_visualizationManager.IsVisualizationDefined(visualization))
                    result = sendVisualizationToEEprom(productID, visualization);
                else
                    result = clearVisualizationInEEprom(productID, (byte)visualization.Token);

                // The first failed write or clear stops the loop and the failure is returned; with
                // no matching visualization the result stays true.
                if (!result)
                    break;
            }

            return result;
        }

        /// <summary>
        /// Reuses the two dictionaries by clearing them, so every caller sees the maps rebuilt from
        /// the current visualization list.
        /// </summary>
        private void setPackets()
        {
            if (_packets != null)
            {
                _packets.Clear();
                _excludedLEDs.Clear();
            }
            else
            {
                _packets = new Dictionary<string, Packets>();
                _excludedLEDs = new Dictionary<string, int>();
            }

            var visualizationList = _visualizationManager.GetVisualizationList();

            LogManager.Log(LogLevel.Debug, "SetPackets", "about to start AccessingLedsInfo OnWait" + DateTime.Now);

            // The visualization list object is locked while it is walked, so it is not iterated
            // while another holder of that lock changes it.
            lock (visualizationList)
            {
                LogManager.Log(LogLevel.Debug, "SetPackets", "AccessingLedsInfo OnWait" + DateTime.Now);
                foreach (VisualizationItem visualization in visualizationList)
                    setVisualization(visualization, _packets, _excludedLEDs);
            }

            LogManager.Log(LogLevel.Debug, "SetPackets", "AccessingLedsInfo Released" + DateTime.Now);
        }

        /// <summary>
        /// Creates the entry for a new product ID in both maps at the same time, which keeps their
        /// key sets equal, so _excludedLEDs[pid] can be read wherever _packets has pid.
        /// </summary>
        private void setVisualization(VisualizationItem visualization, Dictionary<string, Packets> packetList,
            Dictionary<string, int> excludedLEDs)
        {
            if (!packetList.ContainsKey(visualization.PID))
            {
                packetList.Add(visualization.PID, new Packets());
                excludedLEDs.Add(visualization.PID, 0);
            }

            var excludedLEDsForPID = setVisualization(visualization, packetList[visualization.PID]);
            // The mask is overwritten rather than combined, so when several visualizations share a
            // product ID the last one processed decides it.
            excludedLEDs[visualization.PID] = excludedLEDsForPID;
        }

        /// <returns> LED bitmask of the keypad that are excluded from this Visualization </returns>
        private int setVisualization(VisualizationItem visualization, Packets ledgroupList)
        {
            // Builds one visualization's zones into ledgroupList and returns a keypad exclusion
            // bitmask. For the chassis product, models with a keypad first add every keypad LED
            // bit. Zones with flag 0x8000 add their LEDs' bits to the mask instead of becoming
            // packets, and zones with actions become packets named VisualizationID_ZoneID.
            if (visualization == null || visualization.Row == null)
                return 0;

            var excludedKeypadLeds = 0;
            try
            {
                if (CommunicationService.ChassisDevice != null && CommunicationService.ChassisDevice.ProductId == visualization.PID)
                {
                    var modelSettings = new ModelSettings(CommunicationService.ChassisDevice.Model);
                    if (modelSettings.SupportKeypad)
                    {
                        uint keypadLEDs = (new IndependentLedsReader()).ReadColorListAsBits(CommunicationService.ChassisDevice.Model, IndepedentLedType.Keypad);
                        var counter = 0;
                        // The loop ends only once every set bit has been cleared. Each pass tests
                        // one bit position, and a set bit at position n adds the bit at position
                        // n.
                        while (keypadLEDs > 0)
                        {
                            var item = 1 << counter++;
                            if ((keypadLEDs & item) > 0)
                            {
                                excludedKeypadLeds = excludedKeypadLeds | item;
                                keypadLEDs = keypadLEDs & ~((uint)item);
                            }
                        }
                    }
                }

                LogManager.Log(LogLevel.Debug, "SetVisualization", "Setting Leds Info for Type:" + visualization.Type +
                                                                   visualization.ApplicationName + DateTime.Now);

                // Zones with no LED groups add neither packets nor mask bits.
                foreach (ThemeDataset.ZonesRow zoneRow in visualization.Row.GetZonesRows())
                {
                    var groupRows = zoneRow.GetZonesGroupsRows();
                    if (groupRows.Length == 0)
                        continue;

                    if ((Utils.ConvertHexToInt(zoneRow.Flags) & 0x8000L) != 0)
                    {
                        excludedKeypadLeds = groupRows.Select(zoneGroupRow => zoneGroupRow.GroupsRow.GetLedsRows())
                                                      .Aggregate(excludedKeypadLeds, (current1, ledsRows) =>
                                                                                     ledsRows.Aggregate(current1, (current, ledRow) => current | (1 << ledRow.LedID)));
                    }
                    else
                    {
                        var actionRows = zoneRow.GetActionsRows();
                        // Only zones that have actions get a packet, so a zone with LEDs but no
                        // actions produces nothing.
                        if (actionRows.Length == 0)
                            continue;
                        var packetData = new PacketData(string.Format("{0}_{1}", visualization.Row.VisualizationID, zoneRow.ID), zoneRow.ID, zoneRow.Fixed);
                        ledgroupList.Add(packetData);

                        var ledInfoList = groupRows.SelectMany(zonesGroupRow => zonesGroupRow.GroupsRow.GetLedsRows());
                        foreach (var ledInfo in ledInfoList)
                        {
                            ledgroupList.AddLedToPackets(new Led(ledInfo.Name, ledInfo.LedID, ledInfo.Description), packetData.GroupName);
                        }

                        // For zones with flag 0x4000 that do not loop, one extra action is
                        // appended after the existing ones: type 15, zero duration, both colours
                        // black.
                        if ((Utils.ConvertHexToInt(zoneRow.Flags) & 0x4000L) != 0 && !zoneRow.Loop)
                        {
                            var savedActions = actionRows;
                            actionRows = new ThemeDataset.ActionsRow[savedActions.Length + 1];

                            // The extra row comes from DataTable.NewRow, which gives a row with
                            // the table's columns that is not added to the table; without a typed
                            // table the action list stays as it was.
                            var savedActionsTable = ((ThemeDataset.ActionsRow)savedActions[0]).Table as ThemeDataset.ActionsDataTable;
                            if (savedActionsTable != null)
                            {
                                Array.Copy(savedActions, 0, actionRows, 0, savedActions.Length);

                                actionRows[actionRows.Length - 1] = (ThemeDataset.ActionsRow)savedActionsTable.NewRow();
                                actionRows[actionRows.Length - 1].ActionTypeID = 15;
                                actionRows[actionRows.Length - 1].Duration = 0;
                                // Color.Black.ToArgb() formatted as hex gives "#FF000000", the
                                // same black string that getCommandsInBlack writes.
                                actionRows[actionRows.Length - 1].Color1 = "#" + Color.Black.ToArgb().ToString("X");
                                actionRows[actionRows.Length - 1].Color2 = "#" + Color.Black.ToArgb().ToString("X");
                                actionRows[actionRows.Length - 1].ZoneID = zoneRow.ZoneID;
                                actionRows[actionRows.Length - 1].ZonesRow = zoneRow;
                            }
                            else
                                actionRows = savedActions;
                        }

                        packetData.SetActions(actionRows, zoneRow.Loop);
                    }
                }

                return excludedKeypadLeds;
            }
            catch (Exception ex)
            {
                // On an exception the mask built so far is returned, and packets already added
                // stay in the list.
                LogManager.Log(LogLevel.Error, "SetVisualization", ex.Message + " " + DateTime.Now);
            }

            return excludedKeypadLeds;
        }

        /// <summary>
        /// Clears the visualizations before stopping event monitoring; each step is skipped when
        /// its manager does not exist yet.
        /// </summary>
        public void StopMonitoring()
        {
            if (_visualizationManager != null)
                _visualizationManager.CleanVisualizations();
            if (_eventManager != null)
                _eventManager.StopMonitoringEvents();
        }

        public void StartMonitoring()
        {
            if (_eventManager == null)
                return;
            _eventManager.StartMonitoringEvents();
        }

        /// <summary>
        /// Resets the success flag, then builds and sends one visualization per product ID in the
        /// map; true if any device accepted it.
        /// </summary>
        private bool createAndSetVisualization(ResetModifiers resetModifiers, bool overridePowerState, Dictionary<string, List<byte[]>> packets)
        {
            var result = false;
            wasSuccessfulLastConnectionAttemp = false;

            foreach (KeyValuePair<string, List<byte[]>> pair in packets)
            {
                VisualizationData visualizationData = CreateVisualizationData(resetModifiers, Tempo, overridePowerState, pair.Value);
                result |= SetVisualization(pair.Key, visualizationData);
            }
            return result;
        }

        public virtual bool SetVisualization(string pid, VisualizationData visualizationData)
        {
            // The result is OR-ed into the success flag and the accumulated flag is returned, so
            // once one device has succeeded in a round, later calls in that round also return
            // true.
            return wasSuccessfulLastConnectionAttemp |= CommunicationService.SetVisualization(pid, visualizationData);
        }

        public virtual VisualizationData CreateVisualizationData(ResetModifiers modifiers, int tempo,
            bool overridePowerState, List<byte[]> packets)
        {
            return CommunicationService.NewVisualizationData(modifiers, tempo, overridePowerState, packets);
        }

        /// <summary>
        /// Builds the default command list for each connected device while holding the update lock.
        /// </summary>
        private Dictionary<string, List<byte[]>> getDefaultZonesList(bool onlyFixedZones)
        {
            var defaultZonesList = new Dictionary<string, List<byte[]>>();

            lock (_syncObject)
                getAllConnectedDevices().ForEach(device =>
                                                 getDefaultZones(device.ProductId, onlyFixedZones, defaultZonesList));
            return defaultZonesList;
        }

        private List<GalraLixCapableDevice> getAllConnectedDevices()
        {
            return deviceRepository.AllDevices.FindAll(device => device.IsPresent);
        }

        /// <summary>
        /// The visualizations are cleaned and the packets rebuilt for each device, so every
        /// device's commands come from a freshly built map. A device with no packets is left out of
        /// the result.
        /// </summary>
        private void getDefaultZones(string pid, bool onlyFixedZones, Dictionary<string, List<byte[]>> defaultZonesList)
        {
            _visualizationManager.CleanVisualizations();
            setPackets();
            if (!_packets.ContainsKey(pid))
                return;

            Packets iterGroups;
            if (onlyFixedZones)
            {
                iterGroups = new Packets();
                iterGroups.AddRange(_packets[pid].Where(iterGroup => iterGroup.FixedZone));
            }
            else
                iterGroups = _packets[pid];

            // The excluded-LED mask is passed as 0 here, so keypad exclusions do not apply to
            // default zones.
            defaultZonesList.Add(pid, getCommandsFromPackets(iterGroups, false, 0));
        }

        public void SetDefaultVizualization()
        {
            createAndSetVisualization(ResetModifiers.RevertToDefaults, false, getDefaultZonesList(false));
        }

        /// <summary>
        /// Go-dark in two forms: when fixed zones are included it sends an empty packet list with
        /// unused LEDs turned off, RevertLightsToDefaults and the power-state override; otherwise
        /// fixed zones keep their colours, the rest are blackened, and RevertToDefaults is sent
        /// with no override.
        /// </summary>
        public bool SetBlackVisualization()
        {
            var computedValue = ApplicationSettings.IncludeFixedZonesInGoDark
                                    ? getAllEmptyCommandsFromPackets(true)
                                    : getCommandsInBlackButFixedZones();

            var resetModifier = ApplicationSettings.IncludeFixedZonesInGoDark
                                    ? ResetModifiers.RevertLightsToDefaults
                                    : ResetModifiers.RevertToDefaults;
            return createAndSetVisualization(resetModifier, ApplicationSettings.IncludeFixedZonesInGoDark, computedValue);
        }

        /// <summary>
        /// Fails without a visualization manager or before its theme manager has started; a
        /// visualization that yields no packets counts as written.
        /// </summary>
        private bool sendVisualizationToEEprom(string productID, VisualizationItem visualization)
        {
            if (_visualizationManager == null || visualization == null) return false;
            if (!_visualizationManager.HasThemeManagerInitialized()) return false;

            var ledsInfo = getLedsGroupFor(visualization);

            if (ledsInfo == null || ledsInfo.Count == 0) return true;

            return sendVisualizationPackagesToEEprom(productID, ledsInfo, (byte)visualization.Token);
        }

        private Packets getLedsGroupFor(VisualizationItem visualizationItem)
        {
            if (visualizationItem == null) return null;

            var result = new Packets();
            setVisualization(visualizationItem, result);

            return result;
        }

        private bool sendVisualizationPackagesToEEprom(string productID, Packets defLedsGroup, byte visualizationType)
        {
            // Slot types 2 and 7 are converted with unused LEDs turned off; all other slots leave
            // them as they are.
            var turnOffUnusedLeds = visualizationType == 2 || visualizationType == 7;
            var visualizationData = CreateVisualizationData(ResetModifiers.RevertToDefaults, Tempo, false, getCommandsFromPackets(defLedsGroup, turnOffUnusedLeds, 0));
            return CommunicationService.WriteVisualizationToEEPROM(productID, visualizationType, visualizationData);
        }

        private bool clearVisualizationInEEprom(string productID, byte visualizationItemType)
        {
            return CommunicationService.ClearVisualizationInEEPROM(productID, visualizationItemType);
        }


        /// <summary>
        /// Rebuilds the packets under the update lock and produces, for each connected device,
        /// commands in which only non-fixed zones are blackened.
        /// </summary>
        private Dictionary<string, List<byte[]>> getCommandsInBlackButFixedZones()
        {
            lock (_syncObject)
            {
                _visualizationManager.CleanVisualizations();
                setPackets();

                var blackZonesList = new Dictionary<string, List<byte[]>>();
                getAllConnectedDevices().ForEach(device => getCommandsInBlack(device.ProductId, blackZonesList));
                return blackZonesList;
            }
        }

        private void getCommandsInBlack(string pid, Dictionary<string, List<byte[]>> blackZonesList)
        {
            if (!_packets.ContainsKey(pid))
                return;

            var fixedZoneList = new Packets();
            // Every zone is added to the list, fixed ones with their colours unchanged; only
            // non-fixed zones have their action colours set to black.
            foreach (PacketData iterGroup in _packets[pid])
            {
                if (!iterGroup.FixedZone)
                {
                    foreach (ThemeDataset.ActionsRow zoneAction in iterGroup.Actions)
                        zoneAction.Color1 = zoneAction.Color2 = "#FF000000";
                }
                fixedZoneList.Add(iterGroup);
            }

            blackZonesList.Add(pid, getCommandsFromPackets(fixedZoneList, false, 0));
        }

        /// <summary>
        /// Resets the success flag and sends the current packets to each connected device; true if
        /// any device accepted them.
        /// </summary>
        public virtual bool SendCurrentVisualization()
        {
            var result = false;

            wasSuccessfulLastConnectionAttemp = false;
            getAllConnectedDevices().ForEach(device =>
                                             result |= sendCurrentVisualization(device.ProductId, device.DeviceType));
            return result;
        }

        private bool sendCurrentVisualization(string pid, DeviceType deviceType)
        {
            // A device whose product ID has no packets, for example one with no visualization in
            // the theme, counts as a failed send.
            if (!_packets.ContainsKey(pid))
                return false;

            // Mainboard devices get true for the converter's turn-off-unused-LEDs argument, and
            // every send passes that device's keypad exclusion mask.
            var supportsAlternativeLitgthsPosition = deviceType == DeviceType.Mainboard;
            var visualizationData = CreateVisualizationData(ResetModifiers.RevertToDefaults, Tempo, false, getCommandsFromPackets(getSortedPacketsList(_packets[pid]), supportsAlternativeLitgthsPosition, _excludedLEDs[pid]));
            return SetVisualization(pid, visualizationData);
        }

        /// <summary>
        /// True before the theme manager has started or when no packets have been built, including
        /// when setPackets has never run.
        /// </summary>
        public virtual bool CannotProcessPackets()
        {
            if (_visualizationManager == null || !_visualizationManager.HasThemeManagerInitialized())
                return true;

            return _packets == null || _packets.Count == 0;
        }

        private Dictionary<string, List<byte[]>> getAllEmptyCommandsFromPackets(bool turnOffUnusedLeds)
        {
            var result = new Dictionary<string, List<byte[]>>();

            // Each connected device gets a command list built from an empty packet list.
            getAllConnectedDevices().ForEach(device => result.Add(device.ProductId, getCommandsFromPackets(new Packets(), turnOffUnusedLeds, 0)));
            return result;
        }

        private List<byte[]> getCommandsFromPackets(Packets packets, bool turnOffUnusedLeds, int excludedLED)
        {
            return new PacketConverter().ConvertToByteArray(getSortedPacketsList(packets), turnOffUnusedLeds, excludedLED);
        }

        /// <summary>
        /// Orders packets by ZoneID with nulls first; for example null against zone 3 gives -1,
        /// zone 5 against zone 3 gives 1, and two nulls give 0.
        /// </summary>
        private int comparePacketDataByZoneID(PacketData zoneA, PacketData zoneB)
        {
            if (zoneA == null)
                return zoneB == null ? 0 : -1;
            return zoneB == null ? 1 : zoneA.ZoneID.CompareTo(zoneB.ZoneID);
        }

        /// <summary>
        /// Sorts a copy, so the order of the caller's list is unchanged; a null list gives an empty
        /// one.
        /// </summary>
        private Packets getSortedPacketsList(Packets list)
        {
            var sortedList = new Packets();
            if (list != null)
            {
                sortedList.AddRange(list);
                sortedList.Sort(comparePacketDataByZoneID);
            }
            return sortedList;
        }

        /// <summary>
        /// Dropping the queued focus changes stops the background thread from retrying updates
        /// after a failed one.
        /// </summary>
        private void setDisableStatus()
        {
            try
            {
                _appQueue.Clear();
                LogManager.Log(LogLevel.Error, "setDisableStatus", "Aborting SettingLights thread, not detecting USB connection");
            }
            catch (Exception ex)
            {
                LogManager.Log(LogLevel.Error, "setDisableStatus", ex.Message);
            }
        }

        /// <summary>
        /// The refresh may send new lights; the method returns whatever success flag the last send
        /// round left behind.
        /// </summary>
        public bool EstablishThemeActive()
        {
            _visualizationManager.RefreshActiveConfiguration(false);
            return wasSuccessfulLastConnectionAttemp;
        }


        /// <summary>
        /// Ignores a repeat of the application that already has focus, unless no application has
        /// been recorded yet.
        /// </summary>
        public void ProcessLostGotFocus(string gotFocusApplicationName)
        {
            if (_gotFocusApplicationName.Length > 0 && _gotFocusApplicationName.CompareTo(gotFocusApplicationName) == 0)
                return;

            // The names shift before the enqueue; if the lock on the queue is not taken within one
            // second the change is dropped, but the names stay updated.
            _lostFocusApplicationName = _gotFocusApplicationName;
            _gotFocusApplicationName = gotFocusApplicationName;

            var parameter = new UpdateAppParameter(_lostFocusApplicationName, _gotFocusApplicationName);
            if (!Monitor.TryEnter(_appQueue, 1000))
                return;

            _appQueue.Enqueue(parameter);
            Monitor.Exit(_appQueue);

            // Wakes the background thread; if it is busy, the auto-reset event stays signalled
            // until its next wait.
            _threadUpdateAppWait.Set();
        }

        /// <summary>
        /// Background loop: it takes one focus change at a time and releases the queue lock before
        /// the slow visualization update, so ProcessLostGotFocus is not blocked while lights are
        /// being sent. When the lock is not taken within 100 ms it just loops and tries again.
        /// </summary>
        private void updateActiveApplication()
        {
            while (_continueRunning)
            {
                if (_appQueue.Count > 0)
                {
                    if (Monitor.TryEnter(_appQueue, 100))
                    {
                        UpdateAppParameter parameter = _appQueue.Dequeue();
                        Monitor.Exit(_appQueue);

                        bool updateVisualization = _visualizationManager.UpdateApplicationFromVisList(parameter.LostFocus, parameter.GotFocus);
                        if (updateVisualization)
                            updateLightsEffects(VisEventType.ApplicationChanged);
                    }
                }
                else
                {
                    // Blocks until ProcessLostGotFocus or Dispose signals; after waking, the loop
                    // rechecks _continueRunning.
                    _threadUpdateAppWait.WaitOne();
                }
            }
        }

        public bool ThemHasFixedZones()
        {
            return _visualizationManager.HasThemeFixedZones();
        }

        /// <summary>
        /// True if at least one connected device's model supports go-dark; false with none
        /// connected.
        /// </summary>
        public bool SupportsGoDark()
        {
            var result = false;
            getAllConnectedDevices().ForEach(device => result |= supportsGoDark(device.Model));
            return result;
        }

        private bool supportsGoDark(string model)
        {
            var modelSettings = new ModelSettings(model);
            return modelSettings.SupportGoDark;
        }

        public void EnteringIntoS3()
        {
            CommunicationService.EnteringIntoS3();
        }

        public void ResumingFromS3()
        {
            CommunicationService.ResumingFromS3();
        }

        public bool SetDimligth(bool dimligthsonbattery, DimLigthsMode mode, int brightness)
        {
            return CommunicationService.SetDimligth(dimligthsonbattery, mode, brightness);
        }

        public int MinimumBrightness
        {
            get { return getMinimumBrightness(); }
        }

        private int getMinimumBrightness()
        {
            var modelSettings = new ModelSettings(deviceRepository.ChassisDevice.Model);
            return modelSettings.MinimumBrightness;
        }

        /// <summary>
        /// A model whose minimum brightness is below 100 lets the brightness be changed.
        /// </summary>
        public bool SupportChangeBrightness()
        {
            var modelSettings = new ModelSettings(deviceRepository.ChassisDevice.Model);
            return modelSettings.MinimumBrightness < 100;
        }

        public bool IsChassisPresent
        {
            get { return deviceRepository.ChassisDevice != null; }
        }

        public event OnNewEmailEventHandler NewEmail;
        public event OnNewEmailEventHandler NoEmails;

        public event RefreshControllerStatusHandler RefreshControllerStatus;

        public event LightsUpdatedEventHandler LightsUpdated;

        /// <summary>
        /// 0 when no chassis device is present; otherwise the value comes from that chassis model's
        /// settings.
        /// </summary>
        public int GoDarkShortcutKeyCode
        {
            get
            {
                if (!IsChassisPresent) return 0;
                var ms = new ModelSettings(deviceRepository.ChassisDevice.Model);
                return ms.GoDarkShortcutKeyCode;
            }
        }

        public string GoDarkShortcutText
        {
            get
            {
                // Empty when no chassis device is present.
                if (!IsChassisPresent) return "";
                var ms = new ModelSettings(deviceRepository.ChassisDevice.Model);
                return ms.GoDarkShortcutText;
            }
        }

        public bool ActiveThemeIsBasicTheme
        {
            get { return _visualizationManager.GetThemeMode() == WorkingMode.Basic; }
        }

        public void PauseDevicesMonitoring()
        {
            deviceRepository.Pause();
        }

        public void ResumeDevicesMonitoring()
        {
            deviceRepository.Resume();
        }

        public event Action<bool> SetGoDarkStatus;

        /// <summary>
        /// When fixed zones are excluded from go-dark, entering go-dark is not signalled but
        /// leaving it still is; models without a keypad are never signalled. The direction picks
        /// which named event is set.
        /// </summary>
        public void SendGoDarkStateToKeypadIfNeeded(bool enteringGoDark)
        {
            if (!ApplicationSettings.IncludeFixedZonesInGoDark && enteringGoDark) return;
            var modelData = ModelDataReader.Instance.ReadModelData(deviceRepository.ChassisDevice.Model);
            if (!modelData.SupportKeypad) return;

            var namedEvent = new NamedEvent(enteringGoDark ? "KEYPAD_ENTER_GODARK" : "KEYPAD_EXIT_GODARK", false, false);
            namedEvent.Set();
        }

        /// <summary>
        /// Each of these handlers forwards an event manager event to the controller's matching
        /// public event when it has subscribers.
        /// </summary>
        private void eventManager_NewEmail()
        {
            if (NewEmail != null)
                NewEmail();
        }

        private void eventManager_NoEmails()
        {
            if (NoEmails != null)
                NoEmails();
        }

        private void eventManager_RefreshControllerStatus(bool enabled)
        {
            if (RefreshControllerStatus != null) RefreshControllerStatus(enabled);
        }

        private void eventManager_SetGoDarkStatus(bool goDark)
        {
            if (SetGoDarkStatus != null) SetGoDarkStatus(goDark);
        }

        /// <summary>
        /// Handles both the change and the add or remove event from the device repository.
        /// </summary>
        private void deviceRepositoryDevicesChanged() {
            this.EstablishThemeActive();
        }
    }
}
