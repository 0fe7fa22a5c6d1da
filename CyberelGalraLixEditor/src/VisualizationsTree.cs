/*
 * Groups a model's visualizations into three branches added in a fixed order: defaults plus
 * visible user visualizations, effects, then applications. VisualizationsController indexes
 * Branches by (int)BranchType, so this order must match those values.
 */
using GarriVel.GalraLix.Tools;
using System.Collections.ObjectModel;

namespace GarriVel.GalraLix.Editor
{
  public class VisualizationsTree
  {
    #region Properties

    private ObservableCollection<BranchItem> _branches = new ObservableCollection<BranchItem>();
    public ObservableCollection<BranchItem> Branches => _branches;

    #endregion

    public VisualizationsTree(Visualizations visualizations)
    {
      BranchItem branchItem = new BranchItem(BranchType.DefaultVisualizations, visualizations.SelectVisualizations(VisualizationType.Default));
      _branches.Add(branchItem);

      // Hidden user visualizations stay out of the tree; Hidden is not checked for the other
      // types.
      foreach (Visualization visualization in visualizations.SelectVisualizations(VisualizationType.User))
        if (!visualization.Hidden)
          branchItem.Visualizations.Add(visualization);

      _branches.Add(new BranchItem(BranchType.VisualizationEffects,
        visualizations.SelectVisualizations(VisualizationType.Effect)));
      _branches.Add(new BranchItem(BranchType.Applications,
        visualizations.SelectVisualizations(VisualizationType.Application)));
    }
  }
}
