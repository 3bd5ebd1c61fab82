// Stand-in for SAP Crystal Reports: the parts of a report's definition (sections, report objects,
// formula and parameter fields) in CrystalDecisions.CrystalReports.Engine that the project's code uses.
using System;
using System.Collections.Generic;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// 报表视图中按名称或位置取用的一组元素；名称不存在时抛出异常。
    /// </summary>
    public class ReportItems<T>
    {
        private readonly string m_Kind;
        internal readonly List<string> Names = new List<string>();
        internal readonly List<T> Items = new List<T>();

        internal ReportItems(string kind)
        {
            m_Kind = kind;
        }

        internal void Add(string name, T item)
        {
            Names.Add(name);
            Items.Add(item);
        }

        public T this[int index]
        {
            get { return Items[index]; }
        }

        public T this[string name]
        {
            get
            {
                int index = Names.IndexOf(name);
                if (index < 0) throw new ArgumentException("报表中没有名为 \"" + name + "\" 的" + m_Kind, "name");
                return Items[index];
            }
        }
    }

    /// <summary>
    /// 报表的版面定义：节和报表对象。
    /// </summary>
    public class ReportDefinition
    {
        private readonly ReportItems<Section> m_Sections = new ReportItems<Section>("节");
        private readonly ReportItems<ReportObject> m_ReportObjects = new ReportItems<ReportObject>("报表对象");

        public ReportItems<Section> Sections
        {
            get { return m_Sections; }
        }

        public ReportItems<ReportObject> ReportObjects
        {
            get { return m_ReportObjects; }
        }
    }

    /// <summary>
    /// 报表的数据定义：公式字段和参数字段。
    /// </summary>
    public class DataDefinition
    {
        private readonly ReportItems<FormulaFieldDefinition> m_FormulaFields = new ReportItems<FormulaFieldDefinition>("公式字段");
        private readonly ReportItems<ParameterFieldDefinition> m_ParameterFields = new ReportItems<ParameterFieldDefinition>("参数字段");

        public ReportItems<FormulaFieldDefinition> FormulaFields
        {
            get { return m_FormulaFields; }
        }

        public ReportItems<ParameterFieldDefinition> ParameterFields
        {
            get { return m_ParameterFields; }
        }
    }

    /// <summary>
    /// 报表的一节。
    /// </summary>
    public class Section
    {
    }

    /// <summary>
    /// 公式字段，保存其公式文本。
    /// </summary>
    public class FormulaFieldDefinition
    {
        public string Text { get; set; } = "";
    }

    /// <summary>
    /// 参数字段，保存其当前值。
    /// </summary>
    public class ParameterFieldDefinition
    {
        internal ParameterFieldDefinition(string name)
        {
            ParameterFieldName = name;
        }

        public string ParameterFieldName { get; }

        internal object Value;
    }

    /// <summary>
    /// 报表对象的格式。
    /// </summary>
    public class ObjectFormat
    {
        /// <summary>
        /// These two values are only stored and nothing here reads them, whereas Crystal Reports
        /// aligns the object by HorizontalAlignment and hides it when EnableSuppress is true.
        /// </summary>
        public Alignment HorizontalAlignment { get; set; }
        public bool EnableSuppress { get; set; }
    }

    /// <summary>
    /// 报表对象的边框。
    /// </summary>
    public class Border
    {
        public LineStyle TopLineStyle { get; set; }
    }

    /// <summary>
    /// 报表对象（字段、框、文本），保存其位置和格式。
    /// </summary>
    public abstract class ReportObject
    {
        private readonly ObjectFormat m_ObjectFormat = new ObjectFormat();
        private readonly Border m_Border = new Border();

        public ObjectFormat ObjectFormat
        {
            get { return m_ObjectFormat; }
        }

        public Border Border
        {
            get { return m_Border; }
        }

        /// <summary>
        /// Position and size are only stored and the report's text form leaves them out, whereas
        /// Crystal Reports places and sizes the object by them when it renders the report.
        /// </summary>
        public int Top { get; set; }
        public int Left { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    /// <summary>
    /// 字段对象。
    /// </summary>
    public class FieldObject : ReportObject
    {
    }

    /// <summary>
    /// 框对象。
    /// </summary>
    public class BoxObject : ReportObject
    {
        public int Right { get; set; }
        public int Bottom { get; set; }
        public int LineThickness { get; set; }
        public LineStyle LineStyle { get; set; }
    }

    /// <summary>
    /// 文本对象。
    /// </summary>
    public class TextObject : ReportObject
    {
    }
}
