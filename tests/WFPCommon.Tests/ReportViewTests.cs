/*
 * Creates each cached report wrapper and checks that it yields its typed report with its sections
 * and objects loaded. The dynamic report is also exported to PDF after a formula is set, and the
 * formula text must appear in the exported bytes.
 */
using System.IO;
using System.Text;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using IXVOTEC.MSRP.WFPCommon.WFPReport;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class ReportViewTests
    {
        [Fact]
        public void CachedReportsCreateReportsLoadedFromTheirViews()
        {
            WFPReportDynamicGuiValue dynamicReport = Assert.IsType<WFPReportDynamicGuiValue>(new CachedWFPReportDynamicGuiValue().CreateReport());
            Assert.NotNull(dynamicReport.Section5);
            Assert.IsType<BoxObject>(dynamicReport.ReportDefinition.ReportObjects["Box6"]);
            dynamicReport.DataDefinition.FormulaFields["DynamicGuiValue1"].Text = "'V30'";
            // The export comes back as a MemoryStream, whose bytes are read as UTF-8.
            string exported = Encoding.UTF8.GetString(((MemoryStream)dynamicReport.ExportToStream(ExportFormatType.PortableDocFormat)).ToArray());
            Assert.Contains("'V30'", exported);

            WFPReportSubCross crossReport = Assert.IsType<WFPReportSubCross>(new CachedWFPReportSubCross().CreateReport());
            Assert.NotNull(crossReport.Section5);
        }
    }
}
