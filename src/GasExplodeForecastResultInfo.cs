/*
 * Holds one gas explosion forecast result for a working face: the face's base information, the
 * forecast grade, a description and the forecast time. The constructor sets all four values
 * together, and the properties have no setters, so the object's own fields do not change after
 * construction. It is marked serializable. Lists of it are what the listener base class forwards
 * to its clients as gas explosion forecasts.
 */
using System;
using System.Data.SqlClient;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;


namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 瓦斯爆炸预测结果类
    /// </summary>
    [Serializable()]
    public class GasExplodeForecastResultInfo
    {
        private IXVOTEC.MSRP.MetadataLib.WorkFaceBaseInfo m_pWorkFaceBaseInfo = null;
        /// <summary>
        /// Initialised by casting -1 rather than by naming an enum member; the only constructor
        /// always overwrites it, so the property never returns this value.
        /// </summary>
        private IXVOTEC.MSRP.MetadataLib.EnumExplosionSynGrade m_eEnumExplosionSynGrade = (IXVOTEC.MSRP.MetadataLib.EnumExplosionSynGrade)(-1);
        private string m_strExplosionSynDescription = "";
        private DateTime m_dtExplosionSynTime = DateTime.MinValue;

        /// <summary>
        /// 瓦斯爆炸预测结果
        /// </summary>
        /// <param name="pWorkFaceBaseInfo"></param>
        /// <param name="eEnumExplosionSynGrade"></param>
        /// <param name="strExplosionSynDescription"></param>
        /// <param name="dtExplosionSynTime"></param>
        public GasExplodeForecastResultInfo(IXVOTEC.MSRP.MetadataLib.WorkFaceBaseInfo pWorkFaceBaseInfo,
            IXVOTEC.MSRP.MetadataLib.EnumExplosionSynGrade eEnumExplosionSynGrade,string strExplosionSynDescription,DateTime dtExplosionSynTime)
        {
            // Arguments are stored as given, with no null or range checks, so a null face info or
            // description is returned unchanged by the properties.
            m_pWorkFaceBaseInfo = pWorkFaceBaseInfo;
            m_dtExplosionSynTime = dtExplosionSynTime;
            m_strExplosionSynDescription = strExplosionSynDescription;
            m_eEnumExplosionSynGrade = eEnumExplosionSynGrade;
        }
       
        /// <summary>
        /// 工作面基本信息
        /// </summary>
        public IXVOTEC.MSRP.MetadataLib.WorkFaceBaseInfo WorkFaceBaseInfo
        {
            get { return m_pWorkFaceBaseInfo; }
        }

        /// <summary>
        /// 预测结果描述
        /// </summary>
        public string ExplosionSynDescription
        {
            get { return m_strExplosionSynDescription; }
        }

        /// <summary>
        /// 预测等级
        /// </summary>
        public IXVOTEC.MSRP.MetadataLib.EnumExplosionSynGrade ExplosionSynGrade
        {
            get { return m_eEnumExplosionSynGrade; }
        }

        /// <summary>
        /// 预测时间
        /// </summary>
        public DateTime ExplosionSynTime
        {
            get { return m_dtExplosionSynTime; }
        }
    }

}
