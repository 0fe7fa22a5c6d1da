/*
 * Creates views on demand through the injected factory and caches one instance per view type, so
 * repeated lookups return the same object.
 */
using System.Collections.Generic;

namespace GarriVel.TouchPad.App.Views.Classes
{
    public class ViewRepositoryClass : ViewRepository
    {
        private readonly IDictionary<ViewType, View> cache = new Dictionary<ViewType, View>();

        private ViewFactory viewFactory;
        public ViewFactory ViewFactory { set { viewFactory = value; } }
        
        public View getByType(ViewType type)
        {
            if (cache.ContainsKey(type))
                return cache[type];

            // The first request for a type builds and stores the view, so ViewFactory must be set
            // before it.
            return newView(type);
        }

        public IList<ContentView> getAllContentViews()
        {
            IList<ContentView> contentViewList = new List<ContentView>();
			// Only views requested so far appear here, and those that are not ContentView are
			// skipped.
			foreach (View view in cache.Values)
                if (view is ContentView) 
                    contentViewList.Add(view as ContentView);
	        return contentViewList;
        }

        private View newView(ViewType type)
        {
            View view = viewFactory.newView(type);
            cache.Add(type, view);
            return view;
        }
    }
}
