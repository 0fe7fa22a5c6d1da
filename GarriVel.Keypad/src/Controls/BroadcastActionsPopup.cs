/*
 * Re-exposes the routed events raised by an ActionsContextMenu inside this popup as plain .NET
 * events, one for each action. The constructor registers a handler for each routed event on the
 * popup itself, so a matching event routed up from content inside it reaches the popup. Each
 * handler then raises the corresponding event with the routed event's OriginalSource, the element
 * that raised it, which tells subscribers where the action came from.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GarriVel.Keypad.Controls
{
    public class BroadcastActionsPopup : Popup
    {
        public event Action<Object> AssignKeystroke;
        public event Action<Object> AssignNewMacro;
        public event Action<Object> EditMacro;
        public event Action<Object> AssignMacro;
        public event Action<Object> AssignFunction;
        public event Action<Object> AssignShortcut;
        public event Action<Object> AssignTextBlock;
        public event Action<Object> OpenMacroManager;
        public event Action<Object> UseDefault;
        public event Action<Object> SetDisabled;
        
        public BroadcastActionsPopup()
        {
            // AddHandler is needed because these routed events are defined on ActionsContextMenu
            // rather than on Popup. Registered this way, the handlers fire for events raised by
            // elements in the popup's content. Events that an inner element has already marked
            // handled won't reach them.
            this.AddHandler(ActionsContextMenu.AssignKeystrokeEvent, new RoutedEventHandler(assignKeystroke));
            this.AddHandler(ActionsContextMenu.AssignNewMacroEvent, new RoutedEventHandler(assignNewMacro)); 
            this.AddHandler(ActionsContextMenu.EditMacroEvent, new RoutedEventHandler(editMacro));           
            this.AddHandler(ActionsContextMenu.AssignMacroEvent, new RoutedEventHandler(assignMacro));
            this.AddHandler(ActionsContextMenu.AssignFunctionEvent, new RoutedEventHandler(assignFunction));
            this.AddHandler(ActionsContextMenu.AssignShortcutEvent, new RoutedEventHandler(assignShortcut));
            this.AddHandler(ActionsContextMenu.AssignTextBlockEvent, new RoutedEventHandler(assignTextBlock));
            this.AddHandler(ActionsContextMenu.OpenMacroManagerEvent, new RoutedEventHandler(openMacroManager));            
            this.AddHandler(ActionsContextMenu.UseDefaultEvent, new RoutedEventHandler(useDefault));
            this.AddHandler(ActionsContextMenu.SetDisabledEvent, new RoutedEventHandler(setDisabled));
            
        }

        /// <summary>
        /// Each handler does nothing when no subscriber is attached. It drops the sender, which is
        /// the popup itself, and passes OriginalSource on instead.
        /// </summary>
        private void assignKeystroke(Object sender, RoutedEventArgs e) { if (AssignKeystroke != null) { AssignKeystroke(e.OriginalSource); } }
        private void assignNewMacro(Object sender, RoutedEventArgs e) { if (AssignNewMacro != null) { AssignNewMacro(e.OriginalSource); } }
        private void editMacro(Object sender, RoutedEventArgs e) { if (EditMacro != null) { EditMacro(e.OriginalSource); } }
        private void assignMacro(Object sender, RoutedEventArgs e) { if (AssignMacro != null) { AssignMacro(e.OriginalSource); } }
        private void assignFunction(Object sender, RoutedEventArgs e) { if (AssignFunction != null) { AssignFunction(e.OriginalSource); } }
        private void assignShortcut(Object sender, RoutedEventArgs e) { if (AssignShortcut != null) { AssignShortcut(e.OriginalSource); } } 
        private void assignTextBlock(Object sender, RoutedEventArgs e) { if (AssignTextBlock != null) { AssignTextBlock(e.OriginalSource); } }
        private void openMacroManager(Object sender, RoutedEventArgs e) { if (OpenMacroManager != null) { OpenMacroManager(e.OriginalSource); } }        
        private void useDefault(Object sender, RoutedEventArgs e) { if (UseDefault != null) { UseDefault(e.OriginalSource); } }
        private void setDisabled(Object sender, RoutedEventArgs e) { if (SetDisabled != null) { SetDisabled(e.OriginalSource); } }                

    }
}
