using System.Configuration;

namespace IXVOTEC.MSRP.SystemConfig
{
    /// <summary>
    /// 系统基本配置, read once from the host program's configuration file.
    /// </summary>
    public sealed class MSRPBaseConfig
    {
        private static readonly MSRPBaseConfig m_Instance = new MSRPBaseConfig();

        private readonly string m_MSRPSdeDBConnString;

        private MSRPBaseConfig()
        {
            m_MSRPSdeDBConnString = ConfigurationManager.AppSettings["MSRPSdeDBConnString"] ?? "";
        }

        /// <summary>
        /// 唯一实例
        /// </summary>
        public static MSRPBaseConfig Instance
        {
            get
            {
                return m_Instance;
            }
        }

        /// <summary>
        /// 数据库连接串 (System.Data.SqlClient; appSettings key "MSRPSdeDBConnString", "" when unset)
        /// </summary>
        public string MSRPSdeDBConnString
        {
            get
            {
                return m_MSRPSdeDBConnString;
            }
        }
    }
}
