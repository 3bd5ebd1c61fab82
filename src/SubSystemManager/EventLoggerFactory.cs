using System;
using System.Configuration;

namespace IXVOTEC.MSRP.SubSystemManager
{
    /// <summary>
    /// 事件日志工厂 (one shared instance). Used inside catch blocks, so nothing here throws.
    /// </summary>
    public class EventLoggerFactory
    {
        private static readonly EventLoggerFactory m_Instance = new EventLoggerFactory();

        private readonly EventLogger m_FirstEventLogger = new EventLogger();
        private readonly EnumAppRunModel m_AppRunModel = EnumAppRunModel.Client;

        private EventLoggerFactory()
        {
            try
            {
                string runModel = ConfigurationManager.AppSettings["AppRunModel"];
                EnumAppRunModel configModel;
                if (Enum.TryParse(runModel, true, out configModel) && Enum.IsDefined(typeof(EnumAppRunModel), configModel))
                {
                    m_AppRunModel = configModel;
                }
            }
            catch (Exception)
            {
                // An unreadable configuration keeps the default Client model.
            }
        }

        /// <summary>
        /// 得到日志工厂
        /// </summary>
        public static EventLoggerFactory GetLoggerFactory()
        {
            return m_Instance;
        }

        /// <summary>
        /// 默认日志
        /// </summary>
        public EventLogger FirstEventLogger
        {
            get
            {
                return m_FirstEventLogger;
            }
        }

        /// <summary>
        /// 运行模式 (appSettings key "AppRunModel", default Client)
        /// </summary>
        public EnumAppRunModel AppRunModel
        {
            get
            {
                return m_AppRunModel;
            }
        }
    }
}
