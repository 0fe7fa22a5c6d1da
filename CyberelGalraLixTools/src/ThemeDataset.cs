using System;
using System.Data;

namespace GarriVel.GalraLix.Tools
{
    /// <summary>
    /// A theme as the .ath (and predefined .apt) files hold it: the DataSet's XML. The theme row
    /// (mode, tempo); its devices; each device's visualizations (Regular, application, new mail,
    /// ...); each visualization's zones, with their LED groups and their actions.
    /// </summary>
    public class ThemeDataset : DataSet
    {
        public ThemeDataTable Theme { get; private set; }
        public DevicesDataTable Devices { get; private set; }
        public VisualizationsDataTable Visualizations { get; private set; }
        public ZonesDataTable Zones { get; private set; }
        public GroupsDataTable Groups { get; private set; }
        public ZonesGroupsDataTable ZonesGroups { get; private set; }
        public LedsDataTable Leds { get; private set; }
        public ActionsDataTable Actions { get; private set; }

        public ThemeDataset()
        {
            DataSetName = "ThemeDataset";
            Tables.Add(Theme = new ThemeDataTable());
            Tables.Add(Devices = new DevicesDataTable());
            Tables.Add(Visualizations = new VisualizationsDataTable());
            Tables.Add(Zones = new ZonesDataTable());
            Tables.Add(Groups = new GroupsDataTable());
            Tables.Add(ZonesGroups = new ZonesGroupsDataTable());
            Tables.Add(Leds = new LedsDataTable());
            Tables.Add(Actions = new ActionsDataTable());
            relate("Devices_Visualizations", Devices, "DeviceID", Visualizations, "DeviceID");
            relate("Visualizations_Zones", Visualizations, "VisualizationID", Zones, "VisualizationID");
            relate("Zones_ZonesGroups", Zones, "ID", ZonesGroups, "ZoneID");
            relate("Groups_ZonesGroups", Groups, "GroupID", ZonesGroups, "GroupID");
            relate("Groups_Leds", Groups, "GroupID", Leds, "GroupID");
            relate("Zones_Actions", Zones, "ID", Actions, "ZoneID");
        }

        private void relate(string name, DataTable parent, string key, DataTable child, string foreignKey)
        {
            parent.PrimaryKey = new[] { parent.Columns[key] };
            Relations.Add(name, parent.Columns[key], child.Columns[foreignKey]);
        }

        /// <summary>A table whose rows are TRow; Select and the indexer hand TRow out.</summary>
        public abstract class Table<TRow> : DataTable, System.Collections.Generic.IEnumerable<TRow> where TRow : DataRow
        {
            private readonly Func<DataRowBuilder, TRow> create;

            protected Table(string name, Func<DataRowBuilder, TRow> create, params object[] columns)
                : base(name)
            {
                this.create = create;
                for (int i = 0; i < columns.Length; i += 2)
                    Columns.Add((string)columns[i], (Type)columns[i + 1]);
            }

            public int Count { get { return Rows.Count; } }

            public TRow this[int index] { get { return (TRow)Rows[index]; } }

