/*
 * Tests the prewarning result types against the database: a siren result with its detail rows, a
 * forecast result, a single detail item, and the log of users who should view a result. NewFace,
 * NewSiren and NewForecast are shared with ListenerTests. NewFace inserts the face and work-log
 * rows that a save needs, and the other two build unsaved results for that face. The tests show
 * saves refused a second time, without a work log, or when a detail cannot be written; in those
 * failing cases nothing is written.
 */
using System;
using System.Linq;
using IXVOTEC.MSRP.MetadataLib;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class PrewarningResultTests : DatabaseTest
    {
        /// <summary>
        /// Fixed time used for result, log and detail timestamps, so loaded values can be compared
        /// exactly.
        /// </summary>
        internal static readonly DateTime s_Time = new DateTime(2024, 3, 5, 8, 30, 15);

        /// <summary>
        /// Dug face J0000001 of mine M1 with work log 3 (work class 2), loaded as the host loads it.
        /// </summary>
        internal static WorkFaceBaseInfo NewFace()
        {
            // Without the work-log row below no result for this face can be saved; its work class
            // 2 is what the siren master row stores.
            Sql("INSERT INTO E_E_WORKFACE (FaceID, FaceName, FaceType, MineCode, State, IsOutburstFace) VALUES ('J0000001', '3101掘进面', 1, 'M1', 0, 1)");
            Sql("INSERT INTO WFPDugFaceLog (DugLogID, DugFaceID, DugDate, DugClassID, TotalLength) VALUES (3, 'J0000001', @p0, 2, 10.0)", s_Time);
            return new WorkFaceBaseInfo("J0000001");
        }

        internal static WFSirenResultInfo NewSiren(WorkFaceBaseInfo face)
        {
            // The 3 and the two times become LatestWorkLogID, SirenTime and GuiGatherTime, as the
            // loaded result shows.
            WFSirenResultInfo siren = new WFSirenResultInfo(face, EnumSirenSynGrade.SYN2, EnumPrewarningStepType.EffectTest, 3, s_Time, EnumWorkFaceAdvanceType.本工作面封孔前, s_Time.AddMinutes(-5));
            siren.ResultDescription = "钻屑量超限";
            // The three detail constructors differ by dimension: no bore or depth, a bore, or a
            // bore and a depth. They load as dimension types 0, 1 and 2, with -1 where a value is
            // absent.
            siren.ResultDetailInfo.Add(new WFPResultDetailInfo(11, 6.5, 6.0, EnumSirenSynGrade.SYN3));
            siren.ResultDetailInfo.Add(new WFPResultDetailInfo(12, 5, 0.25, 0.5, EnumSirenSynGrade.SYN1));
            // This detail is marked not actual, so it loads as SYN0_Normal instead of the SYN4 it
            // was built with.
            siren.ResultDetailInfo.Add(new WFPResultDetailInfo(13, 5, 4, 2.75, 3.0, EnumSirenSynGrade.SYN4, false));
            return siren;
        }

        internal static WFForecastResultInfo NewForecast(WorkFaceBaseInfo face)
        {
            return new WFForecastResultInfo(face, EnumForecastSynGrade.SYN3, EnumPrewarningStepType.Prediction, 3, s_Time, EnumWorkFaceAdvanceType.DynamicLoad, s_Time.AddMinutes(-2));
        }

        [Fact]
        public void SirenResultIsSavedOnceAndLoadsWithItsDetails()
        {
            WFSirenResultInfo siren = NewSiren(NewFace());
            // The serial number 7 is stored as SerialNumber; a second save of the same object is
            // refused and adds no row.
            Assert.True(siren.SaveToDB(7));
            Assert.False(siren.SaveToDB(7));
            // The filter checks siren type code 1 and the work class 2 taken from the log row.
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM WFP_WorkFaceMasterPrewarningResult WHERE PreMasterID=@p0 AND PreUseType=1 AND WorkClassID=2", siren.PreMasterID)));

            WFSirenResultInfo loaded = new WFSirenResultInfo(siren.PreMasterID);
            Assert.Equal(siren.PreMasterID, loaded.PreMasterID);
            Assert.Equal(7, loaded.SerialNumber);
            Assert.Equal("3101掘进面", loaded.CurWorkFaceInfo.WorkFaceName);
            Assert.Equal(EnumSirenSynGrade.SYN2, loaded.SynGrade);
            Assert.Equal(EnumPrewarningStepType.EffectTest, loaded.PrewarningStepType);
            Assert.Equal(EnumWorkFaceAdvanceType.本工作面封孔前, loaded.PrewarningBurstType);
            Assert.Equal(3, loaded.LatestWorkLogID);
            Assert.Equal(s_Time, loaded.SirenTime);
            Assert.Equal(s_Time.AddMinutes(-5), loaded.GuiGatherTime);
            Assert.Equal("钻屑量超限", loaded.ResultDescription);
            // Each detail is flattened into one string: GuiID, dimension, bore, depth, source
            // value, destination value, grade, actual flag and use type.
            Assert.Equal(new[] { "11 0 -1 -1 6.5 6 SYN3 True SIREN", "12 1 5 -1 0.25 0.5 SYN1 True SIREN", "13 2 5 4 2.75 3 SYN0_Normal False SIREN" },
                loaded.ResultDetailInfo.Select(d => string.Join(" ", d.GuiID, (int)d.CurDimensionType, d.BoreID, d.Depth, d.GuiSrcValue, d.GuiDestValue, d.SirenSynGrade, d.IsActPrewarning, d.PrewarningUseType)));
            Assert.All(loaded.ResultDetailInfo, d => Assert.Equal(siren.PreMasterID, d.ToResultMasterID));
            // A result loaded from the database counts as already saved, so saving it again is
            // refused.
            Assert.False(loaded.SaveToDB(8));

            // An ID with no row leaves PreMasterID at -1 and gives an empty, non-null detail list.
            WFSirenResultInfo missing = new WFSirenResultInfo(siren.PreMasterID + 1);
            Assert.Equal(-1, missing.PreMasterID);
            Assert.Empty(missing.ResultDetailInfo);
        }

        [Fact]
        public void SirenSaveWritesNothingWithoutAWorkLogOrWhenADetailFails()
        {
            WFSirenResultInfo siren = NewSiren(NewFace());
            // The NaN value makes this fourth detail fail when written. The whole save is then
            // undone: no master or detail row remains, and PreMasterID stays -1.
            siren.ResultDetailInfo.Add(new WFPResultDetailInfo(14, double.NaN, 1.0, EnumSirenSynGrade.SYN1));
            Assert.False(siren.SaveToDB(7));
            Assert.Equal(-1, siren.PreMasterID);
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM WFP_WorkFaceMasterPrewarningResult")));
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM WFP_PreMasterGuicalcValueSet")));

            // With the failing detail removed, the same object saves and writes one row per
            // remaining detail.
            siren.ResultDetailInfo.RemoveAt(3);
            Assert.True(siren.SaveToDB(7));
            Assert.Equal(3, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM WFP_PreMasterGuicalcValueSet WHERE PreMasterID=@p0", siren.PreMasterID)));

            // With no work log for the face, both the siren and the forecast save are refused, and
            // only the earlier master row remains.
            Sql("DELETE FROM WFPDugFaceLog");
            Assert.False(NewSiren(siren.CurWorkFaceInfo).SaveToDB(8));
            Assert.False(NewForecast(siren.CurWorkFaceInfo).SaveToDB(8));
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM WFP_WorkFaceMasterPrewarningResult")));
        }

        [Fact]
        public void ForecastResultLoadsFromAnyMasterIDOfItsRun()
        {
            WorkFaceBaseInfo face = NewFace();
            WFSirenResultInfo siren = NewSiren(face);
            Assert.True(siren.SaveToDB(7));
            WFForecastResultInfo forecast = NewForecast(face);
            // A 9000-character description loads back as its first 8000 characters.
            forecast.ResultDescription = new string('x', 9000);
            Assert.True(forecast.SaveToDB(7));
            // The same forecast object cannot save twice, but a new one for the same face saves
            // with another serial number.
            Assert.False(forecast.SaveToDB(7));
            Assert.True(NewForecast(face).SaveToDB(8));

            // The siren's PreMasterID finds the forecast saved after it for the same face.
            WFForecastResultInfo loaded = new WFForecastResultInfo(siren.PreMasterID);
            Assert.Equal(forecast.ForecastMasterID, loaded.ForecastMasterID);
            Assert.Equal("J0000001", loaded.CurWorkFaceInfo.WorkFaceCode);
            Assert.Equal(EnumForecastSynGrade.SYN3, loaded.SynGrade);
            Assert.Equal(EnumPrewarningStepType.Prediction, loaded.PrewarningStepType);
            Assert.Equal(EnumWorkFaceAdvanceType.DynamicLoad, loaded.PrewarningBurstType);
            Assert.Equal(3, loaded.LatestWorkLogID);
            Assert.Equal(s_Time, loaded.ForecastTime);
            Assert.Equal(s_Time.AddMinutes(-2), loaded.GuiGatherTime);
            Assert.Equal(new string('x', 8000), loaded.ResultDescription);
            Assert.False(loaded.SaveToDB(9));
            Assert.Equal(forecast.ForecastMasterID, new WFForecastResultInfo(forecast.ForecastMasterID).ForecastMasterID);
            // An ID ten past the siren's has no row, so ForecastMasterID is -1.
            Assert.Equal(-1, new WFForecastResultInfo(siren.PreMasterID + 10).ForecastMasterID);
        }

        [Fact]
        public void DetailItemLoadsItsGradeOnlyWhenItIsAnActualPrewarning()
        {
            WFForecastResultInfo forecast = NewForecast(NewFace());
            Assert.True(forecast.SaveToDB(7));
            // Rows are inserted directly so that ActPrewarning can be NULL, false or true;
            // PreDetailGrade is 3 in each.
            string insert = "INSERT INTO WFP_PreMasterGuicalcValueSet (PreMasterID, GuiID, BoreID, DimensionType, GuiSrcValue, PreDetailGrade, ActPrewarning, RcdTime) VALUES (@p0, @p1, 5, 1, 0.5, 3, @p2, @p3)";
            // GuiID 21 gets a NULL flag, 22 gets false, and 23 gets true but points at a master ID
            // that was never saved.
            Sql(insert, forecast.ForecastMasterID, 21, DBNull.Value, s_Time);
            Sql(insert, forecast.ForecastMasterID, 22, false, s_Time);
            Sql(insert, forecast.ForecastMasterID + 1, 23, true, s_Time);
            int firstID = Convert.ToInt32(Scalar("SELECT MIN(PreDetailID) FROM WFP_PreMasterGuicalcValueSet"));

            // A NULL ActPrewarning loads as actual, so grade 3 becomes ForecastSynGrade SYN3,
            // while SirenSynGrade stays SYN0_Normal and depth and destination value load as -1 and
            // 0.
            WFPResultDetailInfo actual = new WFPResultDetailInfo(firstID);
            Assert.Equal("21 FORECAST 1 5 -1 0.5 0 SYN3 SYN0_Normal True", string.Join(" ", actual.GuiID, actual.PrewarningUseType, (int)actual.DetailType, actual.BoreID, actual.Depth, actual.GuiSrcValue, actual.GuiDestValue, actual.ForecastSynGrade, actual.SirenSynGrade, actual.IsActPrewarning));
            Assert.Equal(forecast.ForecastMasterID, actual.ToResultMasterID);
            Assert.Equal(s_Time, actual.PrewarningTime);

            // When the flag is false, the stored grade is dropped and SYN0_Normal is loaded.
            WFPResultDetailInfo notActual = new WFPResultDetailInfo(firstID + 1);
            Assert.Equal(22, notActual.GuiID);
            Assert.Equal(EnumForecastSynGrade.SYN0_Normal, notActual.ForecastSynGrade);
            Assert.False(notActual.IsActPrewarning);
            // A face result built as not actual holds the grade of one loaded as not actual.
            Assert.Equal(notActual.ForecastSynGrade, new WFPResultDetailInfo(22, 0.5, 0, EnumForecastSynGrade.SYN3, false).ForecastSynGrade);
            // The third row points at a master ID with no row and the fourth ID does not exist;
            // both load with GuiID -1.
            Assert.Equal(-1, new WFPResultDetailInfo(firstID + 2).GuiID);
            Assert.Equal(-1, new WFPResultDetailInfo(firstID + 3).GuiID);
        }

        [Fact]
        public void UserViewLogGoesToTheUsersOfTheMineAndOfNoMine()
        {
            // @p0 fills both LoginID and Name.
            string insert = "INSERT INTO BASEPERSONINFO (LoginID, Name, MineCode) VALUES (@p0, @p0, @p1)";
            Sql(insert, "u1", "M1");
            // Users with an empty or NULL mine code count as users of no mine and get the log
            // along with M1's user; u4 of M2 does not.
            Sql(insert, "u2", "");
            Sql(insert, "u3", DBNull.Value);
            Sql(insert, "u4", "M2");

            // One unviewed row with a time is written for each matching user: u1, u2 and u3.
            Assert.True(WFSirenResultInfo.SaveUserViewResultLog(5, "M1"));
            Assert.Equal(3, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM CBurstUserViewResult")));
            Assert.Equal(3, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM CBurstUserViewResult WHERE PreMasterID=5 AND IsViewed=0 AND UserLoginID IN ('u1', 'u2', 'u3') AND RcdTime IS NOT NULL")));
            // Writing the log again for the same result and mine is refused.
            Assert.False(WFSirenResultInfo.SaveUserViewResultLog(5, "M1"));
        }
    }
}
