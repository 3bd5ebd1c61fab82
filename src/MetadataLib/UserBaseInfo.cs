/*
 * Looks up a user's mine by login name. GetUserBaseInfo is the only way to create an instance, so
 * every object holds a mine code read from a user row. A missing user and a database error both
 * yield null.
 */
using System;
using System.Data.SqlClient;

using IXVOTEC.MSRP.SubSystemManager;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.ZipName;

namespace IXVOTEC.MSRP.MetadataLib
{
    /// <summary>
    /// 用户基本信息 (BASEPERSONINFO)
    /// </summary>
    [Serializable]
    public class UserBaseInfo
    {
        /// <summary>
        /// "" stands for all mines; a NULL MineCode column also becomes "".
        /// </summary>
        private string m_MineCode = "";         //所属矿井 ("" = 所有矿井)

        /// <summary>
        /// Private, so objects come only from GetUserBaseInfo.
        /// </summary>
        private UserBaseInfo(string MineCode)
        {
            m_MineCode = MineCode;
        }

        /// <summary>
        /// 所属矿井编号 ("" when the user belongs to no particular mine)
        /// </summary>
        public string MineCode
        {
            get
            {
                return m_MineCode;
            }
        }

        /// <summary>
        /// 读取用户信息; null when there is no such user or on error.
        /// </summary>
        /// <param name="LoginID">用户登录名</param>
        public static UserBaseInfo GetUserBaseInfo(string LoginID)
        {
            string strSQL = "SELECT MineCode FROM " + ZipClassName.GetLayerFullName(EnumLayerName.BASEPERSONINFO) + " WHERE LoginID=@LoginID";
            try
            {
                using (SqlConnection myConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand(strSQL, myConnection);
                    // AddWithValue infers the parameter type from the string, keeping the login
                    // name out of the SQL text.
                    myCommand.Parameters.AddWithValue("@LoginID", LoginID);
                    using (SqlDataReader myReader = myCommand.ExecuteReader())
                    {
                        // No matching login returns null; only the first row is used if several
                        // match.
                        if (!myReader.Read())
                        {
                            return null;
                        }
                        return new UserBaseInfo(myReader.IsDBNull(0) ? "" : myReader.GetString(0));
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and null returned, so callers cannot tell a failed query
                // from an unknown user.
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                return null;
            }
        }
    }
}
