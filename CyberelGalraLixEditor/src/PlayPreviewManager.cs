/*
 * Plays a visualization preview by pairing a background worker with a dispatcher timer.
 * PlayPreview starts the worker, whose thread starts the timer and then blocks on an event. Each
 * timer tick runs on the control's dispatcher, paints every zone for the current iteration and
 * advances it. When all zones report that their sequence has ended, or AbortPreview is called, the
 * timer stops and the event is signaled. The worker then completes, resets its state and raises
 * PreviewDone.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.ComponentModel;
using GarriVel.GalraLix.Tools;
using System.Threading;

namespace GarriVel.GalraLix.Editor
{
  /// <summary>
  /// Plays a preview of a visualization on a ZoneLedMapControl.
  /// </summary>
  public class PlayPreviewManager : IPreviewManager
  {
    /// <summary>
    /// Event raised when the all preview are done.
    /// </summary>
    public event PreviewDoneEventHandler PreviewDone;

    public bool IsBusy
    {
      get { return worker.IsBusy; }
    }

    public void SetTempo(int interval)
    {
      // The interval is in milliseconds.
      this._timer.Interval = new TimeSpan(0, 0, 0, 0, interval);
    }

    public void PlayPreview(GarriVel.GalraLix.Tools.Visualization visualizationToPlay)
    {
      visualization = visualizationToPlay;
      // While a preview is running, only the visualization is replaced, and the running timer
      // paints it from its next tick.
      if (!worker.IsBusy)
      {
        _abort = false;
        worker.RunWorkerAsync();
      }

    }

    public void AbortPreview()
    {
      this._abort = true;
      this._timer.Stop();

      // Releases the worker thread blocked in worker_DoWork, so the worker completes and raises
      // PreviewDone.
      _waitForPreviewEnd.Set();
    }

    #region Private Attribute
		private readonly BackgroundWorker worker = new BackgroundWorker();
		private readonly AutoResetEvent _waitForPreviewEnd = new AutoResetEvent(false);
    private bool _abort = false;

    private readonly ZoneLedMapControl _control;

    private readonly DispatcherTimer _timer;

    /// <summary>
    /// Step index passed to every zone's color lookup; it is advanced once per tick and reset to 0
    /// when a preview completes.
    /// </summary>
    private int _iteration;

    private GarriVel.GalraLix.Tools.Visualization visualization;

    #endregion

    #region Public Constructor
    /// <summary>
    /// Initializes a new instance of the PlayPreviewManager
    /// </summary>
    public PlayPreviewManager(ZoneLedMapControl control, int interval)
    {
      _control = control;
      // This constructor starts the timer at once, so it is stopped right after, and nothing ticks
      // before PlayPreview.
      _timer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, interval), DispatcherPriority.Normal, timer_Callback, _control.Dispatcher);
      _timer.Stop();

      worker.DoWork += worker_DoWork;
      worker.RunWorkerCompleted += worker_RunWorkerCompleted;
    }

    void worker_DoWork(object sender, DoWorkEventArgs e)
    {

        // Clears any leftover signal from an earlier abort, so the wait below lasts until this run
        // ends.
        _waitForPreviewEnd.Reset();
        _timer.Start();

        _waitForPreviewEnd.WaitOne();     

    }


  	private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // Resets these so the next PlayPreview starts at iteration 0.
      _abort = false;
      _iteration = 0;

      OnPreviewDone();
    }

    /// <summary>
    /// Raises the PreviewDone event
    /// </summary>
    private void OnPreviewDone()
    {
      if (PreviewDone != null)
      {
				PreviewDone();
      }
    }

    public void timer_Callback(object sender, EventArgs e)
    {
      // Each zone's end flag is ANDed into this, so it stays true only if every painted zone has
      // reached its end; with no zones it stays true, and the preview ends on the first tick.
      bool AllColorSequenceAreOver = true;
      bool EndOfZoneSequence;
      Color zoneColor;

      foreach (Tools.Zone zone in visualization.Zones)
      {
        if (_abort)
          break;
        zoneColor = zone.GetColorForIteration(_iteration, out EndOfZoneSequence);
        _control.PaintZone(visualization, zone.Name, zoneColor);
        AllColorSequenceAreOver &= EndOfZoneSequence;
      }
      _iteration++;
      if (AllColorSequenceAreOver)
      {
        this.AbortPreview();
      }
    }
    
    #endregion
  }
}
