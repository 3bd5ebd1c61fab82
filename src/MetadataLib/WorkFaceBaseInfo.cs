using System;
using System.Data;
using System.Data.SqlClient;

using IXVOTEC.MSRP.SubSystemManager;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.ZipName;

namespace IXVOTEC.MSRP.MetadataLib
{
    /// <summary>
    /// 采掘工作面基本信息 (E_E_WORKFACE). Base of the WFP face classes; serializable because faces
    /// cross remoting.
    /// </summary>
    [Serializable]
    public class WorkFaceBaseInfo
    {
        #region 成员变量

        /// <summary>
        /// Strings default to "" and dates to DateTime.MinValue, not CErrorDate. The loading
        /// constructor leaves a field at that default when its column is NULL.
        /// </summary>
        protected string m_WorkFaceCode = "";           //工作面编号
        protected string m_WorkFaceName = "";           //工作面名称
        protected EnumWorkFaceType m_WorkFaceType;      //工作面类型
        protected string m_ToMineCode = "";             //所属矿井
        protected DateTime m_BeginWorkTime;             //开始工作时间
        protected string m_ToCoalSeamCode = "";         //所属煤层编号
        protected string m_ToWkSctnName = "";           //所在采区名称
        protected EnumWorkFaceState m_State;            //工作面状态
        /// <summary>
        /// Only the loading constructor sets this; the value constructor takes no such argument and
        /// leaves it false.
        /// </summary>
        protected bool m_IsOutburstFace;                //是否突出工作面
        protected string m_DefineUserID = "";           //定制人
        protected DateTime m_DefineTime;                //定制时间

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数 (no database access; subclasses fill the fields)
        /// </summary>
        protected WorkFaceBaseInfo()
        {
        }

