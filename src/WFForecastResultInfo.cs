/*
 * Holds one rock-burst forecast result for a working face and moves it between memory and the
 * WFPREDMASTER table. A result is either built in memory by the first constructor or loaded by key
 * through the second, which reads the row and marks it as saved. SaveToDB inserts an unsaved
 * result inside a transaction, reads back the new identity into ForecastMasterID and then sets the
 * saved flag, so one object is inserted at most once. ForecastMasterID starts at -1 for a new
 * object, is set from the new identity during a save, and is reset to -1 by a failed load.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Text;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.ZipName;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 可以通过此类创建新的预测结果对象,也可以通过传入ForecastMasterID创建预测结果数据对象
    /// </summary>
    [Serializable]
    public class WFForecastResultInfo
    {
        #region 声明变量
        private int m_ForecastMasterID = -1; //此预警结果在数据库中的主键值(如果该值等于-1,则表明该预警结果不存在于数据库)
        private WorkFaceBaseInfo m_CurWorkFaceInfo;//当前预测的工作面对象
        private EnumForecastSynGrade m_SynGrade; //综合评判指数(0=无、1=稀少、2=少、3=中等、4=严重)
        private EnumPrewarningStepType m_PrewarningStepType;//预测类别(0:等步距开采、1:不等步距开采、2：顶板岩层变形到来前预测)
        /// <summary>
        /// Starts as UnKnown, while the loading constructor maps a null PreBurstType column to
        /// DynamicLoad instead, so the two paths give different values for a missing type.
        /// </summary>
        private EnumWorkFaceAdvanceType m_PrewarningBurstType = EnumWorkFaceAdvanceType.UnKnown;//预测分类(4:冲击地压预测、0:动载矿压预测和1:静载矿压预测 5:其他矿压现象预测)
        private DateTime m_GuiGatherTime = DateTime.Now;//数据采集工具填写的日期
        private int m_LatestWorkLogID;//最新工作日志的主键值
        private DateTime m_ForecastTime;//当前预警时间
        private string m_ResultDescription = string.Empty;//预警总结
        /// <summary>
        /// SaveToDB checks this flag first, so once it is true (after a load or a save) every
        /// further call to SaveToDB returns false without touching the database.
        /// </summary>
        private bool m_IsSaved = false;//是否已保存到数据库
        #endregion

        /// <summary>
        /// 构造全新的预测结果对象
        /// </summary>
        public WFForecastResultInfo(WorkFaceBaseInfo CurWorkFaceInfo, EnumForecastSynGrade SynGrade, EnumPrewarningStepType PrewarningStepType, int LatestWorkLogID, DateTime ForecastTime, EnumWorkFaceAdvanceType PrewarningBurstType, DateTime GuiGatherTime)
        {
            // The values are only stored; nothing is written to the database until SaveToDB is
            // called, and m_IsSaved stays false and m_ForecastMasterID stays -1 until then.
            m_CurWorkFaceInfo = CurWorkFaceInfo;
            m_SynGrade = SynGrade;
            m_PrewarningStepType = PrewarningStepType;
            m_LatestWorkLogID = LatestWorkLogID;
            m_ForecastTime = ForecastTime;
            m_PrewarningBurstType = PrewarningBurstType;
            m_GuiGatherTime = GuiGatherTime;
        }

        /// <summary>
        /// 通过指定预测成果类型以及预测成果主键值获取已存在的预测成果数据对象
        /// </summary>
        /// <param name="SirenMasterID">冲击地压预测主键值(冲击地压预测成果中,支护方案检查预测主键 分组调整预测主键和卸压增产效果预测值三个预测类型)</param>
        public WFForecastResultInfo(int SirenMasterID)
        {
            // Any failure here, such as a lost connection or a type mismatch in a column, sets
            // ForecastMasterID back to -1, so callers can tell a failed load.
            try
            {
                //得到预测成果图层名
                string strPrediLayerName = ZipClassName.GetLayerFullName(EnumLayerName.WFPREDMASTER);

                //创建数据库连接对象
                using (System.Data.SqlClient.SqlConnection SdeDBConn = new System.Data.SqlClient.SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    //如果为冲击地压预警结果，则得到冲击地压预警结果主键
                    string strSQLSirenCmd = "SELECT PreMasterID FROM " + strPrediLayerName +
                        " WHERE SerialNum IN (SELECT TOP 1 SerialNum FROM " + strPrediLayerName +
                        " WHERE PreMasterID=" + SirenMasterID.ToString() +
                        ") AND PreUseType=" + ((int)EnumPreUseType.CDYLYC).ToString();
                    // The first query finds the row that has the same SerialNum as the given key
                    // and the CDYLYC use type, so the key passed in may belong to a sibling
                    // forecast in the same series, and the stored key can differ from it.
                    System.Data.SqlClient.SqlCommand SdeDBCommand = new System.Data.SqlClient.SqlCommand(strSQLSirenCmd, SdeDBConn);
                    SdeDBConn.Open();
                    object objMasterID = SdeDBCommand.ExecuteScalar();
                    // ExecuteScalar gives null when no row matches and DBNull (whose ToString is
                    // empty) when the column is null, so both cases take the else branch and give
                    // -1.
                    if (objMasterID != null && !string.IsNullOrEmpty(objMasterID.ToString()))
                    {
                        m_ForecastMasterID = (int)objMasterID;//得到预警结果主键值
                        //得到预警信息
                        strSQLSirenCmd = "SELECT FaceID,WorkLogID,PreSynGrade,PreStepType,PreBurstType,PreDate,GuiGatherTime,PreDescript FROM " + strPrediLayerName + " WHERE PreMasterID=" + m_ForecastMasterID.ToString();
                        SdeDBCommand.CommandText = strSQLSirenCmd;
                        System.Data.SqlClient.SqlDataReader SirenDataReader = SdeDBCommand.ExecuteReader();
                        // If the key was found but this second read returns no row,
                        // m_ForecastMasterID keeps the found key while the other fields keep their
                        // defaults and m_IsSaved stays false.
                        if (SirenDataReader.Read())
                        {
                            //创建工作面对象
                            m_CurWorkFaceInfo = new WorkFaceBaseInfo(SirenDataReader.GetString(0));
                            m_LatestWorkLogID = SirenDataReader.GetInt32(1);//得到预测时最新的工作日志ID
                            // The grade and step columns are read as 16-bit values and widened
                            // before the enum cast, so a stored 3 becomes grade 3 of
                            // EnumForecastSynGrade.
                            m_SynGrade = (EnumForecastSynGrade)(Convert.ToInt32(SirenDataReader.GetInt16(2)));
                            m_PrewarningStepType = (EnumPrewarningStepType)(Convert.ToInt32(SirenDataReader.GetInt16(3)));
                            if (SirenDataReader.IsDBNull(4))
                                m_PrewarningBurstType = EnumWorkFaceAdvanceType.DynamicLoad;
                            else
                                m_PrewarningBurstType = (EnumWorkFaceAdvanceType)(Convert.ToInt32(SirenDataReader.GetInt16(4)));
                            // GetDateTime throws on a null date, which the outer catch turns into
                            // ForecastMasterID = -1 even though some fields were already filled.
                            m_ForecastTime = SirenDataReader.GetDateTime(5);
                            m_GuiGatherTime = SirenDataReader.GetDateTime(6);
                            if (SirenDataReader.IsDBNull(7))
                                m_ResultDescription = string.Empty;
                            else
                                m_ResultDescription = SirenDataReader.GetString(7);
                            // Marking the loaded object as saved stops SaveToDB from inserting a
                            // copy of a row that already exists.
                            m_IsSaved = true;//数据库中获取的值为已保存标志
                        }
                    }
                    else
                    {
                        m_ForecastMasterID = -1;
                    }
                }//End using
            }
            catch (System.Exception)
            {
                m_ForecastMasterID = -1;
            }
        }

        /// <summary>
        /// 保存预测结果对象到数据库
        /// </summary>
        /// <param name="NewSerialNumber">预测序列号</param>
        /// <returns>保存成功返回true,否则返回false</returns>
        public bool SaveToDB(int NewSerialNumber)
        {
            // Both loaded objects and already saved ones are refused here, and the caller sees the
            // same false as for a failure.
            if (m_IsSaved) return false;
            try
            {
                string strPrediLayerName = ZipClassName.GetLayerFullName(EnumLayerName.WFPREDMASTER);
                string strPredResultLayerName = ZipClassName.GetLayerFullName(EnumLayerName.WFPREDRESULT);
                using (System.Data.SqlClient.SqlConnection sqlSDEConn = new System.Data.SqlClient.SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    //得到采掘工作类型(回采、外掘等)
                    int WorkClassID = CurWorkFaceInfo.GetLatestWorkClassID();
                    // A face with no work class (-1) aborts before any connection is opened, so
                    // nothing is written.
                    if (WorkClassID == -1) return false;
                    // The stored summary itself is shortened: a 9000-character text keeps its
                    // first 8000 characters, and ResultDescription returns the shortened text
                    // afterwards.
                    if (m_ResultDescription.Length > 8000) m_ResultDescription = m_ResultDescription.Substring(0, 8000);//预警结果总结不能大于数据库设计的长度
                    //预警结果主表的insert语句
                    string strHeadPrediSQL = "INSERT INTO " + strPrediLayerName +
                        "(SerialNum,FaceID,WorkLogID,PreDate,WorkClassID,PreStepType,PreUseType,PreSynGrade,PreDescript,RcdTime,PreBurstType,GuiGatherTime) VALUES(" +
                        NewSerialNumber.ToString() + ",@FaceID," + m_LatestWorkLogID.ToString() + ",'" +
                        m_ForecastTime.ToString("yyyy-MM-dd HH:mm:ss") + "'," +
                        WorkClassID.ToString() + "," + ((int)m_PrewarningStepType).ToString() + "," + ((int)EnumPreUseType.CDYLYC).ToString() +
                        "," + ((int)m_SynGrade).ToString() + ",@PreDescript" +
                        ",GETDATE()," + ((int)m_PrewarningBurstType).ToString() + ",'" + m_GuiGatherTime.ToString("yyyy-MM-dd HH:mm:ss") + "') ";

                    // The INSERT and the SELECT of its identity run as one batch, and ExecuteScalar
                    // returns the first result set value, which is that identity.
                    string strTempSQL = strHeadPrediSQL;

                    //得到新添加的数据主键
                    strTempSQL += "SELECT SCOPE_IDENTITY()";
                    sqlSDEConn.Open();
                    // The insert runs in a transaction that is committed only after a valid
                    // identity is read back, so a failed identity read leaves the row uncommitted
                    // when the connection is disposed.
                    System.Data.SqlClient.SqlTransaction sdeTransaction = sqlSDEConn.BeginTransaction();

                    System.Data.SqlClient.SqlCommand sqlSDECommand = new System.Data.SqlClient.SqlCommand(strTempSQL, sqlSDEConn, sdeTransaction);
                    // A null face code is sent as an empty string.
                    sqlSDECommand.Parameters.Add("@FaceID", SqlDbType.VarChar).Value = this.CurWorkFaceInfo.WorkFaceCode ?? string.Empty;
                    sqlSDECommand.Parameters.Add("@PreDescript", SqlDbType.VarChar).Value = m_ResultDescription;
                    object objMasterID = sqlSDECommand.ExecuteScalar();
                    // When SCOPE_IDENTITY yields no value, the DBNull it returns prints as "",
                    // which maps to -1 here.
                    if (objMasterID == null || objMasterID.ToString() == "")
                        m_ForecastMasterID = -1;
                    else
                        m_ForecastMasterID = Convert.ToInt32(objMasterID);
                    if (m_ForecastMasterID == -1) return false;
                    sdeTransaction.Commit();
                    sqlSDEConn.Close();
                    // The flag is set only after the commit, so an exception in Commit returns
                    // false with m_IsSaved still false.
                    m_IsSaved = true;//预警对象已经成功保存到数据库
                    return true;
                }//End use
            }
            catch
            { return false; }
        }

        #region 声明属性
        /// <summary>
        /// 数据库中该预测结果的主键("冲击地压预警"、"支护方案检查预测"、"分区调整预测"、"卸压增产效果预测")
        /// </summary>
        public int ForecastMasterID
        {
            get { return m_ForecastMasterID; }
        }

        /// <summary>
        /// 当前操作的工作面对象
        /// </summary>
        public WorkFaceBaseInfo CurWorkFaceInfo
        {
            get { return m_CurWorkFaceInfo; }
        }

        /// <summary>
        /// 综合评判指数
        /// </summary>
        public EnumForecastSynGrade SynGrade
        {
            get { return m_SynGrade; }
        }

        /// <summary>
        /// 预警总结
        /// </summary>
        public string ResultDescription
        {
            get
            {
                return m_ResultDescription;
            }
            set
            {
                // The new text is stored as given; SaveToDB shortens it to 8000 characters before
                // writing.
                m_ResultDescription = value;
            }
        }

        /// <summary>
        /// 预警时间
        /// </summary>
        public DateTime ForecastTime
        {
            get { return m_ForecastTime; }
        }

        /// <summary>
        /// 预警类别
        /// </summary>
        public EnumPrewarningStepType PrewarningStepType
        {
            get
            {
                return m_PrewarningStepType;
            }
        }

        /// <summary>
        /// 预警分类
        /// </summary>
        public EnumWorkFaceAdvanceType PrewarningBurstType
        {
            get { return m_PrewarningBurstType; }
        }

        /// <summary>
        /// 数据工具采集时间
        /// </summary>
        public DateTime GuiGatherTime
        {
            get { return m_GuiGatherTime; }
        }

        /// <summary>
        /// 最新的工作日志ID
        /// </summary>
        public int LatestWorkLogID
        {
            get { return m_LatestWorkLogID; }
        }
        #endregion
    }
}
