/*
 * Tests the QunGuiInfo expression helpers. They parse an expression into the indicator parameters
 * it uses, together with the aggregate applied to each. They rewrite ABS into IIF and evaluate
 * text expressions. They validate a custom expression against stored indicator rows. They also
 * save an aggregate indicator and read its parameter-to-function map back. Tests that need the
 * database first add rows through AddGui from GuiDatabaseTest, then build QunGuiInfo objects from
 * those rows.
 */
using System.Collections;
using System.Linq;
using IXVOTEC.MSRP.MetadataLib;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class ExpressionTests : GuiDatabaseTest
    {
        /// <summary>
        /// The allowed aggregate names are the keys of WFPDataType.CAllowConvergeFunc, read once
        /// when the class loads; a function name outside this set is reported in invalidFuncs.
        /// </summary>
        private static readonly string[] s_ConvergeFunc = WFPDataType.CAllowConvergeFunc.Keys.ToArray();

        /// <summary>
        /// Wraps ValidateAndCheckExpression with the shared allowed list; parameters maps each
        /// parameter name to its aggregate name, or to an empty string when the parameter is used
        /// bare.
        /// </summary>
        private static bool Check(string expression, out Hashtable parameters, out ArrayList invalidFuncs)
        {
            return QunGuiInfo.ValidateAndCheckExpression(expression, s_ConvergeFunc, out parameters, out invalidFuncs);
        }

        [Fact]
        public void ExpressionsAreParsedIntoParametersAndTheirAggregates()
        {
            Hashtable parameters;
            ArrayList invalidFuncs;
            // An expression with only numbers is valid and gives an empty parameter table, not
            // null.
            Assert.True(Check("1+2", out parameters, out invalidFuncs));
            Assert.Empty(parameters);
            // _X1 is wrapped in MAX, so it maps to "MAX"; _B appears bare, so it maps to "".
            Assert.True(Check("MAX(_X1)+_B*2", out parameters, out invalidFuncs));
            Assert.Equal("MAX", parameters["_X1"]);
            Assert.Equal("", parameters["_B"]);
            Assert.Equal(2, parameters.Count);
            // The check passes with ABS, and only the names inside it are compared, sorted because
            // Hashtable keys come in no fixed order.
            Assert.True(Check("100+ABS(_A-_B)", out parameters, out invalidFuncs));
            Assert.Equal(new object[] { "_A", "_B" }, parameters.Keys.Cast<object>().OrderBy(key => key));
            // _A is a prefix of _AB, yet both are found as separate parameters.
            Assert.True(Check("_A+_AB", out parameters, out invalidFuncs));
            Assert.Equal(new object[] { "_A", "_AB" }, parameters.Keys.Cast<object>().OrderBy(key => key));
            // _MAXV holds the letters MAX but is still taken as a parameter, not as a call to MAX.
            Assert.True(Check("_MAXV+MAX(_X1)", out parameters, out invalidFuncs));
            Assert.Equal(new object[] { "_MAXV", "_X1" }, parameters.Keys.Cast<object>().OrderBy(key => key));

            // A trailing operator and an unclosed parenthesis both fail the check.
            Assert.False(Check("_A+", out parameters, out invalidFuncs));
            Assert.False(Check("(_A", out parameters, out invalidFuncs));
            // An unknown function fails the check: its name lands in invalidFuncs and parameters
            // comes back null.
            Assert.False(Check("FOO(_A)+_B", out parameters, out invalidFuncs));
            Assert.Equal(new object[] { "FOO" }, invalidFuncs.ToArray());
            Assert.Null(parameters);
        }

        [Fact]
        public void AbsIsRewrittenAndTextExpressionsAreEvaluated()
        {
            // Lowercase abs is matched too, and the argument, with its parentheses, is repeated
            // three times: in the test, the positive branch and the negated branch.
            string rewritten = QunGuiInfo.ReplaceABSToIIF("1+abs(1.5-4)");
            Assert.Equal("1+IIF((1.5-4)>0,(1.5-4),-(1.5-4))", rewritten);
            // 1.5-4 is -2.5, which is not above 0, so the IIF takes -(-2.5) = 2.5, and 1+2.5 gives
            // 3.5.
            Assert.Equal(3.5, QunGuiInfo.EvalNumericByDataTable(rewritten));
            // An expression that cannot be evaluated returns double.MaxValue instead of throwing.
            Assert.Equal(double.MaxValue, QunGuiInfo.EvalNumericByDataTable("1+"));
            // Boolean expressions use DataTable syntax with AND; a malformed one returns false,
            // just as a false comparison does.
            Assert.True(QunGuiInfo.EvalBoolByDataTable("5>=2 AND 5<10"));
            Assert.False(QunGuiInfo.EvalBoolByDataTable("5<2"));
            Assert.False(QunGuiInfo.EvalBoolByDataTable("5<"));
        }

        [Fact]
        public void CustomExpressionsNeedEnabledQuantitativeParametersOfTheRightDimension()
        {
            // _C is the indicator being checked, and _B shares its work-face dimension; _X1 is on
            // emSecLane, _Q is qualitative and _D is stored but not in use.
            AddGui(1, "_C", EnumGuiDimensionType.emWork);
            AddGui(2, "_B", EnumGuiDimensionType.emWork);
            AddGui(3, "_X1", EnumGuiDimensionType.emSecLane);
            AddGui(4, "_Q", EnumGuiDimensionType.emWork, EnumGuiPropertyType.定性指标);
            AddGui(5, "_D", EnumGuiDimensionType.emWork, used: false);
            QunGuiInfo gui = new QunGuiInfo(1);
            string error;
            // MAX over the emSecLane _X1 and a bare work-face _B pass, and error is left as an
            // empty string.
            Assert.True(QunGuiInfo.ValidateCustomFuncExpression(gui, "MAX(_X1)+_B", out error));
            Assert.Equal("", error);
            // All four problems are gathered into one error string. The bare _X1 is reported as
            // not on the same dimension, and the aggregated _B as not one level lower. So a bare
            // parameter must share the indicator's dimension, and an aggregated one must sit on
            // the level below.
            Assert.False(QunGuiInfo.ValidateCustomFuncExpression(gui, "_X1+MAX(_B)+_Q+_D", out error));
            Assert.Contains("不存在或已经停用:_D", error);
            Assert.Contains("不是定量指标:_Q", error);
            Assert.Contains("同一空间维度上:_X1", error);
            Assert.Contains("低一级:_B", error);
            // ABS does not act like MAX here: _B inside it passes, as a bare work-face parameter
            // would.
            Assert.True(QunGuiInfo.ValidateCustomFuncExpression(gui, "ABS(_B)*2", out error));
            // TOP is not an accepted function, so the check fails.
            Assert.False(QunGuiInfo.ValidateCustomFuncExpression(gui, "TOP(_B)*2", out error));
            // A syntactically broken expression gets the fixed "cannot be evaluated" message as
            // its whole error.
            Assert.False(QunGuiInfo.ValidateCustomFuncExpression(gui, "_B+", out error));
            Assert.Equal("函数表达式不能求值", error);
        }

        [Fact]
        public void AnAggregateIndicatorIsSavedAndItsParametersMappedToTheirFunctions()
        {
            AddGui(1, "_B", EnumGuiDimensionType.emWork);
            AddGui(2, "_X1", EnumGuiDimensionType.emSecLane);
            AddGui(3, "_X12", EnumGuiDimensionType.emWork);
            // A new aggregate indicator _C on the work-face dimension, saved so that its
            // expression can be read back by name.
            QunGuiInfo gui = new QunGuiInfo
            {
                GuiChName = "汇总", GuiEnName = "_C", GuiPurposeType = EnumGuiPurposeType.WorkProgress, GuiDimensionType = EnumGuiDimensionType.emWork, DefPerson = "u1"
            };
            // The expression mixes bare parameters with an aggregated one, and _X12 begins with
            // the name _X1.
            gui.SetGuiProcessProperty("_B+_X12+MAX(_X1)", true);
            Assert.True(gui.SaveToDB());

            // The map is rebuilt from the saved expression: bare parameters give "", _X1 gives
            // "MAX", and _X12 stays apart from _X1.
            var functions = QunGuiInfo.GetParamConvertFuncSet(new QunGuiInfo("_C"));
            Assert.Equal("", functions["_B"]);
            Assert.Equal("", functions["_X12"]);
            Assert.Equal("MAX", functions["_X1"]);
            Assert.Equal(3, functions.Count);
            QunGuiInfo abs = new QunGuiInfo
            {
                GuiChName = "绝对值", GuiEnName = "_D", GuiPurposeType = EnumGuiPurposeType.WorkProgress, GuiDimensionType = EnumGuiDimensionType.emWork, DefPerson = "u1"
            };
            // Only _B is stored as the parameter list of ABS(_B)*2, as the next assertion reads
            // back.
            abs.SetGuiProcessProperty("ABS(_B)*2", true);
            Assert.True(abs.SaveToDB());
            Assert.Equal("_B", new QunGuiInfo("_D").CalcExpressionPararmGuis);
            // _B has no expression of its own, so its function map is null rather than empty.
            Assert.Null(QunGuiInfo.GetParamConvertFuncSet(new QunGuiInfo("_B")));
        }
    }
}
