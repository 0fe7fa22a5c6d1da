/*
 * Base class for a plug-in's view. It keeps the plug-in that created it and leaves the closing
 * decision to subclasses that override Close, since the base Close throws. It raises
 * UnloadingControl with itself when Closing is called.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace GarriVel.CC_PlugIn
{
    public class CommandCenter_UserControl : UserControl
    {
        public delegate void UnloadingEventHandler(CommandCenter_UserControl uc);

        public event UnloadingEventHandler UnloadingControl;

        private ICommandCenterPlugIn _plugIn;
        public ICommandCenterPlugIn PlugIn { get { return _plugIn; } }

        public CommandCenter_UserControl():base()
        {
        }

         /// <summary>
         /// LoadView reaches this constructor by reflection, passing the plug-in as the only
         /// argument.
         /// </summary>
         public CommandCenter_UserControl(ICommandCenterPlugIn plugIn):this()
        {
            _plugIn = plugIn;
        }

        public virtual bool Close(bool force)
        {
            throw new Exception("Notimplemented");
        }

        public void Closing()
        {
             if (UnloadingControl != null) UnloadingControl(this);
        }

    }
}
