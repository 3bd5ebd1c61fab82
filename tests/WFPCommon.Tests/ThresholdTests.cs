using System;
using System.Collections.Generic;
using System.Linq;
using IXVOTEC.MSRP.MetadataLib;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class ThresholdTests : GuiDatabaseTest
    {
        [Fact]
        public void ThresholdsAreSavedReloadedListedAndChecked()
        {
            AddGui(1, "_A", EnumGuiDimensionType.emWork);
            AddGui(2, "_B", EnumGuiDimensionType.emWork);
            AddGui(3, "_Q", EnumGuiDimensionType.emWork, EnumGuiPropertyType.定性指标);
            QunGuiInfo gui = new QunGuiInfo(1);
            QunGuiValueDependInfo depend = new QunGuiValueDependInfo();
            QunGuiValueInfo plain = new QunGuiValueInfo { ToQunGuiInfo = gui, QunValue = 6, CompSign = "<", IsUsing = true, DefPerson = "u1" };
            QunGuiValueInfo dependent = new QunGuiValueInfo { ToQunGuiInfo = gui, QunValue = 3, CompSign = "<", ValueDependInfo = depend, DefPerson = "u1" };
            Assert.True(plain.SaveToDB());
            Assert.True(plain.SaveToDB());
            Assert.True(depend.SetDependQunGui(new QunGuiInfo(2), 2, 10, ">=", "<", "u1"));
            Assert.True(depend.SaveToDB());
            Assert.True(depend.SaveToDB());
            Assert.Equal(new[] { 1L, 1L }, new[] { "WFP_WorkFaceCommonParam", "WFPQunGuiDependsQulGui" }.Select(table => Convert.ToInt64(Scalar("SELECT COUNT(*) FROM " + table))));
            Assert.True(dependent.SaveToDB());

            QunGuiValueInfo back = new QunGuiValueInfo(dependent.ValueID, gui);
            Assert.Equal(new object[] { 3.0, "<", false, "u1", 2 }, new object[] { back.QunValue, back.CompSign, back.IsUsing, back.DefPerson, back.ValueDependInfo.DependGuiInfo.GuiID });
            Assert.Equal(dependent.DefTime, back.DefTime, TimeSpan.FromSeconds(1));
            Assert.Equal(1.5, new QunGuiValueInfo(plain.ValueID, gui).CheckGuiValueRate(9));

            Sql("INSERT INTO WFP_CalcValueForMSingleSet (FaceID, GuiID, QunID, IsUsed) VALUES ('F1', 1, @p0, 1)", plain.ValueID);
            Sql("INSERT INTO WFP_CalcValueForMSingleSet (FaceID, GuiID, QunID, IsUsed) VALUES ('F1', 1, @p0, 0)", dependent.ValueID);
            Sql("INSERT INTO WFP_CalcValueForMSingleSet (FaceID, GuiID, QunID, IsUsed) VALUES ('F2', 1, @p0, 1)", dependent.ValueID);
            Func<List<QunGuiValueInfo>, int[]> ids = list => list.Select(value => value.ValueID).ToArray();
            Assert.Equal(new[] { plain.ValueID, dependent.ValueID }, ids(QunGuiValueInfo.GetAllQunGuiValueInfo(gui)));
            Assert.Equal(new[] { dependent.ValueID }, ids(QunGuiValueInfo.GetAllQunGuiValueInfo(gui, false)));
            Assert.Equal(new[] { plain.ValueID, dependent.ValueID }, ids(QunGuiValueInfo.GetWorkFaceQunGuiValueInfo("F1", gui)));
            Assert.Equal(new[] { plain.ValueID }, ids(QunGuiValueInfo.GetWorkFaceQunGuiValueInfo("F1", gui, true)));
            Dictionary<int, List<QunGuiValueInfo>> perGui = QunGuiValueInfo.GetAllQunGuiValueInfo(new List<WFPGuiBaseInfo> { gui, new QulGuiInfo(3) }, "F2");
            Assert.Equal(new[] { 1 }, perGui.Keys);
            Assert.Equal(new[] { dependent.ValueID }, ids(perGui[1]));

            List<QunGuiValueInfo> all = QunGuiValueInfo.GetAllQunGuiValueInfo(gui);
            int rule = depend.DependRefID;
            Assert.False(QunGuiValueInfo.CheckQunGuiValueOverflow(all, 4, new Dictionary<int, double> { { rule, 20 } }));
            Assert.True(QunGuiValueInfo.CheckQunGuiValueOverflow(all, 4, new Dictionary<int, double> { { rule, 5 } }));
            Assert.True(QunGuiValueInfo.CheckQunGuiValueOverflow(all, 7, new Dictionary<int, double> { { rule, 20 } }));
            Assert.True(QunGuiValueInfo.CheckQunGuiValueOverflow(all, 4, new Dictionary<int, double>()));
            QunGuiValueDependInfo below = new QunGuiValueDependInfo(-1, new QunGuiInfo(2), 0, 10, "", "<", "u1", DateTime.Now, true);
            List<QunGuiValueInfo> upperOnly = new List<QunGuiValueInfo> { new QunGuiValueInfo(true, -1, gui, 3, "<", true, below, true, "u1", DateTime.Now, "") };
            Assert.True(QunGuiValueInfo.CheckQunGuiValueOverflow(upperOnly, 4, new Dictionary<int, double> { { -1, 5 } }));
            Assert.False(QunGuiValueInfo.CheckQunGuiValueOverflow(upperOnly, 4, new Dictionary<int, double> { { -1, 20 } }));
            List<QunGuiValueInfo> noRule = new List<QunGuiValueInfo> { new QunGuiValueInfo(false, 9, gui, 3, "<", true, null, true, "u1", DateTime.Now, "") };
            Assert.Throws<NullReferenceException>(() => QunGuiValueInfo.CheckQunGuiValueOverflow(noRule, 4, new Dictionary<int, double>()));
        }

        [Fact]
        public void DependencyRulesOfBothKindsAreSavedLoadedAndDescribed()
        {
            AddGui(1, "_B", EnumGuiDimensionType.emWork);
            AddGui(2, "_Q", EnumGuiDimensionType.emWork, EnumGuiPropertyType.定性指标);
            Sql("INSERT INTO T_SaftyEva_QulGuiValueInfo (QulID, GuiID, QulName, QulValue, IsUsed) VALUES (1, 2, '复杂', 2, 1)");
            QunGuiValueDependInfo range = new QunGuiValueDependInfo();
            QunGuiValueDependInfo grade = new QunGuiValueDependInfo();
            range.SetDependQunGui(new QunGuiInfo(1), 2, 10, ">=", "<", "u1");
            range.Remark = "备注";
            Assert.True(range.SaveToDB());
            Assert.False(grade.SetDependQulGui(new QunGuiInfo(1), "=", 2, "u1"));
            Assert.True(grade.SetDependQulGui(new QulGuiInfo(2), "=", 2, "u1"));
            Assert.True(grade.SaveToDB());
            Assert.Equal(EnumGuiPropertyType.Qulitative, new QunGuiValueDependInfo(true, 9, new QulGuiInfo(2), "<>", 1, "u1", DateTime.Now).GuiPropertyType);
            QunGuiValueDependInfo newRange = new QunGuiValueDependInfo(-1, new QunGuiInfo(1), 3, 8, ">", "<=", "u1", DateTime.Now, true);
            QunGuiValueDependInfo newGrade = new QunGuiValueDependInfo(true, -1, new QulGuiInfo(2), "=", 2, "u1", DateTime.Now);
            Assert.True(newRange.SaveToDB());
            Assert.True(newGrade.SaveToDB());
            Assert.Equal(4L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM WFPQunGuiDependsQulGui WHERE DependRefID>=0")));

            QunGuiValueDependInfo loaded = new QunGuiValueDependInfo(range.DependRefID);
            Assert.Equal(EnumGuiPropertyType.Qunitative, loaded.GuiPropertyType);
            Assert.Equal(new object[] { 1, 2.0, 10.0, ">=", "<", "备注" },
                new object[] { loaded.DependGuiInfo.GuiID, loaded.QunGuiLowValue, loaded.QunGuiUpValue, loaded.QunGuiLowComp, loaded.QunGuiUpComp, loaded.Remark });
            Assert.Equal("当指标_B<10 并且 指标_B>=2", loaded.ToRemark());
            loaded = new QunGuiValueDependInfo(grade.DependRefID);
            Assert.Equal(new object[] { EnumGuiPropertyType.Qulitative, 2, "=", 2 },
                new object[] { loaded.GuiPropertyType, loaded.DependGuiInfo.GuiID, loaded.QulGuiComp, loaded.QulGuiValue });
            Assert.Equal("当指标_Q等于'复杂'", loaded.ToRemark());

            Assert.True(new QunGuiValueDependInfo(false, grade.DependRefID, new QulGuiInfo(2), "<>", 2, "u1", DateTime.Now).SaveToDB());
            loaded = new QunGuiValueDependInfo(grade.DependRefID);
            Assert.Equal("<>", loaded.QulGuiComp);
            Assert.Equal("当指标_Q不等于'复杂'", loaded.ToRemark());
        }
    }
}
