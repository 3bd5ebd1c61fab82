// Stand-in for SAP Crystal Reports: CrystalReportViewer of CrystalDecisions.Windows.Forms.
// It shows the report as the same text its export writes, in a read-only text box.
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    /// <summary>
    /// 报表浏览控件：显示 ReportSource 报表的文本形式。
    /// </summary>
    public class CrystalReportViewer : Control
    {
        private readonly TextBox m_ReportText = new TextBox();
        private object m_ReportSource;

        public CrystalReportViewer()
        {
            m_ReportText.Multiline = true;
            m_ReportText.ReadOnly = true;
            m_ReportText.WordWrap = false;
            m_ReportText.ScrollBars = ScrollBars.Both;
            m_ReportText.Dock = DockStyle.Fill;
            Controls.Add(m_ReportText);
        }

        public int ActiveViewIndex { get; set; }

        public BorderStyle BorderStyle
        {
            get { return m_ReportText.BorderStyle; }
            set { m_ReportText.BorderStyle = value; }
        }

        public bool DisplayGroupTree { get; set; }

        public bool EnableDrillDown { get; set; }

        public string SelectionFormula { get; set; }

        public bool ShowRefreshButton { get; set; }

        public bool ShowTextSearchButton { get; set; }

        public string ViewTimeSelectionFormula { get; set; }

        /// <summary>
        /// 要显示的报表（ReportDocument）。
        /// </summary>
        public object ReportSource
        {
            get { return m_ReportSource; }
            set
            {
                m_ReportSource = value;
                ReportDocument report = value as ReportDocument;
                // A source that is not a ReportDocument, such as a report file path, leaves the
                // box empty here, whereas Crystal Reports loads and shows a report given by its
                // path.
                m_ReportText.Text = report == null ? "" : report.ToText();
            }
        }
    }
}
