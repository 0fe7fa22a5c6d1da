/*
 * Shows the user's power plans as a navigation tree, plus battery and system-model information,
 * and passes user actions to a presenter through the NavigationView interface. Refresh asks the
 * presenter to reload its data first, then rebuilds the tree from DefaultPowerPlans and
 * CustomPowerPlans and loads the model image. Clicks on plan items call the presenter and then
 * updatePowerPlanNavigationSelection, which sets check marks by comparing item tags with
 * SelectedPowerPlan. Presenter must be assigned before the control's loading handler runs, because
 * every path from there dereferences it.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarriVel.AlienFusion.Classes.Factories;
using GarriVel.AlienFusion.Domain;
using GarriVel.AlienFusion.Domain.impl;
using GarriVel.AlienFusion.Helpers;
using GarriVel.AlienFusion.Primitives;
using GarriVel.AlienFusion.Properties;
using GarriVel.AlienFusion.Resources;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;

#endregion

namespace GarriVel.AlienFusion.Controls
{
   /// <summary>
   ///    Interaction logic for NavigationControl.xaml
   /// </summary>
   public partial class NavigationControl : UserControl, NavigationView
   {
      private IList<IPowerPlan> _customPowerPlans;
      private IPowerPlan _activePowerPlan;
      private bool _isMobile;
      private bool _isPlugged;
      private bool _isBatteryPercentVisible;
      private bool _isBatteryChargingDisabledVisible;
      private int _batteryRemaining;
      private List<NavigationItem> _powerPlanNavigationItems;
      /// <summary>
      /// Root "My power plans" item. It is replaced on each createNavigation, and
      /// updatePowerPlanNavigationSelection walks its children.
      /// </summary>
      private NavigationItem _myPowerPlansNavigationItem;

      public NavigationControl()
      {
         InitializeComponent();
      }

      /// <summary>
      /// The order matters: createNavigation reads the plan lists and ActivePowerPlan right after
      /// the two presenter calls, so swapping them would build the tree from stale data.
      /// </summary>
      public void Refresh()
      {
         Presenter.Refresh();
         Presenter.RefreshBatteryInformation();
         createNavigation();
         setSystemImage();
      }

      public void RefreshBatteryInformation()
      {
         Presenter.RefreshBatteryInformation();
      }

      #region NavigationView Members

      /// <summary>
      /// Must be set before the control loads; Refresh and every click handler call it without a
      /// null check.
      /// </summary>
      public NavigationPresenter Presenter
      {
         get; set;
      }

      /// <summary>
      /// Has no change notification. createNewPowerPlanNavigation enumerates it directly, so a null
      /// list throws during Refresh.
      /// </summary>
      public IList<IPowerPlan> DefaultPowerPlans
      {
         get; set;
      }

      /// <summary>
      /// Count is read during createNewPowerPlanNavigation, so this must be a non-null list, even
      /// if empty.
      /// </summary>
      public IList<IPowerPlan> CustomPowerPlans
      {
         get { return _customPowerPlans; }
         set
         {
            _customPowerPlans = value;
            PropertyChanged(this, new PropertyChangedEventArgs("CustomPowerPlans"));
         }
      }

      /// <summary>
      /// Raises no PropertyChanged; check marks follow it only when
      /// updatePowerPlanNavigationSelection is called.
      /// </summary>
      public IPowerPlan SelectedPowerPlan
      {
         get; set;
      }

      public IPowerPlan ActivePowerPlan
      {
         get { return _activePowerPlan; }
         set
         {
            _activePowerPlan = value;
            PropertyChanged(this, new PropertyChangedEventArgs("ActivePowerPlan"));
         }
      }

      public bool IsMobile
      {
         get { return _isMobile; }
         set
         {
            _isMobile = value;
            PropertyChanged(this, new PropertyChangedEventArgs("IsMobile"));
         }
      }

      public bool IsPlugged
      {
         get { return _isPlugged; }
         set
         {
            _isPlugged = value;
            PropertyChanged(this, new PropertyChangedEventArgs("IsPlugged"));
         }
      }

      public bool IsBatteryPercentVisible
      {
         get { return _isBatteryPercentVisible; }
         set
         {
            _isBatteryPercentVisible = value;
            PropertyChanged(this, new PropertyChangedEventArgs("IsBatteryPercentVisible"));
         }
      }

      public bool IsBatteryChargingDisabledVisible
      {
         get { return _isBatteryChargingDisabledVisible; }
         set
         {
            _isBatteryChargingDisabledVisible = value;
            // A new tooltip is built on every assignment, whatever the value, before listeners are
            // notified.
            createToolTipSkinForBatteryChargingDisabledWarning();
            PropertyChanged(this, new PropertyChangedEventArgs("IsBatteryChargingDisabledVisible"));
         }
      }

      public int BatteryRemaining
      {
         get { return _batteryRemaining; }
         set
         {
            _batteryRemaining = value;
            PropertyChanged(this, new PropertyChangedEventArgs("BatteryRemaining"));
         }
      }

      #endregion NavigationView Members

      #region INotifyPropertyChanged Members

      /// <summary>
      /// Starting with an empty delegate lets every setter raise the event without a null check
      /// when nothing is subscribed.
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged = delegate
      {
      };

      #endregion INotifyPropertyChanged Members

      #region Private Methods

      /// <summary>
      /// Rebuilds the whole tree from scratch: one Navigation holding one root item, whose children
      /// are plan entries.
      /// </summary>
      private void createNavigation()
      {
         stackPanelViewLinks.Children.Clear();

         Navigation navigation = new Navigation()
         {
            Margin = new Thickness(0)
         };

         // The button carries the active plan as it stood at rebuild time; later ActivePowerPlan
         // changes do not update this Tag.
         buttonActivePowerPlan.Tag = _activePowerPlan;

         _myPowerPlansNavigationItem = createNavigationItem(Properties.Resources.MyPowerPlans);
         createNewPowerPlanNavigation(_myPowerPlansNavigationItem);

         navigation.Items.Add(_myPowerPlansNavigationItem);

         stackPanelViewLinks.Children.Add(navigation);

         updatePowerPlanNavigationSelection();
      }

      private List<NavigationItem> createPowerPlansNavigationItems(IEnumerable<IPowerPlan> powerPlans, RoutedEventHandler routedEventHandler = null, bool indented = false)
      {
         List<NavigationItem> navigationItems = new List<NavigationItem>();
         foreach (IPowerPlan powerPlan in powerPlans)
         {
            NavigationItem navigationItem = createNavigationItem(powerPlan.Name, powerPlan, routedEventHandler, true);
            if (indented)
            {
                // Margin is left 20, top 10, right 0, bottom 8.
                navigationItem.Margin = new Thickness(20, 10, 0, 8);
            }
            navigationItems.Add(navigationItem);
         }
         return navigationItems;
      }

      /// <summary>
      /// The children are ordered as "New plan" at index 0, a separator, the default plans, then a
      /// separator and the custom plans if any exist. For example, 3 default and 2 custom plans
      /// give 1+1+3+1+2 = 8 children.
      /// </summary>
      private void createNewPowerPlanNavigation(NavigationItem navigationItem)
      {
         // Inherits the parent's Tag, which is null when called from createNavigation, so this
         // item never counts as selected.
         NavigationItem newPowerPlanNavigationItem = createNavigationItem(Properties.Resources.NewPlan, navigationItem.Tag, newPowerPlan_Click);
         navigationItem.Items.Add(newPowerPlanNavigationItem);

         navigationItem.Items.Add(new NavigationSeparator());

         List<NavigationItem> powerPlanNavigationItems = createPowerPlansNavigationItems(DefaultPowerPlans, powerPlan_Click);
         foreach (NavigationItem powerPlanNavigationItem in powerPlanNavigationItems)
         {
            navigationItem.Items.Add(powerPlanNavigationItem);
         }

         // The second separator is added only when custom plans exist, so no empty group is drawn.
         if (CustomPowerPlans.Count > 0)
         {
             navigationItem.Items.Add(new NavigationSeparator());

             powerPlanNavigationItems = createPowerPlansNavigationItems(CustomPowerPlans, powerPlan_Click);
             foreach (NavigationItem powerPlanNavigationItem in powerPlanNavigationItems)
             {
                 navigationItem.Items.Add(powerPlanNavigationItem);
             }
         }
      }

      private NavigationItem createNavigationItem(string header, object tag = null, RoutedEventHandler routedEventHandler = null, bool isEnabled = true)
      {
         NavigationItem navigationItem = new NavigationItem()
         {
            Tag = tag,
            Header = header,
            IsEnabled = isEnabled
         };

         // FindResource throws if the key is missing; the null check only covers a resource that
         // is not a DataTemplate, which leaves the default header template in place.
         DataTemplate dataTemplate = FindResource("TextBlockWithEllipsis") as DataTemplate;
         if (dataTemplate != null)
         {
            navigationItem.HeaderTemplate = dataTemplate;
         }

         if (routedEventHandler != null)
         {
            navigationItem.Click += routedEventHandler;
         }

         return navigationItem;
      }

      private void updatePowerPlanNavigationSelection()
      {
         if (buttonActivePowerPlan != null)
         {
            // Interface == is a reference comparison, so the button is checked only when both
            // plans are the same non-null instance.
            buttonActivePowerPlan.IsChecked = SelectedPowerPlan != null && ActivePowerPlan != null && SelectedPowerPlan == ActivePowerPlan;
         }

         if (_myPowerPlansNavigationItem != null)
         {
            // Starting at 1 skips the "New plan" entry. Separators fail the cast and are skipped.
            // A plan item is checked only if its Tag is the very object held in SelectedPowerPlan.
            for (int index = 1; index < _myPowerPlansNavigationItem.Items.Count; index++)
            {
               NavigationItem childNavigationItem = _myPowerPlansNavigationItem.Items[index] as NavigationItem;
               if (childNavigationItem != null)
               {
                   childNavigationItem.IsChecked = childNavigationItem.Tag != null && childNavigationItem.Tag == SelectedPowerPlan;
               }
            }
         }
      }

      private void setSystemImage()
      {
         // Any failure, such as an unknown model or a bad path, is swallowed and the current image
         // is left unchanged.
         try
         {
                imageSystem.Source = getSystemImageSource(SysInfoAPI.PCModel);
         }
                 catch
                 {
                 }
      }

      private ImageSource getSystemImageSource(string model)
      {
         string path = ModelSystemImageRepository.Instance.GetModelSystemImagePath(model);
         // The repository path must form a valid URI, or the Uri constructor throws;
         // setSystemImage absorbs that.
         Uri uri = new Uri(path);
         PngBitmapDecoder pngBitmapDecoder = new PngBitmapDecoder(uri, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
         // Only the first frame of the PNG is shown.
         return pngBitmapDecoder.Frames[0];
      }

      private void createToolTipSkinForBatteryChargingDisabledWarning()
      {
         ToolTipControl toolTipControl = new ToolTipControl()
         {
            Text = Properties.Resources.BatteryChargingDisableMessage
         };

         System.Windows.Controls.ToolTip toolTip = new System.Windows.Controls.ToolTip()
         {
            Content = toolTipControl,
            Placement = PlacementMode.Relative,
            Padding = new Thickness(0, 0, 0, 0),
            Background = null,
            BorderBrush = null,
         };

         // The opening handler positions the tooltip, because relative placement alone would put
         // it over the warning element.
         batteryChargingDisabledWarning.ToolTipOpening += new ToolTipEventHandler(toolTipOpening);
         batteryChargingDisabledWarning.ToolTip = toolTip;
      }

      /// <summary>
      /// Offsets the tooltip below the warning by its rendered height plus 5. For example, a height
      /// of 16 gives an offset of 21.
      /// </summary>
      private void toolTipOpening(object sender, ToolTipEventArgs e)
      {
         (batteryChargingDisabledWarning.ToolTip as System.Windows.Controls.ToolTip).VerticalOffset = batteryChargingDisabledWarning.RenderSize.Height + 5;
      }

      #endregion Private Methods

      #region Event Handlers
    
      private void loading(object sender, RoutedEventArgs e)
      {
         // Skips the presenter calls in the designer, where no presenter is assigned.
         if (DesignerProperties.GetIsInDesignMode(this))
         {
            return;
         }

         Refresh();
         // Selection is updated again after this call, because the check marks set inside Refresh
         // reflect the selection from before the active plan was chosen.
         Presenter.SelectActivePowerPlan();
         updatePowerPlanNavigationSelection();
      }

      private void activePowerPlan_Click(object sender, RoutedEventArgs e)
      {
         Presenter.SelectActivePowerPlan();
         updatePowerPlanNavigationSelection();
      }

      private void quickPowerPlan_Click(object sender, RoutedEventArgs e)
      {
      }

      /// <summary>
      /// Clicks from items without an IPowerPlan tag are ignored, so headers and "New plan" never
      /// reach SelectPowerPlan.
      /// </summary>
      private void powerPlan_Click(object sender, RoutedEventArgs e)
      {
         var navigationItem = sender as NavigationItem;
         if (navigationItem != null)
         {
            var powerPlan = navigationItem.Tag as IPowerPlan;
            if (powerPlan != null)
            {
               Presenter.SelectPowerPlan(powerPlan);
               updatePowerPlanNavigationSelection();
            }
         }
      }

      private void newPowerPlan_Click(object sender, RoutedEventArgs e)
      {
         var navigationItem = sender as NavigationItem;
         if (navigationItem != null)
         {
            var powerPlanDialog = ViewFactory.NewCreatePowerPlanDialog(Presenter.PowerPlanManagerWrapper) as Window;
            if (powerPlanDialog != null)
            {
               bool? createResult = powerPlanDialog.ShowDialog();
               // ShowDialog returns false or null when the dialog is cancelled or closed, so a
               // plan is created only on an explicit true result.
               if ((createResult.HasValue) && (createResult.Value))
               {
                  CreatePowerPlanView createPPVw = powerPlanDialog as CreatePowerPlanView;
                  if (createPPVw != null)
                  {
                     // The new plan is based on the chosen plan's personality Id and takes the
                     // name the user typed.
                     Presenter.CreatePowerPlan(createPPVw.PowerPlanSelected.Personality.Id, createPPVw.PowerPlanName);
                  }
                  // Rebuilds the tree so the new plan appears. This runs even if the dialog is not
                  // a CreatePowerPlanView.
                  Refresh();
               }
            }
         }
      }

      private void deletePowerPlan_Click(object sender, RoutedEventArgs e)
      {
      }

      private void listBoxMyPowerPlans_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
      }

      private void listBoxCustomPlans_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
      }

      #endregion Event Handlers
   }
}
