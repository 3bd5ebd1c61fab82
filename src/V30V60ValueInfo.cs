/*
 * Carries one work face's V30 and V60 gas parameter values together with the time they were
 * calculated. Both constructors set the fields once, and only get-only properties read them back,
 * so an instance does not change after it is built.
 */
using System;
using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.MetadataLib;
using System.Data.SqlClient;
namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 工作面瓦斯基本参数信息
    /// </summary>
    [Serializable]
    public class V30V60ValueInfo
    {
        /// <summary>
        /// 初始化瓦斯基本参数对象
        /// </summary>
        /// <param name="WorkFaceCode">工作面编码</param>
        /// <param name="V30Value">瓦斯基本参数V30</param>
        public V30V60ValueInfo(string WorkFaceCode,  double V30Value, DateTime CalcTime)
        {
            // This overload takes no V60, so V60Value keeps the field default of 0 and reads the
            // same as a measured V60 of exactly 0.
            m_WorkFaceCode = WorkFaceCode;
            m_V30Value = V30Value;
            m_CalcTime = CalcTime;
        }
        /// <summary>
        /// 初始化瓦斯基本参数对象
        /// </summary>
        /// <param name="WorkFaceCode">工作面编码</param>
        /// <param name="V30Value">瓦斯基本参数V30</param>
        /// <param name="V60Value">瓦斯基本参数V60</param>
        public V30V60ValueInfo(string WorkFaceCode, double V30Value, double V60Value, DateTime CalcTime)
        {
            m_WorkFaceCode = WorkFaceCode;
            m_V30Value = V30Value;
            m_V60Value = V60Value;
            m_CalcTime = CalcTime;
        }
        #region 变量
        /// <summary>
        /// Initializers run before either constructor body, so these defaults survive only for
        /// fields that a constructor does not assign; a null WorkFaceCode argument still replaces
        /// the empty string.
        /// </summary>
        private string m_WorkFaceCode = "";

        private double m_V30Value = 0;
        private double m_V60Value = 0;
        private DateTime m_CalcTime;


        #endregion

        #region 基本属性
        /// <summary>
        /// 工作面编码
        /// </summary>
        public string WorkFaceCode
        {
            get { return m_WorkFaceCode; }
        }

       
        /// <summary>
        /// 瓦斯基本参数V30
        /// </summary>
        public double V30Value
        {
            get { return m_V30Value; }
        }
        /// <summary>
        /// 该瓦斯基本参数V60
        /// </summary>
        public double V60Value
        {
            get { return m_V60Value; }
        }

        /// <summary>
        /// 该参数计算的时间
        /// </summary>
        public DateTime CalcTime
        {
            get { return m_CalcTime; }
        }
        #endregion
    }
}
