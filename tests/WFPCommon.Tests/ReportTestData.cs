/*
 * Builds the shared fixture of the report tests on DatabaseTest's Sql and Scalar helpers.
 * SeedReport writes the rows in dependency order, then chains the private helpers: each Master
 * call returns the id of the prediction it wrote, and Detail attaches indicator values to that id.
 * Rows flattens a table for string comparison, and TunnelLayer gives the tunnel feature that the
 * seeded face points at.
 */
using System;
using System.Data;
using System.Linq;
using ESRI.ArcGIS.Carto;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    /// <summary>
    /// Base of the report tests: a dug face with its log, two bores of group 1, a survey header,
    /// six indicators, three earlier predictions (and three later ones of another face) and the
    /// siren + forecast result to report, and the design tunnel layer of the face.
    /// </summary>
    public abstract class ReportTestData : DatabaseTest
    {
        /// <summary>
        /// Face of every seeded row unless another code is passed to Master.
        /// </summary>
        protected const string FaceID = "J0000001";
        /// <summary>
        /// Written as the DugLogID of the face log and as the log of every survey, bore and
        /// prediction row.
        /// </summary>
        protected const int WorkLogID = 5;
        /// <summary>
        /// Serial of the reported siren and forecast rows; the history predictions use serials 1 to
        /// 3.
        /// </summary>
        protected const int SerialNum = 7;

        /// <summary>
        /// Puts the rows in; returns the PreMasterID of the siren result to report.
        /// </summary>
        protected static int SeedReport()
        {
            Sql("INSERT INTO CM_BaseMineResource (MineCode, MineName) VALUES ('M1', @p0)", "A矿");
            Sql("INSERT INTO E_E_WORKFACE (FaceID, FaceName, FaceType, MineCode, State, IsOutburstFace) VALUES (@p0, '1201', 1, 'M1', 0, 1)", FaceID);
            // DesignTunID 1 ties the face to feature 1 of TunnelLayer.
            Sql("INSERT INTO WFPToPlanDugWorkFace (DugFaceID, DugFaceName, MineCode, ToCoalCode, DugFaceType, DesignTunID, DesignTunName, BasePointX, BasePointY, BasePointZ," +
                " DirectionX, DirectionY, DirectionZ, DugDirection, IsFinish, OperatorID) VALUES (@p0, '1201', 'M1', 'C3', 1, 1, 'T1', 0, 0, 0, 100, 0, 0, 0, 0, 'u1')", FaceID);
            Sql("INSERT INTO WFPDugFaceLog (DugLogID, DugFaceID, DugDate, DugClassID, TotalLength) VALUES (@p0, @p1, GETDATE(), 1, 20)", WorkLogID, FaceID);
            Sql("INSERT INTO BASEPERSONINFO (LoginID, Name) VALUES ('u1', @p0)", "张三");
            // Group-1 survey of log 5; its distance, gauger, measures, coal thickness, Ch4Instance
            // and Geography are what the header and indicator tables show.
            Sql("INSERT INTO BOREPARAMETER (FaceID, OperationLogID, GroupID, BoreUseType, GaugerName, DistanceToRefPoint, OperatorID, WFMeasures, WorkFaceCoalThickness," +
                " Ch4Instance, Geography) VALUES (@p0, @p1, 1, 1, @p2, 12.5, 'u1', @p3, 2.4, '0.3%', @p4)", FaceID, WorkLogID, "李四", "排放钻孔", "无断层");
            for (int bore = 1; bore <= 2; bore++)
            {
                // Bore id and number are both the loop index, and BoreWZ1 is -0.5 for bore 1 and
                // 0.5 for bore 2.
                Sql("INSERT INTO WFP_BoreUseMagement (BoreID, BoreName, BoreDate, OperationLogID, FaceID, GroupNum, BoreNum, BoreUseType, BoreJJ, BoreJJDirection, BoreWZ1," +
                    " BoreWZ3, BoreDepth, ViewPoint) VALUES (@p0, @p1, GETDATE(), @p2, @p3, 1, @p0, 1, 0, 0, @p4, 1.5, 8, 0)", bore, bore + "#", WorkLogID, FaceID, bore - 1.5);
            }
            // GuiID, ChName, EnName, unit, PropertyType, DimensionType, PhysicsType, DestineFuncName
            object[][] guis =
            {
                new object[] { 1, "瓦斯压力", "P", "MPa", 0, 0, 0, null },
                new object[] { 2, "地质构造", "GZ", null, 1, 0, 1, null },
                new object[] { 3, "区域措施效果", "QY", null, 0, 0, 2, null },
                new object[] { 4, "钻孔瓦斯涌出初速度", "qInitial", "L/min", 0, 1, 0, null },
                new object[] { 5, "钻屑量", "S", "kg/m", 0, 2, 0, null },
                new object[] { 6, "K值", "KV", null, 0, 0, 0, "GetWorkFaceKVValue" },
            };
            foreach (object[] gui in guis)
            {
                Sql("INSERT INTO WFP_BaseGuiInfo (GuiID, ChName, EnName, GuiUnit, EffectType, PurposeType, PropertyType, DimensionType, PhysicsType, IsDirectPrewarning," +
                    " GuiProcessType, InputType, IsInputVisible, IsOutputVisible, DestineFuncName, ProcessPRI, IsUsed, DefPerson, DefTime)" +
                    " VALUES (@p0, @p1, @p2, @p3, 0, 1, @p4, @p5, @p6, 0, 0, 0, 1, 1, @p7, @p0, 1, 'u1', GETDATE())", gui);
                // Qualitative indicators (property type 1) are bound through the sheet join table;
                // the others get a calculation set whose QunID equals their GuiID, plus a QUNYA
                // binding.
                Sql((int)gui[4] == 1 ? "INSERT INTO E_T_FACEANDSHEETJOINTABLE (FaceID, GuiID, IsUsed) VALUES (@p0, @p1, 1)"
                    : "INSERT INTO WFP_CalcValueForMSingleSet (FaceID, GuiID, QunID, IsUsed) VALUES (@p0, @p1, @p1, 1);" +
                      "INSERT INTO E_T_QUNYAJOINTABLE (FaceID, GuiID, IsUsed, IsSheetInput) VALUES (@p0, @p1, 1, 0)", FaceID, gui[0]);
            }
            // Critical value 6 with '>=' for QunID 5, the calculation set of indicator 5.
            Sql("INSERT INTO WFP_WorkFaceCommonParam (QunID, GuiID, QunValue, CompSign, IsUsed, DefTime) VALUES (5, 5, 6, '>=', 1, GETDATE())");
            Sql("INSERT INTO T_SaftyEva_QulGuiValueInfo (QulID, GuiID, QulName, QulValue, IsUsed) VALUES (1, 2, @p0, 1, 1), (2, 2, @p1, 0, 1)", "有构造", "无构造");

            for (int day = 1; day <= 3; day++)
            {
                // Day d gives a prediction of serial d on 1 March plus d-1 days, with initial
                // speed d for bore 1 and S 4+d at depth 2 of bore 1; day 2 thus gives 2 and 6.
                int history = Master(day, 1, 0, new DateTime(2024, 3, day), null);
                Detail(history, 4, 1, null, 1, day);
                Detail(history, 5, 1, 2, 2, 4 + day);
                // A master of J0000002 three days later, without details, which must not appear in
                // this face's history.
                Master(day, 1, 0, new DateTime(2024, 3, 3 + day), null, "J0000002");
            }
            // The siren result (use type 1, grade 2) and the forecast result (use type 2, grade 1)
            // share serial, log and time; only the siren id is kept, and only that row gets
            // details.
            int siren = Master(SerialNum, 1, 2, new DateTime(2024, 3, 10, 8, 30, 0), null);
            Master(SerialNum, 2, 1, new DateTime(2024, 3, 10, 8, 30, 0), "预测突出危险");
            // Dimension 0 holds the face values: gas pressure, list value 1, region effect and the
            // K value.
            Detail(siren, 1, null, null, 0, 0.74);
            Detail(siren, 2, null, null, 0, 1);
            Detail(siren, 3, null, null, 0, 2.5);
            Detail(siren, 6, null, null, 0, 3.456);
            // Dimension 1 holds values per bore, and dimension 2 values per bore and depth.
            Detail(siren, 4, 1, null, 1, 4.2);
            Detail(siren, 4, 2, null, 1, 3.1);
            Detail(siren, 5, 1, 2, 2, 2.1);
            Detail(siren, 5, 1, 4, 2, 6.6);
            Detail(siren, 5, 2, 2, 2, 3.3);
            return siren;
        }

        private static int Master(int serial, int useType, int grade, DateTime time, string descript, string faceID = FaceID)
        {
            // PreDate, GuiGatherTime and RcdTime all take the given time.
            Sql("INSERT INTO WFP_WorkFaceMasterPrewarningResult (SerialNum, FaceID, WorkLogID, PreDate, WorkClassID, PreStepType, PreUseType, GuiGatherTime, PreSynGrade," +
                " RcdTime, PreBurstType, PreDescript) VALUES (@p0, @p1, @p2, @p3, 1, 0, @p4, @p3, @p5, @p3, 1, @p6)", serial, faceID, WorkLogID, time, useType, grade, descript);
            // The new row's id is read back as the largest PreMasterID, so seeding must write one
            // master at a time.
            return Convert.ToInt32(Scalar("SELECT MAX(PreMasterID) FROM WFP_WorkFaceMasterPrewarningResult"));
        }

        private static void Detail(int preMasterID, int guiID, int? boreID, int? depth, int dimension, double value)
        {
            // Source and destination value both get the given value.
            Sql("INSERT INTO WFP_PreMasterGuicalcValueSet (PreMasterID, GuiID, BoreID, BoreDepth, DimensionType, GuiSrcValue, GuiDestValue, PreDetailGrade, RcdTime)" +
                " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p5, 0, GETDATE())", preMasterID, guiID, boreID, depth, dimension, value);
        }

        /// <summary>
        /// The rows of a table, each as its cells joined by '|'.
        /// </summary>
        protected static string[] Rows(DataTable table)
        {
            // Null cells come back as DBNull and join as empty strings, which gives the trailing
            // '|' of a maximum row without a critical value.
            return table.Rows.Cast<DataRow>().Select(row => string.Join("|", row.ItemArray)).ToArray();
        }

        /// <summary>
        /// The design tunnel layer: feature 1 (the face's DesignTunID) is 4 wide, 3 high, rectangular.
        /// </summary>
        protected static IFeatureLayer TunnelLayer()
        {
            return BoreTestData.TunnelLayer(4, 3, enumCroshape.Rectangle);
        }
    }
}
