/*
 * Loads one coal-face log row by ID into protected fields and leaves exposing them to subclasses
 * through abstract read-only properties. The constructor opens its own connection from the shared
 * configuration, queries the log table whose full name comes from ZipClassName, and copies the
 * first matching row. Any exception is logged and swallowed, so construction never fails; a
 * missing or unreadable row is detected afterwards only through the ID staying -1.
 */
using System;
using System.Data.SqlClient;

using IXVOTEC.MSRP.SubSystemManager;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.ZipName;

namespace IXVOTEC.MSRP.MetadataLib
{
    /// <summary>
    /// 回采日志基类 (EnumCoalLog)
    /// </summary>
    public abstract class CoalLogBaseInfo
    {
        #region 成员变量

        /// <summary>
        /// Always false for a log loaded here.
        /// </summary>
        protected bool m_IsNew;                 //是否新日志
        /// <summary>
        /// -1 is the "not loaded" marker and is replaced only after every column has been read.
        /// </summary>
        protected int m_CoalLogID = -1;         //日志ID
        protected DateTime m_CoalDate;          //回采日期
        protected int m_CoalTeamID;             //回采队ID
        protected int m_CoalClassID;            //班次ID
        protected string m_CoalFaceID = "";     //回采工作面编号
        protected double m_MTunLength;          //机巷进尺
        protected double m_WTunLength;          //风巷进尺
        /// <summary>
        /// Kept as double even though it is a number label, not a length.
        /// </summary>
        protected double m_MTunLengthNo;        //机巷进尺编号
        protected double m_WTunLengthNo;        //风巷进尺编号
        protected double m_TotalMLength;        //机巷累计进尺
        protected double m_TotalWLength;        //风巷累计进尺
        protected string m_OpreratiorID = "";   //操作员
        protected DateTime m_RcdTime;           //记录时间
        protected string m_Remark = "";         //备注

        #endregion

        /// <summary>
        /// 构造函数：读取回采日志. Not found or on error CoalLogID is -1.
        /// </summary>
        /// <param name="CoalLogID">回采日志ID</param>
        protected CoalLogBaseInfo(int CoalLogID)
        {
            m_IsNew = false;
            // Column order here fixes the reader ordinals 0..12 used below; adding or moving a
            // column means renumbering every Get call.
            string strSQL = "SELECT CoalFaceID,CoalDate,CoalTeamID,CoalClassID,MTunLength,WTunLength,MTunLengthNo,WTunLengthNo,TotalMLength,TotalWLength,OperatorID,RcdTime,Remark FROM " +
                ZipClassName.GetLayerFullName(EnumLayerName.EnumCoalLog) + " WHERE CoalLogID=@CoalLogID";
            try
            {
                // The using disposes the connection, and with it the reader, on success and on
                // exception.
                using (SqlConnection myConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand(strSQL, myConnection);
                    // Typed Int parameter, so the ID is never spliced into the SQL text.
                    myCommand.Parameters.Add("@CoalLogID", System.Data.SqlDbType.Int).Value = CoalLogID;
                    using (SqlDataReader myReader = myCommand.ExecuteReader())
                    {
                        // Only the first matching row is read; any further rows are ignored.
                        if (myReader.Read())
                        {
                            // CoalFaceID, CoalDate and CoalClassID are read without a NULL check,
                            // so a NULL in any of them throws, is logged, and leaves the ID at -1.
                            m_CoalFaceID = myReader.GetString(0);
                            m_CoalDate = myReader.GetDateTime(1);
                            // A NULL in a checked column keeps the default: 0 for numbers, "" for
                            // texts and DateTime.MinValue for RcdTime.
                            if (!myReader.IsDBNull(2)) m_CoalTeamID = myReader.GetInt32(2);
                            m_CoalClassID = myReader.GetInt32(3);
                            if (!myReader.IsDBNull(4)) m_MTunLength = myReader.GetDouble(4);
                            if (!myReader.IsDBNull(5)) m_WTunLength = myReader.GetDouble(5);
                            if (!myReader.IsDBNull(6)) m_MTunLengthNo = myReader.GetDouble(6);
                            if (!myReader.IsDBNull(7)) m_WTunLengthNo = myReader.GetDouble(7);
                            if (!myReader.IsDBNull(8)) m_TotalMLength = myReader.GetDouble(8);
                            if (!myReader.IsDBNull(9)) m_TotalWLength = myReader.GetDouble(9);
                            if (!myReader.IsDBNull(10)) m_OpreratiorID = myReader.GetString(10);
                            if (!myReader.IsDBNull(11)) m_RcdTime = myReader.GetDateTime(11);
                            if (!myReader.IsDBNull(12)) m_Remark = myReader.GetString(12);
                            // Set last, so a row that fails to load leaves the ID at -1.
                            m_CoalLogID = CoalLogID;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed; fields read before the failure keep their values, but the
                // ID stays -1.
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
            }
        }

        #region 属性

        /// <summary>
        /// 是否新日志
        /// </summary>
        public abstract bool IsNew { get; }

        /// <summary>
        /// 日志ID (-1 when not loaded)
        /// </summary>
        public abstract int CoalLogID { get; }

        /// <summary>
        /// 回采日期
        /// </summary>
        public abstract DateTime CoalDate { get; }

        /// <summary>
        /// 回采队ID
        /// </summary>
        public abstract int CoalTeamID { get; }

        /// <summary>
        /// 班次ID
        /// </summary>
        public abstract int CoalClassID { get; }

        /// <summary>
        /// 回采工作面编号
        /// </summary>
        public abstract string CoalFaceID { get; }

        /// <summary>
        /// 机巷进尺
        /// </summary>
        public abstract double MTunLength { get; }

        /// <summary>
        /// 风巷进尺
        /// </summary>
        public abstract double WTunLength { get; }

        /// <summary>
        /// 机巷进尺编号
        /// </summary>
        public abstract double MTunLengthNo { get; }

        /// <summary>
        /// 风巷进尺编号
        /// </summary>
        public abstract double WTunLengthNo { get; }

        /// <summary>
        /// 机巷累计进尺
        /// </summary>
        public abstract double TotalMLength { get; }

        /// <summary>
        /// 风巷累计进尺
        /// </summary>
        public abstract double TotalWLength { get; }

        /// <summary>
        /// 操作员
        /// </summary>
        public abstract string OperatorID { get; }

        /// <summary>
        /// 记录时间
        /// </summary>
        public abstract DateTime RcdTime { get; }

        /// <summary>
        /// 备注
        /// </summary>
        public abstract string Remark { get; }

        #endregion
    }
}
