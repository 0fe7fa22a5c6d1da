/*
 * Tutorial operations with no dialog: nothing is ever aborted and the tutorial name is always
 * empty.
 */
using System.Windows;

namespace GarriVel.GalraLix.Editor.Classes
{
    public class LiteTutorialOperations : TutorialOperations
    {
        public bool Aborted
        {
            get { return false; }
        }

        public string GetTutorialName(bool checkUserOptions, DependencyObject startObject)
        {
            return "";
        }
    }
}
