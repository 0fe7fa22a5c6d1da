using System;
using System.Data;

namespace GarriVel.ThermalControls.Domain.Profiles.DataSet
{
    /// <summary>
    /// Typed DataSet of the thermal profiles file (profiles.xml and .atp exports), written by hand
    /// with only the tables, columns and members the profile reader and writer use. Its schema is
    /// built here: Profile is the parent of SensorSetting, FanSetting and VentingSetting;
    /// FanSpeedSetting is the parent of FanSetting; VentingSetting of EventVentingSetting.
    /// </summary>
    public class ProfileData : System.Data.DataSet
    {
        public ProfileSettingDataTable ProfileSetting { get; private set; }
        public ProfileDataTable Profile { get; private set; }
        public SensorSettingDataTable SensorSetting { get; private set; }
        public FanSpeedSettingDataTable FanSpeedSetting { get; private set; }
        public FanSettingDataTable FanSetting { get; private set; }
        public VentingSettingDataTable VentingSetting { get; private set; }
        public EventVentingSettingDataTable EventVentingSetting { get; private set; }

        public ProfileData()
        {
            DataSetName = "ProfileData";
            Tables.Add(ProfileSetting = new ProfileSettingDataTable());
            Tables.Add(Profile = new ProfileDataTable());
            Tables.Add(SensorSetting = new SensorSettingDataTable());
            Tables.Add(FanSpeedSetting = new FanSpeedSettingDataTable());
            Tables.Add(FanSetting = new FanSettingDataTable());
            Tables.Add(VentingSetting = new VentingSettingDataTable());
            Tables.Add(EventVentingSetting = new EventVentingSettingDataTable());
            relate("Profile_SensorSetting", Profile, "Id", SensorSetting, "ProfileId");
            relate("Profile_FanSetting", Profile, "Id", FanSetting, "ProfilelId");
            relate("Profile_VentingSetting", Profile, "Id", VentingSetting, "ProfileId");
            relate("FanSpeedSetting_FanSetting", FanSpeedSetting, "Id", FanSetting, "FanSpeedSettingId");
            relate("VentingSetting_EventVentingSetting", VentingSetting, "Id", EventVentingSetting, "VentingSettingId");
        }

        private void relate(string name, DataTable parent, string key, DataTable child, string foreignKey)
        {
            parent.PrimaryKey = new[] { parent.Columns[key] };
            Relations.Add(name, parent.Columns[key], child.Columns[foreignKey]);
        }

        /// <summary>Table with its columns, each given as a name and a type.</summary>
        public abstract class Table : DataTable
        {
            protected Table(string name, params object[] columns) : base(name)
            {
                for (int i = 0; i < columns.Length; i += 2)
                {
                    Columns.Add((string)columns[i], (Type)columns[i + 1]);
                }
            }
        }

        public class ProfileSettingDataTable : Table
        {
            public ProfileSettingDataTable() : base("ProfileSetting", "ActiveProfileId", typeof(Guid)) { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProfileSettingRow(builder); }
            public ProfileSettingRow NewProfileSettingRow() { return (ProfileSettingRow)NewRow(); }
            public void AddProfileSettingRow(ProfileSettingRow row) { Rows.Add(row); }
        }

        public class ProfileDataTable : Table
        {
            public ProfileDataTable() : base("Profile", "Id", typeof(Guid), "Name", typeof(string), "Configuration", typeof(string),
                "Model", typeof(string), "FanControlMode", typeof(string)) { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProfileRow(builder); }
            public ProfileRow NewProfileRow() { return (ProfileRow)NewRow(); }
            public void AddProfileRow(ProfileRow row) { Rows.Add(row); }
        }

        public class SensorSettingDataTable : Table
        {
            public SensorSettingDataTable() : base("SensorSetting", "ProfileId", typeof(Guid), "SensorId", typeof(string)) { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SensorSettingRow(builder); }
            public SensorSettingRow NewSensorSettingRow() { return (SensorSettingRow)NewRow(); }
            public void AddSensorSettingRow(SensorSettingRow row) { Rows.Add(row); }
        }

