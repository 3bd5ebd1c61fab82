/*
 * WFPWorkFaceBaseInfo adds database queries keyed by a work face code to WorkFaceBaseInfo.
 * GetAllGuiInfo reads the English names of the items linked to the face through two join tables.
 * It builds QulGuiInfo objects from the first table and QunGuiInfo objects from the second, each
 * group sorted by ProcessPRI, over one connection and one reused command. Get2DefaultValueSetting
 * sums fixed codes for the names of items in use and entered as sheets. The static methods list
 * face codes with optional filters and find the RID of the measure row with the highest GroupID.
 * Failures turn into null, 0 or -1 rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Data;
using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.ServerCommon;
namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 采掘工作面的基本信息类。
    /// </summary>
    [Serializable]
    public class WFPWorkFaceBaseInfo : WorkFaceBaseInfo
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        public WFPWorkFaceBaseInfo()
        {

            // The parameterless instance has an empty code, so its queries match FaceID equal to
            // an empty string.
            m_WorkFaceCode = "";
        }
        /// <summary>
        /// GetAllWorkFaceBaseInfo uses this constructor and keeps only instances whose WorkFaceCode
        /// is not empty afterwards.
        /// </summary>
        public WFPWorkFaceBaseInfo(string WorkFaceCode) : base(WorkFaceCode) { }
        /// <summary>
        /// 构造函数2。
        /// </summary>
        /// <param name="WorkFaceCode">采掘工作面编号</param>
        /// <param name="WorkFaceType">采掘工作面的类型</param>
        /// <param name="WorkFaceName">采掘工作面的名称</param>
        /// <param name="ToMineCode">从属矿井</param>
        /// <param name="BeginWorkTime">开始工作时间</param>
        /// <param name="ToCoalCode">所属煤层编号</param>
        /// <param name="ToWkSctnName">所在采区名称</param>
        /// <param name="State">采掘工作面的状态</param>
        /// <param name="DefineUserID">工作面定制人</param>
        /// <param name="DefTime">工作面定制时间</param>
        public WFPWorkFaceBaseInfo(string WorkFaceCode, EnumWorkFaceType WorkFaceType, string WorkFaceName,
                                      string ToMineCode, DateTime BeginWorkTime, string ToCoalCode,
                                      string ToWkSctnName, EnumWorkFaceState State, string DefineUserID,
                                      DateTime DefTime)
            : base(WorkFaceCode, WorkFaceType, WorkFaceName, ToMineCode, BeginWorkTime, ToCoalCode,
                                      ToWkSctnName, State, DefineUserID, DefTime)
        {

        }


        /// <summary>
        /// 根据当前的工作面编号，取得所有填报项信息。
        /// </summary>
        /// <returns>所有填报项信息集合</returns>
        public List<WFPGuiBaseInfo> GetAllGuiInfo()
        {
            // Any exception, including one raised partway through, returns null instead of a
            // partial list. Callers must tell null (failure) apart from an empty list (a face with
            // no items).
            try
            {
                List<WFPGuiBaseInfo> retVal = new List<WFPGuiBaseInfo>();
                string strMainTableName = ZipClassName.GetLayerFullName(EnumLayerName.E_T_GUIENGLISHNAME);
                string strOneFaceTableName = ZipClassName.GetLayerFullName(EnumLayerName.E_T_FACEANDSHEETJOINTABLE);
                string strQunyaTableName = ZipClassName.GetLayerFullName(EnumLayerName.E_T_QUNYAJOINTABLE);

                using (SqlConnection Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    //一个工作面所有填报项。
                    string strSQL = "SELECT EnName FROM " + strMainTableName + " WHERE GuiID IN ( SELECT GuiID FROM " +
                                    strOneFaceTableName + " WHERE FaceID=@FaceID" +
                                    ")  ORDER BY ProcessPRI";
                    // The subquery collects the GuiIDs that the join table links to this face. The
                    // outer query returns their English names sorted by ProcessPRI.
                    SqlCommand Cmd = new SqlCommand(strSQL, Conn);
                    // This parameter stays on the command when CommandText is replaced further
                    // down, so the second query reuses it without adding it again.
                    Cmd.Parameters.AddWithValue("@FaceID", m_WorkFaceCode ?? string.Empty);
                    Conn.Open();
                    SqlDataReader DataRdr = Cmd.ExecuteReader();
                    while (DataRdr.Read())
                    {
                        //ql填报项。
                        QulGuiInfo GuiInfo = new QulGuiInfo(DataRdr.GetString(0));
                        // The empty-name check depends on what the QulGuiInfo constructor
                        // produced, and items without an English name are left out.
                        if (GuiInfo.GuiEnName != "")
                            retVal.Add(GuiInfo);
                    }
                    // The first reader has to be closed before the same connection can run a
                    // second ExecuteReader. Without MARS that call would throw
                    // InvalidOperationException.
                    DataRdr.Close();

                    //QunYa
                    strSQL = "SELECT EnName FROM " + strMainTableName + " WHERE GuiID IN ( SELECT DISTINCT(GuiID) FROM " +
                             strQunyaTableName + " WHERE FaceID=@FaceID)  ORDER BY ProcessPRI";
                    // Items from the second join table are appended after all items from the
                    // first. Each group is sorted by ProcessPRI on its own, not across both
                    // groups.
                    Cmd.CommandText = strSQL;
                    DataRdr = Cmd.ExecuteReader();
                    while (DataRdr.Read())
                    {
                        //QunYa填报项。
                        QunGuiInfo GuiInfo = new QunGuiInfo(DataRdr.GetString(0));
                        if (GuiInfo.GuiEnName != "")
                            retVal.Add(GuiInfo);
                    }

                }
                //返回。
                return retVal;
            }
            catch (Exception)
            {
                //返回空。
                return null;
            }
        }
        /// <summary>
        /// Same as the parameterless overload, except that both join-table subqueries keep only
        /// rows whose IsUsed matches the argument. true becomes "IsUsed=1" and false becomes
        /// "IsUsed=0".
        /// </summary>
        public List<WFPGuiBaseInfo> GetAllGuiInfo(bool IsUsing)
        {
            try
            {
                List<WFPGuiBaseInfo> retVal = new List<WFPGuiBaseInfo>();
                string strMainTableName = ZipClassName.GetLayerFullName(EnumLayerName.E_T_GUIENGLISHNAME);
                string strOneFaceTableName = ZipClassName.GetLayerFullName(EnumLayerName.E_T_FACEANDSHEETJOINTABLE);
                string strQunyaTableName = ZipClassName.GetLayerFullName(EnumLayerName.E_T_QUNYAJOINTABLE);

                using (SqlConnection Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    //一个工作面所有填报项。
                    string strSQL = "SELECT EnName FROM " + strMainTableName +
                                    " WHERE GuiID IN ( SELECT GuiID FROM " + strOneFaceTableName + " WHERE FaceID=@FaceID" +
                                    " AND IsUsed=" + Convert.ToInt32(IsUsing).ToString() +
                                    ")  ORDER BY ProcessPRI";
                    // The IsUsed filter is part of the SQL text, while the face code still goes in
                    // through the @FaceID parameter below.
                    SqlCommand Cmd = new SqlCommand(strSQL, Conn);
                    Cmd.Parameters.AddWithValue("@FaceID", m_WorkFaceCode ?? string.Empty);
                    Conn.Open();
                    SqlDataReader DataRdr = Cmd.ExecuteReader();
                    while (DataRdr.Read())
                    {
                        //ql填报项。
                        QulGuiInfo GuiInfo = new QulGuiInfo(DataRdr.GetString(0));
                        if (GuiInfo.GuiEnName != "")
                            retVal.Add(GuiInfo);
                    }
                    // This reader is closed before the command runs again, for the same reason as
                    // in the overload above.
                    DataRdr.Close();

                    //QunYa
                    strSQL = "SELECT EnName FROM " + strMainTableName + " WHERE GuiID IN ( SELECT DISTINCT(GuiID) FROM " + strQunyaTableName +
                            " WHERE FaceID=@FaceID AND IsUsed=" + Convert.ToInt32(IsUsing).ToString() + ")  ORDER BY ProcessPRI";
                    Cmd.CommandText = strSQL;
                    DataRdr = Cmd.ExecuteReader();
                    while (DataRdr.Read())
                    {
                        //QunYa填报项。
                        QunGuiInfo GuiInfo = new QunGuiInfo(DataRdr.GetString(0));
                        // QunGuiInfo items with an empty English name are dropped, just as the Qul
                        // items are.
                        if (GuiInfo.GuiEnName != "")
                            retVal.Add(GuiInfo);
                    }

                }
                //返回。
                return retVal;
            }
            catch (Exception)
            {
                //返回空。
                return null;
            }
        }
        /// <summary>
        /// 获取当前工作面以表格录入的预测指标设置。
        /// </summary>
        public int Get2DefaultValueSetting()
        {
            try
            {
                // The result is the sum of the codes for matched names, compared
                // case-insensitively: K1 adds 1, Δh2 adds 2 and S adds 4. For example, if K1 and
                // Δh2 both use sheet input, the result is 1 + 2 = 3. Zero means no match, and it
                // is also what any error returns.
                int nRet = 0;
                string strMainTableName = ZipClassName.GetLayerFullName(EnumLayerName.E_T_GUIENGLISHNAME);
                string strQunyaTableName = ZipClassName.GetLayerFullName(EnumLayerName.E_T_QUNYAJOINTABLE);

                using (SqlConnection Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    //QunYa
                    string strSQL = "SELECT EnName FROM " + strMainTableName + " WHERE GuiID IN ( SELECT GuiID FROM " + strQunyaTableName +
                            " WHERE FaceID=@FaceID AND IsUsed=1 AND IsSheetInput=1)";
                    // Only items with IsUsed=1 and IsSheetInput=1 count. No ORDER BY is needed
                    // because the result is a sum.
                    SqlCommand Cmd = new SqlCommand(strSQL, Conn);
                    Cmd.Parameters.AddWithValue("@FaceID", m_WorkFaceCode ?? string.Empty);
                    Conn.Open();
                    SqlDataReader DataRdr = Cmd.ExecuteReader();
                    while (DataRdr.Read())
                    {
                        // Every returned row is checked against all three names. If a name came
                        // back twice, its code would be added twice; two K1 rows, for example,
                        // give 2, the same as Δh2 alone.
                        QunGuiInfo GuiInfo = new QunGuiInfo(DataRdr.GetString(0));
                        if (GuiInfo.GuiEnName.ToUpper() == "K1".ToUpper())
                            nRet += 0x01;
                        if (GuiInfo.GuiEnName.ToUpper() == "Δh2".ToUpper())
                            nRet += 0x02;
                        if (GuiInfo.GuiEnName.ToUpper() == "S".ToUpper())
                            nRet += 0x04;
                    }
                    DataRdr.Close();
                }
                //返回。
                return nRet;
            }
            catch (Exception)
            {
                //返回空。
                return 0;
            }
        }

        /// <summary>
        /// 重写静态方法，得到全部采掘工作面信息。
        /// </summary>
        /// <param name="IsMustActive">必须为活动状态。</param>
        /// <param name="IsOutburstFace">必须为突出危险工作面。</param>
        public static SortedList<string, WFPWorkFaceBaseInfo> GetAllWorkFaceBaseInfo(bool IsMustActive,
                                                                                        bool IsOutburstFace)
        {
            // Any failure is logged through MSRPDiagnostics together with the exception text, and
            // the method returns null.
            try
            {
                string strTableName = ZipClassName.GetLayerFullName(EnumLayerName.E_E_WORKFACE);
                using (SqlConnection Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    SortedList<string, WFPWorkFaceBaseInfo> retVal = new SortedList<string, WFPWorkFaceBaseInfo>();
                    string strSQL = "SELECT FaceID FROM " + strTableName + " WHERE FaceID IS NOT NULL ";
                    // The filters are appended as fixed conditions. With both flags set the query
                    // ends "WHERE FaceID IS NOT NULL AND State=0 AND IsOutburstFace=1".
                    if (IsMustActive) strSQL += " AND State=0";
                    if (IsOutburstFace) strSQL += " AND IsOutburstFace=1";
                    Conn.Open();
                    SqlCommand Cmd = new SqlCommand(strSQL, Conn);
                    SqlDataReader DataRdr = Cmd.ExecuteReader();
                    while (DataRdr.Read())
                    {
                        // GetString does not meet a DBNull here, because the query already
                        // excludes NULL FaceID values.
                        WFPWorkFaceBaseInfo tmpWorkFaceInfo = new WFPWorkFaceBaseInfo(DataRdr.GetString(0));
                        // The SortedList keeps its entries ordered by face code. A repeated code
                        // makes Add throw, and the catch then discards the whole list and returns
                        // null.
                        if (tmpWorkFaceInfo.WorkFaceCode != "")
                            retVal.Add(tmpWorkFaceInfo.WorkFaceCode, tmpWorkFaceInfo);
                    }
                    DataRdr.Close();
                    Conn.Close();
                    //返回。
                    return retVal;
                }
            }
            catch (Exception ex)
            {
                MSRPDiagnostics.Instance.LoginEvent("取得所有工作面基本信息失败,错误" + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 得到最近一次钻孔气体涌出初速度测定措施总表的RID
        /// </summary>
        /// <param name="WorkFaceCode">工作面编号。</param>
        /// <param name="WorkLogID">操作日志ID。</param>
        /// <param name="BoreUseType">钻孔用途类型。</param>
        public static int GetGuiSheetGeneralRID(string WorkFaceCode, int WorkLogID, EnumBoreUseType BoreUseType)
        {
            // A measure row qualifies by face code, operation log ID and BoreUseType; the enum's
            // integer value goes into the BoreUseType parameter.
            try
            {
                string strTableName = ZipClassName.GetLayerFullName(EnumLayerName.E_T_GUI_MEASURE);
                using (SqlConnection Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // TOP 1 together with ORDER BY GroupID DESC picks the matching row with the
                    // largest GroupID. For example, with GroupIDs 3 and 7 the RID of the row with
                    // GroupID 7 is returned.
                    string strSQL = "SELECT TOP 1 RID FROM " + strTableName + " WHERE FaceID=@FaceID  AND OperationLogID=@WorkLogID AND BoreUseType=@BoreUseType ORDER BY GroupID DESC";
                    SqlCommand Cmd = new SqlCommand(strSQL, Conn);
                    Cmd.Parameters.Add("@FaceID", SqlDbType.VarChar).Value = WorkFaceCode;
                    Cmd.Parameters.Add("@WorkLogID", SqlDbType.Int).Value = WorkLogID;
                    Cmd.Parameters.Add("@BoreUseType", SqlDbType.Int).Value = Convert.ToInt32(BoreUseType);
                    Conn.Open();
                    object objRid = Cmd.ExecuteScalar();
                    Conn.Close();
                    // No matching row makes ExecuteScalar return null, and a NULL RID makes
                    // ToString empty; both give -1. The (int) unboxing needs the RID column to be
                    // an int, and otherwise the catch returns -1.
                    if (objRid != null && !string.IsNullOrEmpty(objRid.ToString())) return (int)objRid;
                    return -1;
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }


        /// <summary>
        /// 得到最近一次钻孔气体涌出初速度测定措施总表的RID
        /// </summary>
        /// <param name="WorkFaceCode">工作面编号。</param>
        /// <param name="WorkLogID">操作日志ID。</param>
        /// <param name="PrewarningStepType">预警步骤类型。</param>
        public static int GetGuiSheetGeneralRID(string WorkFaceCode, int WorkLogID, EnumPrewarningStepType PrewarningStepType)
        {
            // Same query as the overload above, but the prewarning step's integer value is written
            // into the BoreUseType condition. Both overloads therefore compare against the same
            // column.
            try
            {
                string strTableName = ZipClassName.GetLayerFullName(EnumLayerName.E_T_GUI_MEASURE);
                using (SqlConnection Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string strSQL = "SELECT TOP 1 RID FROM " + strTableName + " WHERE FaceID=@FaceID  AND OperationLogID=@WorkLogID AND BoreUseType=@BoreUseType ORDER BY GroupID DESC";
                    SqlCommand Cmd = new SqlCommand(strSQL, Conn);
                    Cmd.Parameters.Add("@FaceID", SqlDbType.VarChar).Value = WorkFaceCode;
                    Cmd.Parameters.Add("@WorkLogID", SqlDbType.Int).Value = WorkLogID;
                    Cmd.Parameters.Add("@BoreUseType", SqlDbType.Int).Value = Convert.ToInt32(PrewarningStepType);
                    Conn.Open();
                    object objRid = Cmd.ExecuteScalar();
                    Conn.Close();
                    // A missing row or a NULL RID gives -1, just as in the other overload.
                    if (objRid != null && !string.IsNullOrEmpty(objRid.ToString())) return (int)objRid;
                    return -1;
                }
            }
            catch (Exception)
            {
                // Any exception, including a failed connection or cast, is reported to the caller
                // as -1, the same value as "not found".
                return -1;
            }
        }
    }
}
