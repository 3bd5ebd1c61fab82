/*
 * Keeps a change log of sensor records in a SQL Server table and copies sensor attributes between
 * that log and ArcGIS sensor features. SensorUpdateLogInfo extends SensorBaseInfo with a log ID, a
 * change reason, a processed flag and a linked feature OID. It is built in one of two ways: from a
 * feature by ConvertToSensorUpdateLogInfo, or from an existing row by the loading constructors.
 * SaveToDB writes it, reusing the newest unprocessed row with the same sensor code when there is
 * one. The MarkProcess methods set that row's IsProcess column, which decides whether a later save
 * reuses the row or inserts a new one. UpdateSdeSensorProperty copies the logged values back onto
 * a feature, and two EventArgs classes carry group, mine, user, client, subsystem and time data.
 */
using System;
using System.Text;
using System.ComponentModel;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.ServerCommon.ProClient;
using IXVOTEC.MSRP.ServerCommon.MarkersManager;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using System.Data;
using System.Data.SqlClient;
using IXVOTEC.MSRP.SubSystemManager;

using IXVOTEC.MSRP.SystemConfig;
using System.Windows.Forms;

using IXVOTEC.MSRP.ZipName;

namespace IXVOTEC.MSRP.WFPCommon
{    
    /// <summary>
    /// 瓦斯传感器变更记录信息类
    /// 主要用于其他模块可以了解或处理比如传感器的最新开闭信息
    /// 瓦斯传感器变更日志,主要用于记录各瓦斯传感器的变更日志信息
    /// 主要包括::传感器更新的理由,更新时间
    /// 传感器编号,类型,起始查询时间
    /// 该类主要用于维护传感器更新信息
    /// </summary>
    [Serializable]
    public class SensorUpdateLogInfo : SensorBaseInfo
    {
        /// <summary>
        /// Reason stored with the row. While it is Normal, SaveToDB returns false without writing
        /// anything. UpdateSdeSensorProperty sets it back to Normal after copying values to a
        /// feature.
        /// </summary>
        private EnumSensorUpdateReason m_UpateReason;
        /// <summary>
        /// Primary key of the linked log row; -1 means no row is linked. With -1, the three Mark
        /// methods return false without touching the database. SaveToDB and LoadUpdateLogFromDB put
        /// it back to -1 when they get no row.
        /// </summary>
        private int m_LogID = -1;        
        /// <summary>
        /// Starts as the construction time. Loading replaces it with the row's RcdTime, and a
        /// successful save replaces it with the local clock, while the table itself gets the
        /// server's GETDATE().
        /// </summary>
        private DateTime m_RcdTime = DateTime.Now;
        /// <summary>
        /// Caller-owned payload; nothing in this class reads it or writes it to the database.
        /// </summary>
        private object m_Tag = null;
        /// <summary>
        /// Mirrors the IsProcess column. Only the Mark methods and loading change it; SaveToDB
        /// never does.
        /// </summary>
        private bool m_IsProcess = false;//-是否已经处理过了(默认为未处理)
        /// <summary>
        /// True only for objects made by the code-and-reason constructor, and only until their
        /// first successful save. The UpateReason setter checks it.
        /// </summary>
        private bool m_IsNewLog = true;        
        /// <summary>
        /// OID of the linked sensor feature, written to the SensorOID column. It is -1 when unknown
        /// or when the loaded column is NULL.
        /// </summary>
        private int m_RefSensorOID = -1;
        /// <summary>
        /// ConvertToSensorUpdateLogInfo fills this from ZipClassName.MineCode.
        /// </summary>
        private string m_ToMineCode = string.Empty;//-如果是井下服务器上传的,则记录上传的矿井        

        /// <summary>
        /// Creates an unsaved log entry. Every other attribute keeps its SensorBaseInfo default
        /// until set, and nothing touches the database until SaveToDB.
        /// </summary>
        public SensorUpdateLogInfo(string SensorCode,EnumSensorUpdateReason UpdateReaseon)
        {
            this.m_Code = SensorCode;
            this.m_UpateReason = UpdateReaseon;
            this.m_IsNewLog = true;
        }

        /// <summary>
        /// Loads the row with this LogID. If no row exists or loading throws, LogID ends at -1. The
        /// object is still marked as not new, so its reason can no longer be changed.
        /// </summary>
        public SensorUpdateLogInfo(int UpdateLogID)
        {
            this.m_LogID = UpdateLogID;
            this.m_IsNewLog = false;
            LoadUpdateLogFromDB();
        }

        /// <summary>
        /// Loads the most recent row (by RcdTime) for this code and reason, processed or not,
        /// because LogID is still -1 when LoadUpdateLogFromDB picks its filter. Writing the
        /// arguments in the reverse order of the first constructor selects this loading overload
        /// instead of the new-entry one.
        /// </summary>
        public SensorUpdateLogInfo(EnumSensorUpdateReason UpdateReaseon,string SensorCode)
        {            
            this.m_Code = SensorCode;
            this.m_UpateReason = UpdateReaseon;
            this.m_IsNewLog = false;
            LoadUpdateLogFromDB();
        }       
        
