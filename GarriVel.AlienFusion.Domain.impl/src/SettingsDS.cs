using System;
using System.Data;

namespace GarriVel.AlienFusion.Domain.impl.Data
{
    /// <summary>The user's power plans: which personality each was made from, and its name.</summary>
    public class SettingsDS : DataSet
    {
        public SettingsDS()
        {
            DataSetName = "SettingsDS";
            Tables.Add(Plans = new PlansDataTable());
        }

        public PlansDataTable Plans { get; private set; }

        public class PlansDataTable : DataTable
        {
            public PlansDataTable() : base("Plans")
            {
                PrimaryKey = new[] { Columns.Add("Guid", typeof(Guid)) };
                Columns.Add("Personality", typeof(Guid));
                Columns.Add("Preferred", typeof(bool));
                Columns.Add("Name", typeof(string));
            }

            public PlansRow FindByGuid(Guid guid) { return (PlansRow)Rows.Find(guid); }

            public PlansRow AddPlansRow(Guid guid, Guid personality, bool preferred, string name)
            {
                var row = (PlansRow)NewRow();
                row.Guid = guid;
                row.Personality = personality;
                row.Preferred = preferred;
                row.Name = name;
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType() { return typeof(PlansRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PlansRow(builder); }
        }

        public class PlansRow : DataRow
        {
            internal PlansRow(DataRowBuilder builder) : base(builder) { }
            public Guid Guid { get { return (Guid)this["Guid"]; } set { this["Guid"] = value; } }
            public Guid Personality { get { return (Guid)this["Personality"]; } set { this["Personality"] = value; } }
            public bool Preferred { get { return (bool)this["Preferred"]; } set { this["Preferred"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
        }
    }
}
