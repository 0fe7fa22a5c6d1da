/*
 * Presenter for the thermal view. Refresh reloads the ThermalService model and pushes status,
 * control information and fan mode into the view. UpdateMonitoredValues, the periodic path, only
 * asks the model to update and assigns nothing to the view. User toggles are not applied directly;
 * each becomes a command from the model and is fired through EventTrigger. The fan mode also
 * decides whether the thermal-control list can be edited.
 */
using System.Collections.Generic;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.App.Models;
using GarriVel.ThermalControls.App.Views;
using GarriVel.ThermalControls.Domain;
using GarriVel.ThermalControls.Domain.Classes;
using GarriVel.ThermalControls.ModelResources;

namespace GarriVel.ThermalControls.App.Presenters
{
  public class ThermalPresenter
  {
    public List<SensorID> Sensors
    {
      get
      {
        return Model.Sensors;
      }
    }
    public ThermalView View { get; set; }
    public EventTrigger EventTrigger { get; set; }
    public FanData ActiveFan
    {
      get
      {
        return View.ActiveFan;
      }
    }

    public ThermalService Model { get; set; }
    public void Refresh() 
    {
      Model.Refresh();
      RefreshThermalStatusInformation();
      RefreshThermalControlInformation();
      RefreshFanControlMode();
    }

    /// <summary>
    /// Unlike Refresh, this neither reloads the model nor reassigns view properties.
    /// </summary>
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

    public virtual void RefreshFanControlMode()
    {
      View.FanControlMode = Model.FanControlMode;
      setThermalControlListEnabledState();
    }

    /// <summary>
    /// The command is built for the fan currently selected in the view.
    /// </summary>
    public void ToggleThermalControlSetting()
    {
      EventTrigger.Fire(Model.NewThermalControlSettingCommand(ActiveFan));
    }

    /// <summary>
    /// The command is built from the mode the view shows now, and the list's enabled state is then
    /// set from that same mode.
    /// </summary>
    public void ToggleFanControlMode()
    {
      EventTrigger.Fire(Model.NewFanControlModeCommand(View.FanControlMode));
      setThermalControlListEnabledState();
    }

    /// <summary>
    /// Automatic disables the thermal-control list, and every other mode enables it.
    /// </summary>
    void setThermalControlListEnabledState()
    {
      if (View.FanControlMode == FanMode.Automatic)
      {
        View.DisableThermalControlsList();
      }
      else
        View.EnableThermalControlsList();
    }
  }
}