        /// <summary>
        /// 构造函数：从数据库读取工作面。Not found or on error WorkFaceCode is "".
        /// </summary>
        /// <param name="WorkFaceCode">采掘工作面编号</param>
        public WorkFaceBaseInfo(string WorkFaceCode)
        {
            // The column order here fixes the ordinals read below (0 = FaceName … 9 = DefineTime),
            // so change both together.
            string strSQL = "SELECT FaceName,FaceType,MineCode,BeginWorkTime,ToCoalCode,WkSctnName,State,IsOutburstFace,DefineUserID,DefineTime FROM " +
                ZipClassName.GetLayerFullName(EnumLayerName.E_E_WORKFACE) + " WHERE FaceID=@FaceID";
            try
            {
                // Each call opens its own connection, and the using block closes it on every path,
                // exceptions included.
                using (SqlConnection myConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand(strSQL, myConnection);
                    myCommand.Parameters.AddWithValue("@FaceID", WorkFaceCode);
                    using (SqlDataReader myReader = myCommand.ExecuteReader())
                    {
                        // Only the first row is read. If FaceID matches none, every field keeps
                        // its default and WorkFaceCode stays "".
                        if (myReader.Read())
                        {
                            // Columns 0, 1, 2, 6 and 7 are read without a DBNull check. A NULL in
                            // one of them throws, and the catch then leaves WorkFaceCode "".
                            m_WorkFaceName = myReader.GetString(0);
                            // The int is cast without Enum.IsDefined, so an unknown FaceType
                            // number is kept as an undefined enum value.
                            m_WorkFaceType = (EnumWorkFaceType)myReader.GetInt32(1);
                            m_ToMineCode = myReader.GetString(2);
                            if (!myReader.IsDBNull(3)) m_BeginWorkTime = myReader.GetDateTime(3);
                            if (!myReader.IsDBNull(4)) m_ToCoalSeamCode = myReader.GetString(4);
                            if (!myReader.IsDBNull(5)) m_ToWkSctnName = myReader.GetString(5);
                            m_State = (EnumWorkFaceState)myReader.GetInt32(6);
                            m_IsOutburstFace = myReader.GetBoolean(7);
                            if (!myReader.IsDBNull(8)) m_DefineUserID = myReader.GetString(8);
                            if (!myReader.IsDBNull(9)) m_DefineTime = myReader.GetDateTime(9);
                            // Set last, so a row that fails to load leaves the code empty.
                            m_WorkFaceCode = WorkFaceCode;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This also clears the code when the exception comes after the row is read, such
                // as while closing. Callers can then test WorkFaceCode == "" for failure.
                m_WorkFaceCode = "";
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
            }
        }

        /// <summary>
        /// 构造函数：由给定的值构造 (in memory only)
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
        public WorkFaceBaseInfo(string WorkFaceCode, EnumWorkFaceType WorkFaceType, string WorkFaceName,
                                string ToMineCode, DateTime BeginWorkTime, string ToCoalCode,
                                string ToWkSctnName, EnumWorkFaceState State, string DefineUserID,
                                DateTime DefTime)
        {
            // Values are stored as given, nulls included, and nothing is read from or written to
            // the database.
            m_WorkFaceCode = WorkFaceCode;
            m_WorkFaceType = WorkFaceType;
            m_WorkFaceName = WorkFaceName;
            m_ToMineCode = ToMineCode;
            m_BeginWorkTime = BeginWorkTime;
            m_ToCoalSeamCode = ToCoalCode;
            m_ToWkSctnName = ToWkSctnName;
            m_State = State;
            m_DefineUserID = DefineUserID;
            m_DefineTime = DefTime;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 工作面编号 ("" when not loaded)
        /// </summary>
        public string WorkFaceCode
        {
            get
            {
                return m_WorkFaceCode;
            }
        }

        /// <summary>
        /// 工作面名称
        /// </summary>
        public string WorkFaceName
        {
            get
            {
                return m_WorkFaceName;
            }
        }

        /// <summary>
        /// 所属矿井
        /// </summary>
        public string ToMineCode
        {
            get
            {
                return m_ToMineCode;
            }
        }

        /// <summary>
        /// 工作面类型
        /// </summary>
        public EnumWorkFaceType WorkFaceType
        {
            get
            {
                return m_WorkFaceType;
            }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 得到最新工作日志的ID (coal faces: MAX(CoalLogID), others: MAX(DugLogID)); -1 when there
        /// is none or on error.
        /// </summary>
        public int GetLatestWorkLogID()
        {
            // The coal and dug logs differ in table and column names, so both column names are
            // passed and ReadLatestWorkLog picks one by face type.
            return ReadLatestWorkLog("CoalLogID", "DugLogID");
        }

        /// <summary>
        /// 得到最新工作日志的班次ID (CoalClassID / DugClassID); -1 when there is no log or on error.
        /// </summary>
        public int GetLatestWorkClassID()
        {
            return ReadLatestWorkLog("CoalClassID", "DugClassID");
        }

        /// <summary>
        /// One int column of the latest work log (the EnumCoalLog row of MAX(CoalLogID) for a coal
        /// face, else the WFPDugFaceLog row of MAX(DugLogID)); -1 when there is none or on error.
        /// </summary>
        private int ReadLatestWorkLog(string CoalLogColumn, string DugLogColumn)
        {
            // Column names cannot be SQL parameters, so they are spliced into the text. The two
            // callers pass only fixed literals.
            string strSQL;
            // Every face type other than CoalFace is read from the dug-face log.
            if (m_WorkFaceType == EnumWorkFaceType.CoalFace)
            {
                string strTable = ZipClassName.GetLayerFullName(EnumLayerName.EnumCoalLog);
                // The subquery finds this face's highest log ID, and the outer query reads the
                // requested column of that one row.
                strSQL = "SELECT " + CoalLogColumn + " FROM " + strTable + " WHERE CoalLogID=(SELECT MAX(CoalLogID) FROM " + strTable + " WHERE CoalFaceID=@FaceID)";
            }
            else
            {
                string strTable = ZipClassName.GetLayerFullName(EnumLayerName.WFPDugFaceLog);
                strSQL = "SELECT " + DugLogColumn + " FROM " + strTable + " WHERE DugLogID=(SELECT MAX(DugLogID) FROM " + strTable + " WHERE DugFaceID=@FaceID)";
            }
            try
            {
                using (SqlConnection myConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand(strSQL, myConnection);
                    myCommand.Parameters.AddWithValue("@FaceID", m_WorkFaceCode);
                    object value = myCommand.ExecuteScalar();
                    // ExecuteScalar gives null when no row matches, meaning the face has no log
                    // yet. It gives DBNull when the column is NULL; both cases return -1.
                    if (value == null || value == DBNull.Value)
                    {
                        return -1;
                    }
                    // Convert.ToInt32 accepts any numeric column type. A value beyond the int
                    // range throws and also ends in -1.
                    return Convert.ToInt32(value);
                }
            }
            catch (Exception ex)
            {
                // -1 also stands for an error, so callers cannot tell a failure from a face with
                // no log.
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                return -1;
            }
        }

        /// <summary>
        /// 工作面的传感器配置: the WFP_WorkFaceSensor rows (SensorType, SensorCode, SensorName) of
        /// this face; null on error.
        /// </summary>
        internal DataTable GetSensorBindings()
        {
            DataTable sensorTable = new DataTable();
            string strSQL = "SELECT SensorType,SensorCode,SensorName FROM " +
                ZipClassName.GetLayerFullName(EnumLayerName.WFP_WorkFaceSensor) + " WHERE FaceID=@FaceID";
            try
            {
                using (SqlConnection myConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    SqlCommand myCommand = new SqlCommand(strSQL, myConnection);
                    myCommand.Parameters.AddWithValue("@FaceID", m_WorkFaceCode);
                    // Fill opens the closed connection itself and closes it again. With no
                    // matching rows the table still gets the three columns and no rows.
                    new SqlDataAdapter(myCommand).Fill(sensorTable);
                }
                return sensorTable;
            }
            catch (Exception ex)
            {
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                // A null return means failure, while an empty table means the face has no sensors.
                return null;
            }
        }

        #endregion
    }
}
