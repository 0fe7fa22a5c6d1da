namespace GarriVel.TouchPad.Domain.Classes
{
    /// <summary>
    /// ThermalControls.Domain's ordered queue of pending commands, at most one per setting, with the touch pad's
    /// names for adding and clearing.
    /// </summary>
    public class CommandContainerClass : ThermalControls.Domain.Classes.CommandContainerClass, CommandContainer
    {
        public void add(EquatableCommand equatableCommand)
        {
            Add(equatableCommand);
        }

        public void clear()
        {
            Clear();
        }
    }
}
