/*
 * Builds a tree of launchable programs from a folder on disk. Constructing a Folder node scans
 * that folder right away and recurses into its subfolders. A subfolder is kept only if something
 * usable was found beneath it. A file becomes a child only if it is an .exe or .lnk whose resolved
 * target is an existing .exe with no arguments. File nodes do no scanning and get no children
 * view.
 */
#region Usings

using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO;
using GarriVel.GalraLix.Tools;
using System.Windows.Data;

#endregion

namespace GarriVel.GalraLix.Editor
{
    /// <summary>
    /// Applicationn Tree Node
    /// </summary>
    public class ApplicationTreeNode
    {
        #region Private fields

        private ApplictionTreeNodeType _type;
        private string _name = "";
        private string _fullPath = "";
        private ObservableCollection<ApplicationTreeNode> _children = new ObservableCollection<ApplicationTreeNode>();
        /// <summary>
        /// Stays null for File nodes; only the constructor's Folder branch assigns it.
        /// </summary>
        public ListCollectionView ChildrenView;

        #endregion

        #region Properties

        /// <summary>
        /// Node type
        /// </summary>
        public ApplictionTreeNodeType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Name of the node
        /// </summary>
        public string Name
        {
            get { return _name; }
        }
        /// <summary>
        /// Full Path of the node
        /// </summary>
        public string FullPath
        {
            get { return _fullPath; }
        }
        public ObservableCollection<ApplicationTreeNode> Children
        {
            get { return _children; }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <param name="fullPath"></param>
        public ApplicationTreeNode(ApplictionTreeNodeType type, string name, string fullPath)
        {
            _type = type;
            _name = name;
            _fullPath = fullPath;
            if (_type == ApplictionTreeNodeType.Folder)
            {
                // Each subfolder node created in PopulateFolder runs this same constructor, so the
                // whole subtree is scanned before this node is finished.
                PopulateChildren(_fullPath);
                ChildrenView = new ListCollectionView(_children);
                // The view sorts by the Type property, so folders and files are grouped apart.
                ChildrenView.SortDescriptions.Add(new SortDescription("Type", ListSortDirection.Ascending));
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Populates the node from a specific path
        /// </summary>
        /// <param name="initialPath"></param>
        public void PopulateChildren(string initialPath)
        {
            // Results are appended to the existing children without clearing them, so calling this
            // again with another path merges both folders' contents.
            PopulateFolder(initialPath);
            PopulateFiles(initialPath);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Populates the node with the selected files
        /// </summary>
        /// <param name="initialPath"></param>
        private void PopulateFiles(string initialPath)
        {
            // This call sits outside the try, so an unreadable folder throws out through the
            // constructor.
            string[] files = Directory.GetFiles(initialPath);
            foreach (string item in files)
            {
                // A failure on one file, such as a shortcut that cannot be read, drops only that
                // file.
                try
                {
                    // The extension test is case-sensitive, so "APP.EXE" is not considered.
                    if ((Path.GetExtension(item) == ".exe") || (Path.GetExtension(item) == ".lnk"))
                    {
                        ShellLink sh = new ShellLink(item);
                        string path = sh.Target;
                        //Uninstaller files are excluided
                        string illegalItem = "\\Installer\\{";
                        // Both sides are lower-cased, and only a match after the first character
                        // counts. For example, "c:\windows\installer\{x}\a.exe" matches at index
                        // 10 and is skipped.
                        if (path.ToLower().IndexOf(illegalItem.ToLower()) > 0)
                        {
                            continue;
                        }
                        // The target must exist, end in a lower-case ".exe" and have empty
                        // arguments.
                        if (System.IO.File.Exists(path) && (Path.GetExtension(path) == ".exe") && (sh.Arguments == String.Empty))
                        {
                            // Name comes from sh.ShortCutFile, while FullPath keeps the
                            // target's full path. For example, target "C:\Apps\tool.exe" gives
                            // "C:\Apps\tool.exe".
                            string name_ = Path.GetFileNameWithoutExtension(sh.ShortCutFile);
                            _children.Add(new ApplicationTreeNode(ApplictionTreeNodeType.File, name_, path));
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Populates the node with the selected folders
        /// </summary>
        /// <param name="initialPath"></param>
        private void PopulateFolder(string initialPath)
        {
            string[] folders = Directory.GetDirectories(initialPath);
            foreach (string item in folders)
            {
                // For "C:\Menu\My.Tools", the name becomes "My", because the text after the last
                // dot is treated as an extension.
                ApplicationTreeNode folder = new ApplicationTreeNode(ApplictionTreeNodeType.Folder, Path.GetFileNameWithoutExtension(item), item);
                // Empty folders are left out, so a branch with no usable programs anywhere beneath
                // it is not shown.
                if (folder.Children.Count > 0)
                {
                    _children.Add(folder);
                }
            }
        }
        
        #endregion
    }
}