        /// <summary>
        /// 保存变更日志到数据库
        /// 如果是新添加的,则添加新纪录
        /// 如果是已经添加具有ID的,则更新该记录
        /// </summary>
        /// <returns></returns>
        public bool SaveToDB()
        {
            //-如果是正常更新的话,则不需要记录
            if (this.m_UpateReason == EnumSensorUpdateReason.Normal) return false;

            // Any exception is logged and turns into false. This includes a failed connection and
            // Trim on a null string field.
            try
            {
                // One connection serves both the pending-row lookup and the write that follows.
                using (SqlConnection oSqlconn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    //-如果相同的传感器编号之前已经存在未处理了的记录的话,则更新之前的记录
                    oSqlconn.Open();                   

                    // The table name is resolved through ZipClassName, as in every query in this
                    // class.
                    string UpdateLogTableName = ZipClassName.GetLayerFullName(EnumLayerName.K5_传感器变更日志);
                    // Finds the newest pending (IsProcess=0) row for this code. For example,
                    // saving sensor A twice before MarkProcess rewrites the same row. Saving it
                    // again after MarkProcess inserts a second row.
                    string sql = "SELECT TOP 1 LogID FROM " + UpdateLogTableName + " WHERE Point=@Point AND IsProcess=0 ORDER BY RcdTime DESC";
                    SqlCommand sqlcmd = new SqlCommand(sql, oSqlconn);
                    sqlcmd.Parameters.Add("@Point", SqlDbType.VarChar).Value = this.m_Code ?? string.Empty;
                    // ExecuteScalar returns null when no row matches. A DBNull LogID gives an
                    // empty string, so that case also falls through to the insert.
                    object oLogID = sqlcmd.ExecuteScalar();
                    if(oLogID!=null && oLogID.ToString()!="")//-如果这个传感器已经有未处理完成了的记录
                    {
                        // Convert.ToInt32 accepts whatever numeric type the driver boxes the LogID
                        // as.
                        this.m_LogID = Convert.ToInt32(oLogID);
                        //-则采用更新就可以了
                        String UpdateSql = "UPDATE "
                            + UpdateLogTableName
                            +" SET Address=@Address,Lx=@Lx,Dw=@Dw,Lc=@Lc,Upddz=@Upddz,Downddz=@Downddz,Updfz=@Updfz,Downdfz=@Downdfz,UpAlarm=@UpAlarm,UpAlarmNo=@UpAlarmNo,DownAlarm=@DownAlarm,DownAlarmNo=@DownAlarmNo,T0=@T0,T1=@T1,T2=@T2,Ref=@Ref,Remark=@Remark,Flag=@Flag,RcdTime=GETDATE(),UpdateReason=@UpdateReason,SensorOID=@SensorOID  " +
                            "WHERE LogID=@LogID; " +
                            "SELECT TOP 1 LogID FROM " + UpdateLogTableName + " WHERE LogID=" + this.m_LogID.ToString();
                        // The trailing SELECT makes the single ExecuteScalar below return the
                        // LogID, just as SCOPE_IDENTITY does for the insert. If the row has
                        // disappeared since the lookup, the UPDATE matches nothing, the SELECT
                        // returns no row, and LogID becomes -1.
                        sqlcmd = new SqlCommand(UpdateSql, oSqlconn);
                        // Only the UPDATE statement uses @LogID.
                        sqlcmd.Parameters.Add("@LogID", SqlDbType.Int).Value = this.m_LogID;
                    }
                    else//-新的记录需要添加
                    {
                        // New rows start with IsProcess=0 and take RcdTime from the server clock.
                        // SCOPE_IDENTITY returns the identity this INSERT created, and the CAST
                        // makes it an int.
                        String AddSql = "INSERT INTO " + UpdateLogTableName + " (Point,Address,ToMineCode,Lx,Dw,Lc,Upddz,Downddz,Updfz,Downdfz,UpAlarm,UpAlarmNo,DownAlarm,DownAlarmNo,T0,T1,T2,Ref,Remark,Flag,RcdTime,UpdateReason,IsProcess,SensorOID"
                            + ") VALUES(@Point,@Address,@ToMineCode,@Lx,@Dw,@Lc,@Upddz,@Downddz,@Updfz,@Downdfz,@UpAlarm,@UpAlarmNo,@DownAlarm,@DownAlarmNo,@T0,@T1,@T2,@Ref,@Remark,@Flag,GETDATE(),@UpdateReason,0,@SensorOID);SELECT CAST(SCOPE_IDENTITY() AS int)";
                        // This replaces the lookup command, whose @Point parameter does not carry
                        // over, so every parameter is added again below.
                        sqlcmd = new SqlCommand(AddSql, oSqlconn);
                    }                   
                   
                    // Each branch builds a new SqlCommand, so the full parameter set is added here
                    // once for whichever statement was chosen. The INSERT uses every parameter;
                    // the UPDATE rewrites the pending row found above and keeps its ToMineCode.
                    sqlcmd.Parameters.Add("@Point", SqlDbType.VarChar).Value = this.m_Code.Trim();
                    // Address, unit, T0 to T2, Ref and Remark are trimmed before storing, so
                    // surrounding spaces never reach the log.
                    sqlcmd.Parameters.Add("@Address", SqlDbType.VarChar).Value = this.m_Address.Trim();
                    // ToMineCode is passed untrimmed, exactly as set.
                    sqlcmd.Parameters.Add("@ToMineCode", SqlDbType.VarChar).Value = this.m_ToMineCode;
                    // Type goes in as SmallInt, which matches the GetInt16 read in
                    // LoadUpdateLogFromDB.
                    sqlcmd.Parameters.Add("@Lx", SqlDbType.SmallInt).Value = this.m_Type;
                    sqlcmd.Parameters.Add("@Dw", SqlDbType.VarChar).Value = this.m_Unit.Trim();
                    sqlcmd.Parameters.Add("@Lc", SqlDbType.Int).Value = this.m_Lc;
                    // The power and alarm thresholds are stored as ints and read back with
                    // GetInt32 at matching column positions.
                    sqlcmd.Parameters.Add("@Upddz", SqlDbType.Int).Value = this.m_Upddz;
                    sqlcmd.Parameters.Add("@Downddz", SqlDbType.Int).Value = this.m_Downddz;
                    sqlcmd.Parameters.Add("@Updfz", SqlDbType.Int).Value = this.m_Updfz;
                    sqlcmd.Parameters.Add("@Downdfz", SqlDbType.Int).Value = this.m_Downdfz;
                    sqlcmd.Parameters.Add("@UpAlarm", SqlDbType.Int).Value = this.m_UpAlarm;
                    sqlcmd.Parameters.Add("@UpAlarmNo", SqlDbType.Int).Value = this.m_UpAlarmNo;
                    sqlcmd.Parameters.Add("@DownAlarm", SqlDbType.Int).Value = this.m_DownAlarm;
                    sqlcmd.Parameters.Add("@DownAlarmNo", SqlDbType.Int).Value = this.m_DownAlarmNo;
                    sqlcmd.Parameters.Add("@T0", SqlDbType.VarChar).Value = this.m_T0.Trim();
                    sqlcmd.Parameters.Add("@T1", SqlDbType.VarChar).Value = this.m_T1.Trim();
                    sqlcmd.Parameters.Add("@T2", SqlDbType.VarChar).Value = this.m_T2.Trim();
                    sqlcmd.Parameters.Add("@Ref", SqlDbType.VarChar).Value = this.m_Ref.Trim();
                    sqlcmd.Parameters.Add("@Remark", SqlDbType.VarChar).Value = this.m_Remark.Trim();
                    sqlcmd.Parameters.Add("@Flag", SqlDbType.Int).Value = this.m_Flag;
                    // The enum is stored as its integer value and cast back on load, so
                    // renumbering the enum would change the meaning of rows already stored.
                    sqlcmd.Parameters.Add("@UpdateReason", SqlDbType.Int).Value = Convert.ToInt32(this.m_UpateReason);
                    // -1 is written when no feature OID has been set.
                    sqlcmd.Parameters.Add("@SensorOID", SqlDbType.Int).Value = this.m_RefSensorOID;

                    // Runs whichever statement was chosen. The result is the LogID, either from
                    // the UPDATE's trailing SELECT or from the INSERT's SCOPE_IDENTITY.
                    object oValue = sqlcmd.ExecuteScalar();
                    if (oValue != null && !string.IsNullOrEmpty(oValue.ToString()))
                    {
                        // Unboxing with (int) needs the value to be an Int32, which the INSERT's
                        // CAST ... AS int provides.
                        this.m_LogID = (int)(oValue);
                        // From here on, the UpateReason setter ignores new values.
                        m_IsNewLog = false;//-第一次保存后就不为新增加的日志记录了
                        m_RcdTime = DateTime.Now;//-更新保存时间                            
                    }
                    else this.m_LogID = -1;
                    oSqlconn.Close();
                }               
                // True when the database returned a LogID. A Normal reason already returned false
                // before any connection was opened.
                return (m_LogID >= 0);
            }
            catch (Exception ex)
            {
                // The failure shows only as the false result. LogID may already hold the pending
                // row's ID that the lookup found before the exception.
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                return false;
            }
        }
        /// <summary>
        /// 标记该记录,表示该记录已经处理过了
        /// </summary>
        /// <returns></returns>
        public bool MarkProcess()
        {
            // Any database error is logged and turns into false, and the in-memory flag stays as
            // it was.
            try
            {
                // Works only on a row that was saved or loaded; with LogID -1 nothing is sent.
                if (this.m_LogID < 0) return false;
                using (SqlConnection oSqlconn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string UpdateLogTableName = ZipClassName.GetLayerFullName(EnumLayerName.K5_传感器变更日志);
                    // Changes only this row. Once it is processed, the next SaveToDB for the same
                    // code no longer finds it and inserts a fresh row.
                    String UpdateLogSql = "UPDATE " + UpdateLogTableName + " SET IsProcess=1 WHERE LogID=" + this.m_LogID.ToString();
                    SqlCommand sqlcmd = new SqlCommand(UpdateLogSql, oSqlconn);
                    oSqlconn.Open();
                    // If no row has this LogID, the update affects zero rows and the method
                    // returns false.
                    int nEffectRows = sqlcmd.ExecuteNonQuery();
                    oSqlconn.Close();
                    // The flag becomes true whenever the statement runs without an exception. Only
                    // the return value tells whether a matching row existed.
                    this.m_IsProcess = true;
                    return nEffectRows>0;
                }                
            }
            catch (Exception ex)
            {
                // Logged; the result is false and both in-memory fields are unchanged.
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                return false;
            }
        }
        /// <summary>
        /// 更新时关联传感器OID
        /// </summary>
        /// <returns></returns>
        public bool MarkProcess(int RefSensorOID)
        {
            // Same as the parameterless version, but the same statement also writes the given
            // feature OID into SensorOID, replacing the value the log was saved with. The integer
            // goes into the SQL text as its decimal string.
            try
            {
                // Requires a linked row, as in the parameterless overload.
                if (this.m_LogID < 0) return false;
                using (SqlConnection oSqlconn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string UpdateLogTableName = ZipClassName.GetLayerFullName(EnumLayerName.K5_传感器变更日志);
                    String UpdateLogSql = "UPDATE " + UpdateLogTableName + " SET IsProcess=1,SensorOID=" + RefSensorOID.ToString() + " WHERE LogID=" + this.m_LogID.ToString();
                    SqlCommand sqlcmd = new SqlCommand(UpdateLogSql, oSqlconn);
                    oSqlconn.Open();
                    int nEffectRows = sqlcmd.ExecuteNonQuery();
                    oSqlconn.Close();
                    this.m_IsProcess = true;
                    // The local OID changes only after the statement has run without an exception.
                    this.m_RefSensorOID = RefSensorOID;
                    return nEffectRows > 0;
                }
            }
            catch (Exception ex)
            {
                // Logged; the result is false, and neither the flag nor the OID changes.
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                return false;
            }
        }

