/*
 * Defines a qualitative indicator with QulGuiInfo, then saves, reloads and renames it. Grade rows
 * are attached through QulGuiValueInfo. The test checks how GetProportionBaseOnInputNum maps an
 * input number to a grade using each row's range text. Grade rows are added with AddNewToDB or
 * SaveToDB, updated by QulID, and read back in order through GetQulGuiValueList.
 */
using System;
using System.Linq;
using IXVOTEC.MSRP.MetadataLib;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class QulGuiInfoTests : GuiDatabaseTest
    {
        [Fact]
        public void DefinesAQualitativeIndicatorWithGradesAndGradesAnInput()
        {
            QulGuiInfo gui = new QulGuiInfo(0, "_G")
            {
                GuiChName = "构造", GuiEffectType = EnumGuiEffectType.QulRegional, GuiPurposeType = EnumGuiPurposeType.WorkProgress,
                GuiProcessType = EnumGuiProcessType.定性指标空间计算, DefPerson = "u1", IsUsing = true
            };
            gui.DestineFuncName = "GetStructure";
            Assert.True(gui.ValidateGui());
            Assert.True(gui.SaveToDB());
            // The first indicator in the empty table gets ID 1 and process priority 1.
            Assert.Equal(1, gui.GuiID);
            Assert.Equal(1, gui.GuiProcessPRI);
            // Another indicator with the same English name throws on save, with a message saying
            // it already exists.
            Assert.Contains("已经存在", Assert.Throws<Exception>(() => new QulGuiInfo(0, "_G") { GuiChName = "x", GuiEffectType = EnumGuiEffectType.QulStatic, IsInputVisible = true }.SaveToDB()).Message);

            QulGuiInfo loaded = new QulGuiInfo("_G");
            Assert.Equal("GetStructure", loaded.DestineFuncName);
            // These were never set before saving and load as the general region physics type and
            // continuous input.
            Assert.Equal(EnumGuiPhysicsType.通用防突区域类, loaded.GuiPhysicsType);
            Assert.Equal(EnumGuiInputType.InputContinueValue, loaded.GuiInputType);
            loaded.GuiChName = "地质构造";
            Assert.True(loaded.SaveToDB());
            Assert.Equal("地质构造", new QulGuiInfo(1).GuiChName);
            // Loading the qualitative row as a QunGuiInfo gives the empty English name of an
            // indicator that was not found.
            Assert.Equal("", new QunGuiInfo(1).GuiEnName);

            Assert.True(new QulGuiValueInfo(loaded, 1, "简单", "x<0.5", EnumQulGuiScore.Grade0, "u1", "2024-05-06", true).AddNewToDB());
            Assert.True(new QulGuiValueInfo(loaded, 2, "中等", "0.8>=x>=0.5", EnumQulGuiScore.Grade1, "u1", "2024-05-06", true).AddNewToDB());
            // SaveToDB also inserts a grade row that does not exist yet, while AddNewToDB with the
            // existing QulID 3 is refused.
            Assert.True(new QulGuiValueInfo(loaded, 3, "复杂", "x>0.8", EnumQulGuiScore.Grade2, "u1", "2024-05-06", true).SaveToDB());
            Assert.False(new QulGuiValueInfo(loaded, 3, "重复", "x>0.9", EnumQulGuiScore.Grade2, "u1", "2024-05-06", true).AddNewToDB());
            // Both ends of the middle range are inclusive: 0.3 gives Grade0, 0.5 and 0.8 give
            // Grade1, and 0.9 gives Grade2, read as the numbers 0, 1, 1, 2.
            Assert.Equal(new[] { 0, 1, 1, 2 }, new[] { 0.3, 0.5, 0.8, 0.9 }.Select(loaded.GetProportionBaseOnInputNum));
            Assert.Equal("u1", Scalar("SELECT DefPerson FROM T_SaftyEva_QulGuiValueInfo WHERE QulID=1"));

            // The constructor's grade is replaced through QulValue before saving. Saving with the
            // existing QulID 2 updates that row, and with the widened range 0.85 now gives Grade1.
            QulGuiValueInfo change = new QulGuiValueInfo(loaded, 2, "一般", "0.9>=x>=0.5", EnumQulGuiScore.Grade0, "u1", "2024-05-06", false);
            change.QulValue = EnumQulGuiScore.Grade1;
            Assert.True(change.SaveToDB());
            Assert.Equal(1, loaded.GetProportionBaseOnInputNum(0.85));
            Assert.Equal(new[] { "简单", "一般", "复杂" }, QulGuiInfo.GetQulGuiValueList(loaded).Values);
            Assert.Equal(EnumQulGuiScore.Grade2, QulGuiInfo.GetQulGuiValueList(1).Keys[2]);

            // Built without range text, this row is still added and later renamed by SaveToDB.
            QulGuiValueInfo discrete = new QulGuiValueInfo(loaded, 4, "有", EnumQulGuiScore.Grade1, "u1", "2024-05-06", true);
            Assert.True(discrete.AddNewToDB());
            Assert.Equal("有", Scalar("SELECT QulName FROM T_SaftyEva_QulGuiValueInfo WHERE QulID=4"));
            discrete.QulName = "无";
            Assert.True(discrete.SaveToDB());
            Assert.Equal("无", Scalar("SELECT QulName FROM T_SaftyEva_QulGuiValueInfo WHERE QulID=4"));

            // With no QulID set, SaveToDB inserts a row and stores the new ID in QulID, so the
            // second call updates that same row.
            QulGuiValueInfo added = new QulGuiValueInfo { ToQulGuiInfo = loaded, QulName = "极复杂", DefPerson = "u1" };
            Assert.True(added.SaveToDB());
            added.QulName = "很复杂";
            Assert.True(added.SaveToDB());
            Assert.Equal("很复杂", Scalar("SELECT QulName FROM T_SaftyEva_QulGuiValueInfo WHERE QulID=@p0", added.QulID));
        }
    }
}