        public class FanSpeedSettingDataTable : Table
        {
            public FanSpeedSettingDataTable() : base("FanSpeedSetting", "Id", typeof(Guid), "FanSpeedMode", typeof(string),
                "DefaultFixedRPMPerc", typeof(int), "InitialRPMPerc", typeof(int), "MiddleRPMPerc", typeof(int), "FinalRPMPerc", typeof(int),
                "InitialTemp", typeof(int), "MiddleTemp", typeof(int), "FinalTemp", typeof(int)) { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FanSpeedSettingRow(builder); }
            public FanSpeedSettingRow NewFanSpeedSettingRow() { return (FanSpeedSettingRow)NewRow(); }
            public void AddFanSpeedSettingRow(FanSpeedSettingRow row) { Rows.Add(row); }
        }

        public class FanSettingDataTable : Table
        {
            public FanSettingDataTable() : base("FanSetting", "ProfilelId", typeof(Guid), "FanID", typeof(string), "FanAttribute", typeof(string),
                "MinimumRPM", typeof(int), "MaximumRPM", typeof(int), "AttachedToSensorId", typeof(string), "FanSpeedSettingId", typeof(Guid)) { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FanSettingRow(builder); }
            public FanSettingRow NewFanSettingRow() { return (FanSettingRow)NewRow(); }
            public void AddFanSettingRow(FanSettingRow row) { Rows.Add(row); }
        }

        public class VentingSettingDataTable : Table
        {
            public VentingSettingDataTable() : base("VentingSetting", "Id", typeof(Guid), "ProfileId", typeof(Guid), "Type", typeof(int),
                "On", typeof(bool), "Setting", typeof(string)) { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new VentingSettingRow(builder); }
            public VentingSettingRow NewVentingSettingRow() { return (VentingSettingRow)NewRow(); }
            public void AddVentingSettingRow(VentingSettingRow row) { Rows.Add(row); }
        }

        public class EventVentingSettingDataTable : Table
        {
            public EventVentingSettingDataTable() : base("EventVentingSetting", "VentingSettingId", typeof(Guid), "Type", typeof(string),
                "AppName", typeof(string), "DisplayName", typeof(string), "Selected", typeof(bool)) { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EventVentingSettingRow(builder); }
            public EventVentingSettingRow NewEventVentingSettingRow() { return (EventVentingSettingRow)NewRow(); }
            public void AddEventVentingSettingRow(EventVentingSettingRow row) { Rows.Add(row); }
        }

        public class ProfileSettingRow : DataRow
        {
            internal ProfileSettingRow(DataRowBuilder builder) : base(builder) { }
            public Guid ActiveProfileId { get { return (Guid)this["ActiveProfileId"]; } set { this["ActiveProfileId"] = value; } }
        }