        /// <summary>
        /// 标记为未处理
        /// </summary>
        /// <returns></returns>
        public bool MarkIsNoProcess()
        {
            try
            {
                // Requires a linked row; with LogID -1 nothing is sent.
                if (this.m_LogID < 0) return false;
                using (SqlConnection oSqlconn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string UpdateLogTableName = ZipClassName.GetLayerFullName(EnumLayerName.K5_传感器变更日志);
                    // Setting the row back to IsProcess=0 makes it pending again. If it is the
                    // newest pending row for its code, a later SaveToDB overwrites it.
                    String UpdateLogSql = "UPDATE " + UpdateLogTableName + " SET IsProcess=0 WHERE LogID=" + this.m_LogID.ToString();
                    SqlCommand sqlcmd = new SqlCommand(UpdateLogSql, oSqlconn);
                    oSqlconn.Open();
                    int nEffectRows = sqlcmd.ExecuteNonQuery();
                    oSqlconn.Close();
                    // As in MarkProcess, the flag changes whenever the statement runs, even if it
                    // matched no row.
                    this.m_IsProcess = false;
                    return nEffectRows > 0;
                }
            }
            catch (Exception ex)
            {
                // Logged; the result is false and the flag is unchanged.
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                return false;
            }
        }
        #region 传感器属性更新方法

