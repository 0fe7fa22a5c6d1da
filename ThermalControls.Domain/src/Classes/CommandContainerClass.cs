/*
 * Holds pending setting commands in insertion order. Add drops the first held command the list
 * considers equal to the new one, then keeps the new one only if it is not redundant against the
 * current profile.
 */
using System.Collections.Generic;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class CommandContainerClass : CommandContainer
    {
        private readonly IList<EquatableCommand> commands = new List<EquatableCommand>();

        #region CommandContainer

        public bool IsEmpty
        {
            get { return commands.Count == 0; }
        }

        public int Count
        {
            get { return commands.Count; }
        }

        public IEnumerable<EquatableCommand> Commands
        {
            get { return commands; }
        }

        public void Add(EquatableCommand equatableCommand)
        {
            // Removal runs before the redundancy check, so a change set back to the stored value
            // cancels the earlier pending one: with position 3 stored, adding 5 and then 3 leaves
            // nothing queued.
            RemoveIfPresent(equatableCommand);
            AddIfNotRedundant(equatableCommand);
        }

        private void AddIfNotRedundant(EquatableCommand equatableCommand)
        {
            if (!equatableCommand.IsRedundant)
            {
                commands.Add(equatableCommand);
            }
        }

        private void RemoveIfPresent(EquatableCommand equatableCommand)
        {
            commands.Remove(equatableCommand);
        }

        public bool Has(EquatableCommand equatableCommand)
        {
            return commands.Contains(equatableCommand);
        }

        public void Clear()
        {
            commands.Clear();
        }

        #endregion
    }
}
