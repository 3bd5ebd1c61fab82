/*
 * Loads, creates and numbers dug-face records kept in the plan-dig work-face table of the SDE
 * database, and adds tunnel, team, geometry and remark fields to the shared work-face base. The
 * single-string constructor reads one row by ID and maps its columns onto fields. The other
 * constructors take every value from the caller, and only the one without a code asks
 * GetNewDugFaceID for a fresh ID and marks the object as new. GetMaxDugLogID queries a separate
 * log table. Database errors are logged and reported as an empty code or -1 instead of being
 * thrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ESRI.ArcGIS.Geometry;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.SubSystemManager;
using IXVOTEC.MSRP.SystemConfig;


namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// Represents dugging face information.
    /// </summary>
    [System.Serializable]
    public class WFPDugFaceInfo : WFPWorkFaceBaseInfo
    {

        /// <summary>
        /// Loads an existing face by its ID. After the call, an empty WorkFaceCode means either no
        /// row matched or the read failed, so callers can test it to detect a failed load.
        /// IsNewFace ends up false in every case.
        /// </summary>
        public WFPDugFaceInfo(string WorkFaceCode)
        {
            m_Remark = "";
            m_IsNewFace = false;
            m_TunnHeight = 0.0f;
            m_TunnWidth = 0.0f;
            try
            {
                // strSQL first holds the table's full name from the layer-name mapping and is then
                // reused to build the query. The table name has to be concatenated because SQL
                // parameters cannot name tables, while the ID itself is passed as a parameter.
                string strSQL = ZipClassName.GetLayerFullName(EnumLayerName.WFPToPlanDugWorkFace);
                using (SqlConnection dataConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    strSQL = "SELECT DugFaceID,DugFaceName,MineCode,ToCoalCode,DugFaceType,DugTeamID,DesignTunID,DesignTunName,ConstructTunID,ConstructTunName,DugDate,BasePointX,BasePointY,BasePointZ,DirectionX,DirectionY,DirectionZ,DugDirection,IsFinish,OperatorID,RcdTime,Remark,IsOutburstFace FROM " + strSQL + " WHERE DugFaceID=@DugFaceID";
                    SqlCommand objCommand = new SqlCommand(strSQL, dataConn);
                    // A null code is replaced by an empty string so the parameter is always sent
                    // with a string value.
                    objCommand.Parameters.AddWithValue("@DugFaceID", WorkFaceCode ?? "");
                    dataConn.Open();
                    SqlDataReader myReader = objCommand.ExecuteReader();
                    // Only the first row is read, since DugFaceID is used as the lookup key.
                    if (myReader.Read())
                    {
                        m_IsNewFace = false;
                        m_WorkFaceCode = WorkFaceCode;
                        // Columns read here without an IsDBNull check (name, mine, seam, type,
                        // design tunnel, coordinates, direction, finish flag, operator) must be
                        // non-null. A null throws, which sends control to the catch block and
                        // clears the code.
                        m_WorkFaceName = myReader.GetString(1);
                        m_ToMineCode = myReader.GetString(2);
                        m_ToCoalSeamCode = myReader.GetString(3);
                        // GetInt16 requires DugFaceType to be stored as a smallint; any other
                        // column type throws InvalidCastException.
                        m_WorkFaceType = (EnumWorkFaceType)myReader.GetInt16(4);
                        // A missing team is stored as -1, the same sentinel used for the
                        // construction tunnel ID.
                        m_DugTeamID = myReader.IsDBNull(5) ? -1 : myReader.GetInt32(5);
                        m_DesignTunnID = myReader.GetInt32(6);
                        m_DesignTunnName = myReader.GetString(7);
                        m_ConstructTunnID = myReader.IsDBNull(8) ? -1 : myReader.GetInt32(8);
                        m_ConstructTunnName = myReader.IsDBNull(9) ? "" : myReader.GetString(9);
                        // Missing dates are replaced by WFPDataType.CErrorDate instead of
                        // DateTime.MinValue.
                        m_BeginWorkTime = myReader.IsDBNull(10) ? WFPDataType.CErrorDate : myReader.GetDateTime(10);
                        m_pStartPnt = new PointClass();
                        // PutCoords sets only X and Y, so Z has to be assigned separately on the
                        // next line.
                        m_pStartPnt.PutCoords(myReader.GetDouble(11), myReader.GetDouble(12));
                        m_pStartPnt.Z = myReader.GetDouble(13);
                        m_pDirectionPnt = new PointClass();
                        m_pDirectionPnt.PutCoords(myReader.GetDouble(14), myReader.GetDouble(15));
                        m_pDirectionPnt.Z = myReader.GetDouble(16);
                        // The stored direction bit is inverted: a stored 1 gives IsRightDirect
                        // false, and a stored 0 gives true.
                        m_IsRightDirect = !myReader.GetBoolean(17);
                        // The IsFinish bit becomes 0 or 1 and is then cast to the state enum, so
                        // false maps to the enum member with value 0 and true to the one with
                        // value 1.
                        m_State = (EnumWorkFaceState)System.Convert.ToInt32(myReader.GetBoolean(18));
                        m_DefineUserID = myReader.GetString(19);
                        m_DefineTime = myReader.IsDBNull(20) ? WFPDataType.CErrorDate : myReader.GetDateTime(20);
                        m_Remark = myReader.IsDBNull(21) ? "" : myReader.GetString(21);
                        // A null outburst flag is treated as true.
                        m_IsOutburstFace = myReader.IsDBNull(22) ? true : myReader.GetBoolean(22);
                    }
                    else
                        m_WorkFaceCode = "";
                    myReader.Close();
                    dataConn.Close();
                    m_IsNewFace = false;
                }
            }
            catch (Exception ex)
            {
                // Any fields assigned before the failure keep the values already read; only the
                // code is cleared.
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                m_WorkFaceCode = "";
            }
        }

        /// <summary>
        /// Builds a face whose values all come from the caller and treats it as already existing.
        /// The point objects are stored by reference, so later changes to them through the caller's
        /// variables show up here.
        /// </summary>
        public WFPDugFaceInfo(string WorkFaceCode, string WorkFaceName, string ToMineCode, string ToCoalSeamCode, EnumWorkFaceType WorkFaceType, int DugTeamID, int DesignTunID, string DesignTunName, int ConstructTunID, string ConstructTunName, DateTime BeginWorkTime, IPoint StartPoint, IPoint DirectionPoint, bool IsRightDirect, EnumWorkFaceState WorkFaceState, bool IsOutburstFace, string DefineUserID, DateTime DefineTime)
        {
            m_WorkFaceCode = WorkFaceCode;
            m_WorkFaceName = WorkFaceName;
            m_ToMineCode = ToMineCode;
            m_ToCoalSeamCode = ToCoalSeamCode;
            m_WorkFaceType = WorkFaceType;
            m_DugTeamID = DugTeamID;
            m_DesignTunnID = DesignTunID;
            m_DesignTunnName = DesignTunName;
            m_ConstructTunnID = ConstructTunID;
            m_ConstructTunnName = ConstructTunName;
            m_BeginWorkTime = BeginWorkTime;
            m_pStartPnt = StartPoint;
            m_pDirectionPnt = DirectionPoint;
            m_IsRightDirect = IsRightDirect;
            m_State = WorkFaceState;
            m_IsOutburstFace = IsOutburstFace;
            m_DefineUserID = DefineUserID;
            m_DefineTime = DefineTime;
            m_IsNewFace = false;
        }

        /// <summary>
        /// Same as the full constructor, but with no construction tunnel. The -1 ID and empty name
        /// let the write-once ConstructTunnID and ConstructTunnName setters accept a value later.
        /// </summary>
        public WFPDugFaceInfo(string WorkFaceCode, string WorkFaceName, string ToMineCode, string ToCoalSeamCode, EnumWorkFaceType WorkFaceType, int DugTeamID, int DesignTunID, string DesignTunName, DateTime BeginWorkTime, IPoint StartPoint, IPoint DirectionPoint, bool IsRightDirect, EnumWorkFaceState WorkFaceState, bool IsOutburstFace, string DefineUserID, DateTime DefineTime)
        {
            m_WorkFaceCode = WorkFaceCode;
            m_WorkFaceName = WorkFaceName;
            m_ToMineCode = ToMineCode;
            m_ToCoalSeamCode = ToCoalSeamCode;
            m_WorkFaceType = WorkFaceType;
            m_DugTeamID = DugTeamID;
            m_DesignTunnID = DesignTunID;
            m_DesignTunnName = DesignTunName;
            m_ConstructTunnID = -1;
            m_ConstructTunnName = "";
            m_BeginWorkTime = BeginWorkTime;
            m_pStartPnt = StartPoint;
            m_pDirectionPnt = DirectionPoint;
            m_IsRightDirect = IsRightDirect;
            m_State = WorkFaceState;
            m_IsOutburstFace = IsOutburstFace;
            m_DefineUserID = DefineUserID;
            m_DefineTime = DefineTime;
            m_IsNewFace = false;
        }

        /// <summary>
        /// Builds a face that has not been saved yet. Its code comes from GetNewDugFaceID, so the
        /// code is empty if that query fails or if the type is neither DiggingFace nor TunnelFace.
        /// </summary>
        public WFPDugFaceInfo(string WorkFaceName, string ToMineCode, string ToCoalSeamCode, EnumWorkFaceType WorkFaceType, int DugTeamID, int DesignTunID, string DesignTunName, DateTime BeginWorkTime, IPoint StartPoint, IPoint DirectionPoint, bool IsRightDirect, EnumWorkFaceState WorkFaceState, bool IsOutburstFace, string DefineUserID, DateTime DefineTime)
        {
            m_WorkFaceCode = GetNewDugFaceID(WorkFaceType);
            m_WorkFaceName = WorkFaceName;
            m_ToMineCode = ToMineCode;
            m_ToCoalSeamCode = ToCoalSeamCode;
            m_WorkFaceType = WorkFaceType;
            m_DugTeamID = DugTeamID;
            m_DesignTunnID = DesignTunID;
            m_DesignTunnName = DesignTunName;
            m_ConstructTunnID = -1;
            m_ConstructTunnName = "";
            m_BeginWorkTime = BeginWorkTime;
            m_pStartPnt = StartPoint;
            m_pDirectionPnt = DirectionPoint;
            m_IsRightDirect = IsRightDirect;
            m_State = WorkFaceState;
            m_IsOutburstFace = IsOutburstFace;
            m_DefineUserID = DefineUserID;
            m_DefineTime = DefineTime;
            m_IsNewFace = true;
        }

        /// <summary>
        /// The query strips the one-letter prefix from every ID and returns the largest remainder
        /// plus one. For example, with J0000041 and S0000057 in the table, the remainders 0000041
        /// and 0000057 give 58, so a digging face gets J0000058. Because the maximum is taken over
        /// the whole table, digging and tunnel faces share one sequence. The fixed-width zero
        /// padding keeps the string MAX equal to the numeric MAX.
        /// </summary>
        public static string GetNewDugFaceID(EnumWorkFaceType NeedWorkFaceType)
        {
            try
            {
                string strSQL = ZipClassName.GetLayerFullName(ZipName.EnumLayerName.WFPToPlanDugWorkFace);
                strSQL = "SELECT MAX(RIGHT(DugFaceID,LEN(DugFaceID)-1))+1  FROM " + strSQL;
                using (SqlConnection dataConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    SqlCommand objCommand = new SqlCommand(strSQL, dataConn);
                    dataConn.Open();
                    object obj = objCommand.ExecuteScalar();
                    Int32 nIden = 0;
                    // On an empty table MAX yields DBNull, whose ToString is empty, so nIden stays
                    // 0 and the result is J0000000 or S0000000.
                    if (obj != null && obj.ToString() != "")
                        nIden = (Int32)obj;
                    string strNewFaceID;
                    // The prefix depends on the work-face type, followed by seven zero-padded
                    // digits. Any other type gets an empty ID.
                    if (NeedWorkFaceType == EnumWorkFaceType.DiggingFace)
                        strNewFaceID = "J" + nIden.ToString("0000000");
                    else if (NeedWorkFaceType == EnumWorkFaceType.TunnelFace)
                        strNewFaceID = "S" + nIden.ToString("0000000");
                    else
                      strNewFaceID =  "";
                    dataConn.Close();
                    return strNewFaceID;
                }
            }
            catch (Exception ex)
            {
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                return "";
            }
        }

        /// <summary>
        /// Returns the highest log ID recorded for one face. It returns -1 both when the face has
        /// no log rows (MAX returns DBNull, whose string form is empty) and when the query fails,
        /// so callers cannot tell those two cases apart.
        /// </summary>
        public static int GetMaxDugLogID(string DugFaceCode)
        {
            try
            {
                string strSQL = ZipClassName.GetLayerFullName(ZipName.EnumLayerName.WFPDugFaceLog);
                using (SqlConnection dataConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    strSQL = "SELECT MAX(DugLogID) FROM " + strSQL + " WHERE DugFaceID=@DugFaceID";
                    SqlCommand objCommand = new SqlCommand(strSQL, dataConn);
                    objCommand.Parameters.AddWithValue("@DugFaceID", DugFaceCode ?? "");
                    dataConn.Open();
                    object obj = objCommand.ExecuteScalar();
                    if (obj.ToString() == "")
                        return -1;
                    return System.Convert.ToInt32(obj);
                }
            }
            catch (Exception ex)
            {
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                return -1;
            }
        }

        #region 属性
        private DateTime m_DugDate;

        private string m_Remark = "";
        /// <summary>
        /// Read-only; only the loading constructor assigns it from the database.
        /// </summary>
        public string Remark
        {
            get { return m_Remark; }
        }

        private Int32 m_DugTeamID;
        public Int32 DugTeamID
        {
            set { m_DugTeamID = value; }
            get { return m_DugTeamID; }
        }

        private Int32 m_DesignTunnID;
        public Int32 DesignTunnID
        {
            set { m_DesignTunnID = value; }
            get { return m_DesignTunnID; }
        }

        private string m_DesignTunnName;
        public string DesignTunnName
        {
            set { m_DesignTunnName = value; }
            get { return m_DesignTunnName; }
        }

        private Int32 m_ConstructTunnID;
        public Int32 ConstructTunnID
        {
            // Write-once: a value is accepted only while the ID is still -1. For example, setting
            // 12 and then 15 leaves 12.
            set { if (m_ConstructTunnID == -1)m_ConstructTunnID = value; }
            get { return m_ConstructTunnID; }
        }

        private string m_ConstructTunnName;
        public string ConstructTunnName
        {
            // Accepts a value only while the name is still empty, matching the write-once rule for
            // the ID.
            set { if (m_ConstructTunnName == "")m_ConstructTunnName = value; }
            get { return m_ConstructTunnName; }
        }

        private IPoint m_pStartPnt;
        /// <summary>
        /// The start point can only be set through a constructor, whereas the direction point below
        /// also has a setter.
        /// </summary>
        public IPoint StartPoint
        {
            get { return m_pStartPnt; }
        }

        private IPoint m_pDirectionPnt;
        public IPoint DirectionPoint
        {
            set { m_pDirectionPnt = value; }
            get { return m_pDirectionPnt; }
        }

        private bool m_IsRightDirect;
        public bool IsRightDirect
        {
            get { return m_IsRightDirect; }
        }

        private bool m_IsNewFace = false;
        /// <summary>
        /// True only after the code-generating constructor; the setter lets callers change the flag
        /// afterwards.
        /// </summary>
        public bool IsNewFace 
        {
            get { return m_IsNewFace; }
            set { m_IsNewFace = value; }
        }

        /// <summary>
        /// Tunnel width and height are never read from the database; they start at 0 and change
        /// only through these setters.
        /// </summary>
        private Single m_TunnWidth = 0.0f;
        public Single TunnWidth
        {
            get { return m_TunnWidth; }
            set { m_TunnWidth = value; }
        }
        private Single m_TunnHeight = 0.0f;
        public Single TunnHeight
        {
            get { return m_TunnHeight; }
            set { m_TunnHeight = value; }
        }

        #endregion
    }
}
