/*
 * Holds one warning result and its detail list, and moves them to and from a master table and a
 * detail table. A result is either built in memory by the first constructor and then written once
 * by SaveToDB, or loaded by master ID through the second constructor, which marks it saved so
 * SaveToDB declines it. PreMasterID stays -1 until a load finds its row or a save commits, and any
 * load failure resets it to -1, so callers can test it to see whether a stored row backs the
 * instance. The static SaveUserViewResultLog records an unviewed entry of a stored result for each
 * user who matches a given mine code.
 */
using System;
using System.Collections.Generic;

using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.SystemConfig;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 瓦斯超限预警结果(主)
    /// </summary>
    [Serializable()]
    public class WFSirenResultInfo
    {
        #region 成员变量
        /// <summary>
        /// The face this result belongs to. The loading constructor rebuilds it from the stored
        /// face code, and SaveToDB reads its code and its latest work class ID.
        /// </summary>
        private WorkFaceBaseInfo m_CurWorkFaceInfo;
        private EnumSirenSynGrade m_SynGrade;
        /// <summary>
        /// DateTime.Now is only a default. Both constructors overwrite it, the loading one only
        /// when the row is found.
        /// </summary>
        private DateTime m_SirenTime = DateTime.Now;
        private DateTime m_GuiGatherTime = DateTime.Now;
        private string m_ResultDescription = string.Empty;
        //此次预警的超限类型
        //如果是复合异常则是None；如果是对非预警的界面的预警，同设定的超限类型一致
        private EnumWorkFaceAdvanceType m_PrewarningBurstType = EnumWorkFaceAdvanceType.None;
        //采煤机位置所在作业阶段
        private EnumPrewarningStepType m_PrewarningStepType;
        //采煤机位时对应的班次ID
        private int m_LatestWorkLogID;
        /// <summary>
        /// The details written under the new master ID on save; the loading constructor fills the
        /// list with one entry per stored detail ID.
        /// </summary>
        private List<WFPResultDetailInfo> m_ResultDetailInfo = new List<WFPResultDetailInfo>();

        //如果是保存后的结果，则将PreMasterID的值赋给该字段
        private int m_PreMasterID = -1;
        /// <summary>
        /// Filled from SerialNum only by the loading constructor.
        /// </summary>
        private int m_SerialNumber = -1;
        /// <summary>
        /// Keeps SaveToDB from writing the same result twice; it is set by the loading constructor
        /// and after a committed save.
        /// </summary>
        private bool m_IsSaved = false;               
        #endregion

        /// <summary>
        /// 创建瓦斯超限预警结果(主)类<新创建的>
        /// </summary>
        /// <param name="CurWorkFaceInfo">所属工作面</param>
        /// <param name="SynGrade">该预警结果类的综合等级</param>
        /// <param name="PrewarningStepType">采煤机位置所在作业阶段</param>
        /// <param name="LatestWorkLogID">最近的班次记录ID</param>
        /// <param name="SirenTime">预警时间</param>
        /// <param name="PrewarningBurstType">此次预警的超限类型</param>
        /// <param name="GuiGatherTime">UI数据采集时间</param>
        public WFSirenResultInfo(WorkFaceBaseInfo CurWorkFaceInfo, EnumSirenSynGrade SynGrade, EnumPrewarningStepType PrewarningStepType, int LatestWorkLogID, DateTime SirenTime, EnumWorkFaceAdvanceType PrewarningBurstType, DateTime GuiGatherTime)
        {
            // Nothing is checked or written to the database here; the instance stays unsaved, with
            // PreMasterID at -1, until SaveToDB succeeds.
            m_CurWorkFaceInfo = CurWorkFaceInfo;
            m_SynGrade = SynGrade;
            m_PrewarningStepType = PrewarningStepType;
            m_LatestWorkLogID = LatestWorkLogID;
            m_SirenTime = SirenTime;
            m_PrewarningBurstType = PrewarningBurstType;
            m_GuiGatherTime = GuiGatherTime;
        }

        /// <summary>
        /// 从数据源读取已保存的瓦斯超限预警
        /// </summary>
        /// <param name="SirenMasterID">预警主记录ID</param>
        public WFSirenResultInfo(int SirenMasterID)
        {
            try
            {
                // Set before any query, so even a failed load leaves an instance that SaveToDB
                // refuses.
                m_IsSaved = true;

                #region   从数据库查询获取属性
                string BurstPreMasterTableName = ZipClassName.GetLayerFullName(EnumLayerName.CBurstPreMaster);
                string BurstPreDetailTableName = ZipClassName.GetLayerFullName(EnumLayerName.CBurstPreDetail);

                // One connection serves both the master and the detail queries, and the finally
                // below disposes it in every case.
                System.Data.SqlClient.SqlConnection oleCon = new System.Data.SqlClient.SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString);

                try
                {
                    // The column order sets the ordinals read below: 0 SerialNum, 1 FaceID, 2
                    // WorkLogID, 3 PreDate, 4 PreStepType, 5 PreBurstType, 6 GuiGatherTime, 7
                    // PreDescript, 8 PreSynGrade. Only PreDescript is checked for NULL.
                    string SirenMasterQueryStr = "SELECT SerialNum,FaceID,WorkLogID,PreDate,PreStepType,PreBurstType," +
                                                    "GuiGatherTime,PreDescript,PreSynGrade,RcdTime,Remark FROM " +
                                                     BurstPreMasterTableName + " WHERE PreMasterID" +
                                                    "=" + SirenMasterID.ToString();
                    //创建命令对象
                    System.Data.SqlClient.SqlCommand oleCmd = new System.Data.SqlClient.SqlCommand(SirenMasterQueryStr, oleCon);
                    oleCon.Open();//打开数据库连接
                    //创建数据读取器
                    System.Data.SqlClient.SqlDataReader SirenMasterReader = oleCmd.ExecuteReader();

                    // Only the first matching row is read.
                    if (SirenMasterReader.Read())
                    {
                        //得到复合预警主ID
                        m_PreMasterID = SirenMasterID;
                        //得到复合预警结果主键
                        m_SerialNumber = SirenMasterReader.GetInt32(0);
                        //FaceID
                        string CurFaceCode = SirenMasterReader.GetString(1);
                        m_CurWorkFaceInfo = new WorkFaceBaseInfo(CurFaceCode);
                        //LatestWorkLogID
                        m_LatestWorkLogID = SirenMasterReader.GetInt32(2);
                        //SirenTime
                        m_SirenTime = SirenMasterReader.GetDateTime(3);
                        // The step, burst and grade columns are read as 16-bit integers and cast
                        // to their enums; a column of any other type makes GetInt16 throw, which
                        // ends the load.
                        int EnumValue = Convert.ToInt32(SirenMasterReader.GetInt16(4));
                        m_PrewarningStepType = (EnumPrewarningStepType)EnumValue;
                        //EnumWorkFaceAdvanceType
                        EnumValue = SirenMasterReader.GetInt16(5);
                        m_PrewarningBurstType = (EnumWorkFaceAdvanceType)EnumValue;
                        //GuiGatherTime
                        m_GuiGatherTime = SirenMasterReader.GetDateTime(6);
                        //SynGrade
                        EnumValue = SirenMasterReader.GetInt16(8);
                        m_SynGrade = (EnumSirenSynGrade)EnumValue;
                        //ResultDescription
                        m_ResultDescription = SirenMasterReader.IsDBNull(7) ? string.Empty : SirenMasterReader.GetString(7);                       
                    }
                    else//不存在该对应记录
                    {
                        // With no matching row, PreMasterID stays -1, and that also skips the
                        // detail query below.
                        m_PreMasterID = -1;
                    }
                    // The reader must be closed before the same command and connection run the
                    // detail query, because a connection allows one open reader at a time by
                    // default.
                    SirenMasterReader.Close();

                    //再获取其对应的预警详细情况
                    if (m_PreMasterID != -1)
                    {
                        // Details are linked by PreMasterID, and each ID found becomes one
                        // WFPResultDetailInfo built from that ID.
                        string SirenDetailQueryStr = "SELECT PreDetailID FROM "
                                                       + BurstPreDetailTableName + " WHERE PreMasterID"
                                                       + "=" + m_PreMasterID.ToString();
                        //创建命令对象
                        oleCmd.CommandText = SirenDetailQueryStr;
                        //创建数据读取器
                        SirenMasterReader = oleCmd.ExecuteReader();
                        m_ResultDetailInfo = new List<WFPResultDetailInfo>();

                        while (SirenMasterReader.Read())
                        {
                            //PreDetailID
                            int PreDetailID = SirenMasterReader.GetInt32(0);
                            // Entries are added in the order the query returns them; the query
                            // gives no ORDER BY.
                            m_ResultDetailInfo.Add(new WFPResultDetailInfo(PreDetailID));
                        }
                    }

                    #endregion
                }
                finally
                {
                    // Disposing the connection also closes it, on success and on failure alike.
                    if (oleCon != null)
                    {
                        oleCon.Dispose();
                    }
                }
            }
            catch (Exception CurE)
            {
                //出现任何异常，都导致构造无效
                m_PreMasterID = -1;
            }
        }
        /// <summary>
        /// 保存到数据源
        /// </summary>
        /// <param name="NewSerialNumber"></param>
        /// <returns></returns>
        public bool SaveToDB(int NewSerialNumber)
        {
            // A loaded or already saved result returns false at once, so one instance cannot
            // create two master rows.
            if (m_IsSaved)
            {
                return false;
            }

            try
            {
                string BurstPreMasterTableName = ZipClassName.GetLayerFullName(EnumLayerName.CBurstPreMaster);
                string BurstPreDetailTableName = ZipClassName.GetLayerFullName(EnumLayerName.CBurstPreDetail);

                System.Data.SqlClient.SqlConnection oleCon = new System.Data.SqlClient.SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString);

                try
                {
                    // A face whose latest work class is reported as -1 cannot be saved; this check
                    // runs before the connection is opened.
                    int CurWorkClassID = this.CurWorkFaceInfo.GetLatestWorkClassID();
                    if (CurWorkClassID == -1)
                    {
                        return false;
                    }

                    // Numbers, enum values and dates go in as literals, with dates as "yyyy-MM-dd
                    // HH:mm:ss"; FaceID and PreDescript go through parameters. PreUseType is
                    // always SIREN, and RcdTime takes the server clock through GETDATE().
                    string InsertStr = "INSERT INTO " + BurstPreMasterTableName + "(" +
                                        "SerialNum," +
                                        "FaceID," +
                                        "WorkLogID," +
                                        "PreDate," +
                                        "WorkClassID," +
                                        "PreStepType," +
                                        "PreUseType," +
                                        "PreBurstType," +
                                        "GuiGatherTime," +
                                        "PreDescript," +
                                        "PreSynGrade," +
                                        "RcdTime) VALUES(" +
                                        NewSerialNumber.ToString() + ",@FaceID," +
                                        m_LatestWorkLogID.ToString() + ",'" + m_SirenTime.ToString("yyyy-MM-dd HH:mm:ss") + "'," +
                                        CurWorkClassID.ToString() + "," +
                                        ((int)m_PrewarningStepType).ToString() + "," +
                                        ((int)EnumPrewarningUseType.SIREN).ToString() + "," +
                                        ((int)m_PrewarningBurstType).ToString() + ",'" +
                                        m_GuiGatherTime.ToString("yyyy-MM-dd HH:mm:ss") + "',@PreDescript," +
                                        ((int)m_SynGrade).ToString() +
                                        ",GETDATE()) ";//RcdTime字段是Now()                                   

                    // The new ID is the identity of this insert, whatever other clients insert.
                    InsertStr += "SELECT SCOPE_IDENTITY()";
                    //创建命令对象
                    oleCon.Open();
                    //开启事务
                    System.Data.SqlClient.SqlTransaction CliTrans = oleCon.BeginTransaction();
                    // The master insert and all detail inserts share this transaction, so the
                    // commit at the end applies them together.
                    System.Data.SqlClient.SqlCommand oleCmd = new System.Data.SqlClient.SqlCommand(InsertStr, oleCon, CliTrans);
                    // A null face code or null description is sent as an empty string.
                    oleCmd.Parameters.AddWithValue("@FaceID", m_CurWorkFaceInfo.WorkFaceCode ?? string.Empty);
                    oleCmd.Parameters.AddWithValue("@PreDescript", m_ResultDescription ?? string.Empty);
                    //返回预警结果的PreMasterID
                    object CurPreMasterIDObj = oleCmd.ExecuteScalar();
                    // The parameters are cleared because the same command object runs the detail
                    // inserts, which carry their values as literals.
                    oleCmd.Parameters.Clear();
                    // SCOPE_IDENTITY comes back as a decimal or as DBNull. DBNull converts to an
                    // empty string and maps to -1; any other value is converted to int.
                    int CurPreMasterID = (CurPreMasterIDObj != null && CurPreMasterIDObj.ToString() != "") ?
                        Convert.ToInt32(CurPreMasterIDObj) : -1;

                    // Returning here skips the commit; the finally then disposes the connection,
                    // which rolls back the pending insert.
                    if (CurPreMasterID == -1)
                    {
                        return false;
                    }
                    foreach (WFPResultDetailInfo CurDetail in m_ResultDetailInfo)
                    {
                        // Each detail object is given the new master ID before its insert, and it
                        // keeps that ID even if a later step fails.
                        CurDetail.ToResultMasterID = CurPreMasterID;

                        #region 插入瓦斯超限预警结果详情主记录.....
                        // The dimension type picks the columns: ExtracRate writes no bore fields,
                        // WaterFlow writes BoreID only, and every other type writes both BoreID
                        // and BoreDepth.
                        switch (CurDetail.CurDimensionType)
                        {
                            case EnumGuiDimensionType.ExtracRate:
                                // Source and destination values are written with two decimals, so
                                // 3.5 becomes 3.50; IsActPrewarning is written as 1 or 0.
                                InsertStr = "INSERT INTO " + BurstPreDetailTableName + "(" +
                                    "PreMasterID," +
                                    "GuiID," +
                                    "DimensionType," +
                                    "GuiSrcValue," +
                                    "GuiDestValue," +
                                    "PreDetailGrade," +
                                    "ActPrewarning," +
                                    "RcdTime) VALUES(" +
                                    CurPreMasterID.ToString() + "," +
                                    CurDetail.GuiID.ToString() + "," +
                                    ((int)CurDetail.CurDimensionType).ToString() + "," +
                                    CurDetail.GuiSrcValue.ToString("0.00") + "," +
                                    CurDetail.GuiDestValue.ToString("0.00") + "," +
                                    ((int)CurDetail.SirenSynGrade).ToString() + "," +
                                     Convert.ToInt32(CurDetail.IsActPrewarning).ToString() +
                                    ",GETDATE())";//RcdTime字段是Now()
                                break;
                            case EnumGuiDimensionType.WaterFlow:
                                InsertStr = "INSERT INTO " + BurstPreDetailTableName + "(" +
                                    "PreMasterID," +
                                    "GuiID," +
                                    "BoreID," +
                                    "DimensionType," +
                                    "GuiSrcValue," +
                                    "GuiDestValue," +
                                    "PreDetailGrade," +
                                    "ActPrewarning," +
                                    "RcdTime) VALUES(" +
                                    CurPreMasterID.ToString() + "," +
                                    CurDetail.GuiID.ToString() + "," +
                                    CurDetail.BoreID.ToString() + "," +
                                    ((int)CurDetail.CurDimensionType).ToString() + "," +
                                    CurDetail.GuiSrcValue.ToString("0.00") + "," +
                                    CurDetail.GuiDestValue.ToString("0.00") + "," +
                                    ((int)CurDetail.SirenSynGrade).ToString() + "," +
                                    Convert.ToInt32(CurDetail.IsActPrewarning).ToString() +
                                    ",GETDATE())";//RcdTime字段是Now()
                                break;
                            default:
                                InsertStr = "INSERT INTO " + BurstPreDetailTableName + "(" +
                                    "PreMasterID," +
                                    "GuiID," +
                                    "BoreID," +
                                    "BoreDepth," +
                                    "DimensionType," +
                                    "GuiSrcValue," +
                                    "GuiDestValue," +
                                    "PreDetailGrade," +
                                    "ActPrewarning," +
                                    "RcdTime) VALUES(" +
                                    CurPreMasterID.ToString() + "," +
                                    CurDetail.GuiID.ToString() + "," +
                                    CurDetail.BoreID.ToString() + "," +
                                    CurDetail.Depth.ToString() + "," +
                                    ((int)CurDetail.CurDimensionType).ToString() + "," +
                                    CurDetail.GuiSrcValue.ToString("0.00") + "," +
                                    CurDetail.GuiDestValue.ToString("0.00") + "," +
                                    ((int)CurDetail.SirenSynGrade).ToString() + "," +
                                     Convert.ToInt32(CurDetail.IsActPrewarning).ToString() +
                                    ",GETDATE())";//RcdTime字段是Now()
                                break;
                        }
                        #endregion
                        // Each detail runs as its own statement inside the shared transaction; an
                        // exception here skips the commit, and the outer catch returns false.
                        oleCmd.CommandText = InsertStr;
                        oleCmd.ExecuteNonQuery();//执行相应的SQL语句
                    }              

                    // PreMasterID and the saved flag are set only after the commit, so a failed
                    // save leaves the instance unsaved and the save can be tried again.
                    CliTrans.Commit();

                    oleCon.Close();
                    this.m_PreMasterID = CurPreMasterID;
                    this.m_IsSaved = true;

                    return true;
                }
                finally
                {
                    if (oleCon != null)
                    {
                        oleCon.Dispose();
                    }
                }
            }
            catch
            {
                // Every exception, from opening the connection to any insert, becomes a false
                // result.
                return false;
            }
        }

        #region 属性
        /// <summary>
        /// 所属工作面信息类
        /// </summary>
        public WorkFaceBaseInfo CurWorkFaceInfo
        {
            get { return m_CurWorkFaceInfo; }
        }
        /// <summary>
        /// 该预警的综合等级
        /// </summary>
        public EnumSirenSynGrade SynGrade
        {
            get { return m_SynGrade; }
        }
        /// <summary>
        /// 预警发出时间
        /// </summary>
        public DateTime SirenTime
        {
            get { return m_SirenTime; }
        }
        /// <summary>
        /// UI数据采集时间
        /// </summary>
        public DateTime GuiGatherTime
        {
            get { return m_GuiGatherTime; }
        }
        /// <summary>
        /// 预警结果描述
        /// </summary>
        public string ResultDescription
        {
            get { return m_ResultDescription; }
            // The setter lets the description change before saving; SaveToDB writes this value as
            // PreDescript.
            set { m_ResultDescription = value; }
        }
        /// <summary>
        /// 此次预警的超限类型
        /// 如果是复合异常则是None；如果是对非预警的界面的预警，同设定的超限类型一致
        /// </summary>
        public EnumWorkFaceAdvanceType PrewarningBurstType
        {
            get { return m_PrewarningBurstType; }
        }
        /// <summary>
        /// 采煤机位置所在作业阶段
        /// </summary>
        public EnumPrewarningStepType PrewarningStepType
        {
            get { return m_PrewarningStepType; }
        }
        /// <summary>
        /// 采煤机位时对应的班次ID
        /// </summary>
        public int LatestWorkLogID
        {
            get { return m_LatestWorkLogID; }
        }
        /// <summary>
        /// 瓦斯超限预警结果详情列表
        /// </summary>
        public List<WFPResultDetailInfo> ResultDetailInfo
        {
            get { return m_ResultDetailInfo; }
            // SaveToDB writes whatever list is assigned when it runs, so assigning a list decides
            // which details are stored.
            set { m_ResultDetailInfo = value; }//可以设置（控制预警详情是否需要存储到数据源）
        }
        /// <summary>
        /// 主键
        /// </summary>
        public int PreMasterID
        {
            // Stays -1 until a load finds its row or a save commits; a successful save sets it to
            // the new identity.
            get { return m_PreMasterID; }
        }
        /// <summary>
        /// 预警主记录序列编号
        /// </summary>
        public int SerialNumber
        {
            get { return m_SerialNumber; }
        }
        #endregion

        #region 保存当前用户的预警结果日志
        /// <summary>
        /// 保存当前用户的预警结果记录
        /// </summary>
        /// <param name="SirenPreMasterID"></param>
        /// <param name="DestMineCode"></param>
        /// <returns></returns>
        public static bool SaveUserViewResultLog(int SirenPreMasterID, string DestMineCode)
        {
            // Returns true only when the user lookup and every insert complete; any exception
            // gives false.
            try
            {
                string CurLogUserTableName = ZipClassName.GetLayerFullName(EnumLayerName.CBurstUserViewResult);
                string CurUserTableName = ZipClassName.GetLayerFullName(EnumLayerName.CLogUser);

                System.Data.SqlClient.SqlConnection SdeDBConn = new System.Data.SqlClient.SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString);

                try
                {
                    //找到本矿方使用的所有用户（含未指定矿方的用户）
                    List<string> CurLoginIDList = new List<string>();
                    // Every login is read, and the mine filter is applied in code, not in SQL.
                    string CurLoginIDQuerStr = "SELECT LoginID FROM " + CurUserTableName;
                    System.Data.SqlClient.SqlCommand CurLoginIDCmd = new System.Data.SqlClient.SqlCommand(CurLoginIDQuerStr, SdeDBConn);
                    SdeDBConn.Open();
                    System.Data.SqlClient.SqlDataReader CurLoginIDReader = CurLoginIDCmd.ExecuteReader();
                    while (CurLoginIDReader.Read())
                    {
                        //当前用户登录ID
                        string CurLoginID = CurLoginIDReader.GetString(0);
                        // A user with no mine code, or with one equal to DestMineCode, is
                        // included. With DestMineCode "A", users with "A" or an empty code get
                        // entries and users with "B" do not.
                        UserBaseInfo CurUserInfo = UserBaseInfo.GetUserBaseInfo(CurLoginID);
                        if (string.IsNullOrEmpty(CurUserInfo.MineCode) || CurUserInfo.MineCode == DestMineCode)
                        {
                            CurLoginIDList.Add(CurLoginIDReader.GetString(0));
                        }
                    }
                    // The reader is closed before the command is reused for the inserts on the
                    // same connection.
                    CurLoginIDReader.Close();

                    //循环保存当前用户所有记录
                    string SirenResultViewQueryStr = "INSERT INTO " + CurLogUserTableName + "(" +
                        "PreMasterID,UserLoginID," +
                        "RcdTime,IsViewed" +
                         ") VALUES(@PreMasterID,@UserLoginID,GETDATE(),0)";
                    // The parameterized insert is prepared once; each entry gets IsViewed 0 and
                    // the server time as RcdTime.
                    CurLoginIDCmd.CommandText = SirenResultViewQueryStr;

                    //设置参数
                    CurLoginIDCmd.Parameters.Add("@PreMasterID", System.Data.SqlDbType.Int).Value = SirenPreMasterID;
                    CurLoginIDCmd.Parameters.Add("@UserLoginID", System.Data.SqlDbType.VarChar);

                    // The inserts run outside any transaction, so if one fails, the rows already
                    // written remain while the method returns false.
                    foreach (string CurUserLogin in CurLoginIDList)
                    {
                        //执行参数
                        CurLoginIDCmd.Parameters["@UserLoginID"].Value = CurUserLogin;
                        //执行插入Log
                        CurLoginIDCmd.ExecuteNonQuery();
                    }
                    SdeDBConn.Close();
                }
                finally
                {
                    if (SdeDBConn != null)
                    {
                        SdeDBConn.Dispose();
                    }
                }

                return true;
            }
            catch (Exception curE)
            {
                return false;
            }
        }
        #endregion
    }
} //end of namespace
