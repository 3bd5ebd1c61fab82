/*
 * Loads the general information shown in a face prediction report from the bore parameter table.
 * This covers the gauger, dates, distance to the reference point, operator, measures, methane and
 * geology text, coal thickness, bore use type and record id. One constructor takes the newest
 * record for a face; the other takes the record for a given operation log, group and bore use
 * type. Both fill the private fields once, and the properties return them, except OperatorName,
 * which queries the person table on each read. Missing values and failures leave the field
 * defaults in place.
 */
using System;
using System.Text;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.SystemConfig;
using System.Data;
using System.Data.SqlClient;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 表示百米突出预测分析报表内信息
    /// </summary>
    public class WFPReportGeneralInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="FaceID"></param>
        public WFPReportGeneralInfo(string FaceID)
        {
            try
            {
                // Set before the query so the catch can clear it. Any exception, including a
                // failed connection, leaves FaceID empty and the other fields filled only as far
                // as reading got.
                m_FaceID = FaceID;
                // TOP 1 with ORDER BY RcdTime DESC picks the most recently recorded row for the
                // face. The ordinals read below follow this column order, with BoreUseType at 10
                // and RID at 11.
                string strSelect = "SELECT TOP 1 GaugerName,GaugerDate,DistanceToRefPoint,OperatorID,RcdTime,WFMeasures," +
                    "WorkFaceCoalThickness,Ch4Instance,Geography,Measures,BoreUseType,RID " +
                    " FROM " + ZipClassName.GetLayerFullName(EnumLayerName.BOREPARAMETER) + " WHERE FaceID=@FaceID" +
                    " ORDER BY RcdTime DESC";
                using (SqlConnection myConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    myConnection.Open();
                    SqlCommand mySqlCommand = new SqlCommand(strSelect, myConnection);
                    // A null FaceID is bound as an empty string, so the query then matches only
                    // rows whose FaceID is empty.
                    mySqlCommand.Parameters.AddWithValue("@FaceID", FaceID ?? "");
                    SqlDataReader mySqlDataReader = mySqlCommand.ExecuteReader();
                    // When no row matches, every field keeps its initializer: GeneralRID stays -1,
                    // strings stay empty, numbers stay 0 and both dates keep the default.
                    if (mySqlDataReader.Read() == true)
                    {
                        m_GaugerName = mySqlDataReader.IsDBNull(0) ? "" : mySqlDataReader.GetString(0);
                        // A NULL date becomes the same fixed date that the field is initialised
                        // with.
                        m_GaugerDate = mySqlDataReader.IsDBNull(1) ? Convert.ToDateTime("1900-01-01")
                            : mySqlDataReader.GetDateTime(1);
                        // GetDouble and GetString need the column's stored type to match exactly;
                        // for example, an int column read with GetDouble throws
                        // InvalidCastException, which the catch handles.
                        m_DistanceToRefPoint = mySqlDataReader.IsDBNull(2) ? 0 : mySqlDataReader.GetDouble(2);
                        m_OperatorID = mySqlDataReader.IsDBNull(3) ? "" : mySqlDataReader.GetString(3);
                        m_RcdTime = mySqlDataReader.IsDBNull(4) ? Convert.ToDateTime("1900-01-01")
                            : mySqlDataReader.GetDateTime(4);                        
                        m_Ch4 = mySqlDataReader.IsDBNull(7) ? "" : mySqlDataReader.GetString(7);
                        m_CoalThickness = mySqlDataReader.IsDBNull(6) ? 0 : mySqlDataReader.GetDouble(6);
                        m_Geography = mySqlDataReader.IsDBNull(8) ? "" : mySqlDataReader.GetString(8);                        
                        m_WFMessures = mySqlDataReader.IsDBNull(5) ? "" : mySqlDataReader.GetString(5);
                        m_Measure = mySqlDataReader.IsDBNull(9) ? "" : mySqlDataReader.GetString(9);
                        // A NULL bore use type becomes the enum value 0.
                        m_EnumBoreUseType = (EnumBoreUseType)(mySqlDataReader.IsDBNull(10) ? 0
                            : mySqlDataReader.GetInt32(10));
                        // RID is read without a NULL check. A NULL RID throws, and the catch then
                        // runs after the other fields have already been assigned.
                        m_GeneralRID = mySqlDataReader.GetInt32(11);
                        mySqlDataReader.Close();
                    }
                }
            }
            catch (Exception)
            {
                m_FaceID = "";
            }
        }
        /// <summary>
        /// Gets RID
        /// </summary>
        public int GeneralRID
        {
            get
            {
                return m_GeneralRID;
            }
        }
        /// <summary>
        /// Gets GaugerName
        /// </summary>
        public string GaugerName
        {
            get
            {
                return m_GaugerName;
            }
        }
        /// <summary>
        /// Gets GaugerDate
        /// </summary>
        public DateTime GaugerDate
        {
            get
            {
                return m_GaugerDate;
            }
        }
        /// <summary>
        /// Gets DistanceToRefPoint
        /// </summary>
        public double DistanceToRefPoint
        {
            get
            {
                return m_DistanceToRefPoint;
            }
        }
        /// <summary>
        /// Gets OperatorName
        /// </summary>
        public string OperatorName
        {
            // Looks up the operator's name in the person table by the stored login id, opening a
            // new connection on every read. If no person matches, the result is an empty string,
            // and so is any error. A NULL name also comes back empty, because ToString on DBNull
            // gives an empty string.
            get
            {
                try
                {
                    string pOperatorName = "";
                    using (SqlConnection myConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                    {
                        myConnection.Open();
                        string sqlText = "Select Name From " + ZipClassName.GetLayerFullName(EnumLayerName.BASEPERSONINFO)
                            + " Where LoginID=@LoginID";
                        SqlCommand cmd = new SqlCommand(sqlText, myConnection);
                        cmd.Parameters.AddWithValue("@LoginID", m_OperatorID ?? "");
                        SqlDataReader reader = cmd.ExecuteReader();
                        if (reader.Read() == true)
                        {
                            pOperatorName = reader["Name"].ToString();
                        }
                        else
                        {
                            pOperatorName = "";
                        }
                    }
                    return pOperatorName;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Gets RcdTime
        /// </summary>
        public DateTime RcdTime
        {
            get
            {
                return m_RcdTime;
            }
        }
        /// <summary>
        /// Gets Measures
        /// </summary>
        public string Measures
        {
            get
            {
                return m_Measure;
            }
        }
        /// <summary>
        /// Gets Ch4
        /// </summary>
        public string Ch4
        {
            get
            {
                return m_Ch4;
            }
        }
        /// <summary>
        /// Gets Geography
        /// </summary>
        public string Geography
        {
            get
            {
                return m_Geography;
            }
        }
        /// <summary>
        /// Gets WFMessures
        /// </summary>
        public string WFMessures
        {
            get
            {
                return m_WFMessures;
            }
        }
        /// <summary>
        /// Gets CoalThickness
        /// </summary>
        public double CoalSeamThickness
        {
            // Returns the value read from the WorkFaceCoalThickness column.
            get
            {
                return m_CoalThickness;
            }
        }
        /// <summary>
        /// Gets BoreUseType
        /// </summary>
        public EnumBoreUseType EnumBoreUseType
        {
            get
            {
                return m_EnumBoreUseType;
            }
        }
        /// <summary>
        /// Selects by face, operation log, group and bore use type. There is no ORDER BY, so if
        /// several rows match, the first row the server returns is used. The three numbers are
        /// written into the SQL text: for example, OperationLogID 12 and GroupID 3 give AND
        /// OperationLogID=12 AND GroupID=3.
        /// </summary>
        public WFPReportGeneralInfo(string FaceID, int OperationLogID, int GroupID, EnumBoreUseType BoreUseType)
        {
            try
            {
                m_FaceID = FaceID;
                string strSelect = "SELECT GaugerName,GaugerDate,DistanceToRefPoint,OperatorID,RcdTime,WFMeasures,WorkFaceCoalThickness," +
                    "Ch4Instance,Geography,Measures,RID From " + ZipClassName.GetLayerFullName(EnumLayerName.BOREPARAMETER) +
                    " WHERE FaceID=@FaceID AND OperationLogID=" + OperationLogID + " AND GroupID=" + GroupID +
                    " AND BoreUseType=" + Convert.ToInt32(BoreUseType);
                using (SqlConnection myConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    myConnection.Open();
                    SqlCommand mySqlCommand = new SqlCommand(strSelect, myConnection);
                    mySqlCommand.Parameters.AddWithValue("@FaceID", FaceID ?? "");
                    SqlDataReader mySqlDataReader = mySqlCommand.ExecuteReader();
                    if (mySqlDataReader.Read() == true)
                    {
                        m_GaugerName = mySqlDataReader.IsDBNull(0) ? "" : mySqlDataReader.GetString(0);
                        m_GaugerDate = mySqlDataReader.IsDBNull(1) ? Convert.ToDateTime("1900-01-01")
                            : mySqlDataReader.GetDateTime(1);
                        m_DistanceToRefPoint = mySqlDataReader.IsDBNull(2) ? 0 : mySqlDataReader.GetDouble(2);
                        m_OperatorID = mySqlDataReader.IsDBNull(3) ? "" : mySqlDataReader.GetString(3);
                        m_RcdTime = mySqlDataReader.IsDBNull(4) ? Convert.ToDateTime("1900-01-01")
                            : mySqlDataReader.GetDateTime(4);                        
                        m_Ch4 = mySqlDataReader.IsDBNull(7) ? "" : mySqlDataReader.GetString(7);
                        m_CoalThickness = mySqlDataReader.IsDBNull(6) ? 0 : mySqlDataReader.GetDouble(6);
                        m_Geography = mySqlDataReader.IsDBNull(8) ? "" : mySqlDataReader.GetString(8);                        
                        m_WFMessures = mySqlDataReader.IsDBNull(5) ? "" : mySqlDataReader.GetString(5);
                        m_Measure = mySqlDataReader.IsDBNull(9) ? "" : mySqlDataReader.GetString(9);
                        // This select has no BoreUseType column, so RID is at ordinal 10 here
                        // rather than 11.
                        m_GeneralRID = mySqlDataReader.GetInt32(10);
                        mySqlDataReader.Close();
                    }
                    // Taken from the argument and set even when no row matched, but skipped if an
                    // exception occurred earlier.
                    m_EnumBoreUseType = BoreUseType;
                }
            }
            catch (Exception)
            {
                m_FaceID = string.Empty;
            }
        }
        private EnumBoreUseType m_EnumBoreUseType;
        /// <summary>
        /// GeneralRID keeps -1 unless a row with a RID was read.
        /// </summary>
        private int m_GeneralRID = -1;
        private string m_FaceID = string.Empty;
        private string m_GaugerName = "";
        private string m_Ch4 = "";
        private string m_Geography = "";
        private string m_WFMessures = "";
        private double m_CoalThickness = 0;
        private DateTime m_GaugerDate = Convert.ToDateTime("1900-01-01");
        private double m_DistanceToRefPoint = 0;
        private string m_OperatorID = "";
        private DateTime m_RcdTime = Convert.ToDateTime("1900-01-01");        
        private string m_Measure = "";
    }
}
