/*
 * Holds one prewarning rule: up to three numeric parameters, the indicator type and node code it
 * applies to, a description template and its registrant. An instance is either loaded from the
 * rule table by ID or built in memory with one, two or three parameters, and in both cases the
 * %P1% to %P3% placeholders in the description are filled in once, at construction. Each writable
 * property marks the object dirty. SaveToDB then writes the parameters, registrant and remark back
 * to the row with the same RuleID and clears the flag only when that succeeds.
 */
using System;
using System.Text;
using System.Globalization;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 矿压短期预警规则信息
    /// </summary>
    public class ForecastRuleInfo
    {
        private const string ParamPrefix = "P";


        /// <summary>
        /// -1 marks a rule that failed to load, has no row, or has zero parameters, and callers can
        /// test RuleID against it.
        /// </summary>
        private int m_RuleID = -1;                                              //规则ID
        private IXVOTEC.MSRP.MetadataLib.EnumGuiEffectType m_UseGuiEffectType;   //影响指标类型
        private string m_JudgeNodeCode = "";                                    //触发节点代码
        /// <summary>
        /// Sets how many parameter fields are read, substituted, settable and written. A count
        /// above 3 still reads only three values, and SaveToDB writes all three for any count other
        /// than 1 or 2.
        /// </summary>
        private int m_ParamCount = 0;                                           //参数个数
        /// <summary>
        /// Parameters beyond ParamCount stay 0, so Param2Value and Param3Value read 0 on a
        /// one-parameter rule.
        /// </summary>
        private double m_Param1Value = 0;                                       //参数值
        private double m_Param2Value = 0;
        private double m_Param3Value = 0;
        private string m_RuleDescription = "";                                  //预警规则描述
        private string m_RegisterID = "";                                       //录入人
        private DateTime m_RegistDate;                                          //录入时间
        private string m_Remark = "";                                           //说明
        /// <summary>
        /// Set by every property setter and cleared only by a successful SaveToDB. The constructors
        /// leave it false, so a freshly built or loaded rule saves nothing until a property is
        /// assigned.
        /// </summary>
        private bool m_IsUpdated = false;                                       //是否更新过


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="RuleID">规则ID</param>
        public ForecastRuleInfo(int RuleID)
        {
            // Any failure in this block, including a NULL in a column read without an IsDBNull
            // check, ends in the catch with RuleID -1. Fields assigned before the failure keep the
            // values they got.
            try
            {
                string sLayerName = IXVOTEC.MSRP.ZipName.ZipClassName.GetLayerFullName(IXVOTEC.MSRP.ZipName.EnumLayerName.T_FORECAST_RULE);
                using (System.Data.SqlClient.SqlConnection pConn = new System.Data.SqlClient.SqlConnection(MSRP.SystemConfig.MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string sSql = "SELECT UseGuiEffectType,JudgeNodeCode,ParamCount";
                    sSql += ",Param1Value,Param2Value,Param3Value,RuleDescription,RegisterID,RegistDate,Remark";
                    sSql += " FROM " + sLayerName + " WHERE RuleID=" + RuleID.ToString();
                    System.Data.SqlClient.SqlCommand pSqlCmd = new System.Data.SqlClient.SqlCommand(sSql, pConn);
                    pConn.Open();
                    System.Data.SqlClient.SqlDataReader pDataReader = pSqlCmd.ExecuteReader();
                    // Only the first matching row is used, and no row at all gives RuleID -1.
                    if (pDataReader.Read())
                    {
                        m_RuleID = RuleID;
                        m_UseGuiEffectType = (IXVOTEC.MSRP.MetadataLib.EnumGuiEffectType)pDataReader.GetInt32(0);
                        m_JudgeNodeCode = pDataReader.GetString(1);
                        m_ParamCount = pDataReader.GetInt32(2);
                        // A stored rule with zero parameters counts as not loaded: RuleID goes
                        // back to -1 even though the remaining columns are still read.
                        if (m_ParamCount == 0)
                            m_RuleID = -1;
                        // Parameter columns are read only up to ParamCount, so a NULL in an unused
                        // parameter column does not throw.
                        if (m_ParamCount >= 1)
                            m_Param1Value = pDataReader.GetDouble(3);
                        if (m_ParamCount >= 2)
                            m_Param2Value = pDataReader.GetDouble(4);
                        if (m_ParamCount >= 3)
                            m_Param3Value = pDataReader.GetDouble(5);
                        m_RuleDescription = pDataReader.GetString(6);
                        m_RegisterID = pDataReader.GetString(7);
                        m_RegistDate = pDataReader.GetDateTime(8);
                        // Remark is the only column here checked for NULL, and a NULL becomes an
                        // empty string.
                        m_Remark = pDataReader.IsDBNull(9) ? "" : pDataReader.GetString(9);

                    }
                    else
                        m_RuleID = -1;
                    pDataReader.Close();
                    pConn.Close();

                    // Substitution runs after the reader is closed and only for a loaded rule.
                    // Example: "limit %P1% exceeded" with ParamCount 1 and Param1Value 2.5 becomes
                    // "limit 2.5 exceeded", while a %P2% in the same text stays literal. Values
                    // are formatted with the current culture.
                    if (m_RuleID != -1)
                    {
                        if (m_ParamCount > 0)
                            m_RuleDescription = m_RuleDescription.Replace("%P1%", m_Param1Value.ToString());
                        if (m_ParamCount > 1)
                            m_RuleDescription = m_RuleDescription.Replace("%P2%", m_Param2Value.ToString());
                        if (m_ParamCount > 2)
                            m_RuleDescription = m_RuleDescription.Replace("%P3%", m_Param3Value.ToString());
                    }
                }
            }
            catch
            {
                m_RuleID = -1;
            }
        }

        /// <summary>
        /// 构造函数:1个参数
        /// </summary>
        /// <param name="RuleID">规则ID</param>
        /// <param name="UseGuiEffectType">影响指标类型</param>
        /// <param name="JudgeNodeCode">触发节点代码</param>
        /// <param name="Param1Value">参数值</param>
        /// <param name="RuleDescription">预警规则描述</param>
        /// <param name="RegisterID">录入人ID</param>
        /// <param name="RegistDate">录入时间</param>
        public ForecastRuleInfo(int RuleID, IXVOTEC.MSRP.MetadataLib.EnumGuiEffectType UseGuiEffectType, string JudgeNodeCode
            , double Param1Value, string RuleDescription, string RegisterID, DateTime RegistDate)
        {
            // Builds an unsaved one-parameter rule with an empty Remark. Only %P1% is replaced, so
            // any %P2% or %P3% in the text remains as written, and a null RuleDescription throws
            // on the Replace call.
            m_RuleID = RuleID;
            m_UseGuiEffectType = UseGuiEffectType;
            m_JudgeNodeCode = JudgeNodeCode;
            m_ParamCount = 1;
            m_Param1Value = Param1Value;
            m_RuleDescription = RuleDescription;
            m_RegisterID = RegisterID;
            m_RegistDate = RegistDate;
            m_RuleDescription = RuleDescription.Replace("%P1%", m_Param1Value.ToString());
        }

        /// <summary>
        /// 构造函数:2个参数
        /// </summary>
        /// <param name="RuleID">规则ID</param>
        /// <param name="UseGuiEffectType">影响指标类型</param>
        /// <param name="JudgeNodeCode">触发节点代码</param>
        /// <param name="Param1Value">参数1 值</param>
        /// <param name="Param2Value">参数2 值</param>
        /// <param name="RuleDescription">预警规则描述</param>
        /// <param name="RegisterID">录入人ID</param>
        /// <param name="RegistDate">录入时间</param>
        public ForecastRuleInfo(int RuleID, IXVOTEC.MSRP.MetadataLib.EnumGuiEffectType UseGuiEffectType, string JudgeNodeCode
            , double Param1Value, double Param2Value, string RuleDescription, string RegisterID, DateTime RegistDate)
        {
            // Same as the one-parameter form but with ParamCount 2: %P1% and then %P2% are
            // replaced, and %P3% is left as is.
            m_RuleID = RuleID;
            m_UseGuiEffectType = UseGuiEffectType;
            m_JudgeNodeCode = JudgeNodeCode;
            m_ParamCount = 2;
            m_Param1Value = Param1Value;
            m_Param2Value = Param2Value;
            m_RuleDescription = RuleDescription;
            m_RegisterID = RegisterID;
            m_RegistDate = RegistDate;
            m_RuleDescription = RuleDescription.Replace("%P1%", m_Param1Value.ToString());
            m_RuleDescription = m_RuleDescription.Replace("%P2%", m_Param2Value.ToString());
        }

        /// <summary>
        /// 构造函数:3个参数
        /// </summary>
        /// <param name="RuleID">规则ID</param>
        /// <param name="UseGuiEffectType">影响指标类型</param>
        /// <param name="JudgeNodeCode">触发节点代码</param>
        /// <param name="Param1Value">参数1 值</param>
        /// <param name="Param2Value">参数2 值</param>
        /// <param name="Param3Value">参数3 值</param>
        /// <param name="RuleDescription">预警规则描述</param>
        /// <param name="RegisterID">录入人ID</param>
        /// <param name="RegistDate">录入时间</param>
        public ForecastRuleInfo(int RuleID, IXVOTEC.MSRP.MetadataLib.EnumGuiEffectType UseGuiEffectType, string JudgeNodeCode
            , double Param1Value, double Param2Value, double Param3Value, string RuleDescription, string RegisterID, DateTime RegistDate)
        {
            // All three placeholders are replaced in order. From here on the description is fixed,
            // and later changes to the parameter values do not update it.
            m_RuleID = RuleID;
            m_UseGuiEffectType = UseGuiEffectType;
            m_JudgeNodeCode = JudgeNodeCode;
            m_ParamCount = 3;
            m_Param1Value = Param1Value;
            m_Param2Value = Param2Value;
            m_Param3Value = Param3Value;
            m_RuleDescription = RuleDescription;
            m_RegisterID = RegisterID;
            m_RegistDate = RegistDate;
            m_RuleDescription = RuleDescription.Replace("%P1%", m_Param1Value.ToString());
            m_RuleDescription = m_RuleDescription.Replace("%P2%", m_Param2Value.ToString());
            m_RuleDescription = m_RuleDescription.Replace("%P3%", m_Param3Value.ToString());
        }


        /// <summary>
        /// 保存到数据库
        /// </summary>
        /// <param name="UserLoginID">录入人ID</param>
        /// <returns>是否成功</returns>
        internal bool SaveToDB(string UserLoginID)
        {
            // With no pending change the method reports success without opening a connection.
            if (!m_IsUpdated)
                return true;
            try
            {
                string sLayerName = IXVOTEC.MSRP.ZipName.ZipClassName.GetLayerFullName(IXVOTEC.MSRP.ZipName.EnumLayerName.T_FORECAST_RULE);
                using (System.Data.SqlClient.SqlConnection pConn = new System.Data.SqlClient.SqlConnection(MSRP.SystemConfig.MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // The SET list follows ParamCount: 1 writes Param1Value, 2 writes the first
                    // two, and any other count writes all three. Numbers go into the SQL text in
                    // the invariant culture so the decimal separator is always '.'; 2.5 stays
                    // "2.5" where some current cultures would print "2,5". RegistDate is set on
                    // the server by GETDATE(), not taken from m_RegistDate.
                    string sSql = "";
                    if (m_ParamCount == 1)
                        sSql = "UPDATE " + sLayerName + " SET Param1Value=" + m_Param1Value.ToString(CultureInfo.InvariantCulture) + ",RegisterID=@RegisterID,RegistDate=GETDATE(),Remark=@Remark"
                            + "  WHERE RuleID=" + m_RuleID.ToString();
                    else if (m_ParamCount == 2)
                        sSql = "UPDATE " + sLayerName + " SET Param1Value=" + m_Param1Value.ToString(CultureInfo.InvariantCulture) + ",Param2Value=" + m_Param2Value.ToString(CultureInfo.InvariantCulture) + ",RegisterID=@RegisterID,RegistDate=GETDATE(),Remark=@Remark"
                            + "  WHERE RuleID=" + m_RuleID.ToString();
                    else
                        sSql = "UPDATE " + sLayerName + " SET Param1Value=" + m_Param1Value.ToString(CultureInfo.InvariantCulture) + ",Param2Value=" + m_Param2Value.ToString(CultureInfo.InvariantCulture) + ",Param3Value=" + m_Param3Value.ToString(CultureInfo.InvariantCulture) + ",RegisterID=@RegisterID,RegistDate=GETDATE(),Remark=@Remark"
                            + "  WHERE RuleID=" + m_RuleID.ToString();
                    System.Data.SqlClient.SqlCommand pSqlCmd = new System.Data.SqlClient.SqlCommand(sSql, pConn);
                    // The caller's login ID is what gets stored as RegisterID, not the RegisterID
                    // property. A null login ID or a null Remark is sent as an empty string.
                    pSqlCmd.Parameters.AddWithValue("@RegisterID", UserLoginID ?? "");
                    pSqlCmd.Parameters.AddWithValue("@Remark", m_Remark ?? "");
                    pConn.Open();
                    // Success means exactly one row changed. An ID with no row, such as -1,
                    // affects zero rows and returns false.
                    bool bRet = pSqlCmd.ExecuteNonQuery() == 1;
                    // The flag is cleared once the row is written; a failed save stays pending.
                    m_IsUpdated = !bRet;
                    // The in-memory RegisterID and RegistDate are not refreshed, so they can
                    // differ from the saved row until the rule is loaded again.
                    return bRet;
                }
            }
            catch
            {
                // On an exception the dirty flag is left set, so the same changes are sent again
                // on the next call.
                return false;
            }
        }


        /// <summary>
        /// 规则ID
        /// </summary>
        public int RuleID
        {
            get { return m_RuleID; }
        }
        /// <summary>
        /// 影响指标类型
        /// </summary>
        public IXVOTEC.MSRP.MetadataLib.EnumGuiEffectType UseGuiEffectType
        {
            get { return m_UseGuiEffectType; }
        }
        /// <summary>
        /// 触发节点代码
        /// </summary>
        public string JudgeNodeCode
        {
            get { return m_JudgeNodeCode; }
        }
        /// <summary>
        /// 参数个数
        /// </summary>
        public int ParamCount
        {
            get { return m_ParamCount; }
        }
        /// <summary>
        /// 参数1 值
        /// </summary>
        public double Param1Value
        {
            get
            {
                return m_Param1Value;
            }
            set
            {
                m_Param1Value = value;
                // Can be set whatever ParamCount is. Each assignment marks the rule dirty, even
                // when the value is unchanged.
                m_IsUpdated = true;
            }
        }
        /// <summary>
        /// 参数2 值
        /// </summary>
        public double Param2Value
        {
            get
            {
                return m_Param2Value;
            }
            set
            {
                // Setting a parameter beyond ParamCount throws with a message that gives the
                // rule's count. In that case nothing is stored or marked dirty.
                if (m_ParamCount > 1)//参数个数>1
                {
                    m_Param2Value = value;
                    m_IsUpdated = true;
                }
                else
                    throw new Exception("本规则只支持" + m_ParamCount.ToString() + "个参数");
            }
        }
        /// <summary>
        /// 参数3 值
        /// </summary>
        public double Param3Value
        {
            get
            {
                return m_Param3Value;
            }
            set
            {
                // Requires at least three parameters, under the same rule as Param2Value.
                if (m_ParamCount > 2)//参数个数>2
                {
                    m_Param3Value = value;
                    m_IsUpdated = true;
                }
                else
                    throw new Exception("本规则只支持" + m_ParamCount.ToString() + "个参数");
            }
        }
        /// <summary>
        /// 预警规则描述
        /// </summary>
        public string RuleDescription
        {
            get { return m_RuleDescription; }
        }
        /// <summary>
        /// 录入人ID
        /// </summary>
        public string RegisterID
        {
            get { return m_RegisterID; }
            set
            {
                m_RegisterID = value;
                // Marks the rule dirty, but SaveToDB writes its UserLoginID argument as the
                // registrant, not this value.
                m_IsUpdated = true;
            }
        }
        /// <summary>
        /// 录入时间
        /// </summary>
        public DateTime RegistDate
        {
            get { return m_RegistDate; }
        }
        /// <summary>
        /// 说明
        /// </summary>
        public string Remark
        {
            get
            {
                return m_Remark;
            }
            set
            {
                m_Remark = value;
                // A null assigned here is saved as an empty string.
                m_IsUpdated = true;
            }
        }

    }
}
