using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.SystemConfig;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class WorkFaceTests : DatabaseTest
    {
        /// <summary>
        /// An indicator row (directly input, used) with its English name, kind, ProcessPRI and function name.
        /// </summary>
        private static void AddGui(int guiID, string enName, EnumGuiPropertyType type, int processPRI, string funcName = null)
        {
            Sql("INSERT INTO WFP_BaseGuiInfo (GuiID, ChName, EnName, EffectType, PurposeType, PropertyType, DimensionType, PhysicsType, IsDirectPrewarning, GuiProcessType, InputType, IsInputVisible, IsOutputVisible, DestineFuncName, ProcessPRI, IsUsed, DefPerson, DefTime) " +
                "VALUES (@p0, @p1, @p1, 0, 4, @p2, 0, 0, 0, 0, 0, 1, 1, @p3, @p4, 1, 'admin', GETDATE())", guiID, enName, (int)type, funcName, processPRI);
        }

        /// <summary>
        /// A quantitative indicator linked to the face.
        /// </summary>
        private static void AddQunGui(string faceID, int guiID, string enName, int processPRI, bool isUsed, string funcName = null)
        {
            AddGui(guiID, enName, EnumGuiPropertyType.emQunGui, processPRI, funcName);
            Sql("INSERT INTO E_T_QUNYAJOINTABLE (FaceID, GuiID, IsUsed, IsSheetInput) VALUES (@p0, @p1, @p2, 1)", faceID, guiID, isUsed);
        }

        private static void AddDugFace(string dugFaceID, int designTunID, double startX, double startY, bool againstDesign = false)
        {
            Sql("INSERT INTO WFPToPlanDugWorkFace (DugFaceID, DugFaceName, MineCode, ToCoalCode, DugFaceType, DesignTunID, DesignTunName, BasePointX, BasePointY, BasePointZ, DirectionX, DirectionY, DirectionZ, DugDirection, IsFinish, OperatorID, Remark) " +
                "VALUES (@p0, '1201掘进', 'M01', '3#', @p1, @p2, '1201运输巷', @p3, @p4, -300, 100, 0, -300, @p5, 0, 'admin', '备注')",
                dugFaceID, (short)(dugFaceID[0] == 'J' ? EnumWorkFaceType.DiggingFace : EnumWorkFaceType.TunnelFace), designTunID, startX, startY, againstDesign);
        }

        private static void AddDugLog(int dugLogID, string dugFaceID, double totalLength)
        {
            Sql("INSERT INTO WFPDugFaceLog (DugLogID, DugFaceID, DugDate, DugClassID, TotalLength) VALUES (@p0, @p1, GETDATE(), 2, @p2)", dugLogID, dugFaceID, totalLength);
        }

        [Fact]
        public void FaceIndicatorsComeQualitativeFirstThenQuantitativeEachInProcessOrder()
        {
            AddGui(1, "QulB", EnumGuiPropertyType.定性指标, 2);
            AddGui(2, "QulA", EnumGuiPropertyType.定性指标, 1);
            Sql("INSERT INTO E_T_FACEANDSHEETJOINTABLE (FaceID, GuiID, IsUsed) VALUES ('F1', 1, 1)");
            Sql("INSERT INTO E_T_FACEANDSHEETJOINTABLE (FaceID, GuiID, IsUsed) VALUES ('F1', 2, 0)");
            AddQunGui("F1", 3, "K1", 5, true);
            AddQunGui("F1", 4, "S", 3, false);
            AddQunGui("F1", 5, "Δh2", 4, true);
            AddQunGui("F2", 6, "q", 1, true);
            WFPWorkFaceBaseInfo face = new WFPWorkFaceBaseInfo("F1", EnumWorkFaceType.CoalFace, "1201", "M01", DateTime.Now, "", "", EnumWorkFaceState.Working, "", DateTime.Now);

            List<WFPGuiBaseInfo> guis = face.GetAllGuiInfo();
            Assert.Equal(new[] { 2, 1, 4, 5, 3 }, guis.Select(gui => gui.GuiID));
            Assert.IsType<QulGuiInfo>(guis[1]);
            Assert.IsType<QunGuiInfo>(guis[2]);
            Assert.Equal(new[] { 1, 5, 3 }, face.GetAllGuiInfo(true).Select(gui => gui.GuiID));
            Assert.Equal(new[] { 2, 4 }, face.GetAllGuiInfo(false).Select(gui => gui.GuiID));
            // K1 and Δh2 are used and input by sheet; S is not used.
            Assert.Equal(3, face.Get2DefaultValueSetting());
            // On F2, K1 and S are used and input by sheet: S has a bit of its own.
            Sql("INSERT INTO E_T_QUNYAJOINTABLE (FaceID, GuiID, IsUsed, IsSheetInput) VALUES ('F2', 3, 1, 1), ('F2', 4, 1, 1)");
            Assert.Equal(5, new WFPWorkFaceBaseInfo("F2", EnumWorkFaceType.CoalFace, "", "M01", DateTime.Now, "", "", EnumWorkFaceState.Working, "", DateTime.Now).Get2DefaultValueSetting());
        }

        [Fact]
        public void FaceCatalogueFiltersActiveAndOutburstFacesSortedByCode()
        {
            Sql("INSERT INTO E_E_WORKFACE (FaceID, FaceName, FaceType, MineCode, State, IsOutburstFace) VALUES ('F2', '二面', 1, 'M01', 0, 1)");
            Sql("INSERT INTO E_E_WORKFACE (FaceID, FaceName, FaceType, MineCode, State, IsOutburstFace) VALUES ('F1', '一面', 0, 'M01', 0, 0)");
            Sql("INSERT INTO E_E_WORKFACE (FaceID, FaceName, FaceType, MineCode, State, IsOutburstFace) VALUES ('F3', '三面', 2, 'M01', 1, 1)");

            SortedList<string, WFPWorkFaceBaseInfo> all = WFPWorkFaceBaseInfo.GetAllWorkFaceBaseInfo(false, false);
            Assert.Equal(new[] { "F1", "F2", "F3" }, all.Keys);
            Assert.Equal("二面", all["F2"].WorkFaceName);
            Assert.Equal(EnumWorkFaceType.TunnelFace, all["F3"].WorkFaceType);
            Assert.Equal(new[] { "F1", "F2" }, WFPWorkFaceBaseInfo.GetAllWorkFaceBaseInfo(true, false).Keys);
            Assert.Equal(new[] { "F2", "F3" }, WFPWorkFaceBaseInfo.GetAllWorkFaceBaseInfo(false, true).Keys);
            Assert.Equal(new[] { "F2" }, WFPWorkFaceBaseInfo.GetAllWorkFaceBaseInfo(true, true).Keys);
        }

        [Fact]
        public void SheetRIDIsTheNewestGroupOfTheFaceLogAndUseType()
        {
            foreach (int[] row in new[] { new[] { 7, 1, 0 }, new[] { 7, 2, 0 }, new[] { 7, 3, 1 }, new[] { 8, 4, 0 } })
                Sql("INSERT INTO BOREPARAMETER (FaceID, OperationLogID, GroupID, BoreUseType) VALUES ('F1', @p0, @p1, @p2)", row[0], row[1], row[2]);
            Func<int, object> ridOfGroup = group => Scalar("SELECT RID FROM BOREPARAMETER WHERE GroupID=@p0", group);

            Assert.Equal(ridOfGroup(2), WFPWorkFaceBaseInfo.GetGuiSheetGeneralRID("F1", 7, EnumBoreUseType.EnmuBoreTypeStart));
            Assert.Equal(ridOfGroup(3), WFPWorkFaceBaseInfo.GetGuiSheetGeneralRID("F1", 7, EnumBoreUseType.EnmuBoreTypeRepair));
            Assert.Equal(ridOfGroup(3), WFPWorkFaceBaseInfo.GetGuiSheetGeneralRID("F1", 7, EnumPrewarningStepType.EffectTest));
            Assert.Equal(-1, WFPWorkFaceBaseInfo.GetGuiSheetGeneralRID("F2", 7, EnumBoreUseType.EnmuBoreTypeStart));
            Assert.Equal(-1, WFPWorkFaceBaseInfo.GetGuiSheetGeneralRID("F1", 9, EnumPrewarningStepType.Prediction));
        }

        [Fact]
        public void CoalAndDugFacesLoadFromTheirTables()
        {
            Sql("INSERT INTO T_WFP_CoalFaceInfo (CoalFaceID, CoalFaceName, MineCode, CoalTeamID, MachineTunID, WindTunID, IsDesert, CoalDate, CroArea, WallType, ToCoal, OperatorID, GolfOID, FaceOID) " +
                "VALUES ('C1', '1301回采', 'M01', 4, 'T11', 'T12', 1, @p0, 12.5, 2, '3#', 'admin', 8, 9)", new DateTime(2024, 3, 1));
            WFPCoalFaceInfo coal = new WFPCoalFaceInfo("C1");
            Assert.Equal(new object[] { "C1", "1301回采", "M01", 4, "T11", "T12", new DateTime(2024, 3, 1), 12.5, (short)2, "3#", 9, 8 },
                new object[] { coal.WorkFaceCode, coal.WorkFaceName, coal.ToMineCode, coal.CoalTeamID, coal.MachineTunID, coal.WindTunID, coal.CoalDate, coal.CrossArea, coal.WallType, coal.ToCoalSeamCode, coal.FaceFeatureOID, coal.GolfFeatureOID });
            Assert.Equal("", new WFPCoalFaceInfo("C2").WorkFaceCode);

            AddDugFace("J0000041", 5, 10, 20);
            WFPDugFaceInfo dug = new WFPDugFaceInfo("J0000041");
            Assert.Equal(new object[] { "J0000041", "1201掘进", "M01", "1201运输巷", EnumWorkFaceType.DiggingFace, 5, -1, "", true, "备注", 10.0, 20.0, -300.0, 100.0 },
                new object[] { dug.WorkFaceCode, dug.WorkFaceName, dug.ToMineCode, dug.DesignTunnName, dug.WorkFaceType, dug.DesignTunnID, dug.ConstructTunnID, dug.ConstructTunnName, dug.IsRightDirect, dug.Remark, dug.StartPoint.X, dug.StartPoint.Y, dug.StartPoint.Z, dug.DirectionPoint.X });
            Assert.Equal("", new WFPDugFaceInfo("J0000042").WorkFaceCode);
        }

        [Fact]
        public void NewDugFaceCodesFollowTheHighestNumberOfEitherLetter()
        {
            Assert.Equal("J0000000", WFPDugFaceInfo.GetNewDugFaceID(EnumWorkFaceType.DiggingFace));
            AddDugFace("J0000041", 5, 0, 0);
            AddDugFace("S0000057", 5, 0, 0);
            Assert.Equal("J0000058", WFPDugFaceInfo.GetNewDugFaceID(EnumWorkFaceType.DiggingFace));
            Assert.Equal("S0000058", WFPDugFaceInfo.GetNewDugFaceID(EnumWorkFaceType.TunnelFace));
            Assert.Equal("", WFPDugFaceInfo.GetNewDugFaceID(EnumWorkFaceType.CoalFace));

            AddDugLog(3, "J0000041", 10);
            AddDugLog(9, "J0000041", 20);
            AddDugLog(12, "S0000057", 5);
            Assert.Equal(9, WFPDugFaceInfo.GetMaxDugLogID("J0000041"));
            Assert.Equal(-1, WFPDugFaceInfo.GetMaxDugLogID("J0000001"));
        }

        [Fact]
        public void CoalLogLoadsByID()
        {
            Sql("INSERT INTO EnumCoalLog (CoalLogID, CoalFaceID, CoalDate, CoalTeamID, CoalClassID, MTunLength, TotalWLength, OperatorID, Remark) VALUES (6, 'C1', @p0, 4, 2, 3.5, 120.5, 'admin', '夜班')", new DateTime(2024, 3, 1));
            WFPCoalLogInfo log = new WFPCoalLogInfo(6);
            Assert.Equal(new object[] { 6, "C1", new DateTime(2024, 3, 1), 4, 2, 3.5, 120.5, "admin", "夜班" },
                new object[] { log.CoalLogID, log.CoalFaceID, log.CoalDate, log.CoalTeamID, log.CoalClassID, log.MTunLength, log.TotalWLength, log.OperatorID, log.Remark });
            Assert.Equal(-1, new WFPCoalLogInfo(7).CoalLogID);
        }

        [Fact]
        public void DugLineRunsFromTheFaceStartAlongTheDesignTunnelAndOnPastEitherEnd()
        {
            // Design tunnel (0,0)-(50,0)-(50,50), 100 long; the face starts 20 along it.
            FeatureClass tunnels = new FeatureClass("DesignTunnel");
            tunnels.CreateFeature();
            IFeature tunnel = tunnels.CreateFeature();
            IFeature reverseTunnel = tunnels.CreateFeature();
            object missing = Type.Missing;
            foreach (var line in new[] { Tuple.Create(tunnel, new[] { 0.0, 0, 50, 0, 50, 50 }), Tuple.Create(reverseTunnel, new[] { 0.0, 0, 30, 40, 90, 40 }) })
            {
                IPolyline design = new PolylineClass();
                for (int i = 0; i < line.Item2.Length; i += 2)
                {
                    IPoint vertex = new PointClass();
                    vertex.PutCoords(line.Item2[i], line.Item2[i + 1]);
                    ((IPointCollection)design).AddPoint(vertex, ref missing, ref missing);
                }
                line.Item1.Shape = design;
            }
            IFeatureLayer layer = new FeatureLayerClass { FeatureClass = tunnels };
            AddDugFace("J0000041", tunnel.OID, 20, 0);
            AddDugLog(3, "J0000041", 40);
            AddDugLog(4, "J0000041", 100);

            IPolyline dug = new WFPDugLogInfo(3).GetDugedTunnelLine(layer);
            Assert.Equal(new[] { "20,0", "50,0", "50,10" }, Enumerable.Range(0, ((IPointCollection)dug).PointCount)
                .Select(i => ((IPointCollection)dug).get_Point(i)).Select(p => p.X + "," + p.Y));
            IPoint pastEnd = WFPDugLogInfo.GetNearDugLogInfo("J0000041").GetDugFaceCurPos(layer);
            Assert.Equal(new[] { 50.0, 70.0 }, new[] { pastEnd.X, pastEnd.Y });

            // Against the design direction (0,0)-(30,40)-(90,40), from 80 along it, 100 back: past its start.
            AddDugFace("J0000043", reverseTunnel.OID, 60, 40, true);
            AddDugLog(6, "J0000043", 100);
            dug = new WFPDugLogInfo(6).GetDugedTunnelLine(layer);
            Assert.Equal(new[] { "60,40", "30,40", "0,0", "-12,-16" }, Enumerable.Range(0, ((IPointCollection)dug).PointCount)
                .Select(i => ((IPointCollection)dug).get_Point(i)).Select(p => Math.Round(p.X, 6) + "," + Math.Round(p.Y, 6)));
            IPoint pastStart = new WFPDugLogInfo(6).GetDugFaceCurPos(layer);
            Assert.Equal(new[] { -12.0, -16.0 }, new[] { Math.Round(pastStart.X, 6), Math.Round(pastStart.Y, 6) });
            Assert.Null(WFPDugLogInfo.GetNearDugLogInfo("J0000001"));
            Assert.Null(new WFPDugLogInfo(5).GetDugFaceCurPos(layer));
        }

        [Fact]
        public void DynamicIndicatorsAreThoseBoundToKJFunctionsAndHoldBackZeroValues()
        {
            AddQunGui("F1", 10, "KV", 1, true, "GetWorkFaceKVValue");
            AddQunGui("F1", 12, "Q", 2, true, "GetOtherValue");
            AddQunGui("F2", 11, "V30", 1, true, "GetWorkFaceV30Value");
            SortedList<int, EnumKJDynamicGui> all = WFPDynamicGuiProcess.GetAllKJDynamicGuiID();
            Assert.Equal(new[] { 10, 11 }, all.Keys);
            Assert.Equal(new[] { EnumKJDynamicGui.KV, EnumKJDynamicGui.V30 }, all.Values);

            WFPWorkFaceBaseInfo face = new WFPWorkFaceBaseInfo("F1", EnumWorkFaceType.CoalFace, "1201", "M01", DateTime.Now, "", "", EnumWorkFaceState.Working, "", DateTime.Now);
            SortedList<int, EnumKJDynamicGui> used = WFPDynamicGuiProcess.GetWorkFaceUsedDynamicGui(face.GetAllGuiInfo(true));
            Assert.Equal(new[] { 10 }, used.Keys);
            Assert.False(WFPDynamicGuiProcess.IsSirenResultNeedRelease(used, new WFPResultDetailInfo(10, 0.0, 0.5, EnumSirenSynGrade.SYN0_Normal)));
            Assert.True(WFPDynamicGuiProcess.IsSirenResultNeedRelease(used, new WFPResultDetailInfo(10, 0.2, 0.5, EnumSirenSynGrade.SYN0_Normal)));
            Assert.True(WFPDynamicGuiProcess.IsSirenResultNeedRelease(used, new WFPResultDetailInfo(12, 0.0, 0.5, EnumSirenSynGrade.SYN0_Normal)));
        }
    }
}
