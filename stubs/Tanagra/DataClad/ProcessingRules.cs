// Stand-in for the outside engine Tanagra: ProcessingRules, the typed DataSet of the include/exclude rules and their paths.
using System;
using System.Collections;
using System.Data;

namespace Tanagra.DataClad
{
    /// <summary>
    /// &lt;ProcessingRules&gt;&lt;ProcessingRule ID Description Action Enabled Hidden ProviderID RuleType Tags ApplicationID&gt;
    /// &lt;Path SubFolders Filters Exceptions&gt;path&lt;/Path&gt; ... (filters and exceptions separated by ';').
    /// </summary>
    public class ProcessingRules : DataSet
    {
        private readonly ProcessingRuleDataTable tableProcessingRule;

        public ProcessingRules()
        {
            DataSetName = "ProcessingRules";
            tableProcessingRule = new ProcessingRuleDataTable();
            PathDataTable tablePath = new PathDataTable();
            Tables.Add(tableProcessingRule);
            Tables.Add(tablePath);
            DataRelation relation = new DataRelation("ProcessingRule_Path",
                tableProcessingRule.Columns["ProcessingRule_Id"], tablePath.Columns["ProcessingRule_Id"]);
            relation.Nested = true;
            Relations.Add(relation);
        }

        public ProcessingRuleDataTable ProcessingRule
        {
            get { return tableProcessingRule; }
        }

        private static DataColumn Column(DataTable table, string name, Type type, MappingType mapping)
        {
            DataColumn column = new DataColumn(name, type, null, mapping);
            table.Columns.Add(column);
            return column;
        }

        private static DataColumn Key(DataTable table, bool primary)
        {
            DataColumn key = Column(table, "ProcessingRule_Id", typeof(int), MappingType.Hidden);
            if (primary)
            {
                key.AutoIncrement = true;
                key.AllowDBNull = false;
                table.PrimaryKey = new DataColumn[] { key };
            }
            return key;
        }

        public class ProcessingRuleDataTable : DataTable, IEnumerable
        {
            public ProcessingRuleDataTable() : base("ProcessingRule")
            {
                foreach (string name in new string[] { "ID", "Description", "Action", "ProviderID", "RuleType", "Tags", "ApplicationID" })
                {
                    Column(this, name, typeof(string), MappingType.Attribute);
                }
                Column(this, "Enabled", typeof(bool), MappingType.Attribute).DefaultValue = false;
                Column(this, "Hidden", typeof(bool), MappingType.Attribute);
                Key(this, true);
            }

            public int Count
            {
                get { return Rows.Count; }
            }

            public ProcessingRuleRow this[int index]
            {
                get { return (ProcessingRuleRow)Rows[index]; }
            }

            public IEnumerator GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            protected override DataTable CreateInstance()
            {
                return new ProcessingRuleDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ProcessingRuleRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ProcessingRuleRow);
            }
        }

        public class PathDataTable : DataTable
        {
            public PathDataTable() : base("Path")
            {
                Column(this, "SubFolders", typeof(bool), MappingType.Attribute).DefaultValue = true;
                Column(this, "Filters", typeof(string), MappingType.Attribute);
                Column(this, "Exceptions", typeof(string), MappingType.Attribute);
                Column(this, "Path_text", typeof(string), MappingType.SimpleContent);
                Key(this, false);
            }

            protected override DataTable CreateInstance()
            {
                return new PathDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PathRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(PathRow);
            }
        }

        public class ProcessingRuleRow : DataRow
        {
            internal ProcessingRuleRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string ID { get { return Text("ID"); } set { this["ID"] = value; } }
            public string Description { get { return Text("Description"); } set { this["Description"] = value; } }
            public string Action { get { return Text("Action"); } set { this["Action"] = value; } }
            public string ProviderID { get { return Text("ProviderID"); } set { this["ProviderID"] = value; } }
            public string RuleType { get { return Text("RuleType"); } set { this["RuleType"] = value; } }
            public string Tags { get { return Text("Tags"); } set { this["Tags"] = value; } }
            public bool Enabled { get { return (bool)this["Enabled"]; } set { this["Enabled"] = value; } }
            public bool Hidden { get { return (bool)this["Hidden"]; } set { this["Hidden"] = value; } }

            public bool IsHiddenNull()
            {
                return IsNull("Hidden");
            }

            public bool IsApplicationIDNull()
            {
                return IsNull("ApplicationID");
            }

            public PathRow[] GetPathRows()
            {
                return Array.ConvertAll(GetChildRows("ProcessingRule_Path"), r => (PathRow)r);
            }

            private string Text(string column)
            {
                return IsNull(column) ? null : (string)this[column];
            }
        }

        public class PathRow : DataRow
        {
            internal PathRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Path_text { get { return (string)this["Path_text"]; } set { this["Path_text"] = value; } }
            public bool SubFolders { get { return (bool)this["SubFolders"]; } set { this["SubFolders"] = value; } }
            public string Filters { get { return IsNull("Filters") ? null : (string)this["Filters"]; } set { this["Filters"] = value; } }
            public string Exceptions { get { return IsNull("Exceptions") ? null : (string)this["Exceptions"]; } set { this["Exceptions"] = value; } }
        }
    }
}
