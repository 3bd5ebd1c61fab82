/*
 * Checks what WFPReportData reads from the database for one dug face and one prediction: the
 * header names, the forecast and siren results, the survey header, the indicator tables, the
 * history of earlier predictions and the saved bore sketch. Most tests seed through SeedReport and
 * pass its siren PreMasterID with WorkLogID and SerialNum, so each expected value traces back to a
 * row written in ReportTestData. One test runs without seeded rows to pin the defaults. The last
 * two cover WFPReportGeneralInfo and BaseGuiInfoForDateInput on their own few rows.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXVOTEC.MSRP.MetadataLib;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class ReportDataTests : ReportTestData
    {
        [Fact]
        public void HeaderFactsComeFromTheMineTheResultPairAndTheSurvey()
        {
            int siren = SeedReport();
            WFPReportData data = new WFPReportData(new WFPDugFaceInfo(FaceID), TunnelLayer(), siren, WorkLogID, SerialNum);
            string forecast, prewarning, descript;
            DateTime date;
            data.GetPrewarningResult(out forecast, out prewarning, out descript, out date);
            WFPReportGeneralInfo general = data.ExportWFPGeneralInfo();

            // Mine name 'A矿' from CM_BaseMineResource followed by face name '1201'; with no mine
            // row, as in the defaults test, only the face name is left.
            Assert.Equal("A矿1201", data.GetCoalAndWFName());
            // The forecast grade comes from the use-type 2 row (grade 1) and the prewarning grade
            // from the siren row (use type 1, grade 2); both rows carry the same time.
            Assert.Equal(WFPDataType.GetForecastGradeDescript(EnumForecastSynGrade.SYN1), forecast);
            Assert.Equal(WFPDataType.GetSirenGradeDescript(EnumSirenSynGrade.SYN2), prewarning);
            Assert.Equal("预测突出危险", descript);
            Assert.Equal(new DateTime(2024, 3, 10, 8, 30, 0), date);
            // Survey header from the group-1 BOREPARAMETER row of this face and log; its
            // BoreUseType 1 reads back as EffectProve.
            Assert.Equal(new object[] { "李四", 12.5, "排放钻孔", EnumBoreUseType.EffectProve },
                new object[] { general.GaugerName, general.DistanceToRefPoint, general.WFMessures, general.EnumBoreUseType });
        }

        [Fact]
        public void IndicatorTablesListTheFaceValuesOfThePrediction()
        {
            int siren = SeedReport();
            WFPReportData data = new WFPReportData(new WFPDugFaceInfo(FaceID), TunnelLayer(), siren, WorkLogID, SerialNum);
            DataTable bores, maxima;
            // One call fills three tables: the per-depth rows are returned, and the per-bore rows
            // and per-indicator maxima come back through out parameters.
            DataTable depths = data.ExportBoreDepthGuiInfoToDataTable(out bores, out maxima);

            // The monitored K value is left out of the dynamic list; list codes show their item name.
            Assert.Equal(new[] { "工作面煤厚(m)：|2.4", "瓦斯压力(MPa)：|0.74" }, Rows(data.ExportWorkFaceZhMGuiInfoToDataTable()));
            // Indicator 2 is qualitative, so its value 1 shows as the list item whose QulValue is
            // 1; the second row is the survey's Geography text, with no caption.
            Assert.Equal(new[] { "地质构造：|有构造", "|无断层" }, Rows(data.ExportWorkFaceZhDGuiInfoToDataTable()));
            // Physics-type-2 indicators, followed by the survey's Ch4Instance text.
            Assert.Equal(new[] { "区域措施效果：|2.5", "|0.3%" }, Rows(data.ExportWorkFaceZhWGuiInfoToDataTable()));
            // Columns are bore id, bore number, depth, indicator id, name with unit and value;
            // only dimension-2 details appear here.
            Assert.Equal(new[] { "1|1|2|5|S(kg/m)|2.1", "1|1|4|5|S(kg/m)|6.6", "2|2|2|5|S(kg/m)|3.3" }, Rows(depths));
            Assert.Equal(new[] { "1|1|钻孔瓦斯涌出初速度(L/min)|4.2", "2|2|钻孔瓦斯涌出初速度(L/min)|3.1" }, Rows(bores));
            // Name, largest value, critical value: 4.2 is the larger of 4.2 and 3.1, and 6.6 the
            // largest of 2.1, 6.6 and 3.3. Only S has a critical value (6), so the other rows end
            // in an empty cell, and the qualitative indicator is absent.
            Assert.Equal(new[] { "瓦斯压力|0.74|", "区域措施效果|2.5|", "钻孔瓦斯涌出初速度|4.2|", "S(kg/m)|6.6|6", "K值|3.456|" }, Rows(maxima));
            // Two rows per earlier prediction of this face, in date order; the reported prediction
            // and the masters of J0000002 add nothing.
            Assert.Equal(new[] { "2024-03-01|钻孔瓦斯涌出初速度(L/min)|1", "2024-03-01|S(kg/m)|5", "2024-03-02|钻孔瓦斯涌出初速度(L/min)|2",
                "2024-03-02|S(kg/m)|6", "2024-03-03|钻孔瓦斯涌出初速度(L/min)|3", "2024-03-03|S(kg/m)|7" }, Rows(data.ExportHistoryDataToDataTable()));
            // The K value 3.456 is shown rounded to two places.
            Assert.Equal(new[] { "K值|3.46" }, Rows(data.ExportDynamicGuiValueDataTable()));
        }

        [Fact]
        public void BoreSketchIsSavedToTheTempFolder()
        {
            int siren = SeedReport();
            WFPReportData data = new WFPReportData(new WFPDugFaceInfo(FaceID), TunnelLayer(), siren, WorkLogID, SerialNum);
            string file = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp", "Temp.bmp");
            // Written and read through System.Drawing, as the library writes it.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            // A 1x1 image is written first, so the 250x250 size below can only come from
            // LoadBoreSketchToLocal overwriting the same file.
            new Bitmap(1, 1).Save(file);
            data.LoadBoreSketchToLocal();
            using (Bitmap sketch = new Bitmap(file))
            {
                Assert.Equal(new Size(250, 250), sketch.Size);
            }
        }

        [Fact]
        public void APredictionWithoutRowsGivesTheDefaults()
        {
            WorkFaceBaseInfo face = new WFPWorkFaceBaseInfo(FaceID, EnumWorkFaceType.掘进工作面, "1201", "M1", DateTime.Now, "C3", "", EnumWorkFaceState.Working, "u1", DateTime.Now);
            // Nothing is seeded, so PreMasterID 1 matches no master row.
            WFPReportData data = new WFPReportData(face, TunnelLayer(), 1, WorkLogID, SerialNum);
            string forecast, siren, descript;
            DateTime date;
            data.GetPrewarningResult(out forecast, out siren, out descript, out date);

            Assert.Equal("1201", data.GetCoalAndWFName());
            // Every result falls back to '无' and the time to DateTime.MinValue.
            Assert.Equal(new object[] { "无", "无", "无", DateTime.MinValue }, new object[] { forecast, siren, descript, date });
            // With no survey row, GeneralRID is -1 and the bore use type keeps its default.
            Assert.Equal(-1, data.ExportWFPGeneralInfo().GeneralRID);
            Assert.Equal(EnumBoreUseType.线上进行特征参数测试, data.ExportWFPGeneralInfo().EnumBoreUseType);
            Assert.Empty(data.ExportHistoryDataToDataTable().Rows);
        }

        [Fact]
        public void SurveyHeaderIsTheLatestOrTheGivenGroupsRow()
        {
            Sql("INSERT INTO BASEPERSONINFO (LoginID, Name) VALUES ('u1', @p0)", "张三");
            // Group 2, use type 1, operator u2, who has no BASEPERSONINFO row.
            Sql("INSERT INTO BOREPARAMETER (FaceID, OperationLogID, GroupID, BoreUseType, GaugerName, OperatorID, RcdTime) VALUES (@p0, 5, 2, 1, 'B', 'u2', '2024-03-01')", FaceID);
            Sql("INSERT INTO BOREPARAMETER (FaceID, OperationLogID, GroupID, BoreUseType, GaugerName, OperatorID, RcdTime) VALUES (@p0, 5, 1, 0, 'A', 'u1', '2024-03-02')", FaceID);

            WFPReportGeneralInfo latest = new WFPReportGeneralInfo(FaceID);
            WFPReportGeneralInfo group = new WFPReportGeneralInfo(FaceID, 5, 2, EnumBoreUseType.EffectProve);

            // The face-only constructor takes the row with the latest RcdTime; the operator name
            // is looked up from OperatorID u1, and use type 0 reads back as EnmuBoreTypeStart.
            Assert.Equal(new object[] { "A", "张三", EnumBoreUseType.EnmuBoreTypeStart, new DateTime(2024, 3, 2) },
                new object[] { latest.GaugerName, latest.OperatorName, latest.EnumBoreUseType, latest.RcdTime });
            // Selecting log 5, group 2 and a use type gives the other row; its operator has no
            // person row, so the name is empty.
            Assert.Equal(new object[] { "B", "" }, new object[] { group.GaugerName, group.OperatorName });
        }

        [Fact]
        public void InputTypeAndListItemsFollowTheIndicatorKind()
        {
            Sql("INSERT INTO T_SaftyEva_QulGuiValueInfo (QulID, GuiID, QulName, QulValue, IsUsed) VALUES (1, 2, @p0, 1, 1), (2, 2, @p1, 0, 1)", "有构造", "无构造");
            BaseGuiInfoForDateInput list = new BaseGuiInfoForDateInput(2, "地质构造", EnumGuiPropertyType.定性指标, EnumGuiInputType.直接键入);
            ComboBox box = new ComboBox();
            box.Items.Add("旧");
            // The existing item is dropped, leaving only the two list items.
            list.AddCboItems(box);

            // The control depends on property and input type together: a plain indicator stays a
            // text box even with drop-down input, a coal-ball indicator is a text box with Tezheng
            // input and a combo box with direct input, and the qualitative one is a combo box.
            Assert.Equal(EnumGuiDateInpuType.TextBox, new BaseGuiInfoForDateInput(1, "", EnumGuiPropertyType.Normal, EnumGuiInputType.下拉框).GuiDateInpuType);
            Assert.Equal(EnumGuiDateInpuType.TextBox, new BaseGuiInfoForDateInput(1, "", EnumGuiPropertyType.CoalBallIndex, EnumGuiInputType.Tezheng).GuiDateInpuType);
            Assert.Equal(EnumGuiDateInpuType.ComboBox, new BaseGuiInfoForDateInput(1, "", EnumGuiPropertyType.CoalBallIndex, EnumGuiInputType.直接键入).GuiDateInpuType);
            Assert.Equal(EnumGuiDateInpuType.ComboBox, list.GuiDateInpuType);
            Assert.Equal(new[] { "无构造", "有构造" }, box.Items.Cast<string>().OrderBy(item => item));
            // Unknown item text maps to 0 and an unknown value to an empty string.
            Assert.Equal(new object[] { 1, 0, "无构造", "" },
                new object[] { list.GetValueFromCboItem("有构造"), list.GetValueFromCboItem("未知"), list.GetCboItemStringFromValue(0), list.GetCboItemStringFromValue(5) });
        }
    }
}
