/*
 * Contract for a disposable filter driver: a read/write device timeout, an argument-less Eject
 * event, and a Load event that passes its sender.
 */
using System;

namespace GarriVel.ThermalControls.OpticalDriver;

public interface FilterDriver : IDisposable
{
    long Timeout { get; set; }
        
    event EjectEventHandler Eject;
    event LoadEventHandler Load;
}
    
public delegate void EjectEventHandler();
public delegate void LoadEventHandler      (object sender);
