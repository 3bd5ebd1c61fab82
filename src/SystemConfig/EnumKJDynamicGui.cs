/*
 * Five dynamic indicator names numbered 0 to 4; none shares a value.
 */
namespace IXVOTEC.MSRP.SystemConfig
{
    /// <summary>
    /// 监控系统实时计算的动态指标
    /// </summary>
    public enum EnumKJDynamicGui
    {
        WaveCrest = 0,
        WaveWidth = 1,
        KV = 2,
        V30 = 3,
        V60 = 4
    }
}
