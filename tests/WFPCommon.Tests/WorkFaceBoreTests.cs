using System;
using System.Collections.Generic;
using System.Linq;
using IXVOTEC.MSRP.MetadataLib;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class WorkFaceBoreTests : BoreTestData
    {
        [Fact]
        public void NewBoreIsInsertedLoadedAndUpdated()
        {
            SeedBore(4, "J0000001", 5, EnumBoreUseType.EnmuBoreTypeStart, 1, 1, 0, 1);
            Sql("INSERT INTO enumPrediction (BoreID) VALUES (4)");
            Sql("INSERT INTO enumForecastSheetInfo (SheetRID, CurBoreIDList) VALUES (1, '4,6')");

            WorkFaceBoreInfo bore = new WorkFaceBoreInfo { BoreName = "2#", BoreDate = new DateTime(2024, 5, 2), ToWorkFaceID = "J0000001",
                OperationLogID = 5, GroupNum = 1, BoreNum = 2, UseType = EnumBoreUseType.EnmuBoreTypeRepair, BoreWZ1 = -1.5, BoreWZ3 = 2,
                BoreJJ = 30, Direction = 1, BoreDepth = 8, ViewPoint = 3, MTunnDirection = 1 };
            Assert.True(bore.SaveToDB());
            Assert.Equal(5, bore.BoreID);
            Assert.True(WorkFaceBoreInfo.CheckBoreInfoCanDelete(bore));

            WorkFaceBoreInfo loaded = new WorkFaceBoreInfo(5);
            Assert.Equal(new object[] { "2#", new DateTime(2024, 5, 2), "J0000001", 5, 1, 2, EnumBoreUseType.EnmuBoreTypeRepair, -1.5, 2.0, 30.0, 1, 8.0, 3.0, 1 },
                new object[] { loaded.BoreName, loaded.BoreDate, loaded.ToWorkFaceID, loaded.OperationLogID, loaded.GroupNum, loaded.BoreNum, loaded.UseType,
                    loaded.BoreWZ1, loaded.BoreWZ3, loaded.BoreJJ, loaded.Direction, loaded.BoreDepth, loaded.ViewPoint, loaded.MTunnDirection });
            loaded.BoreWZ1 = 0.5;
            loaded.BoreName = "2#a";
            loaded.OperationLogID = 6;
            loaded.ToWorkFaceID = "J0000002";
            loaded.GroupNum = 3;
            loaded.UseType = EnumBoreUseType.EnmuBoreTypeStart;
            Assert.True(loaded.SaveToDB());
            loaded = new WorkFaceBoreInfo(5);
            Assert.Equal(new object[] { 0.5, "2#a", 6, "J0000002", 3, EnumBoreUseType.EnmuBoreTypeStart },
                new object[] { loaded.BoreWZ1, loaded.BoreName, loaded.OperationLogID, loaded.ToWorkFaceID, loaded.GroupNum, loaded.UseType });
            Assert.Equal(-1, new WorkFaceBoreInfo(6).BoreID);
        }

        [Fact]
        public void LookupsReadTheBoresOfTheFace()
        {
            WorkFaceBaseInfo face = SeedDugFace("J0000001", 4, 5);
            Assert.Equal(0, WorkFaceBoreInfo.GetWorkFaceBoreCount(face));
            Assert.Equal(DateTime.Today.AddYears(-1), WorkFaceBoreInfo.GetAllowLatelyBoreDate(face));
            DateTime lastDate;
            Assert.Empty(WorkFaceBoreInfo.GetExistsBoreInfoList(face, 5, 1, out lastDate));
            Assert.Equal(DateTime.Today, lastDate);

            SeedBore(1, "J0000001", 4, EnumBoreUseType.EnmuBoreTypeStart, 1, 1, 0, 1);
            SeedBore(2, "J0000001", 5, EnumBoreUseType.EnmuBoreTypeStart, 1, 3, 0, 1);
            SeedBore(3, "J0000001", 5, EnumBoreUseType.EnmuBoreTypeStart, 1, 2, 0, 1);
            SeedBore(4, "J0000001", 5, EnumBoreUseType.EnmuBoreTypeRepair, 2, 5, 0, 1);
            SeedBore(5, "J0000001", 5, EnumBoreUseType.EnmuBoreTypeRepair, 2, 4, 0, 1);
            SeedBore(6, "J0000001", 5, EnumBoreUseType.EnmuBoreTypeRepair, 1, 6, 0, 1);
            SeedBore(7, "C1", 5, EnumBoreUseType.EnmuBoreTypeRepair, 3, 7, 0, 1);

            Assert.Equal(6, WorkFaceBoreInfo.GetWorkFaceBoreCount(face));
            Assert.Equal(new DateTime(2024, 5, 6), WorkFaceBoreInfo.GetAllowLatelyBoreDate(face));
            SortedList<int, WorkFaceBoreInfo> group = WorkFaceBoreInfo.GetExistsBoreInfoList(face, 5, 2, out lastDate);
            Assert.Equal(new[] { 4, 5 }, group.Keys);
            Assert.Equal(new[] { 5, 4 }, new[] { group[4].BoreID, group[5].BoreID });
            Assert.Equal(new DateTime(2024, 5, 2), lastDate);
            Assert.Equal(new[] { 2, 3 }, WorkFaceBoreInfo.GetAllValidBoreInfo("J0000001", 5, EnumPrewarningStepType.Prediction).OrderBy(id => id));
            Assert.Equal(new[] { 4, 5 }, WorkFaceBoreInfo.GetAllValidBoreInfo("J0000001", 5, EnumPrewarningStepType.EffectTest).OrderBy(id => id));
        }

        [Fact]
        public void DrillingOrderIsReversedByOneDirectionOfTheFirstBore()
        {
            for (int boreNum = 1; boreNum <= 3; boreNum++)
            {
                SeedBore(boreNum, "C1", 2, EnumBoreUseType.EnmuBoreTypeStart, 1, boreNum, 0, 1);
                SeedBore(10 + boreNum, "C1", 2, EnumBoreUseType.EnmuBoreTypeRepair, 2, boreNum + 10, 0, 1);
            }
            bool isLeft;
            Assert.Equal(new object[] { 1, 2, 3 }, WorkFaceBoreInfo.GetOrderBoreNumArray(EnumBoreUseType.EnmuBoreTypeStart, 2, "C1", 9, out isLeft).ToArray());
            Assert.True(isLeft);
            Assert.Equal(new object[] { 11, 12, 13 }, WorkFaceBoreInfo.GetOrderBoreNumArray(EnumBoreUseType.EnmuBoreTypeRepair, 2, "C1", 2, out isLeft).ToArray());

            Sql("UPDATE WFP_BoreUseMagement SET MTunnDirection = 1 WHERE BoreID = 1");
            Assert.Equal(new object[] { 3, 2, 1 }, WorkFaceBoreInfo.GetOrderBoreNumArray(EnumBoreUseType.EnmuBoreTypeStart, 2, "C1", 9, out isLeft).ToArray());
            Assert.False(isLeft);
            Sql("UPDATE WFP_BoreUseMagement SET CoalBoreDirection = 1 WHERE BoreID = 1");
            Assert.Equal(new object[] { 1, 2, 3 }, WorkFaceBoreInfo.GetOrderBoreNumArray(EnumBoreUseType.EnmuBoreTypeStart, 2, "C1", 9, out isLeft).ToArray());
            Assert.True(isLeft);
        }

        [Fact]
        public void GroupIDFollowsTheBoresOfTheLatestLog()
        {
            WorkFaceBaseInfo face = SeedCoalFace("C1", 100, 5, 1, 2);
            EnumBoreUseType useType;
            Assert.Equal(1, WorkFaceBoreInfo.GetBoreGroupID(face, true, out useType));
            Assert.Equal(EnumBoreUseType.EnmuBoreTypeStart, useType);

            SeedBore(1, "C1", 1, EnumBoreUseType.EnmuBoreTypeRepair, 4, 1, 0, 1);
            SeedBore(2, "C1", 2, EnumBoreUseType.EnmuBoreTypeStart, 1, 1, 0, 1);
            SeedBore(3, "C1", 2, EnumBoreUseType.EnmuBoreTypeStart, 1, 2, 0, 1);
            Assert.Equal(1, WorkFaceBoreInfo.GetBoreGroupID(face, false, out useType));
            Assert.Equal(EnumBoreUseType.EnmuBoreTypeStart, useType);
            Assert.Equal(1, WorkFaceBoreInfo.GetBoreGroupID(face, true, out useType));
            Assert.Equal(EnumBoreUseType.EnmuBoreTypeRepair, useType);

            for (int boreID = 4; boreID <= 6; boreID++)
                SeedBore(boreID, "C1", 2, EnumBoreUseType.EnmuBoreTypeRepair, boreID < 6 ? 1 : 2, boreID, 0, 1);
            Assert.Equal(2, WorkFaceBoreInfo.GetBoreGroupID(face, false, out useType));
            Assert.Equal(EnumBoreUseType.EnmuBoreTypeRepair, useType);
            Assert.Equal(3, WorkFaceBoreInfo.GetBoreGroupID(face, true, out useType));
            Assert.Equal(EnumBoreUseType.EnmuBoreTypeRepair, useType);

            // A latest log of repair bores alone, both in group 1.
            Sql("INSERT INTO EnumCoalLog (CoalLogID, CoalFaceID, CoalDate, CoalClassID) VALUES (3, 'C1', GETDATE(), 1)");
            SeedBore(7, "C1", 3, EnumBoreUseType.EnmuBoreTypeRepair, 1, 1, 0, 1);
            SeedBore(8, "C1", 3, EnumBoreUseType.EnmuBoreTypeRepair, 1, 2, 0, 1);
            Assert.Equal(1, WorkFaceBoreInfo.GetBoreGroupID(face, false, out useType));
            Assert.Equal(EnumBoreUseType.EnmuBoreTypeRepair, useType);
            Assert.Equal(2, WorkFaceBoreInfo.GetBoreGroupID(face, true, out useType));
        }
    }
}
