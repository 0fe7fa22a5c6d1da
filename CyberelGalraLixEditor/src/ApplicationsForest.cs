#region Usings

using System;
using System.Collections.ObjectModel;
using System.IO;
using GarriVel.GalraLix.Tools;

#endregion

namespace GarriVel.GalraLix.Editor
{
    /// <summary>
    /// Applications forest class
    /// </summary>
    public class ApplicationsForest : ObservableCollection<ApplicationTreeNode>
    {
        #region Properties

        /// <summary>
        /// Item by name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ApplicationTreeNode this[string name]
        {
            // Matches Name case-insensitively. The first match wins, and null is returned when
            // nothing matches. File nodes are searched as well as folders.
            get
            {
                foreach (ApplicationTreeNode item in this)
                {
                    if (item.Name.ToLower() == name.ToLower())
                    {
                        return item;
                    }
                }
                return null;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Populates the forest from a path
        /// </summary>
        /// <param name="initialPath"></param>
        public void PopulateForestFrom(string initialPath)
        {
            // Folders go first, so the name lookup in PopulateFolders sees only nodes from earlier
            // calls, not files from this path.
            PopulateFolders(initialPath);
            PopulateFiles(initialPath);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Poulates the files found inside a node
        /// </summary>
        /// <param name="initialPath"></param>
        private void PopulateFiles(string initialPath)
        {
            string[] files = Directory.GetFiles(initialPath);
            foreach (string item in files)
            {
                // Extension checks are case-sensitive, so "APP.EXE" or "App.LNK" is skipped.
                // A file that cannot be read as a shortcut is skipped and the scan goes on.
                if ((Path.GetExtension(item) == ".exe") || (Path.GetExtension(item) == ".lnk"))
                {
                    try
                    {
                        //Uninstaller files and windows executables are excluded
                        ShellLink sh = new ShellLink(item);
                        string path = sh.Target;
                        bool isIllegalTarget = false;
                        string[] illegalTargets = { "\\installer\\{", "iexplore.exe" };
                        for (int i = 0; i < illegalTargets.Length && !isIllegalTarget; i++)
                        {
                            isIllegalTarget = path.IndexOf(illegalTargets[i], StringComparison.OrdinalIgnoreCase) != -1;
                        }
                        // Only existing .exe targets without arguments are kept. The node name comes
                        // from the target file, not the shortcut.
                        if (!isIllegalTarget && System.IO.File.Exists(path) && (Path.GetExtension(path) == ".exe") && (sh.Arguments == String.Empty))
                        {
                            string name_ = Path.GetFileNameWithoutExtension(path);
                            Add(new ApplicationTreeNode(ApplictionTreeNodeType.File, name_, path));
                        }
                    }
                    catch (Exception)
                    {
                        // The target could not be resolved, so this file is not listed.
                    }
                }
            }
        }

        /// <summary>
        /// Populates the folder inside a node
        /// </summary>
        /// <param name="initialPath"></param>
        private void PopulateFolders(string initialPath)
        {
            string[] folders = Directory.GetDirectories(initialPath);
            foreach (string item in folders)
            {
                // This drops the text after the last dot, so "Tool 2.1" becomes "Tool 2".
                string name_ = Path.GetFileNameWithoutExtension(item);
                // A folder with the same name as an existing node is merged into it rather than
                // added twice.
                ApplicationTreeNode folder = this[name_];
                if (folder == null)
                {
                    folder = new ApplicationTreeNode(ApplictionTreeNodeType.Folder, name_, item);
                    // The constructor fills the whole subtree, and empty folders are not listed.
                    if (folder.Children.Count > 0)
                    {
                        Add(folder);
                    }
                }
                else
                {
                    folder.PopulateChildren(item);
                }
            }
        }

        #endregion
    }
}
