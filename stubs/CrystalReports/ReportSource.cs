// Stand-in for SAP Crystal Reports: the CrystalDecisions.ReportSource types the project's code names.
using System;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CrystalDecisions.ReportSource
{
    /// <summary>
    /// 可缓存的报表：由它生成报表对象。
    /// </summary>
    public interface ICachedReport
    {
        bool IsCacheable { get; set; }
        bool ShareDBLogonInfo { get; set; }
        TimeSpan CacheTimeOut { get; set; }
        ReportDocument CreateReport();
        string GetCustomizedCacheKey(RequestContext request);
    }

    /// <summary>
    /// 报表缓存的常量。
    /// </summary>
    public static class CachedReportConstants
    {
        /// <summary>
        /// 缓存报表的默认超时时间。
        /// </summary>
        public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromMinutes(10);
    }
}
