/*
 * Implements a draggable WPF colour-picker panel that edits either a lighting Action (single
 * colour, morph, pulse or plugged-in/on-battery power states) or the colour of a keypad bank.
 * SetData and SetKeypadData choose the mode by whether an Action is supplied; the embedded
 * dynamicColorPicker then reports colour changes back, and those are written into the Action or
 * the selected bank. In Basic mode each change is raised at once through DataChanged, while in
 * Advanced mode edits wait for OK or Cancel, and Cancel restores a backup copy. A bank-colour
 * sentinel rereads the bank list when bank colours change elsewhere, and a flag holds off that
 * reread while this control is writing a bank colour itself. Open and close storyboards widen or
 * narrow the panel, and mouse capture lets it be dragged inside the bounds of the LED map canvas.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarriVel.GalraLix.Editor.Properties;
using GarriVel.GalraLix.Tools;
using GarriVel.GalraLix.Tools.Controls;
using Microsoft.Win32;
using GarriVel.CommandCenter.Tools;
using GarriVel.CommandCenter.Tools.Classes;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Action = GarriVel.GalraLix.Tools.Action;

namespace GarriVel.GalraLix.Editor
{
	/// <summary>
	/// Interaction logic for ActionColorPickerControl.xaml
	/// </summary>
	public partial class ActionColorPickerControl : UserControl
	{
		#region Private Fields
		/// <summary>
		/// Shared helper that paints a radio button from an Action or a single colour, so each
		/// option shows its current colours.
		/// </summary>
		private readonly ActionRadioButtonSetter colorSetter = new ActionRadioButtonSetter();

		/// <summary>
		/// Last mouse position, relative to topAncestor, seen while dragging; it is reset to (0,0)
		/// on button up.
		/// </summary>
		private Point draggingPoint = new Point();
		private IInputElement topAncestor;
		private FrameworkElement canvas;

		/// <summary>
		/// Drag bounds for the control's top-left margin, computed by calculateMinMax from the LED
		/// map canvas and this control's size.
		/// </summary>
		private double minX;
		private double maxX;
		private double minY;
		private double maxY;

        private WorkingMode mode = WorkingMode.Basic;

		private Action action;
        private Action backupAction;
        /// <summary>
        /// While false, radio-button Checked handlers update state but do not raise DataChanged;
        /// SetData clears it while it sets up the radio buttons.
        /// </summary>
        private bool canLaunchEvents;
        private Storyboard open;
        private Storyboard close;
        private bool isOpened;
        /// <summary>
        /// When true in Basic mode, hovering opens the panel and leaving closes it.
        /// </summary>
        private bool applyAnimations = false;
        private bool allowBlack;
        private ObservableCollection<BankData> banks;
        private string model;
        private RadioButton bankRadioButton;
        private BankColorSentinel bankColorSentinel;
        /// <summary>
        /// Set while a bank colour is being written from this control, so that sentinel
        /// notifications arriving in that window do not reload the bank list.
        /// </summary>
        private bool doNotReadBankColorList;
        #endregion

        #region UI Property

        public static readonly DependencyProperty uiTextVisibilityProperty =
			DependencyProperty.Register("UITextVisibility", typeof(Visibility), typeof(ActionColorPickerControl));

		public Visibility UITextVisibility
		{
			get { return (Visibility)GetValue(uiTextVisibilityProperty); }
			set { SetValue(uiTextVisibilityProperty, value); }
		}
		#endregion

		#region Public properties
        public WorkingMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
                // Basic mode narrows the left area to 60 and hides the advanced grid and OK/Cancel
                // buttons; Advanced widens it to 347 and shows both.
                gridLeftControls.Width = mode == WorkingMode.Basic ? 60 : 347;
                gridAdvancedMode.Visibility = mode == WorkingMode.Advanced ? Visibility.Visible : Visibility.Collapsed;
                stackButtons.Visibility = mode == WorkingMode.Advanced ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool IsShowingKeypad { get; private set; }

		#endregion
		public ActionColorPickerControl()
		{
			this.InitializeComponent();
        }

        #region Public events
        public event ActionDataChangedEventHandler DataChanged;
        public event ButtonPressedEventHandler ButtonPressed;
        public event Action<string, string, bool> KeypadColorChanged;

        #endregion       

		#region Public Methods

        /// <summary>
        /// Stores the model so that later bank reads and colour filtering use the same model as the
        /// picker layout.
        /// </summary>
        public void RefreshLayout(string modelToShow)
        {
            model = modelToShow;
            dynamicColorPicker.RefreshLayout(modelToShow);
        }

		#endregion

		#region Private Methods
		/// <summary>
		/// Runs from the Loaded handler, so the visual tree is in place for the ancestor and canvas
		/// lookups in setBoudaries and for the storyboard resources.
		/// </summary>
		private void init()
		{
            translate();
            setBoudaries();
            initAnimations();
            dynamicColorPicker.SelectedColorChanged += selectedColorChanged;
            initBankColorSentinel();
		}

        /// <summary>
        /// Bank colours are only read when the model's settings report keypad support; otherwise
        /// banks keeps whatever it held before.
        /// </summary>
        private void initBanks()
        {
            ModelSettings modelSettings = new ModelSettings(model);
            if (!modelSettings.SupportKeypad)
            {
                return;
            }
            readBankColorList();
        }

        /// <summary>
        /// The sentinel is created and subscribed only once, so repeated calls restart it without
        /// adding a second handler.
        /// </summary>
        private void initBankColorSentinel()
        {
            if (bankColorSentinel == null)
            {
                bankColorSentinel = new BankColorSentinelClass();
                bankColorSentinel.BankColorChanged += bankColorSentinel_BankColorChanged;
            }
            bankColorSentinel.Start();
        }

        /// <summary>
        /// The banks field is always replaced, but the list box source changes only when the new
        /// list is not empty.
        /// </summary>
        private void readBankColorList()
        {
            banks = readBankFromRegistryColorList();
            if (banks.Count > 0)
            {
                listboxBanks.ItemsSource = banks;
            }
        }

        private ObservableCollection<BankData> readBankFromRegistryColorList()
        {
            BankDataListReaderClass bankDataListReader = new BankDataListReaderClass();
            return bankDataListReader.Read();
        }

        /// <summary>
        /// Used after an external bank-colour change: reloads the list, keeps the selection, then
        /// reports the first bank's colour with isFirstBank set to true.
        /// </summary>
        private void readBankColorAndSelectLastBankSelected()
        {
            readAndSelectBank();
            onKeypadColorChanged("", banks[0].Color.Color.ToString(), true);
        }

        /// <summary>
        /// Replacing ItemsSource resets the selection, so the index is saved first and restored
        /// afterwards.
        /// </summary>
        private void readAndSelectBank()
        {
            int index = listboxBanks.SelectedIndex;
            readBankColorList();
            listboxBanks.SelectedIndex = index;
        }

        /// <summary>
        /// Switches to keypad mode: a null action makes setModeVisibility show only the bank list,
        /// and the first bank is selected when any exist. The model must already be set through
        /// RefreshLayout, because initBanks reads it. canLaunchEvents is left false, so bank radio
        /// checks raise no DataChanged.
        /// </summary>
        public void SetKeypadData()
        {
            IsShowingKeypad = true;
            action = null;
            initBanks();
            setModeVisibility(null);
            if (banks != null && banks.Count > 0)
            {
                listboxBanks.SelectedIndex = 0;
            }
            canLaunchEvents = false;
        }

        /// <summary>
        /// Returns at once on null. The backup copies only Type, Color1, Color2 and Duration, which
        /// are exactly the fields Cancel restores onto the same action object.
        /// </summary>
        public void SetData(Action data, bool allowColor, bool allowMorph, bool allowPulse, bool isBlackAllowed)
		{
            if (data == null)
            {
                return;
            }
            // Events stay off while the radio buttons and duration checkbox are set, since their
            // Checked handlers would otherwise report DataChanged for values that have not
            // changed.
            canLaunchEvents = false;
            backupAction = new Action(0, data.Type, data.Color1, data.Color2,0, data.Duration);
            action = data;
            allowBlack = isBlackAllowed;
            setModeVisibility(data);
			dynamicColorPicker.SetData(data, allowBlack);
            if (action.Type != ActionEnum.SimpleLightsInformation)
            {
                colorSetter.SetActionToRadiobutton(setRightRadioButton(), action);
            }
            else
            {
                // Power-state actions paint both state buttons from the one action, and plugged-in
                // becomes the current state, so colour edits first go to Color1.
                colorSetter.SetActionToRadiobutton(radioButtonPluggedIn, radioButtonOnBattery, action);
                radioButtonPluggedIn.IsChecked = true;
            }
            setRadioButtonVisibility(allowColor, allowMorph, allowPulse);
            setDurationCheckboxStatus();
			canLaunchEvents = true;
            if (bankColorSentinel != null)
            {
                bankColorSentinel.Start();
            }
		}

        /// <summary>
        /// Exactly one of the three stacks is shown: normal actions, the two power states, or, when
        /// data is null, the keypad banks.
        /// </summary>
        private void setModeVisibility(Action data)
        {
            stackNormalActions.Visibility = (data != null && data.Type != ActionEnum.SimpleLightsInformation) ? Visibility.Visible : Visibility.Collapsed;
            stackPPSActions.Visibility = data != null && data.Type == ActionEnum.SimpleLightsInformation ? Visibility.Visible : Visibility.Collapsed;
            stackKeypadActions.Visibility = data == null ? Visibility.Visible : Visibility.Collapsed;
        }

        private void setDurationCheckboxStatus()
        {
            checkBoxDuration.IsChecked = action.Duration == DurationEnum.SensitiveToAudioInput;
        }

        private void setRadioButtonVisibility(bool allowColor, bool allowMorph, bool allowPulse)
        {
            radiobuttonColor.Visibility = allowColor ? Visibility.Visible : Visibility.Collapsed;
            radiobuttonMorph.Visibility = allowMorph ? Visibility.Visible : Visibility.Collapsed;
            radiobuttonPulse.Visibility = allowPulse ? Visibility.Visible : Visibility.Collapsed;
            // Advanced mode keeps the panel open and turns off hover animation. Basic mode closes
            // it and hovers only when there is a choice to show: for example, two visible options
            // give a count of 2 and hover is turned on, while one option alone leaves it off
            // unless the action is a power-state action.
            if (mode == WorkingMode.Advanced)
            {
                if (!isOpened)
                {
                    openControl();
                }
                applyAnimations = false;
            }
            else
            {
                if (isOpened)
                {
                    closeControl();
                }
                applyAnimations = countVisibleRadioButtons() > 1 || action.Type == ActionEnum.SimpleLightsInformation;
            }
            // The control's width may have changed with the open state, so the drag bounds are
            // recomputed.
            calculateMinMax();
        }

        /// <summary>
        /// Checks the radio button that matches the action type and returns it; any type other than
        /// Morph or Pulse falls back to Color.
        /// </summary>
        private RadioButton setRightRadioButton()
        {
            switch (action.Type)
            {
                case ActionEnum.Morph:
                    radiobuttonMorph.IsChecked = true;
                    return radiobuttonMorph;
                case ActionEnum.Pulse:
                    radiobuttonPulse.IsChecked = true;
                    return radiobuttonPulse;
                default:
                    radiobuttonColor.IsChecked = true;
                    return radiobuttonColor;
            }
        }

        private void translate()
        {
            radiobuttonColor.Content = Properties.Resources.Color;
            radiobuttonMorph.Content = Properties.Resources.Morph;
            radiobuttonPulse.Content = Properties.Resources.Pulse;
            checkBoxDuration.Content = Properties.Resources.ExtentDurationInfo;
            buttonOk.Content = Properties.Resources.Ok.ToUpper();
            buttonCancel.Content = Properties.Resources.Cancel.ToUpper();
            labelPluggedIn.Content = Properties.Resources.PluggedInInfo;
            labelOnBattery.Content = Properties.Resources.OnBatteryInfo;
        }

        private void setBoudaries()
        {
            // The canvas is found by the name "zoneLedMap" under the topmost ancestor; if it is
            // missing, calculateMinMax leaves the bounds unchanged.
            topAncestor = Utils.GetTopAncestor(this) as IInputElement;
            canvas = Utils.GetDescendantByName(topAncestor as DependencyObject, "zoneLedMap") as FrameworkElement;
            calculateMinMax();
        }

		private void calculateMinMax()
		{
            if (canvas == null)
            {
                return;
            }
            minX = canvas.Margin.Left;
			// Maximum X keeps the control's right edge inside the canvas: with a left margin of
			// 20, canvas width 800 and control width 347, maxX = 800 + 20 - 347 = 473.
			maxX = canvas.Width + minX - this.Width;

			minY = canvas.Margin.Top;
			maxY = canvas.Height + minY - this.Height;
		}

		/// <summary>
		/// Clamps to [minX, maxX]; for example, with bounds 20..473, an input of 500 gives 473 and
		/// 5 gives 20.
		/// </summary>
		private double getXInsideBoudaries(double x)
		{
			if (x < minX)
			{
				return minX;
			}
			if (x > maxX)
			{
				return maxX;
			}
			return x;
		}

		private double getYInsideBoudaries(double y)
		{
			if (y < minY)
			{
				return minY;
			}
			if (y > maxY)
			{
				return maxY;
			}
			return y;
		}

		/// <summary>
		/// Moves the control by the mouse delta since the last move and clamps the new margin to
		/// the canvas bounds.
		/// </summary>
		private void processMouseMove()
		{
			Point point = Mouse.GetPosition(topAncestor);
			double newX = point.X - draggingPoint.X;
			double newY = point.Y - draggingPoint.Y;

			// Both offsets equal the raw position only when draggingPoint is (0,0), the value
			// mouseLeftButtonUp resets it to, so that case moves nothing.
			if ((newX == point.X) && (newY == point.Y))
			{
				return;
			}
			// Right and bottom margins are zeroed, so position comes only from the left and top
			// margins.
			Margin = new Thickness(getXInsideBoudaries(Margin.Left + newX), getYInsideBoudaries(Margin.Top + newY), 0, 0);
			draggingPoint = point;
		}

		private void processLeftButtonDown(IInputElement element)
		{
			// Capture sends later moves to this element even when the pointer leaves it, and
			// mouseMove checks for that capture.
			Mouse.Capture(element);
			draggingPoint = Mouse.GetPosition(topAncestor);
		}

		private void onActionDataChanged()
		{
			if (DataChanged != null)
			{
				DataChanged(action);
			}
		}

        private void onKeypadColorChanged(string name, string color, bool isFirstBank)
        {
            if (KeypadColorChanged != null)
            {
                KeypadColorChanged(name, color, isFirstBank);
            }
        }

		private void onButtonPressed(bool accepted)
		{
			if (ButtonPressed != null)
			{
				ButtonPressed(accepted);
			}
		}

		private void clearRadioButtonColors()
		{
			radiobuttonColor.Foreground = Brushes.Gray;
			radiobuttonMorph.Foreground = new LinearGradientBrush(Colors.Gray, Colors.WhiteSmoke, 0);
			radiobuttonPulse.Foreground = Brushes.Gray;
		}

		/// <summary>
		/// In power-state mode this returns the checked state button, otherwise on-battery. In
		/// normal mode it returns the first checked radio button in the stack, or Color when none
		/// is checked. In keypad mode it looks for the "radiobuttonColor" element inside the
		/// selected list item's container, using item 0 when nothing is selected.
		/// </summary>
		private RadioButton getSelectedRadioButton()
		{
            if (stackPPSActions.Visibility == Visibility.Visible)
            {
                return radioButtonPluggedIn.IsChecked == true ? radioButtonPluggedIn : radioButtonOnBattery;
            }
            if (stackNormalActions.Visibility == Visibility.Visible)
            {
                foreach (var item in stackNormalActions.Children)
                {
                    if (item is RadioButton && (item as RadioButton).IsChecked == true)
                    {
                        return (RadioButton)item;
                    }
                }
                return radiobuttonColor;
            }
            int selectedIndex = listboxBanks.SelectedIndex;
            DependencyObject container = listboxBanks.ItemContainerGenerator.ContainerFromIndex(selectedIndex != -1 ? selectedIndex : 0);
            var radio = Utils.GetDescendantByName(container, "radiobuttonColor");
            var color = radio as RadioButton;
            return color;
        }

        /// <summary>
        /// Counts the options in whichever stack is visible; in keypad mode every bank counts as
        /// one.
        /// </summary>
        private int countVisibleRadioButtons()
        {
            if (stackNormalActions.Visibility == Visibility.Visible)
            {
                return countRadioButtonsInPanel(stackNormalActions);    
            }
            if (stackPPSActions.Visibility == Visibility.Visible)
            {
                return countRadioButtonsInPanel(stackPPSActions);
            }
            return listboxBanks.Items.Count;
        }

        private int countRadioButtonsInPanel(Panel panel)
        {
            return panel.Children.OfType<RadioButton>().Count(radio => radio.Visibility == Visibility.Visible);
        }
		#endregion

		#region EventHandlers
		/// <summary>
		/// Entry point for colour changes from dynamicColorPicker. With an action, the colours are
		/// written and, in Basic mode only, reported at once. With no action, the selected bank is
		/// updated instead and the method returns early.
		/// </summary>
		private void processSelectedColorChanged(Color primaryColor, Color secondaryColor)
		{
            if (action != null)
            {
                setColorToAction(primaryColor, secondaryColor);
            }
            if (Mode == WorkingMode.Basic && action != null)
            {
                onActionDataChanged();
            }
            if (action == null)
            {
                // A bank radio button must already have been checked, since bankRadioButton and
                // its BankData context are used directly; the flag is cleared again once the
                // update finishes.
                doNotReadBankColorList = true;
                colorSetter.SetColorToRadiobutton(bankRadioButton, primaryColor);
                onKeypadColorChanged(((BankData)bankRadioButton.DataContext).Name, primaryColor.ToString(), listboxBanks.SelectedIndex == 0);
                var colorBank = (BankData)bankRadioButton.DataContext;
                colorBank.Color = new SolidColorBrush(primaryColor);
                // Colours of the other banks are collected as hex text with '#' removed; for
                // example, WPF formats red as "#FFFF0000", which becomes "FFFF0000".
                var bankColors = banks.Where(bank => bank.Name != colorBank.Name).Select(bank => bank.Color.Color.ToString().Replace("#", "")).ToList();
                filterColors(bankColors, primaryColor);
                doNotReadBankColorList = false;
                return;
            }
            if (action.Type != ActionEnum.SimpleLightsInformation)
            {
                colorSetter.SetActionToRadiobutton(getSelectedRadioButton(), action);
            }
            else
            {
                colorSetter.SetActionToRadiobutton(radioButtonPluggedIn, radioButtonOnBattery, action);
            }
        }

		/// <summary>
		/// Normal actions take the primary colour as Color1; Color2 keeps the secondary colour only
		/// for Morph and is black otherwise. Power-state actions write only the colour of the
		/// current state: Color1 from primary when plugged in, Color2 from secondary when on
		/// battery.
		/// </summary>
		private void setColorToAction(Color primaryColor, Color secondaryColor)
		{
            if (action.Type != ActionEnum.SimpleLightsInformation)
            {
                action.Color1 = primaryColor;
                action.Color2 = action.Type == ActionEnum.Morph ? secondaryColor : Colors.Black;
                return;
            }
            if (radioButtonPluggedIn.IsChecked == true)
            {
                action.Color1 = primaryColor;
                return;
            }
            action.Color2 = secondaryColor;
        }

        /// <summary>
        /// Shared handler for every radio button: it updates the action type, brings the picker and
        /// the button colours into step, and raises DataChanged only when events are enabled and
        /// the mode is not Advanced.
        /// </summary>
        private void processRadioButtonChecked(RadioButton radiobutton, ActionEnum actionType)
        {
            if (action != null)
            {
                action.Type = actionType;
            }
            switch (actionType)
            {
                case ActionEnum.Morph:
                case ActionEnum.Pulse:
                case ActionEnum.Color:
                    if (action != null)
                    {
                        // The picker's current colours are written into the new type first, so for
                        // example a Color-to-Morph switch keeps Color1 and picks up the secondary
                        // colour before the picker is reloaded.
                        setColorToAction(dynamicColorPicker.PrimaryColor, dynamicColorPicker.SecondaryColor);
                        dynamicColorPicker.SetData(action, allowBlack);
                        clearRadioButtonColors();
                        colorSetter.SetActionToRadiobutton(radiobutton, action);
                    }
                    break;
                case ActionEnum.SimpleLightsInformation:
                    if (action != null)
                    {
                        // Both picker colours are set to the selected power state's colour, so the
                        // picker shows that state alone.
                        dynamicColorPicker.PrimaryColor = radioButtonPluggedIn.IsChecked == true ? action.Color1 : action.Color2;
                        dynamicColorPicker.SecondaryColor = radioButtonPluggedIn.IsChecked == true ? action.Color1 : action.Color2;
                    }
                    break;
                case ActionEnum.ChangeBankColor:
                    // Bank mode keeps the checked button for later colour writes, selects its bank
                    // in the list and filters the picker against the other banks' colours.
                    bankRadioButton = radiobutton;
                    var bankData = (BankData)radiobutton.DataContext;
                    listboxBanks.SelectedIndex = banks.IndexOf(bankData);
                    var bankColors = banks.Where(bank => bank != bankData).Select(bank => bank.Color.Color.ToString().Replace("#", "")).ToList();
                    filterColors(bankColors, bankData.Color.Color);
                    break;
            }
            if (canLaunchEvents && Mode != WorkingMode.Advanced)
            {
                onActionDataChanged();
            }
        }

		private void initAnimations()
        {
            open = (Storyboard)FindResource("openControl");
            close = (Storyboard)FindResource("closeControl");
            // The power-state previews start here and keep running for the life of the control.
            preparePPSAnimations();
		}

        private void preparePPSAnimations()
        {
            preparePPSAnimation("ACCharging");
            preparePPSAnimation("Sleep");
            preparePPSAnimation("LowBattery");
        }

        private void preparePPSAnimation(string name)
        {
            var animation = (Storyboard)FindResource(name);
            animation.RepeatBehavior = RepeatBehavior.Forever;
            // Each preview loops forever at double speed and is begun non-controllable.
            animation.SetSpeedRatio(this, 2.0);
            animation.Begin(this, false);
        }

        private void startAnimation(Storyboard start, Storyboard stop)
        {
            if (stop != null)
            {
                stop.Stop(this);
            }
            if (start != null)
            {
                // Begun as controllable, because Storyboard.Stop only affects storyboards started
                // that way, and startAnimation later stops them with Stop(this). Compose hands off
                // from the current animated values.
                start.Begin(this, HandoffBehavior.Compose, true);
            }
        }

        public void SetTitle(string title)
        {
            labelCaption.Content = title;
        }

        /// <summary>
        /// Restores the saved fields onto the same action object, reports a rejected button press
        /// and hides the control.
        /// </summary>
        private void processCancelClick()
        {
            if (action != null)
            {
                action.Type = backupAction.Type;
                action.Color1 = backupAction.Color1;
                action.Color2 = backupAction.Color2;
                action.Duration = backupAction.Duration;
            }
            onButtonPressed(false);
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Cancels only a visible control in Advanced mode, where edits are still pending; Basic
        /// mode has already reported its changes.
        /// </summary>
        public void CloseIfOpen()
        {
            if (mode == WorkingMode.Advanced && Visibility == Visibility.Visible)
            {
                processCancelClick();
            }
        }

		#endregion

        /// <summary>
        /// isOpened guards against restarting the same storyboard, and the opposite one is stopped
        /// first so the two never run together.
        /// </summary>
        private void openControl()
        {
            if (isOpened)
            {
                return;
            }
            startAnimation(open, close);
            isOpened = true;
        }

        private void closeControl()
        {
            if (!isOpened)
            {
                return;
            }
            startAnimation(close, open);
            isOpened = false;
        }

        /// <summary>
        /// Stops bank monitoring, collapses the panel and clears the picker before rebuilding it
        /// for the given model.
        /// </summary>
        public void CleanLayout(string modelToShow)
        {
            if (bankColorSentinel != null)
            {
                bankColorSentinel.Stop();
            }
            closeControl();
            dynamicColorPicker.CleanLayout();
            RefreshLayout(modelToShow);
        }

        /// <summary>
        /// Rebuilds the picker for the current model with the given colours and then selects
        /// colorToSelect through a temporary Color action, allowing black.
        /// </summary>
        private void filterColors(List<string> colorsToExclude, Color colorToSelect)
        {
            dynamicColorPicker.RefreshLayout(model, colorsToExclude);
            var action = new Action(0, ActionEnum.Color, colorToSelect, Colors.Black,100, DurationEnum.LightOn);
            dynamicColorPicker.SetData(action, true);
        }

        /// <summary>
        /// An empty list passed to RefreshLayout shows the picker for the current model with no
        /// colours left out.
        /// </summary>
        public void RemoveColorFilter()
        {
            dynamicColorPicker.RefreshLayout(model, new List<string>());
        }
        #region Events Listeners

        private void selectedColorChanged(Color primaryColor, Color secondaryColor)
        {
            processSelectedColorChanged(primaryColor, secondaryColor);
        }

		private void mouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var element = sender as IInputElement;
			processLeftButtonDown(element);
		}

		private void mouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			Mouse.Capture((IInputElement)null);
			draggingPoint = new Point();
		}

		private void mouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton != MouseButtonState.Pressed)
			{
				return;
			}
			// Only the element that took capture on button down moves the control, so moves over
			// other children are ignored.
			if (Mouse.Captured != sender)
			{
				return;
			}
			processMouseMove();
		}

		private void loaded(object sender, RoutedEventArgs e)
		{
			init();
		}

        private void radiobuttonColor_Checked(object sender, RoutedEventArgs e)
        {
            processRadioButtonChecked(radiobuttonColor, ActionEnum.Color);
        }

        private void radiobuttonMorph_Checked(object sender, RoutedEventArgs e)
        {
            processRadioButtonChecked(radiobuttonMorph, ActionEnum.Morph);
        }

        private void radiobuttonPulse_Checked(object sender, RoutedEventArgs e)
        {
            processRadioButtonChecked(radiobuttonPulse, ActionEnum.Pulse);
        }

        private void radioButtonPowerStates_Checked(object sender, RoutedEventArgs e)
        {
            processRadioButtonChecked((RadioButton)sender, ActionEnum.SimpleLightsInformation);
        }

        private void radiobuttonBankColor_Checked(object sender, RoutedEventArgs e)
        {
            processRadioButtonChecked((RadioButton)sender, ActionEnum.ChangeBankColor);
        }


        private void mouseEnter(object sender, MouseEventArgs e)
        {
            if (!applyAnimations)
            {
                return;
            }
            openControl();
        }

        private void mouseLeave(object sender, MouseEventArgs e)
        {
            if (!applyAnimations)
            {
                return;
            }
            closeControl();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            onButtonPressed(true);
            Visibility = Visibility.Collapsed;
            closeControl();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            processCancelClick();
            closeControl();
        }

        /// <summary>
        /// Both duration handlers write to the action directly, so they rely on SetData having
        /// supplied one; in keypad mode action is null.
        /// </summary>
        private void checkBoxDuration_Checked(object sender, RoutedEventArgs e)
        {
            action.Duration = DurationEnum.SensitiveToAudioInput;
        }

        private void checkBoxDuration_Unchecked(object sender, RoutedEventArgs e)
        {
            action.Duration = DurationEnum.LightOn;
        }

        /// <summary>
        /// Posts the reload to the control's dispatcher so the list box is updated on the UI
        /// thread, whatever thread raised the event.
        /// </summary>
        private void bankColorSentinel_BankColorChanged()
        {
            if (doNotReadBankColorList)
            {
                return;
            }
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(readBankColorAndSelectLastBankSelected));
        }
        #endregion
    }
}
