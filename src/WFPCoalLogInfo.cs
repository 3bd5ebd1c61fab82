/*
 * Exposes a coal-mining log record as read-only properties. The constructor only forwards the log
 * ID to the base class, and each override returns the matching field declared there. No code in
 * this class writes those fields, so the getters report whatever the base class holds.
 */
using System;

namespace IXVOTEC.MSRP.WFPCommon
{
    public class WFPCoalLogInfo : IXVOTEC.MSRP.MetadataLib.CoalLogBaseInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="CoalLogID">采煤日志ID</param>
        public WFPCoalLogInfo(int CoalLogID)
            : base(CoalLogID)
        {
        }
        /// <summary>
        /// Every property in this class has only a getter, so callers cannot change the record
        /// through it.
        /// </summary>
        public override bool IsNew
        {
            get
            {
                return m_IsNew;
            }
        }
        public override int CoalLogID
        {
            get
            {
                return m_CoalLogID;
            }
        }
        public override DateTime CoalDate
        {
            get
            {
                return m_CoalDate;
            }
        }
        public override int CoalTeamID
        {
            get
            {
                return m_CoalTeamID;
            }
        }
        public override int CoalClassID
        {
            get
            {
                return m_CoalClassID;
            }
        }
        public override string CoalFaceID
        {
            get
            {
                return m_CoalFaceID;
            }
        }
        public override double MTunLength
        {
            get
            {
                return m_MTunLength;
            }
        }
        public override double WTunLength
        {
            get
            {
                return m_WTunLength;
            }
        }
        public override double MTunLengthNo
        {
            get
            {
                return m_MTunLengthNo;
            }
        }
        public override double WTunLengthNo
        {
            get
            {
                return m_WTunLengthNo;
            }
        }
        /// <summary>
        /// The totals are returned as stored and are not computed from the per-tunnel lengths here.
        /// </summary>
        public override double TotalMLength
        {
            get
            {
                return m_TotalMLength;
            }
        }
        public override double TotalWLength
        {
            get
            {
                return m_TotalWLength;
            }
        }
        /// <summary>
        /// Backed by the base field m_OpreratiorID.
        /// </summary>
        public override string OperatorID
        {
            get
            {
                return m_OpreratiorID;
            }
        }
        public override DateTime RcdTime
        {
            get
            {
                return m_RcdTime;
            }
        }
        public override string Remark
        {
            get
            {
                return m_Remark;
            }
        }
    }
}
