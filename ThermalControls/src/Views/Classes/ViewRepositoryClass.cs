/*
 * Hands out views by type, creating each on first request through the injected ViewFactory and
 * then reusing it. Only views created so far can appear in GetAllContentViews, and only those that
 * are ContentView are returned.
 */
using System.Collections.Generic;

namespace GarriVel.ThermalControls.App.Views.Classes
{
  public class ViewRepositoryClass : ViewRepository
  {
    private readonly IDictionary<ViewType, View> cache = new Dictionary<ViewType, View>();
    ViewFactory viewFactory;

    /// <summary>
    /// Write-only, and it must be set before the first request for a type that is not cached.
    /// </summary>
    public ViewFactory ViewFactory { set { viewFactory = value; } }
    
    public View GetByType(ViewType type)
    {
        return !cache.ContainsKey(type) ? newView(type) : cache[type];
    }

    

    public IList<ContentView> GetAllContentViews()
    {
      var allContentViews = new List<ContentView>();
      foreach (var view in cache.Values)
        if (view is ContentView)
          allContentViews.Add(view as ContentView);
      return allContentViews;
    }

    /// <summary>
    /// Whatever the factory returns is cached, null included, so a type with no view keeps
    /// returning null without asking the factory again.
    /// </summary>
    private View newView(ViewType type)
    {
      var view = viewFactory.NewView(type);
      cache.Add(type, view);
      return view;
    }


  }
}
