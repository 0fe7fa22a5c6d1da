/*
 * Keeps at most one view per ViewType. The first request builds the view through the assigned
 * ViewFactory, and later requests return the cached instance.
 */
using System.Collections.Generic;

namespace GarriVel.ThermalControls.App.Views.Classes
{
    public class ViewRepositoryClass : ViewRepository
    {
        private readonly IDictionary<ViewType, View> cache = new Dictionary<ViewType, View>();

        private ViewFactory viewFactory;

        /// <summary>
        /// Write-only. It must be set before the first request for a type that is not cached yet.
        /// </summary>
        public ViewFactory ViewFactory
        {
            set { viewFactory = value; }
        }

        public View GetByType(ViewType type)
        {
            if (!cache.ContainsKey(type))
                return newView(type);

            return cache[type];
        }

        /// <summary>
        /// Looks only at views already created, and of those only the ones that are ContentView.
        /// </summary>
        public IList<ContentView> GetAllContentViews()
        {
            List<ContentView> allContentViews = new List<ContentView>();

            foreach (var view in cache.Values)
	        {
                if (view is ContentView)
                    allContentViews.Add(view as ContentView);
	        }

            return allContentViews;
        }
        
        /// <summary>
        /// A null view from the factory is cached too, so later requests for that type return null
        /// without calling the factory again.
        /// </summary>
        private View newView(ViewType type)
        {
            View newView = viewFactory.NewView(type);

            cache.Add(type, newView);

            return newView;
        }
    }
}
