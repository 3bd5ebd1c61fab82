/*
 * Loads, edits, checks and saves one quantitative indicator, a row of the indicator table whose
 * PropertyType is emQunGui. The two loading constructors fill the fields from that row, and the
 * parameterless one starts a new record. Setters lock identity fields on existing records and set
 * m_IsUpdated, and the SetGuiProcessProperty overloads switch the process type and clear the
 * fields that belong to the other types. SaveToDB runs in a fixed order: for emConverge it first
 * parses the expression into the parameter list, then AdjustProcessPRI derives the priority from
 * the indicators it depends on, then ValidateGui checks required fields, and only then does it
 * insert or update inside a transaction. Static helpers list candidate reference fields and
 * parameter indicators, check a custom expression against the table, and test-evaluate expressions
 * by putting random numbers in place of names and evaluating the result with a DataTable column
 * expression.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.WFPCommon;
using IXVOTEC.MSRP.ZipName;

namespace IXVOTEC.MSRP.WFPCommon
{
    //定量指标
    public class QunGuiInfo :  WFPGuiBaseInfo
    {
        /// <summary>
        /// How this indicator takes its value from outside. The loading constructors read it from
        /// the row only for emOuterRefGet, and the other SetGuiProcessProperty overloads reset it
        /// to emNoRef. AdjustProcessPRI gives emArgument priority 2 and treats every other kind as
        /// a reference to another indicator.
        /// </summary>
        private EnumGuiValueOuterRefType    m_OuterRefType;         //外部引用方式
        /// <summary>
        /// The target of the outer reference. Its meaning depends on m_OuterRefType: a field or
        /// argument name, or the English name of another indicator. It has no initializer, so it
        /// stays null until a load or a setter assigns it, and SaveToDB writes "" in place of null.
        /// </summary>
        private string                      m_OuterRefFieldOrGui;   //外部引用的指标英文名
        /// <summary>
        /// Expression text for emConverge indicators. Parameter names in it are letter or
        /// underscore words, and calls to the allowed aggregate functions wrap a single name in
        /// parentheses.
        /// </summary>
        private string                      m_CalcExpression = "";  //指标计算表达式
        /// <summary>
        /// Comma-separated parameter names taken from m_CalcExpression, with no leading or trailing
        /// comma, for example "_A,_B". SaveToDB rebuilds it before every save, and AdjustProcessPRI
        /// and GetParamConvertFuncSet split it on commas.
        /// </summary>
        private string                      m_ExpressionParamGuis = ""; //指标计算表达式参与运算的指标

        //已经存在定量指标的初始化
        public QunGuiInfo(int ExistQunGuiID)
        {
            // A loaded record starts as not new and not updated, so SaveToDB will issue an UPDATE
            // unless a setter has changed something. An empty m_GuiEnName after construction is
            // the only sign that the row was not found or could not be read, and callers such as
            // AdjustProcessPRI and GetAllowParamGuiByGui test for it.
            m_IsNewGui = false;
            m_IsUpdated = false;
            try
            {
                // The physical table name is resolved at run time through ZipClassName instead of
                // being written into the SQL.
                string QunGuiTable = ZipClassName.GetLayerFullName(EnumLayerName.emGuiTable);
                using (SqlConnection conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // The reader below reads columns by position, so indexes 0 to 23 must follow
                    // this column order exactly. Adding or moving a column means shifting every
                    // GetXxx index after it.
                    string strSQL = "SELECT GuiID,ChName,EnName,GuiUnit,EffectType,PurposeType,PropertyType,DimensionType,PhysicsType,IsDirectPrewarning,"
                        + "GuiProcessType,InputType,IsInputVisible,IsOutputVisible,CalcExpression,ExpressionParamGuis,OuterRefType,OuterRefFieldOrGui,"
                        + "DestineFuncName,ProcessPRI,IsUsed,DefPerson,DefTime,Remark  FROM " + QunGuiTable
                        + " WHERE GuiID=" + ExistQunGuiID.ToString()
                        + " AND PropertyType=" + Convert.ToInt32(EnumGuiPropertyType.emQunGui).ToString();
                    SqlCommand cmd = new SqlCommand(strSQL, conn);
                    conn.Open();
                    SqlDataReader reader = cmd.ExecuteReader();
                    // Only the first row is read. Because the WHERE clause also filters on
                    // PropertyType, an indicator with this ID that is not quantitative counts as
                    // not found.
                    if (!reader.Read())
                    {
                        m_GuiEnName = "";
                    }
                    else
                    {
                        // GetInt32, GetString, GetBoolean and GetDateTime throw on a NULL column.
                        // The catch below then clears only m_GuiEnName, so fields assigned before
                        // the NULL column keep their values while the object reports itself as not
                        // found.
                        m_GuiID = reader.GetInt32(0);
                        m_GuiChName = reader.GetString(1);
                        m_GuiEnName = reader.IsDBNull(2) ? "" : reader.GetString(2);
                        m_GuiUnit = reader.IsDBNull(3) ? "" : reader.GetString(3);
                        m_GuiEffectType = (EnumGuiEffectType)reader.GetInt32(4);
                        m_GuiPurposeType = (EnumGuiPurposeType)reader.GetInt32(5);
                        m_GuiPropertyType = (EnumGuiPropertyType)reader.GetInt32(6);
                        m_GuiDimensionType = (EnumGuiDimensionType)reader.GetInt32(7);
                        m_GuiPhysicsType = (EnumGuiPhysicsType)reader.GetInt32(8);
                        m_IsDirectPrewarning = reader.GetBoolean(9);
                        m_GuiProcessType = (EnumGuiProcessType)reader.GetInt32(10);
                        m_GuiInputType = (EnumGuiInputType)reader.GetInt32(11);
                        // Only the columns that belong to the stored process type are read, and
                        // the others keep their field initializers or defaults. An unknown process
                        // type value throws, and the catch turns that into the not-found state.
                        if (m_GuiProcessType == EnumGuiProcessType.emDirectGet)
                        {
                            // Direct entry is the only type whose input visibility comes from the
                            // row. Every other type is forced to false, which matches the input
                            // rules that ValidateGui enforces.
                            m_IsInputVisible = reader.GetBoolean(12);
                        }
                        else if (m_GuiProcessType == EnumGuiProcessType.emConverge)
                        {
                            m_IsInputVisible = false;
                            m_CalcExpression = reader.GetString(14);
                            m_ExpressionParamGuis = reader.IsDBNull(15) ? "" : reader.GetString(15);
                        }
                        else if (m_GuiProcessType == EnumGuiProcessType.emOuterRefGet)
                        {
                            m_IsInputVisible = false;
                            // A NULL OuterRefType is read as emNoRef.
                            m_OuterRefType = reader.IsDBNull(16) ? EnumGuiValueOuterRefType.emNoRef : (EnumGuiValueOuterRefType)reader.GetInt32(16);
                            m_OuterRefFieldOrGui = reader.IsDBNull(17) ? "" : reader.GetString(17);
                        }
                        else if (m_GuiProcessType == EnumGuiProcessType.emPredefFunc)
                        {
                            m_IsInputVisible = false;
                            m_DestineFuncName = reader.IsDBNull(18) ? "" : reader.GetString(18);
                        }
                        else if (m_GuiProcessType == EnumGuiProcessType.emKjReceiveWrite)
                        {
                            m_IsInputVisible = false;
                            // Values written by the monitoring system have no outer reference, so
                            // the reference kind is fixed to emNoRef whatever the row holds.
                            m_OuterRefType = EnumGuiValueOuterRefType.emNoRef;
                        }
                        else
                        {
                            throw (new Exception("指标处理类型错误"));
                        }
                        // These columns are read for every process type. A NULL IsOutputVisible
                        // counts as visible, and a NULL ProcessPRI counts as 0, the lowest
                        // priority.
                        m_IsOutputVisible = reader.IsDBNull(13) ? true : reader.GetBoolean(13);
                        m_GuiProcessPRI = reader.IsDBNull(19) ? 0 : reader.GetInt32(19);
                        m_IsUsing = reader.GetBoolean(20);
                        m_DefPerson = reader.GetString(21);
                        m_DefTime = reader.GetDateTime(22);
                        m_Remark = reader.IsDBNull(23) ? "" : reader.GetString(23);
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, including connection errors, is absorbed here. The caller sees
                // only an empty English name and gets no exception.
                m_GuiEnName = "";
            }
        }

        /// <summary>
        /// Same load as the ID constructor, but the row is selected by English name through a
        /// parameter, and a null name is sent as "". AdjustProcessPRI uses this form to load the
        /// indicators that an expression or an outer reference names. Only emQunGui rows match, so
        /// a name that belongs to an indicator of another property type comes back as not found.
        /// </summary>
        public QunGuiInfo(string ExistQunGuiEnName)
        {
            m_IsNewGui = false;
            m_IsUpdated = false;
            try
            {
                string QunGuiTable = ZipClassName.GetLayerFullName(EnumLayerName.emGuiTable);
                using (SqlConnection conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string strSQL = "SELECT GuiID,ChName,EnName,GuiUnit,EffectType,PurposeType,PropertyType,DimensionType,PhysicsType,IsDirectPrewarning,"
                        + "GuiProcessType,InputType,IsInputVisible,IsOutputVisible,CalcExpression,ExpressionParamGuis,OuterRefType,OuterRefFieldOrGui,"
                        + "DestineFuncName,ProcessPRI,IsUsed,DefPerson,DefTime,Remark  FROM " + QunGuiTable
                        + " WHERE EnName=@EnName "
                        + " AND PropertyType=" + Convert.ToInt32(EnumGuiPropertyType.emQunGui).ToString();
                    SqlCommand cmd = new SqlCommand(strSQL, conn);
                    // The name goes in as a parameter, not concatenated text, so names taken from
                    // user-entered expressions are compared as plain values.
                    cmd.Parameters.AddWithValue("@EnName", ExistQunGuiEnName ?? "");
                    conn.Open();
                    SqlDataReader reader = cmd.ExecuteReader();
                    if (!reader.Read())
                    {
                        m_GuiEnName = "";
                    }
                    else
                    {
                        m_GuiID = reader.GetInt32(0);
                        m_GuiChName = reader.GetString(1);
                        m_GuiEnName = reader.IsDBNull(2) ? "" : reader.GetString(2);
                        m_GuiUnit = reader.IsDBNull(3) ? "" : reader.GetString(3);
                        m_GuiEffectType = (EnumGuiEffectType)reader.GetInt32(4);
                        m_GuiPurposeType = (EnumGuiPurposeType)reader.GetInt32(5);
                        m_GuiPropertyType = (EnumGuiPropertyType)reader.GetInt32(6);
                        m_GuiDimensionType = (EnumGuiDimensionType)reader.GetInt32(7);
                        m_GuiPhysicsType = (EnumGuiPhysicsType)reader.GetInt32(8);
                        m_IsDirectPrewarning = reader.GetBoolean(9);
                        m_GuiProcessType = (EnumGuiProcessType)reader.GetInt32(10);
                        m_GuiInputType = (EnumGuiInputType)reader.GetInt32(11);
                        if (m_GuiProcessType == EnumGuiProcessType.emDirectGet)
                        {
                            m_IsInputVisible = reader.GetBoolean(12);
                        }
                        else if (m_GuiProcessType == EnumGuiProcessType.emConverge)
                        {
                            m_IsInputVisible = false;
                            m_CalcExpression = reader.GetString(14);
                            m_ExpressionParamGuis = reader.IsDBNull(15) ? "" : reader.GetString(15);
                        }
                        else if (m_GuiProcessType == EnumGuiProcessType.emOuterRefGet)
                        {
                            m_IsInputVisible = false;
                            m_OuterRefType = reader.IsDBNull(16) ? EnumGuiValueOuterRefType.emNoRef : (EnumGuiValueOuterRefType)reader.GetInt32(16);
                            m_OuterRefFieldOrGui = reader.IsDBNull(17) ? "" : reader.GetString(17);
                        }
                        else if (m_GuiProcessType == EnumGuiProcessType.emPredefFunc)
                        {
                            m_IsInputVisible = false;
                            m_DestineFuncName = reader.IsDBNull(18) ? "" : reader.GetString(18);
                        }
                        else if (m_GuiProcessType == EnumGuiProcessType.emKjReceiveWrite)
                        {
                            m_IsInputVisible = false;
                            m_OuterRefType = EnumGuiValueOuterRefType.emNoRef;
                        }
                        else
                        {
                            throw (new Exception("指标处理类型错误"));
                        }
                        m_IsOutputVisible = reader.IsDBNull(13) ? true : reader.GetBoolean(13);
                        m_GuiProcessPRI = reader.IsDBNull(19) ? 0 : reader.GetInt32(19);
                        m_IsUsing = reader.GetBoolean(20);
                        m_DefPerson = reader.GetString(21);
                        m_DefTime = reader.GetDateTime(22);
                        m_Remark = reader.IsDBNull(23) ? "" : reader.GetString(23);
                    }
                }
            }
            catch (Exception e)
            {
                m_GuiEnName = "";
            }
        }

        //新定义定量指标的初始化
        public QunGuiInfo()
        {
            // Both flags start true, so SaveToDB takes the INSERT branch and the setters for the
            // English name, effect, purpose, dimension and process types are allowed. The property
            // type is fixed to quantitative here, but the GuiDimensionType setter can later
            // recalculate it.
            m_IsNewGui = true;
            m_IsUpdated = true;
            m_GuiPropertyType =  EnumGuiPropertyType.emQunGui;

            //获取新的指标的ID号
            m_GuiID = DatabaseUtil.GetMaxRecordID(EnumLayerName.emGuiTable, "GuiID");
        }

        //指标ID号
        public override int GuiID
        {
            get 
            {
                return m_GuiID;
            }
        }

        //指标中文名称
        public string GuiChName
        {
            get
            {
                return m_GuiChName;
            }
            set
            {
                // Plain setters like this one set m_IsUpdated so that IsUpdated tells callers
                // there are unsaved changes. The flag is cleared only by a successful SaveToDB.
                m_GuiChName = value;
                m_IsUpdated = true;
            }
        }

        //指标英文名称
        public string GuiEnName
        {
            get
            {
                return m_GuiEnName;
            }
            set
            {
                // The English name is the key that other indicators use in expressions and outer
                // references, so it can be set only before the first save. SaveToDB then refuses a
                // name already in the table.
                if (m_IsNewGui == false)
                {
                    throw (new Exception("已经存在的指标不能修改指标英文名称"));
                }
                m_GuiEnName = value;
            }
        }

        //指标单位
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

        //指标效用类型
        public EnumGuiEffectType GuiEffectType
        {
            get
            {
                return m_GuiEffectType;
            }
            set
            {
                // Locked after the first save. The GuiDimensionType setter reads this value to
                // derive the property and physics types, so a new indicator needs its effect type
                // set before its dimension.
                if (m_IsNewGui == false)
                {
                    throw (new Exception("已经存在的指标不能修改指标效用类型"));
                }
                m_GuiEffectType = value;
            }
        }

        //指标用途类型
        public EnumGuiPurposeType GuiPurposeType
        {
            get
            {
                return m_GuiPurposeType;
            }
            set
            {
                if (m_IsNewGui == false)
                {
                    throw (new Exception("已经存在的指标不能修改指标用途类型"));
                }
                m_GuiPurposeType = value;
            }
        }

        //指标属性类型
        public EnumGuiPropertyType GuiPropertyType
        {
            get
            {
                return m_GuiPropertyType;
            }
        }

        //指标空间维度类型
        public EnumGuiDimensionType GuiDimensionType
        {
            get
            {
                return m_GuiDimensionType;
            }
            set
            {
                // Beyond storing the dimension, this also recalculates m_GuiPropertyType and
                // m_GuiPhysicsType from the current m_GuiEffectType. If the derived property type
                // is not emQunGui, ValidateGui later rejects the save.
                if (m_IsNewGui == false)
                {
                    throw (new Exception("已经存在的指标不能修改指标维度类型"));
                }
                m_GuiDimensionType = value;
                m_GuiPropertyType = GetPropertyTypeByEffectType(m_GuiEffectType);
                m_GuiPhysicsType = GetPhysicsTypeByEffectType(m_GuiEffectType);
                m_IsUpdated = true;
            }
        }

        //自然属性作用类型
        public EnumGuiPhysicsType GuiPhysicsType
        {
            get
            {
                return m_GuiPhysicsType;
            }
        }

        //是否直接预警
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

        public EnumGuiProcessType GuiProcessType
        {
            get
            {
                return m_GuiProcessType;
            }
            set
            {
                // Changing the process type here does not clear the fields of the previous type.
                // The SetGuiProcessProperty overloads switch the type and reset those fields
                // together.
                if (m_IsNewGui == false)
                {
                    throw (new Exception("已经存在的指标不能修改指标处理类型"));
                }
                m_GuiProcessType = value;
            }
        }

        public EnumGuiInputType GuiInputType
        {
            get
            {
                return m_GuiInputType;
            }
            set
            {
                if (m_IsNewGui == false)
                {
                    // The input type follows the same rule as the process type: it is fixed once
                    // the indicator exists in the table.
                    throw (new Exception("已经存在的指标不能修改指标处理类型"));
                }
                m_GuiInputType = value;
            }
        }

        //在界面上是否允许输入
        public bool IsInputVisible
        {
            get
            {
                return m_IsInputVisible;
            }
            set
            {
                // ValidateGui requires true for emDirectGet and false for every other process
                // type. This setter does not change m_IsUpdated.
                m_IsInputVisible = value;
            }
        }

        //在界面上是否允许输出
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

        //获取处理优先级编码
        public override int GuiProcessPRI
        {
            get 
            { 
                // Read-only. The value comes from the loaded row or from AdjustProcessPRI, which
                // SaveToDB calls before writing.
                return m_GuiProcessPRI; 
            }
        }

        //是否被使用
        public bool IsUsing
        {
            get
            {
                return m_IsUsing;
            }
            set
            {
                // For an existing indicator, switching it off is refused while a work face uses it
                // with IsUsed=1. When its query fails, WorkFaceUsingCurrentGui throws, and the
                // change is refused.
                if (m_IsNewGui == true)
                {
                    m_IsUsing = value;
                    m_IsUpdated = true;
                }
                else
                {
                    // The work-face lookup runs on every change to an existing indicator, even
                    // when value is true, but its result matters only when value is false.
                    ArrayList FaceArray = WorkFaceUsingCurrentGui();
                    if (!value && FaceArray != null)
                    {
                        throw (new Exception("已经有工作面使用了当前指标,当前指标不能停用。如果要停用当前指标,请先在工作面指标中进行停用"));
                    }
                    else
                    {
                        m_IsUsing = value;
                        m_IsUpdated = true;
                    }
                }
            }
        }

        //定义人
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

        //定义时间
        public DateTime DefTime
        {
            get
            {
                return m_DefTime;
            }
            set
            {
                m_DefTime = value;
                m_IsUpdated = true;
            }
        }

        //备注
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

        //是不是新指标
        public override bool IsNewGui
        {
            get
            {
                return m_IsNewGui;
            }
        }

        //有没有被修改过
        public override bool IsUpdated
        {
            get
            {
                // True for new objects and after any tracked setter. A successful SaveToDB resets
                // it to false.
                return m_IsUpdated;
            }
        }

        //将指标保存到数据库
        public override bool SaveToDB()
        {
            // Exceptions from parsing, ValidateGui or the database all propagate to the caller. It
            // returns false only when AdjustProcessPRI fails or the write affects a number of rows
            // other than one. On success the object becomes an existing, unchanged record.
            try
            {
                if (m_GuiProcessType == EnumGuiProcessType.emConverge)
                {
                    //通过动态建模技术得到表达式中的参数
                    Hashtable ParamsInfoTable = new Hashtable();
                    ArrayList InvalidFuncArray = new ArrayList();
                    // The names of the allowed aggregate functions are the keys of
                    // WFPDataType.CAllowConvergeFunc. ValidateAndCheckExpression needs them to
                    // tell a function call apart from a parameter name.
                    string[] ConvergeFunc = new string[WFPDataType.CAllowConvergeFunc.Keys.Count];
                    WFPDataType.CAllowConvergeFunc.Keys.CopyTo(ConvergeFunc,0);
                    // The boolean result is not used here. ValidateGui checks the expression again
                    // through ValidateCustomFuncExpression, and that is what reports an expression
                    // that cannot be evaluated.
                    ValidateAndCheckExpression(CalcExpression, ConvergeFunc, out ParamsInfoTable, out InvalidFuncArray);

                    //得到指标的参数列表
                    m_ExpressionParamGuis = "";
                    string[] strPrarmArray = new string[ParamsInfoTable.Count];
                    ParamsInfoTable.Keys.CopyTo(strPrarmArray,0);
                    // Builds the list with a leading comma that is cut off after the loop. Keys _A
                    // and _B give ",_A,_B" and then "_A,_B". The order follows Hashtable
                    // enumeration, not the order of appearance in the expression.
                    for (int i = 0; i < strPrarmArray.Length; i++)
                    {
                        m_ExpressionParamGuis += "," + strPrarmArray[i];
                    }
                    // An expression with no parameter names at all, such as "1+2", leaves the list
                    // empty and cannot be saved as an emConverge indicator.
                    if (m_ExpressionParamGuis.Length == 0)
                    {
                        throw new Exception("标计算表达式表达式出错");
                    }
                    m_ExpressionParamGuis = m_ExpressionParamGuis.Substring(1, m_ExpressionParamGuis.Length - 1);
                }

                // On failure this returns false, and the save stops after validation.
                bool pri = AdjustProcessPRI();
                // ValidateGui either returns true or throws one exception that carries every
                // collected message. So a validation failure reaches the caller as an exception,
                // while a priority failure comes back as false.
                bool validate = ValidateGui();
                if (validate == false || pri == false)
                {
                    return false;
                }

                string strTableName = ZipClassName.GetLayerFullName(EnumLayerName.emGuiTable);
                using (SqlConnection conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string strSQL = "";
                    conn.Open();
                    // The duplicate check, the ID read and the write share one transaction. If
                    // anything throws before Commit, disposing the connection at the end of the
                    // using block rolls the transaction back.
                    SqlTransaction SQLTran = conn.BeginTransaction();
                    if (m_IsNewGui == true)
                    {
                        //首先检查有没有相同的英文名存在
                        strSQL = "SELECT GuiID FROM " + strTableName + " WHERE EnName=@EnName";
                        SqlCommand cmd = new SqlCommand(strSQL, conn);
                        cmd.Transaction = SQLTran;
                        cmd.Parameters.AddWithValue("@EnName", GuiEnName ?? "");
                        // There is no PropertyType filter, so the English name must be unique
                        // across all indicators in the table, not only quantitative ones.
                        object obj = cmd.ExecuteScalar();
                        if (obj != null && obj.ToString() != "")
                        {
                            //存在相同的英文名
                            throw (new Exception("英文名为'" + GuiEnName + "'的指标已经存在"));
                        }

                        // This replaces the ID assigned in the constructor; an empty table gives 1.
                        strSQL = "SELECT ISNULL(MAX(GuiID),0)+1 FROM " + strTableName;
                        cmd.CommandText = strSQL;
                        // For example, if the largest GuiID in the table is 41, the new indicator
                        // gets 42.
                        m_GuiID = Convert.ToInt32(cmd.ExecuteScalar());

                        // DefTime is set by the database clock through GETDATE(), so m_DefTime is
                        // never written. The in-memory DefTime stays as it was after saving, on
                        // both insert and update.
                        strSQL = "INSERT INTO " + strTableName
                            + "(GuiID,ChName,EnName,GuiUnit,EffectType,PurposeType,PropertyType,DimensionType,PhysicsType,IsDirectPrewarning,GuiProcessType,InputType,IsInputVisible,IsOutputVisible,CalcExpression,ExpressionParamGuis,OuterRefType,OuterRefFieldOrGui,DestineFuncName,ProcessPRI,IsUsed,DefPerson,DefTime,Remark) "
                            + "VALUES(@GuiID,@ChName,@EnName,@GuiUnit,@EffectType,@PurposeType,@PropertyType,@DimensionType,@PhysicsType,@IsDirectPrewarning,@GuiProcessType,@InputType,@IsInputVisible,@IsOutputVisible,@CalcExpression,@ExpressionParamGuis,@OuterRefType,@OuterRefFieldOrGui,@DestineFuncName,@ProcessPRI,@IsUsed,@DefPerson,GETDATE(),@Remark)";
                    }
                    else
                    {
                        // The row is located by GuiID. EnName is written too, but its setter
                        // refuses changes on existing indicators, so it keeps its stored value.
                        strSQL = "UPDATE " + strTableName
                            + " SET ChName=@ChName,EnName=@EnName,GuiUnit=@GuiUnit,EffectType=@EffectType,PurposeType=@PurposeType,PropertyType=@PropertyType,"
                            + "DimensionType=@DimensionType,PhysicsType=@PhysicsType,IsDirectPrewarning=@IsDirectPrewarning,GuiProcessType=@GuiProcessType,InputType=@InputType,IsInputVisible=@IsInputVisible,"
                            + "IsOutputVisible=@IsOutputVisible,CalcExpression=@CalcExpression,ExpressionParamGuis=@ExpressionParamGuis,OuterRefType=@OuterRefType,"
                            + "OuterRefFieldOrGui=@OuterRefFieldOrGui,DestineFuncName=@DestineFuncName,ProcessPRI=@ProcessPRI,IsUsed=@IsUsed,DefPerson=@DefPerson,DefTime=GETDATE(),Remark=@Remark "
                            + "WHERE GuiID=@GuiID";
                    }
                    SqlCommand cmdReal = new SqlCommand(strSQL, conn);
                    cmdReal.Transaction = SQLTran;
                    cmdReal.Parameters.Add("@GuiID", SqlDbType.Int);
                    cmdReal.Parameters.Add("@ChName", SqlDbType.VarChar);
                    cmdReal.Parameters.Add("@EnName", SqlDbType.VarChar);
                    cmdReal.Parameters.Add("@GuiUnit", SqlDbType.VarChar);
                    cmdReal.Parameters.Add("@EffectType", SqlDbType.Int);
                    cmdReal.Parameters.Add("@PurposeType", SqlDbType.Int);
                    cmdReal.Parameters.Add("@PropertyType", SqlDbType.Int);
                    cmdReal.Parameters.Add("@DimensionType", SqlDbType.Int);
                    cmdReal.Parameters.Add("@PhysicsType", SqlDbType.Int);
                    cmdReal.Parameters.Add("@IsDirectPrewarning", SqlDbType.Bit);
                    cmdReal.Parameters.Add("@GuiProcessType", SqlDbType.Int);
                    cmdReal.Parameters.Add("@InputType", SqlDbType.Int);
                    cmdReal.Parameters.Add("@IsInputVisible", SqlDbType.Bit);
                    cmdReal.Parameters.Add("@IsOutputVisible", SqlDbType.Bit);
                    cmdReal.Parameters.Add("@CalcExpression", SqlDbType.VarChar);
                    cmdReal.Parameters.Add("@ExpressionParamGuis", SqlDbType.VarChar);
                    cmdReal.Parameters.Add("@OuterRefType", SqlDbType.Int);
                    cmdReal.Parameters.Add("@OuterRefFieldOrGui", SqlDbType.VarChar);
                    cmdReal.Parameters.Add("@DestineFuncName", SqlDbType.VarChar);
                    cmdReal.Parameters.Add("@ProcessPRI", SqlDbType.Int);
                    cmdReal.Parameters.Add("@IsUsed", SqlDbType.Bit);
                    cmdReal.Parameters.Add("@DefPerson", SqlDbType.VarChar);
                    cmdReal.Parameters.Add("@Remark", SqlDbType.VarChar);

                    // Every parameter is filled for every process type, so fields unused by the
                    // current type are stored as their current values. The string fields other
                    // than OuterRefFieldOrGui must be non-null before saving, because a null Value
                    // is not converted to DBNull.
                    cmdReal.Parameters["@GuiID"].Value = m_GuiID;
                    cmdReal.Parameters["@ChName"].Value = m_GuiChName;
                    cmdReal.Parameters["@EnName"].Value = m_GuiEnName;
                    cmdReal.Parameters["@GuiUnit"].Value = m_GuiUnit;
                    cmdReal.Parameters["@EffectType"].Value = Convert.ToInt32(m_GuiEffectType);
                    cmdReal.Parameters["@PurposeType"].Value = Convert.ToInt32(m_GuiPurposeType);
                    cmdReal.Parameters["@PropertyType"].Value = Convert.ToInt32(m_GuiPropertyType);
                    cmdReal.Parameters["@DimensionType"].Value = Convert.ToInt32(m_GuiDimensionType);
                    cmdReal.Parameters["@PhysicsType"].Value = Convert.ToInt32(m_GuiPhysicsType); 
                    cmdReal.Parameters["@IsDirectPrewarning"].Value = m_IsDirectPrewarning;
                    cmdReal.Parameters["@GuiProcessType"].Value = Convert.ToInt32(m_GuiProcessType);
                    cmdReal.Parameters["@InputType"].Value = Convert.ToInt32(m_GuiInputType);
                    cmdReal.Parameters["@IsInputVisible"].Value = m_IsInputVisible;
                    cmdReal.Parameters["@IsOutputVisible"].Value = m_IsOutputVisible;
                    cmdReal.Parameters["@CalcExpression"].Value = m_CalcExpression;
                    cmdReal.Parameters["@ExpressionParamGuis"].Value = m_ExpressionParamGuis;
                    // Enum fields are stored as their integer values, matching the casts the
                    // loading constructors use when reading them back.
                    cmdReal.Parameters["@OuterRefType"].Value = Convert.ToInt32(m_OuterRefType);
                    cmdReal.Parameters["@OuterRefFieldOrGui"].Value = (m_OuterRefFieldOrGui == null ? "" : m_OuterRefFieldOrGui);
                    cmdReal.Parameters["@DestineFuncName"].Value = m_DestineFuncName;
                    cmdReal.Parameters["@ProcessPRI"].Value = m_GuiProcessPRI;
                    cmdReal.Parameters["@IsUsed"].Value = m_IsUsing;
                    cmdReal.Parameters["@DefPerson"].Value = m_DefPerson;
                    cmdReal.Parameters["@Remark"].Value = m_Remark;
                    int rec = cmdReal.ExecuteNonQuery();
                    // The commit happens before the row count is checked, so a statement that
                    // affected no rows is still committed and the method returns false.
                    SQLTran.Commit();
                    if (rec == 1)
                    {
                        // After the first successful save the object counts as existing, so the
                        // locked setters start throwing and a later save uses UPDATE.
                        m_IsNewGui = false;
                        m_IsUpdated = false;
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                // Any failure above, including the duplicate-name message, reaches the caller as
                // an exception.
                throw e;
            }
        }

        //校验指标的必填性和合理性
        public bool ValidateGui()
        {
            try
            {
                // Messages are joined with "\r" so that every problem is reported at once instead
                // of only the first.
                string strErrorMsg = "";    //合法性校验信息

                //校验指标英文英文名不能为空
                if (m_GuiEnName == "")
                {
                    strErrorMsg = "指标英文名称不能为空";
                }

                //指标属性类型必须为定量
                if (m_GuiPropertyType != EnumGuiPropertyType.emQunGui)
                {
                    strErrorMsg += "\r指标属性类型必须为定量指标";
                }

                //指标空间维度类型
                if (m_GuiDimensionType == EnumGuiDimensionType.emUnknow)
                {
                    strErrorMsg += "\r指标空间维度类型无效";
                }

                //指标处理类型
                if (m_GuiProcessType == EnumGuiProcessType.emDirectGet)   //直接收集和计算
                {
                    if (m_IsInputVisible == false)
                    {
                        strErrorMsg += "\r直接处理类型指标必须直接输入";
                    }
                }
                else if (m_GuiProcessType == EnumGuiProcessType.emKjReceiveWrite)   //矿井监测系统写入
                {
                    if (m_IsInputVisible == true)
                    {
                        strErrorMsg += "监测系统写入类型指标不能直接输入";
                    }
                }
                else if (m_GuiProcessType == EnumGuiProcessType.emOuterRefGet)   //外部引入
                {
                    if (m_IsInputVisible == true)
                    {
                        strErrorMsg += "\r外部引入处理类型指标不能直接输入";
                    }
                    if (m_OuterRefType == EnumGuiValueOuterRefType.emNoRef) //引入方式
                    {
                        strErrorMsg += "\r外部引入处理类型指标必须指定引入类型";
                    }
                    if (m_OuterRefFieldOrGui == "") //引入的指标名称
                    {
                        strErrorMsg += "\r外部引入处理类型指标必须指标引入的字段名指标名称";
                    }
                }
                else if (m_GuiProcessType == EnumGuiProcessType.emConverge)     //简单计算
                {
                    if (m_IsInputVisible == true)   //在界面上不能直接输入标
                    {
                        strErrorMsg += "\r自定义函数表达式处理类型指标不能直接输入";
                    }
                    if (m_CalcExpression == "")
                    {
                        strErrorMsg += "\r自定义函数表达式处理类型指标表达式不能为空";
                    }
                    string strErrMsg = "";
                    // This runs the database checks even when the expression text is empty, so an
                    // empty expression can add a second message from the evaluation step.
                    bool Express = ValidateCustomFuncExpression(this, m_CalcExpression, out strErrMsg);
                    if (Express == false)
                    {
                        strErrorMsg += "\r" + strErrMsg;
                    }
                }
                else if (m_GuiProcessType == EnumGuiProcessType.emPredefFunc)     //预定义函数
                {
                    if (m_IsInputVisible == true)   //在界面上不能直接输入标
                    {
                        strErrorMsg += "\r预定义函数处理类型指标不能直接输入";
                    }
                    if (m_DestineFuncName == "") //预定义的函数名称
                    {
                        strErrorMsg += "\r预定义函数处理类型指标处理函数名不能为空";
                    }
                }

                // The method returns true only when no message was collected. Otherwise it throws
                // with all messages together.
                if (strErrorMsg != "")
                {
                    throw (new Exception(strErrorMsg));
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //返回使用当前定量工作面的工作面ID
        public ArrayList WorkFaceUsingCurrentGui()
        {
            // This returns the distinct FaceIDs of enabled rows. It returns null when there are
            // none, never an empty list; a failed query throws.
            try
            {
                // Lists the work faces that use this indicator from the work-face indicator table,
                // matched by m_GuiID. A new indicator therefore uses the ID assigned in its
                // constructor.
                string WorkFaceGuiTable = ZipClassName.GetLayerFullName(EnumLayerName.emWorkFaceGuiAttrTable);
                using (SqlConnection conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string strSQL = "SELECT DISTINCT FaceID FROM "
                        + WorkFaceGuiTable + " WHERE GuiID=" + m_GuiID.ToString() + " AND IsUsed=1";
                    SqlCommand cmd = new SqlCommand(strSQL, conn);
                    conn.Open();
                    SqlDataReader reader = cmd.ExecuteReader();
                    ArrayList faceArray = new ArrayList();
                    while (reader.Read())
                    {
                        // FaceID is read as a string, so the caller gets work-face IDs as text.
                        faceArray.Add(reader.GetString(0));
                    }
                    if (faceArray.Count > 0)
                    {
                        return faceArray;
                    }
                    return null;
                }
            }
            catch (Exception e)
            {
                throw;
            }
        }

        //根据指标的类型调整指标在数据处理流程中的优先级
        public bool AdjustProcessPRI()
        {
            // Priority orders processing so that an indicator is computed after the indicators it
            // reads. Direct and monitoring values get 0, predefined functions 1, argument
            // references 2, and references to indicators or expressions at least 3. Any exception,
            // such as a missing referenced indicator, returns false and leaves m_GuiProcessPRI
            // unchanged.
            try
            {
                int IntPri = 0;
                if (m_GuiProcessType == EnumGuiProcessType.emDirectGet || m_GuiProcessType == EnumGuiProcessType.emKjReceiveWrite)
                {
                    IntPri = 0;
                }
                else if (m_GuiProcessType == EnumGuiProcessType.emPredefFunc)
                {
                    IntPri = 1;
                }
                else if (m_GuiProcessType == EnumGuiProcessType.emOuterRefGet)
                {
                    if (m_OuterRefType == EnumGuiValueOuterRefType.emArgument)
                    {
                        IntPri = 2;
                    }
                    else
                    {
                        if (m_OuterRefFieldOrGui == "")     //引入的指标名称
                        {
                            throw (new Exception("当前指标指定了从其它指标引入,但未定义指标名称"));
                        }
                        // The referenced indicator is loaded fresh from the table, so only an
                        // existing quantitative indicator is found. Its stored priority is used,
                        // not one recomputed now.
                        QunGuiInfo OuterQunGui = new QunGuiInfo(m_OuterRefFieldOrGui);
                        if (OuterQunGui.GuiEnName == "")
                        {
                            throw (new Exception("指定要引入的指标不存在"));
                        }
                        // Example: a referenced priority of 5 gives 6, and a referenced priority
                        // of 1 gives 2, which is raised to 3.
                        IntPri = OuterQunGui.GuiProcessPRI + 1;     //从其它指标引入
                        IntPri = (IntPri < 3 ? 3 : IntPri);
                    }
                }
                else if (m_GuiProcessType == EnumGuiProcessType.emConverge)     //简单计算
                {
                    // An empty parameter list gives priority 0. SaveToDB throws before this point
                    // when an expression has no parameters, so this case is reached only when the
                    // method is called on its own.
                    if (m_ExpressionParamGuis == "")    //计算表达式符无效
                    {
                        IntPri = 0;
                    }
                    else
                    {
                        string[] ParamGuisArray = m_ExpressionParamGuis.Split(',');
                        for (int i = 0; i < ParamGuisArray.Length; i++)
                        {
                            // Each name opens its own connection through the English-name
                            // constructor. A parameter that is not a quantitative indicator stops
                            // the method with false.
                            QunGuiInfo ParamQunGui =  new QunGuiInfo(ParamGuisArray[i]);
                            if (ParamQunGui.GuiEnName == "")
                            {
                                throw (new Exception("指定的参数指标不存在"));
                            }
                            if (ParamQunGui.GuiProcessPRI > IntPri)
                            {
                                IntPri = ParamQunGui.GuiProcessPRI;
                            }
                        }
                        // This takes the highest parameter priority p and yields the larger of 3
                        // and p+1. Parameters with priorities 0 and 4 give 5, and parameters all
                        // at or below 2 give 3. The outer-reference branch above yields the same
                        // result for the same p.
                        IntPri = (IntPri < 3 ? 3 : IntPri + 1);
                    }
                }

                m_GuiProcessPRI = IntPri;
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        //只有当处理类型为简单计算(EnumGuiProcessType.emConverge)时才获取或设置指标的表达式
        public string CalcExpression
        {
            get
            {
                // Read-only. SetGuiProcessProperty(string, bool) is the only member that assigns
                // the expression.
                return m_CalcExpression;
            }
        }

        //只有当处理类型为简单计算(EnumGuiProcessType.emConverge)时才获取或设置指标表达式中参与运算的指标
        public string CalcExpressionPararmGuis
        {
            get
            {
                // Filled by SaveToDB or by loading a row; it is empty for a new indicator that has
                // not been saved.
                return m_ExpressionParamGuis;
            }
        }

        //只有当处理类型为预定义函数处理(emPredefFunc)时才获取或设置指标的预定义的处理函数
        public string DestineFuncName
        {
            get
            {
                return m_DestineFuncName;
            }
            set
            {
                // The process type has to be emPredefFunc first, either through the GuiProcessType
                // setter or through SetGuiProcessProperty(string).
                if (m_GuiProcessType == EnumGuiProcessType.emPredefFunc)
                {
                    m_DestineFuncName = value;
                    m_IsUpdated = true;
                }
                else
                {
                    throw (new Exception("必须先将指标处理类型设置为预定义代码函数处理,才能设置预定义代码函数名称"));
                }
            }
        }

        //只有当处理类型为外部引入指标处理(emOuterRefGet)时才获取或设置指标外部引入的方式,参数引入/工作面表字段引入/本系统其它指标引入
        public EnumGuiValueOuterRefType OuterRefType
        { 
            get
            {
                // Read-only. SetGuiProcessProperty(EnumGuiValueOuterRefType, string) sets it
                // together with the process type.
                return m_OuterRefType;
            }
        }

        //只有当处理类型为外部引入指标处理(emOuterRefGet)时才获取或设置指标外部引入的方式下对应的值:如20101(参数引入)  GuiTestname(指标引入) T_WorkFace_Static.GroundLevel(表字段引入)
        public string OuterRefFieldOrGui
        {
            get
            {
                return m_OuterRefFieldOrGui;
            }
        }

        //以简单方式设置指标处理类型和相应的属性
        public bool SetGuiProcessProperty(string CalcExpression, bool HavingConvergeFunc)
        {
            try
            {
                // Switches to expression processing and clears the predefined-function and
                // outer-reference settings. It does not check m_IsNewGui, so it can change the
                // process type of an existing indicator, which the GuiProcessType setter refuses.
                // Input visibility is left as it is, and ValidateGui requires it to be false.
                m_GuiProcessType = EnumGuiProcessType.emConverge;
                // The expression is not checked here. SaveToDB parses it and ValidateGui validates
                // it against the table.
                m_CalcExpression = CalcExpression;
                m_DestineFuncName = "";
                m_OuterRefType = EnumGuiValueOuterRefType.emNoRef;
                m_OuterRefFieldOrGui = "";
                m_IsUpdated = true;

                return true;
            }
            catch(Exception ex)
            {
                return false;
            }
        }

        public bool SetGuiProcessProperty(string DestineFuncName)
        {
            try
            {
                // The function must exist in the predefined-function table under this English name
                // with IsUsing=1. Otherwise, or when the lookup fails, the method returns false
                // and changes nothing.
                string strFuncTableName = ZipClassName.GetLayerFullName(EnumLayerName.emDestineFuncManageTable);
                bool ifExist = false;
                using (SqlConnection conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string strSQL = "SELECT FuncID FROM " + strFuncTableName + " WHERE FuncEnName=@FuncEnName " 
                        + " AND IsUsing=1";
                    SqlCommand cmd = new SqlCommand(strSQL, conn);
                    cmd.Parameters.AddWithValue("@FuncEnName", DestineFuncName ?? "");
                    conn.Open();
                    object o = cmd.ExecuteScalar();
                    if (o != null)
                    {
                        ifExist = true;
                    }
                }
                if (ifExist == false)
                {
                    return false;
                }
                
                // Only a name that was found reaches this point, so m_DestineFuncName always names
                // an enabled function when this overload returns true.
                m_GuiProcessType = EnumGuiProcessType.emPredefFunc;
                m_DestineFuncName = DestineFuncName;
                m_OuterRefType = EnumGuiValueOuterRefType.emNoRef;
                m_OuterRefFieldOrGui = "";
                m_CalcExpression = "";
                m_IsUpdated = true;
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool SetGuiProcessProperty(EnumGuiValueOuterRefType OuterRefType, string OuterRefFieldOrGui)
        {
            try
            {
                // Neither the reference kind nor the target is checked here. ValidateGui rejects
                // emNoRef or an empty target, and AdjustProcessPRI rejects a target that is not a
                // quantitative indicator.
                m_GuiProcessType = EnumGuiProcessType.emOuterRefGet;
                m_OuterRefType =  OuterRefType;
                m_OuterRefFieldOrGui =  OuterRefFieldOrGui;
                m_DestineFuncName = "";
                m_CalcExpression = "";
                m_IsUpdated = true;
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool SetGuiProcessProperty(bool IsKJSamplingGet)
        {
            try
            {
                // A value of true means values written by the monitoring system, which must not
                // allow input, so input visibility is forced off. A value of false means direct
                // entry, which leaves input visibility unchanged although ValidateGui requires it
                // to be true.
                if (IsKJSamplingGet == true)
                {
                    m_GuiProcessType = EnumGuiProcessType.emKjReceiveWrite;
                    m_IsInputVisible = false;
                }
                else
                {
                    m_GuiProcessType = EnumGuiProcessType.emDirectGet;
                }
                m_OuterRefFieldOrGui = "";
                m_DestineFuncName = "";
                m_CalcExpression = "";
                m_IsUpdated = true;
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        //根据指标引入方式,获取允许的参数或在运算过程中已经定义好的表字段名,返回(Key,Value) -->(字段英文,字段中文)
        public static NameValueCollection GetFieldOrGuiByOuterRefType(EnumGuiPropertyType CurGuiPropertyType, EnumGuiPurposeType CurGuiPurposeType,
            EnumGuiValueOuterRefType CurOuterRefType, string ExcludeGuiEnName)
        {
            // Lists candidate targets for an outer reference as English key and Chinese text
            // pairs. The rows come from different tables depending on the reference kind. Any
            // other kind, or any failure, returns null instead of an empty collection.
            try
            {
                NameValueCollection FieldValue = new NameValueCollection();
                if (CurOuterRefType == EnumGuiValueOuterRefType.emArgument)
                {
                    string strTabName_Ge = ZipClassName.GetLayerFullName(EnumLayerName.emFieldAttrTable);
                    using (SqlConnection FieldConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                    {
                        // Builds an IN list of the field types accepted as argument sources:
                        // string, number, boolean and date.
                        string strFieldType = "(" + Convert.ToInt32(EnumSpatialFieldType.emSpatialString).ToString() 
                                                    + "," + Convert.ToInt32(EnumSpatialFieldType.emSpatialNumber).ToString() 
                                                    + "," + Convert.ToInt32(EnumSpatialFieldType.emSpatialBoolean).ToString() 
                                                    + "," + Convert.ToInt32(EnumSpatialFieldType.emSpatialDate).ToString() + ")";
                        // DISTINCT covers FieldType as well, so one FieldName can come back twice.
                        // NameValueCollection.Add then keeps a single key and joins the two alias
                        // values with a comma.
                        string strSQL = "SELECT DISTINCT FieldName,AliasName,FieldType FROM " + strTabName_Ge
                            + " WHERE LayerCustomName='" + ZipClassName.GetCustomLayerNameFromEnum(EnumLayerName.emWorkFaceStaticTable) 
                            + "' AND FieldType IN " + strFieldType + " ORDER BY FieldName ";
                        SqlCommand FieldCommand = new SqlCommand(strSQL, FieldConnection);
                        FieldConnection.Open();
                        SqlDataReader FieldReader = FieldCommand.ExecuteReader();
                        while (FieldReader.Read())
                        {
                            FieldValue.Add(FieldReader.GetString(0), FieldReader.GetString(1));
                        }
                    }
                    return FieldValue;
                }
                else if (CurOuterRefType == EnumGuiValueOuterRefType.emFieldData)
                {
                    string strGuiTableName = ZipClassName.GetLayerFullName(EnumLayerName.emGuiTable);
                    using (SqlConnection FieldConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                    {
                        // Field-data references offer enabled indicators at the work-face
                        // dimension with the same property and purpose type. The excluded name
                        // keeps an indicator from being offered as its own source.
                        string strSQL = "SELECT DISTINCT EnName,ChName FROM " + strGuiTableName
                            + " WHERE PropertyType=" + ((int)CurGuiPropertyType).ToString()
                            + " AND DimensionType=" + ((int)EnumGuiDimensionType.emWork).ToString()
                            + " AND PurposeType=" + ((int)CurGuiPurposeType).ToString()
                            + " AND EnName<>@ExcludeEnName AND IsUsed=1";
                        SqlCommand FieldCommand = new SqlCommand(strSQL, FieldConnection);
                        FieldCommand.Parameters.AddWithValue("@ExcludeEnName", ExcludeGuiEnName ?? "");
                        FieldConnection.Open();
                        SqlDataReader FieldReader = FieldCommand.ExecuteReader();
                        while (FieldReader.Read())
                        {
                            FieldValue.Add(FieldReader.GetString(0), FieldReader.GetString(1));
                        }
                    }
                    return FieldValue;
                }
                else if (CurOuterRefType == EnumGuiValueOuterRefType.emQuGui)
                {
                    string strGuiTableName = ZipClassName.GetLayerFullName(EnumLayerName.emGuiTable);
                    using (SqlConnection FieldConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                    {
                        // Same as the field-data query, but restricted to the safety-section
                        // dimension.
                        string strSQL = "SELECT DISTINCT EnName,ChName FROM " + strGuiTableName
                            + " WHERE PropertyType=" + ((int)CurGuiPropertyType).ToString()
                            + " AND DimensionType=" + ((int)EnumGuiDimensionType.emSecLane).ToString()
                            + " AND PurposeType=" + ((int)CurGuiPurposeType).ToString()
                            + " AND EnName<>@ExcludeEnName AND IsUsed=1";
                        SqlCommand FieldCommand = new SqlCommand(strSQL, FieldConnection);
                        FieldCommand.Parameters.AddWithValue("@ExcludeEnName", ExcludeGuiEnName ?? "");
                        FieldConnection.Open();
                        SqlDataReader FieldReader = FieldCommand.ExecuteReader();
                        while (FieldReader.Read())
                        {
                            FieldValue.Add(FieldReader.GetString(0), FieldReader.GetString(1));
                        }
                    }
                    return FieldValue;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }

        //返回一个定量指标允许使用的参数(参数指标) -->按照同一空间下可以分为允许的前置指标以及不允许的前置指标;返回值按照GuiID升序排列
        //空间维度为:工作面 -->则允许的前置指标为:工作面,安全区间
        //空间维度为:安全区间 -->则允许的前置指标为:安全区间,巷道
        //其它空间维度 -->则允许的前置指标为同一空间维度的指标
        public static List<QunGuiInfo> GetAllowParamGuiByGui(QunGuiInfo CurQunGui)
        {
            // The query returns GuiIDs, and each one is reloaded through the ID constructor, which
            // opens a second connection while this reader is still open. Only rows that load
            // successfully are kept. The method returns null rather than an empty list, and any
            // exception is replaced by one with a fixed message.
            try
            {
                List<QunGuiInfo> ListQunGui = new List<QunGuiInfo>();
                string strGuiTableName = ZipClassName.GetLayerFullName(EnumLayerName.emGuiTable);
                using (SqlConnection conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    EnumGuiDimensionType AllowLowerDimensionType = EnumGuiDimensionType.emUnknow;
                    // Work-face indicators may also use safety-section ones, and safety-section
                    // indicators may also use lane ones. Every other dimension keeps emUnknow and
                    // is limited to its own dimension.
                    if (CurQunGui.GuiDimensionType == EnumGuiDimensionType.emWork)  //工作面-->允许的前置指标
                    {
                       AllowLowerDimensionType = EnumGuiDimensionType.emSecLane;
                    }
                    else
                    {
                       if (CurQunGui.GuiDimensionType == EnumGuiDimensionType.emSecLane)    //安全区间-->允许的前置指标
                       {
                            AllowLowerDimensionType = EnumGuiDimensionType.emLane;
                       }
                       else
                       {
                           AllowLowerDimensionType = EnumGuiDimensionType.emUnknow;
                       }
                    }
                    string strSQL = "";
                    string strPurpose = "";
                    // Purpose types compatible with the current one come from DatabaseUtil.
                    // Purposes 1 and 3 would become ",1,3" and then "1,3" for the IN clause. No
                    // compatible purposes gives null without any query.
                    List<EnumGuiPurposeType> ListGuiPurpose = DatabaseUtil.GetCompatiblePurposeType(CurQunGui.GuiPurposeType);
                    foreach (EnumGuiPurposeType PurPose in ListGuiPurpose)
                    {
                        strPurpose += "," + ((int)PurPose).ToString();
                    }
                    if (strPurpose.Length == 0)
                    {
                        return null;
                    }
                    else
                    {
                        strPurpose = strPurpose.Substring(1);
                    }
                    if (AllowLowerDimensionType != EnumGuiDimensionType.emUnknow)
                    {
                        strSQL = "SELECT GuiID FROM " + strGuiTableName + " WHERE EnName<>@EnName " +
                                                            " AND PropertyType=" + ((int)EnumGuiPropertyType.emQunGui ).ToString() 
                                                            + " AND (DimensionType=" + ((int)AllowLowerDimensionType).ToString()
                                                            + "     OR DimensionType=" + ((int)CurQunGui.GuiDimensionType).ToString() + ") "
                                                            + " AND PurposeType IN (" + strPurpose + ") AND IsUsed=1 ORDER BY GuiID";
                    }
                    else
                    {
                        strSQL = "SELECT GuiID FROM " + strGuiTableName + " WHERE EnName<>@EnName " +
                                                            " AND PropertyType=" + ((int)EnumGuiPropertyType.emQunGui).ToString()
                                                            + " AND DimensionType=" + ((int)CurQunGui.GuiDimensionType).ToString()
                                                            + " AND PurposeType IN (" + strPurpose + ") AND IsUsed=1 ORDER BY GuiID";
                    }
                    SqlCommand cmd = new SqlCommand(strSQL, conn);
                    // The current indicator's own English name is excluded, so an indicator never
                    // lists itself as a parameter.
                    cmd.Parameters.AddWithValue("@EnName", CurQunGui.GuiEnName ?? "");
                    conn.Open();
                    SqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        QunGuiInfo QunGui = new QunGuiInfo(reader.GetInt32(0));
                        if (QunGui.GuiEnName != "")
                        {
                            ListQunGui.Add(QunGui);
                        }
                    }
                    if (ListQunGui.Count > 0)
                    {
                        return ListQunGui;
                    }
                    return null;
                }
            }
            catch (Exception e)
            {
                throw new Exception("提取一个定量指标允许的参数指标错误");
            }
        }

        //校验定量指标为CurQunGuiInfo的函数表达式Expression是否有效,如果返回错误信息为strErrorMsg
        public static bool ValidateCustomFuncExpression(QunGuiInfo CurQunGuiInfo, string Expression, out string strErrorMsg)
        {
            // Checks in order: the expression must evaluate, every parameter must be an enabled
            // indicator other than the current one, every parameter must be quantitative, plain
            // parameters must share the current indicator's dimension, and parameters inside a
            // function must be one dimension lower. Messages are joined with "\n", and the result
            // is true only when none were produced.
            try
            {
                Hashtable ParamTable = null;
                ArrayList InvalidFuncArray = null;
                strErrorMsg = "";

                //校验表达式的合法性
                string[] ConvergeFunc = new string[WFPDataType.CAllowConvergeFunc.Keys.Count];
                WFPDataType.CAllowConvergeFunc.Keys.CopyTo(ConvergeFunc, 0);
                bool ifValidate = ValidateAndCheckExpression(Expression, ConvergeFunc, out ParamTable, out InvalidFuncArray);
                if (ifValidate == false)
                {
                    strErrorMsg = "函数表达式不能求值";
                    return false;
                }
                // An expression with no names, such as "1+2", passes without any database query.
                if (ParamTable.Count == 0)
                {
                    strErrorMsg = "";
                    return true;
                }

                //表达式中的参数拆分
                string strParamNoConFunc = "";  //不带统计函数的参数
                string strParamHasConFunc = ""; //带统计函数的参数
                string[] ParamArray = new string[ParamTable.Count];
                ParamTable.Keys.CopyTo(ParamArray, 0);
                for (int i = 0; i < ParamTable.Count; i++)
                {
                    // ValidateAndCheckExpression stores "" for a plain parameter and the
                    // upper-case function name for one used inside an aggregate function.
                    if (ParamTable[ParamArray[i]].ToString() == "")
                    {
                        // Names are upper-cased and quoted for SQL IN lists. For plain _a and _b
                        // inside MAX, the lists become "'_A'" and "'_B'" once the trailing comma
                        // is cut, and the combined list is "'_A','_B'".
                        strParamNoConFunc += "'" + ParamArray[i].ToUpper() + "',";
                    }
                    else
                    {
                        strParamHasConFunc += "'" + ParamArray[i].ToUpper() + "',";
                    }
                }
                // Upper-casing here lets the check below compare against the names read back,
                // which are also upper-cased.
                for (int i = 0; i < ParamArray.Length; i++)
                {
                    ParamArray[i] = ParamArray[i].ToUpper();
                }

                if (strParamNoConFunc.Length > 0)
                {
                    strParamNoConFunc = strParamNoConFunc.Substring(0, strParamNoConFunc.Length - 1);
                }
                if (strParamHasConFunc.Length > 0)
                {
                    strParamHasConFunc = strParamHasConFunc.Substring(0, strParamHasConFunc.Length - 1);
                }

                string strGuiTableName = ZipClassName.GetLayerFullName(EnumLayerName.emGuiTable);
                using (SqlConnection conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    conn.Open();
                    string strEnName = "";
                    if (strParamNoConFunc != "" && strParamHasConFunc != "")
                    {
                        strEnName = strParamNoConFunc + "," + strParamHasConFunc;
                    }
                    else
                    {
                        strEnName = (strParamNoConFunc != "" ? strParamNoConFunc : strParamHasConFunc);
                    }

                    //校验拆分出的参数是否是库中数据存在且
                    string strSQL = "SELECT GuiID,EnName FROM " + strGuiTableName + " WHERE EnName IN (" + strEnName + ") "
                                        + " AND EnName<>@CurEnName AND IsUsed=1";
                    // Disabled indicators and the current indicator itself are not returned, so a
                    // self-reference is reported as missing or disabled.
                    SqlCommand cmd = new SqlCommand(strSQL, conn);
                    cmd.Parameters.AddWithValue("@CurEnName", CurQunGuiInfo.GuiEnName ?? "");
                    SqlDataReader reader = cmd.ExecuteReader();
                    string strDbName = "";  //不存在的指标
                    ArrayList ArrList = new ArrayList();
                    while(reader.Read())
                    {
                        ArrList.Add(reader.GetString(1).ToUpper());
                    }
                    reader.Close();
                    // Every parameter the query did not return is listed under a single heading,
                    // with a trailing comma that is cut off when the message is assembled.
                    for (int i = 0; i < ParamArray.Length; i++)
                    {
                        if (!ArrList.Contains(ParamArray[i]))
                        {
                            if (strDbName == "")
                            {
                                strDbName = "以下参数指标不存在或已经停用:";
                            }
                            strDbName += ParamArray[i] + ",";
                        }
                    }

                    //校验拆分出的参数的属性是否为定量指标
                    strSQL = "SELECT GuiID,EnName FROM " + strGuiTableName + " WHERE PropertyType<>" + ((int)EnumGuiPropertyType.emQunGui).ToString()
                                        + " AND EnName IN (" + strEnName + ")";
                    // The command object is reused. This query has no IsUsed filter, so a disabled
                    // non-quantitative indicator is reported here as well as in the existence
                    // message.
                    cmd.CommandText = strSQL;
                    reader = cmd.ExecuteReader();
                    string strDbType = "";  //不是属性指标
                    while(reader.Read())
                    {
                        if (strDbType == "")
                        {
                            strDbType = "以下参数指标不是定量指标:";
                        }
                        strDbType += reader.GetString(1) + ",";
                    }
                    reader.Close();

                    //校验拆分出的不带统计函数的参数的空间维度是否与当前指标的空间维度一致
                    string strDimType = "";
                    if (strParamNoConFunc != "")
                    {
                        // Only plain parameters are held to the current indicator's dimension.
                        strSQL = "SELECT GuiID,EnName FROM " + strGuiTableName + " WHERE DimensionType<>" + ((int)CurQunGuiInfo.GuiDimensionType).ToString()
                                        + " AND EnName IN (" + strParamNoConFunc + ")";
                        cmd.CommandText = strSQL;
                        reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            if (strDimType == "")
                            {
                                strDimType = "以下参数指标应与当前指标在同一空间维度上:";
                            }
                            strDimType += reader.GetString(1) + ",";
                        }
                        reader.Close();
                    }

                    //校验拆分出的带统计函数的参数的空间维度是否比当前指标的空间维度低一级
                    string strDimLowType = "";
                    if (strParamHasConFunc != "")
                    {
                        // This assumes the next lower spatial dimension has the next integer
                        // value. If the current dimension's value is n, parameters inside an
                        // aggregate function must have dimension n+1.
                        int IntLowerLevel = (int)CurQunGuiInfo.GuiDimensionType + 1;
                        strSQL = "SELECT GuiID,EnName FROM " + strGuiTableName + " WHERE DimensionType<>" + IntLowerLevel.ToString()
                                        + " AND EnName IN (" + strParamHasConFunc + ")";
                        cmd.CommandText = strSQL;
                        reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            if (strDimLowType == "")
                            {
                                strDimLowType = "以下参数指标由于使用了统计函数,必须比当前指标在空间维度上低一级:";
                            }
                            strDimLowType += reader.GetString(1) + ",";
                        }
                        reader.Close();
                    }
                    
                    //返回
                    if (strDbName != "")
                    {
                        // Each section loses its trailing comma, and the sections are joined with
                        // "\n", with no newline after the last one.
                        strErrorMsg = strDbName.Substring(0, strDbName.Length - 1) + "\n";
                    }
                    if (strDbType != "")
                    {
                        strErrorMsg += strDbType.Substring(0, strDbType.Length - 1) + "\n";
                    }
                    if (strDimType != "")
                    {
                        strErrorMsg += strDimType.Substring(0, strDimType.Length - 1) + "\n";
                    }
                    if (strDimLowType != "")
                    {
                        strErrorMsg += strDimLowType.Substring(0, strDimLowType.Length - 1);
                    }
                    return (strErrorMsg == "" ? true : false);
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including database errors, are turned into a failed result whose
                // message carries the full exception text.
                strErrorMsg = "在校验函数表达式过程中遇到未知错误:" + ex.ToString();
                return false;
            }
        }

        /// <summary>
        /// 验证函数表达式是否合法
        /// </summary>
        /// <param name="strSrcExpress">需要验证的函数表达式</param>
        /// <param name="ConvergeFunc">和函数表达式是否有效进行验证时要使用的统计函数</param>
        /// <param name="ParamsInfoTable">如果校验通过则返回指标中使用的参数以及参数相应的统计函数，如<"PayLoad","Max">,无统计函数参数对应的值为""</param>
        /// <param name="InvalidFuncArray">如果校验不通过则返回无效的统计函数信息</param>
        public static Boolean ValidateAndCheckExpression(string strSrcExpress, string[] ConvergeFunc, out Hashtable ParamsInfoTable, out ArrayList InvalidFuncArray)
        {
            // The expression is turned into plain arithmetic and evaluated. Function calls with
            // one parameter, MAX(_A), become random numbers and record _A with MAX, and the
            // remaining bare names become random numbers and are recorded with "". ABS is then
            // rewritten as IIF, and the text is evaluated with a DataTable. The result is true
            // when some set of random values evaluates. ParamsInfoTable is filled even when
            // evaluation fails, and it is null only on an unknown function or an exception.
            try
            {
                ///////////////////////////////////////////////////////////////////////////////////////////
                //1)对"strSrcExpress"进行校验(1)括号是否成对出现(2)统计函数中是否包含了非数字的中文或小写字母
                //(3)统计函数中是否是2)对"strSrcExpress"进行校验"中"规定范围之外的统计函数
                //2)从"strSrcExpress"获取所有参数信息到ParamInfoTable,每个参数的信息为(参数指标名称,函数名称),
                //如果值为空则表示该参数无函数统计运算
                /////////////////////////////////////////////////////////////////////////////////////////////

                //得到使用GuiName进行动态建模的数值
                Random Rand = new Random();

                //W_H_H_D_P_A_C_Q-->等八个必须是小写字母(工作面.区段,巷道,硐室,片帮,煤柱,应力集中区域,断点)
                string DigitGuiCoal = "";   //W_H_H_D_P_A_C_Q,数字或字母加下划线
                // Joins the entries of CGuiNameLatinChar with "|" and wraps them in "[...]*" to
                // form an optional name prefix. Entries "W" and "H" give "[W|H]*". An empty array
                // leaves the prefix empty.
                for (int i = 0; i < WFPDataType.CGuiNameLatinChar.Length; i++)
                {
                    DigitGuiCoal = DigitGuiCoal + WFPDataType.CGuiNameLatinChar[i] + "|";
                }
                if (!string.IsNullOrEmpty(DigitGuiCoal))
                {
                    DigitGuiCoal = "[" + DigitGuiCoal.Substring(0, DigitGuiCoal.Length - 1) + "]*";
                }

                //规定参数的原型为[a-zA-Z_]+(?>\d)*,必须以一个下划线或字母开头(工作面._区段._巷道._硐室-->比如_L2101_H) +
                //很重要
                string strDigital = DigitGuiCoal + "[a-zA-Z_]+(?>\\d)*";

                //函数参数中除了上面几类还有下面的几种
                //_T20101_ADA_CURRENT                                   数值
                //_N_20101_A_CURRENT                                    数值 
                //_W_X_20101_B_CURRENT_               
                //_D_20101_1_ADA_CURRENT

                //用于存储获取到的参数信息,每个参数的信息为(参数指标名称,函数名称),如果值为空则表示该参数无函数统计运算
                ParamsInfoTable = new Hashtable(13);
                ArrayList arrNumber = new ArrayList(); //用于缓存动态建模所用的临时的数值
                string strTestFormula = strSrcExpress;  //strSrcExpress的副本

                //以下是凑齐统计函数出现格式检验时所用的正则表达式
                //包含在函数中的且全部为数字的指标检验,如MAX(1234567890)是不合法的
                string strOnlyDigital = "[a-zA-Z]{3,5}\\(" + strDigital + "\\)";

                //统计函数检验
                ArrayList ConvergeArray = new ArrayList();
                // Allowed function names are upper-cased so that the upper-cased matches below can
                // be compared against them.
                for (int i = 0; i < ConvergeFunc.Length; i++)
                {
                    ConvergeArray.Add(ConvergeFunc[i].ToUpper());
                }
                InvalidFuncArray = new ArrayList();
                // Any word of three to five letters directly followed by a parenthesised name is
                // treated as a function call. It must be an allowed function or CASBFunc;
                // otherwise it is collected, and the method returns false with a null
                // ParamsInfoTable.
                MatchCollection myCollectionErrorConverge = Regex.Matches(strSrcExpress, strOnlyDigital, RegexOptions.IgnoreCase);
                for (int i = 0; i < myCollectionErrorConverge.Count; i++)
                {
                    string strMatch = myCollectionErrorConverge[i].Value.ToUpper();
                    // Keeps only the part before the parenthesis. "AVG(_A)" gives "AVG", which is
                    // rejected when AVG is not among the allowed names.
                    strMatch = strMatch.Split('(')[0];
                    if (!ConvergeArray.Contains(strMatch) && strMatch != WFPDataType.CASBFunc)
                    {
                        InvalidFuncArray.Add(strMatch);
                    }
                }
                if (InvalidFuncArray.Count > 0)
                {
                    ParamsInfoTable = null;
                    return false;
                }

                // Each allowed function is handled on its own, and the block runs only when the
                // function appears with an argument that does not begin with CASBFunc followed by
                // "(".
                foreach (string strConverge in ConvergeFunc)
                {
                    string strSearchReg = strConverge + "\\((?!" + WFPDataType.CASBFunc + "\\()";   //检验函数中是否包含了ABS函数,因为ABS函数不用凑齐
                    if (Regex.IsMatch(strSrcExpress, strSearchReg, RegexOptions.IgnoreCase))
                    {
                        // Only the function calls lose their name, not a parameter such as "_MAXV".
                        strTestFormula = Regex.Replace(strTestFormula, "\\b" + strConverge + "(?=\\()", "", RegexOptions.IgnoreCase);

                        //在公式中搜索所有类似MAX(_T20101_STK)的参数信息,Max为函数名称,Tch2101_1_Stk为函数指标
                        //最后将找到的样式全部从strTestFormual中移除,如果最后strTestFormual还有其它它东西就说明strSrcExpress是错误的,不能进行实例化测试
                        //假设在公式中找到"Max(_T20101_STK)"对应的正则表达式为"Max_\([a-zA-Z_]+(>?\d)*_((TCH)|(DT))\d+_[a-zA-Z_]+(>?\d)*\)"
                        string strParamRegPattern = strConverge + "\\(" + DigitGuiCoal + strDigital + "\\)";
                        ///////////////////////////////////////////////////////////////////////////
                        //(1)"正则表达式方式"一定要能匹配到strSrcExpress中存在的统计函数的参数,举例(MAX[_T10101_STK]),后的strSrcExpress从左到右依次替换后strTestFormula中就不会再出现Max[_T10101_STK].
                        //如果strTestFormula最后还存在统计函数如Max((X[L13-6-4-3-4-3-2-1#0])那么说明strSrcExpress不符合规则],它不符合[_T20101_STDA]规则
                        //(2)将strSrcExpress中找到的匹配项从strTestFormula中移除,最后如果strTestFormula还有东西,则说明strSrcExpress有问题
                        MatchCollection myCollection = Regex.Matches(strSrcExpress, strParamRegPattern, RegexOptions.IgnoreCase);

                        for (int i = 0; i < myCollection.Count; i++)
                        {
                            //假设strSrcExpress=MAX[_T20101_STK]+MAX[_T20201_STK]中MAX(_T20101_STK)
                            string strParamExpress = "";    //例如:MAX(_T20101_STK)
                            if (myCollection[i].Success)
                            {
                                Match myMatch = myCollection[i];
                                // Strips the function name and the parentheses from the match. For
                                // "MAX(_T1)", length 8 and a three-letter name, this gives start 4
                                // and length 3, which is "_T1".
                                strParamExpress = myMatch.Value.Substring(strConverge.Length + 1, myMatch.Value.Length - strConverge.Length - 2);
                                // The name is searched in the working copy, where the function
                                // names have already been removed, so what remains to replace
                                // there is "(_T1)".
                                Match parammatch = Regex.Match(strTestFormula, strParamExpress, RegexOptions.IgnoreCase);
                                if (parammatch.Success)
                                {
                                    string strparam = parammatch.Value;     //例如:_T20101_STK
                                    // Function parameters are recorded before bare names, so a
                                    // name used both inside a function and on its own keeps its
                                    // function entry.
                                    if (ParamsInfoTable.Contains(strparam) == false)
                                    {
                                        ParamsInfoTable.Add(strparam, strConverge.ToUpper());
                                    }
                                    double random1 = Math.Round(Rand.NextDouble() * 10, 2);
                                    arrNumber.Add(random1);
                                    // Replaces the parenthesised name with a number in [0, 10)
                                    // rounded to two decimals. "(_T1)+_B" becomes for example
                                    // "3.14+_B". The number is also kept in arrNumber so that
                                    // retries can swap it.
                                    strTestFormula = Regex.Replace(strTestFormula, "\\("+strparam+"\\)", random1.ToString(), RegexOptions.IgnoreCase);
                                }
                            }
                        }
                    }
                }

                bool brABSFind = false;
                //下面这个正则表达式用于分析公式中的指标原型的独立出现情况
                MatchCollection myCollection1 = Regex.Matches(strTestFormula, strDigital, RegexOptions.IgnoreCase); 
                for (int i = 0; i < myCollection1.Count; i++)
                {
                    if (myCollection1[i].Success)
                    {
                        Match myMatch = myCollection1[i];
                        string strparam = myMatch.Value;     //例如:_STK,DT101_1
                        if (strparam.ToUpper() != WFPDataType.CASBFunc)
                        {
                            if (ParamsInfoTable.Contains(strparam) == false)
                            {
                                ParamsInfoTable.Add(strparam, "");
                            }
                            double random1 = Math.Round(Rand.NextDouble() * 10, 2);
                            arrNumber.Add(random1);
                            // Whole names only, so "_A" is not replaced inside "_AB".
                            strTestFormula = Regex.Replace(strTestFormula, "\\b" + strparam + "\\b", random1.ToString(), RegexOptions.IgnoreCase);

                        }
                        else
                        {
                            brABSFind = true;
                        }
                    }
                }
                
                //绝对值处理
                //支持100+ABS(DTCG1_586_1-T20101_STK-T20201_STK+T20301_STK)-T20401_STK
                //支持(DTCG1_586_1-T20101_STK-T20201_STK)*ABS(T20101_STK-T20201_STK+T20301_STK)
                //支持ABS(T20101_STK-T20201_STK+T20301_STK)-T20401_STK
                if (brABSFind == true)
                {
                    // Runs only after every name has become a number, because ReplaceABSToIIF only
                    // rewrites ABS calls whose argument is numbers and operators.
                    strTestFormula = ReplaceABSToIIF(strTestFormula);
                }
              
                ////////////////////////////////////////
                //对strTestFormual进行实例化测试,如果求值失败(如除以零),
                //则给所有的参数重新分配随机数后再试,最多再试3次
                /////////////////////////////////////////
                double dValue = EvalNumericByDataTable(strTestFormula);
                // Double.MaxValue signals a failed evaluation. Random values can fail where others
                // succeed, for example a division by (a-b) when both names drew the same number,
                // so up to three retries use fresh values.
                int tryCount = 0;
                while (dValue == Double.MaxValue && tryCount++ < 3)
                {
                    //给所有的指标赋一个随机数
                    for (int i = 0; i < arrNumber.Count; i++)
                    {
                        string arg = arrNumber[i].ToString();
                        double random1 = Math.Round(Rand.NextDouble() * 10, 2);
                        arrNumber[i] = random1;//更新arrNumber所对应的值
                        // The previous number is replaced as text, and arrNumber keeps the new
                        // value so that the next retry can find it.
                        strTestFormula = strTestFormula.Replace(arg, random1.ToString());
                    }
                    dValue = EvalNumericByDataTable(strTestFormula);
                }

                // Past the function check, InvalidFuncArray is null on both success and failure,
                // so callers cannot rely on it after an evaluation failure.
                InvalidFuncArray = null;
                if (dValue == Double.MaxValue)
                {
                    return false;
                }

                //通过测试
                return true;
            }
            catch (Exception ex)
            {
                // Any exception gives false with both outputs null.
                InvalidFuncArray = null;
                ParamsInfoTable = null;
                return false;
            }
        }

        //将ABS函数替换为IIF函数的形式
        public static string ReplaceABSToIIF(string SrcExpression)
        {
            // The pattern accepts ABS calls whose argument is signed numbers joined by arithmetic
            // operators, which is what ValidateAndCheckExpression leaves behind after it puts
            // numbers in place of names.
            string strNumberPattern = "[+-]?\\d*\\.?\\d*";
            string strABSExpressionCheck = "(" + strNumberPattern + ")+([\\+\\-\\*/" + "\\]" + strNumberPattern + ")*";
            string strABSMatchPattern  = WFPDataType.CASBFunc + "\\(" + strABSExpressionCheck + "\\)";

            // The input is upper-cased first, so the returned text is upper-case even where
            // nothing was rewritten.
            string strTestFormula = SrcExpression.ToUpper();
            MatchCollection myCollection = Regex.Matches(strTestFormula, strABSMatchPattern, RegexOptions.IgnoreCase);
            for (int i = 0; i < myCollection.Count; i++)
            {
                if (myCollection[i].Success)
                {
                    Match myMatch = myCollection[i];
                    string strOldResult = myMatch.Value;
                    string strParam = strOldResult.Replace("ABS(",""); 
                    strParam = strParam.Replace(")","");
                    // DataTable expressions have IIF but no ABS, so |x| is written as a
                    // conditional. "ABS(1.5-2)" becomes "IIF((1.5-2)>0,(1.5-2),-(1.5-2))".
                    string strNewResult = "IIF((" + strParam + ")>0,(" + strParam + "),-(" + strParam + "))";
                    strTestFormula = strTestFormula.Replace(strOldResult, strNewResult);
                }
            }
            return strTestFormula;
        }

        /// <summary>
        /// 使用DataTable对数字表达式求值
        /// </summary>
        /// <param name="strExpression">数字表达式字符串</param>
        /// <returns>如果求值成功,返回计算结果,否则返回Double.MaxValue</returns>
        public static Double EvalNumericByDataTable(string strExpression)
        {
            // Uses the DataColumn expression engine as a calculator: one computed string column
            // and one row, whose value is converted to double. "1+2" gives 3. Any error, including
            // a result that does not convert, returns Double.MaxValue, which callers treat as
            // failure.
            try
            {
                DataTable dt = new DataTable();
                DataColumn dc = new DataColumn("col1", typeof(string), strExpression);
                dt.Columns.Add(dc);
                dt.Rows.Add("");
                return Convert.ToDouble(dt.Rows[0][0]);
            }
            catch
            {
                return Double.MaxValue; 
            }
        }

        /// <summary>
        /// 使用DataTable对布尔表达式求值
        /// </summary>
        /// <param name="strExpression">布尔表达式字符串</param>
        /// <returns>返回运算值</returns>
        public static bool EvalBoolByDataTable(string strExpression)
        {
            // Same evaluation method as EvalNumericByDataTable, with a boolean result. A failure
            // returns false, which cannot be told apart from an expression that evaluates to
            // false.
            try
            {
                DataTable dt = new DataTable();
                DataColumn dc = new DataColumn("col1", typeof(string), strExpression);
                dt.Columns.Add(dc);
                dt.Rows.Add("");
                return Convert.ToBoolean(dt.Rows[0][0]);
            }
            catch
            {
                return false;
            }
        }

        //返回指标计算过程中参数指标与统计函数的对应关系,如MAX[T20101_STK]对应<T20101_STK,MAX>
        public static NameValueCollection GetParamConvertFuncSet(QunGuiInfo  CurQunGuiInfo)
        {
            // Maps each stored parameter name to the aggregate function wrapped around it in the
            // expression, or to "" when there is none. The names come from
            // CalcExpressionPararmGuis, so the result reflects the last saved or loaded list.
            // Indicators of any other process type, and any exception, give null.
            try
            {
                if (CurQunGuiInfo.GuiProcessType != EnumGuiProcessType.emConverge)
                {
                    return null;
                }
                string[] strParamArray = CurQunGuiInfo.CalcExpressionPararmGuis.Split(',');
                if (strParamArray.Length == 0)
                {
                    return null;
                }
                
                string strCalclateExpression = CurQunGuiInfo.CalcExpression;
                NameValueCollection ParamConvertFuncTable = new NameValueCollection();
                for (int i = 0; i < strParamArray.Length; i++)
                {
                    // Only the first whole-name occurrence of each name is checked, case-sensitively,
                    // so "_A" is not found inside "_AB". A name not found gives 0 and so falls into
                    // the "" branch.
                    int intStartIdx = Regex.Match(strCalclateExpression, "\\b" + strParamArray[i] + "\\b").Index;  //获取找到的参数乡值指标在公式中的开始位置

                    // An index of 2 or less leaves no room for a function name and its bracket
                    // before the parameter, so the parameter is treated as plain.
                    if (intStartIdx <= 2)
                    {
                        //带开始的索引太小,则不会是类似:BUB_A2_BUF_ALL[XX]-->MIN[XX]这种形式的公式
                        ParamConvertFuncTable.Add(strParamArray[i], "");
                    }
                    else
                    {
                        //截取范围-->中括号前后2位
                        string strFuncName = "";
                        // The scan starts two characters before the name, skipping its opening
                        // bracket, and runs backwards over the letters before it. Example:
                        // "MAX(X1)" gives "MAX", and "(MAX(X1))" and "1+MAX(X1)" also give "MAX".
                        for (int k = intStartIdx - 2; k >= 0; k--)
                        {
                            if (!char.IsLetter(strCalclateExpression[k]))
                            {
                                break;
                            }
                            strFuncName = strCalclateExpression[k] + strFuncName;
                        }
                        if (strFuncName == "")
                        {
                            ParamConvertFuncTable.Add(strParamArray[i], "");
                        }
                        else
                        {
                            //如果strFuncName在ConvergeFunc中则strParamArray[i]就可以转化为统计函数形式
                            bool IfConvert = false;
                            // The letters found are compared to the allowed function names
                            // exactly, with case counted. Letters that are not an allowed name,
                            // such as a lower-case "max", leave the parameter mapped to "".
                            for (int j = 0; j < WFPDataType.CAllowConvergeFunc.Count; j++)
                            {
                                if (strFuncName == WFPDataType.CAllowConvergeFunc.Keys[j])
                                {
                                    ParamConvertFuncTable.Add(strParamArray[i], strFuncName);
                                    IfConvert = true;
                                    break;
                                }
                            }
                            if (IfConvert == false)
                            {
                                ParamConvertFuncTable.Add(strParamArray[i], "");
                            }
                        }
                    }
                }
                // Each stored parameter gets exactly one entry, because SaveToDB builds the list
                // from distinct Hashtable keys.
                return ParamConvertFuncTable;
            }
            catch (Exception e)
            {
                return null;
            }
        }
    }//clsQunGuiInfo
}
