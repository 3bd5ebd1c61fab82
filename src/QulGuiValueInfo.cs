using System;
using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.MetadataLib;
using System.Data.SqlClient;
using IXVOTEC.MSRP.SystemConfig;
namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// An evaluation indicator row in T_SaftyEva_QulGuiValueInfo, tied to one evaluation tree. The
    /// m_IsNew and m_IsUpDate flags decide whether SaveToDB inserts, updates or does nothing.
    /// </summary>
    public class QulGuiValueInfo
    {
       // QulID        int         评价ID       
       //GuiID       int      评价树ID     
       //QulName         nvarchar(64)         指标名称     
       //QulValue    smallint          指标评价结果   
       //QulExpression      nvarchar(128)          指标评价表达式    
       //IsUsed              bit        是否起作用      
       //DefPerson   nvarchar(32)           定义人     
       //DefTime      datetime             定义时间    
       
        #region Members
        //评价指标ID
        private int m_QulID;
        //评价指标名称
        private string m_QulName;
        //评价指标所属评价树
        private QulGuiInfo m_ToQulGuiInfo;
        //评价指标评价表达式
        private string m_QulExpression = "";
        //评价指标评价结果
        private EnumQulGuiScore m_QulValue;
        
        //评价指标定义用户
        private string m_DefPerson;
        //评价指标定义时间
        private DateTime m_DefTime;
        
        //对象是否是新建的
        private bool m_IsNew;
        //是否更新
        private bool m_IsUpDate = false;
        //该记录是否起作用
        private bool m_IsUsed = false;
        //备注
        private string m_Remark = "";
        #endregion

        #region Constructor
        /// <summary>
        /// 新建一个评价指标
        /// </summary>
        public QulGuiValueInfo()
        {
            // Takes its ID from DatabaseUtil.GetMaxRecordID and counts as new, but leaves
            // m_ToQulGuiInfo null. SaveToDB and AddNewToDB read m_ToQulGuiInfo.GuiID, so the tree
            // must be set through ToQulGuiInfo before saving.
            m_IsNew = true;
            m_QulID = DatabaseUtil.GetMaxRecordID(EnumLayerName.T_SaftyEva_QulGuiValueInfo, "QulID");
        }
        //给到离散值评级指标赋值的方法
        public QulGuiValueInfo(QulGuiInfo ToQulGuiInfo,int QulID, string QulName, 
            EnumQulGuiScore QulValue, 
            string DefPerson, string DefTime, bool IsNew)
        {
            // This overload leaves the expression empty. It is for discrete-value indicators.
            m_ToQulGuiInfo = ToQulGuiInfo;
            m_QulID = QulID;
            m_QulName = QulName;
            m_IsNew = IsNew;
            m_QulValue = QulValue;
            m_DefPerson = DefPerson;
            // Convert.ToDateTime throws FormatException on text it cannot parse, so a bad DefTime
            // makes construction fail. A null DefTime gives DateTime.MinValue.
            m_DefTime = Convert.ToDateTime(DefTime);
           
        }
        //给到连续值评级指标赋值
        public QulGuiValueInfo(QulGuiInfo ToQulGuiInfo, int QulID, string QulName,string QulExpression,
            EnumQulGuiScore QulValue,
            string DefPerson, string DefTime, bool IsNew)
        {
            // This overload is for continuous-value indicators.
            m_ToQulGuiInfo = ToQulGuiInfo;
            m_QulID = QulID;
            m_QulExpression = QulExpression;
            m_IsNew = IsNew;
            m_QulName = QulName;
            m_QulValue = QulValue;
            m_DefPerson = DefPerson;
            m_DefTime = Convert.ToDateTime(DefTime);
           
        }
        #endregion

        #region Methods
        /// <summary>
        /// 添加到数据库的方法
        /// </summary>
        /// <returns></returns>
        public bool AddNewToDB()
        {
            // Every failure, including a null tree, ends as false with the exception dropped.
            // Callers only see the bool.
            try
            {
                #region
               //QulID        int         评价ID       
                //GuiID       int      评价树ID     
                //QulName         nvarchar(64)         指标名称     
                //QulValue    smallint          指标评价结果   
                //QulExpression      nvarchar(128)          指标评价表达式    
                //IsUsed              bit        是否起作用      
                //DefPerson   nvarchar(32)           定义人     
                //DefTime      datetime             定义时间    
                #endregion
                int nGuiID = m_ToQulGuiInfo.GuiID;
                // Remark is left NULL. DefTime always comes from the server clock.
                string strInsertSQL = "INSERT INTO " +
                    ZipClassName.GetLayerFullName(EnumLayerName.T_SaftyEva_QulGuiValueInfo)
                    + "(QulID,GuiID,QulName,QulValue,QulExpression,IsUsed,DefPerson,DefTime) VALUES(@QulID,@GuiID,@QulName,@QulValue,@QulExpression,@IsUsed,@DefPerson, GETDATE() )";
                using (SqlConnection pSqlConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    pSqlConn.Open();
                    SqlCommand pSqlCommand = new SqlCommand();
                    pSqlCommand.Connection = pSqlConn;
                    pSqlCommand.CommandText = strInsertSQL;
                    pSqlCommand.Parameters.AddWithValue("@QulID", m_QulID);
                    pSqlCommand.Parameters.AddWithValue("@GuiID", nGuiID);
                    pSqlCommand.Parameters.AddWithValue("@QulName", m_QulName ?? "");
                    // The enum is stored as a number in a smallint column. For example, a score
                    // value of 2 is written as 2.
                    pSqlCommand.Parameters.AddWithValue("@QulValue", Convert.ToInt32(m_QulValue));
                    pSqlCommand.Parameters.AddWithValue("@QulExpression", m_QulExpression ?? "");
                    // The bool becomes 0 or 1 for the bit column. m_IsUsed is never set anywhere
                    // in this class, so it is always written as 0.
                    pSqlCommand.Parameters.AddWithValue("@IsUsed", Convert.ToInt32(m_IsUsed));
                    pSqlCommand.Parameters.AddWithValue("@DefPerson", m_DefPerson ?? "");
                    pSqlCommand.ExecuteNonQuery();
                    m_IsNew = false;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 保存改变的
        /// </summary>
       
        public bool SaveToDB()
        {
            try
            {
                #region
                //QulID        int         评价ID       
                //GuiID       int      评价树ID     
                //QulName         nvarchar(64)         指标名称     
                //QulValue    smallint          指标评价结果   
                //QulExpression      nvarchar(128)          指标评价表达式    
                //IsUsed              bit        是否起作用      
                //DefPerson   nvarchar(32)           定义人     
                //DefTime      datetime             定义时间    
                #endregion
                int nGuiID = m_ToQulGuiInfo.GuiID;
                // This is the same insert as AddNewToDB.
                string strInsertSQL = "INSERT INTO " +
                    ZipClassName.GetLayerFullName(EnumLayerName.T_SaftyEva_QulGuiValueInfo)
                    + "(QulID,GuiID,QulName,QulValue,QulExpression,IsUsed,DefPerson,DefTime) VALUES(@QulID,@GuiID,@QulName,@QulValue,@QulExpression,@IsUsed,@DefPerson, GETDATE() )";
                // The update also resets DefTime to the server time, so DefTime records the last
                // edit rather than the first definition.
                string strUpDateSQL = "UPDATE  " + ZipClassName.GetLayerFullName(EnumLayerName.T_SaftyEva_QulGuiValueInfo) +
                    " SET GuiID=@GuiID,QulName=@QulName,QulValue=@QulValue,QulExpression=@QulExpression,IsUsed=@IsUsed,"
                    + "DefPerson=@DefPerson,DefTime=GETDATE(),Remark=@Remark "
                    +"WHERE QulID=@QulID";
                using (SqlConnection pSqlConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    pSqlConn.Open();
                    SqlCommand pSqlCommand = new SqlCommand();
                    pSqlCommand.Connection = pSqlConn;
                    pSqlCommand.Parameters.AddWithValue("@QulID", m_QulID);
                    pSqlCommand.Parameters.AddWithValue("@GuiID", nGuiID);
                    pSqlCommand.Parameters.AddWithValue("@QulName", m_QulName ?? "");
                    pSqlCommand.Parameters.AddWithValue("@QulValue", Convert.ToInt32(m_QulValue));
                    pSqlCommand.Parameters.AddWithValue("@QulExpression", m_QulExpression ?? "");
                    pSqlCommand.Parameters.AddWithValue("@IsUsed", Convert.ToInt32(m_IsUsed));
                    pSqlCommand.Parameters.AddWithValue("@DefPerson", m_DefPerson ?? "");
                    pSqlCommand.Parameters.AddWithValue("@Remark", m_Remark ?? "");

                    // A new object is inserted once and then counts as existing, so a later call
                    // updates the same QulID.
                    if (m_IsNew)
                    {
                        pSqlCommand.CommandText = strInsertSQL;
                        pSqlCommand.ExecuteNonQuery();
                        m_IsNew = false;
                    }
                    else
                    {
                        // An existing record with no property changes is left alone, and the
                        // method still returns true.
                        if (m_IsUpDate)
                        {
                            pSqlCommand.CommandText = strUpDateSQL;
                            pSqlCommand.ExecuteNonQuery();
                        }
                    }
                    pSqlConn.Close();
                }
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// 指标所在评价树
        /// </summary>
        public QulGuiInfo ToQulGuiInfo
        {
            get { return m_ToQulGuiInfo; }
            // Every setter marks the object dirty even if the value is unchanged, so the next save
            // of an existing record always runs the UPDATE.
            set { m_ToQulGuiInfo = value; m_IsUpDate = true; }
        }
        /// <summary>
        /// 指标ID
        /// </summary>
        public int QulID
        {
            get { return m_QulID; }
        }
        /// <summary>
        /// 指标名称
        /// </summary>
        public string QulName
        {
            get { return m_QulName; }
            set { m_QulName = value; m_IsUpDate = true; }
        }
        /// <summary>
        /// 评价指标表达式
        /// </summary>
        public string QulExpression
        {
            get
            {
                // Reading the expression on a non-continuous tree clears the stored value as well
                // as returning empty. This needs m_ToQulGuiInfo to be non-null.
                if (m_ToQulGuiInfo.GuiInputType != EnumGuiInputType.InputContinueValue)
                    m_QulExpression = "";
                return m_QulExpression;
            }
            set
            {
                // On other input types the value is thrown away, but the object is still marked
                // dirty.
                if (m_ToQulGuiInfo.GuiInputType == EnumGuiInputType.InputContinueValue)
                    m_QulExpression = value;
                m_IsUpDate = true;
            }
        }
        /// <summary>
        /// 指标评价结果
        /// </summary>
        public EnumQulGuiScore QulValue
        {
            get { return m_QulValue; }
            set { m_QulValue = value; m_IsUpDate = true; }
        }
        /// <summary>
        /// 评价指标定义用户
        /// </summary>
        public string DefPerson
        {
            get { return m_DefPerson; }
            set { m_DefPerson = value; m_IsUpDate = true; }
        }
        #endregion
    }
}
