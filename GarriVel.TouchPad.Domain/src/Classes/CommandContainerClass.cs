using System.Collections.Generic;

namespace GarriVel.TouchPad.Domain.Classes
{
    /// <summary>
    /// Ordered queue of pending commands, at most one per setting: a newer command replaces an
    /// equal one, and a redundant one only drops it.
    /// </summary>
    public class CommandContainerClass : CommandContainer
    {
        private readonly IList<EquatableCommand> commands = new List<EquatableCommand>();

        public bool IsEmpty { get { return commands.Count == 0; } }

        public IEnumerable<EquatableCommand> Commands { get { return commands; } }

        public void add(EquatableCommand equatableCommand)
        {
            commands.Remove(equatableCommand);
            if (!equatableCommand.IsRedundant)
                commands.Add(equatableCommand);
        }

        public void clear()
        {
            commands.Clear();
        }
    }
}
