using System;

namespace IXVOTEC.MSRP.MetadataLib
{
    /// <summary>
    /// 指标基类 (base of the quantitative and qualitative indicator classes)
    /// </summary>
    public abstract class WFPGuiBaseInfo
    {
        #region 成员变量

        /// <summary>
        /// Subclasses fill these fields and the base class never reads the database. Strings start
        /// as "", so an unset name reads as empty rather than null.
        /// </summary>
        protected int m_GuiID;                                  //指标ID
        protected string m_GuiChName = "";                      //中文名称
        protected string m_GuiEnName = "";                      //英文名称
        protected string m_GuiUnit = "";                        //单位
        protected EnumGuiEffectType m_GuiEffectType;            //作用类型
        protected EnumGuiPurposeType m_GuiPurposeType;          //用途
        protected EnumGuiPropertyType m_GuiPropertyType;        //属性类型
        protected EnumGuiDimensionType m_GuiDimensionType;      //维度
        protected EnumGuiPhysicsType m_GuiPhysicsType;          //物理类型
        protected bool m_IsDirectPrewarning;                    //是否直接预警
        protected EnumGuiProcessType m_GuiProcessType;          //处理类型
        protected EnumGuiInputType m_GuiInputType;              //输入方式
        protected bool m_IsInputVisible;                        //输入是否可见
        /// <summary>
        /// Output starts visible while input starts hidden (false), so a subclass sets
        /// m_IsInputVisible itself when needed.
        /// </summary>
        protected bool m_IsOutputVisible = true;                //输出是否可见
        protected string m_DestineFuncName = "";                //预定义函数名
        protected int m_GuiProcessPRI;                          //处理优先级
        protected bool m_IsUsing;                               //是否使用
        protected string m_DefPerson = "";                      //定义人
        protected DateTime m_DefTime;                           //定义时间
        protected string m_Remark = "";                         //备注
        protected bool m_IsNewGui;                              //是否新指标
        protected bool m_IsUpdated;                             //是否已修改

        #endregion

        /// <summary>
        /// 构造函数 (no database access)
        /// </summary>
        protected WFPGuiBaseInfo()
        {
        }

        #region 属性

        /// <summary>
        /// 指标ID
        /// </summary>
        public abstract int GuiID { get; }

        /// <summary>
        /// 处理优先级
        /// </summary>
        public abstract int GuiProcessPRI { get; }

        /// <summary>
        /// 是否新指标
        /// </summary>
        public abstract bool IsNewGui { get; }

        /// <summary>
        /// 是否已修改
        /// </summary>
        public abstract bool IsUpdated { get; }

        /// <summary>
        /// 属性类型 (read through base references; the subclasses hide it)
        /// </summary>
        public EnumGuiPropertyType GuiPropertyType
        {
            get
            {
                return m_GuiPropertyType;
            }
        }

        /// <summary>
        /// 中文名称 (read through base references; the subclasses hide it)
        /// </summary>
        public string GuiChName
        {
            get
            {
                return m_GuiChName;
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 保存到数据库
        /// </summary>
        public abstract bool SaveToDB();

        /// <summary>
        /// 由作用类型得到属性类型: Qun* → emQunGui, Qul* → 定性指标.
        /// </summary>
        protected static EnumGuiPropertyType GetPropertyTypeByEffectType(EnumGuiEffectType GuiEffectType)
        {
            // Only the three Qul* members map to 定性指标. Every other value falls to emQunGui,
            // including values outside the enum, so a new qualitative effect type must be added
            // here.
            switch (GuiEffectType)
            {
                case EnumGuiEffectType.QulDynamic:
                case EnumGuiEffectType.QulStatic:
                case EnumGuiEffectType.QulRegional:
                    return EnumGuiPropertyType.定性指标;
                default:
                    return EnumGuiPropertyType.emQunGui;
            }
        }

        /// <summary>
        /// 由作用类型得到物理类型: Dynamic → 动态类指标, Static → 静态类指标, Regional → 通用防突区域类.
        /// </summary>
        protected static EnumGuiPhysicsType GetPhysicsTypeByEffectType(EnumGuiEffectType GuiEffectType)
        {
            // Only the Static and Regional pairs are listed. Everything else counts as 动态类指标, such
            // as QulDynamic or an undefined value, so keep this in step with
            // GetPropertyTypeByEffectType.
            switch (GuiEffectType)
            {
                case EnumGuiEffectType.QunStatic:
                case EnumGuiEffectType.QulStatic:
                    return EnumGuiPhysicsType.静态类指标;
                case EnumGuiEffectType.QunRegional:
                case EnumGuiEffectType.QulRegional:
                    return EnumGuiPhysicsType.通用防突区域类;
                default:
                    return EnumGuiPhysicsType.动态类指标;
            }
        }

        #endregion
    }
}
