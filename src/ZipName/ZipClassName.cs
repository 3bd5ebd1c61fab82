/*
 * Maps EnumLayerName values to physical table names through a fixed dictionary with one entry per
 * distinct value, so aliases that share a value resolve to the same table. The enum overload
 * throws for an unmapped value, while the string overload matches member names without regard to
 * case and otherwise returns its input unchanged. GetCustomLayerNameFromEnum defers to the enum
 * lookup. Callers such as WorkFaceBaseInfo splice the returned name straight into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace IXVOTEC.MSRP.ZipName
{
    /// <summary>
    /// 数据表(图层)名称转换
    /// </summary>
    public static class ZipClassName
    {
        #region 成员变量

        /// <summary>
        /// Physical table of each group of EnumLayerName members (one entry per value).
        /// </summary>
        private static readonly Dictionary<EnumLayerName, string> m_LayerFullNames = new Dictionary<EnumLayerName, string>
        {
            { EnumLayerName.WFP_BaseGuiInfo, "WFP_BaseGuiInfo" },
            { EnumLayerName.WFP_WorkFaceCommonParam, "WFP_WorkFaceCommonParam" },
            { EnumLayerName.WFP_CalcValueForMSingleSet, "WFP_CalcValueForMSingleSet" },
            { EnumLayerName.E_T_QUNYAJOINTABLE, "E_T_QUNYAJOINTABLE" },
            { EnumLayerName.T_SaftyEva_QulGuiValueInfo, "T_SaftyEva_QulGuiValueInfo" },
            { EnumLayerName.WFPQunGuiDependsQulGui, "WFPQunGuiDependsQulGui" },
            { EnumLayerName.emDestineFuncManageTable, "emDestineFuncManageTable" },
            { EnumLayerName.emFieldAttrTable, "emFieldAttrTable" },
            { EnumLayerName.T_FORECAST_RULE, "T_FORECAST_RULE" },
            { EnumLayerName.E_E_WORKFACE, "E_E_WORKFACE" },
            { EnumLayerName.T_WFP_CoalFaceInfo, "T_WFP_CoalFaceInfo" },
            { EnumLayerName.WFPToPlanDugWorkFace, "WFPToPlanDugWorkFace" },
            { EnumLayerName.EnumCoalLog, "EnumCoalLog" },
            { EnumLayerName.WFPDugFaceLog, "WFPDugFaceLog" },
            { EnumLayerName.WFP_BoreUseMagement, "WFP_BoreUseMagement" },
            { EnumLayerName.BOREPARAMETER, "BOREPARAMETER" },
            { EnumLayerName.WFP_WorkFaceMasterPrewarningResult, "WFP_WorkFaceMasterPrewarningResult" },
            { EnumLayerName.WFP_PreMasterGuicalcValueSet, "WFP_PreMasterGuicalcValueSet" },
            { EnumLayerName.CBurstUserViewResult, "CBurstUserViewResult" },
            { EnumLayerName.BASEPERSONINFO, "BASEPERSONINFO" },
            { EnumLayerName.CM_BaseMineResource, "CM_BaseMineResource" },
            { EnumLayerName.K5_传感器变更日志, "K5_传感器变更日志" },
            { EnumLayerName.WFPREDREPORT, "WFPREDREPORT" },
            { EnumLayerName.WFPSysCode, "WFPSysCode" },
            { EnumLayerName.enumPrediction, "enumPrediction" },
            { EnumLayerName.enumPredictionH, "enumPredictionH" },
            { EnumLayerName.enumForecastSheetInfo, "enumForecastSheetInfo" },
            { EnumLayerName.enumForecastSheetBackup, "enumForecastSheetBackup" },
            { EnumLayerName.WFP_WorkFaceSensor, "WFP_WorkFaceSensor" },
            { EnumLayerName.E_T_FACEANDSHEETJOINTABLE, "E_T_FACEANDSHEETJOINTABLE" },
            { EnumLayerName.emWorkFaceStaticTable, "emWorkFaceStaticTable" }
        };

        #endregion

        #region 公共方法

        /// <summary>
        /// 得到数据表的物理名称 (no owner or database prefix), usable as
        /// <c>EnumLayerName.X.GetLayerFullName()</c> too.
        /// </summary>
        /// <exception cref="ArgumentException">the value names no table</exception>
        public static string GetLayerFullName(this EnumLayerName LayerName)
        {
            string fullName;
            // The key is the numeric value, so any alias finds its group's entry: QulGuiInfo
            // (25101) yields "WFP_BaseGuiInfo". The dictionary holds one key per value, because
            // adding a second alias of the same value would throw when the type initializes.
            if (!m_LayerFullNames.TryGetValue(LayerName, out fullName))
            {
                // The cast prints the number, so (EnumLayerName)99999 gives "Unknown layer 99999".
                throw new ArgumentException("Unknown layer " + (int)LayerName, "LayerName");
            }
            return fullName;
        }

        /// <summary>
        /// 得到图层的物理名称: the table of the EnumLayerName member with this name (ignoring case),
        /// otherwise the name itself.
        /// </summary>
        public static string GetLayerFullName(string LayerName)
        {
            // GetNames includes every alias, so "enumcoallog" matches both EnumCoalLog and
            // enumCoalLog; both are 25113, so the first match gives the same table.
            foreach (string memberName in Enum.GetNames(typeof(EnumLayerName)))
            {
                if (string.Equals(memberName, LayerName, StringComparison.OrdinalIgnoreCase))
                {
                    // Parsing the exact member name gives its value, which then resolves through
                    // the dictionary: "t_result" becomes 25117 and then
                    // "WFP_WorkFaceMasterPrewarningResult".
                    return GetLayerFullName((EnumLayerName)Enum.Parse(typeof(EnumLayerName), memberName));
                }
            }
            // An unmatched name passes through unchanged, so raw table names still work. A null
            // name matches nothing and comes back as null.
            return LayerName;
        }

        /// <summary>
        /// 得到图层短名称: the text after the last '.', or the name itself when it has none.
        /// </summary>
        public static string GetLayerShortName(string LayerFullName)
        {
            // When there is no '.', LastIndexOf gives -1, so the substring starts at 0:
            // "dbo.EnumCoalLog" gives "EnumCoalLog", and "EnumCoalLog" stays whole.
            return LayerFullName.Substring(LayerFullName.LastIndexOf('.') + 1);
        }

        /// <summary>
        /// 得到图层在字段属性表(emFieldAttrTable.LayerCustomName)中的注册名称
        /// </summary>
        public static string GetCustomLayerNameFromEnum(EnumLayerName LayerName)
        {
            // This shares the enum overload's ArgumentException for unmapped values.
            return GetLayerFullName(LayerName);
        }

        /// <summary>
        /// 本机所属矿井编号 (appSettings key "MineCode"; "" when unset)
        /// </summary>
        public static string MineCode
        {
            get
            {
                // The setting is read again on every access, and a missing key becomes "".
                return ConfigurationManager.AppSettings["MineCode"] ?? "";
            }
        }

        #endregion
    }
}
