/*
 * Ties the keypad's raw keyboard input, tray icon and lighting to the current profile mode. Load
 * registers raw input on the window, installs the current mode's special keys, builds the tray
 * icon, hooks the recording synchronizer, bank color sentinel and go-dark event manager, then
 * paints the bank color; Close tears these down. Each raw input handle is read once and then
 * dropped, recorded, or handed to the special keys manager. Mode changes, bank color changes and
 * go-dark transitions arrive as events that refresh the special keys, tray icon and colors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GarriVel.CommandCenter.Tools;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;
using GarriVel.Keypad.Domain.Classes.Factories;
using GarriVel.Keypad.Domain.Classes.Repositories;
using GarriVel.Keypad.Controller.Classes.Factories;
using GarriVel.Keypad.Tools;
using GarriVel.Keypad.Tools.Classes.Factories;
using System.Windows.Forms;
using System.Diagnostics;
using GarriVel.Keypad.Controller.Properties;

namespace GarriVel.Keypad.Controller.Classes
{
    public class ApplicationControllerClass : ApplicationController
    {
        //attributes
        private readonly KeyboardRawInputExtractor rawInputExtractor = Keypad.Domain.Classes.Factories.ObjectFactory.NewKeyboardRawInputExtractorClass();
        private readonly KeypadEventManager eventManager = Keypad.Domain.Classes.Factories.ObjectFactory.NewKeypadEventManagerClass();
        private SpecialKeysManager specialKeysManager;
        private ProfileManagerHolder profileManagerHolder;
        private MacroRecordingSynchronizerServer macroRecordingSynchronizer;
        /// <summary>
        /// Set and cleared by the synchronizer's start and stop recording requests; while true,
        /// keystrokes are recorded instead of being processed as special keys.
        /// </summary>
        private bool isRecording;
        private BankColorSentinel bankColorSentinel;
        /// <summary>
        /// Color string last passed to the color setter, later compared with the stored bank color
        /// to detect outside changes.
        /// </summary>
        private string currentModeColor;
        private bool isGoDarkActive;
        /// <summary>
        /// Starts true and is cleared and restored by the synchronizer's stop and restart requests.
        /// </summary>
        private bool processSpecialKeys = true;

        #region properties
        public KeypadTrayIcon TrayIcon         { get; set; }
        public IntPtr WindowHandle             { get; set; }
        public KeyboardRawInputRegister KeyboardRawInputRegister { get; set; }

        public SpecialKeysManager SpecialKeysManager
        {
            get { return specialKeysManager; }

            // Reassigning the same instance returns early so the ChangeModeRequest handler is not
            // attached twice; a new value must be non-null because the handler is attached to it
            // directly.
            set
            {
                if( specialKeysManager == value )
                {
                    return;
                }

                specialKeysManager = value;

                specialKeysManager.ChangeModeRequest += specialKeysManager_ChangeModeRequest;
            }
        }

        public ProfileManagerHolder ProfileManagerHolder
        {
            get { return profileManagerHolder; }

            set
            {
                if( profileManagerHolder == value )
                {
                    return;
                }

                profileManagerHolder = value;

                profileManagerHolder.CurrentModeChanged += profileManagerHolder_CurrentModeChanged;
            }
        }
        #endregion

        #region interface implementation
        public event Action ClosingRequested;

        /// <summary>
        /// initEventManager runs before the final setColorForCurrentBank so isGoDarkActive already
        /// holds the present go-dark state when the first color is applied; passing true lets the
        /// first bank take the current mode's color when that mode is first in Modes.
        /// </summary>
        public virtual void Load()
        {
            KeyboardRawInputRegister.RegisterKeyboard( WindowHandle );

            setDataForCurrentMode( false, false );

            LoadTrayIcon();

            initMacroRecordingSynchronizer();
            initBankColorSentinel();
            initEventManager();
            setColorForCurrentBank( true );
        }

        public virtual void LoadTrayIcon()
        {
            setTrayIconTextForCurrentMode( false );
            configureTrayIconContextMenu();

            TrayIcon.Show();
        }

        /// <summary>
        /// Assumes Load ran, since bankColorSentinel is only created there.
        /// </summary>
        public virtual void Close()
        {
            eventManager.StopMonitoring();

            bankColorSentinel.Stop();

            KeyboardRawInputRegister.UnRegisterKeyboard();

            TrayIcon.Release();

            LightingDeviceDisposerClass.Dispose();
        }

        public void ProcessRawInput( IntPtr rawInputHandle )
        {
            Win32InputAPI.RAWINPUTKEYBOARD rawInput = default( Win32InputAPI.RAWINPUTKEYBOARD );
            
            if( ! rawInputExtractor.ReadKeyboardRawInput( rawInputHandle, out rawInput ) )
            {
                return;
            }

            // While special key processing is paused, a keystroke that maps to a processable
            // special key is discarded before the recording check, so it is neither recorded nor
            // processed.
            if( ! processSpecialKeys &&
                SpecialKeysManager.GetProcessableSpecialKey( rawInput.MakeCode, rawInput.Flags ) != null )
            {
                return;
            }

            // While recording, each readable keystroke except one whose VirtualKey is 255 is
            // forwarded with its message, make code, flags and extra information; otherwise only
            // the make code and flags reach SpecialKeysManager.
            if( isRecording )
            {
                if( rawInput.VirtualKey != 255 )
                {
                    macroRecordingSynchronizer.AddKeyboardEvent( rawInput.VirtualKey, rawInput.Message, rawInput.MakeCode, (ushort) rawInput.Flags, rawInput.ExtraInformation );
                }
            }
            else
            {
                SpecialKeysManager.ProcessKeyStroke( rawInput.MakeCode, rawInput.Flags );
            }
        }
        #endregion

        #region private methods

        private void initBankColorSentinel()
        {
            bankColorSentinel = Keypad.Domain.Classes.Factories.ObjectFactory.NewBankColorSentinelClass();
            bankColorSentinel.BankColorChanged += bankColorSentinel_BankColorChanged;
            bankColorSentinel.Start();
        }

        private void initMacroRecordingSynchronizer()
        {
            // Uses the shared server from the repository; its four requests only flip the
            // isRecording and processSpecialKeys flags read by ProcessRawInput.
            macroRecordingSynchronizer = MacroRecordingSynchronizerRepositoryClass.Server;
            macroRecordingSynchronizer.StopSpecialKeysProcessingRequested += StopSpecialKeysProcessingRequested;
            macroRecordingSynchronizer.RestartSpecialKeysProcessingRequested += RestartSpecialKeysProcessingRequested;
            macroRecordingSynchronizer.StartRecordingRequested += StartRecordingRequested;
            macroRecordingSynchronizer.StopRecordingRequested += StopRecordingRequested;
        }
        
        /// <summary>
        /// Does nothing without a current mode; otherwise replaces the special key list with one
        /// converted from that mode, marking the mode action as being processed when
        /// setModeAsBeingProcessed is true.
        /// </summary>
        private void setDataForCurrentMode( bool showMsg, bool setModeAsBeingProcessed )
        {
            if( ProfileManagerHolder.CurrentMode == null )
            {
                return;
            }

            specialKeysManager.SpecialKeys = getSpecialKeysListWithIsBeingProcessedForModeActionValueIn( setModeAsBeingProcessed );

            setTrayIconTextForCurrentMode( showMsg );
        }

        /// <summary>
        /// Requires a current mode, since its Name and position in Modes are read without a null
        /// check; the balloon repeating the tooltip title appears only when showMsg is true.
        /// </summary>
        private void setTrayIconTextForCurrentMode( bool showMsg )
        {
            string title = string.Format( Keypad.Domain.Properties.Resources.Mode, ProfileManagerHolder.CurrentMode.Name );

            TrayIcon.ChangeBalloonTipTitle( Keypad.Domain.Properties.Resources.ProductName );
            TrayIcon.ChangeToolTip( title );

            // The icon index is 1-based; for example, the second mode (index 1) gives "keypad2",
            // which resolves to GarriVel.Keypad.Controller.Media.keypad2.png.
            int modeIndex = profileManagerHolder.Modes.IndexOf( profileManagerHolder.CurrentMode ) + 1;
            IconNameFormatterClass formatter = new IconNameFormatterClass();
            string icoName = formatter.GetIconName( string.Format( IconNameFormatterClass.KEYPAD, modeIndex ) );
            ImagesLoader imageLoader = Tools.Classes.Factories.ObjectFactory.NewImagesLoaderClass();

            TrayIcon.ChangeIcon( imageLoader.LoadIcon( icoName ) );

            if( showMsg )
            {
                TrayIcon.ShowBalloon( title, ToolTipIcon.Info );
            }
        }

        /// <summary>
        /// The editor item is the default menu item and "-" is a separator; Exit raises
        /// ClosingRequested, and a double-click on the icon opens the editor like the default item.
        /// </summary>
        private void configureTrayIconContextMenu()
        {
            string menuItemText = Keypad.Domain.Properties.Resources.ProductName;
            string exitMenuItemText = Keypad.Controller.Properties.Resources.Exit;

            MenuItem keypadEditorMenuItem = new MenuItem( menuItemText, trayIcon_KeypadEditorItem ) { DefaultItem = true };

            ContextMenu contextMenu =
                new ContextMenu( new[]
                                 {
                                     keypadEditorMenuItem,
                                     new MenuItem( "-" ),
                                     new MenuItem( exitMenuItemText, trayIcon_Exit )
                                 } );

            TrayIcon.ChangeContextMenu( contextMenu );
            TrayIcon.DoubleClick += trayIcon_DoubleClick;
        }

        /// <summary>
        /// Any exception thrown while creating or starting the editor process is caught and
        /// discarded.
        /// </summary>
        private static void editorMenuItemClick()
        {
            try
            {
                Process process = Factories.ObjectFactory.NewKeypadProcess();

                process.Start();
            }
            catch{}
        }

        private void setColorForCurrentBank( bool updateFirstBank )
        {
            setColorForCurrentBank( updateFirstBank, profileManagerHolder.CurrentMode.Color );
        }

        private void setColorForCurrentBank( bool updateFirstBank, string color )
        {
            // True only when asked for and the current mode is first in Modes; for example, with
            // Modes [A, B] and current mode B, updateFirstBank true still gives false.
            bool updateFistBankUsingCurrentModeColor = updateFirstBank &&
                                                       profileManagerHolder.Modes.IndexOf( profileManagerHolder.CurrentMode ) == 0;

            KeypadColorSetterClass colorSetter = new KeypadColorSetterClass();

            currentModeColor = color;

            colorSetter.SetColor( currentModeColor, updateFistBankUsingCurrentModeColor, ! isGoDarkActive );
        }

        /// <summary>
        /// Finds the stored bank whose Name equals the current mode's localized name; no match
        /// means nothing to do. If its color differs from the last applied color, that color is
        /// applied and the first-bank check is skipped; otherwise a first bank whose stored color
        /// differs from the first mode's Color gets that stored color.
        /// </summary>
        private void setColorToCurrentBankOrFirstBankIfTheyWereChanged( bool updateFirstBank )
        {
            BankDataListReaderClass reader = new BankDataListReaderClass();
            ObservableCollection<BankData> bankDataList = reader.Read();
            string currentBankName = getLocalizedNameForMode( profileManagerHolder.CurrentMode.Name );
            BankData currentModeBankData = bankDataList.FirstOrDefault( b => b.Name == currentBankName );

            if( currentModeBankData == null )
            {
                return;
            }

            if( currentModeBankData.Color.ToString() != currentModeColor )
            {
                setColorForCurrentBank( updateFirstBank, currentModeBankData.Color.ToString() );

                return;
            }

            // Index 0 exists here because a matching bank was found in the list.
            string firstBankColor = bankDataList[ 0 ].Color.ToString();

            if( profileManagerHolder.Modes[ 0 ].Color != firstBankColor )
            {
                KeypadColorSetterClass colorSetter = new KeypadColorSetterClass();

                colorSetter.SetColor( firstBankColor, true, false );
            }
        }

        /// <summary>
        /// The color check runs first, against the mode colors held before LoadColorForBanks and
        /// RefreshCurrentMode are called.
        /// </summary>
        private void registryForBankColorsWasChanged()
        {
            setColorToCurrentBankOrFirstBankIfTheyWereChanged( true );

            profileManagerHolder.LoadColorForBanks();
            profileManagerHolder.RefreshCurrentMode();
        }

        private void processCurrentModeWasChanged( bool showMsg, bool setModeAsBeingProcessed )
        {
            setDataForCurrentMode( showMsg, setModeAsBeingProcessed );
            // Mode switches pass false, so they never push the current mode's color to the first
            // bank.
            setColorForCurrentBank( false );
        }

        private void initEventManager()
        {
            // Read before subscribing and starting so the flag is right even if no go-dark event
            // ever fires.
            isGoDarkActive = GoDarkModeReaderClass.IsGoDarkActive();

            eventManager.EnterGoDark += eventManager_EnterGoDark;
            eventManager.ExitGoDark += eventManager_ExitGoDark;

            eventManager.StartMonitoring();
        }

        private string getLocalizedNameForMode( string mode )
        {
            return string.Format( GarriVel.Keypad.Domain.Properties.Resources.Mode, mode );
        }
        #endregion

        #region event handlers
        private void specialKeysManager_ChangeModeRequest( object sender,
                                                           EventArgs e )
        {
            ProfileManagerHolder.SelectNextMode( true );
        }

        /// <summary>
        /// Reads the current mode from ProfileManagerRepositoryClass.Instance, the object the
        /// factory assigns as ProfileManagerHolder, and returns null when there is none.
        /// </summary>
        private static List<ProcessableSpecialKeysData> getSpecialKeysListWithIsBeingProcessedForModeActionValueIn( bool setModeActionAsBeingProcessed )
        {
            ModeData currentMode = ProfileManagerRepositoryClass.Instance.CurrentMode;

            if( currentMode == null )
            {
                return null;
            }

            SpecialKeysToPocessableSpecialKeysConverterClass converter = new SpecialKeysToPocessableSpecialKeysConverterClass();

            return converter.Convert( currentMode.SpecialKeys, setModeActionAsBeingProcessed );
        }

        private void profileManagerHolder_CurrentModeChanged( bool showMsg, bool setModeAsBeingProcessed )
        {
            processCurrentModeWasChanged( showMsg, setModeAsBeingProcessed );
        }

        public void StopSpecialKeysProcessingRequested()
        {
            processSpecialKeys = false;
        }

        public void RestartSpecialKeysProcessingRequested()
        {
            processSpecialKeys = true;
        }

        public void StartRecordingRequested()
        {
            isRecording = true;
        }

        public void StopRecordingRequested()
        {
            isRecording = false;
        }

        private void trayIcon_KeypadEditorItem( object sender,
                                                EventArgs e )
        {
            editorMenuItemClick();
        }

        /// <summary>
        /// Only raises ClosingRequested; the form's handler closes the form, whose closing handler
        /// then calls Close here.
        /// </summary>
        private void trayIcon_Exit( object sender, EventArgs e )
        {
            if( ClosingRequested != null )
            {
                ClosingRequested();
            }
        }

        private void trayIcon_DoubleClick( object sender,
                                           EventArgs e )
        {
            editorMenuItemClick();
        }

        private void bankColorSentinel_BankColorChanged()
        {
            registryForBankColorsWasChanged();
        }

        /// <summary>
        /// Only flips the flag; later color updates pass it negated as the last SetColor argument.
        /// </summary>
        private void eventManager_EnterGoDark()
        {
            isGoDarkActive = true;
        }

        /// <summary>
        /// Leaving go-dark reapplies the current mode's color without touching the first bank.
        /// </summary>
        private void eventManager_ExitGoDark()
        {
            isGoDarkActive = false;
            
            setColorForCurrentBank( false );
        }
        #endregion
    }
}
