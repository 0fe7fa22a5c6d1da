using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GarriVel.GalraLix.Tools;
using GarriVel.Tools;
using WF = System.Windows.Forms;

namespace GarriVel.GalraLix.Editor
{
    /// <summary>
    /// Applications Windows
    /// </summary>
    public partial class ApplicationsWindows
    {
        #region Constants

        /// <summary>
        /// The shared (all users) Start menu Programs folder.
        /// </summary>
        private const int CSIDL_COMMON_PROGRAMS = 0x0017;

        #endregion

        #region Imported method

        [DllImport("shell32.dll")]
        private static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);

        #endregion

        #region Fields

        private readonly ApplicationsForest _forest = new ApplicationsForest();
        private ApplicationTreeNode _applicationSelected;
        private readonly ListCollectionView _view;

        #endregion

        #region Properties

        /// <summary>
        /// Selected Application
        /// </summary>
        public ApplicationTreeNode ApplicationSelected
        {
            get { return _applicationSelected; }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Constructor
        /// </summary>
        public ApplicationsWindows()
        {
            // The controls must exist before the tree is bound below.
            InitializeComponent();
            PopulateTree();
            // The view wraps _forest itself, so nodes added later by Browse show up sorted.
            _view = new ListCollectionView(_forest);
            // Folder and file order follows the values of ApplictionTreeNodeType, and names are
            // sorted within each type.
            _view.SortDescriptions.Add(new SortDescription("Type", ListSortDirection.Ascending));
            _view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            treeviewApplications.DataContext = _view;
        }

        #endregion

        #region Events

        /// <summary>
        /// Event fired when a user clicks the Cancel button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            ProcessCancelClick();
        }
        /// <summary>
        /// Event fired when a user clicks the OK button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            ProcessOkClick();
        }
        /// <summary>
        /// Event fired when a user clics the Browse button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonBrowse_Click(object sender, RoutedEventArgs e)
        {
            ProcessBrowseClick();
        }

        /// <summary>
        /// Event fired when a user doubles clicks an item in the tree
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeviewApplications_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ProcessMouseDoubleClick();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Populates the apllication forest
        /// </summary>
        private void PopulateTree()
        {
            // The user's folder goes first, so same-named folders of the shared menu merge into
            // the user's nodes.
            string initialPath = Environment.GetFolderPath(Environment.SpecialFolder.Programs);
            _forest.PopulateForestFrom(initialPath);
            // 260 is MAX_PATH, the buffer size SHGetSpecialFolderPath expects.
            StringBuilder path = new StringBuilder(260);
            SHGetSpecialFolderPath(IntPtr.Zero, path, CSIDL_COMMON_PROGRAMS, false);
            string commonPath = path.ToString();
            _forest.PopulateForestFrom(commonPath);
        }
        /// <summary>
        /// Process the scenario when a user clicks cancel
        /// </summary>
        private void ProcessCancelClick()
        {
            DialogResult = false;
            Close();
        }
        /// <summary>
        /// Processes the scenario when a user clicks ok
        /// </summary>
        private void ProcessOkClick()
        {
            ApplicationTreeNode selectedItem = treeviewApplications.SelectedItem as ApplicationTreeNode;
            // With no selection, or a folder selected, the dialog stays open and shows an error
            // message.
            if ((selectedItem == null) || (selectedItem.Type == ApplictionTreeNodeType.Folder))
            {
                string errorMsg = Properties.Resources.ApplicationNotSelectedError;
                MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), errorMsg);
                return;
            }
            _applicationSelected = selectedItem;
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Processes the scenario when a user double clicks an item in the tree
        /// </summary>
        private void ProcessMouseDoubleClick()
        {
            ApplicationTreeNode selectedItem = treeviewApplications.SelectedItem as ApplicationTreeNode;
            // Folders are ignored here, so double-clicking one to expand it raises no error.
            if ((selectedItem != null) && (selectedItem.Type == ApplictionTreeNodeType.File))
            {
                ProcessOkClick();
            }
        }

        /// <summary>
        /// Processes the scenario when a user clicks browse
        /// </summary>
        private void ProcessBrowseClick()
        {
            CommonDialog dialog = new CommonDialog { DefaultExtension = ".exe" };
            dialog.Filter.Add(new FilterEntry("exe(*.exe)", "*.exe"));
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            if (dialog.ShowOpen(this))
            {
                string name_ = Path.GetFileNameWithoutExtension(dialog.FileName);
                // The whole chosen path is kept. For example, "C:\Program Files\Tool\tool.exe"
                // gives Name "tool" and FullPath "C:\Program Files\Tool\tool.exe".
                ApplicationTreeNode newItem = new ApplicationTreeNode(ApplictionTreeNodeType.File, name_, dialog.FileName);
                // The node is added at the top level, and the sorted view places it.
                _forest.Add(newItem);
                // The container may not be generated yet, so focus is skipped when it is null.
                TreeViewItem tvi = treeviewApplications.ItemContainerGenerator.ContainerFromItem(newItem) as TreeViewItem;
                if (tvi != null)
                {
                    tvi.Focus();
                }
            }
        }

        #endregion

        #region Overriden methods

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Left-clicking anywhere a control does not handle drags the window.
            DragMove();
        }

        protected override void SetCorrectLanguage()
        {
            // Captions are shown upper-cased.
            buttonOk.Content = Properties.Resources.Ok.ToUpper();
            buttonCancel.Content = Properties.Resources.Cancel.ToUpper();
            buttonBrowse.Content = Properties.Resources.Browse.ToUpper();
            Title = Properties.Resources.Applications.ToUpper();
        }

    #endregion
  }
}
