/*
 * Checks that ForecastRuleInfo loads a rule row and fills its parameter values into the %P1%-style
 * placeholders of the description. A parameterless or missing rule loads with RuleID -1. A changed
 * parameter is saved through the non-public SaveToDB, and the stored number stays right while the
 * thread culture writes decimals with a comma.
 */
using System.Globalization;
using System.Reflection;
using System.Threading;
using IXVOTEC.MSRP.MetadataLib;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class ForecastRuleInfoTests : DatabaseTest
    {
        [Fact]
        public void ARuleLoadsWithItsParametersFilledIntoTheDescription()
        {
            Sql("INSERT INTO T_FORECAST_RULE (RuleID, UseGuiEffectType, JudgeNodeCode, ParamCount, Param1Value, Param2Value, RuleDescription, RegisterID, RegistDate)"
                + " VALUES (1, 1, 'N1', 2, 5.5, 3, @p0, 'u1', GETDATE())", "压力超过%P1%MPa持续%P2%天%P3%");
            Sql("INSERT INTO T_FORECAST_RULE (RuleID, UseGuiEffectType, JudgeNodeCode, ParamCount, RuleDescription, RegisterID, RegistDate)"
                + " VALUES (2, 1, 'N2', 0, '无参数', 'u1', GETDATE())");

            ForecastRuleInfo rule = new ForecastRuleInfo(1);
            Assert.Equal(new object[] { 1, EnumGuiEffectType.QunStatic, "N1", 2, 5.5, 3.0, "u1", "" },
                new object[] { rule.RuleID, rule.UseGuiEffectType, rule.JudgeNodeCode, rule.ParamCount, rule.Param1Value, rule.Param2Value, rule.RegisterID, rule.Remark });
            // Param1Value 5.5 and Param2Value 3 replace %P1% and %P2%; the row has no value for
            // %P3%, which stays as written.
            Assert.Equal("压力超过5.5MPa持续3天%P3%", rule.RuleDescription);
            // Rule 2 has no parameters and rule 3 has no row; both load with RuleID -1.
            Assert.Equal(-1, new ForecastRuleInfo(2).RuleID);
            Assert.Equal(-1, new ForecastRuleInfo(3).RuleID);

            rule.Param1Value = 2.5;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // SaveToDB is not public, so it is found by reflection and invoked with its single
                // string argument.
                Assert.True((bool)typeof(ForecastRuleInfo).GetMethod("SaveToDB", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rule, new object[] { "u2" }));
            }
            finally
            {
                // The culture is restored in finally, so a failed save does not leave de-DE on the
                // thread for later tests.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(2.5, Scalar("SELECT Param1Value FROM T_FORECAST_RULE WHERE RuleID=1"));
        }
    }
}
