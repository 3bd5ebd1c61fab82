// Stand-in for SAP Crystal Reports: ReportDocument and ReportClass of CrystalDecisions.CrystalReports.Engine.
// A report's view is a plain text resource (one entry a line, '#' starts a comment):
//   section: Name            parameter: Name          formula: Name
//   object: Name field|box|text                      subreport: Name.rpt (its view is the resource Name.rpt beside this one)
// Nothing is rendered: an export is the report as UTF-8 text.
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// 报表：视图中的定义、参数值、公式文本、子报表和绑定的数据表。
    /// </summary>
    public class ReportDocument : Component
    {
        private string m_ViewName = "";
        private readonly ReportDefinition m_ReportDefinition = new ReportDefinition();
        private readonly DataDefinition m_DataDefinition = new DataDefinition();
        private readonly ReportItems<ReportDocument> m_Subreports = new ReportItems<ReportDocument>("子报表");
        private DataTable[] m_DataSource = new DataTable[0];

        public ReportDefinition ReportDefinition
        {
            get { return m_ReportDefinition; }
        }

        public DataDefinition DataDefinition
        {
            get { return m_DataDefinition; }
        }

        /// <summary>
        /// 按名称取子报表；名称不存在时抛出异常。
        /// </summary>
        public ReportDocument OpenSubreport(string subreportName)
        {
            return m_Subreports[subreportName];
        }

        /// <summary>
        /// 绑定报表的数据表（取代之前绑定的表）。
        /// </summary>
        public void SetDataSource(DataTable dataTable)
        {
            m_DataSource = new DataTable[] { dataTable };
        }

        /// <summary>
        /// 绑定报表的数据集：其中每张表（取代之前绑定的表）。
        /// </summary>
        public void SetDataSource(DataSet dataSet)
        {
            m_DataSource = new DataTable[dataSet.Tables.Count];
            dataSet.Tables.CopyTo(m_DataSource, 0);
        }

        /// <summary>
        /// 设置参数值；参数不存在时抛出异常。
        /// </summary>
        public void SetParameterValue(string name, object val)
        {
            m_DataDefinition.ParameterFields[name].Value = val;
        }

        /// <summary>
        /// 把报表作为 UTF-8 文本写入文件（代替 PDF）。
        /// </summary>
        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            // formatType is not read, so every format gives the same text file, whereas Crystal
            // Reports writes the file in the format asked for.
            File.WriteAllBytes(fileName, Encoding.UTF8.GetBytes(ToText()));
        }

        /// <summary>
        /// 把报表作为 UTF-8 文本导出到内存流（代替 PDF）。
        /// </summary>
        public Stream ExportToStream(ExportFormatType formatType)
        {
            // Here too formatType is not read and the stream holds the same text for every format,
            // whereas Crystal Reports returns the export in the format asked for.
            return new MemoryStream(Encoding.UTF8.GetBytes(ToText()));
        }

        /// <summary>
        /// 从程序集的嵌入资源 prefix + viewName 读入报表视图，子报表的视图在同一前缀下。
        /// </summary>
        internal void LoadView(Assembly assembly, string prefix, string viewName)
        {
            m_ViewName = viewName;
            Stream stream = assembly.GetManifestResourceStream(prefix + viewName);
            if (stream == null) throw new FileNotFoundException("找不到报表视图资源 " + prefix + viewName);
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    int colon = line.IndexOf(':');
                    string kind = colon < 0 ? line : line.Substring(0, colon).Trim();
                    string[] args = line.Substring(colon + 1).Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (colon < 0 || args.Length != (kind == "object" ? 2 : 1))
                        throw new FormatException("报表视图 " + viewName + " 的行无法识别: " + line);
                    switch (kind)
                    {
                        case "section":
                            m_ReportDefinition.Sections.Add(args[0], new Section());
                            break;
                        case "parameter":
                            m_DataDefinition.ParameterFields.Add(args[0], new ParameterFieldDefinition(args[0]));
                            break;
                        case "formula":
                            m_DataDefinition.FormulaFields.Add(args[0], new FormulaFieldDefinition());
                            break;
                        case "object":
                            m_ReportDefinition.ReportObjects.Add(args[0], CreateReportObject(args[1], viewName));
                            break;
                        case "subreport":
                            ReportDocument subreport = new ReportDocument();
                            subreport.LoadView(assembly, prefix, args[0]);
                            m_Subreports.Add(args[0], subreport);
                            break;
                        default:
                            throw new FormatException("报表视图 " + viewName + " 的行无法识别: " + line);
                    }
                }
            }
        }

        private static ReportObject CreateReportObject(string kind, string viewName)
        {
            switch (kind)
            {
                case "field": return new FieldObject();
                case "box": return new BoxObject();
                case "text": return new TextObject();
                default: throw new FormatException("报表视图 " + viewName + " 中的对象种类无法识别: " + kind);
            }
        }

        /// <summary>
        /// 报表的文本形式：参数值、公式文本、绑定的数据表，再依次是各子报表。
        /// </summary>
        internal string ToText()
        {
            StringBuilder text = new StringBuilder();
            AppendText(text, "report");
            return text.ToString();
        }

        private void AppendText(StringBuilder text, string kind)
        {
            text.AppendLine(kind + ": " + m_ViewName);
            ReportItems<ParameterFieldDefinition> parameters = m_DataDefinition.ParameterFields;
            for (int i = 0; i < parameters.Items.Count; i++)
                text.AppendLine("parameter: " + parameters.Names[i] + " = " + Convert.ToString(parameters.Items[i].Value));
            ReportItems<FormulaFieldDefinition> formulas = m_DataDefinition.FormulaFields;
            for (int i = 0; i < formulas.Items.Count; i++)
                text.AppendLine("formula: " + formulas.Names[i] + " = " + formulas.Items[i].Text);
            foreach (DataTable table in m_DataSource)
            {
                if (table == null) continue;
                text.AppendLine("table: " + table.TableName);
                string[] cells = new string[table.Columns.Count];
                for (int c = 0; c < cells.Length; c++) cells[c] = table.Columns[c].ColumnName;
                text.AppendLine(string.Join("\t", cells));
                foreach (DataRow row in table.Rows)
                {
                    // 图片等二进制单元格写作其字节数。
                    for (int c = 0; c < cells.Length; c++) cells[c] = row[c] is byte[] ? ((byte[])row[c]).Length + " bytes" : Convert.ToString(row[c]);
                    text.AppendLine(string.Join("\t", cells));
                }
            }
            foreach (ReportDocument subreport in m_Subreports.Items)
                subreport.AppendText(text, "subreport");
        }
    }

    /// <summary>
    /// 类型化报表的基类：构造时从报表类所在程序集的嵌入资源读入视图。
    /// NewGenerator 为 true 时资源名为 FullResourceName，否则为报表类的命名空间加 ResourceName。
    /// </summary>
    public class ReportClass : ReportDocument
    {
        public ReportClass()
        {
            string prefix = NewGenerator
                ? FullResourceName.Substring(0, FullResourceName.Length - ResourceName.Length)
                : GetType().Namespace + ".";
            LoadView(GetType().Assembly, prefix, ResourceName);
        }

        public virtual string ResourceName { get; set; }

        public virtual bool NewGenerator { get; set; }

        public virtual string FullResourceName { get; set; }
    }
}
