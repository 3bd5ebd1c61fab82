/*
 * GuiDatabaseTest inserts indicator rows straight into WFP_BaseGuiInfo, and QunGuiInfoTests checks
 * the quantitative indicator class against them. The tests define indicators of several processing
 * kinds and check the process priority each gets. They check that duplicate names are refused and
 * validation errors are reported. They build the editor lists of fields and allowed parameter
 * indicators. They check that an indicator a face still uses cannot be switched off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVOTEC.MSRP.MetadataLib;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    /// <summary>
    /// Base of the indicator tests: puts in indicator rows as the editor would have saved them.
    /// </summary>
    public abstract class GuiDatabaseTest : DatabaseTest
    {
        /// <summary>
        /// Only ID, names, purpose, property type, dimension and used flag vary, and the Chinese
        /// name is the English name with a fixed prefix; every other column gets a fixed value.
        /// </summary>
        protected static void AddGui(int id, string enName, EnumGuiDimensionType dimension,
            EnumGuiPropertyType property = EnumGuiPropertyType.emQunGui, EnumGuiPurposeType purpose = EnumGuiPurposeType.WorkProgress, bool used = true)
        {
            Sql("INSERT INTO WFP_BaseGuiInfo (GuiID, ChName, EnName, EffectType, PurposeType, PropertyType, DimensionType, PhysicsType, IsDirectPrewarning,"
                + " GuiProcessType, InputType, IsInputVisible, IsOutputVisible, IsUsed, DefPerson, DefTime)"
                + " VALUES (@p0, @p1, @p2, 0, @p3, @p4, @p5, 0, 0, 0, 1, 1, 1, @p6, 'u1', GETDATE())",
                id, "指标" + enName, enName, (int)purpose, (int)property, (int)dimension, used);
        }
    }

    public class QunGuiInfoTests : GuiDatabaseTest
    {
        private static QunGuiInfo NewGui(string enName)
        {
            // An in-use, static, quantitative work-face indicator with the given English name;
            // each test then sets how its value is processed.
            return new QunGuiInfo
            {
                GuiChName = "指标" + enName, GuiEnName = enName, GuiUnit = "m", GuiEffectType = EnumGuiEffectType.QunStatic,
                GuiPurposeType = EnumGuiPurposeType.WorkProgress, GuiDimensionType = EnumGuiDimensionType.emWork, IsUsing = true, DefPerson = "u1"
            };
        }

        [Fact]
        public void DefinesIndicatorsOfEveryProcessTypeLoadsThemAndUpdates()
        {
            // Registers GetWaveCrestValue as an enabled function so SetGuiProcessProperty accepts
            // it by name.
            Sql("INSERT INTO emDestineFuncManageTable (FuncID, FuncEnName, IsUsing) VALUES (1, 'GetWaveCrestValue', 1)");
            QunGuiInfo direct = NewGui("_A");
            direct.GuiInputType = EnumGuiInputType.下拉框;
            direct.IsInputVisible = true;
            Assert.True(direct.SetGuiProcessProperty(false));
            Assert.True(direct.ValidateGui());
            Assert.True(direct.SaveToDB());
            // The first saved indicator gets ID 1 and is no longer new.
            Assert.Equal(1, direct.GuiID);
            Assert.False(direct.IsNewGui);

            QunGuiInfo func = NewGui("_B");
            // A function name missing from the function table is refused.
            Assert.False(func.SetGuiProcessProperty("NoSuchFunc"));
            Assert.True(func.SetGuiProcessProperty("GetWaveCrestValue"));
            Assert.True(func.SaveToDB());
            QunGuiInfo kj = NewGui("_K");
            kj.SetGuiProcessProperty(true);
            Assert.True(kj.SaveToDB());
            QunGuiInfo outer = NewGui("_R");
            outer.SetGuiProcessProperty(EnumGuiValueOuterRefType.emFieldData, "_B");
            // AdjustProcessPRI sets the priority before saving; with _B at 1, _R ends at 3.
            Assert.True(outer.AdjustProcessPRI());
            Assert.Equal(3, outer.GuiProcessPRI);
            Assert.True(outer.SaveToDB());
            QunGuiInfo calc = NewGui("_C");
            calc.SetGuiProcessProperty("(_A+_R)/2", false);
            Assert.True(calc.SaveToDB());

            // As loaded back, _A and _K are at 0 and _B at 1, while _C is at 4, one above _R, the
            // highest of its parameters.
            Assert.Equal(new[] { 0, 1, 0, 3, 4 }, new[] { "_A", "_B", "_K", "_R", "_C" }.Select(name => new QunGuiInfo(name).GuiProcessPRI));
            QunGuiInfo loaded = new QunGuiInfo(5);
            Assert.Equal("_C", loaded.GuiEnName);
            // An expression indicator loads as emConverge, and its parameter names are stored
            // comma-separated in no fixed order.
            Assert.Equal(EnumGuiProcessType.emConverge, loaded.GuiProcessType);
            Assert.Equal("(_A+_R)/2", loaded.CalcExpression);
            Assert.Equal(new[] { "_A", "_R" }, loaded.CalcExpressionPararmGuis.Split(',').OrderBy(name => name));
            Assert.Equal("GetWaveCrestValue", new QunGuiInfo(2).DestineFuncName);
            Assert.Equal(EnumGuiValueOuterRefType.emFieldData, new QunGuiInfo("_R").OuterRefType);
            // The physics type was never set and loads as the static kind.
            Assert.Equal(EnumGuiPhysicsType.静态类指标, loaded.GuiPhysicsType);

            loaded = new QunGuiInfo("_A");
            Assert.Equal(EnumGuiInputType.下拉框, loaded.GuiInputType);
            loaded.GuiChName = "改名";
            Assert.True(loaded.SaveToDB());
            Assert.Equal("改名", new QunGuiInfo(1).GuiChName);
            // The update rewrites the row without changing the stored input type.
            Assert.Equal(1, Scalar("SELECT InputType FROM WFP_BaseGuiInfo WHERE GuiID=1"));
            // A missing ID loads with an empty English name instead of throwing.
            Assert.Equal("", new QunGuiInfo(99).GuiEnName);
        }

        [Fact]
        public void SaveRefusesADuplicateNameAndReportsEveryValidationProblem()
        {
            // The existing row is qualitative, yet its English name still blocks a quantitative
            // indicator of the same name.
            AddGui(7, "_A", EnumGuiDimensionType.emWork, EnumGuiPropertyType.定性指标);
            QunGuiInfo gui = NewGui("_A");
            gui.IsInputVisible = true;
            Exception duplicate = Assert.Throws<Exception>(() => gui.SaveToDB());
            Assert.Contains("'_A'的指标已经存在", duplicate.Message);
            // The refused save adds no row.
            Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM WFP_BaseGuiInfo")));

            // An empty English name plus an emNoRef outer reference with no field name:
            // ValidateGui throws once, and its message names all three problems.
            QunGuiInfo invalid = NewGui("");
            invalid.SetGuiProcessProperty(EnumGuiValueOuterRefType.emNoRef, "");
            string message = Assert.Throws<Exception>(() => invalid.ValidateGui()).Message;
            Assert.Contains("指标英文名称不能为空", message);
            Assert.Contains("必须指定引入类型", message);
            Assert.Contains("引入的字段名指标名称", message);
            // The same invalid setup makes AdjustProcessPRI return false.
            Assert.False(invalid.AdjustProcessPRI());
        }

        [Fact]
        public void EditorListsOfferFieldsAndCompatibleIndicators()
        {
            // Only the FieldType 2 row appears in the argument list below, so it has a single
            // entry.
            Sql("INSERT INTO emFieldAttrTable (LayerCustomName, FieldName, AliasName, FieldType) VALUES ('emWorkFaceStaticTable', 'Depth', '埋深', 2)");
            Sql("INSERT INTO emFieldAttrTable (LayerCustomName, FieldName, AliasName, FieldType) VALUES ('emWorkFaceStaticTable', 'Shape', '形状', 9)");
            AddGui(1, "_W1", EnumGuiDimensionType.emWork);
            AddGui(2, "_W2", EnumGuiDimensionType.emWork, purpose: EnumGuiPurposeType.AccidentAccount);
            AddGui(3, "_S1", EnumGuiDimensionType.emSecLane);
            AddGui(4, "_L1", EnumGuiDimensionType.emLane);
            AddGui(5, "_W3", EnumGuiDimensionType.emWork, used: false);
            AddGui(6, "_Q1", EnumGuiDimensionType.emWork, EnumGuiPropertyType.定性指标);
            AddGui(7, "_W4", EnumGuiDimensionType.emWork);

            // emArgument lists fields of the static face table, keyed by field name with the alias
            // as value.
            Assert.Equal("埋深", QunGuiInfo.GetFieldOrGuiByOuterRefType(EnumGuiPropertyType.emQunGui, EnumGuiPurposeType.WorkProgress, EnumGuiValueOuterRefType.emArgument, "")["Depth"]);
            Assert.Single(QunGuiInfo.GetFieldOrGuiByOuterRefType(EnumGuiPropertyType.emQunGui, EnumGuiPurposeType.WorkProgress, EnumGuiValueOuterRefType.emArgument, ""));
            // emFieldData with _W1 returns only _W4: _W2 differs in purpose, _W3 is off, _Q1 is
            // qualitative, and _W1 itself is left out.
            Assert.Equal(new[] { "_W4" }, QunGuiInfo.GetFieldOrGuiByOuterRefType(EnumGuiPropertyType.emQunGui, EnumGuiPurposeType.WorkProgress, EnumGuiValueOuterRefType.emFieldData, "_W1").AllKeys);
            // emQuGui lists indicators keyed by English name with the Chinese name as value.
            Assert.Equal("指标_S1", QunGuiInfo.GetFieldOrGuiByOuterRefType(EnumGuiPropertyType.emQunGui, EnumGuiPurposeType.WorkProgress, EnumGuiValueOuterRefType.emQuGui, "")["_S1"]);
            // emNoRef has no list and gives null.
            Assert.Null(QunGuiInfo.GetFieldOrGuiByOuterRefType(EnumGuiPropertyType.emQunGui, EnumGuiPurposeType.WorkProgress, EnumGuiValueOuterRefType.emNoRef, ""));

            // Indicator 1 allows IDs 2, 3 and 7: in-use quantitative work-face indicators of any
            // purpose, plus the emSecLane one. The lane, off, qualitative and self rows are
            // excluded.
            Assert.Equal(new[] { 2, 3, 7 }, QunGuiInfo.GetAllowParamGuiByGui(new QunGuiInfo(1)).Select(gui => gui.GuiID));
            // The emSecLane indicator allows only the lane one, ID 4, and the lane indicator gets
            // null.
            Assert.Equal(new[] { 4 }, QunGuiInfo.GetAllowParamGuiByGui(new QunGuiInfo(3)).Select(gui => gui.GuiID));
            Assert.Null(QunGuiInfo.GetAllowParamGuiByGui(new QunGuiInfo(4)));
        }

        [Fact]
        public void AnIndicatorAFaceUsesCannotBeSwitchedOff()
        {
            AddGui(1, "_A", EnumGuiDimensionType.emWork);
            AddGui(2, "_Q", EnumGuiDimensionType.emWork, EnumGuiPropertyType.定性指标);
            // F1 uses indicator 1, F2 has it switched off, and F3 uses the qualitative indicator 2
            // through the sheet join table.
            Sql("INSERT INTO E_T_QUNYAJOINTABLE (FaceID, GuiID, IsUsed, IsSheetInput) VALUES ('F1', 1, 1, 0)");
            Sql("INSERT INTO E_T_QUNYAJOINTABLE (FaceID, GuiID, IsUsed, IsSheetInput) VALUES ('F2', 1, 0, 0)");
            Sql("INSERT INTO E_T_FACEANDSHEETJOINTABLE (FaceID, GuiID, IsUsed) VALUES ('F3', 2, 1)");

            QunGuiInfo qun = new QunGuiInfo(1);
            QulGuiInfo qul = new QulGuiInfo(2);
            // Only faces with IsUsed set are returned, each read from the join table of its
            // indicator kind.
            Assert.Equal(new object[] { "F1" }, qun.WorkFaceUsingCurrentGui().ToArray());
            Assert.Equal(new object[] { "F3" }, qul.WorkFaceUsingCurrentGui().ToArray());
            // Setting IsUsing to false throws while a face uses the indicator; setting it to true
            // is accepted.
            Assert.Contains("不能停用", Assert.Throws<Exception>(() => qun.IsUsing = false).Message);
            Assert.Throws<Exception>(() => qul.IsUsing = false);
            qun.IsUsing = true;
            Assert.True(qun.IsUsing);

            Sql("UPDATE E_T_QUNYAJOINTABLE SET IsUsed=0");
            // With no face using it, the list is null rather than empty, and the indicator can be
            // switched off and saved.
            Assert.Null(qun.WorkFaceUsingCurrentGui());
            qun.IsUsing = false;
            Assert.True(qun.SaveToDB());
            Assert.False(new QunGuiInfo(1).IsUsing);
        }
    }
}
