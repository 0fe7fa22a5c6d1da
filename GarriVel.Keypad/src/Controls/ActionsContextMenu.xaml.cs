/*
 * A context-menu user control that turns item clicks into bubbling routed events, so ancestor
 * elements can react without touching the menu's internals. Each private click handler raises one
 * of the registered events with this control as Source. assignMacro and functionClick pass the
 * clicked element as Source instead, so a listener can tell which entry was picked.
 * AddMacroMenuItem lets a caller append entries under the macro submenu, and the two Visibility
 * properties expose state that the control's markup can bind to.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarriVel.Keypad.Controls
{
    /// <summary>
    /// Interaction logic for ActionsContextMenu.xaml
    /// </summary>
    public partial class ActionsContextMenu : UserControl
    {
        /// <summary>
        /// Each event is registered once, when the type's static fields are initialized, with
        /// Bubble routing. It starts at this control and climbs through its ancestors until a
        /// handler sets Handled. Registering the same name again for this owner type throws, so new
        /// events need new names.
        /// </summary>
        public static RoutedEvent AssignKeystrokeEvent = EventManager.RegisterRoutedEvent("AssignKeystroke", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ActionsContextMenu));
        public static RoutedEvent AssignNewMacroEvent = EventManager.RegisterRoutedEvent("AssignNewMacro", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ActionsContextMenu));
        public static RoutedEvent EditMacroEvent = EventManager.RegisterRoutedEvent("EditMacro", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ActionsContextMenu));
        public static RoutedEvent AssignMacroEvent = EventManager.RegisterRoutedEvent("AssignMacro", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ActionsContextMenu));
        public static RoutedEvent AssignFunctionEvent = EventManager.RegisterRoutedEvent("AssignFunction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ActionsContextMenu));
        public static RoutedEvent AssignShortcutEvent = EventManager.RegisterRoutedEvent("AssignShortcut", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ActionsContextMenu));
        public static RoutedEvent AssignTextBlockEvent = EventManager.RegisterRoutedEvent("AssignTextBlock", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ActionsContextMenu));
        public static RoutedEvent OpenMacroManagerEvent = EventManager.RegisterRoutedEvent("OpenMacroManager", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ActionsContextMenu));
        public static RoutedEvent UseDefaultEvent = EventManager.RegisterRoutedEvent("UseDefault", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ActionsContextMenu));
        public static RoutedEvent SetDisabledEvent = EventManager.RegisterRoutedEvent("SetDisabled", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ActionsContextMenu));

        /// <summary>
        /// These accessors store handlers in the element's routed-handler table rather than a
        /// delegate field. Subscribing with += and attaching through AddHandler therefore land in
        /// the same place, and RaiseEvent reaches both.
        /// </summary>
        public event RoutedEventHandler AssignKeystroke
        {
            add { AddHandler(AssignKeystrokeEvent, value); }
            remove { RemoveHandler(AssignKeystrokeEvent, value); }
        }

        public event RoutedEventHandler AssignNewMacro
        {
            add { AddHandler(AssignNewMacroEvent, value); }
            remove { RemoveHandler(AssignNewMacroEvent, value); }
        }

        public event RoutedEventHandler EditMacro
        {
            add { AddHandler(EditMacroEvent, value); }
            remove { RemoveHandler(EditMacroEvent, value); }
        }

        public event RoutedEventHandler AssignMacro
        {
            add { AddHandler(AssignMacroEvent, value); }
            remove { RemoveHandler(AssignMacroEvent, value); }
        }

        public event RoutedEventHandler AssignFunction
        {
            add { AddHandler(AssignFunctionEvent, value); }
            remove { RemoveHandler(AssignFunctionEvent, value); }
        }

        public event RoutedEventHandler AssignShortcut
        {
            add { AddHandler(AssignShortcutEvent, value); }
            remove { RemoveHandler(AssignShortcutEvent, value); }
        }

        public event RoutedEventHandler AssignTextBlock
        {
            add { AddHandler(AssignTextBlockEvent, value); }
            remove { RemoveHandler(AssignTextBlockEvent, value); }
        }

        public event RoutedEventHandler OpenMacroManager
        {
            add { AddHandler(OpenMacroManagerEvent, value); }
            remove { RemoveHandler(OpenMacroManagerEvent, value); }
        }

        public event RoutedEventHandler UseDefault
        {
            add { AddHandler(UseDefaultEvent, value); }
            remove { RemoveHandler(UseDefaultEvent, value); }
        }

        public event RoutedEventHandler SetDisabled
        {
            add { AddHandler(SetDisabledEvent, value); }
            remove { RemoveHandler(SetDisabledEvent, value); }
        }

        /// <summary>
        /// No metadata is given, so the default is default(Visibility), which is Visible. Both the
        /// separator and the edit entry stay shown until a caller sets Collapsed or Hidden.
        /// </summary>
        private static readonly DependencyProperty MacrosSeparatorVisibilityProperty =
            DependencyProperty.Register("MacrosSeparatorVisibility", typeof(Visibility), typeof(ActionsContextMenu));

        private static readonly DependencyProperty EditMacroVisibilityProperty =
            DependencyProperty.Register("EditMacroVisibility", typeof(Visibility), typeof(ActionsContextMenu));

        /// <summary>
        /// The getter and setter go through GetValue and SetValue only, so bindings, styles and
        /// animations on the dependency property keep working. Logic added here would be skipped
        /// when the value is set through the property system.
        /// </summary>
        public Visibility MacrosSeparatorVisibility
        {
            get { return (Visibility)GetValue(MacrosSeparatorVisibilityProperty); }
            set { SetValue(MacrosSeparatorVisibilityProperty, value); }
        }

        public Visibility EditMacroVisibility
        {
            get { return (Visibility)GetValue(EditMacroVisibilityProperty); }
            set { SetValue(EditMacroVisibilityProperty, value); }
        }

        /// <summary>
        /// InitializeComponent must run before AddMacroMenuItem, because menuItemAssignMacro is
        /// only assigned during it.
        /// </summary>
        public ActionsContextMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The incoming args are not marked handled. A fresh RoutedEventArgs is raised with this
        /// control as Source, so listeners see the menu rather than the inner item.
        /// </summary>
        private void assignKeystroke(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(AssignKeystrokeEvent, this));
        }

        private void assignNewMacro(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(AssignNewMacroEvent, this));
        }

        private void editMacro(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(EditMacroEvent, this));
        }

        /// <summary>
        /// Unlike most handlers, this one passes sender as the new event's Source. A listener reads
        /// Source to learn which macro entry was clicked. Being public, a caller can attach it to
        /// items added through AddMacroMenuItem.
        /// </summary>
        public void assignMacro(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(AssignMacroEvent, sender));
        }

        private void assignFunction(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(AssignFunctionEvent, this));
        }

        private void assignShortcut(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(AssignShortcutEvent, this));
        }

        private void assignTextBlock(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(AssignTextBlockEvent, this));
        }

        private void openMacroManager(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(OpenMacroManagerEvent, this));
        }

        private void useDefault(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(UseDefaultEvent, this));
        }

        private void setDisabled(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(SetDisabledEvent, this));
        }

        /// <summary>
        /// This reuses AssignFunctionEvent, but with the clicked element as Source. A listener can
        /// tell this case, where Source is the specific item, from assignFunction, where Source is
        /// this control.
        /// </summary>
        private void functionClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(AssignFunctionEvent, sender));
        }

        /// <summary>
        /// The item goes under menuItemAssignMacro in call order. Nothing here removes old entries
        /// or checks for duplicates, so calling this twice with equivalent items shows both.
        /// </summary>
        public void AddMacroMenuItem(MenuItem menuItem)
        {
            menuItemAssignMacro.Items.Add(menuItem);
        }
    }
}
