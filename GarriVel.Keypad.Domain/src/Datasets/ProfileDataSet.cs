using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GarriVel.Keypad.Domain.Datasets
{
	/// <summary>
	/// Typed DataSet of a keypad profile (.akp file: this DataSet's XML with its schema). Modes hold
	/// special keys, a key holds an action through SpecialKeysAction, an action holds its data rows,
	/// and a macro's events hold their time-span or keyboard rows. Rows find their children by key
	/// column; the schema holds no relation, so a file's inline schema reads back into these tables.
	/// </summary>
	public class ProfileDataSet : DataSet
	{
		public ModesDataTable Modes { get; private set; }
		public SpecialKeysDataTable SpecialKeys { get; private set; }
		public SpecialKeysActionDataTable SpecialKeysAction { get; private set; }
		public ActionsDataTable Actions { get; private set; }
		public KeystrokeAndFunctionActionsDataTable KeystrokeAndFunctionActions { get; private set; }
		public ShortcutActionsDataTable ShortcutActions { get; private set; }
		public TextBlockActionsDataTable TextBlockActions { get; private set; }
		public MacroEventsActionsDataTable MacroEventsActions { get; private set; }
		public TimeSpanEventsDataTable TimeSpanEvents { get; private set; }
		public KeyboardEventDataTable KeyboardEvent { get; private set; }

		public ProfileDataSet()
		{
			DataSetName = "ProfileDataSet";
			Tables.AddRange(new DataTable[]
			{
				Modes = new ModesDataTable(), SpecialKeys = new SpecialKeysDataTable(),
				SpecialKeysAction = new SpecialKeysActionDataTable(), Actions = new ActionsDataTable(),
				KeystrokeAndFunctionActions = new KeystrokeAndFunctionActionsDataTable(),
				ShortcutActions = new ShortcutActionsDataTable(), TextBlockActions = new TextBlockActionsDataTable(),
				MacroEventsActions = new MacroEventsActionsDataTable(), TimeSpanEvents = new TimeSpanEventsDataTable(),
				KeyboardEvent = new KeyboardEventDataTable()
			});
		}

		/// <summary>A table of typed rows; an int first column (the ID) counts up by itself.</summary>
		public abstract class ProfileTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
		{
			protected ProfileTable(string name, params object[] columns)
				: base(name)
			{
				for (int i = 0; i < columns.Length; i += 2)
				{
					Columns.Add((string)columns[i], (Type)columns[i + 1]);
				}
								Columns[0].AutoIncrement = Columns[0].DataType == typeof(int);
			}

			protected override Type GetRowType()
			{
				return typeof(TRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return (TRow)Activator.CreateInstance(typeof(TRow), builder);
			}

			public IEnumerator<TRow> GetEnumerator()
			{
				return Rows.Cast<TRow>().GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		public abstract class ProfileRow : DataRow
		{
			protected ProfileRow(DataRowBuilder builder)
				: base(builder)
			{
			}

			protected T Get<T>(string column)
			{
				return (T)this[column];
			}

			protected ProfileDataSet Profile
			{
				get { return (ProfileDataSet)Table.DataSet; }
			}
		}

		public class ModesDataTable : ProfileTable<ModesRow>
		{
			public ModesDataTable() : base("Modes", "ID", typeof(int), "Name", typeof(string)) { }
			public ModesRow NewModesRow() { return (ModesRow)NewRow(); }
			public void AddModesRow(ModesRow row) { Rows.Add(row); }
		}

		public class ModesRow : ProfileRow
		{
			public ModesRow(DataRowBuilder builder) : base(builder) { }
			public int ID { get { return Get<int>("ID"); } set { this["ID"] = value; } }
			public string Name { get { return Get<string>("Name"); } set { this["Name"] = value; } }
			public SpecialKeysRow[] GetSpecialKeysRows() { return Profile.SpecialKeys.Where(x => x.ModeID == ID).ToArray(); }
		}

		public class SpecialKeysDataTable : ProfileTable<SpecialKeysRow>
		{
			public SpecialKeysDataTable() : base("SpecialKeys", "ID", typeof(int), "ModeID", typeof(int), "Name", typeof(string), "ScanCode", typeof(int), "Flags", typeof(int)) { }
			public SpecialKeysRow NewSpecialKeysRow() { return (SpecialKeysRow)NewRow(); }
			public void AddSpecialKeysRow(SpecialKeysRow row) { Rows.Add(row); }
		}

		public class SpecialKeysRow : ProfileRow
		{
			public SpecialKeysRow(DataRowBuilder builder) : base(builder) { }
			public int ID { get { return Get<int>("ID"); } set { this["ID"] = value; } }
			public int ModeID { get { return Get<int>("ModeID"); } set { this["ModeID"] = value; } }
			public string Name { get { return Get<string>("Name"); } set { this["Name"] = value; } }
			public int ScanCode { get { return Get<int>("ScanCode"); } set { this["ScanCode"] = value; } }
			public int Flags { get { return Get<int>("Flags"); } set { this["Flags"] = value; } }
			public SpecialKeysActionRow[] GetSpecialKeysActionRows() { return Profile.SpecialKeysAction.Where(x => x.SpecialKeyID == ID).ToArray(); }
		}

		public class SpecialKeysActionDataTable : ProfileTable<SpecialKeysActionRow>
		{
			public SpecialKeysActionDataTable() : base("SpecialKeysAction", "SpecialKeyID", typeof(int), "ActionID", typeof(Guid)) { Columns[0].AutoIncrement = false; }
			public SpecialKeysActionRow NewSpecialKeysActionRow() { return (SpecialKeysActionRow)NewRow(); }
			public void AddSpecialKeysActionRow(SpecialKeysActionRow row) { Rows.Add(row); }
		}

		public class SpecialKeysActionRow : ProfileRow
		{
			public SpecialKeysActionRow(DataRowBuilder builder) : base(builder) { }
			public int SpecialKeyID { get { return Get<int>("SpecialKeyID"); } set { this["SpecialKeyID"] = value; } }
			public Guid ActionID { get { return Get<Guid>("ActionID"); } set { this["ActionID"] = value; } }
			public ActionsRow ActionsRow { get { return Profile.Actions.FirstOrDefault(x => x.ID == ActionID); } }
		}

		public class ActionsDataTable : ProfileTable<ActionsRow>
		{
			public ActionsDataTable() : base("Actions", "ID", typeof(Guid), "Name", typeof(string), "ActionType", typeof(int)) { }
			public ActionsRow NewActionsRow() { return (ActionsRow)NewRow(); }
			public void AddActionsRow(ActionsRow row) { Rows.Add(row); }
		}

		public class ActionsRow : ProfileRow
		{
			public ActionsRow(DataRowBuilder builder) : base(builder) { }
			public Guid ID { get { return Get<Guid>("ID"); } set { this["ID"] = value; } }
			public string Name { get { return Get<string>("Name"); } set { this["Name"] = value; } }
			public int ActionType { get { return Get<int>("ActionType"); } set { this["ActionType"] = value; } }
			public KeystrokeAndFunctionActionsRow[] GetKeystrokeAndFunctionActionsRows() { return Profile.KeystrokeAndFunctionActions.Where(x => x.ActionID == ID).ToArray(); }
			public ShortcutActionsRow[] GetShortcutActionsRows() { return Profile.ShortcutActions.Where(x => x.ActionID == ID).ToArray(); }
			public TextBlockActionsRow[] GetTextBlockActionsRows() { return Profile.TextBlockActions.Where(x => x.ActionID == ID).ToArray(); }
			public MacroEventsActionsRow[] GetMacroEventsActionsRows() { return Profile.MacroEventsActions.Where(x => x.ActionID == ID).ToArray(); }
		}

		public class KeystrokeAndFunctionActionsDataTable : ProfileTable<KeystrokeAndFunctionActionsRow>
		{
			public KeystrokeAndFunctionActionsDataTable() : base("KeystrokeAndFunctionActions", "ID", typeof(Guid), "ActionID", typeof(Guid), "VirtualKey", typeof(int), "Modifiers", typeof(int), "Flags", typeof(int)) { }
			public KeystrokeAndFunctionActionsRow NewKeystrokeAndFunctionActionsRow() { return (KeystrokeAndFunctionActionsRow)NewRow(); }
			public void AddKeystrokeAndFunctionActionsRow(KeystrokeAndFunctionActionsRow row) { Rows.Add(row); }
		}

		public class KeystrokeAndFunctionActionsRow : ProfileRow
		{
			public KeystrokeAndFunctionActionsRow(DataRowBuilder builder) : base(builder) { }
			public Guid ID { get { return Get<Guid>("ID"); } set { this["ID"] = value; } }
			public Guid ActionID { get { return Get<Guid>("ActionID"); } set { this["ActionID"] = value; } }
			public int VirtualKey { get { return Get<int>("VirtualKey"); } set { this["VirtualKey"] = value; } }
			public int Modifiers { get { return Get<int>("Modifiers"); } set { this["Modifiers"] = value; } }
			public int Flags { get { return Get<int>("Flags"); } set { this["Flags"] = value; } }
		}

		public class ShortcutActionsDataTable : ProfileTable<ShortcutActionsRow>
		{
			public ShortcutActionsDataTable() : base("ShortcutActions", "ID", typeof(Guid), "ActionID", typeof(Guid), "Path", typeof(string), "Arguments", typeof(string), "WorkingDirectory", typeof(string)) { }
			public ShortcutActionsRow NewShortcutActionsRow() { return (ShortcutActionsRow)NewRow(); }
			public void AddShortcutActionsRow(ShortcutActionsRow row) { Rows.Add(row); }
		}

		public class ShortcutActionsRow : ProfileRow
		{
			public ShortcutActionsRow(DataRowBuilder builder) : base(builder) { }
			public Guid ID { get { return Get<Guid>("ID"); } set { this["ID"] = value; } }
			public Guid ActionID { get { return Get<Guid>("ActionID"); } set { this["ActionID"] = value; } }
			public string Path { get { return Get<string>("Path"); } set { this["Path"] = value; } }
			public string Arguments { get { return Get<string>("Arguments"); } set { this["Arguments"] = value; } }
			public string WorkingDirectory { get { return Get<string>("WorkingDirectory"); } set { this["WorkingDirectory"] = value; } }
		}

		public class TextBlockActionsDataTable : ProfileTable<TextBlockActionsRow>
		{
			public TextBlockActionsDataTable() : base("TextBlockActions", "ID", typeof(Guid), "ActionID", typeof(Guid), "Text", typeof(string), "Delay", typeof(int), "UnicodePlayback", typeof(bool)) { }
			public TextBlockActionsRow NewTextBlockActionsRow() { return (TextBlockActionsRow)NewRow(); }
			public void AddTextBlockActionsRow(TextBlockActionsRow row) { Rows.Add(row); }
		}

		public class TextBlockActionsRow : ProfileRow
		{
			public TextBlockActionsRow(DataRowBuilder builder) : base(builder) { }
			public Guid ID { get { return Get<Guid>("ID"); } set { this["ID"] = value; } }
			public Guid ActionID { get { return Get<Guid>("ActionID"); } set { this["ActionID"] = value; } }
			public string Text { get { return Get<string>("Text"); } set { this["Text"] = value; } }
			public int Delay { get { return Get<int>("Delay"); } set { this["Delay"] = value; } }
			public bool UnicodePlayback { get { return Get<bool>("UnicodePlayback"); } set { this["UnicodePlayback"] = value; } }
		}

		public class MacroEventsActionsDataTable : ProfileTable<MacroEventsActionsRow>
		{
			public MacroEventsActionsDataTable() : base("MacroEventsActions", "ID", typeof(Guid), "ActionID", typeof(Guid), "EventType", typeof(int)) { }
			public MacroEventsActionsRow NewMacroEventsActionsRow() { return (MacroEventsActionsRow)NewRow(); }
			public void AddMacroEventsActionsRow(MacroEventsActionsRow row) { Rows.Add(row); }
		}

		public class MacroEventsActionsRow : ProfileRow
		{
			public MacroEventsActionsRow(DataRowBuilder builder) : base(builder) { }
			public Guid ID { get { return Get<Guid>("ID"); } set { this["ID"] = value; } }
			public Guid ActionID { get { return Get<Guid>("ActionID"); } set { this["ActionID"] = value; } }
			public int EventType { get { return Get<int>("EventType"); } set { this["EventType"] = value; } }
			public TimeSpanEventsRow[] GetTimeSpanEventsRows() { return Profile.TimeSpanEvents.Where(x => x.EventID == ID).ToArray(); }
			public KeyboardEventRow[] GetKeyboardEventRows() { return Profile.KeyboardEvent.Where(x => x.EventID == ID).ToArray(); }
		}

		public class TimeSpanEventsDataTable : ProfileTable<TimeSpanEventsRow>
		{
			public TimeSpanEventsDataTable() : base("TimeSpanEvents", "ID", typeof(Guid), "EventID", typeof(Guid), "Seconds", typeof(double)) { }
			public TimeSpanEventsRow NewTimeSpanEventsRow() { return (TimeSpanEventsRow)NewRow(); }
			public void AddTimeSpanEventsRow(TimeSpanEventsRow row) { Rows.Add(row); }
		}

		public class TimeSpanEventsRow : ProfileRow
		{
			public TimeSpanEventsRow(DataRowBuilder builder) : base(builder) { }
			public Guid ID { get { return Get<Guid>("ID"); } set { this["ID"] = value; } }
			public Guid EventID { get { return Get<Guid>("EventID"); } set { this["EventID"] = value; } }
			public double Seconds { get { return Get<double>("Seconds"); } set { this["Seconds"] = value; } }
		}

		public class KeyboardEventDataTable : ProfileTable<KeyboardEventRow>
		{
			public KeyboardEventDataTable() : base("KeyboardEvent", "ID", typeof(Guid), "EventID", typeof(Guid), "VirtualKey", typeof(int), "Msg", typeof(int), "ScanCode", typeof(int), "Flags", typeof(int), "Extra", typeof(int)) { }
			public KeyboardEventRow NewKeyboardEventRow() { return (KeyboardEventRow)NewRow(); }
			public void AddKeyboardEventRow(KeyboardEventRow row) { Rows.Add(row); }
		}

		public class KeyboardEventRow : ProfileRow
		{
			public KeyboardEventRow(DataRowBuilder builder) : base(builder) { }
			public Guid ID { get { return Get<Guid>("ID"); } set { this["ID"] = value; } }
			public Guid EventID { get { return Get<Guid>("EventID"); } set { this["EventID"] = value; } }
			public int VirtualKey { get { return Get<int>("VirtualKey"); } set { this["VirtualKey"] = value; } }
			public int Msg { get { return Get<int>("Msg"); } set { this["Msg"] = value; } }
			public int ScanCode { get { return Get<int>("ScanCode"); } set { this["ScanCode"] = value; } }
			public int Flags { get { return Get<int>("Flags"); } set { this["Flags"] = value; } }
			public int Extra { get { return Get<int>("Extra"); } set { this["Extra"] = value; } }
		}
	}
}
