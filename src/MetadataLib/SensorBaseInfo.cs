using System;

namespace IXVOTEC.MSRP.MetadataLib
{
    /// <summary>
    /// 传感器基本信息 (no database access). Every text starts as "".
    /// </summary>
    [Serializable]
    public class SensorBaseInfo
    {
        #region 成员变量

        /// <summary>
        /// Every text field starts as "", so a getter returns null only after a setter stores null.
        /// [Serializable] serializes these fields by name, so renaming one breaks reading streams
        /// written with the old name.
        /// </summary>
        protected string m_Code = "";           //传感器编号
        protected string m_Address = "";        //安装地点
        /// <summary>
        /// A short, so only -32768..32767 can be held.
        /// </summary>
        protected short m_Type;                 //类型
        protected string m_Unit = "";           //单位
        /// <summary>
        /// Numeric fields default to 0, which cannot be told apart from a real setting of 0.
        /// </summary>
        protected int m_Lc;                     //量程
        /// <summary>
        /// Setters store values as given. Nothing checks a cut-off against its restore value, an
        /// alarm against its release value, or any of them against Lc.
        /// </summary>
        protected int m_Upddz;                  //上限断电值
        protected int m_Downddz;                //下限断电值
        protected int m_Updfz;                  //上限复电值
        protected int m_Downdfz;                //下限复电值
        protected int m_UpAlarm;                //上限报警值
        protected int m_UpAlarmNo;              //上限解除报警值
        protected int m_DownAlarm;              //下限报警值
        protected int m_DownAlarmNo;            //下限解除报警值
        protected string m_T0 = "";             //0态名称
        protected string m_T1 = "";             //1态名称
        protected string m_T2 = "";             //2态名称
        protected string m_Ref = "";            //关联传感器
        protected string m_Remark = "";         //备注
        protected int m_Flag;                   //标志

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public SensorBaseInfo()
        {
        }

        #region 属性

        /// <summary>
        /// 传感器编号
        /// </summary>
        public string Code
        {
            // No setter: Code changes only through m_Code in a derived class, and otherwise stays
            // "".
            get { return m_Code; }
        }

        /// <summary>
        /// 传感器安装地点
        /// </summary>
        public string Address
        {
            get { return m_Address; }
            set { m_Address = value; }
        }

        /// <summary>
        /// 传感器类型
        /// </summary>
        public short Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return m_Unit; }
            set { m_Unit = value; }
        }

        /// <summary>
        /// 量程
        /// </summary>
        public int Lc
        {
            get { return m_Lc; }
            set { m_Lc = value; }
        }

        /// <summary>
        /// 上限断电值
        /// </summary>
        public int Upddz
        {
            get { return m_Upddz; }
            set { m_Upddz = value; }
        }

        /// <summary>
        /// 下限断电值
        /// </summary>
        public int Downddz
        {
            get { return m_Downddz; }
            set { m_Downddz = value; }
        }

        /// <summary>
        /// 上限复电值
        /// </summary>
        public int Updfz
        {
            get { return m_Updfz; }
            set { m_Updfz = value; }
        }

        /// <summary>
        /// 下限复电值
        /// </summary>
        public int Downdfz
        {
            get { return m_Downdfz; }
            set { m_Downdfz = value; }
        }

        /// <summary>
        /// 上限报警值
        /// </summary>
        public int UpAlarm
        {
            get { return m_UpAlarm; }
            set { m_UpAlarm = value; }
        }

        /// <summary>
        /// 上限解除报警值
        /// </summary>
        public int UpAlarmNo
        {
            get { return m_UpAlarmNo; }
            set { m_UpAlarmNo = value; }
        }

        /// <summary>
        /// 下限报警值
        /// </summary>
        public int DownAlarm
        {
            get { return m_DownAlarm; }
            set { m_DownAlarm = value; }
        }

        /// <summary>
        /// 下限解除报警值
        /// </summary>
        public int DownAlarmNo
        {
            get { return m_DownAlarmNo; }
            set { m_DownAlarmNo = value; }
        }

        /// <summary>
        /// 0态名称
        /// </summary>
        public string T0
        {
            get { return m_T0; }
            set { m_T0 = value; }
        }

        /// <summary>
        /// 1态名称
        /// </summary>
        public string T1
        {
            get { return m_T1; }
            set { m_T1 = value; }
        }

        /// <summary>
        /// 2态名称
        /// </summary>
        public string T2
        {
            get { return m_T2; }
            set { m_T2 = value; }
        }

        /// <summary>
        /// 关联传感器
        /// </summary>
        public string Ref
        {
            get { return m_Ref; }
            set { m_Ref = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return m_Remark; }
            set { m_Remark = value; }
        }

        /// <summary>
        /// 标志
        /// </summary>
        public int Flag
        {
            get { return m_Flag; }
            set { m_Flag = value; }
        }

        #endregion
    }
}
