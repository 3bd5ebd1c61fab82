/*
 * Holds one threshold value of an indicator (QunGuiInfo), with its comparison sign and an optional
 * dependency on another indicator. It loads and saves that value as a row of the table named by
 * EnumLayerName.QunGuiValueInfo, and tests measured values against such thresholds. The static
 * list methods select QunIDs and load each one through the ID constructor, dropping any that come
 * back with ValueID -1. Property setters mark the object as changed, and SaveToDB uses that flag
 * together with the new-object flag to choose between an insert, an update or no write.
 * CheckQunGuiValueOverflow first decides for each threshold whether its dependency condition
 * holds, then evaluates the threshold comparison as text through QunGuiInfo.EvalBoolByDataTable.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Collections.Generic;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.ZipName;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 权标值
    /// </summary>
	public class QunGuiValueInfo
	{
        /// <summary>
        /// 是否正在使用
        /// </summary>
        private bool m_IsUsing = false;
        /// <summary>
        /// 权标值
        /// </summary>
        private int m_ValueID = -1;
        /// <summary>
        /// 录入时间
        /// </summary>
        private DateTime m_DefTime;
        /// <summary>
        /// 被关联的指标
        /// </summary>
        private QunGuiInfo m_ToQunGuiInfo = null;
        /// <summary>
        /// 权标值
        /// </summary>
        private double m_QunValue = -1;
        /// <summary>
        /// 比较运算符
        /// </summary>
        private string m_CompSign = "";
        /// <summary>
        /// 是否依赖于另外的指标
        /// </summary>
        private bool m_IsDependOtherGui = false;
        /// <summary>
        /// 指标依赖关系
        /// </summary>
        private QunGuiValueDependInfo m_ValueDependInfo = null;
        /// <summary>
        /// 录入人
        /// </summary>
        private string m_DefPerson = "";
        /// <summary>
        /// 附注
        /// </summary>
        private string m_Remark = "";

        /// <summary>
        /// 是否是新增对象
        /// </summary>
        private bool m_IsNewGuiValue = false;
        /// <summary>
        /// 是否进行了修改
        /// </summary>
        private bool m_IsUpdated = false;

        /// <summary>
        /// 内置构造函数
        /// </summary>
        public QunGuiValueInfo()
        {
            // A parameterless object counts as a new row, so SaveToDB will insert it rather than
            // update it. Its DefTime is fixed to the moment of construction, because the DefTime
            // property has no setter.
            this.m_IsNewGuiValue = true;
            this.m_IsUpdated = false;
            this.m_DefTime = DateTime.Now;
            // A new object takes a first ID from the table here; SaveToDB takes the next free one
            // again when it inserts, so two objects created before either is saved do not share it.
            this.m_ValueID = DatabaseUtil.GetMaxRecordID(EnumLayerName.QunGuiValueInfo, "QunID");
        }
        /// <summary>
        /// 根据权标值编码进行初始化
        /// </summary>
        /// <param name="ValueID">权标值编码</param>
        /// <param name="pQunGuiInfo">所属指标</param>
        public QunGuiValueInfo(int ValueID, QunGuiInfo pQunGuiInfo)
        {
            // Both flags start false, so a row loaded here is only written back by SaveToDB after
            // a property setter marks it changed.
            this.m_IsNewGuiValue = false;
            this.m_IsUpdated = false;
            //判断权标值编码是否存在
            if (!DatabaseUtil.CheckRecordExists(EnumLayerName.QunGuiValueInfo, "QunID", ValueID)) return;
            // The ID is an int, so it is appended to the SQL text directly; the query selects
            // every column of the matching row.
            string strSql = "Select * From " + EnumLayerName.QunGuiValueInfo.GetLayerFullName() + " Where QunID=" + ValueID;
            using (SqlConnection pSmallConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                pSmallConn.Open();
                SqlCommand pCommand = new SqlCommand(strSql, pSmallConn);
                //读取信息
                SqlDataReader pSqlRead = pCommand.ExecuteReader();
                // Only the first row is read. If Read returns false, the fields keep their
                // defaults and ValueID stays -1.
                if (pSqlRead.Read())
                {
                    m_ValueID = ValueID;
                    m_CompSign = pSqlRead["CompSign"].ToString();
                    m_DefPerson = pSqlRead["DefPerson"].ToString();
                    m_DefTime = Convert.ToDateTime(pSqlRead["DefTime"]);
                    m_QunValue = Convert.ToDouble(pSqlRead["QunValue"]);
                    m_Remark = pSqlRead["ReMark"].ToString();
                    m_IsUsing = Convert.ToBoolean(pSqlRead["IsUsed"]);
                    // The owning indicator is taken from the caller, not from the row's GuiID, so
                    // callers pass the indicator the row belongs to.
                    this.m_ToQunGuiInfo = pQunGuiInfo;

                    //判断是否依赖于另外的指标;
                    if (pSqlRead.IsDBNull(pSqlRead.GetOrdinal("DependRefID")))
                    {
                        this.m_ValueDependInfo = null;
                        this.m_IsDependOtherGui = false;
                    }
                    else
                    {
                        // A non-null DependRefID loads the dependency record. If that object
                        // reports DependRefID -1, the link is treated as absent and the value
                        // counts as independent, the same as a NULL column.
                        this.m_ValueDependInfo = new QunGuiValueDependInfo(Convert.ToInt32(pSqlRead["DependRefID"]));
                        if (m_ValueDependInfo.DependRefID == -1)
                        {
                            this.m_IsDependOtherGui = false;
                            this.m_ValueDependInfo = null;
                        }
                        else
                        {
                            this.m_IsDependOtherGui = true;
                        }
                    }
                }
                pSmallConn.Close();
            }
        }
        /// <summary>
        /// 根据各个属性值进行初始化
        /// </summary>
        /// <param name="IsNewGuiValue"></param>
        /// <param name="ValueID"></param>
        /// <param name="ToQunGuiInfo"></param>
        /// <param name="QunValue"></param>
        /// <param name="CompSign"></param>
        /// <param name="IsDependOtherGui"></param>
        /// <param name="ValueDependInfo"></param>
        /// <param name="IsUsing"></param>
        /// <param name="DefPerson"></param>
        /// <param name="DefTime"></param>
        /// <param name="Remark"></param>
        public QunGuiValueInfo(bool IsNewGuiValue, int ValueID, QunGuiInfo ToQunGuiInfo, double QunValue, string CompSign, bool IsDependOtherGui, QunGuiValueDependInfo ValueDependInfo, bool IsUsing,
            string DefPerson, DateTime DefTime, string Remark)
        {
            // m_IsUpdated copies IsNewGuiValue, so an object built here as new is marked changed,
            // while one built as existing is only written by SaveToDB after a setter runs. No
            // lookup is made: the ID and all other values are taken as given.
            this.m_IsNewGuiValue = IsNewGuiValue;
            this.m_IsUpdated = IsNewGuiValue;
            this.m_ValueID = ValueID;
            this.m_ToQunGuiInfo = ToQunGuiInfo;
            this.m_QunValue = QunValue;
            this.m_CompSign = CompSign;
            this.m_IsDependOtherGui = IsDependOtherGui;
            this.m_ValueDependInfo = ValueDependInfo;
            this.m_IsUsing = IsUsing;
            this.m_DefPerson = DefPerson;
            this.m_DefTime = DefTime;
            this.m_Remark = Remark;
        }

        /// <summary>
        /// 权标值编码
        /// </summary>
        public int ValueID
        {
            // Read-only. For a new object, SaveToDB replaces this ID with a freshly fetched one at
            // insert time, so the value read before saving may differ from the stored QunID.
            get { return m_ValueID; }
        }
        /// <summary>
        /// 权标对象
        /// </summary>
        public QunGuiInfo ToQunGuiInfo
        {
            get { return m_ToQunGuiInfo; }
            set
            {
                // Each setter of this kind sets m_IsUpdated, which is the only signal SaveToDB
                // uses to decide whether an existing row gets an update statement.
                this.m_ToQunGuiInfo = value;
                this.m_IsUpdated = true;
            }
        }
        /// <summary>
        /// 权标值
        /// </summary>
        public double QunValue
        {
            get { return m_QunValue; }
            set
            {
                m_QunValue = value;
                this.m_IsUpdated = true;
            }
        }
        /// <summary>
        /// 比较符号
        /// </summary>
        public string CompSign
        {
            get { return m_CompSign; }
            set
            {
                m_CompSign = value;
                this.m_IsUpdated = true;
            }
        }
        /// <summary>
        /// 是否依赖与另外的指标
        /// </summary>
        public bool IsDependOtherGui
        {
            get { return m_IsDependOtherGui; }
            set
            {
                // Setting this to false makes SaveToDB write DependRefID as NULL on update and
                // leave it out on insert, whatever ValueDependInfo still holds.
                this.m_IsUpdated = true;
                m_IsDependOtherGui = value;
            }
        }
        /// <summary>
        /// 权标值的依赖关系，默认值为Null
        /// </summary>
        public QunGuiValueDependInfo ValueDependInfo
        {
            get { return m_ValueDependInfo; }
            set
            {
                // Assigning any value, null included, also sets m_IsDependOtherGui to true. After
                // assigning null, ValidateInputData refuses to save until IsDependOtherGui is set
                // back to false.
                m_ValueDependInfo = value;
                m_IsDependOtherGui = true;
                this.m_IsUpdated = true;
            }
        }
        /// <summary>
        /// 是否正在使用
        /// </summary>
        public bool IsUsing
        {
            get { return m_IsUsing; }
            set
            {
                m_IsUsing = value;
                this.m_IsUpdated = true;
            }
        }
        /// <summary>
        /// 定义人
        /// </summary>
        public string DefPerson
        {
            get { return m_DefPerson; }
            set
            {
                m_DefPerson = value;
                this.m_IsUpdated = true;
            }
        }
        /// <summary>
        /// 定义的时间
        /// </summary>
        public DateTime DefTime
        {
            get { return m_DefTime; }
        }
        /// <summary>
        /// 是否是新增对象
        /// </summary>
        public bool IsNewGuiValue
        {
            // Unlike the other setters, this one does not touch m_IsUpdated. Setting it to true
            // makes the next SaveToDB insert a new row under a freshly fetched ID.
            get{return m_IsNewGuiValue;}
            set{m_IsNewGuiValue=value;}
        }

        /// <summary>
        /// 是否进行了修改
        /// </summary>
        public bool IsUpdated
        {
            get { return m_IsUpdated; }
        }


        /// <summary>
        /// 验证输入的有效性
        /// </summary>
        /// <returns></returns>
        private bool ValidateInputData()
        {
            // The checks run in this order and stop at the first failure, so the user sees one
            // message box per save attempt.
            if (m_CompSign == "")
            {
                MessageBox.Show("请先选择＂比较方式＂!", "系统提示");
                return false;
            }
            // A threshold must be positive. The default of -1 from the field initializer fails
            // here, so a new object cannot be saved until QunValue is set.
            if (m_QunValue <= 0)
            {
                MessageBox.Show("请正确输入＂临界值＂项的值!", "系统提示");
                return false;
            }
            // A dependent value needs its dependency object, because SaveToDB reads DependRefID
            // from it when building either statement.
            if (m_IsDependOtherGui && m_ValueDependInfo == null)
            {
                MessageBox.Show("如果此指标值依赖于其他指标，请正确设置依赖关系!", "系统提示");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 实时保存到数据库
        /// </summary>
        public bool SaveToDB()
        {
            //检查数据输入
            if (!this.ValidateInputData()) return false;

            string strInsertSql, strUpdateSql;
            // A new object fetches its ID again right before the statements are built, so the
            // insert uses the ID current at save time rather than the one taken in the
            // constructor.
            if (m_IsNewGuiValue)
                m_ValueID = DatabaseUtil.GetMaxRecordID(EnumLayerName.QunGuiValueInfo, "QunID");
            // Both statements are built before it is known which one will run. The numbers and
            // DefTime are written into the SQL text, while CompSign, DefPerson and Remark go in as
            // parameters.
            if (!m_IsDependOtherGui)
            {
                strInsertSql = "Insert into " + EnumLayerName.QunGuiValueInfo.GetLayerFullName()
                                + "(QunID,GuiID,QunValue,CompSign,IsUsed,DefPerson,DefTime,Remark) Values(" +
                                m_ValueID + "," + m_ToQunGuiInfo.GuiID + "," +
                                m_QunValue + ",@CompSign," + Convert.ToInt32(m_IsUsing) + ",@DefPerson,'"
                                + m_DefTime + "',@Remark)";
                // The independent update writes DependRefID=null, so switching a value from
                // dependent to independent clears the stored link; the matching insert leaves that
                // column out.
                strUpdateSql = "Update " + EnumLayerName.QunGuiValueInfo.GetLayerFullName() + " Set GuiID=" + m_ToQunGuiInfo.GuiID + ",QunValue=" + m_QunValue + ",CompSign=@CompSign,DependRefID=null" +
                               ",IsUsed=" + Convert.ToInt32(IsUsing) + ",DefPerson=@DefPerson,DefTime='" + DefTime
                               + "',Remark=@Remark Where QunID=" + m_ValueID;

            }
            else
            {
                // Both statements here take DependRefID from m_ValueDependInfo, which
                // ValidateInputData has already checked is not null.
                strInsertSql = "Insert into " + EnumLayerName.QunGuiValueInfo.GetLayerFullName() + "(QunID,GuiID,QunValue,CompSign,DependRefID,IsUsed,DefPerson,DefTime,Remark) Values(" +
                                m_ValueID + "," + m_ToQunGuiInfo.GuiID + "," + m_QunValue + ",@CompSign," +
                                m_ValueDependInfo.DependRefID + "," + Convert.ToInt32(m_IsUsing) + ",@DefPerson,'"
                                + m_DefTime + "',@Remark)";
                strUpdateSql = "Update " + EnumLayerName.QunGuiValueInfo.GetLayerFullName() + " Set GuiID=" + m_ToQunGuiInfo.GuiID + ",QunValue=" + m_QunValue + ",CompSign=@CompSign,DependRefID=" + m_ValueDependInfo.DependRefID +
                              ",IsUsed=" + Convert.ToInt32(IsUsing) + ",DefPerson=@DefPerson,DefTime='" + DefTime
                              + "',Remark=@Remark Where QunID=" + m_ValueID;
            }

            using (SqlConnection pSmallConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                pSmallConn.Open();
                // A new object is inserted and then marked as existing, so a second call goes down
                // the update path.
                if (this.m_IsNewGuiValue)
                {
                    SqlCommand pCommad = new SqlCommand(strInsertSql, pSmallConn);
                    // Null strings are sent as empty strings.
                    pCommad.Parameters.AddWithValue("@CompSign", m_CompSign ?? "");
                    pCommad.Parameters.AddWithValue("@DefPerson", m_DefPerson ?? "");
                    pCommad.Parameters.AddWithValue("@Remark", m_Remark ?? "");
                    pCommad.ExecuteNonQuery();
                    this.m_IsNewGuiValue = false;
                }
                else
                {
                    // An existing object with no setter call since loading is not written at all,
                    // yet the method still returns true.
                    if (this.m_IsUpdated)
                    {
                        SqlCommand pCommad = new SqlCommand(strUpdateSql, pSmallConn);
                        pCommad.Parameters.AddWithValue("@CompSign", m_CompSign ?? "");
                        pCommad.Parameters.AddWithValue("@DefPerson", m_DefPerson ?? "");
                        pCommad.Parameters.AddWithValue("@Remark", m_Remark ?? "");
                        pCommad.ExecuteNonQuery();
                    }
                }
                pSmallConn.Close();
            }
            return true;
        }

        /// <summary>
        /// 检查实际值开采比
        /// </summary>
        /// <param name="RealGuiValue"></param>
        /// <returns></returns>
        public double CheckGuiValueRate(double RealGuiValue)
        {
            try
            {
                // Gives the measured value as a share of the threshold; for example, 15 against a
                // threshold of 10 returns 1.5.
                return RealGuiValue/m_QunValue;
            }
            catch
            {
                return 0.0;
            }
        }
        /// <summary>
        /// 获取指定指标下的所有权标值(无论是否使用)
        /// </summary>
        /// <param name="ToQunGuiInfo"></param>
        /// <returns></returns>
        public static List<QunGuiValueInfo> GetAllQunGuiValueInfo(QunGuiInfo ToQunGuiInfo)
        {
            try
            {
                // Only QunIDs are selected here. Each row is then fully loaded by the ID
                // constructor, which opens its own connection while this reader is still open.
                List<QunGuiValueInfo> lstAllValue = new List<QunGuiValueInfo>();
                string strTableName = EnumLayerName.QunGuiValueInfo.GetLayerFullName();
                using (SqlConnection pSmallConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string strSql = "SELECT QunID FROM " + strTableName + " WHERE GuiID=" + ToQunGuiInfo.GuiID.ToString();
                    SqlCommand pSmallCmd = new SqlCommand(strSql, pSmallConn);
                    pSmallConn.Open();
                    SqlDataReader pSmallReader = pSmallCmd.ExecuteReader();
                    while (pSmallReader.Read())
                    {
                        QunGuiValueInfo pGuiInfo = new QunGuiValueInfo(pSmallReader.GetInt32(0), ToQunGuiInfo);
                        // IDs that the constructor could not load keep ValueID -1 and are dropped.
                        if (pGuiInfo.ValueID != -1)
                            lstAllValue.Add(pGuiInfo);
                    }
                    pSmallReader.Close();
                    pSmallConn.Close();
                }
                return lstAllValue;
            }
            catch
            {
                // Any failure, including a null indicator or a database error, gives an empty
                // list, so callers see the same result as for an indicator with no values.
                return new List<QunGuiValueInfo>();
            }
        }
        /// <summary>
        /// 获取指定指标下的使用状态是的权标值
        /// </summary>
        /// <param name="ToQunGuiInfo"></param>
        /// <returns></returns>
        public static List<QunGuiValueInfo> GetAllQunGuiValueInfo(QunGuiInfo ToQunGuiInfo,bool IsUsing)
        {
            try
            {
                List<QunGuiValueInfo> lstAllValue = new List<QunGuiValueInfo>();
                string strTableName = EnumLayerName.QunGuiValueInfo.GetLayerFullName();
                using (SqlConnection pSmallConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // IsUsing becomes 1 or 0 to match the IsUsed column, so only values in the
                    // requested state are loaded.
                    string strSql = "SELECT QunID FROM " + strTableName + " WHERE GuiID=" + ToQunGuiInfo.GuiID.ToString() + " AND IsUsed=" + Convert.ToInt32(IsUsing).ToString();
                    SqlCommand pSmallCmd = new SqlCommand(strSql, pSmallConn);
                    pSmallConn.Open();
                    SqlDataReader pSmallReader = pSmallCmd.ExecuteReader();
                    while (pSmallReader.Read())
                    {
                        QunGuiValueInfo pGuiInfo = new QunGuiValueInfo(pSmallReader.GetInt32(0), ToQunGuiInfo);
                        if (pGuiInfo.ValueID != -1)
                            lstAllValue.Add(pGuiInfo);
                    }
                    pSmallReader.Close();
                    pSmallConn.Close();
                }
                return lstAllValue;
            }
            catch
            {
                return new List<QunGuiValueInfo>();
            }
        }
        /// <summary>
        /// 获取指定指标下的所有权标值(无论是否使用)
        /// </summary>
        /// <param name="ToQunGuiInfo"></param>
        /// <returns></returns>
        public static List<QunGuiValueInfo> GetWorkFaceQunGuiValueInfo(string WorkFaceCode, QunGuiInfo ToQunGuiInfo)
        {
            try
            {
                List<QunGuiValueInfo> lstAllValue = new List<QunGuiValueInfo>();
                // The QunIDs come from the work-face table, filtered by face code and indicator.
                // Each one is then loaded by the ID constructor from the QunGuiValueInfo table, so
                // an ID missing there is dropped by the -1 check.
                string strTableName = EnumLayerName.WorkFaceQunGuiValueInfo.GetLayerFullName();
                using (SqlConnection pSmallConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string strSql = "SELECT QunID FROM " + strTableName + " WHERE FaceID=@FaceID" +
                                    " AND GuiID=" + ToQunGuiInfo.GuiID.ToString();
                    SqlCommand pSmallCmd = new SqlCommand(strSql, pSmallConn);
                    // A null face code is matched as an empty string.
                    pSmallCmd.Parameters.AddWithValue("@FaceID", WorkFaceCode ?? "");
                    pSmallConn.Open();
                    SqlDataReader pSmallReader = pSmallCmd.ExecuteReader();
                    while (pSmallReader.Read())
                    {
                        QunGuiValueInfo pGuiInfo = new QunGuiValueInfo(pSmallReader.GetInt32(0), ToQunGuiInfo);
                        if (pGuiInfo.ValueID != -1)
                            lstAllValue.Add(pGuiInfo);
                    }
                }
                return lstAllValue;
            }
            catch
            {
                return new List<QunGuiValueInfo>();
            }
        }
        /// <summary>
        /// 获取指定指标下的使用状态是的权标值
        /// </summary>
        /// <param name="ToQunGuiInfo"></param>
        /// <returns></returns>
        public static List<QunGuiValueInfo> GetWorkFaceQunGuiValueInfo(string WorkFaceCode, QunGuiInfo ToQunGuiInfo,bool IsUsing)
        {
            try
            {
                List<QunGuiValueInfo> lstAllValue = new List<QunGuiValueInfo>();
                string strTableName = EnumLayerName.WorkFaceQunGuiValueInfo.GetLayerFullName();
                using (SqlConnection pSmallConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // This is the same query as the overload above, with an extra IsUsed filter of
                    // 1 or 0.
                    string strSql = "SELECT QunID FROM " + strTableName + " WHERE FaceID=@FaceID" +
                                    " AND GuiID=" + ToQunGuiInfo.GuiID.ToString() + " AND IsUsed=" + Convert.ToInt32(IsUsing).ToString();
                    SqlCommand pSmallCmd = new SqlCommand(strSql, pSmallConn);
                    pSmallCmd.Parameters.AddWithValue("@FaceID", WorkFaceCode ?? "");
                    pSmallConn.Open();
                    SqlDataReader pSmallReader = pSmallCmd.ExecuteReader();
                    while (pSmallReader.Read())
                    {
                        QunGuiValueInfo pGuiInfo = new QunGuiValueInfo(pSmallReader.GetInt32(0), ToQunGuiInfo);
                        if (pGuiInfo.ValueID != -1)
                            lstAllValue.Add(pGuiInfo);
                    }
                }

                return lstAllValue;
            }
            catch
            {
                return new List<QunGuiValueInfo>();
            }
        }
        /// <summary>
        /// 获取工作面涉及的指标的权标值
        /// </summary>
        /// <param name="CurWorkFaceCode"></param>
        /// <returns></returns>
        public static Dictionary<int, List<QunGuiValueInfo>> GetAllQunGuiValueInfo(List<WFPGuiBaseInfo> CurWorkFaceAllGuiInfo,string CurWorkFaceCode)
        {
            try
            {
                Dictionary<int, List<QunGuiValueInfo>>  dicResultValue = new Dictionary<int, List<QunGuiValueInfo>>();
                foreach (var item in CurWorkFaceAllGuiInfo)
                {
                    // Only prospecting indicators get an entry. Each entry is keyed by GuiID and
                    // holds that indicator's in-use values for this work face; other indicator
                    // types are skipped.
                    if (item.GuiPropertyType == EnumGuiPropertyType.ProspectingGui)
                    {
                        // The item is cast with as. If it is not a QunGuiInfo, the null reaches
                        // GetWorkFaceQunGuiValueInfo, whose catch returns an empty list, so the
                        // entry is still added but empty.
                        List<QunGuiValueInfo> lstQunValuInfo = QunGuiValueInfo.GetWorkFaceQunGuiValueInfo(CurWorkFaceCode, (item as QunGuiInfo), true);
                        // A GuiID seen twice makes Dictionary.Add throw, and the catch below then
                        // returns an empty dictionary for the whole work face.
                        if (lstQunValuInfo != null)
                            dicResultValue.Add(item.GuiID, lstQunValuInfo);

                    }
                }
                return dicResultValue;

            }
            catch (Exception)
            {
                return new Dictionary<int, List<QunGuiValueInfo>>();
            }
        }
        /// <summary>
        /// 检查权标值是否超标
        /// </summary>
        /// <param name="AllSelectGuiValueInfo"></param>
        /// <param name="GuiDestValue"></param>
        /// <param name="DependGuiSrcValueDict"></param>
        public static bool CheckQunGuiValueOverflow(List<QunGuiValueInfo> AllSelectGuiValueInfo, double GuiDestValue, Dictionary<int, double> DependGuiSrcValueDict)
        {
            try
            {
                bool ISOverFlow = false;
                // Each threshold is first checked for whether it applies, then compared. The first
                // applicable threshold whose comparison fails ends the loop with true.
                foreach (var item in AllSelectGuiValueInfo)
                {
                    //使用权标值
                    bool IsUseValue = false;
                    //如果存在依赖其他指标权标值
                    if (item.IsDependOtherGui)
                    {
                        // A dependent threshold whose dependency indicator is missing from
                        // DependGuiSrcValueDict is still applied, the same as an independent one.
                        QunGuiValueDependInfo pDependInfo = item.ValueDependInfo;
                        //如果包含这个指标
                        if (DependGuiSrcValueDict.ContainsKey(pDependInfo.DependRefID))
                        {
                            double dRealValue = DependGuiSrcValueDict[pDependInfo.DependRefID];
                            //如果是一个值
                            if (pDependInfo.GuiPropertyType == EnumGuiPropertyType.NormalWorkFaceGui)
                            {
                                // For a single-value dependency, '=' applies the threshold when
                                // the two values are within 0.00001 of each other, so 3.000001
                                // against 3 matches. Any other sign is treated as 'not equal' and
                                // applies the threshold when the values differ by at least
                                // 0.00001.
                                if (pDependInfo.QulGuiComp == "=")
                                {
                                    if (Math.Abs(pDependInfo.QulGuiValue - dRealValue) < 0.00001)
                                        IsUseValue = true;
                                }
                                else
                                {
                                    if (Math.Abs(pDependInfo.QulGuiValue - dRealValue) >= 0.00001)
                                        IsUseValue = true;
                                }
                            }
                                //如果存在一个区间值
                            else
                            {
                                // A range dependency builds text such as "12.5>=10 AND 12.5<20";
                                // AND joins the two only when both bounds are set.
                                string StrLower = "", StrUpper = "";
                                // Each bound is added only when its comparison sign is set, so a
                                // range with one bound becomes a single comparison such as
                                // '12.5>=10'.
                                if (!string.IsNullOrEmpty(pDependInfo.QunGuiLowComp))
                                    StrLower = dRealValue.ToString() + pDependInfo.QunGuiLowComp + pDependInfo.QunGuiLowValue.ToString();
                                if (!string.IsNullOrEmpty(pDependInfo.QunGuiUpComp))
                                    StrUpper = dRealValue.ToString() + pDependInfo.QunGuiUpComp + pDependInfo.QunGuiUpValue.ToString();
                                string StrCompareExp = "";
                                StrCompareExp = StrLower + (StrUpper == "" || StrLower == "" ? "" : " AND ") + StrUpper;
                                // The bounds that are set are evaluated as one expression by
                                // QunGuiInfo.EvalBoolByDataTable; the threshold applies only
                                // when the dependency value falls inside the range.
                                if (QunGuiInfo.EvalBoolByDataTable(StrCompareExp))
                                    IsUseValue = true;
                            }
                        }
                        else
                            IsUseValue = true;
                    }
                    else
                        IsUseValue = true;
                    if (IsUseValue)
                    {
                        // The measured value, the threshold's sign and its value are joined into
                        // text; GuiDestValue 12, CompSign '<' and QunValue 10 give '12<10'. When
                        // EvalBoolByDataTable returns false for that text, the method returns true
                        // at once.
                        string StrCompareExp = GuiDestValue.ToString() + item.CompSign + item.QunValue.ToString();
                        if (!QunGuiInfo.EvalBoolByDataTable(StrCompareExp))
                            return true;
                    }
                }
                // This line is reached only when no applicable threshold failed its comparison, an
                // empty list included, and the result is then false.
                return ISOverFlow;
            }
            catch (Exception)
            {
                // An exception, such as a null list or dependency, reaches the caller rather than
                // being reported as "not over the threshold".
                throw;
            }
        }
	}
}
