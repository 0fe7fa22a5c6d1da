using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
namespace GarriVel.Keypad.Domain.Classes
{
    public class ProfileClass : MarshalByRefObject, Profile
    {
		#region Properties and Private member variables
		/// <summary>
		/// Macros bound to a key in any mode; a macro is moved between this list and UnusedMacros,
		/// so it should sit in only one of them.
		/// </summary>
		private readonly List<SpecialKeysAction> usedmacros;
		public List<ModeData> Modes
		{
			get;
			private set;
		}
		public List<SpecialKeysAction> UnusedMacros
		{
			get;
			private set;
		}
		#endregion

		#region Constructors
		private ProfileClass()
		{
			this.Modes = new List<ModeData>();
			this.UnusedMacros = new List<SpecialKeysAction>();
			this.usedmacros = new List<SpecialKeysAction>();
		}

		public ProfileClass(List<ModeData> modes, List<SpecialKeysAction> unusedMacros)
			: this()
		{
			this.Modes = modes;
			this.UnusedMacros = unusedMacros;
			// Each bound macro action is added once even if several keys use the same action
			// object.
			foreach (SpecialKeysData key in modes.SelectMany(mode => mode.SpecialKeys.Where(key => key.Action != null && key.Action.Type == ActionType.Macro && !this.usedmacros.Contains(key.Action))))
			{
				this.usedmacros.Add(key.Action);
			}
		}
		#endregion

		#region ProfileData Interface Methods
        public Dictionary<Guid, string> GetMacroNames()
        {
			// ToDictionary and Add throw if the same ID shows up twice across both lists.
			Dictionary<Guid, string> macroList = this.getNamesFrom(this.usedmacros);
			if (this.UnusedMacros != null)
			{
				foreach (SpecialKeysAction macro in this.UnusedMacros)
				{
					macroList.Add(macro.ID, macro.Name);
				}
			}
			return macroList;
        }

		public List<SpecialKeysAction> GetMacros()
		{
			List<SpecialKeysAction> macroList = new List<SpecialKeysAction>(this.usedmacros);
			if (this.UnusedMacros != null)
			{
				macroList.AddRange(this.UnusedMacros);
			}
			return macroList;
		}

		public SpecialKeysAction GetMacroFromID(Guid id)
		{
			SpecialKeysAction foundMacro = this.usedmacros.FirstOrDefault(x => x.ID == id);
			if (foundMacro != null)
			{
				return foundMacro;
			}
			else if (this.UnusedMacros == null)
			{
				return null;
			}
			else
			{
				return this.UnusedMacros.FirstOrDefault(x => x.ID == id);
			}
		}

		/// <summary>
		/// Binding moves a copy to the used list and removes it from UnusedMacros; the caller's
		/// object is also retyped to Macro.
		/// </summary>
		public void AssignMacro(SpecialKeysAction macro)
		{
			if (this.usedmacros.Exists(x => x.ID == macro.ID))
			{
				return;
			}
			(macro as MacroActionClass).Type = ActionType.Macro;
			ActionCopierClass copier = new ActionCopierClass();
			this.usedmacros.Add(copier.Copy(macro));
			this.UnusedMacros.RemoveAll(x => x.ID == macro.ID);
		}

		/// <summary>
		/// The reverse of AssignMacro: the caller's object is retyped to UnusedMacro and a copy
		/// joins UnusedMacros.
		/// </summary>
		public void ReleaseMacro(SpecialKeysAction macro)
		{
			if (this.UnusedMacros.Exists(x => x.ID == macro.ID))
			{
				return;
			}
			(macro as MacroActionClass).Type = ActionType.UnusedMacro;
			ActionCopierClass copier = new ActionCopierClass();
			this.UnusedMacros.Add(copier.Copy(macro));
			this.usedmacros.RemoveAll(x => x.ID == macro.ID);
		}

		public void DeleteMacro(SpecialKeysAction macro)
		{
			this.usedmacros.RemoveAll(x => x.ID == macro.ID);
			this.UnusedMacros.RemoveAll(x => x.ID == macro.ID);
		}

		public void AddNewUnusedMacros(List<SpecialKeysAction> newMacros)
		{
			if (newMacros == null || newMacros.Count == 0)
			{
				return;
			}
			ActionCopierClass copier = new ActionCopierClass();
			foreach (SpecialKeysAction macro in newMacros)
			{
				(macro as MacroActionClass).Type = ActionType.UnusedMacro;
				this.UnusedMacros.Add(copier.Copy(macro));
			}
		}

		/// <summary>
		/// Matches by ID and updates names only; entries with unknown IDs are ignored.
		/// </summary>
		public void RenameMacrosIfNeeded(ObservableCollection<SpecialKeysAction> macros)
		{
			foreach (SpecialKeysAction macro in macros)
			{
				MacroActionClass existingMacro = this.usedmacros.FirstOrDefault(m => m.ID == macro.ID) as MacroActionClass;
				if (existingMacro != null)
				{
					if (existingMacro.Name != macro.Name)
					{
						existingMacro.Name = macro.Name;
					}
				}
				else
				{
					existingMacro = (this.UnusedMacros.FirstOrDefault(m => m.ID == macro.ID) as MacroActionClass);
					if (existingMacro != null && existingMacro.Name != macro.Name)
					{
						existingMacro.Name = macro.Name;
					}
				}
			}
		}
		#endregion

		#region Tools
		private Dictionary<Guid, string> getNamesFrom(IEnumerable<SpecialKeysAction> list)
		{
			return list.ToDictionary(x => x.ID, x => x.Name);
		}
		#endregion

		#region Remote Server Methods
		public override object InitializeLifetimeService()
		{
			return null;
		}
		#endregion
    }
}
