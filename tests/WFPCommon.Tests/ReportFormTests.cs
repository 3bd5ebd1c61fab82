/*
 * Renders the seeded prediction through frmCrystalReport and reads each export back as UTF-8 text
 * that lists the report's parameters, formula fields, tables and subreports. The first test checks
 * the bound values and that the PDF file, stream and byte exports carry the same content. The
 * second checks that a form built without a face holds no report and exports nothing.
 */
using System.IO;
using System.Text;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class ReportFormTests : ReportTestData
    {
        [Fact]
        public void ReportFormBindsThePredictionAndExportsIt()
        {
            int siren = SeedReport();
            frmCrystalReport form = new frmCrystalReport(new WFPDugFaceInfo(FaceID), TunnelLayer(), siren, WorkLogID, SerialNum);
            string file = Path.GetTempFileName();
            form.FunExportPdf(file);
            string report = new StreamReader(form.FunExportReportToStream(), Encoding.UTF8).ReadToEnd();

            // The report time is formatted as year, month, day, hour and minute; the other
            // parameters repeat the header values checked in ReportDataTests.
            Assert.Contains("parameter: m_Distance = 12.5\nparameter: mPrewarningNote = 预测突出危险\nparameter: m_ReportMan = 李四\n" +
                "parameter: m_ReportTime = 2024年03月10日 08:30\nparameter: m_Measure = 排放钻孔\nparameter: m_MineCodeCn = A矿1201\n", report);
            Assert.Contains("parameter: m_Caption = 工作面突出危险性预警结果报告单\nparameter: m_BoreNameImg = 效检钻孔布置图\n", report);
            // Each bore row joins its indicator name and value with a colon.
            Assert.Contains("table: BoreContent\nBoreName\tBoreContent\n1\t钻孔瓦斯涌出初速度(L/min):4.2\n2\t钻孔瓦斯涌出初速度(L/min):3.1\n", report);
            // The image table holds the saved bore sketch, so its byte count must equal the size
            // of that file on disk.
            Assert.Contains("table: Image\nImage\n" + new FileInfo(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Temp", "Temp.bmp")).Length + " bytes\n", report);
            Assert.Contains("subreport: msrpwwfreportsubbaseinfo.rpt\ntable: CoalLayerDetail\nCnName\tValue\tGroupName\n工作面煤厚(m)：\t2.4\tZhM\n瓦斯压力(MPa)：\t0.74\tZhM\n" +
                "地质构造：\t有构造\tZhD\n\t无断层\tZhD\n区域措施效果：\t2.5\tZhW\n\t0.3%\tZhW\n", report);
            Assert.Contains("subreport: mycrossreport.rpt\ntable: BoreDepth\n钻孔ID\t钻孔孔号\t钻孔深度\t指标ID\t指标中文名称\t指标值\n1\t1\t2\t5\tS(kg/m)\t2.1\n", report);
            Assert.Contains("table: BoreMaxValue\n指标名称\t指标值\t临界值\n瓦斯压力\t0.74\t\n", report);
            Assert.Contains("S(kg/m)\t6.6\t6\n", report);
            // History crosstab: a date column, then a name and value pair per indicator group.
            Assert.Contains("formula: DataTime = {RoundData.预测时间}\ntable: \n预测时间\t1\t1Value\t2\t2Value\n" +
                "2024-03-01\t钻孔瓦斯涌出初速度(L/min)\t1\tS(kg/m)\t5\n", report);
            // With one dynamic indicator, only the first formula points at a column and the second
            // stays empty.
            Assert.Contains("formula: DynamicGuiValue1 = {DynamicGuiValue.DynamicValue1}\nformula: DynamicGuiValue2 = \n", report);
            Assert.Contains("table: DynamicGuiValue\nDynamicValue1\nK值:3.46\n", report);
            // Three history rows: the caption moves down by one row of two date groups.
            Assert.Equal(800, form.CurMainWFPReport.ReportDefinition.ReportObjects["TextHistory"].Top);
            Assert.Equal(report, File.ReadAllText(file));
            Assert.Equal(report, Encoding.UTF8.GetString(form.FunExportReportToBlod()));
            File.Delete(file);
        }

        [Fact]
        public void AFormWithoutReportExportsNothing()
        {
            // A null face and layer leave CurMainWFPReport null.
            frmCrystalReport form = new frmCrystalReport(null, null, 1, WorkLogID, SerialNum);
            string file = Path.Combine(Path.GetTempPath(), "wfp-no-report.pdf");
            form.FunExportPdf(file);

            Assert.Null(form.CurMainWFPReport);
            Assert.False(File.Exists(file));
            // The stream export falls back to Stream.Null and the byte export to null.
            Assert.Same(Stream.Null, form.FunExportReportToStream());
            Assert.Null(form.FunExportReportToBlod());
        }
    }
}
