using System;
using System.Collections.Generic;

namespace IXVOTEC.MSRP.MetadataLib
{
    /// <summary>
    /// 预警系统公共常量
    /// </summary>
    public static class WFPDataType
    {
        /// <summary>
        /// 无效日期 (1900-01-01, the same as DatabaseUtil.CErrorDate)
        /// </summary>
        public static readonly DateTime CErrorDate = new DateTime(1900, 1, 1);

        /// <summary>
        /// 汇总指标允许使用的统计函数 (upper-case name → description)
        /// </summary>
        public static readonly SortedList<string, string> CAllowConvergeFunc = new SortedList<string, string>
        {
            { "AVG", "平均值" },
            { "MAX", "最大值" },
            { "MIN", "最小值" },
            { "SUM", "求和" }
        };

        /// <summary>
        /// 绝对值函数名 (upper case)
        /// </summary>
        public const string CASBFunc = "ABS";

        /// <summary>
        /// 指标名称允许的前缀字母: 工作面、区段、巷道、硐室、片帮、煤柱、应力集中区域、断点
        /// </summary>
        public static readonly string[] CGuiNameLatinChar = new string[] { "w", "h", "h", "d", "p", "a", "c", "q" };

        private static readonly string[] m_ForecastGradeDescript = new string[] { "无", "稀少", "少", "中等", "严重" };
        private static readonly string[] m_SirenGradeDescript = new string[] { "正常", "一级预警", "二级预警", "三级预警", "四级预警" };

        /// <summary>
        /// 预测综合等级描述; "未知" for an undefined grade.
        /// </summary>
        public static string GetForecastGradeDescript(EnumForecastSynGrade ForecastSynGrade)
        {
            int grade = (int)ForecastSynGrade;
            return grade >= 0 && grade < m_ForecastGradeDescript.Length ? m_ForecastGradeDescript[grade] : "未知";
        }

        /// <summary>
        /// 预警综合等级描述; "未知" for an undefined grade.
        /// </summary>
        public static string GetSirenGradeDescript(EnumSirenSynGrade SirenSynGrade)
        {
            int grade = (int)SirenSynGrade;
            return grade >= 0 && grade < m_SirenGradeDescript.Length ? m_SirenGradeDescript[grade] : "未知";
        }
    }
}
