/*
 * Connects a thermal view to a ThermalService model. Refresh reloads the model and then copies its
 * status information, its control information and its fan control mode into the view.
 * UpdateMonitoredValues only asks the model to update those values and pushes nothing to the view.
 * Fan and setting changes become commands built by the model and fired through EventTrigger. The
 * thermal controls list is enabled or disabled to follow the fan mode.
 */
using System.Collections.Generic;
using GarriVel.ThermalControls.ModelResources;
using MasterIOBoard = GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Domain.Classes;
using GarriVel.ThermalControls.Domain.Classes.ThermalControlSettingCommands;
using GarriVel.ThermalControls.App.Views;
using GarriVel.ThermalControls.App.Models;

namespace GarriVel.ThermalControls.App.Presenters
{
    public class ThermalPresenter
    {
        public List<MasterIOBoard.SensorID> Sensors { get { return Model.Sensors; } }

        public ThermalView View { get; set; }

        public EventTrigger EventTrigger { get; set; }

        public FanData ActiveFan { get { return View.ActiveFan; } }

        public ThermalService Model { get; set; }

        /// <summary>
        /// The model must refresh first, because each later step reads values it has just reloaded.
        /// </summary>
        public void Refresh()
        {
            Model.Refresh();

            RefreshThermalStatusInformation();

            RefreshThermalControlInformation();

            RefreshFanControlMode();
        }

        public void UpdateMonitoredValues()
        {
            UpdateThermalStatusInformation();
            UpdateThermalControlInformation();
        }

        public void UpdateThermalStatusInformation()
        {
            Model.UpdateThermalStatusInformation();
        }

        public virtual void UpdateThermalControlInformation()
        {
            Model.UpdateThermalControlInformation();
        }

        public virtual void RefreshThermalStatusInformation()
        {
            Model.RefreshThermalStatusInformation();

            View.ThermalStatusInformation = Model.ThermalStatusInformation;
        }

        public virtual void RefreshThermalControlInformation()
        {
            Model.RefreshThermalControlInformation();

            View.ThermalControlInformation = Model.ThermalControlInformation;
        }

        public FanData GetFan(string FanId)
        {
            return Model.GetFan(FanId);
        }

        /// <summary>
        /// Copies the mode from the model, then applies the list state that mode implies.
        /// </summary>
        public virtual void RefreshFanControlMode()
        {
            View.FanControlMode = Model.FanControlMode;

            setThermalControlListEnabledState();
        }

        public void ToggleThermalControlSetting()
        {
            EventTrigger.Fire(Model.NewThermalControlSettingCommand(ActiveFan));
        }

        /// <summary>
        /// The command is built from the mode the view shows now. Right after it fires, the list
        /// state is set from that same view value.
        /// </summary>
        public void ToggleFanControlMode()
        {
            EventTrigger.Fire(Model.NewFanControlModeCommand(View.FanControlMode));

            setThermalControlListEnabledState();
        }

        /// <summary>
        /// Auto mode disables the list of thermal controls, and every other mode enables it.
        /// </summary>
        private void setThermalControlListEnabledState()
        {
            if (View.FanControlMode == MasterIOBoard.FanMode.Auto)
            {
                View.DisableThermalControlsList();
            }
            else
            {
                View.EnableThermalControlsList();
            }
        }
    }
}