        /// <summary>
        /// 更新到SDE数据库内
        /// </summary>
        /// <param name="pSensorFeature"></param>
        /// <returns></returns>
        public bool UpdateSdeSensorProperty(IFeature pSensorFeature,bool MarkIsProcess)
        {            
            // The feature must have a CODE field. Every other field whose lookup returns -1 is
            // skipped, so features with fewer fields still get the rest. Any exception yields
            // false without logging.
            try
            {
                //-信息来源于SDE数据库
                //-保存到这个传感器要素上面去
                //-基础信息字段

                //-CODE传感器编号
                int FieldIndex = pSensorFeature.Fields.FindField("CODE");
                pSensorFeature.set_Value(FieldIndex, this.m_Code);

                //-NAME传感器名称
                FieldIndex = pSensorFeature.Fields.FindField("NAME");
                // Address fills both NAME and Address. ConvertToSensorUpdateLogInfo reads NAME
                // back into Address, so a round trip keeps the value.
                if (FieldIndex>=0) pSensorFeature.set_Value(FieldIndex, this.m_Address.Trim());

                //-Address传感器名称
                FieldIndex = pSensorFeature.Fields.FindField("Address");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_Address.Trim());//-把地址名称写这里

                //-TYPE传感器类型
                FieldIndex = pSensorFeature.Fields.FindField("TYPE");
                // Type is written as a short.
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_Type);