        public class ProfileRow : DataRow
        {
            internal ProfileRow(DataRowBuilder builder) : base(builder) { }
            public Guid Id { get { return (Guid)this["Id"]; } set { this["Id"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
            public string Configuration { get { return (string)this["Configuration"]; } set { this["Configuration"] = value; } }
            public string Model { get { return (string)this["Model"]; } set { this["Model"] = value; } }
            public string FanControlMode { get { return (string)this["FanControlMode"]; } set { this["FanControlMode"] = value; } }
            public SensorSettingRow[] GetSensorSettingRows() { return Array.ConvertAll(GetChildRows("Profile_SensorSetting"), r => (SensorSettingRow)r); }
            public FanSettingRow[] GetFanSettingRows() { return Array.ConvertAll(GetChildRows("Profile_FanSetting"), r => (FanSettingRow)r); }
            public VentingSettingRow[] GetVentingSettingRows() { return Array.ConvertAll(GetChildRows("Profile_VentingSetting"), r => (VentingSettingRow)r); }
        }

        public class SensorSettingRow : DataRow
        {
            internal SensorSettingRow(DataRowBuilder builder) : base(builder) { }
            public Guid ProfileId { get { return (Guid)this["ProfileId"]; } set { this["ProfileId"] = value; } }
            public string SensorId { get { return (string)this["SensorId"]; } set { this["SensorId"] = value; } }
        }

        public class FanSpeedSettingRow : DataRow
        {
            internal FanSpeedSettingRow(DataRowBuilder builder) : base(builder) { }
            public Guid Id { get { return (Guid)this["Id"]; } set { this["Id"] = value; } }
            public string FanSpeedMode { get { return (string)this["FanSpeedMode"]; } set { this["FanSpeedMode"] = value; } }
            public int DefaultFixedRPMPerc { get { return (int)this["DefaultFixedRPMPerc"]; } set { this["DefaultFixedRPMPerc"] = value; } }
            public int InitialRPMPerc { get { return (int)this["InitialRPMPerc"]; } set { this["InitialRPMPerc"] = value; } }
            public int MiddleRPMPerc { get { return (int)this["MiddleRPMPerc"]; } set { this["MiddleRPMPerc"] = value; } }
            public int FinalRPMPerc { get { return (int)this["FinalRPMPerc"]; } set { this["FinalRPMPerc"] = value; } }
            public int InitialTemp { get { return (int)this["InitialTemp"]; } set { this["InitialTemp"] = value; } }
            public int MiddleTemp { get { return (int)this["MiddleTemp"]; } set { this["MiddleTemp"] = value; } }
            public int FinalTemp { get { return (int)this["FinalTemp"]; } set { this["FinalTemp"] = value; } }
        }

        public class FanSettingRow : DataRow
        {
            internal FanSettingRow(DataRowBuilder builder) : base(builder) { }
            public Guid ProfilelId { get { return (Guid)this["ProfilelId"]; } set { this["ProfilelId"] = value; } }
            public string FanID { get { return (string)this["FanID"]; } set { this["FanID"] = value; } }
            public string FanAttribute { get { return (string)this["FanAttribute"]; } set { this["FanAttribute"] = value; } }
            public int MinimumRPM { get { return (int)this["MinimumRPM"]; } set { this["MinimumRPM"] = value; } }
            public int MaximumRPM { get { return (int)this["MaximumRPM"]; } set { this["MaximumRPM"] = value; } }
            public string AttachedToSensorId { get { return (string)this["AttachedToSensorId"]; } set { this["AttachedToSensorId"] = value; } }
            public Guid FanSpeedSettingId { get { return (Guid)this["FanSpeedSettingId"]; } set { this["FanSpeedSettingId"] = value; } }
            public FanSpeedSettingRow FanSpeedSettingRow { get { return (FanSpeedSettingRow)GetParentRow("FanSpeedSetting_FanSetting"); } }
            public bool IsAttachedToSensorIdNull() { return IsNull("AttachedToSensorId"); }
            public bool IsFanSpeedSettingIdNull() { return IsNull("FanSpeedSettingId"); }
        }

        public class VentingSettingRow : DataRow
        {
            internal VentingSettingRow(DataRowBuilder builder) : base(builder) { }
            public Guid Id { get { return (Guid)this["Id"]; } set { this["Id"] = value; } }
            public Guid ProfileId { get { return (Guid)this["ProfileId"]; } set { this["ProfileId"] = value; } }
            public int Type { get { return (int)this["Type"]; } set { this["Type"] = value; } }
            public bool On { get { return (bool)this["On"]; } set { this["On"] = value; } }
            public string Setting { get { return (string)this["Setting"]; } set { this["Setting"] = value; } }
            public EventVentingSettingRow[] GetEventVentingSettingRows() { return Array.ConvertAll(GetChildRows("VentingSetting_EventVentingSetting"), r => (EventVentingSettingRow)r); }
        }

        public class EventVentingSettingRow : DataRow
        {
            internal EventVentingSettingRow(DataRowBuilder builder) : base(builder) { }
            public Guid VentingSettingId { get { return (Guid)this["VentingSettingId"]; } set { this["VentingSettingId"] = value; } }
            public string Type { get { return (string)this["Type"]; } set { this["Type"] = value; } }
            public string AppName { get { return (string)this["AppName"]; } set { this["AppName"] = value; } }
            public string DisplayName { get { return (string)this["DisplayName"]; } set { this["DisplayName"] = value; } }
            public bool Selected { get { return (bool)this["Selected"]; } set { this["Selected"] = value; } }
        }
    }
}
