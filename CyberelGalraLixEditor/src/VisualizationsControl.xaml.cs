/*
 * WPF tree of visualization branches that expands branches as their containers are generated,
 * selects the first visualization by default, and raises CurrentVisualizationChanged when a
 * visualization is chosen. InitData sets the tree and resets the first-time flag; the tree view's
 * generator status handler then expands every branch once and, for Common branches, hooks their
 * own generators so that once their items exist the default visualization is selected. Selecting a
 * branch redirects selection to one of its visualizations, and selection is only set from code in
 * PlayContent mode. Text tooltips open only when the text is wider than its block.
 */
namespace GarriVel.GalraLix.Editor
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using GarriVel.GalraLix.Tools;
    using System.Windows.Media;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for VisualizationsControl.xaml
    /// </summary>
    public partial class VisualizationsControl : UserControl
    {
        #region Declarations & Constructor 

        /// <summary>
        /// Set by InitData; while it is null the generator handlers and SelectVisualization do
        /// nothing.
        /// </summary>
        private VisualizationsTree branches = null;

        /// <summary>
        /// Makes branch expansion and hooking happen only on the first completed generation after
        /// InitData; later status changes are ignored until InitData resets it.
        /// </summary>
        private bool firstTimeBranch = true;

        /// <summary>
        /// Until SetWorkingMode is called this holds the enum's default value; SelectVisualization
        /// only changes selection in PlayContent mode.
        /// </summary>
        private WorkingMode workingMode;


        /// <summary>
        /// Raised with the selected Visualization whenever the tree's selection lands on a
        /// visualization item.
        /// </summary>
        public event CurrentVisualizationChangedEventHandler CurrentVisualizationChanged;

        #endregion

        #region Constructors

        public VisualizationsControl()
        {
            InitializeComponent();
            // Fires each time the top-level branch containers change generation status.
            treeViewVisualizations.ItemContainerGenerator.StatusChanged += new EventHandler(BranchItemContainerGenerator_StatusChanged);            
        }

        #endregion

        #region ItemContainerGenerator status handling methods

        /// <summary>
        /// Event handler for BranchItemContainerGenerator_StatusChanged event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">System event args</param>
        public void BranchItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            var containerGenerator = sender as ItemContainerGenerator;
            // Containers are only available once the generator reaches ContainersGenerated; before
            // that ContainerFromItem returns null.
            if (containerGenerator != null && containerGenerator.Status == GeneratorStatus.ContainersGenerated && branches != null)
            {
                if (firstTimeBranch == true)
                {
                    TreeViewItem branchItem;
                    foreach (var item in branches.Branches)
                    {
                        branchItem = containerGenerator.ContainerFromItem(item) as TreeViewItem;
                        if (branchItem != null )
                        {
                            // Expanding lets the branch generate its child containers; the handler
                            // hooked next reacts when that generation completes.
                            branchItem.IsExpanded = true;
                            
                            if (item.BranchType == BranchType.Common)
                            {
                                // Only Common branches get this handler, so only their generation
                                // triggers default selection; it is never unhooked, so each later
                                // generation of such a branch selects the first visualization
                                // again.
                                branchItem.ItemContainerGenerator.StatusChanged += new EventHandler(VisualizationItemContainerGenerator_StatusChanged);
                            }
                        }
                    }

                    firstTimeBranch = false;
                }
            }
        }

        /// <summary>
        /// Event handler for VisualizationItemContainerGenerator_StatusChanged event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">System event args</param>
        public void VisualizationItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            var containerGenerator = sender as ItemContainerGenerator;
            if (containerGenerator != null && containerGenerator.Status == GeneratorStatus.ContainersGenerated && branches != null)
            {
                // Always selects branch 0, visualization 0, whichever Common branch finished
                // generating.
                SelectDefaultVisualization();
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Event handler for treeViewVisualizations_SelectedItemChanged event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">System event args</param>
        private void treeViewVisualizations_SelectedItemChanged(object sender, RoutedEventArgs e)
        {
            processSelectedItemChanged(((TreeView)sender).SelectedItem);
            // Marked handled so the routed selection change does not bubble to parent elements.
            e.Handled = true;
        }

        private void treeViewVisualizations_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Handling the preview event stops double-clicks from reaching the tree items, so they
            // cannot toggle a branch's expansion.
            e.Handled = true;
        }

        private void textBlock_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock != null)
            {
                // Calculate text width
                var ft = new FormattedText(textBlock.Text, System.Globalization.CultureInfo.CurrentCulture, textBlock.FlowDirection, new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch), textBlock.FontSize, textBlock.Foreground);
                // Handling the opening event cancels the tooltip, so it shows only for clipped
                // text: text measuring 180 wide in a 150-wide block shows it, text measuring 120
                // does not.
                if (ft.Width <= textBlock.RenderSize.Width)
                {
                    e.Handled = true;
                }
            }
        }                        

        #endregion
        
        #region Public methods

        public void InitData(VisualizationsTree visualizationTree, Visualizations visualizations)
        {
            // Reset so the next container generation expands and hooks the new branches.
            firstTimeBranch = true;

            // Assigned before the data context so the generator handlers already see the new tree.
            branches = visualizationTree;
            
            this.treeViewVisualizations.DataContext = visualizationTree;            
        }

        public void SetWorkingMode(WorkingMode mode)
        {
            this.workingMode = mode;
        }

        public void SelectVisualization(int branchIndex, int visualizationIndex)
        {
            // Check for index boundaries
            if (branches == null || branchIndex >= branches.Branches.Count || visualizationIndex >= branches.Branches[branchIndex].Visualizations.Count)
            {
                // With no branches, the second test returns before the third would index
                // Branches[0]; e.g. (0, 0) on a tree whose first branch has no visualizations also
                // returns here.
                return;
            }

            //select branch item
            TreeViewItem branchItem = this.treeViewVisualizations.ItemContainerGenerator.ContainerFromItem(branches.Branches[branchIndex]) as TreeViewItem;
            // Branch containers exist only after generation, so a call before that does nothing.
            if (branchItem == null)
            {
                return; //not exists so exit since item cannot be selected.
            }

            //select item in container
            TreeViewItem item = branchItem.ItemContainerGenerator.ContainerFromItem(branches.Branches[branchIndex].Visualizations[visualizationIndex]) as TreeViewItem;
            // An item that already has keyboard focus is left as it is.
            if (item != null && !item.IsFocused)
            {
                if(workingMode == WorkingMode.PlayContent)
                    item.IsSelected = true;
            }
        }

        public void SelectDefaultVisualization()
        {
            // Select the first visualization
            SelectVisualization(0, 0);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Process current selected item
        /// </summary>
        /// <param name="selectedItem">Currently selected item</param>
        private void processSelectedItemChanged(Object selectedItem)
        {
            var branch = selectedItem as BranchItem;
            // Check if item is branch
            if (branch != null)
            {
                var index = branches.Branches.IndexOf(branch);

                // Any branch type other than Empty has its first visualization selected; if it has
                // none, the bounds check makes this a no-op.
                if (branch.BranchType != BranchType.Empty)
                {
                    // for other branches, select first visualization
                    SelectVisualization(index, 0);
                }
                else
                {
                    //by default should be selected first visualization
                    if (branch.Visualizations.Count > 0)
                    {
                        SelectVisualization(index, 0);
                    }
                    else
                    {
                        // An Empty branch with no visualizations sends selection to the first
                        // branch's first visualization, deferred through the dispatcher so it runs
                        // after the current selection change finishes.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(SelectDefaultVisualization));
                    }
                }
            }
            // Check if item is visualization
            else if(selectedItem is Visualization)
            {
                // Only visualization selections reach listeners; branch selections are redirected
                // to a visualization instead.
                onCurrentVisualizationChanged(selectedItem as Visualization);
            }
        }

        #endregion

        #region CurrentVisualizationChanged event

        private void onCurrentVisualizationChanged(Visualization currentVisualization)
        {
            // Call CurrentVisualizationChanged event
            if (CurrentVisualizationChanged != null)
            {
                // Subscribers run synchronously, inside the tree's selection-changed handling.
                CurrentVisualizationChanged(currentVisualization);
            }
        }

        #endregion        
    }
}
