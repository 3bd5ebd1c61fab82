/*
 * Reads the face code and cumulative length of one dug-face log by ID. The constructor queries
 * once; when no row is found or the read fails, DugFaceID stays "", which is the only "not loaded"
 * signal.
 */
using System;
using System.Data.SqlClient;

using IXVOTEC.MSRP.SubSystemManager;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.ZipName;

namespace IXVOTEC.MSRP.MetadataLib
{
    /// <summary>
    /// 掘进日志基类 (WFPDugFaceLog)
    /// </summary>
    public class DugLogBaseInfo
    {
        #region 成员变量

        protected string m_DugFaceID = "";      //掘进工作面编号
        protected double m_TotalLength;         //累计进尺 (from the face's start point along the design line)

        #endregion

        /// <summary>
        /// 构造函数：读取掘进日志. Not found or on error DugFaceID is "".
        /// </summary>
        /// <param name="DugLogID">掘进日志ID</param>
        public DugLogBaseInfo(int DugLogID)
        {
            string strSQL = "SELECT DugFaceID,TotalLength FROM " +
                ZipClassName.GetLayerFullName(EnumLayerName.WFPDugFaceLog) + " WHERE DugLogID=@DugLogID";
            try
            {
                using (SqlConnection myConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand(strSQL, myConnection);
                    myCommand.Parameters.Add("@DugLogID", System.Data.SqlDbType.Int).Value = DugLogID;
                    using (SqlDataReader myReader = myCommand.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            // Read before the face code, so a failure on TotalLength leaves
                            // DugFaceID at "".
                            m_TotalLength = myReader.GetDouble(1);
                            m_DugFaceID = myReader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Resets the code in case a later step threw after the code was set, keeping "" as
                // the failure marker.
                m_DugFaceID = "";
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
            }
        }
    }
}
