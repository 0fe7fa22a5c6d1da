/*
 * Lets the editor check whether the controller program is running and launch it, by passing both
 * calls to one ProgramsOperations instance. That instance is set up once, at construction, from
 * ApplicationSettings.ControllerFullName.
 */
using System.IO;
using GarriVel.GalraLix.Tools;
using GarriVel.GalraLix.Tools.Classes;

namespace GarriVel.GalraLix.Editor.Classes
{
    public class ControllerOperationsClass : ControllerOperations
    {
        #region Members

        private readonly ProgramsOperations operations;

        #endregion

        public ControllerOperationsClass()
        {
            // The name checked for a running process is the file name without its extension, so
            // "Controller.exe" is matched as "Controller". Later changes to the setting are not
            // seen by this instance.
            operations = new ProgramsOperationsClass
                         {
                             ProgramNameInTaskManager = Path.GetFileNameWithoutExtension(ApplicationSettings.ControllerFullName),
                             FullPathProgramName = ApplicationSettings.ControllerFullName
                         };
        }

        public bool IsControllerRunning()
        {
            return operations.IsProgramRunning();
        }

        public void RunController()
        {
            operations.RunProgram();
        }
    }
}
