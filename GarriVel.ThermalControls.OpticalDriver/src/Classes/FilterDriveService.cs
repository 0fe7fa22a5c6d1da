/*
 * Ties a FilterDriver to a CommunicationService so that each eject notification from the driver
 * opens a door through that service. Start creates the service if it is absent, builds an
 * OpticalFilterDriver and subscribes to its Eject event. Stop disposes the driver and then the
 * service. CanBeLaunched probes for automatic door support, keeps the service for Start to reuse
 * when it is supported, and releases it otherwise.
 */
using System;
using GarriVel.ThermalControls.Domain;

namespace GarriVel.ThermalControls.OpticalDriver.Classes;

public class FilterDriveService
{
    public FilterDriver FilterDriver {  private get; set; }

    public long Timeout
    {
        // Reads 0 while no driver is set, so the device is queried only after Start.
        get => isRunning ? FilterDriver.Timeout : 0;
        // Writes made before Start are dropped and are not applied to a driver created later.
        set { if (FilterDriver == null) return; FilterDriver.Timeout = value; }
    }

    public bool isRunning => FilterDriver != null;

    private CommunicationService communicationService;

    public bool CanBeLaunched()
    {
        if (isRunning) return true;

        initComunicationSeviceIfNeeded();
        if (communicationService.SupportAutomaticDoor) return true;

        disposeCommunicationService();
        return false;
    }

    public void Start()
    {
        if (isRunning) return;

        initComunicationSeviceIfNeeded();
        FilterDriver = new OpticalFilterDriver();
        FilterDriver.Eject += filterDrive_Eject;
    }

    void initComunicationSeviceIfNeeded()
    {
        if (communicationService == null) communicationService = Domain.ObjectFactory.NewCommunicationService();
    }

    public void Stop()
    {
        if (!isRunning) return;

        FilterDriver.Dispose();
        FilterDriver = null;

        disposeCommunicationService();
    }

    void disposeCommunicationService()
    {
        if (communicationService == null) return;

        ((IDisposable)communicationService).Dispose();
        communicationService = null;
    }

    void filterDrive_Eject()
    {
        if (communicationService == null) return;

        communicationService.OpenDoor();
    }
}