            public System.Collections.Generic.IEnumerator<TRow> GetEnumerator()
            {
                foreach (DataRow row in Rows)
                    yield return (TRow)row;
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public TRow AddRow(params object[] values)
            {
                return (TRow)Rows.Add(values);
            }

            protected override Type GetRowType()
            {
                return typeof(TRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return create(builder);
            }
        }

        public class ThemeDataTable : Table<ThemeRow>
        {
            public ThemeDataTable() : base("Theme", b => new ThemeRow(b), "Name", typeof(string), "Mode", typeof(int), "Tempo", typeof(int)) { }
        }

        public class DevicesDataTable : Table<DevicesRow>
        {
            public DevicesDataTable() : base("Devices", b => new DevicesRow(b), "DeviceID", typeof(int), "PID", typeof(string), "Model", typeof(string)) { }
        }

        public class VisualizationsDataTable : Table<VisualizationsRow>
        {
            public VisualizationsDataTable() : base("Visualizations", b => new VisualizationsRow(b), "VisualizationID", typeof(int), "DeviceID", typeof(int),
                                                    "VisualizationTypeID", typeof(int), "Name", typeof(string), "ApplicationName", typeof(string), "Token", typeof(int)) { }
        }

        public class ZonesDataTable : Table<ZonesRow>
        {
            public ZonesDataTable() : base("Zones", b => new ZonesRow(b), "ID", typeof(int), "VisualizationID", typeof(int), "ZoneID", typeof(int),
                                           "Name", typeof(string), "Flags", typeof(string), "Fixed", typeof(bool), "Loop", typeof(bool)) { }
        }

        public class GroupsDataTable : Table<GroupsRow>
        {
            public GroupsDataTable() : base("Groups", b => new GroupsRow(b), "GroupID", typeof(int), "Name", typeof(string)) { }
        }

        public class ZonesGroupsDataTable : Table<ZonesGroupsRow>
        {
            public ZonesGroupsDataTable() : base("ZonesGroups", b => new ZonesGroupsRow(b), "ZoneID", typeof(int), "GroupID", typeof(int)) { }
        }

        public class LedsDataTable : Table<LedsRow>
        {
            public LedsDataTable() : base("Leds", b => new LedsRow(b), "GroupID", typeof(int), "LedID", typeof(int), "Name", typeof(string), "Description", typeof(string)) { }
        }

        public class ActionsDataTable : Table<ActionsRow>
        {
            public ActionsDataTable() : base("Actions", b => new ActionsRow(b), "ZoneID", typeof(int), "ActionTypeID", typeof(int),
                                             "Duration", typeof(int), "Color1", typeof(string), "Color2", typeof(string)) { }
        }

        public class ThemeRow : DataRow
        {
            internal ThemeRow(DataRowBuilder builder) : base(builder) { }
            public string Name { get { return this["Name"] as string ?? ""; } set { this["Name"] = value; } }
            public int Mode { get { return (int)this["Mode"]; } set { this["Mode"] = value; } }
            public int Tempo { get { return (int)this["Tempo"]; } set { this["Tempo"] = value; } }
        }

        public class DevicesRow : DataRow
        {
            internal DevicesRow(DataRowBuilder builder) : base(builder) { }
            public int DeviceID { get { return (int)this["DeviceID"]; } set { this["DeviceID"] = value; } }
            public string PID { get { return (string)this["PID"]; } set { this["PID"] = value; } }
            public string Model { get { return this["Model"] as string ?? ""; } set { this["Model"] = value; } }
            public VisualizationsRow[] GetVisualizationsRows() { return Array.ConvertAll(GetChildRows("Devices_Visualizations"), r => (VisualizationsRow)r); }
        }

        public class VisualizationsRow : DataRow
        {
            internal VisualizationsRow(DataRowBuilder builder) : base(builder) { }
            public int VisualizationID { get { return (int)this["VisualizationID"]; } set { this["VisualizationID"] = value; } }
            public int VisualizationTypeID { get { return (int)this["VisualizationTypeID"]; } set { this["VisualizationTypeID"] = value; } }
            public string Name { get { return this["Name"] as string ?? ""; } set { this["Name"] = value; } }
            public string ApplicationName { get { return this["ApplicationName"] as string ?? ""; } set { this["ApplicationName"] = value; } }
            public int Token { get { return this["Token"] is int ? (int)this["Token"] : 0; } set { this["Token"] = value; } }
            public DevicesRow DevicesRow { get { return (DevicesRow)GetParentRow("Devices_Visualizations"); } }
            public ZonesRow[] GetZonesRows() { return Array.ConvertAll(GetChildRows("Visualizations_Zones"), r => (ZonesRow)r); }
        }

        public class ZonesRow : DataRow
        {
            internal ZonesRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
            public int ZoneID { get { return (int)this["ZoneID"]; } set { this["ZoneID"] = value; } }
            public string Name { get { return this["Name"] as string ?? ""; } set { this["Name"] = value; } }
            public string Flags { get { return this["Flags"] as string ?? ""; } set { this["Flags"] = value; } }
            public bool Fixed { get { return this["Fixed"] is bool && (bool)this["Fixed"]; } set { this["Fixed"] = value; } }
            public bool Loop { get { return this["Loop"] is bool && (bool)this["Loop"]; } set { this["Loop"] = value; } }
            public ActionsRow[] GetActionsRows() { return Array.ConvertAll(GetChildRows("Zones_Actions"), r => (ActionsRow)r); }
            public ZonesGroupsRow[] GetZonesGroupsRows() { return Array.ConvertAll(GetChildRows("Zones_ZonesGroups"), r => (ZonesGroupsRow)r); }
        }

        public class GroupsRow : DataRow
        {
            internal GroupsRow(DataRowBuilder builder) : base(builder) { }
            public int GroupID { get { return (int)this["GroupID"]; } set { this["GroupID"] = value; } }
            public LedsRow[] GetLedsRows() { return Array.ConvertAll(GetChildRows("Groups_Leds"), r => (LedsRow)r); }
        }

        public class ZonesGroupsRow : DataRow
        {
            internal ZonesGroupsRow(DataRowBuilder builder) : base(builder) { }
            public GroupsRow GroupsRow { get { return (GroupsRow)GetParentRow("Groups_ZonesGroups"); } }
        }

        public class LedsRow : DataRow
        {
            internal LedsRow(DataRowBuilder builder) : base(builder) { }
            public int LedID { get { return (int)this["LedID"]; } set { this["LedID"] = value; } }
            public string Name { get { return this["Name"] as string ?? ""; } set { this["Name"] = value; } }
            public string Description { get { return this["Description"] as string ?? ""; } set { this["Description"] = value; } }
        }

        public class ActionsRow : DataRow
        {
            internal ActionsRow(DataRowBuilder builder) : base(builder) { }
            public int ZoneID { get { return (int)this["ZoneID"]; } set { this["ZoneID"] = value; } }
            public int ActionTypeID { get { return (int)this["ActionTypeID"]; } set { this["ActionTypeID"] = value; } }
            public int Duration { get { return this["Duration"] is int ? (int)this["Duration"] : 0; } set { this["Duration"] = value; } }
            public string Color1 { get { return this["Color1"] as string ?? ""; } set { this["Color1"] = value; } }
            public string Color2 { get { return this["Color2"] as string ?? ""; } set { this["Color2"] = value; } }
            public ZonesRow ZonesRow { get { return (ZonesRow)GetParentRow("Zones_Actions"); } set { SetParentRow(value, Table.DataSet.Relations["Zones_Actions"]); } }
        }
    }
}
