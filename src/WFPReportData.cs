/*
 * Builds the data behind one work-face report, all of it tied to a single prediction record
 * (m_PreMasterID) and one work face. The constructor stores the inputs, reads the group number and
 * bore use type for that prediction, loads the list of dynamic indicator IDs and builds the
 * general-info object. Most export methods repeat one pattern. They pick a set of purpose types
 * from the work face type, query indicator definitions from WFP_BaseGuiInfo joined with the face's
 * configured indicators, and store them in m_GuiHashTable keyed by the GuiID string. They then
 * read the stored values for the prediction and turn each into a name/value row. Each export
 * rebuilds m_GuiHashTable itself, so the methods can be called in any order, and each opens its
 * own SQL connections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.ZipName;

using CrystalDecisions.CrystalReports;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

using System.Data.SqlClient;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 防突报表集成数据提取类
    /// </summary>
    public class WFPReportData
    {
        //防突工作地点对象
        WorkFaceBaseInfo m_pWorkFaceBaseInfo;

        /// <summary>
        /// 防突地理记录ID
        /// </summary>
        private int m_OperationLogID = 0;
        /// <summary>
        /// 序号
        /// </summary>
        private int m_SerialNum = 0;

        /// <summary>
        /// Key of the prediction record that every value query filters on. The history export uses
        /// it as an upper bound, taking only earlier records.
        /// </summary>
        private int m_PreMasterID = 0;

        //Hashtable的Key为GuiID Value为该指标数据输入的形式
        private Hashtable m_GuiHashTable = null;
        private Hashtable m_BoreNumDepthHashTable = null;
        //基本信息存储到类的变量中
        private WFPReportGeneralInfo m_WFPReportGeneralInfo = null;

        /// <summary>
        /// Dynamic indicator IDs loaded once in the constructor. Only the dynamic single-indicator
        /// export reads this field, to leave these IDs out. ExportDynamicGuiValueDataTable reports
        /// them from a fresh copy of the list.
        /// </summary>
        private SortedList<int, EnumKJDynamicGui> m_KJDynamicGuis = null;
        //存储巷道图层
        private IFeatureLayer m_pTunnFeatureLayer = null;

        /// <summary>
        /// 洞深指标集ID
        /// </summary>
        private int m_GroupID;
        /// <summary>
        /// Set together with m_GroupID by GetGroupID. It is passed both to WFPReportGeneralInfo and
        /// to the bore sketch.
        /// </summary>
        private EnumBoreUseType m_BoreUseType;

        /// <summary>
        /// 防突报表集成数据提取类构造函数
        /// </summary>
        /// <param name="pWorkFaceBaseInfo">工作面信息</param>
        /// <param name="pTunnFeatureLayer">巷道图层（巷道示意图必备）</param>
        /// <param name="PreMasterID">预测ID</param>
        public WFPReportData(WorkFaceBaseInfo pWorkFaceBaseInfo, IFeatureLayer pTunnFeatureLayer, int PreMasterID, int WorkLogID, int SerialNum)
        {
            // The assignment order matters: GetGroupID below reads m_PreMasterID, so that field
            // must be set before the call, or the lookup runs with 0.
            m_pWorkFaceBaseInfo = pWorkFaceBaseInfo;
            m_PreMasterID = PreMasterID;
            m_OperationLogID = WorkLogID;
            m_SerialNum = SerialNum;
            // Resolves the group number and bore use type in one query. With no matching bore row
            // it falls back to group 0 and the default use type.
            m_GroupID = GetGroupID(out m_BoreUseType);//获取钻孔使用类型

            m_pTunnFeatureLayer = pTunnFeatureLayer;
            // Cached for the lifetime of this object and read only by
            // ExportWorkFaceZhMGuiInfoToDataTable.
            m_KJDynamicGuis = WFPDynamicGuiProcess.GetAllKJDynamicGuiID();
            // Built last because it needs the group ID and bore use type resolved above. The
            // single-indicator exports later read CoalSeamThickness, Geography and Ch4 from it.
            m_WFPReportGeneralInfo = new WFPReportGeneralInfo(pWorkFaceBaseInfo.WorkFaceCode, WorkLogID, m_GroupID, m_BoreUseType);
        }

        /// <summary>
        /// 获取工作面所在矿井和工作面名称
        /// </summary>
        /// <returns>合并后的字符串</returns>
        public string GetCoalAndWFName()
        {
            // Stays empty when no mine row matches, so the result is then just the work face name.
            string strMineName = "";

            // Opens its own connection for this one lookup. The connection is disposed at the end
            // of the using block, which also ends the reader.
            using (SqlConnection CMconnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                CMconnection.Open();
                string strSql = "Select MineName From " + ZipClassName.GetLayerFullName(EnumLayerName.CM_BaseMineResource) + " Where MineCode=@MineCode";
                SqlCommand CMMyCommand = new SqlCommand(strSql, CMconnection);
                // A null mine code is bound as an empty string, so the query runs and simply finds
                // no row.
                CMMyCommand.Parameters.AddWithValue("@MineCode", m_pWorkFaceBaseInfo.ToMineCode ?? "");
                SqlDataReader pReader = CMMyCommand.ExecuteReader();
                // Only the first matching row is used, even if several mines share the code.
                if (pReader.Read())
                {
                    strMineName = pReader[0].ToString();
                }
                else
                {
                    strMineName = "";
                }
            }

            // The two names are joined with no separator. For example, mine "MineA" and face
            // "Face1" give "MineAFace1".
            return strMineName + m_pWorkFaceBaseInfo.WorkFaceName;
        }

        /// <summary>
        /// 获取工作面的洞深指标集
        /// </summary>
        /// <returns></returns>
        int GetGroupID(out EnumBoreUseType BoreUseType)
        {
            // Joins the prediction's value rows to the bore table on BoreID. The prediction ID is
            // appended into the SQL text as an integer literal, so the value rows of any indicator
            // that has a bore take part.
            string strSql = "Select B.BoreUseType,B.GroupNum From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_PreMasterGuicalcValueSet) + " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BoreUseMagement) +
                            " As B Where A.PreMasterID=" + m_PreMasterID + " And A.BoreID=B.BoreID";
            using (SqlConnection connection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                // Unlike the other queries, this one has no @FaceID parameter; the prediction ID
                // alone selects the rows.
                connection.Open();
                SqlCommand myCommand = new SqlCommand(strSql, connection);

                SqlDataReader pReader = myCommand.ExecuteReader();
                // The query has no ORDER BY, so when several bores match, whichever row the server
                // returns first decides both outputs.
                if (pReader.Read())
                {
                    // GetInt32 needs both columns to be int in the database. The first column is
                    // cast directly to the enum, and the second is the group number returned to
                    // the constructor.
                    BoreUseType = (EnumBoreUseType)pReader.GetInt32(0);
                    return pReader.GetInt32(1);
                }
                else
                {
                    // No value row with a bore for this prediction: use type falls back to
                    // 线上进行特征参数测试 and the group to 0. Both defaults flow into the general info and
                    // the bore sketch.
                    BoreUseType = EnumBoreUseType.线上进行特征参数测试;
                    return 0;
                }
            }
        }

        /// <summary>
        /// 工作面基本信息
        /// </summary>
        /// <returns>工作面基本信息</returns>
        public WFPReportGeneralInfo ExportWFPGeneralInfo()
        {
            try
            {
                // Returns the instance built in the constructor, not a copy, so changes a caller
                // makes to it are seen by later callers and by the single-indicator exports that
                // read it.
                return m_WFPReportGeneralInfo;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 工作面中单个指标的数据
        /// </summary>
        /// <returns></returns>
        public DataTable ExportWorkFaceZhMGuiInfoToDataTable()
        {
            #region 工作面则指标值
            // Two text columns, name and value. The coal seam thickness row always comes first,
            // before any indicator rows, even when no indicator matches.
            DataTable ReportDataTable = new DataTable();
            ReportDataTable.Columns.Add("指标名称");
            ReportDataTable.Columns.Add("指标值");
            ReportDataTable.Rows.Add("工作面煤厚(m)：", m_WFPReportGeneralInfo.CoalSeamThickness);

            string strSql = "";
            //工作面单指标数据
            if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.掘进工作面)
            {
                // For 掘进工作面 the UNION combines two sources of indicators configured for this face:
                // WFP_CalcValueForMSingleSet and WorkFaceQulGuiInfo. Each is joined with
                // WFP_BaseGuiInfo and kept only if it is output-visible, of dimension 单一指标 and of
                // physics type 动态类指标, with one of four purpose types.
                strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                         " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                         " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                         " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.巷道预测指标集) + ") And A.FaceID=@FaceID" +
                         " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.动态类指标) +
                         " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                         " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                         " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                         " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.巷道预测指标集) + ") And A.FaceID=@FaceID" +
                         " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.动态类指标);
            }
            else if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.回采工作面)
            {
                // Same query shape, but for 回采工作面 the purpose set is 钻屑法测试指标, 通用防突指标集, 区域验证指标集 and
                // 钻孔瓦斯流量.
                strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                         " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                         " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                         " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.区域验证指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + ") And A.FaceID=@FaceID" +
                         " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.动态类指标) +
                         " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                         " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                         " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                         " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.区域验证指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + ") And A.FaceID=@FaceID" +
                         " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.动态类指标);
            }
            else if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.采掘过煤门)
            {
                // For 采掘过煤门 the purpose set is 钻屑法测试指标, 接替工作面指标集, 钻孔瓦斯流量 and 通用防突指标集.
                strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                         " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                         " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) +
                         " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) + ") And A.FaceID=@FaceID" +
                         " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.动态类指标) +
                         " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                         " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                         " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) +
                         " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) + ") And A.FaceID=@FaceID" +
                         " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.动态类指标);
            }
            else
            {
                // Any other work face type leaves the command text empty. ExecuteReader then
                // throws, and since this method has no catch, the exception reaches the caller.
                strSql = "";
            }
            using (SqlConnection Connection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                Connection.Open();
                SqlCommand myCommand = new SqlCommand(strSql, Connection);
                // Both halves of the UNION share this one @FaceID parameter. A null face code is
                // bound as an empty string.
                myCommand.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader pReader = myCommand.ExecuteReader();
                // Replaces the shared table, discarding whatever a previous export stored. After
                // this method it holds only the dynamic single indicators of this face.
                m_GuiHashTable = new Hashtable();
                string _GuiStr = "";
                // Every column except GuiID comes from WFP_BaseGuiInfo. A GuiID found in both
                // sources therefore yields identical rows, which UNION merges, so the Add below
                // normally meets each key once.
                while (pReader.Read())//GuiID,Unit,ChName,ValueType(数据采集时直接输入还是选择输入)
                {
                    // Builds the display label with a full-width colon. For example, ChName "S"
                    // with Unit "kg/m" gives "S(kg/m)：", and a null or empty unit gives "S：".
                    if (!pReader.IsDBNull(pReader.GetOrdinal("Unit")) && pReader["Unit"].ToString() != "")
                    {
                        _GuiStr = pReader["ChName"].ToString() + "(" + pReader["Unit"].ToString() + ")：";
                    }
                    else
                    {
                        _GuiStr = pReader["ChName"].ToString() + "：";
                    }

                    // A null InputType is treated as 直接键入. Otherwise the stored integer is cast to
                    // the enum.
                    EnumGuiInputType _InputType = !pReader.IsDBNull(pReader.GetOrdinal("InputType")) ? (EnumGuiInputType)Convert.ToInt32(pReader["InputType"]) : EnumGuiInputType.直接键入;
                    // The label built above is passed as the name argument. PropertyType must be
                    // non-null here, or Convert.ToInt32 throws.
                    BaseGuiInfoForDateInput _BaseGuiInfo = new BaseGuiInfoForDateInput(Convert.ToInt32(pReader["GuiID"]), _GuiStr, (EnumGuiPropertyType)Convert.ToInt32(pReader["PropertyType"]), _InputType);

                    // IDs in m_KJDynamicGuis are not stored, so their values are silently skipped
                    // in the second pass; ExportDynamicGuiValueDataTable reports them instead.
                    if (!m_KJDynamicGuis.Keys.Contains(Convert.ToInt32(pReader["GuiID"]))) m_GuiHashTable.Add(pReader["GuiID"].ToString(), _BaseGuiInfo);
                }
                // The reader must be closed before the same command runs again on this connection,
                // because a connection serves one open reader at a time unless multiple active
                // result sets are enabled.
                pReader.Close();

                // Reads the stored values of this prediction for the 单一指标 dimension. DISTINCT
                // applies to the GuiID and value pair, so one GuiID stored with two different
                // values produces two report rows.
                strSql = "Select distinct( GuiID) ,GuiSrcValue From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_PreMasterGuicalcValueSet) + " Where DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " and PreMasterID=" + m_PreMasterID;
                string _GuiValue = "";
                // The @FaceID parameter stays attached to the command but is not referenced by the
                // new text.
                myCommand.CommandText = strSql;
                pReader = myCommand.ExecuteReader();
                // Rows are added in the order this second query returns them, not in the order of
                // the definitions.
                while (pReader.Read())//GuiID，GuiSrcValue
                {
                    // Values of indicators that are not in the table are dropped: those not
                    // configured for this face, hidden, of another physics type or listed as
                    // dynamic.
                    if (m_GuiHashTable.ContainsKey(pReader["GuiID"].ToString()))
                    {
                        BaseGuiInfoForDateInput _BaseGuiInfo = (BaseGuiInfoForDateInput)m_GuiHashTable[pReader["GuiID"].ToString()];
                        if (_BaseGuiInfo.GuiID == Convert.ToInt32(pReader["GuiID"]))
                        {
                            // TextBox indicators show the stored text as it is. Any other input
                            // form stores a numeric code that is turned into its item text, so
                            // such a value must convert to an int, or the method throws.
                            if (_BaseGuiInfo.GuiDateInpuType == EnumGuiDateInpuType.TextBox)
                            {
                                _GuiValue = pReader["GuiSrcValue"].ToString();
                            }
                            else
                            {
                                _GuiValue = _BaseGuiInfo.GetCboItemStringFromValue(Convert.ToInt32(pReader["GuiSrcValue"]));
                            }
                            object[] _Temp = { _BaseGuiInfo.GuiChName, _GuiValue };
                            ReportDataTable.Rows.Add(_Temp);
                        }
                    }
                }
                Connection.Close();
            }

            // Holds the thickness row followed by one row per matched value.
            return ReportDataTable;
            #endregion
        }

        /// <summary>
        /// 工作面中单个指标的数据
        /// </summary>
        /// <returns></returns>
        public DataTable ExportWorkFaceZhDGuiInfoToDataTable()
        {
            // Same name/value layout as the dynamic export, but with no leading thickness row. The
            // last row carries the Geography text from the general info.
            DataTable ReportDataTable = new DataTable();
            ReportDataTable.Columns.Add("指标名称");
            ReportDataTable.Columns.Add("指标值");
            string strSql = "";
            //工作面单指标数据
            if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.掘进工作面)
            {
                // Same purpose filters per face type as the dynamic export, here restricted to
                // physics type 静态类指标.
                strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                        " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.巷道预测指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.静态类指标) +
                        " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                        " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.巷道预测指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.静态类指标);
            }
            else if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.回采工作面)
            {
                strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                    " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                    " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.区域验证指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.静态类指标) +
                        " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                    " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.区域验证指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.静态类指标);
            }
            else if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.采掘过煤门)
            {
                strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) +
                        " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.静态类指标) +
                        " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) +
                        " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.静态类指标);
            }
            else
            {
                // An unknown face type again leaves empty command text, which makes ExecuteReader
                // throw to the caller.
                strSql = "";
            }

            using (SqlConnection Connection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                Connection.Open();
                SqlCommand myCommand = new SqlCommand(strSql, Connection);
                myCommand.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader pReader = myCommand.ExecuteReader();
                // Rebuilt for static single indicators only. Unlike the dynamic export, the IDs in
                // m_KJDynamicGuis are not excluded here.
                m_GuiHashTable = new Hashtable();
                string _GuiStr = "";
                while (pReader.Read())//GuiID,Unit,ChName,ValueType(数据采集时直接输入还是选择输入)
                {
                    if (!pReader.IsDBNull(pReader.GetOrdinal("Unit")) && pReader["Unit"].ToString() != "")
                    {
                        _GuiStr = pReader["ChName"].ToString() + "(" + pReader["Unit"].ToString() + ")：";
                    }
                    else
                    {
                        _GuiStr = pReader["ChName"].ToString() + "：";
                    }

                    EnumGuiInputType _InputType = !pReader.IsDBNull(pReader.GetOrdinal("InputType")) ? (EnumGuiInputType)Convert.ToInt32(pReader["InputType"]) : EnumGuiInputType.直接键入;
                    BaseGuiInfoForDateInput _BaseGuiInfo = new BaseGuiInfoForDateInput(Convert.ToInt32(pReader["GuiID"]), _GuiStr, (EnumGuiPropertyType)Convert.ToInt32(pReader["PropertyType"]), _InputType);
                    // Keyed by the GuiID string, the same text form that the value pass below uses
                    // for lookups.
                    m_GuiHashTable.Add(pReader["GuiID"].ToString(), _BaseGuiInfo);
                }
                pReader.Close();

                // The value query is the same as in the dynamic export; only the definitions
                // loaded above decide which values appear.
                strSql = "Select distinct( GuiID) ,GuiSrcValue From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_PreMasterGuicalcValueSet) + " Where DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " and PreMasterID=" + m_PreMasterID;
                string _GuiValue = "";
                myCommand.CommandText = strSql;
                pReader = myCommand.ExecuteReader();
                while (pReader.Read())//GuiID，GuiSrcValue
                {
                    if (m_GuiHashTable.ContainsKey(pReader["GuiID"].ToString()))
                    {
                        BaseGuiInfoForDateInput _BaseGuiInfo = (BaseGuiInfoForDateInput)m_GuiHashTable[pReader["GuiID"].ToString()];
                        if (_BaseGuiInfo.GuiID == Convert.ToInt32(pReader["GuiID"]))
                        {
                            // Values in combo form must convert to an int for the item text
                            // lookup, and a null value there throws.
                            if (_BaseGuiInfo.GuiDateInpuType == EnumGuiDateInpuType.TextBox)
                            {
                                _GuiValue = pReader["GuiSrcValue"].ToString();
                            }
                            else
                            {
                                _GuiValue = _BaseGuiInfo.GetCboItemStringFromValue(Convert.ToInt32(pReader["GuiSrcValue"]));
                            }
                            object[] _Temp = { _BaseGuiInfo.GuiChName, _GuiValue };
                            ReportDataTable.Rows.Add(_Temp);
                        }
                    }
                }
                // Appended after all indicator rows with an empty name, so the report shows the
                // Geography text as an unlabeled last line.
                object[] FengSe = { "", m_WFPReportGeneralInfo.Geography };
                ReportDataTable.Rows.Add(FengSe);
            }

            return ReportDataTable;
        }

        /// <summary>
        /// 工作面中单一区域指标
        /// </summary>
        /// <returns></returns>
        public DataTable ExportWorkFaceZhWGuiInfoToDataTable()
        {
            // Same layout as the static export. Indicators come from physics type 通用防突区域类, and the
            // closing unlabeled row holds Ch4 instead of Geography.
            DataTable ReportDataTable = new DataTable();
            ReportDataTable.Columns.Add("指标名称");
            ReportDataTable.Columns.Add("指标值");
            string strSql = "";
            //工作面单指标数据
            if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.掘进工作面)
            {
                // The purpose filters per face type match the other single-indicator exports; only
                // the physics type differs.
                strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                        " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.巷道预测指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.通用防突区域类) +
                        " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                        " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.巷道预测指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.通用防突区域类);
            }
            else if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.回采工作面)
            {
                strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                    " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                    " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.区域验证指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.通用防突区域类) +
                        " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                    " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.区域验证指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.通用防突区域类);
            }
            else if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.采掘过煤门)
            {
                strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) +
                        " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.通用防突区域类) +
                        " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) +
                        " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " And B.PhysicsType=" + Convert.ToInt32(EnumGuiPhysicsType.通用防突区域类);
            }
            else
            {
                // An unknown face type leaves empty command text, so ExecuteReader throws to the
                // caller.
                strSql = "";
            }

            using (SqlConnection Connection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                Connection.Open();
                SqlCommand myCommand = new SqlCommand(strSql, Connection);
                myCommand.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader pReader = myCommand.ExecuteReader();
                // From here on the shared table holds only the regional single indicators.
                m_GuiHashTable = new Hashtable();
                string _GuiStr = "";
                while (pReader.Read())//GuiID,Unit,ChName,ValueType(数据采集时直接输入还是选择输入)
                {
                    if (!pReader.IsDBNull(pReader.GetOrdinal("Unit")) && pReader["Unit"].ToString() != "")
                    {
                        _GuiStr = pReader["ChName"].ToString() + "(" + pReader["Unit"].ToString() + ")：";
                    }
                    else
                    {
                        _GuiStr = pReader["ChName"].ToString() + "：";
                    }

                    EnumGuiInputType _InputType = !pReader.IsDBNull(pReader.GetOrdinal("InputType")) ? (EnumGuiInputType)Convert.ToInt32(pReader["InputType"]) : EnumGuiInputType.直接键入;
                    BaseGuiInfoForDateInput _BaseGuiInfo = new BaseGuiInfoForDateInput(Convert.ToInt32(pReader["GuiID"]), _GuiStr, (EnumGuiPropertyType)Convert.ToInt32(pReader["PropertyType"]), _InputType);
                    // Hashtable.Add throws on a repeated key, so the rows from the query must
                    // carry distinct GuiIDs.
                    m_GuiHashTable.Add(pReader["GuiID"].ToString(), _BaseGuiInfo);
                }
                pReader.Close();

                // Reads the same 单一指标 values of this prediction; the table built above filters
                // them down to the regional indicators.
                strSql = "Select distinct( GuiID) ,GuiSrcValue From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_PreMasterGuicalcValueSet) + " Where DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.单一指标) + " and PreMasterID=" + m_PreMasterID;
                string _GuiValue = "";
                myCommand.CommandText = strSql;
                pReader = myCommand.ExecuteReader();
                while (pReader.Read())//GuiID，GuiSrcValue
                {
                    if (m_GuiHashTable.ContainsKey(pReader["GuiID"].ToString()))
                    {
                        BaseGuiInfoForDateInput _BaseGuiInfo = (BaseGuiInfoForDateInput)m_GuiHashTable[pReader["GuiID"].ToString()];
                        if (_BaseGuiInfo.GuiID == Convert.ToInt32(pReader["GuiID"]))
                        {
                            if (_BaseGuiInfo.GuiDateInpuType == EnumGuiDateInpuType.TextBox)
                            {
                                _GuiValue = pReader["GuiSrcValue"].ToString();
                            }
                            else
                            {
                                _GuiValue = _BaseGuiInfo.GetCboItemStringFromValue(Convert.ToInt32(pReader["GuiSrcValue"]));
                            }
                            object[] _Temp = { _BaseGuiInfo.GuiChName, _GuiValue };
                            ReportDataTable.Rows.Add(_Temp);
                        }
                    }
                }

                // Unlabeled closing row carrying the Ch4 value from the general info.
                object[] FengSe = { "", m_WFPReportGeneralInfo.Ch4 };
                ReportDataTable.Rows.Add(FengSe);
            }

            return ReportDataTable;
        }

        /// <summary>
        /// 工作面钻孔深度&钻孔孔号指标数据
        /// </summary>
        /// <returns>返回钻孔瓦斯指标值</returns>
        public DataTable ExportBoreDepthGuiInfoToDataTable(out DataTable BoreGuiInfoDT, out DataTable BoreDepthGuiMaxValueDT)
        {
            // Every step runs inside this try. Any exception sets both out tables to null and
            // returns null, so callers must check the return value before using any of the three
            // tables.
            try
            {
                #region
                // Per-bore values of 钻孔动态指标 indicators. There is one row per bore and indicator
                // value, holding the bore ID, bore number, label and value.
                BoreGuiInfoDT = new DataTable();
                BoreGuiInfoDT.Columns.Add("钻孔ID");
                BoreGuiInfoDT.Columns.Add("钻孔孔号");
                BoreGuiInfoDT.Columns.Add("指标名称");
                BoreGuiInfoDT.Columns.Add("指标值");

                // Per-bore, per-depth values of 钻屑动态类指标 indicators. This is the method's return
                // value.
                DataTable ReportDataTable = new DataTable();
                ReportDataTable.Columns.Add("钻孔ID");
                ReportDataTable.Columns.Add("钻孔孔号");
                ReportDataTable.Columns.Add("钻孔深度");
                ReportDataTable.Columns.Add("指标ID");
                ReportDataTable.Columns.Add("指标中文名称");
                ReportDataTable.Columns.Add("指标值");
                // One row per quantitative indicator, holding its label, its maximum stored value
                // for this prediction and its critical values from GetDoorValue.
                BoreDepthGuiMaxValueDT = new DataTable();
                BoreDepthGuiMaxValueDT.Columns.Add("指标名称");
                BoreDepthGuiMaxValueDT.Columns.Add("指标值");
                BoreDepthGuiMaxValueDT.Columns.Add("临界值");
                //洞深指标集
                string strSql = "";
                // First pass: indicator definitions of dimension 钻孔动态指标. They have no physics-type
                // filter and use the same purpose sets per face type as the single-indicator
                // exports.
                if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.掘进工作面)
                {
                    strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                        " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.巷道预测指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻孔动态指标) +
                        " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                        " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.巷道预测指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻孔动态指标);
                }
                else if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.回采工作面)
                {
                    strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                    " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                    " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.区域验证指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻孔动态指标) +
                        " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                        " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.区域验证指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻孔动态指标);
                }
                else if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.采掘过煤门)
                {
                    strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) +
                        " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻孔动态指标) +
                        " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) +
                        " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻孔动态指标);
                }
                else
                {
                    // An unknown face type leaves empty command text. Fill then throws, the catch
                    // runs and the method returns null.
                    strSql = "";
                }

                using (SqlConnection connection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    connection.Open();
                    // Holds the 钻孔动态指标 definitions only until the second definition query replaces
                    // it.
                    m_GuiHashTable = new Hashtable();

                    // The connection is already open, so Fill leaves it open after loading every
                    // definition row into pTable.
                    SqlDataAdapter mSqlDataAdapter = new SqlDataAdapter(strSql, connection);
                    mSqlDataAdapter.SelectCommand.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                    DataTable pTable = new DataTable();
                    mSqlDataAdapter.Fill(pTable);

                    string tmpChName = "";
                    string tmpEnName = "";
                    string CalChName="";
                    for (int i = 0; i < pTable.Rows.Count; i++)//GuiID,Unit,ChName,ValueType(数据采集时直接输入还是选择输入)
                    {
                        // A database null turns into an empty string through ToString, so the
                        // second test catches a null unit. The `== null` check alone would not
                        // catch it.
                        if (pTable.Rows[i]["Unit"] == null || pTable.Rows[i]["Unit"].ToString() == "")
                        {
                            tmpChName = pTable.Rows[i]["ChName"].ToString();
                            tmpEnName = pTable.Rows[i]["EnName"].ToString();
                            CalChName = tmpEnName;
                            // Chooses between English and Chinese names. For example, EnName "K1"
                            // with unit "mL" gives "K1(mL)". An EnName longer than five characters
                            // falls back to ChName, such as "钻屑量(mL)". The length test looks at
                            // the raw EnName, not the text with the unit added.
                            if (tmpEnName.Length > 5)
                            {
                                CalChName = tmpChName;
                            }
                        }
                        else
                        {
                            tmpChName = pTable.Rows[i]["ChName"].ToString() + "(" + pTable.Rows[i]["Unit"].ToString() + ")";
                            tmpEnName = pTable.Rows[i]["EnName"].ToString() + "(" + pTable.Rows[i]["Unit"].ToString() + ")";

                            CalChName = tmpEnName;
                            if (pTable.Rows[i]["EnName"].ToString().Length > 5)
                            {
                                CalChName = tmpChName;
                            }
                        }

                        // Unlike the reader-based exports, InputType and PropertyType are unboxed
                        // directly into enums. This works only when those columns come back as
                        // int; any other numeric type throws, and the catch then makes the method
                        // return null.
                        EnumGuiInputType _InputType = !pTable.Rows[i].IsNull("InputType") ? (EnumGuiInputType)pTable.Rows[i]["InputType"] : EnumGuiInputType.直接键入;
                        BaseGuiInfoForDateInput _BaseGuiInfo = new BaseGuiInfoForDateInput(Convert.ToInt32(pTable.Rows[i]["GuiID"]), CalChName, (EnumGuiPropertyType)pTable.Rows[i]["PropertyType"], _InputType);
                        m_GuiHashTable.Add(pTable.Rows[i]["GuiID"].ToString(), _BaseGuiInfo);
                    }

                    // A second connection, nested inside the first, runs the value queries while
                    // the first one stays open.
                    using (SqlConnection Connection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                    {
                        Connection.Open();
                        //测孔指标值
                        strSql = "Select distinct (A.GuiID) As GuiID ,A.GuiSrcValue As GuiSrcValue,A.BoreID As BoreID,B.BoreNum As BoreNum From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_PreMasterGuicalcValueSet) +
                            " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BoreUseMagement) +
                            " As B Where DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻孔动态指标) + " And A.BoreID Is Not Null And A.BoreID=B.BoreID And A.PreMasterID=" + m_PreMasterID + " Order By B.BoreNum";

                        // Reads the 钻孔动态指标 values of this prediction that have a bore. They are
                        // joined to the bore table for the bore number and ordered by BoreNum, so
                        // the rows come out grouped by bore.
                        SqlCommand myCommand = new SqlCommand(strSql, Connection);
                        SqlDataReader pReader = myCommand.ExecuteReader();
                        while (pReader.Read())
                        {
                                // Hashtable.Contains is the same key test as ContainsKey. Values
                                // of indicators without a definition are skipped.
                                if (m_GuiHashTable.Contains(pReader[0].ToString()))
                                {

                                    BaseGuiInfoForDateInput _BaseGuiInfo = (BaseGuiInfoForDateInput)m_GuiHashTable[pReader[0].ToString()];

                                    string _GuiSrcValue = "";
                                    // A null value becomes an empty string and skips the combo
                                    // conversion, so an empty cell is shown instead of an
                                    // exception.
                                    _GuiSrcValue = pReader.IsDBNull(1) ? "" : pReader[1].ToString();
                                    if (_GuiSrcValue != "")
                                    {
                                        if (_BaseGuiInfo.GuiDateInpuType == EnumGuiDateInpuType.TextBox)
                                        {
                                            _GuiSrcValue = pReader[1].ToString();
                                        }
                                        else
                                        {
                                            _GuiSrcValue = _BaseGuiInfo.GetCboItemStringFromValue(Convert.ToInt32(pReader["GuiSrcValue"]));
                                        }
                                    }
                                    // Bore ID and bore number are written as text, whatever their
                                    // column types.
                                    object[] _Temp = { pReader["BoreID"].ToString(), pReader["BoreNum"].ToString(), _BaseGuiInfo.GuiChName, _GuiSrcValue };
                                    BoreGuiInfoDT.Rows.Add(_Temp);
                                }
                        }

                        // Second pass: definitions of dimension 钻屑动态类指标, with the same purpose
                        // filters per face type.
                        if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.掘进工作面)
                        {
                            strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                                           " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                                           " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.巷道预测指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻屑动态类指标) +
                        " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                                           " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.巷道预测指标集) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻屑动态类指标);
                        }
                        else if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.回采工作面)
                        {
                            strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                    " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                    " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.区域验证指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻屑动态类指标) +
                        " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                        " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                    " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.区域验证指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + ") And A.FaceID=@FaceID" +
                        " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻屑动态类指标);
                        }
                        else if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.采掘过煤门)
                        {
                            strSql = "Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                                           " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) +
                                           " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) + ") And A.FaceID=@FaceID" +
                                           " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻屑动态类指标) +
                                           " UNION Select Distinct(A.GuiID) As GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo) +
                        " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                                           " As B  Where A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) +
                                           " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) + ") And A.FaceID=@FaceID" +
                                           " And B.DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻屑动态类指标);
                        }
                        else
                        {
                            // An unknown face type cannot reach this point, because the first Fill
                            // already threw for it.
                            strSql = "";
                        }
                        // A third connection serves only this Fill, and it is closed when the
                        // block ends. The value query below runs on the second connection through
                        // myCommand.
                        using (SqlConnection connectiont = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                        {
                            connectiont.Open();
                            // Replaces the 钻孔动态指标 definitions. From here on, both the depth rows
                            // and the maximum-value lookup see only 钻屑动态类指标 definitions.
                            m_GuiHashTable = new Hashtable();

                            mSqlDataAdapter = new SqlDataAdapter(strSql, connectiont);
                            mSqlDataAdapter.SelectCommand.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                            pTable = new DataTable();
                            mSqlDataAdapter.Fill(pTable);

                            tmpChName = "";
                            tmpEnName = "";
                            CalChName = "";
                            for (int i = 0; i < pTable.Rows.Count; i++)//GuiID,Unit,ChName,ValueType(数据采集时直接输入还是选择输入)
                            {
                                if (pTable.Rows[i]["Unit"] == null || pTable.Rows[i]["Unit"].ToString() == "")
                                {
                                        tmpChName = pTable.Rows[i]["ChName"].ToString();
                                        tmpEnName = pTable.Rows[i]["EnName"].ToString();
                                        CalChName = tmpEnName;
                                        if (tmpEnName.Length > 5)
                                        {
                                            CalChName = tmpChName;
                                        }                                   
                                }
                                else
                                {
                                        tmpChName = pTable.Rows[i]["ChName"].ToString() + "(" + pTable.Rows[i]["Unit"].ToString() + ")";
                                        tmpEnName = pTable.Rows[i]["EnName"].ToString() + "(" + pTable.Rows[i]["Unit"].ToString() + ")";

                                        CalChName = tmpEnName;
                                        if (pTable.Rows[i]["EnName"].ToString().Length > 5)
                                        {
                                            CalChName = tmpChName;
                                        }                                    
                                }

                                EnumGuiInputType _InputType = !pTable.Rows[i].IsNull("InputType") ? (EnumGuiInputType)pTable.Rows[i]["InputType"] : EnumGuiInputType.直接键入;
                                BaseGuiInfoForDateInput _BaseGuiInfo = new BaseGuiInfoForDateInput(Convert.ToInt32(pTable.Rows[i]["GuiID"]), CalChName, (EnumGuiPropertyType)pTable.Rows[i]["PropertyType"], _InputType);
                                // Same label and key rules as the first pass; a repeated GuiID
                                // would make Add throw.
                                m_GuiHashTable.Add(pTable.Rows[i]["GuiID"].ToString(), _BaseGuiInfo);
                            }
                        }

                        // Reads the same kind of values, now with BoreDepth, for 钻屑动态类指标 rows that
                        // have a bore, ordered by bore number.
                        strSql = "Select distinct (A.GuiID) As GuiID ,A.GuiSrcValue As GuiSrcValue,A.BoreID As BoreID,B.BoreNum As BoreNum ,A.BoreDepth As BoreDepth From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_PreMasterGuicalcValueSet) +
                            " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BoreUseMagement) +
                            " As B Where DimensionType=" + Convert.ToInt32(EnumGuiDimensionType.钻屑动态类指标) + " And A.BoreID Is Not Null And A.BoreID=B.BoreID And A.PreMasterID=" + m_PreMasterID + " Order By B.BoreNum";

                        // The reader of the bore query is still open on this connection. It must
                        // be closed before myCommand runs again.
                        pReader.Close();
                        myCommand.CommandText = strSql;
                        pReader = myCommand.ExecuteReader();
                        string _GuiValue = "";
                        while (pReader.Read())//GuiID，GuiSrcValue
                        {
                            if (m_GuiHashTable.Contains(pReader[0].ToString()))
                            {

                                BaseGuiInfoForDateInput _BaseGuiInfo = (BaseGuiInfoForDateInput)m_GuiHashTable[pReader["GuiID"].ToString()];

                                // Here a null value is not guarded. TextBox indicators then show
                                // an empty string, but combo indicators throw in Convert.ToInt32
                                // and the method returns null.
                                if (_BaseGuiInfo.GuiDateInpuType == EnumGuiDateInpuType.TextBox)
                                {
                                    _GuiValue = pReader["GuiSrcValue"].ToString();
                                }
                                else
                                {
                                    _GuiValue = _BaseGuiInfo.GetCboItemStringFromValue(Convert.ToInt32(pReader["GuiSrcValue"]));
                                }
                                // BoreDepth is converted to int, so a fractional depth is rounded
                                // to the nearest integer, with halves going to the even neighbour:
                                // 3.6 gives 4 and 2.5 gives 2. A null depth throws.
                                object[] _Temp = { pReader["BoreID"].ToString(), pReader["BoreNum"].ToString(), Convert.ToInt32(pReader["BoreDepth"]), pReader["GuiID"].ToString(), _BaseGuiInfo.GuiChName, _GuiValue };
                                ReportDataTable.Rows.Add(_Temp);
                            }
                        }
                        pReader.Close();

                        /////////获取该工作面动态指标集中指标的临界值
                        System.Collections.Generic.List<WFPGuiBaseInfo> pWFPGuiBaseInfos = new WFPWorkFaceBaseInfo(m_pWorkFaceBaseInfo.WorkFaceCode).GetAllGuiInfo(true);
                        // Only indicators marked 定量 take part in the maximum-value table. They
                        // come from the work face's own indicator list, not from the report
                        // definitions above.
                        string strGuiIDs = string.Empty;
                        foreach (WFPGuiBaseInfo pWFPGuiBaseInfo in pWFPGuiBaseInfos)
                        {
                            if (pWFPGuiBaseInfo.GuiPropertyType == EnumGuiPropertyType.定量)
                                strGuiIDs = strGuiIDs + "," + pWFPGuiBaseInfo.GuiID.ToString();
                        }
                        // The loop always adds a leading comma, and this removes it. For example,
                        // ",3,7" becomes "3,7". With no quantitative indicator there is no maximum.
                        if (strGuiIDs.Length > 0)
                            strGuiIDs = strGuiIDs.Substring(1);
                        else
                            return ReportDataTable;

                        // Takes, for each listed GuiID, the largest stored value for this
                        // prediction across every dimension. GROUP BY yields one row per GuiID.
                        strSql = "Select distinct (A.GuiID) ,MAX(A.GuiSrcValue) From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_PreMasterGuicalcValueSet) +
                                           " As A Where A.GuiID IN (" + strGuiIDs + ") And A.PreMasterID=" + m_PreMasterID + " Group By A.GuiID";
                        myCommand.CommandText = strSql;
                        pReader = myCommand.ExecuteReader();
                        _GuiValue = "";
                        while (pReader.Read())
                        {
                            // GetInt32 needs the GuiID column to be int.
                            int GuiID = pReader.GetInt32(0);
                            // Indicators that have a 钻屑动态类指标 definition get the report label and
                            // the combo conversion. Any other quantitative indicator takes the
                            // else branch and uses its name from the work face list.
                            if (m_GuiHashTable.Contains(pReader[0].ToString()))
                            {
                                _GuiValue = "";
                                BaseGuiInfoForDateInput pBaseGuiInfoForDateInput = (BaseGuiInfoForDateInput)m_GuiHashTable[GuiID.ToString()];
                                _GuiValue = pReader.IsDBNull(1) ? "" : pReader[1].ToString();
                                if (_GuiValue != "")
                                {
                                    if (pBaseGuiInfoForDateInput.GuiDateInpuType == EnumGuiDateInpuType.TextBox)
                                    {
                                        _GuiValue = pReader[1].ToString();
                                    }
                                    else
                                    {
                                        _GuiValue = pBaseGuiInfoForDateInput.GetCboItemStringFromValue(Convert.ToInt32(pReader[1]));
                                    }
                                }
                                // The third column lists the critical values. GetDoorValue opens
                                // one more connection for every row.
                                object[] _Temp = {pBaseGuiInfoForDateInput.GuiChName, _GuiValue,GetDoorValue(m_pWorkFaceBaseInfo, GuiID)};
                                BoreDepthGuiMaxValueDT.Rows.Add(_Temp);
                            }
                            else
                            {
                                // Searches the work face list for the matching ID. If no entry is
                                // found, the indicator gets no row.
                                WFPGuiBaseInfo pWFPGuiBaseInfoNow = null;
                                foreach (WFPGuiBaseInfo pWFPGuiBaseInfo in pWFPGuiBaseInfos)
                                {
                                    if (pWFPGuiBaseInfo.GuiID == GuiID)
                                    {
                                        pWFPGuiBaseInfoNow = pWFPGuiBaseInfo;
                                        break;
                                    }
                                 }
                                if (pWFPGuiBaseInfoNow != null)
                                {
                                    // The raw maximum is written without combo conversion, and a
                                    // null maximum shows as an empty string.
                                    object[] _Temp = { pWFPGuiBaseInfoNow.GuiChName, pReader[1].ToString(), GetDoorValue(m_pWorkFaceBaseInfo, GuiID) };
                                    BoreDepthGuiMaxValueDT.Rows.Add(_Temp);
                                }
                            }
                        }
                    }
                }
                // By this point BoreGuiInfoDT and BoreDepthGuiMaxValueDT are filled through the
                // out parameters.
                return ReportDataTable;
                #endregion
            }
            catch (Exception ex)
            {
                // Both out tables must be assigned before returning, so they are set to null along
                // with the return value.
                BoreDepthGuiMaxValueDT = null;
                BoreGuiInfoDT = null;
                return null;
            }
        }


        /// <summary>
        /// Collects the QunValue entries tied to this face and indicator through QunID and joins
        /// them with commas. For example, values 6 and 0.5 give "6,0.5", and no rows gives "". A
        /// null entry first in line leaves the text empty, so the next value is treated as first:
        /// null then 6 gives "6". A null entry later adds an empty item: 6, null, 0.5 gives
        /// "6,,0.5".
        /// </summary>
        string GetDoorValue(WorkFaceBaseInfo pWorkFaceBaseInfo, int GuiID)
        {
            string strSql = "Select A.QunValue From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_WorkFaceCommonParam) +
                                     " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_CalcValueForMSingleSet) + " As B Where B.FaceID=@FaceID And B.GuiID=" + GuiID + " And A.QunID=B.QunID";
            string strValue = "";
            using (SqlConnection connection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                connection.Open();
                SqlCommand myCommand = new SqlCommand(strSql, connection);
                myCommand.Parameters.AddWithValue("@FaceID", pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader pReader = myCommand.ExecuteReader();
                while (pReader.Read())
                {
                    if(strValue=="")
                    {
                        strValue = pReader.IsDBNull(0) ? "" : pReader[0].ToString();
                    }
                    else
                    {
                        strValue = strValue + "," + (pReader.IsDBNull(0) ? "" : pReader[0].ToString());
                    }                 
                }
            }
            return strValue;
        }

        /// <summary>
        /// 工作面中指标的预测历史数据
        /// </summary>
        /// <returns></returns>
        public DataTable ExportHistoryDataToDataTable()
        {
            // One row per earlier prediction and indicator, holding the date, the label and the
            // maximum value.
            DataTable ReportDataTable = new DataTable();
            ReportDataTable.Columns.Add("预测时间");
            ReportDataTable.Columns.Add("指标名称");
            ReportDataTable.Columns.Add("指标值");

            //PreMaseterid，预测数据收集时间
            Hashtable PreMasterIDHashTable = new Hashtable();
            //预测数据收集时间
            SortedList<string, DateTime> PreMasterIDAndtimeSortedList = new SortedList<string, DateTime>();
            using (SqlConnection connection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                connection.Open();

                // Takes up to three earlier predictions for this face. They are filtered by
                // PreUseType=1, PreStepType=0 and PreBurstType 本工作面封孔前, have an ID below the
                // current one, and are the newest by GuiGatherTime.
                string strSql = "SELECT TOP 3 PreMasterID,GuiGatherTime FROM " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_WorkFaceMasterPrewarningResult) +
                                " WHERE PreUseType=1 AND PreBurstType=" + Convert.ToInt32(EnumWorkFaceAdvanceType.本工作面封孔前) + " AND PreStepType=0 AND PreMasterID<" + m_PreMasterID + " AND FaceID=@FaceID" +
                                " ORDER  BY GuiGatherTime Desc";
                SqlCommand myCommand = new SqlCommand(strSql, connection);
                myCommand.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader pReader = myCommand.ExecuteReader();
                while (pReader.Read())
                {
                    // Hashtable.Add throws if one PreMasterID appears twice; the SortedList below
                    // has the same rule.
                    PreMasterIDHashTable.Add(pReader[0].ToString(), Convert.ToDateTime(pReader[1]));
                    // The SortedList orders the predictions by their ID as a string, not by time
                    // or numeric value. IDs 98, 99 and 100 therefore come out as "100", "98",
                    // "99", and the report rows follow that order.
                    PreMasterIDAndtimeSortedList.Add(pReader[0].ToString(), Convert.ToDateTime(pReader[1]));
                }
                pReader.Close();

                // Definitions are taken from indicators that have values in those same three
                // predictions with DimensionType 1 or 2. The query uses no per-face configuration
                // tables and no physics filter, only the purpose set for the face type.
                if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.掘进工作面)
                {
                    strSql = "Select Distinct A.GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_PreMasterGuicalcValueSet) +
                             " As A ," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                             " As B Where A.PreMasterID In (Select Top 3 PreMasterID From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_WorkFaceMasterPrewarningResult) + " Where PreUseType=1 And PreStepType=0  And PreBurstType=" + Convert.ToInt32(EnumWorkFaceAdvanceType.本工作面封孔前) + " AND PreMasterID<" +
                             m_PreMasterID + " AND FaceID=@FaceID ORDER  BY GuiGatherTime Desc) And (A.DimensionType=1 Or A.DimensionType=2) And A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                             " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.巷道预测指标集) + ")";
                }
                else if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.回采工作面)
                {
                    strSql = "Select Distinct A.GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_PreMasterGuicalcValueSet) +
                             " As A ," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                             " As B Where A.PreMasterID In (Select Top 3 PreMasterID From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_WorkFaceMasterPrewarningResult) + " Where PreUseType=1 And PreStepType=0 And PreBurstType=" + Convert.ToInt32(EnumWorkFaceAdvanceType.本工作面封孔前) + " And PreMasterID<" +
                             m_PreMasterID + " And FaceID=@FaceID ORDER  BY GuiGatherTime Desc) And (A.DimensionType=1 Or A.DimensionType=2) And A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) +
                             " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.区域验证指标集) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + ")";
                }
                else if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.采掘过煤门)
                {
                    strSql = "Select Distinct A.GuiID ,B.GuiUnit As Unit,B.ChName as ChName,B.EnName As EnName,B.PropertyType As PropertyType,B.InputType As InputType,B.DimensionType as DimensionType From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_PreMasterGuicalcValueSet) +
                             " As A ," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo) +
                             " As B Where A.PreMasterID In (Select Top 3 PreMasterID From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_WorkFaceMasterPrewarningResult) +
                             " Where PreUseType=1 And PreStepType=0 And PreBurstType=" + Convert.ToInt32(EnumWorkFaceAdvanceType.本工作面封孔前) + " And PreMasterID<" + m_PreMasterID + " And FaceID=@FaceID ORDER  BY GuiGatherTime Desc) And (A.DimensionType=1 Or A.DimensionType=2) And A.GuiID=B.GuiID And B.IsOutputVisible=1 And (B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻屑法测试指标) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.接替工作面指标集) +
                             " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.钻孔瓦斯流量) + " Or B.PurposeType=" + Convert.ToInt32(EnumGuiPurposeType.通用防突指标集) + ")";
                }
                else
                {
                    // An unknown face type leaves empty command text. ExecuteReader then throws,
                    // and this method has no catch.
                    strSql = "";
                }

                // The command is reused, so the @FaceID parameter bound above also serves the
                // subquery here.
                myCommand.CommandText = strSql;
                pReader = myCommand.ExecuteReader();
                m_GuiHashTable = new Hashtable();

                string tmpChName;
                string tmpEnName;
                string CalChName;
                while (pReader.Read())//GuiID,Unit,ChName,ValueType(数据采集时直接输入还是选择输入)
                {
                    // Same label rule as the bore export: EnName up to five characters, otherwise
                    // ChName, with the unit added in parentheses when present.
                    if (pReader.IsDBNull(pReader.GetOrdinal("Unit")) || pReader["Unit"].ToString() == "")
                    {
                        tmpChName = pReader["ChName"].ToString();
                        tmpEnName = pReader["EnName"].ToString();
                        CalChName = tmpEnName;
                        if (tmpEnName.Length > 5)
                        {
                            CalChName = tmpChName;
                        }
                    }
                    else
                    {
                            tmpChName = pReader["ChName"].ToString() + "(" + pReader["Unit"].ToString() + ")";
                            tmpEnName = pReader["EnName"].ToString() + "(" + pReader["Unit"].ToString() + ")";

                            CalChName = tmpEnName;
                            if (pReader["EnName"].ToString().Length > 5)
                            {
                                CalChName = tmpChName;
                            }
                    }

                    EnumGuiInputType _InputType = !pReader.IsDBNull(pReader.GetOrdinal("InputType")) ? (EnumGuiInputType)Convert.ToInt32(pReader["InputType"]) : EnumGuiInputType.直接键入;
                    BaseGuiInfoForDateInput _BaseGuiInfo = new BaseGuiInfoForDateInput(Convert.ToInt32(pReader["GuiID"]), CalChName, (EnumGuiPropertyType)Convert.ToInt32(pReader["PropertyType"]), _InputType);
                    // Column 0 is GuiID, so the key has the same text form as the lookups below.
                    m_GuiHashTable.Add(pReader[0].ToString(), _BaseGuiInfo);
                }
                pReader.Close();

                // Runs one value query per earlier prediction, in the string order of the
                // SortedList.
                IEnumerator<KeyValuePair<string, DateTime>> _PreMMasterIDAndtimeSortedListEnumerator = PreMasterIDAndtimeSortedList.GetEnumerator();
                while (_PreMMasterIDAndtimeSortedListEnumerator.MoveNext())
                {
                    //连接测试工作面值
                    strSql = "Select distinct GuiID,Max(GuiSrcValue) From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_PreMasterGuicalcValueSet) + " Where PreMasterID=" + Convert.ToInt32(_PreMMasterIDAndtimeSortedListEnumerator.Current.Key) +
                                " And (DimensionType=1 Or DimensionType=2) Group By GuiID";
                    // Takes each indicator's maximum within one prediction over DimensionType 1
                    // and 2, so several bores or depths reduce to a single value.
                    string _GuiValue = "";
                    // Closes the previous pass's reader, or the definition reader on the first
                    // pass, before the command runs again.
                    pReader.Close();
                    myCommand.CommandText = strSql;
                    pReader = myCommand.ExecuteReader();
                    while (pReader.Read())//GuiID，GuiSrcValue
                    {
                        if (m_GuiHashTable.ContainsKey(pReader[0].ToString()))
                        {
                            BaseGuiInfoForDateInput _BaseGuiInfo = (BaseGuiInfoForDateInput)m_GuiHashTable[pReader[0].ToString()];
                            if (_BaseGuiInfo.GuiID == Convert.ToInt32(pReader["GuiID"]))
                            {
                                _GuiValue = "";
                                // Combo indicators need the maximum to convert to an int for the
                                // item lookup, and a null maximum there throws.
                                if (_BaseGuiInfo.GuiDateInpuType == EnumGuiDateInpuType.TextBox)
                                {
                                    _GuiValue = pReader[1].ToString();
                                }
                                else
                                {
                                    _GuiValue = _BaseGuiInfo.GetCboItemStringFromValue(Convert.ToInt32(pReader[1]));
                                }
                                // The collection time is turned to text and parsed back under the
                                // current culture, then written in year-month-day form.
                                object[] _Temp = { DateTime.Parse(_PreMMasterIDAndtimeSortedListEnumerator.Current.Value.ToString()).ToString("yyyy-MM-dd"), _BaseGuiInfo.GuiChName, _GuiValue };
                                ReportDataTable.Rows.Add(_Temp);
                            }
                        }
                    }
                }
                // Returns only the header row set if there were no earlier predictions, because
                // the loop above then never runs.
                return ReportDataTable;
            }
        }

        /// <summary>
        /// 加载钻孔示意图到本地
        /// </summary>
        public void LoadBoreSketchToLocal()
        {
            try
            {
                // The bitmap always lands in a Temp folder under the application base directory,
                // which is created on first use.
                string currentDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp");
                if (!System.IO.Directory.Exists(currentDir))
                    System.IO.Directory.CreateDirectory(currentDir);
                // The fixed file name is deleted first so the file found afterwards is the one
                // just written. Any exception is swallowed, so the caller cannot tell whether the
                // file was written.
                string tempBmpFileName = System.IO.Path.Combine(currentDir, "Temp.bmp");
                if (System.IO.File.Exists(tempBmpFileName))
                    System.IO.File.Delete(tempBmpFileName);
                // The sketch is drawn from the constructor's state: the work face, the tunnel
                // layer, the group number and bore use type from GetGroupID, and the operation log
                // ID.
                frmBoreSketch.ReCreateBoreSketch(m_pWorkFaceBaseInfo, m_pTunnFeatureLayer, m_GroupID, m_BoreUseType ,m_OperationLogID).Save(tempBmpFileName, ImageFormat.Bmp);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 导出自动获取指标数据表
        /// </summary>
        /// <returns></returns>
        public DataTable ExportDynamicGuiValueDataTable()
        {
            // Both columns are typed as string; the values are formatted before they are added.
            DataTable pDataTable = new DataTable();
            pDataTable.Columns.Add("GuiName",typeof(string));
            pDataTable.Columns.Add("GuiValue", typeof(string));

            
            try
            {
                string strMaxKjGuiIDs=string.Empty;
                // Fetched afresh on each call rather than taken from m_KJDynamicGuis.
                SortedList<int, EnumKJDynamicGui> pKJDynamicGuis = WFPDynamicGuiProcess.GetAllKJDynamicGuiID();
                // Builds a comma list without a leading comma. For example, keys 12 and 15 give
                // "12,15".
                foreach (int i in pKJDynamicGuis.Keys)
                {
                    if (string.IsNullOrEmpty(strMaxKjGuiIDs))
                        strMaxKjGuiIDs = i.ToString();
                    else
                        strMaxKjGuiIDs = strMaxKjGuiIDs + "," + i.ToString();
                }
                // With no dynamic IDs the empty table is returned, which avoids sending an empty
                // IN () to the server.
                if (string.IsNullOrEmpty(strMaxKjGuiIDs))
                    return pDataTable;



                using (SqlConnection Connection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string strBaseGui = ZipClassName.GetLayerFullName(EnumLayerName.WFP_BaseGuiInfo);
                    string strPreMaster = ZipClassName.GetLayerFullName(EnumLayerName.WFP_PreMasterGuicalcValueSet);


                    // Unlike the other exports, this one reads GuiDestValue, and it lists every
                    // matching row without a DISTINCT.
                    string strSql = "SELECT A.ChName,B.GuiDestValue FROM " + strBaseGui + " A," + strPreMaster + " B  WHERE A.GuiID=B.GuiID AND A.GuiID IN (" + strMaxKjGuiIDs + ") AND B.PreMasterID=" + m_PreMasterID.ToString();

                    SqlCommand pSqlCommand = new SqlCommand(strSql, Connection);
                    // Opened only after the command is built; the command needs an open connection
                    // only when it executes.
                    Connection.Open();
                    SqlDataReader pSqlDataReader = pSqlCommand.ExecuteReader();
                    while (pSqlDataReader.Read())
                    {
                        // GetDouble needs a float column. The value is shown with two decimals, so
                        // 3.456 becomes "3.46"; a null value shows as empty.
                        object[] pObjects = { pSqlDataReader.GetString(0), pSqlDataReader.IsDBNull(1) ? "" : pSqlDataReader.GetDouble(1).ToString("0.00")};
                        // Any exception is swallowed in the catch below, so the caller receives
                        // whatever rows were added before the failure.
                        pDataTable.Rows.Add(pObjects);
                    }
                    Connection.Close();
                }

            }
            catch (Exception Err)
            {
                
            }

            return pDataTable;
        }

        /// <summary>
        /// 获取预警结果
        /// </summary>
        /// <param name="ForecastSynGrade">预测至</param>
        /// <param name="PrewarningSynGrade">预警结果</param>
        /// <param name="PreDescript">预测描述</param>
        public void GetPrewarningResult(out string ForecastSynGrade,out string PrewarningSynGrade,out string PreDescript, out DateTime PreDate)
        {
            // These defaults are what the caller gets when no row matches, and each stays in place
            // for any column that is null.
            ForecastSynGrade = "无";
            PrewarningSynGrade = "无";
            PreDescript = "无";
            PreDate = DateTime.MinValue;
            using (SqlConnection connection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                connection.Open();
                // Pairs the result row of this prediction with a row of PreUseType=2 that has the
                // same SerialNum. The prewarning grade and date come from the first, the forecast
                // grade and description from the second. Only the first pair is read.
                string strSql = "Select A.PreMasterID,A.PreSynGrade As PrewarningSynGrade ,B.PreSynGrade As ForecastSynGrade ,B.PreDescript As PreDescript ,A.PreDate As PreDate From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_WorkFaceMasterPrewarningResult) +
                    " As A," + ZipClassName.GetLayerFullName(EnumLayerName.WFP_WorkFaceMasterPrewarningResult) + " As B Where A.PreMasterID=" + m_PreMasterID + " And B.PreUseType=2 And B.SerialNum=A.SerialNum";

                SqlCommand myCommand = new SqlCommand(strSql, connection);

                SqlDataReader pReader = myCommand.ExecuteReader();
                if (pReader.Read())
                {
                    if (!pReader.IsDBNull(pReader.GetOrdinal("ForecastSynGrade")))
                    {
                        // The stored integer is cast to the forecast-grade enum and turned into
                        // its text by WFPDataType.
                        EnumForecastSynGrade _EnumForecastSynGrade = (EnumForecastSynGrade)Convert.ToInt32(pReader["ForecastSynGrade"]);
                        ForecastSynGrade = WFPDataType.GetForecastGradeDescript(_EnumForecastSynGrade);


                    }
                    if (!pReader.IsDBNull(pReader.GetOrdinal("PrewarningSynGrade")))
                    {
                        // The stored integer is cast to the siren-grade enum and turned into its
                        // text by WFPDataType.
                        EnumSirenSynGrade _EnumSirenSynGrade = (EnumSirenSynGrade)Convert.ToInt32(pReader["PrewarningSynGrade"]);
                        PrewarningSynGrade =WFPDataType.GetSirenGradeDescript( _EnumSirenSynGrade);
                    }
                    if (!pReader.IsDBNull(pReader.GetOrdinal("PreDescript")))
                    {
                        PreDescript = pReader["PreDescript"].ToString();
                    }
                    else
                    {
                        PreDescript = "无";
                    }
                    if (!pReader.IsDBNull(pReader.GetOrdinal("PreDate")))
                    {
                        // GetDateTime needs the PreDate column to hold a date type.
                        PreDate = pReader.GetDateTime(pReader.GetOrdinal("PreDate"));
                    }
                    else
                    {
                        PreDate = DateTime.MinValue;
                    }
                }
            }
        }

        /// <summary>
        /// 获取单一指标指标超标提示或预警的孔深最大值
        /// </summary>
        /// <returns>孔深最大值</returns>
        private int GetMaxBoreDepth()
        {
            // Largest depth among the 钻屑动态类指标 values of this prediction. The enum is converted to
            // an unsigned integer, which writes the same digits into the SQL text.
            string strSql = "Select Max(BoreDepth) From " + ZipClassName.GetLayerFullName(EnumLayerName.WFP_PreMasterGuicalcValueSet) +
                                 " Where DimensionType=" + Convert.ToUInt32(EnumGuiDimensionType.钻屑动态类指标) + " And PreMasterID=" + m_PreMasterID;
            using (SqlConnection connection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                connection.Open();
                SqlCommand myCommand = new SqlCommand(strSql, connection);
                SqlDataReader pReader = myCommand.ExecuteReader();
                // An aggregate without GROUP BY always yields one row. With no matching values
                // that row holds null, so both the null case and the no-row case give 0. A
                // fractional maximum is rounded half to even by Convert.ToInt32, so 6.5 gives 6
                // and 7.5 gives 8.
                if (pReader.Read())
                {
                    if (!pReader.IsDBNull(0))
                        return Convert.ToInt32(pReader[0]);
                    else
                        return 0;
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
