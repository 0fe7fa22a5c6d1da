/*
 * A WPF user control that shows one macro action's name either as a label or as an editable text
 * box. Double-clicking the label or calling SetControlInEditMode opens the editor. Losing focus or
 * pressing Return closes it, and the typed text is then passed through UniqueNameGeneratorClass,
 * checked against the other actions in the collection held in Tag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Controls
{
    public partial class MacroEditionControl : UserControl
    {
        /// <summary>
        /// Edit mode starts collapsed and list mode starts visible, so the control opens in list
        /// mode.
        /// </summary>
        private static readonly DependencyProperty editModeProperty = DependencyProperty.Register("EditMode", typeof(Visibility), typeof(MacroEditionControl), new PropertyMetadata(Visibility.Collapsed));
        public Visibility EditMode { get { return (Visibility)GetValue(editModeProperty); } set { SetValue(editModeProperty, value); } }

        private static readonly DependencyProperty listModeProperty = DependencyProperty.Register("ListMode", typeof(Visibility), typeof(MacroEditionControl), new PropertyMetadata(Visibility.Visible));
        public Visibility ListMode { get { return (Visibility)GetValue(listModeProperty); } set { SetValue(listModeProperty, value); } }

        public MacroEditionControl()
        {
            InitializeComponent();
        }

        public void SetControlInEditMode()
        {
            goingToEditMode();
        }
        private void goingToEditMode()
        {
            // Returning early makes repeat calls do nothing, so the focus and undo set-up happen
            // only on the real switch.
            if (EditMode == Visibility.Visible)
            {
                return;
            }
            EditMode = Visibility.Visible;
            ListMode = Visibility.Collapsed;

            textBoxData.IsUndoEnabled = true;
            textBoxData.Focus();
        }
        private void goingToListMode()
        {
            if (ListMode == Visibility.Visible)
            {
                return;
            }

            ItemCollection list = Tag as ItemCollection;
            // Without an ItemCollection in Tag, the method returns before flipping visibilities,
            // so the control stays in edit mode.
            if (list == null)
            {
                return;
            }

            List<SpecialKeysAction> otherActions = ((ObservableCollection<SpecialKeysAction>)list.SourceCollection).ToList();
            // The action being edited is left out of the comparison so that its own current name
            // does not count as a clash.
            otherActions.Remove(textBoxData.DataContext as SpecialKeysAction);
           
            EditMode = Visibility.Collapsed;
            ListMode = Visibility.Visible;

            Guid id = ((SpecialKeysAction)DataContext).ID;
            textBoxData.Text = new UniqueNameGeneratorClass().Generate(textBoxData.Text, id, 50, otherActions);

            // Setting IsUndoEnabled to false clears the undo stack, so Escape in the next session
            // cannot undo edits made in this one.
            textBoxData.IsUndoEnabled = false;
        }



        private void textBoxData_GotFocus(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // SelectAll is queued on the dispatcher so that it runs after the current focus
            // handling has finished.
            textBoxData.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(textBoxData.SelectAll));
        }

        private void textBoxData_LostFocus(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            goingToListMode();
        }

        private void labelData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            goingToEditMode();
            e.Handled = true;
        }

        private void textBoxData_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    goingToListMode();
                    e.Handled = true;
                    break;
                case Key.Escape:
                    // Escape undoes the last edit but keeps the control in edit mode.
                    textBoxData.Undo();
                    break;
            }
        }     
    }
}
