/*
 * Stores and reloads forecast report files (a binary export plus face code, times and responsible
 * person IDs) in the WFPREDREPORT table. A new report is made by the first constructor, which
 * renders the report through a frmCrystalReport form and keeps the exported bytes, and is then
 * written by SaveReportToDB. The second constructor reads an existing report back by its RID into
 * the same fields. The constructors and SaveReportToDB log exceptions instead of throwing them, so
 * callers find out about failures only from default field values or the false return.
 */
using System;
using System.Text;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.ZipName;
using System.Data;
using IXVOTEC.MSRP.SubSystemManager;
using System.Data.SqlTypes;
using IXVOTEC.MSRP.WFPCommon;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 工作面预警结果报表类 用于在数据库中保存预警报表，或查询已保存过的报表
    /// </summary>
    public class WFPReportBuilder
    { 
        /// <summary>
        /// 创建一个新预警报表类
        /// </summary>
        /// <param name="CurWorkFaceBaseInfo">生成报表的当前工作面</param>
        /// <param name="pTunnFeatureLayer">巷道图层。</param>
        /// <param name="PreMasterID">冲击地压预警结果</param>
        /// <param name="WorkLogID">使用的最新工作日志</param>
        /// <param name="SerialNum">预警序列号</param>
        public WFPReportBuilder(WFPWorkFaceBaseInfo CurWorkFaceBaseInfo, IFeatureLayer pTunnFeatureLayer, int PreMasterID, int WorkLogID, int SerialNum)
        {
            try
            {
                m_WorkFaceCode = CurWorkFaceBaseInfo.WorkFaceCode;
                m_NewestWorkLogID = CurWorkFaceBaseInfo.GetLatestWorkLogID();
                m_BuildDatetime = System.DateTime.Now;
                // The report form gets the same face, layer and key values passed to this
                // constructor, and its exported bytes become the content that SaveReportToDB
                // stores.
                frmCrystalReport pfrmCrystalReport = new frmCrystalReport(CurWorkFaceBaseInfo, pTunnFeatureLayer, PreMasterID, WorkLogID, SerialNum);                
                m_ReportFileContent = pfrmCrystalReport.FunExportReportToBlod();
            }
            catch (System.Exception error)
            {
                // When rendering or export fails, the exception is only logged and
                // m_ReportFileContent stays null, so a later SaveReportToDB throws its own error
                // inside its try block and returns false.
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(error);
            }
        }

        /// <summary>
        /// 创建已保存过的预警报表对象
        /// </summary>
        /// <param name="WFPReportID">预警报表的主键值</param>
        public WFPReportBuilder(int WFPReportID)
        {
            // Errors are logged and swallowed, so an unknown RID or a null column leaves the
            // defaults: empty strings, a null file and a zero date.
            try
            {
                string strWFPreMasterName = ZipClassName.GetLayerFullName(EnumLayerName.WFPREDREPORT);
                using (System.Data.SqlClient.SqlConnection SdeDBConn = new System.Data.SqlClient.SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string strSQLSirenCmd = "SELECT FaceID,BuildDateTime,InDateTime,ReportFile,MPersonID,IsCheck,TechMasterID,DepMasterID,KJMasterID,PreMPersonID FROM " + strWFPreMasterName + " WHERE RID=" + WFPReportID.ToString();
                    System.Data.SqlClient.SqlCommand SdeDBCommand = new System.Data.SqlClient.SqlCommand(strSQLSirenCmd, SdeDBConn);
                    SdeDBConn.Open();
                    System.Data.SqlClient.SqlDataReader SirenDataReader = SdeDBCommand.ExecuteReader();
                    // Only the first returned row is read; when RID matches nothing, every field
                    // keeps its default.
                    if (SirenDataReader.Read())
                    {
                        m_WorkFaceCode = SirenDataReader.GetString(0);
                        m_BuildDatetime = SirenDataReader.GetDateTime(1);
                        m_UpLoadDatetime = SirenDataReader.GetDateTime(2);
                        // GetSqlBinary(...).Value throws on a null ReportFile; fields read before
                        // that column keep their loaded values and those after it keep their
                        // defaults.
                        m_ReportFileContent = SirenDataReader.GetSqlBinary(3).Value;
                        m_ReportMakerID = SirenDataReader.GetString(4);
                        // IsCheck is loaded into m_IsCheck, but no property returns it.
                        m_IsCheck = SirenDataReader.GetBoolean(5);
                        m_TechMasterID = SirenDataReader.GetString(6);
                        m_DepMasterID = SirenDataReader.GetString(7);
                        m_KJMasterID = SirenDataReader.GetString(8);
                        m_PrePersonID = SirenDataReader.GetString(9);
                    }//End if
                    SdeDBConn.Close();
                }//End Using
            }
            catch (System.Exception error)
            {
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(error);
            }
        }

        /// <summary>
        /// 保存该预警报表到数据库
        /// </summary>
        public bool SaveReportToDB()
        {
            try
            {
                // Throwing here sends a missing report into the catch below, so it is logged and
                // the method returns false.
                if (m_ReportFileContent == null) throw new System.Exception("生成工作面预警结果报表文件内容为空,不能发布到预警系统查询系统");
                string strWFPreMasterName = ZipClassName.GetLayerFullName(EnumLayerName.WFPREDREPORT);
                using (System.Data.SqlClient.SqlConnection SdeDBConn = new System.Data.SqlClient.SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // InDateTime comes from the server clock through GETDATE() while BuildDateTime
                    // is sent from the client, and IsCheck is always written as 0, so every saved
                    // report starts unchecked whatever was loaded.
                    string strSQLSirenCmd = "INSERT INTO " + strWFPreMasterName + "(FaceID,BuildDateTime,InDateTime,ReportFile,MPersonID,IsCheck,TechMasterID,DepMasterID,KJMasterID,PreMPersonID) VALUES(@FaceID,@BuildDateTime,GETDATE(),@ReportFile,@MPersonID,0,@TechMasterID,@DepMasterID,@KJMasterID,@PreMPersonID)";
                    System.Data.SqlClient.SqlCommand SdeDBCommand = new System.Data.SqlClient.SqlCommand(strSQLSirenCmd, SdeDBConn);
                    SdeDBCommand.Parameters.Add("@FaceID", SqlDbType.VarChar).Value = m_WorkFaceCode;
                    SdeDBCommand.Parameters.Add("@BuildDateTime", SqlDbType.DateTime).Value = m_BuildDatetime;                    
                    // The byte array goes in as an Image parameter, matching the GetSqlBinary read
                    // in the loading constructor.
                    SdeDBCommand.Parameters.Add("@ReportFile", SqlDbType.Image).Value = m_ReportFileContent;
                    // For a report built by the first constructor the maker and responsible person
                    // fields are still their empty-string defaults, so empty strings are stored.
                    SdeDBCommand.Parameters.Add("@MPersonID", SqlDbType.VarChar).Value = m_ReportMakerID;
                    SdeDBCommand.Parameters.Add("@TechMasterID", SqlDbType.VarChar).Value = m_TechMasterID;
                    SdeDBCommand.Parameters.Add("@DepMasterID", SqlDbType.VarChar).Value = m_DepMasterID;
                    SdeDBCommand.Parameters.Add("@KJMasterID", SqlDbType.VarChar).Value = m_KJMasterID;
                    SdeDBCommand.Parameters.Add("@PreMPersonID", SqlDbType.VarChar).Value = m_PrePersonID;
                    SdeDBConn.Open();
                    int ExecuteResult = SdeDBCommand.ExecuteNonQuery();
                    SdeDBConn.Close();
                    // A successful insert affects one row, so 1 gives true and 0 gives false.
                    return (ExecuteResult > 0);
                }//End Using
            }
            catch (System.Exception error)
            {
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(error);
                return false; 
            }
        }

        /// <summary>
        /// 工作面编码
        /// </summary>
        public string WorkFaceCode
        {
            get { return m_WorkFaceCode; }
        }

        /// <summary>
        /// 预测时间
        /// </summary>
        public System.DateTime BuildDatetime
        {
            get { return m_BuildDatetime; }
        }

        /// <summary>
        /// 预测报表文件内容
        /// </summary>
        public byte[] ReportFileContent
        {
            // Null when the first constructor failed to export the report or the loading
            // constructor failed before the ReportFile column.
            get { return m_ReportFileContent; }
        }

        /// <summary>
        /// 预测报表制作人
        /// </summary>
        public string ReportMakerID
        {
            get { return m_ReportMakerID; }
        }

        /// <summary>
        /// 技术负责人
        /// </summary>
        public string TechMasterID
        {
            get { return m_TechMasterID; }
        }

        /// <summary>
        /// 生产矿长
        /// </summary>
        public string DepMasterID
        {
            get { return m_DepMasterID; }
        }

        /// <summary>
        /// 项目组负责人
        /// </summary>
        public string KJMasterID
        {
            get { return m_KJMasterID; }
        }

        /// <summary>
        /// 预测分析人
        /// </summary>
        public string PrePersonID
        {
            get { return m_PrePersonID; }
        }
        //预测工作面编码
        private string m_WorkFaceCode = string.Empty;

        //预警使用的工作日志
        private int m_NewestWorkLogID = 0;

        //预测报表生成时间
        private System.DateTime m_BuildDatetime;

        //预测报表上传服务器时间
        private System.DateTime m_UpLoadDatetime;

        //预测报表二进制内容
        private byte[] m_ReportFileContent = null;

        //预测报表制作人
        private string m_ReportMakerID = string.Empty;

        //报表是否被审核标志
        private bool m_IsCheck = false;

        //技术负责人
        private string m_TechMasterID = string.Empty;

        //生产矿长
        private string m_DepMasterID = string.Empty;

        //项目组负责人
        private string m_KJMasterID = string.Empty;

        //预测分析人
        private string m_PrePersonID = string.Empty;

    }
}
