/*
 * Opens a popup actions menu for a key control and forwards the chosen action to the keypad view
 * that contains it. openMenuInto builds a BroadcastActionsPopup holding an ActionsContextMenu,
 * wires the popup's events to the popup_ handlers and adds one item per macro from the profile
 * repository. Each handler queues the matching view method on the view's dispatcher, passing the
 * key's data context, and then closes the popup. When the popup closes, focus is queued back to
 * the logical parent of the control that opened it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GarriVel.Keypad.Tools.Classes;
using System.Windows.Input;
using GarriVel.Keypad.Controls;
using System.Windows.Controls.Primitives;
using GarriVel.Keypad.Domain.Classes;
using GarriVel.Keypad.Domain.Classes.Repositories;
using GarriVel.Keypad.Domain;
using System.Windows.Threading;

namespace GarriVel.Keypad.Xaml
{
    public partial class Common : ResourceDictionary
    {

        /// <summary>
        /// Looked up only when still null, so after the first successful lookup every later menu
        /// reuses this same view.
        /// </summary>
        KeypadPluginControlClass view;
        /// <summary>
        /// Replaced on each open and cleared by closePopup; the handlers rely on it still referring
        /// to the open popup.
        /// </summary>
        BroadcastActionsPopup popup;
        /// <summary>
        /// Logical parent of the control that opened the menu; popup_Closed gives focus back to it.
        /// </summary>
        DependencyObject focusedObject;

        /// <summary>
        /// A null control, which comes from a sender or Tag that is not a FrameworkElement, opens
        /// nothing; otherwise the control's DataContext must be SpecialKeysData or the cast further
        /// down throws.
        /// </summary>
        private void openMenuInto(FrameworkElement control) {
            if (control == null) {
                return;
            }

            focusedObject = LogicalTreeHelper.GetParent(control);

            // IsOpen is set in the initializer, so the popup shows before its handlers and child
            // are attached; StaysOpen false lets a click outside close it.
            popup = new BroadcastActionsPopup() {
                HorizontalOffset = -.5,
                VerticalOffset = .5,
                PlacementTarget = control,
                Placement = PlacementMode.Bottom,
                StaysOpen = false,
                IsOpen = true,
            };

            popup.AssignKeystroke += popup_AssignKeystroke;
            popup.AssignNewMacro += popup_AssignNewMacro;
            popup.EditMacro += popup_EditMacro;
            popup.AssignMacro += popup_AssignMacro;
            popup.AssignFunction += popup_AssignFunction;
            popup.AssignShortcut += popup_AssignShortcut;
            popup.AssignTextBlock += popup_AssignTextBlock;
            popup.OpenMacroManager += popup_OpenMacroManager;
            popup.UseDefault += popup_UseDefault;
            popup.SetDisabled += popup_SetDisabled;

            if (view == null) {
                view = Utils.GetAncestor(control, typeof(KeypadPluginControlClass), 1) as KeypadPluginControlClass;
            }

            // The Edit Macro entry appears only when the key already has a macro action; a null
            // action collapses it.
            var actionVisibility = ((SpecialKeysData)control.DataContext).Action;
            Visibility editMacroVisibility = actionVisibility != null && actionVisibility.Type == ActionType.Macro ?
                                                  Visibility.Visible : Visibility.Collapsed;

            var menu = new ActionsContextMenu() {
                DataContext = control.DataContext,
                EditMacroVisibility = editMacroVisibility
            };

            // Each entry becomes an item whose Header is the name and whose Tag is the key that
            // popup_AssignMacro later passes as the Guid argument; a null or empty result hides
            // the separator and adds no items.
            var macrosNames = ProfileManagerRepositoryClass.Instance.GetMacroNames();
            if (macrosNames != null && macrosNames.Count != 0) {
                menu.MacrosSeparatorVisibility = Visibility.Visible;

                foreach (var macro in macrosNames) {
                    var menuItem = new System.Windows.Controls.MenuItem() {
                        DataContext = control.DataContext,
                        Header = macro.Value,
                        Tag = macro.Key
                    };
                    menuItem.Click += menu.assignMacro;
                    menuItem.Padding = new Thickness(2, 7, 2, 3);
                    menu.AddMacroMenuItem(menuItem);
                }
            }
            else {
                menu.MacrosSeparatorVisibility = Visibility.Collapsed;
            }

            popup.Child = menu;
            // Hooked after the child is set; fires for outside clicks as well as for closePopup.
            popup.Closed += popup_Closed;
        }

        /// <summary>
        /// Expects an open popup; setting IsOpen to false raises Closed, which restores focus.
        /// </summary>
        private void closePopup() {
            popup.IsOpen = false;
            popup = null;
        }

        // Only show tooltip if text overflows textblock
        void textBlockToolTipOpening(object sender, ToolTipEventArgs e) {
            // The text is measured with the TextBlock's own font settings; for example, 80 units
            // of text in a 100-wide block marks the event handled and cancels the tooltip, while
            // 120 units lets it show.
            var textBlock = sender as TextBlock;
            if (textBlock != null) {
                var formattedText = new FormattedText(
                    textBlock.Text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    textBlock.FlowDirection,
                    new Typeface(textBlock.FontFamily,
                                 textBlock.FontStyle,
                                 textBlock.FontWeight,
                                 textBlock.FontStretch),
                                 textBlock.FontSize,
                                 textBlock.Foreground
               );

                if (formattedText.Width <= textBlock.RenderSize.Width) {
                    e.Handled = true;
                }
            }
        }

        void openMenu(object sender, RoutedEventArgs e) {
          openMenuInto(sender as FrameworkElement);
        }

        /// <summary>
        /// Opens the menu for the element stored in the sender's Tag rather than for the sender
        /// itself.
        /// </summary>
        void callMenuOpen(object sender, RoutedEventArgs e) {
            openMenuInto(((FrameworkElement)sender).Tag as FrameworkElement);
        }

        void popup_AssignKeystroke(object sender) {
            // BeginInvoke queues the view call, so closePopup runs first and the view method runs
            // after this handler returns; a data context of another type is passed as null.
            view.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<SpecialKeysData>(view.AssignKeystroke), (sender as FrameworkElement).DataContext as SpecialKeysData);
            closePopup();
        }

        void popup_AssignNewMacro(object sender) {
            view.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<SpecialKeysDataClass>(view.AssignNewMacro), (sender as FrameworkElement).DataContext as SpecialKeysData);
            closePopup();
        }

        void popup_EditMacro(object sender) {
            view.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<SpecialKeysDataClass>(view.EditMacro), (sender as FrameworkElement).DataContext as SpecialKeysData);
            closePopup();
        }

        void popup_AssignMacro(object sender) {
            // The boxed Tag from the macro item is converted to the Guid parameter when the queued
            // delegate is invoked.
            view.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<SpecialKeysDataClass, Guid>(view.AssignMacro), (sender as FrameworkElement).DataContext as SpecialKeysData, ((MenuItem)sender).Tag);
            closePopup();
        }

        void popup_AssignFunction(object sender) {
            string obj = ((MenuItem)sender).Tag.ToString();
            // The byte cast keeps only the low 8 bits in an unchecked context, so 0x1FF would
            // become 0xFF.
            byte function = (byte)Utils.ConvertHexToInt(obj);
            
            string name = (sender as MenuItem).Header.ToString();
            view.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Action<SpecialKeysDataClass, string, byte>(view.AssignFunction),
                (sender as FrameworkElement).DataContext as SpecialKeysData, name, function);
            closePopup();
        }

        void popup_AssignShortcut(object sender) {
            view.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<SpecialKeysDataClass>(view.AssignShortcut), (sender as FrameworkElement).DataContext as SpecialKeysData);
            closePopup();
        }

        void popup_AssignTextBlock(object sender) {
            view.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<SpecialKeysDataClass>(view.AssignTextBlock), (sender as FrameworkElement).DataContext as SpecialKeysData);
            closePopup();
        }

        void popup_OpenMacroManager(object sender) {
            view.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<SpecialKeysDataClass>(view.OpenMacroManager), (sender as FrameworkElement).DataContext as SpecialKeysData);
            closePopup();
        }

        void popup_UseDefault(object sender) {
            view.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<SpecialKeysDataClass>(view.UseDefault), (sender as FrameworkElement).DataContext as SpecialKeysDataClass);
            closePopup();
        }

        void popup_SetDisabled(object sender) {
            view.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<SpecialKeysDataClass>(view.SetDisabled), (sender as FrameworkElement).DataContext as SpecialKeysDataClass);
            closePopup();
        }

        void popup_Closed(object sender, EventArgs e) {
            var focusedElement = focusedObject as FrameworkElement;
            if (focusedElement != null) {
                // Queued so that focus moves only after the popup has finished closing; a parent
                // that is not a FrameworkElement gets no focus call.
                focusedElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Func<bool>(focusedElement.Focus));
            }
        }
    }
}
