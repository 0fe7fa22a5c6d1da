/*
 * Builds a dashboard button action view paired with its presenter, for the main window to place on
 * its dashboard.
 */
namespace GarriVel.CommandCenter.Classes
{
    using System.Windows;
    using Domain;
    using CommandCenter.Controls;
    using Presenters;
    
    public class ViewFactoryClass
    {
        #region NewView methods

        public static DashboardButtonAction NewDashboardButtonActionView(CommandCenterManager commandCenterManager)
        {
            Controls.DashboardButtonActionControl view = new Controls.DashboardButtonActionControl();
            Presenters.DashboardButtonActionPresenter presenter = new Presenters.DashboardButtonActionPresenter();
            // The view and presenter reference each other and the presenter gets the manager;
            // Refresh comes last, once all three links exist.
            presenter.View = view;
            presenter.CommandCenterManager = commandCenterManager;
            view.Presenter = presenter;
            view.Refresh();
            return view;
        }
        #endregion NewView methods

    }
}
