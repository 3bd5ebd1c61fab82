/*
 * Loads, edits and saves one indicator row of the QulGuiInfo metadata layer, and reads that
 * indicator's score-proportion rows. An object is built in one of two ways: from an existing row,
 * looked up by id or by English name with the property type fixed to 定性指标, or as a new unsaved
 * indicator. A failed lookup leaves GuiEnName empty. Setters change the inherited fields and raise
 * m_IsUpdated; some refuse changes on existing indicators or on the wrong process type. SaveToDB
 * derives the processing priority, validates, then inserts or updates the row inside a transaction
 * and clears the new and updated flags on success. The score lookups swallow errors and return
 * zero or a partial list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Data.SqlClient;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.ZipName;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// Every field except the values list is a member inherited from WFPGuiBaseInfo, such as
    /// m_GuiID, m_IsNewGui and m_IsUpdated; this class only fills and saves them.
    /// </summary>
    public class QulGuiInfo : WFPGuiBaseInfo
    {
        /// <summary>
        /// 当前属性所有取值
        /// </summary>
        private List<QulGuiValueInfo> m_AllValueInfo = null;

        #region 构造函数

        /// <summary>
        /// 构造函数 -- 已经存在的定性指标
        /// </summary>
        public QulGuiInfo(int ExistQulGuiID)
        {
            // Loads an existing row by GuiID. Both flags start false, so a freshly loaded object
            // reports no pending changes.
            m_IsNewGui = false;
            m_IsUpdated = false;
            try
            {
                // 1 查找元数据层
                string strGuiLayerChiName = ZipClassName.GetLayerFullName(EnumLayerName.QulGuiInfo);

                // 2 查询数据库
                using (SqlConnection dbconnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // The id is an int, so it is concatenated directly. Because of the
                    // PropertyType filter, an id that belongs to another property type finds no
                    // row, just like a missing id.
                    string szSQL = "SELECT GuiID,ChName,EnName,GuiUnit,EffectType,PurposeType,PropertyType,DimensionType,PhysicsType,IsDirectPrewarning,GuiProcessType,InputType,IsInputVisible,IsOutputVisible,ProcessPRI,IsUsed,DefPerson,DefTime,Remark,DestineFuncName FROM " + strGuiLayerChiName + " WHERE GuiID=" + ExistQulGuiID.ToString() +" AND PropertyType="+Convert.ToInt32(EnumGuiPropertyType.定性指标).ToString();

                    SqlCommand cmd = new SqlCommand(szSQL, dbconnection);
                    dbconnection.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    // With no matching row, EnName is set to empty and the other fields keep their
                    // defaults. The empty GuiEnName marks the failed load, and ValidateGui rejects
                    // it.
                    if (!dr.Read())
                    {
                        m_GuiEnName = "";
                    }
                    else
                    {
                        // Columns are read by ordinal, so their order must match the SELECT list.
                        // NULL is tolerated only where IsDBNull is checked; anywhere else a NULL
                        // throws and lands in the catch.
                        m_GuiID = dr.GetInt32(0);
                        m_GuiChName = dr.GetString(1);
                        m_GuiEnName = dr.IsDBNull(2) ? "" : dr.GetString(2);
                        m_GuiUnit = dr.IsDBNull(3) ? "" : dr.GetString(3);
                        m_GuiEffectType = (EnumGuiEffectType)dr.GetInt32(4);
                        m_GuiPurposeType = (EnumGuiPurposeType)dr.GetInt32(5);
                        m_GuiPropertyType = (EnumGuiPropertyType)dr.GetInt32(6);
                        m_GuiDimensionType = (EnumGuiDimensionType)dr.GetInt32(7);
                        m_GuiPhysicsType = (EnumGuiPhysicsType)dr.GetInt32(8);
                        m_IsDirectPrewarning = dr.GetBoolean(9);
                        m_GuiProcessType = (EnumGuiProcessType)dr.GetInt32(10);
                        m_GuiInputType = (EnumGuiInputType)dr.GetInt32(11);
                        m_IsInputVisible = dr.GetBoolean(12);
                        // A NULL IsOutputVisible is read as visible, and a NULL ProcessPRI as 0.
                        m_IsOutputVisible = dr.IsDBNull(13) ? true : dr.GetBoolean(13);
                        m_GuiProcessPRI = dr.IsDBNull(14) ? 0 : dr.GetInt32(14);
                        m_IsUsing = dr.GetBoolean(15);
                        m_DefPerson = dr.GetString(16);
                        m_DefTime = dr.GetDateTime(17);
                        m_Remark = dr.IsDBNull(18) ? "" : dr.GetString(18);
                        // The function name is kept only for the 定性指标空间计算 process type. For other
                        // types it becomes empty, which matches what SaveToDB writes. A NULL name
                        // on a 定性指标空间计算 row throws.
                        if (m_GuiProcessType == EnumGuiProcessType.定性指标空间计算)
                        {
                            m_DestineFuncName = dr.GetString(19);
                        }
                        else
                        {
                            m_DestineFuncName = "";
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure is swallowed, whether from the connection, the SQL or a NULL in a
                // non-nullable read. Fields read before the failure stay set, but EnName is reset
                // to empty so the object counts as not loaded.
                m_GuiEnName = "";
            }
        }

        /// <summary>
        /// 构造函数 -- 已经存在的定性指标
        /// </summary>
        public QulGuiInfo(string ExistQulGuiEnName)
        {
            // Same load as the id constructor, but the row is matched on EnName through a
            // parameter. A null name is sent as empty text.
            m_IsNewGui = false;
            m_IsUpdated = false;
            try
            {
                // 1 查找元数据层
                string strGuiLayerChiName = ZipClassName.GetLayerFullName(EnumLayerName.QulGuiInfo);

                // 2 查询数据库
                using (SqlConnection dbconnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // If several rows of this property type share the EnName, only the first row
                    // returned is loaded.
                    string szSQL = "SELECT GuiID,ChName,EnName,GuiUnit,EffectType,PurposeType,PropertyType,DimensionType,PhysicsType,IsDirectPrewarning,GuiProcessType,InputType,IsInputVisible,IsOutputVisible,ProcessPRI,IsUsed,DefPerson,DefTime,Remark,DestineFuncName  FROM " + strGuiLayerChiName + " WHERE EnName=@EnName  AND PropertyType=" + Convert.ToInt32(EnumGuiPropertyType.定性指标).ToString();
                    SqlCommand cmd = new SqlCommand(szSQL, dbconnection);
                    cmd.Parameters.AddWithValue("@EnName", ExistQulGuiEnName ?? "");
                    dbconnection.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (!dr.Read())
                    {
                        m_GuiEnName = "";
                    }
                    else
                    {
                        m_GuiID = dr.GetInt32(0);
                        m_GuiChName = dr.GetString(1);
                        m_GuiEnName = dr.IsDBNull(2) ? "" : dr.GetString(2);
                        m_GuiUnit = dr.IsDBNull(3) ? "" : dr.GetString(3);
                        m_GuiEffectType = (EnumGuiEffectType)dr.GetInt32(4);
                        m_GuiPurposeType = (EnumGuiPurposeType)dr.GetInt32(5);
                        m_GuiPropertyType = (EnumGuiPropertyType)dr.GetInt32(6);
                        m_GuiDimensionType = (EnumGuiDimensionType)dr.GetInt32(7);
                        m_GuiPhysicsType = (EnumGuiPhysicsType)dr.GetInt32(8);
                        m_IsDirectPrewarning = dr.GetBoolean(9);
                        m_GuiProcessType = (EnumGuiProcessType)dr.GetInt32(10);
                        m_GuiInputType = (EnumGuiInputType)dr.GetInt32(11);
                        m_IsInputVisible = dr.GetBoolean(12);
                        m_IsOutputVisible = dr.IsDBNull(13) ? true : dr.GetBoolean(13);
                        m_GuiProcessPRI = dr.IsDBNull(14) ? 0 : dr.GetInt32(14);
                        m_IsUsing = dr.GetBoolean(15);
                        m_DefPerson = dr.GetString(16);
                        m_DefTime = dr.GetDateTime(17);
                        m_Remark = dr.IsDBNull(18) ? "" : dr.GetString(18);
                        if (m_GuiProcessType == EnumGuiProcessType.定性指标空间计算)
                        {
                            m_DestineFuncName = dr.GetString(19);
                        }
                        else
                        {
                            m_DestineFuncName = "";
                        }
                    }
                }
            }
            catch (Exception)
            {
                m_GuiEnName = "";
            }
        }

        /// <summary>
        /// 构造函数 -- 待创建的定性指标
        /// </summary>
        public QulGuiInfo(int NewQulGuiID,string NewQuiGuiName)
        {
            // A new indicator starts as updated so that SaveToDB will insert it. Its property type
            // is fixed so that ValidateGui's type check passes. Fields not set here keep their
            // defaults until the setters fill them.
            m_IsNewGui = true;
            m_IsUpdated = true;
            m_GuiID = NewQulGuiID;
            m_GuiEnName = NewQuiGuiName;
            m_GuiPropertyType = EnumGuiPropertyType.定性指标;
        }

        #endregion 构造函数

        #region 类型对外属性

        /// <summary>
        /// 指标ID
        /// </summary>
        public override int GuiID
        {
            get
            {
                return m_GuiID;
            }
        }

        /// <summary>
        /// 指标中文名
        /// </summary>
        public string GuiChName
        {
            get
            {
                return m_GuiChName;
            }
            // Like most setters here, it marks the object updated without checking the value.
            set
            {
                m_GuiChName = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 指标英文名
        /// </summary>
        public string GuiEnName
        {
            get
            {
                return m_GuiEnName;
            }
            // The English name is the lookup key for the name constructor and for the duplicate
            // check in SaveToDB. An empty value makes ValidateGui fail.
            set
            {
                m_GuiEnName = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 指标单位
        /// </summary>
        public string GuiUnit
        {
            get
            {
                return m_GuiUnit;
            }
            set
            {
                m_GuiUnit = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 定性指标预定义函数名称（当使用预定义函数功能时有效）
        /// </summary>
        public string DestineFuncName
        {
            get
            {
                return m_DestineFuncName;
            }
            set
            {
                // The process type must already be 定性指标空间计算, so GuiProcessType has to be set
                // before this property. Otherwise the setter throws and the old name is kept.
                if (m_GuiProcessType == EnumGuiProcessType.定性指标空间计算)
                {
                    m_DestineFuncName = value;
                    m_IsUpdated = true;
                }
                else
                {
                    throw new Exception("非空间类型的定性指标不支持预定义函数计算处理");
                }
            }
        }

        /// <summary>
        /// 指标效用类型
        /// </summary>
        public EnumGuiEffectType GuiEffectType
        {
            get
            {
                return m_GuiEffectType;
            }
            set
            {
                // The effect type can change only before the first successful save.
                if (!m_IsNewGui)
                    throw new Exception("已经存在的指标不能修改指标效用类型");
                m_GuiEffectType = value;
                // Property type and physics type are recomputed from the effect type, which is why
                // neither has a setter of its own. If the result is not 定性指标, ValidateGui refuses
                // to save.
                m_GuiPropertyType = GetPropertyTypeByEffectType(m_GuiEffectType);
                m_GuiPhysicsType = GetPhysicsTypeByEffectType(m_GuiEffectType);
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 指标用途类型
        /// </summary>
        public EnumGuiPurposeType GuiPurposeType
        {
            get
            {
                return m_GuiPurposeType;
            }
            set
            {
                // Only new indicators accept a purpose type. This setter leaves m_IsUpdated
                // unchanged; a new indicator already has it set by its constructor.
                if (!m_IsNewGui)
                    throw new Exception("已经存在的指标不能修改指标用途类型");
                m_GuiPurposeType = value;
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
        }

        /// <summary>
        /// 指标维度类型
        /// </summary>
        public EnumGuiDimensionType GuiDimensionType
        {
            get
            {
                return m_GuiDimensionType;
            }
            set
            {
                // As with the purpose type, only a new indicator accepts a dimension type, and
                // m_IsUpdated is left as it is.
                if (!m_IsNewGui)
                    throw new Exception("已经存在的指标不能修改指标维度类型");
                m_GuiDimensionType = value;
            }
        }

        /// <summary>
        /// 指标物理类型
        /// </summary>
        public EnumGuiPhysicsType GuiPhysicsType
        {
            get
            {
                return m_GuiPhysicsType;
            }
        }

        /// <summary>
        /// 指标用于直接预警
        /// </summary>
        public bool IsDirectPrewarning
        {
            get
            {
                return m_IsDirectPrewarning;
            }
            set
            {
                m_IsDirectPrewarning = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 指标处理类型
        /// </summary>
        public EnumGuiProcessType GuiProcessType
        {
            get
            {
                return m_GuiProcessType;
            }
            set
            {
                // Only 直接输入 and 定性指标空间计算 are accepted. Any other value throws before a field
                // changes.
                if (value != EnumGuiProcessType.直接输入 && value != EnumGuiProcessType.定性指标空间计算)
                    throw new Exception("定性指标处理类型只能为直接输入或预定义函数计算");
                m_GuiProcessType = value;
                // Switching to 定性指标空间计算 hides the input and forces the 下拉框 input type, which keeps
                // ValidateGui's rule for that type. Switching back to 直接输入 does not restore
                // IsInputVisible, so it must be set true again or ValidateGui returns false.
                if (value == EnumGuiProcessType.定性指标空间计算)
                {
                    m_IsInputVisible = false;
                    m_GuiInputType = EnumGuiInputType.下拉框;
                }
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 指标录入类型
        /// </summary>
        public EnumGuiInputType GuiInputType
        {
            get
            {
                return m_GuiInputType;
            }
            set
            {
                m_GuiInputType = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 指标输入可见
        /// </summary>
        public bool IsInputVisible
        {
            get
            {
                return m_IsInputVisible;
            }
            // This must end up true for 直接输入 and false for 定性指标空间计算, or ValidateGui rejects the
            // save.
            set
            {
                m_IsInputVisible = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 指标输出可见
        /// </summary>
        public bool IsOutputVisible
        {
            get
            {
                return m_IsOutputVisible;
            }
            set
            {
                m_IsOutputVisible = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 指标计算优先级
        /// </summary>
        public override int GuiProcessPRI
        {
            // Read-only. The value comes from the loaded row or from AdjustProcessPRI, which
            // SaveToDB runs before writing.
            get
            {
                return m_GuiProcessPRI;
            }
        }

        /// <summary>
        /// 指标启用状态
        /// </summary>
        public bool IsUsing
        {
            get
            {
                return m_IsUsing;
            }
            set
            {
                // For a new indicator no work-face lookup is made, so any value is accepted.
                if (m_IsNewGui)
                {
                    m_IsUsing = value;
                    m_IsUpdated = true;
                }
                else
                {
                    // Enabling is always allowed. Disabling is refused while any work face has
                    // this indicator enabled, or when the lookup fails. A null result means none
                    // were found.
                    ArrayList wfaceusing = WorkFaceUsingCurrentGui();
                    if (!value && wfaceusing != null)
                        throw new Exception("已经有工作面使用了当前指标,当前指标不能停用。如果要停用当前指标,请先在工作面指标中进行停用");
                    m_IsUsing = value;
                    m_IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// 指标定义人
        /// </summary>
        public string DefPerson
        {
            get
            {
                return m_DefPerson;
            }
            set
            {
                m_DefPerson = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 指标定义时间
        /// </summary>
        public DateTime DefTime
        {
            get
            {
                return m_DefTime;
            }
            set
            {
                // SaveToDB does not send this value; it stamps DefTime with the database's
                // GETDATE(). After a save, the in-memory value can therefore differ from the
                // stored one.
                m_DefTime = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 指标有关备注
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
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 指标是否新建类型
        /// </summary>
        public override bool IsNewGui
        {
            get
            {
                // True from the new-indicator constructor until SaveToDB changes exactly one row.
                return m_IsNewGui;
            }
        }

        /// <summary>
        /// 指标是否已有修改
        /// </summary>
        public override bool IsUpdated
        {
            get
            {
                // Raised by the setters and by the new-indicator constructor. Cleared by the
                // loading constructors and by a save that changes exactly one row.
                return m_IsUpdated;
            }
        }

        #endregion 类型对外属性

        #region 类型对外方法

        /// <summary>
        /// 提交当前定性指标信息
        /// </summary>
        public override bool SaveToDB()
        {
            // The steps run in a fixed order. The priority is derived first so the validated and
            // written ProcessPRI always matches the process type; then comes validation, then the
            // write. A validation failure returns false before any connection is opened.
            try
            {
                // 1 调整定性指标的计算优先级
                this.AdjustProcessPRI();

                if (!ValidateGui()) // 2 信息验证
                    return false;

                // 3 提取定性指标元数据层名称
                string strQulGuiLayerName = ZipClassName.GetLayerFullName(EnumLayerName.QulGuiInfo);

                using (SqlConnection dbconnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // 4 初始化数据操作变量
                    string szSQL = "";
                    // The connection must be open before BeginTransaction. Every command below is
                    // enlisted in this transaction.
                    dbconnection.Open();

                    // 5 打开数据连接并开启事务
                    SqlTransaction cmDBTran = dbconnection.BeginTransaction();

                    // 6 进行非空验证和连接约束验证
                    if (m_IsNewGui)     // 7 新建类型指标的保存
                    {
                        // The duplicate check spans every row of the layer regardless of property
                        // type, so any indicator with the same EnName blocks the insert. The throw
                        // reaches the caller through the outer catch.
                        szSQL = "SELECT GuiID FROM " + strQulGuiLayerName + " WHERE EnName=@EnName";
                        SqlCommand cmd = new SqlCommand(szSQL, dbconnection);
                        cmd.Transaction = cmDBTran;
                        cmd.Parameters.AddWithValue("@EnName", this.GuiEnName ?? "");
                        object v = cmd.ExecuteScalar();
                        // ExecuteScalar returns null when no row matches, so a non-null, non-empty
                        // value means the name is taken.
                        if (v != null && v.ToString() != "")
                            throw new Exception("英文名为'" + this.GuiEnName + "'的指标已经存在");
                        // The new id is one more than the table's highest id. For example, with a
                        // maximum of 41 the indicator is saved as 42, whatever id the constructor
                        // was given; an empty table gives 1.
                        szSQL = "SELECT ISNULL(MAX(GuiID),0)+1 FROM " + strQulGuiLayerName;
                        cmd.CommandText = szSQL;
                        v = cmd.ExecuteScalar();
                        // m_GuiID is overwritten before the insert runs, so it stays changed even
                        // if the insert later fails.
                        m_GuiID = Convert.ToInt32(v);
                        // The insert also fills CalcExpression, OuterRefType and
                        // OuterRefFieldOrGui, which this class sets to fixed values, and takes
                        // DefTime from GETDATE().
                        szSQL = "INSERT INTO " + strQulGuiLayerName + "(GuiID,ChName,EnName,GuiUnit,EffectType,PurposeType,PropertyType,DimensionType,PhysicsType,IsDirectPrewarning,GuiProcessType,InputType,IsInputVisible,IsOutputVisible,CalcExpression,OuterRefType,OuterRefFieldOrGui,DestineFuncName,ProcessPRI,IsUsed,DefPerson,DefTime,Remark) VALUES(@GuiID,@ChName,@EnName,@GuiUnit,@EffectType,@PurposeType,@PropertyType,@DimensionType,@PhysicsType,@IsDirectPrewarning,@GuiProcessType,@InputType,@IsInputVisible,@IsOutputVisible,@CalcExpression,@OuterRefType,@OuterRefFieldOrGui,@DestineFuncName,@ProcessPRI,@IsUsed,@DefPerson,GETDATE(),@Remark)";
                    }
                    else // 7 已有指标的修改
                    {
                        // The update is keyed on GuiID and rewrites every column, EnName included,
                        // without the duplicate-name check used for inserts. A GuiID with no row
                        // changes nothing, and the method returns false.
                        szSQL = "UPDATE " + strQulGuiLayerName + " SET ChName=@ChName,EnName=@EnName,GuiUnit=@GuiUnit,EffectType=@EffectType,PurposeType=@PurposeType,PropertyType=@PropertyType,DimensionType=@DimensionType,PhysicsType=@PhysicsType,IsDirectPrewarning=@IsDirectPrewarning,GuiProcessType=@GuiProcessType,InputType=@InputType,IsInputVisible=@IsInputVisible,IsOutputVisible=@IsOutputVisible,CalcExpression=@CalcExpression,OuterRefType=@OuterRefType,OuterRefFieldOrGui=@OuterRefFieldOrGui,DestineFuncName=@DestineFuncName,ProcessPRI=@ProcessPRI,IsUsed=@IsUsed,DefPerson=@DefPerson,DefTime=GETDATE(),Remark=@Remark WHERE GuiID=@GuiID";
                    }
                    // 8 信息添加到数据库
                    SqlCommand dbCommand = new SqlCommand(szSQL, dbconnection);
                    dbCommand.Transaction = cmDBTran;
                    // Both statements use the same named parameters. @GuiID supplies the inserted
                    // value in one case and the WHERE key in the other.
                    dbCommand.Parameters.Add("@GuiID", System.Data.SqlDbType.Int);
                    dbCommand.Parameters.Add("@ChName", System.Data.SqlDbType.VarChar);
                    dbCommand.Parameters.Add("@EnName", System.Data.SqlDbType.VarChar);
                    dbCommand.Parameters.Add("@GuiUnit", System.Data.SqlDbType.VarChar);
                    dbCommand.Parameters.Add("@EffectType", System.Data.SqlDbType.Int);
                    dbCommand.Parameters.Add("@PurposeType", System.Data.SqlDbType.Int);
                    dbCommand.Parameters.Add("@PropertyType", System.Data.SqlDbType.Int);
                    dbCommand.Parameters.Add("@DimensionType", System.Data.SqlDbType.Int);
                    dbCommand.Parameters.Add("@PhysicsType", System.Data.SqlDbType.Int);
                    dbCommand.Parameters.Add("@IsDirectPrewarning", System.Data.SqlDbType.Bit);
                    dbCommand.Parameters.Add("@GuiProcessType", System.Data.SqlDbType.Int);
                    dbCommand.Parameters.Add("@InputType", System.Data.SqlDbType.Int);
                    dbCommand.Parameters.Add("@IsInputVisible", System.Data.SqlDbType.Bit);
                    dbCommand.Parameters.Add("@IsOutputVisible", System.Data.SqlDbType.Bit);
                    dbCommand.Parameters.Add("@CalcExpression", System.Data.SqlDbType.VarChar);
                    dbCommand.Parameters.Add("@OuterRefType", System.Data.SqlDbType.Int);
                    dbCommand.Parameters.Add("@OuterRefFieldOrGui", System.Data.SqlDbType.VarChar);
                    dbCommand.Parameters.Add("@DestineFuncName", System.Data.SqlDbType.VarChar);
                    dbCommand.Parameters.Add("@ProcessPRI", System.Data.SqlDbType.Int);
                    dbCommand.Parameters.Add("@IsUsed", System.Data.SqlDbType.Bit);
                    dbCommand.Parameters.Add("@DefPerson", System.Data.SqlDbType.VarChar);
                    dbCommand.Parameters.Add("@Remark", System.Data.SqlDbType.VarChar);

                    dbCommand.Parameters["@GuiID"].Value = m_GuiID;
                    dbCommand.Parameters["@ChName"].Value = m_GuiChName;
                    dbCommand.Parameters["@EnName"].Value = m_GuiEnName;
                    dbCommand.Parameters["@GuiUnit"].Value = m_GuiUnit;
                    dbCommand.Parameters["@EffectType"].Value = Convert.ToInt32(m_GuiEffectType);
                    dbCommand.Parameters["@PurposeType"].Value = Convert.ToInt32(m_GuiPurposeType);
                    dbCommand.Parameters["@PropertyType"].Value = Convert.ToInt32(m_GuiPropertyType);
                    dbCommand.Parameters["@DimensionType"].Value = Convert.ToInt32(m_GuiDimensionType);
                    dbCommand.Parameters["@PhysicsType"].Value = Convert.ToInt32(m_GuiPhysicsType);
                    dbCommand.Parameters["@IsDirectPrewarning"].Value = m_IsDirectPrewarning;
                    dbCommand.Parameters["@GuiProcessType"].Value = Convert.ToInt32(m_GuiProcessType);
                    dbCommand.Parameters["@InputType"].Value = Convert.ToInt32(m_GuiInputType);
                    dbCommand.Parameters["@IsInputVisible"].Value = m_IsInputVisible;
                    dbCommand.Parameters["@IsOutputVisible"].Value = m_IsOutputVisible;
                    // This class does not model these three columns. They are written as empty
                    // text or NULL every time, so an update clears whatever they held.
                    dbCommand.Parameters["@CalcExpression"].Value = "";
                    dbCommand.Parameters["@OuterRefType"].Value = System.DBNull.Value;
                    dbCommand.Parameters["@OuterRefFieldOrGui"].Value = "";
                    // Only the 定性指标空间计算 type stores a function name; every other type stores empty
                    // text.
                    if (m_GuiProcessType == EnumGuiProcessType.定性指标空间计算)
                    {
                        dbCommand.Parameters["@DestineFuncName"].Value = m_DestineFuncName;
                    }
                    else
                    {
                        dbCommand.Parameters["@DestineFuncName"].Value = "";
                    }
                    dbCommand.Parameters["@ProcessPRI"].Value = m_GuiProcessPRI;
                    dbCommand.Parameters["@IsUsed"].Value = m_IsUsing;
                    dbCommand.Parameters["@DefPerson"].Value = m_DefPerson;
                    dbCommand.Parameters["@Remark"].Value = m_Remark;
                    // 9 保存对数据库的修改
                    int InsertNum = dbCommand.ExecuteNonQuery();
                    // The commit happens before the row-count check. A statement that changed zero
                    // rows is still committed, and the method then returns false with both flags
                    // unchanged.
                    cmDBTran.Commit();

                    // Exactly one affected row counts as success. Only then does the object become
                    // an existing, unchanged indicator, after which the setters that require a new
                    // indicator throw.
                    if (InsertNum == 1)
                    {
                        m_IsNewGui = false;
                        m_IsUpdated = false;
                        return true;
                    }
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                // Every exception goes on to the caller, so SaveToDB reports problems by throwing
                // as well as by returning false.
                throw ex;
            }
        }

        /// <summary>
        /// 信息验证（只是非空验证，其他验证业务逻辑不同放在各自的信息维护模块中）
        /// </summary>
        public bool ValidateGui()
        {
            // Checks object state only, with no database access: a non-empty EnName, property type
            // 定性指标, and the visibility and function-name rules for each process type.
            try
            {
                // A null EnName does not equal empty text, so it passes this check.
                if (m_GuiEnName == "")
                    return false;
                if (m_GuiPropertyType != EnumGuiPropertyType.定性指标)
                    return false;
                // A 直接输入 indicator must show its input. A 定性指标空间计算 indicator needs a function name
                // and hidden input. Any other process type passes with no further check.
                if (m_GuiProcessType == EnumGuiProcessType.直接输入)
                {
                    if (IsInputVisible == false)
                        return false;
                }
                else
                {
                    if (m_GuiProcessType == EnumGuiProcessType.定性指标空间计算)
                    {
                        if (m_DestineFuncName == "")
                            return false;
                        if (IsInputVisible == true)
                            return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // An exception here is reported as invalid rather than thrown.
                return false;
            }
        }

        /// <summary>
        /// 检查是否有工作面正在使用当前指标
        /// </summary>
        public ArrayList WorkFaceUsingCurrentGui()
        {
            try
            {
                // 1 查找工作面定性指标层
                string strFaceQulGuiName = ZipClassName.GetLayerFullName(EnumLayerName.WorkFaceQulGuiInfo);

                // 2 查询数据库
                using (SqlConnection dbconnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // Lists the distinct work faces whose row for this GuiID has IsUsed=1, so a
                    // face with several such rows appears once. The id held in memory is the one
                    // queried.
                    string szSQL = "SELECT DISTINCT FaceID FROM " + strFaceQulGuiName + " WHERE GuiID=" + m_GuiID.ToString() + " AND IsUsed=1";
                    SqlCommand cmd = new SqlCommand(szSQL, dbconnection);
                    dbconnection.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    ArrayList FaceIDList = new ArrayList();
                    while (dr.Read())
                    {
                        // FaceID is read as a string, so a non-text FaceID column would throw here
                        // and the error would reach the caller.
                        FaceIDList.Add(dr.GetString(0));
                    }
                    // An empty result becomes null rather than an empty list, and null is what the
                    // IsUsing setter tests for.
                    if (FaceIDList.Count > 0)
                        return FaceIDList;
                    else
                        return null;
                }
            }
            catch (Exception)
            {
                // Errors are rethrown unchanged, so the IsUsing setter fails with the database
                // error instead of applying the change.
                throw;
            }
        }

        /// <summary>
        /// 调整更新指标的算优先级
        /// </summary>
        public bool AdjustProcessPRI()
        {
            // 直接输入 gets priority 0 and every other process type gets 1. The method always returns
            // true.
            if (m_GuiProcessType == EnumGuiProcessType.直接输入)
                m_GuiProcessPRI = 0;
            else
                m_GuiProcessPRI = 1;
            return true;
        }

        /// <summary>
        /// 当前属性所有取值
        /// </summary>
        public List<QulGuiValueInfo> CurGuiValueValueInfo
        {
            get
            {
                return m_AllValueInfo;
            }
            set
            {
                // The caller's list reference is stored itself, so later changes to that list show
                // here. Assigning marks the object updated, even though the list is never saved.
                m_AllValueInfo = value;
                m_IsUpdated = true;
            }
        }

        /// <summary>
        /// 检查输入比值根据输出值计算比例
        /// </summary>
        /// <param name="dblInputNum">比值值</param>
        /// <returns>对应的比例</returns>
        public int GetProportionBaseOnInputNum(double dblInputNum)
        {
            // Reads every QulExpression and QulValue row for this GuiID. It returns the QulValue
            // of the first row, in reader order, whose expression covers the input. When nothing
            // matches or anything fails it returns 0, which is the same as a stored QulValue of 0.
            string strQulValSQL = "Select QulExpression ,QulValue From " + ZipClassName.GetLayerFullName(EnumLayerName.QulGuiScoreProportionTable) + " Where GuiID=" + m_GuiID;
            try
            {
                using (SqlConnection connQulValDBConn=new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    connQulValDBConn.Open();
                    SqlCommand cmdQulVal = new SqlCommand(strQulValSQL, connQulValDBConn);
                    SqlDataReader readerQulVal = cmdQulVal.ExecuteReader();
                    while (readerQulVal.Read())
                    {
                        string strAllGuiQulValues = readerQulVal[0].ToString();
                        // The expression is split on the letter x. In one form nothing comes
                        // before x: "x>5" gives the parts "" and ">5". In the other form bounds
                        // stand on both sides: "10>=x>=5" gives "10>=" and ">=5".
                        string[] strSplitGui = strAllGuiQulValues.Split('x');
                        if (strSplitGui[0] == "")
                        {
                            // In the single-bound form, the first character of the second part is
                            // the operator and the rest is the number. For "x>5", an input of 6
                            // matches and 5 does not. Operators other than > and < never match.
                            double dblAllOutputBigNumber = Convert.ToDouble(strSplitGui[1].Substring(1));
                            string strOutePutBigChar = strSplitGui[1].Substring(0, 1);
                            if (strOutePutBigChar == ">")
                            {
                                if (dblInputNum > dblAllOutputBigNumber)
                                    return Convert.ToInt32(readerQulVal[1]);
                            }
                            else if (strOutePutBigChar == "<")
                            {
                                if (dblInputNum < dblAllOutputBigNumber)
                                    return Convert.ToInt32(readerQulVal[1]);
                            }
                        }
                        else
                        {
                            // In the two-bound form, the last two characters of the first part and
                            // the first two of the second are dropped unread. So "10>=" yields 10
                            // and ">=5" yields 5. Both bounds are inclusive whatever operators
                            // were written, so 5, 7 and 10 all match.
                            double dblOutPutNumberBig = Convert.ToDouble(strSplitGui[0].Substring(0, strSplitGui[0].Length - 2));
                            double dblOutPutNumberSmall = Convert.ToDouble(strSplitGui[1].Substring(2));
                            if (dblOutPutNumberBig >= dblInputNum && dblInputNum >= dblOutPutNumberSmall)
                            {
                                return Convert.ToInt32(readerQulVal[1]);
                            }
                        }
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                // A malformed expression ends the whole search with 0, even if a later row would
                // match. Examples are non-numeric text, or a part too short for the characters the
                // parsing drops.
                return 0;
            }
        }

        /// <summary>
        /// 获得定性指标的等级-比值关系
        /// </summary>
        /// <param name="CurQulGuiInfo">定性指标对象</param>
        /// <returns>等级-取值关系</returns>
        public static System.Collections.Generic.SortedList<EnumQulGuiScore, string> GetQulGuiValueList(QulGuiInfo CurQulGuiInfo)
        {
            // Builds a map from score level to QulName for the indicator's GuiID. SortedList keeps
            // it ordered by the enum's numeric value.
            System.Collections.Generic.SortedList<EnumQulGuiScore, string> rtnQulGuiValueList = new System.Collections.Generic.SortedList<EnumQulGuiScore, string>();
            try
            {
                using (SqlConnection cnWFPDBConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string strWFSQL = "SELECT QulValue,QulName FROM " + ZipClassName.GetLayerFullName(EnumLayerName.QulGuiScoreProportionTable) + " WHERE GuiID=" + CurQulGuiInfo.GuiID.ToString();

                    SqlCommand cmdWF = new SqlCommand(strWFSQL, cnWFPDBConnection);
                    cnWFPDBConnection.Open();
                    SqlDataReader drWFConDBConnection = cmdWF.ExecuteReader();
                    while (drWFConDBConnection.Read())
                    {

                        int intQulV = drWFConDBConnection.GetInt32(0);
                        // Only QulValue 0, 1 and 2 are kept; any other value is skipped rather
                        // than cast.
                        if (!(intQulV < 0 || intQulV >= 3))
                        {
                            EnumQulGuiScore tempQulValueEnum = (EnumQulGuiScore)intQulV;
                            string strQulName = drWFConDBConnection.GetString(1);
                            // When several rows share a level, the first row read wins.
                            if (!rtnQulGuiValueList.ContainsKey(tempQulValueEnum))
                                rtnQulGuiValueList.Add(tempQulValueEnum, strQulName);
                        }
                    }
                }
                return rtnQulGuiValueList;
            }
            catch (Exception ex)
            {
                // On any error the entries gathered so far are returned, including an empty list
                // for a null argument. An empty or short list therefore does not show whether a
                // failure occurred.
                return rtnQulGuiValueList;
            }
        }

        /// <summary>
        /// 获得定性指标的等级-比值关系
        /// </summary>
        /// <param name="ExistsQulGuiID">定性指标对象ID</param>
        /// <returns>等级-取值关系</returns>
        public static System.Collections.Generic.SortedList<EnumQulGuiScore, string> GetQulGuiValueList(int ExistsQulGuiID)
        {
            // Same as the overload above, but keyed on a bare id, so no object has to be loaded
            // first.
            System.Collections.Generic.SortedList<EnumQulGuiScore, string> rtnQulGuiValueList = new System.Collections.Generic.SortedList<EnumQulGuiScore, string>();
            try
            {
                using (SqlConnection cnWFPDBConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string strWFSQL = "SELECT QulValue,QulName FROM " + ZipClassName.GetLayerFullName(EnumLayerName.QulGuiScoreProportionTable) + " WHERE GuiID=" + ExistsQulGuiID.ToString();

                    SqlCommand cmdWF = new SqlCommand(strWFSQL, cnWFPDBConnection);
                    cnWFPDBConnection.Open();
                    SqlDataReader drWFConDBConnection = cmdWF.ExecuteReader();
                    while (drWFConDBConnection.Read())
                    {
                        int intQulV = drWFConDBConnection.GetInt32(0);
                        if (!(intQulV < 0 || intQulV >= 3))
                        {
                            EnumQulGuiScore tempQulValueEnum = (EnumQulGuiScore)intQulV;
                            string strQulName = drWFConDBConnection.GetString(1);
                            if (!rtnQulGuiValueList.ContainsKey(tempQulValueEnum))
                                rtnQulGuiValueList.Add(tempQulValueEnum, strQulName);
                        }
                    }
                }
                return rtnQulGuiValueList;
            }
            catch (Exception ex)
            {
                // As above, errors yield whatever was gathered before the failure.
                return rtnQulGuiValueList;
            }
        }

        #endregion 类型对外方法

    }
}
