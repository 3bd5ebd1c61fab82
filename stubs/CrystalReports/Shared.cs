// Stand-in for SAP Crystal Reports: the CrystalDecisions.Shared types the project's code names.

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// 导出格式。本替身一律导出为 UTF-8 文本（见 ReportDocument.ExportToDisk）。
    /// </summary>
    public enum ExportFormatType
    {
        PortableDocFormat
    }

    /// <summary>
    /// 报表对象的水平对齐方式。
    /// </summary>
    public enum Alignment
    {
        HorizontalCenterAlign
    }

    /// <summary>
    /// 报表对象的线型。
    /// </summary>
    public enum LineStyle
    {
        NoLine
    }

    /// <summary>
    /// 导出选项；项目只在 ToolboxBitmap 特性中引用这个类型。
    /// </summary>
    public class ExportOptions
    {
    }

    /// <summary>
    /// 报表请求的上下文，作为 ICachedReport.GetCustomizedCacheKey 的参数。
    /// </summary>
    public class RequestContext
    {
    }
}
