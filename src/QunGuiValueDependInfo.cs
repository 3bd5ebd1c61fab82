/*
 * Holds one dependency rule stored in the WFPQunGuiDependsQulGui table. A rule names the indicator
 * it depends on, plus either a qualitative test (equal or not equal to a graded value) or a
 * quantitative range with lower and upper comparators. A rule is created empty, read by its ID, or
 * filled through one of two typed constructors or the SetDependQunGui and SetDependQulGui methods,
 * and property setters mark it changed. SaveToDB checks the fields with ValidateInputData, then
 * inserts a new rule or updates an existing changed one. ToRemark turns the fields into a Chinese
 * sentence for display, and every database step opens its own connection from MSRPBaseConfig and
 * disposes it afterwards.
 */
using System;

using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.ServerCommon;
using IXVOTEC.MSRP.MetadataLib;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using IXVOTEC.MSRP.SystemConfig;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace IXVOTEC.MSRP.WFPCommon
{
    public class QunGuiValueDependInfo
    {
        /// <summary>
        /// -1 means no ID has been assigned; new rules take one from the table when SaveToDB
        /// inserts them.
        /// </summary>
        private int m_DependRefID = -1;

        /// <summary>
        /// The indicator the rule depends on. Null means none was chosen, which ValidateInputData
        /// rejects; both typed constructors also leave it null when the indicator's type does not
        /// match theirs.
        /// </summary>
        private IXVOTEC.MSRP.MetadataLib.WFPGuiBaseInfo m_DependGuiInfo = null;

        /// <summary>
        /// Selects which field group is read, validated, saved and shown: Qulitative uses the
        /// QulGui fields, any other value the QunGui fields.
        /// </summary>
        private EnumGuiPropertyType m_GuiPropertyType;

        /// <summary>
        /// -1 marks an unset bound. ValidateInputData accepts only values above zero, so both
        /// bounds must be given before a quantitative rule can be saved.
        /// </summary>
        private double m_QunGuiLowValue = -1;

        private double m_QunGuiUpValue = -1;

        /// <summary>
        /// Lower-bound comparator; ValidateInputData accepts only "&gt;" or "&gt;=", and for the
        /// upper comparator below only "&lt;" or "&lt;=".
        /// </summary>
        private string m_QunGuiLowComp = "";

        private string m_QunGuiUpComp = "";

        /// <summary>
        /// Qualitative comparator; only "=" and "&lt;&gt;" pass validation, and ToRemark renders
        /// "&lt;&gt;" as not-equal and anything else as equal.
        /// </summary>
        private string m_QulGuiComp = "";

        /// <summary>
        /// Grade value of the qualitative indicator; -1 is unset, and any negative value fails
        /// validation.
        /// </summary>
        private int m_QulGuiValue = -1;

        /// <summary>
        /// Display name of the grade, filled only when the rule is loaded by ID and used by
        /// ToRemark; it is never written to the database.
        /// </summary>
        private string m_QulGuiValueChName = "";

        private string m_DefPerson = "";

        /// <summary>
        /// Not persisted: SaveToDB stamps DefTime with the server's getdate() instead.
        /// </summary>
        private DateTime m_DefTime;

        private string m_Remark = "";

        /// <summary>
        /// Chooses insert (true) or update (false) in SaveToDB, and is cleared after a successful
        /// insert.
        /// </summary>
        private bool m_IsNewRef = false;

        /// <summary>
        /// Set by the setters and the Set methods; an existing rule is only written back when this
        /// is true.
        /// </summary>
        private bool m_IsUpdated = false;

        public QunGuiValueDependInfo()
        {
            m_IsNewRef = true;
            m_IsUpdated = false;

            // A first ID is fetched here; SaveToDB takes the next free one again when it inserts,
            // so rules created before either is saved, or built with -1, do not share one.
            m_DependRefID = IXVOTEC.MSRP.WFPCommon.DatabaseUtil.GetMaxRecordID( EnumLayerName.WFPQunGuiDependsQulGui, "DependRefID");
        }

        /// <summary>
        /// 从数据库中读取定量指标值的关联信息
        /// </summary>
        /// <param name="DependRefID">关联序号</param>
        public QunGuiValueDependInfo(int DependRefID)
        {
            // A rule read from the table counts as existing and unchanged, so SaveToDB issues no
            // update until a setter or Set method marks it.
            m_IsNewRef = false;
            m_IsUpdated = false;
            m_DependRefID = DependRefID;

            string strSql;
            SqlConnection Conn;
            SqlCommand SqlCmd;
            SqlDataReader Dr;

            // The ID is an int, so the concatenated WHERE clause holds only its digits; only the
            // first matching row is read.
            strSql = "SELECT DependRefID,DependGuiID,GuiPropertyType,QunGuiLowValue,QunGuiUpValue,QunGuiLowComp,QunGuiUpComp,QulGuiComp,QulGuiValue,Remark,DefPerson FROM " + ZipClassName.GetLayerFullName( EnumLayerName.WFPQunGuiDependsQulGui )+" Where DependRefID="+DependRefID;
            
            Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString);
            try
            {
                Conn.Open();
                SqlCmd = new SqlCommand(strSql,Conn);
                Dr = SqlCmd.ExecuteReader();
                // With no matching row every field keeps its default and m_DependGuiInfo stays
                // null, so a later SaveToDB stops at validation.
                if(Dr.Read())
                {
                    // The stored type decides which column group is read; the other group's
                    // columns, which SaveToDB's update sets to null, are not read.
                    if( (EnumGuiPropertyType)Dr["GuiPropertyType"]==EnumGuiPropertyType.Qulitative)
                    {
                        QulGuiInfo dependQulGui = new QulGuiInfo(Convert.ToInt32(Dr["DependGuiID"]) );
                        // The Chinese name comes from the GUI configuration table so ToRemark can
                        // print it; an unknown ID gives "".
                        dependQulGui.GuiChName = GetQulGuiChName(Convert.ToInt32(Dr["DependGuiID"]) );
                        m_DependGuiInfo =dependQulGui ;

                        m_QulGuiValue = Convert.ToInt32(Dr["QulGuiValue"]);
                        m_QulGuiComp = Dr["QulGuiComp"].ToString();
                        // Example: grade 2 of indicator 7 reads the QulName of the row with GuiID
                        // 7 and QulValue 2.
                        m_QulGuiValueChName = GetQulGuiValueChName(Convert.ToInt32(Dr["DependGuiID"]),m_QulGuiValue);
                        m_GuiPropertyType = EnumGuiPropertyType.Qulitative;

                    }
                    else
                    {
                        // The quantitative branch only builds the indicator from its ID; no name
                        // lookup is made here.
                        m_DependGuiInfo = new QunGuiInfo( Convert.ToInt32( Dr["DependGuiID"]) );

                        m_QunGuiLowComp = Dr["QunGuiLowComp"].ToString();
                        m_QunGuiLowValue = Convert.ToDouble( Dr["QunGuiLowValue"]);
                        m_QunGuiUpComp = Dr["QunGuiUpComp"].ToString();
                        m_QunGuiUpValue = Convert.ToDouble( Dr["QunGuiUpValue"]);
                        m_GuiPropertyType = EnumGuiPropertyType.Qunitative;
                    }
                    m_Remark = Dr["ReMark"].ToString();
                    m_DefPerson = Dr["DefPerson"].ToString();
                }
            }
            finally
            {
                if( Conn != null)
                    Conn.Dispose();
            }

        }

        /// <summary>
        /// Returns the ChName of the first configuration row whose GuiID matches, or "" when none
        /// matches.
        /// </summary>
        private string GetQulGuiChName(int DependGuiID)
        {
            string strSql;
            SqlConnection Conn;
            SqlCommand SqlCmd;
            SqlDataReader Dr;

            strSql = "Select ChName,EnName From "+ZipClassName.GetLayerFullName( EnumLayerName.WfpGuiCfg)+" Where GuiID =" + DependGuiID;
            
            Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString);
            try
            {
                Conn.Open();
                SqlCmd = new SqlCommand(strSql,Conn);
                Dr = SqlCmd.ExecuteReader();
                if(Dr.Read() )
                {
                    return Dr[0].ToString();
                }
                return "";
            }
            finally
            {
                if( Conn != null)
                    Conn.Dispose();
            }
        }

        /// <summary>
        /// Returns the QulName configured for one grade of one indicator, or "" when that pair has
        /// no row.
        /// </summary>
        private string GetQulGuiValueChName(int DependGuiID, int QulGuiValue)
        {
            string strSql;
            SqlConnection Conn;
            SqlCommand SqlCmd;
            SqlDataReader Dr;

            strSql = "Select QulName From " + ZipClassName.GetLayerFullName( EnumLayerName.WfpGuiQulCfg ) + " Where GuiID =" + DependGuiID +" And QulValue="+QulGuiValue;
            
            Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString);
            try
            {
                Conn.Open();
                SqlCmd = new SqlCommand(strSql,Conn);
                Dr = SqlCmd.ExecuteReader();
                if(Dr.Read() )
                {
                    return Dr[0].ToString();
                }
                return "";
            }
            finally
            {
                if( Conn != null)
                    Conn.Dispose();
            }
        }

        /// <summary>
        /// 用于构造定量指标依赖的定量指标
        /// </summary>
        /// <param name="DependGuiInfo">依赖的定量指标信息</param>
        /// <param name="IsNewRef">是否是新增的依赖记录</param>
        /// <param name="DependRefID">定量依赖记录的序号。如果是新增设置为-1</param>
        public QunGuiValueDependInfo(int DependRefID, IXVOTEC.MSRP.MetadataLib.WFPGuiBaseInfo DependGuiInfo, double QunGuiLowValue, double QunGuiUpValue, string QunGuiLowComp,string QunGuiUpComp,
            string DefUserLoginID, DateTime DefTime, bool IsNewRef)
        {
            // A qualitative indicator cannot carry a range. The object is left without an
            // indicator and marked not new, so SaveToDB rejects it at validation.
            if (DependGuiInfo.GuiPropertyType == EnumGuiPropertyType.Qulitative)
            {
                m_DependGuiInfo = null;
                this.m_IsNewRef = false;
                return;
            }

            m_DependRefID = DependRefID;
            m_DependGuiInfo = DependGuiInfo;
            // A bound is stored only together with its comparator. With a null or empty comparator
            // the value is dropped and the bound stays at -1 and "", which validation then
            // rejects.
            if (string.IsNullOrEmpty(QunGuiLowComp) == false)
            {
                m_QunGuiLowValue = QunGuiLowValue;
                m_QunGuiLowComp = QunGuiLowComp;
            }
            if (string.IsNullOrEmpty(QunGuiUpComp) == false)
            {
                m_QunGuiUpValue = QunGuiUpValue;
                m_QunGuiUpComp = QunGuiUpComp;
            }
            m_DefPerson = DefUserLoginID;
            this.m_DefTime = DefTime;
            this.m_IsNewRef = IsNewRef;
            // An existing rule built here counts as changed, so its first SaveToDB writes it back.
            this.m_IsUpdated = !IsNewRef;
        }

        /// <summary>
        /// 用于构造定量指标依赖的定性指标
        /// </summary>
        /// <param name="IsNewRef">是否是有数据库中新生成</param>
        /// <param name="DependRefID">关联记录ID</param>
        /// <param name="DependGuiInfo">依赖的定性指标信息</param>
        /// <param name="QulGuiComp">定性指标值比较符</param>
        /// <param name="QulGuiValue">指赖的定性指标值</param>
        /// <param name="DefUserLoginID">定义人</param>
        /// <param name="DefTime">定义时间</param>
        public QunGuiValueDependInfo(bool IsNewRef, int DependRefID, IXVOTEC.MSRP.MetadataLib.WFPGuiBaseInfo DependGuiInfo, string QulGuiComp, int QulGuiValue, string DefUserLoginID, DateTime DefTime)
        {
            // Mirrors the quantitative constructor: a quantitative indicator is refused the same
            // way.
            if (DependGuiInfo.GuiPropertyType == EnumGuiPropertyType.Qunitative)
            {
                m_DependGuiInfo = null;
                this.m_IsNewRef = false;
                return;
            }

            this.m_IsNewRef = IsNewRef;
            this.m_IsUpdated = !IsNewRef;

            m_DependRefID = DependRefID;
            // The property type decides which branch ToRemark, ValidateInputData and SaveToDB
            // take; the quantitative constructor keeps the default, Qunitative.
            m_GuiPropertyType = EnumGuiPropertyType.Qulitative;
            m_DependGuiInfo = DependGuiInfo;
            m_QulGuiComp = QulGuiComp;
            m_QulGuiValue = QulGuiValue;
            m_DefTime = DefTime;
            m_DefPerson = DefUserLoginID;
 
        }

        /// <summary>
        /// 依赖关系序号（唯一id）
        /// </summary>
        public int DependRefID
        {
            get
            {
                return m_DependRefID;
            }
        }

        /// <summary>
        /// 依赖的指标信息
        /// </summary>
        public IXVOTEC.MSRP.MetadataLib.WFPGuiBaseInfo DependGuiInfo
        {
            get
            {
                return m_DependGuiInfo;
            }
            // Every setter except QulGuiValueChName marks the rule changed, so SaveToDB will issue
            // its update.
            set
            {
                m_DependGuiInfo = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 指标属性类型
        /// </summary>
        public EnumGuiPropertyType GuiPropertyType
        {
            get
            {
                return m_GuiPropertyType;
            }
            set
            {
                m_GuiPropertyType = value;
                // Changing the type switches which columns SaveToDB writes, and its update sets
                // the other group to null.
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 定量指标下限值
        /// </summary>
        public double QunGuiLowValue
        {
            get
            {
                return m_QunGuiLowValue;

            }
            set
            {
                m_QunGuiLowValue = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 定量指标上限值
        /// </summary>
        public double QunGuiUpValue
        {
            get
            {
                return m_QunGuiUpValue;
            }
            set
            {
                m_QunGuiUpValue = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 定量指标下线比较符（>或者>=）
        /// </summary>
        public string QunGuiLowComp
        {
            get
            {
                return m_QunGuiLowComp;
            }
            set
            {
                m_QunGuiLowComp = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 定量指标上线比较符（＜或者＜＝）
        /// </summary>
        public string QunGuiUpComp
        {
            get
            {
                return m_QunGuiUpComp;
            }
            set
            {
                m_IsUpdated = true;
                m_QunGuiUpComp = value;
            }
        }

        /// <summary>
        /// 定性指标比较符（等于,不等于）
        /// </summary>
        public string QulGuiComp
        {
            get
            {
                return m_QulGuiComp;
            }
            set
            {
                m_IsUpdated = true;
                m_QulGuiComp = value;
            }
        }

        /// <summary>
        /// 定性指标值(所依赖的定性指标的值的等级值)
        /// </summary>
        public int QulGuiValue
        {
            get
            {
                return m_QulGuiValue;
            }
            set
            {
                m_QulGuiValue = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 定性指标值的中文名字
        /// </summary>
        public string QulGuiValueChName
        {
            get
            {
                return m_QulGuiValueChName;
            }
            // Not marked as a change, because the name is only shown and never saved.
            set
            {
                m_QulGuiValueChName = value;
            }
        }

        /// <summary>
        /// 定义人
        /// </summary>
        public string DefPerson
        {
            get
            {
                return m_DefPerson;
            }
            set
            {
                m_IsUpdated = true;
                m_DefPerson = value;
            }
        }

        /// <summary>
        /// 定义时间
        /// </summary>
        public DateTime DefTime
        {
            // Read-only; set by the constructors and the Set methods.
            get
            {
                return m_DefTime;
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                return m_Remark;
            }
            set
            {
                m_IsUpdated = true;
                m_Remark = value;
            }
        }

        /// <summary>
        /// 是否是关联新增
        /// </summary>
        public bool IsNewRef
        {
            get
            {
                return m_IsNewRef;
            }
        }

        /// <summary>
        /// 是否已修改
        /// </summary>
        public bool IsUpdated
        {
            get
            {
                return this.m_IsUpdated;
            }
        }

        /// <summary>
        /// Reads m_DependGuiInfo.GuiChName, so the rule must have an indicator.
        /// </summary>
        public string ToRemark()
        {
            if (m_GuiPropertyType == EnumGuiPropertyType.Qulitative)
            {
                // Example: indicator name A, comparator "<>" and grade name B give 当A不等于'B'; any
                // other comparator reads as equal.
                return "当" + m_DependGuiInfo.GuiChName + (m_QulGuiComp == "<>" ? "不等于'" : "等于'") + m_QulGuiValueChName + "'";
            }
            else
            {
                // The upper condition comes first: name A, "<" 10 and ">=" 2 give 当A<10 并且 A>=2.
                // Unset parts print as -1 or as nothing.
                return "当" + m_DependGuiInfo.GuiChName + m_QunGuiUpComp + m_QunGuiUpValue + " 并且 " + m_DependGuiInfo.GuiChName + m_QunGuiLowComp + m_QunGuiLowValue;
                
            }


        }

        /// <summary>
        /// Replaces the quantitative settings in place and stamps the local time. Returns false for
        /// a qualitative indicator or when any step throws, such as on a null indicator; the
        /// property type is left as it was.
        /// </summary>
        public bool SetDependQunGui(IXVOTEC.MSRP.MetadataLib.WFPGuiBaseInfo DependGuiInfo, double QunGuiLowValue, double QunGuiUpValue,string QunGuiLowComp,string QunGuiUpComp,string DefUserLoginID)
        {
            try
            {
                if (DependGuiInfo.GuiPropertyType == EnumGuiPropertyType.Qulitative)
                {
                    return false;
                }

                m_DependGuiInfo = DependGuiInfo;
                // As in the constructor, a bound with an empty comparator keeps its previous value
                // and comparator.
                if (string.IsNullOrEmpty(QunGuiLowComp) == false)
                {
                    m_QunGuiLowValue = QunGuiLowValue;
                    m_QunGuiLowComp = QunGuiLowComp;
                }
                if (string.IsNullOrEmpty(QunGuiUpComp) == false)
                {
                    m_QunGuiUpValue = QunGuiUpValue;
                    m_QunGuiUpComp = QunGuiUpComp;
                }
                m_DefPerson = DefUserLoginID;
                m_DefTime = DateTime.Now;
                m_IsUpdated = true;
                return true;


            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Qualitative counterpart; it also sets the property type, so later validation, saving and
        /// ToRemark use the qualitative fields.
        /// </summary>
        public bool SetDependQulGui(IXVOTEC.MSRP.MetadataLib.WFPGuiBaseInfo DependGuiInfo, string QulGuiComp, int QulGuiValue, string DefUserLoginID)
        {
            try
            {
                if (DependGuiInfo.GuiPropertyType == EnumGuiPropertyType.Qunitative)
                {
                    return false;
                }

                m_DependGuiInfo = DependGuiInfo;
                m_GuiPropertyType = EnumGuiPropertyType.Qulitative;
                m_QulGuiComp = QulGuiComp;
                m_QulGuiValue = QulGuiValue;
                m_DefTime = DateTime.Now;
                m_DefPerson = DefUserLoginID;
                m_IsUpdated = true;
                return true;


            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 验证输入的信息：1）依赖的指标是否选择 2）依赖指标比较符和临界值是否正确
        /// </summary>
        /// <returns></returns>
        private bool ValidateInputData()
        {
            // Runs its checks in order and stops at the first failure, after showing a message box
            // to the user.
            if (m_DependGuiInfo == null)
            {
                MessageBox.Show("请先选择依赖的指标", "系统提示");
                return false;
            }

            if (this.m_GuiPropertyType == EnumGuiPropertyType.Qulitative)
            {
                // The grade must be zero or more; the default -1 fails here.
                if (m_QulGuiValue < 0)
                {
                    MessageBox.Show("请输入定性指标的临界值", "系统提示");
                    return false;
                }

                // Only the two exact comparators are accepted, so for example "==" or "!=" fail.
                if (m_QulGuiComp == "" || (m_QulGuiComp != "="  && m_QulGuiComp !="<>"))
                {
                    MessageBox.Show("请选择正确的定性指标比较符号", "系统提示");
                    return false;
                }
            }
            else
            {

                // Both bounds are required. A value of exactly zero fails as well as the default
                // -1, so ">=" with 0 is rejected; the lower bound is not compared with the upper.
                if (m_QunGuiLowComp != ">=" && m_QunGuiLowComp != ">")
                {
                    MessageBox.Show("请选择正确的定量指标下限比较符", "系统提示");
                    return false;
                }
                if (m_QunGuiLowValue <= 0)
                {
                    MessageBox.Show("请输入定量指标下限值", "系统提示");
                    return false;
                }
                if (m_QunGuiUpComp != "<=" && m_QunGuiUpComp !="<")
                {
                    MessageBox.Show("请选择正确的定量指标上限比较符", "系统提示");
                    return false;
                }
                if (m_QunGuiUpValue <= 0)
                {
                    MessageBox.Show("请输入定量指标上限值", "系统提示");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Binds the five text fields that the SQL statements reference by name, turning null into
        /// "". All five are added, so either statement finds the names it uses.
        /// </summary>
        private void AddTextParameters(SqlCommand SqlCmd)
        {
            SqlCmd.Parameters.AddWithValue("@QulGuiComp", m_QulGuiComp ?? "");
            SqlCmd.Parameters.AddWithValue("@QunGuiLowComp", m_QunGuiLowComp ?? "");
            SqlCmd.Parameters.AddWithValue("@QunGuiUpComp", m_QunGuiUpComp ?? "");
            SqlCmd.Parameters.AddWithValue("@DefPerson", m_DefPerson ?? "");
            SqlCmd.Parameters.AddWithValue("@ReMark", m_Remark ?? "");
        }

        /// <summary>
        /// Returns false only when validation fails. Database errors are not caught here and reach
        /// the caller after the connection is disposed.
        /// </summary>
        public bool SaveToDB()
        {
            string sqlNew, sqlUpt;
            SqlConnection Conn;
            SqlCommand SqlCmd;

            if (this.ValidateInputData() == false)
                return false;
            // A new rule gets its ID from DatabaseUtil.GetMaxRecordID at save time, replacing
            // whatever the constructor set, for example -1.
            if (m_IsNewRef == true)
                m_DependRefID = IXVOTEC.MSRP.WFPCommon.DatabaseUtil.GetMaxRecordID(EnumLayerName.WFPQunGuiDependsQulGui, "DependRefID");

            if(GuiPropertyType==EnumGuiPropertyType.Qulitative)
            {
                // Numbers are written into the SQL text, while text values go through parameters;
                // DefTime is set on the server with getdate().
                sqlNew = "Insert Into "+ZipClassName.GetLayerFullName(EnumLayerName.WFPQunGuiDependsQulGui)+"(DependRefID,DependGuiID,GuiPropertyType,QulGuiComp,QulGuiValue,"
                        +"DefPerson,DefTime,ReMark) Values("+ m_DependRefID+","+this.DependGuiInfo.GuiID +","+Convert.ToInt32(m_GuiPropertyType) +","
                        + "@QulGuiComp," + m_QulGuiValue + ",@DefPerson,getdate(),@ReMark)";

                // The update sets the quantitative columns to null, so a rule switched from a
                // range to a qualitative test keeps no stale bounds.
                sqlUpt = "UpDate " + ZipClassName.GetLayerFullName(EnumLayerName.WFPQunGuiDependsQulGui) + 
                    " Set DependGuiID=" + m_DependGuiInfo.GuiID +",GuiPropertyType=" +Convert.ToInt32(m_GuiPropertyType) +
                ",QunGuiLowValue=null,QunGuiUpValue=null,QunGuiLowComp=null,QunGuiUpComp=null,QulGuiComp=@QulGuiComp," +
                 "QulGuiValue="+m_QulGuiValue+",DefPerson=@DefPerson,DefTime=GetDate(),ReMark=@ReMark Where DependRefID="+m_DependRefID ;

            }
            else
            {
                sqlNew = "Insert Into "+ZipClassName.GetLayerFullName(EnumLayerName.WFPQunGuiDependsQulGui)+"(DependRefID,DependGuiID,GuiPropertyType,QunGuiLowValue,QunGuiUpValue,"
                    +"QunGuiLowComp,QunGuiUpComp,DefPerson,DefTime,ReMark) Values("+ m_DependRefID+","+this.DependGuiInfo.GuiID +","+Convert.ToInt32(m_GuiPropertyType) +","
                    + m_QunGuiLowValue +"," + m_QunGuiUpValue +",@QunGuiLowComp,@QunGuiUpComp,"
                    +"@DefPerson,getdate(),@ReMark)";
                // Likewise sets the qualitative columns to null when the rule is quantitative.
                sqlUpt = "UpDate " +ZipClassName.GetLayerFullName(EnumLayerName.WFPQunGuiDependsQulGui)+ 
                    " Set DependGuiID=" + m_DependGuiInfo.GuiID +",GuiPropertyType=" +Convert.ToInt32(m_GuiPropertyType) +
                ",QunGuiLowValue="+m_QunGuiLowValue+",QunGuiUpValue="+m_QunGuiUpValue+",QunGuiLowComp=@QunGuiLowComp,QunGuiUpComp=@QunGuiUpComp,QulGuiComp=null," +
                 "QulGuiValue=null,DefPerson=@DefPerson,DefTime=GetDate(),ReMark=@ReMark Where DependRefID="+m_DependRefID ;
            }

            Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString);
            try
            {
                Conn.Open();

                // A new rule is inserted once and then counts as existing. An existing rule is
                // written only when something marked it changed; otherwise the method still returns
                // true without touching the database.
                if ( m_IsNewRef== true)
                {
                    SqlCmd = new  SqlCommand( sqlNew,Conn);
                    AddTextParameters(SqlCmd);
                    SqlCmd.ExecuteNonQuery();
                    m_IsNewRef = false;
                }
                else
                {
                    if (m_IsUpdated == true)
                    {
                        SqlCmd = new SqlCommand(sqlUpt, Conn);
                        AddTextParameters(SqlCmd);
                        SqlCmd.ExecuteNonQuery();
                    }
                }

            }
            finally
            {
                if( Conn != null)
                   Conn.Dispose();
            }
            // Also reached when an existing rule had no changes and nothing was written.
            return true;
        }

    }
}
