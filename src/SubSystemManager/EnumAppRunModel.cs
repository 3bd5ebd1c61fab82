/*
 * Run modes; EventLoggerFactory parses appSettings AppRunModel, defaulting to Client.
 */
namespace IXVOTEC.MSRP.SubSystemManager
{
    /// <summary>
    /// 程序运行模式
    /// </summary>
    public enum EnumAppRunModel
    {
        EnumMsrpApp = 0,
        Client = 1,
        Server = 2
    }
}