                //-UNITS传感器单位
                FieldIndex = pSensorFeature.Fields.FindField("UNITS");
                // Unit is trimmed. T0 to T2, REFRELA and REMARK below are written without
                // trimming.
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_Unit.Trim());
                //-MEASURED测量值
                FieldIndex = pSensorFeature.Fields.FindField("MEASURED");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_Lc);
                //-UPOFFPOWER上断电电压
                FieldIndex = pSensorFeature.Fields.FindField("UPOFFPOWER");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_Upddz);
                //-DOWNOFFPOWER下断电电压
                FieldIndex = pSensorFeature.Fields.FindField("DOWNOFFPOWER");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_Downddz);
                //==再复电电压值//-REUPPOWER上复电电压
                FieldIndex = pSensorFeature.Fields.FindField("REUPPOWER");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_Updfz);
                //==再复电电压值//-REDOWNPOWER下复电电压
                FieldIndex = pSensorFeature.Fields.FindField("REDOWNPOWER");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_Downdfz);
                //-UPALARM上限报警值
                FieldIndex = pSensorFeature.Fields.FindField("UPALARM");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_UpAlarm);
                //-UPALARMDISS上限解除值
                FieldIndex = pSensorFeature.Fields.FindField("UPALARMDISS");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_UpAlarmNo);
                //-DOWNALARM下限报警值
                FieldIndex = pSensorFeature.Fields.FindField("DOWNALARM");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_DownAlarm);
                //-DOWNALARMDISS下限解除值 
                FieldIndex = pSensorFeature.Fields.FindField("DOWNALARMDISS");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_DownAlarmNo);

                FieldIndex = pSensorFeature.Fields.FindField("T0");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_T0);
                FieldIndex = pSensorFeature.Fields.FindField("T1");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_T1);
                FieldIndex = pSensorFeature.Fields.FindField("T2");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_T2);

                //-===REFRELA开启其他传感器编号
                FieldIndex = pSensorFeature.Fields.FindField("REFRELA");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_Ref);
                //-REMARK备注
                FieldIndex = pSensorFeature.Fields.FindField("REMARK");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_Remark);
                //-FLAG传感器故障判断 
                FieldIndex = pSensorFeature.Fields.FindField("FLAG");
                if (FieldIndex >= 0) pSensorFeature.set_Value(FieldIndex, this.m_Flag);

                // Marks the log row processed and links it to this feature's OID. The mark's
                // boolean result is not checked, so the return value of this method does not
                // depend on it.
                if (MarkIsProcess)
                {
                    this.MarkProcess(pSensorFeature.OID);
                }

                // After this, SaveToDB on the same object returns false without writing. The only
                // way to change the reason again is the setter, and it works only if the object is
                // still new.
                this.m_UpateReason = EnumSensorUpdateReason.Normal;
                // The method sets values on the feature object and makes no Store call on it.
                return true;
            }
            catch (Exception)
            {
                // Any failure yields false with nothing logged, and the reason and processed state
                // keep whatever values they had reached.
                return false;
            }
        }
        #endregion
        /// <summary>
        /// 将要素转换成传感器变更日志数据记录
        /// </summary>
        /// <param name="pSensorFeature">需要进行转换的传感器</param>
        /// <returns></returns>
        public static SensorUpdateLogInfo ConvertToSensorUpdateLogInfo(IFeature pSensorFeature)
        {
            // Defaults the reason to Normal, so SaveToDB on the result writes nothing unless
            // UpateReason is set first. The setter allows that because the object is still new.
            return ConvertToSensorUpdateLogInfo(pSensorFeature, EnumSensorUpdateReason.Normal);
        }
        /// <summary>
        /// 将要素转换成传感器变更日志数据记录
        /// </summary>
        /// <param name="pSensorFeature">需要进行转换的传感器</param>
        ///<param name="UpdateReason">更新原因</param>
        /// <returns></returns>
        public static SensorUpdateLogInfo ConvertToSensorUpdateLogInfo(IFeature pSensorFeature, EnumSensorUpdateReason UpdateReason)
        {
            // Each optional field is read only if FindField finds it; a missing field leaves the
            // string empty or the number 0. Any exception, such as a missing CODE field or a null
            // CODE value, is logged and yields null, so callers must check the result.
            try
            {
                int FieldIndex = 0;
                object sValue;

                //-基础信息字段
                //-CODE传感器编号
                FieldIndex = pSensorFeature.Fields.FindField("CODE");
                sValue = pSensorFeature.get_Value(FieldIndex);
                string sCode =sValue.ToString();

                //-NAME传感器名称
                string sName=string.Empty;
                FieldIndex = pSensorFeature.Fields.FindField("NAME");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    // A DBNull field value has an empty ToString, so it gives an empty string just
                    // like null.
                    sName = sValue==null?"":sValue.ToString();
                }

                //-TYPE传感器类型
                short sType=0;
                FieldIndex = pSensorFeature.Fields.FindField("TYPE");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    // TryParse leaves the number at 0 when the text does not parse. For example, a
                    // TYPE of 40000 overflows short and gives 0, and so does DBNull, whose text is
                    // empty.
                    if(sValue!=null) short.TryParse(sValue.ToString(), out sType);
                }
                
                //-UNITS传感器单位
                string sUnit = string.Empty;
                FieldIndex = pSensorFeature.Fields.FindField("UNITS");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    sUnit = sValue == null ? "" : sValue.ToString(); 
                    
                }

                //-MEASURED测量值 
                int sLc =0;
                FieldIndex = pSensorFeature.Fields.FindField("MEASURED");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    // MEASURED is parsed as an int, so a stored 12.5 fails int.TryParse and
                    // becomes 0, not 12.
                    if(sValue!=null) int.TryParse(sValue.ToString(), out sLc);
                }
                //-UPOFFPOWER上断电电压
                int sUpddz = 0;
                FieldIndex = pSensorFeature.Fields.FindField("UPOFFPOWER");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    if (sValue != null) int.TryParse(sValue.ToString(), out sUpddz);
                }
                //-DOWNOFFPOWER下断电电压
                int sDownddz = 0;
                FieldIndex = pSensorFeature.Fields.FindField("DOWNOFFPOWER");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    if (sValue != null) int.TryParse(sValue.ToString(), out sDownddz);
                }
                //==再复电电压值//-REUPPOWER上复电电压
                int sUpdfz = 0;
                FieldIndex = pSensorFeature.Fields.FindField("REUPPOWER");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    if (sValue != null) int.TryParse(sValue.ToString(), out sUpdfz);
                }
                //==再复电电压值//-REDOWNPOWER下复电电压
                int sDownfz = 0;
                FieldIndex = pSensorFeature.Fields.FindField("REDOWNPOWER");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    if (sValue != null) int.TryParse(sValue.ToString(), out sDownfz);
                }
                //-UPALARM上限报警值
                int sUpAlarm = 0;
                FieldIndex = pSensorFeature.Fields.FindField("UPALARM");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    if (sValue != null) int.TryParse(sValue.ToString(), out sUpAlarm);
                }
                //-UPALARMDISS上限解除值
                int sUpAlarmDiss = 0;
                FieldIndex = pSensorFeature.Fields.FindField("UPALARMDISS");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    if (sValue != null) int.TryParse(sValue.ToString(), out sUpAlarmDiss);
                }
                //-DOWNALARM下限报警值
                int sDownAlarm = 0;
                FieldIndex = pSensorFeature.Fields.FindField("DOWNALARM");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    if (sValue != null) int.TryParse(sValue.ToString(), out sDownAlarm);
                }
                //-DOWNALARMDISS下限解除值
                int sDownAlarmDiss = 0;
                FieldIndex = pSensorFeature.Fields.FindField("DOWNALARMDISS");
                if (FieldIndex > 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    if (sValue != null) int.TryParse(sValue.ToString(), out sDownAlarmDiss);
                }

                string sT0 = string.Empty;
                FieldIndex = pSensorFeature.Fields.FindField("T0");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    sT0 = sValue == null ? "" : sValue.ToString(); 
                }
                
                string sT1 = string.Empty;
                FieldIndex = pSensorFeature.Fields.FindField("T1");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    sT1 = sValue == null ? "" : sValue.ToString();
                }

                string sT2 = string.Empty;
                FieldIndex = pSensorFeature.Fields.FindField("T2");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    sT2 = sValue == null ? "" : sValue.ToString();
                }
               
                //-===REFRELA开启其他传感器编号
                string sRef = string.Empty;
                FieldIndex = pSensorFeature.Fields.FindField("REFRELA");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    sRef = sValue == null ? "" : sValue.ToString(); 
                }
                //-REMARK备注
                string sRemark = string.Empty;
                FieldIndex = pSensorFeature.Fields.FindField("REMARK");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    sRemark = sValue == null ? "" : sValue.ToString(); 
                }
                //-FLAG传感器故障判断 
                int sFlag = 0;
                FieldIndex = pSensorFeature.Fields.FindField("FLAG");
                if (FieldIndex >= 0)
                {
                    sValue = pSensorFeature.get_Value(FieldIndex);
                    if (sValue != null) int.TryParse(sValue.ToString(), out sFlag);
                }

                // Uses the new-entry constructor, so the result is unsaved, has LogID -1 and can
                // still change its reason.
                SensorUpdateLogInfo oSensorUpdateLogInfo = new SensorUpdateLogInfo(sCode, UpdateReason);
                // The feature's NAME becomes Address; the feature's own Address field is not read
                // here.
                oSensorUpdateLogInfo.Address = sName;
                oSensorUpdateLogInfo.Type = sType;
                oSensorUpdateLogInfo.Unit = sUnit;
                oSensorUpdateLogInfo.Lc = sLc;
                oSensorUpdateLogInfo.Upddz = sUpddz;
                oSensorUpdateLogInfo.Downddz = sDownddz;
                oSensorUpdateLogInfo.Updfz = sUpdfz;
                oSensorUpdateLogInfo.Downdfz = sDownfz;
                oSensorUpdateLogInfo.UpAlarm = sUpAlarm;
                // The two DISS fields map to UpAlarmNo and DownAlarmNo.
                oSensorUpdateLogInfo.UpAlarmNo = sUpAlarmDiss;
                oSensorUpdateLogInfo.DownAlarm = sDownAlarm;
                oSensorUpdateLogInfo.DownAlarmNo = sDownAlarmDiss;
                oSensorUpdateLogInfo.T0 = sT0;
                oSensorUpdateLogInfo.T1 = sT1;
                oSensorUpdateLogInfo.T2 = sT2;
                oSensorUpdateLogInfo.Ref = sRef;
                oSensorUpdateLogInfo.Remark = sRemark;
                oSensorUpdateLogInfo.Flag = sFlag;
                // SaveToDB writes this OID as SensorOID, which links the log row back to the
                // feature.
                oSensorUpdateLogInfo.RefSensorOID = pSensorFeature.OID;                //-绑定传感器的OID
                // The log is tagged with this host's mine code.
                oSensorUpdateLogInfo.ToMineCode = ZipClassName.MineCode;               //-设置上传井下矿井主机信息

                return oSensorUpdateLogInfo;                
            }
            catch (System.Exception ex)
            {
                // Logged; null tells the caller that no entry was built.
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                return null;
            }
        }
        
        /// <summary>
        /// 判断是否与另外一条记录相同
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so an instance of a subclass never equals an
            // instance of this class.
            if (obj == null || this.GetType() != obj.GetType()) return false;
            SensorUpdateLogInfo other = obj as SensorUpdateLogInfo;
            // Code, address and unit compare case-insensitively through ToUpper. Type, measured
            // value and all power and alarm thresholds must also match. LogID, reason, T0 to T2,
            // Ref, Remark, Flag and processed state are ignored, so two log rows with the same
            // settings are equal. A null code, address or unit throws.
            return this.Code.ToUpper() == other.Code.ToUpper() &&
                this.Address.ToUpper() == other.Address.ToUpper() && 
                this.DownAlarm == other.DownAlarm &&
                this.DownAlarmNo == other.DownAlarmNo && 
                this.Downddz==other.Downddz && 
                this.Downdfz == other.Downdfz &&
                this.Lc == other.Lc && 
                this.Type == other.Type && 
                this.Unit.ToUpper() == other.Unit.ToUpper() && 
                this.UpAlarm == other.UpAlarm && 
                this.UpAlarmNo == other.UpAlarmNo && 
                this.Upddz == other.Upddz &&
                this.Updfz == other.Updfz;
        }

        /// <summary>
        /// 特征值发生器
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Uses only the upper-cased code, which keeps it consistent with Equals: equal objects
            // always share a code ignoring case. For example, "s01" and "S01" hash alike.
            return this.Code.ToUpper().GetHashCode();
        }

        /// <summary>
        /// 根据日志编号查询日志记录
        /// </summary>
        /// <returns></returns>
        private bool LoadUpdateLogFromDB()
        {
            // Picks its filter by LogID: a known ID selects that row, otherwise it takes the
            // newest row for this code and reason. Returns true whenever no exception occurs,
            // including when no row matched and LogID became -1.
            try
            {
                using (SqlConnection oSqlconn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string UpdateLogTableName = ZipClassName.GetLayerFullName(EnumLayerName.K5_传感器变更日志);
                    string sWhere=string.Empty;
                    // The ID goes into the SQL text directly; only the code goes through a
                    // parameter.
                    if(this.m_LogID>=0) sWhere=" WHERE LogID="+ m_LogID.ToString();
                    else sWhere=" WHERE Point=@Point AND UpdateReason="+((int)m_UpateReason).ToString();

                    // TOP 1 with ORDER BY RcdTime DESC keeps only the newest matching row.
                    string sql = "SELECT TOP 1 Point,ToMineCode,Address,Lx,Dw,Lc,Upddz,Downddz,Updfz,Downdfz,UpAlarm,UpAlarmNo,DownAlarm,DownAlarmNo,T0,T1,T2,Ref,Remark,Flag,RcdTime,UpdateReason,IsProcess,LogID,SensorOID FROM " + UpdateLogTableName + sWhere + " ORDER BY RcdTime DESC";                    
                    SqlCommand sqlcmd = new SqlCommand(sql, oSqlconn);
                    // @Point is always supplied, even when the LogID filter does not use it. A
                    // null code becomes an empty string.
                    sqlcmd.Parameters.Add("@Point", SqlDbType.VarChar).Value = m_Code ?? string.Empty;
                    oSqlconn.Open();
                    SqlDataReader sqlreader = sqlcmd.ExecuteReader();
                    // The column indexes below follow the SELECT list position by position.
                    // Reordering or inserting columns there means changing every index.
                    if (sqlreader.Read())//-仅仅一条记录
                    {
                        // The code, address and all numeric columns are read without a null check,
                        // so a NULL in any of them throws and the method returns false with the
                        // object partly filled in and LogID -1.
                        m_Code = sqlreader.GetString(0);
                        // A NULL ToMineCode becomes an empty string.
                        m_ToMineCode = sqlreader.IsDBNull(1) ? string.Empty: sqlreader.GetString(1);
                        m_Address = sqlreader.GetString(2);
                        m_Type = sqlreader.GetInt16(3);
                        m_Unit = sqlreader.IsDBNull(4) ? "" : sqlreader.GetString(4);
                        m_Lc = sqlreader.GetInt32(5);
                        m_Upddz = sqlreader.GetInt32(6);
                        m_Downddz = sqlreader.GetInt32(7);
                        m_Updfz = sqlreader.GetInt32(8);
                        m_Downdfz = sqlreader.GetInt32(9);
                        m_UpAlarm = sqlreader.GetInt32(10);
                        m_UpAlarmNo = sqlreader.GetInt32(11);
                        m_DownAlarm = sqlreader.GetInt32(12);
                        m_DownAlarmNo = sqlreader.GetInt32(13);
                        m_T0 = sqlreader.IsDBNull(14) ? "" : sqlreader.GetString(14);
                        m_T1 = sqlreader.IsDBNull(15) ? "" : sqlreader.GetString(15);
                        m_T2 = sqlreader.IsDBNull(16) ? "" : sqlreader.GetString(16);
                        m_Ref = sqlreader.IsDBNull(17) ? "" : sqlreader.GetString(17);
                        m_Remark = sqlreader.IsDBNull(18) ? "" : sqlreader.GetString(18);
                        m_Flag = sqlreader.GetInt32(19);
                        // The stored server time replaces the construction-time default.
                        m_RcdTime = sqlreader.GetDateTime(20);
                        // An integer outside the enum's named values still casts, and
                        // UpdateDescription then shows the default label.
                        m_UpateReason = (EnumSensorUpdateReason)sqlreader.GetInt32(21);
                        m_IsProcess = sqlreader.GetBoolean(22);
                        this.m_LogID = sqlreader.GetInt32(23);
                        // A NULL SensorOID becomes -1, the same "unlinked" value used on save.
                        this.m_RefSensorOID = sqlreader.IsDBNull(24)?-1: sqlreader.GetInt32(24);
                        // Loaded objects are never new, which makes the UpateReason setter ignore
                        // changes.
                        m_IsNewLog = false;
                    }
                    else this.m_LogID = -1;
                    sqlreader.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                // With LogID at -1, the Mark methods refuse this object.
                this.m_LogID = -1;
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                return false;
            }
        }
         
         #region 对象属性
         
        /// <summary>
        /// 变更日志记录编号
        /// </summary>
        [DisplayName("变更日志记录号")]
        public int LogID
        {
            // Read-only. Only saving and loading set it.
            get { return this.m_LogID; }
        }        

        /// <summary>
        /// 记录日志时间
        /// </summary>
        public DateTime RcdTime
        {
            get { return m_RcdTime; }            
        }
        /// <summary>
        /// 该变更日志记录的更新理由
        /// </summary>
        public EnumSensorUpdateReason UpateReason
        {
            get { return m_UpateReason; }
            set
            {
                // Changes are silently ignored once the object has been saved or loaded. For
                // example, a loaded Delete entry keeps Delete after Update is assigned.
                if (m_IsNewLog) m_UpateReason = value;//-只有对于新增加的有效
            }
        }
        #region-更新描述
        /// <summary>
        /// 记录的更新的名称描述
        /// </summary>
        public string UpdateDescription
        {
            get
            {
                // Maps each reason to a Chinese label. Any value not listed, such as an
                // out-of-range number loaded from the table, gets the same label as Normal.
                switch (m_UpateReason)
                {
                    case EnumSensorUpdateReason.AddNew:
                        return "新增";                        
                    case EnumSensorUpdateReason.Delete:
                        return "删除";                        
                    case EnumSensorUpdateReason.Normal:
                        return "正常";                        
                    case EnumSensorUpdateReason.Unknown:
                        return "未知";
                    case EnumSensorUpdateReason.Update:
                        return "更新";
                    default:
                        return "正常";
                }
            }
        }
        #endregion
        #region-属性
        /// <summary>
        /// Tag对象
        /// </summary>
        public object Tag
        {
            get { return this.m_Tag; }
            set { m_Tag = value; }
        }
        /// <summary>
        /// 变更日志是否已经处理过了
        /// </summary>
        public bool IsProcess
        {
            // Read-only. Only the Mark methods and loading change it.
            get { return this.m_IsProcess; }
        }
        /// <summary>
        /// 是否是新的记录(新的记录指new出来的,而不是从数据库加载的;对于数据库加载的记录,再保存到日志记录的时候默认为更新该记录而不是新增加)
        /// </summary>
        public bool IsNewLog
        {
            // False after loading or after the first successful save.
            get { return m_IsNewLog; }
        }
        /// <summary>
        /// 传感器对象的OID
        /// </summary>
        public int RefSensorOID
        {
            // Setting it affects only the value the next SaveToDB writes. MarkProcess(int) also
            // overwrites it.
            get { return this.m_RefSensorOID; }
            set { this.m_RefSensorOID = value; }
        }
        /// <summary>
        /// 关联上传井下那个矿井,只针对井下服务器上传传感器信号的时候有效
        /// </summary>
        public string ToMineCode
        {
            // Of the two SaveToDB statements, only the INSERT writes this value.
            get { return m_ToMineCode; }
            set { m_ToMineCode = value; }
        }
        #endregion
        #endregion
    }

    #region 对象传感事件对象集
    /// <summary>
    /// 瓦斯传感器已经更新的事件参数类
    /// 主要是用于指明哪些传感器需要查询更新
    /// </summary>
    [Serializable]
    public class SensorUpdateEventArgs : EventArgs
    {        
        /// <summary>
        /// Fixed at construction, since there is no setter.
        /// </summary>
        private DateTime m_UpdateTime;
        /// <summary>
        /// 根据调度组编号和矿井代码创建该对象
        /// </summary>
        /// <param name="ToGroupCode"></param>
        /// <param name="ToMineCode"></param>
        public SensorUpdateEventArgs(string ToGroupCode, string ToMineCode)
            : this(ToGroupCode, ToMineCode, DateTime.Now)
        {
        }
        /// <summary>
        /// The codes default to empty, but the constructors assign the arguments directly, so null
        /// arguments stay null.
        /// </summary>
        private string m_ToGroupCode = string.Empty;
        private string m_ToMineCode = string.Empty;

        /// <summary>
        /// 根据调度组编号、矿井代码和更新时间创建该对象
        /// </summary>
        /// <param name="ToGroupCode"></param>
        /// <param name="ToMineCode"></param>
        /// <param name="UpdateTime"></param>
        public SensorUpdateEventArgs(string ToGroupCode, string ToMineCode,DateTime UpdateTime)
        {
            // There are no null checks here; GetHashCode throws if either code is null.
            m_ToGroupCode = ToGroupCode;
            m_ToMineCode = ToMineCode;
            m_UpdateTime = UpdateTime;
        }
        /// <summary>
        /// 调度组编号
        /// </summary>
        public string ToGoupCode
        {
            get { return m_ToGroupCode; }
            set { m_ToGroupCode = value; }
        }
        /// <summary>
        /// 矿井代码
        /// </summary>
        public string ToMineCode
        {
            get { return m_ToMineCode; }
            set { m_ToMineCode = value; }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get { return m_UpdateTime; }
        }

        /// <summary>
        /// 创建该对象的特征值
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Sums the three hash codes. The addition wraps on overflow, since C# arithmetic is
            // unchecked by default.
            return this.m_ToGroupCode.GetHashCode()+this.m_ToMineCode.GetHashCode()+m_UpdateTime.GetHashCode();
        }
    }
    #endregion


    /// <summary>
    /// 地图窗体已经更新的事件
    /// </summary>
    [Serializable]
    public class MapUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Fixed at construction, since there is no setter.
        /// </summary>
        private DateTime m_UpdateTime;
        /// <summary>
        /// 根据用户ID和用户所在的客户端创建该对象
        /// </summary>
        /// <param name="UserLoginID"></param>
        /// <param name="ClientName"></param>
        public MapUpdatedEventArgs(string UserLoginID, string ClientName,short SubSystemID)
            :this(UserLoginID,ClientName,SubSystemID,DateTime.Now)
        {
        }
        private string m_UserLoginID = string.Empty;
        private string m_ClientName = string.Empty;
        /// <summary>
        /// Field initializers run before any constructor body, so this -1 is always replaced by the
        /// constructor argument.
        /// </summary>
        private short m_SubSystemID = -1;

        /// <summary>
        /// The three-argument constructor forwards here with DateTime.Now as the update time.
        /// </summary>
        public MapUpdatedEventArgs(string UserLoginID, string ClientName,short SubSystemID,DateTime UpdateTime)
        {
            // Arguments are stored as given, so a null login ID or client name makes GetHashCode
            // throw.
            m_UserLoginID = UserLoginID;
            m_SubSystemID = SubSystemID;
            m_ClientName = ClientName;
            m_UpdateTime = UpdateTime;
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserLoginID
        {
            get
            {
                return m_UserLoginID;
            }
        }
        /// <summary>
        /// 用户登录的客户端机器名
        /// </summary>
        public string ClientName
        {
            get
            {
                return m_ClientName;
            }
        }

        /// <summary>
        /// Read-only subsystem ID, as passed by the creator.
        /// </summary>
        public short SubSystemID
        {
            get
            {
                return m_SubSystemID;
            }
        }
        /// <summary>
        /// 用户更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get
            {
                return m_UpdateTime;
            }
        }

        /// <summary>
        /// 创建该对象的特征值
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Sums the four hash codes with unchecked wrap-around on overflow.
            return this.m_UserLoginID.GetHashCode()+this.m_ClientName.GetHashCode()+this.m_SubSystemID.GetHashCode()+m_UpdateTime.GetHashCode();
        }
    }    
}
