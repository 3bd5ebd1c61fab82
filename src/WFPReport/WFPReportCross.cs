/*
 * Binds a Crystal Reports document to the layout WFPReportSubCross.rpt and adds a companion
 * component that a report viewer can cache. WFPReportSubCross fixes its resource name and exposes
 * the first five sections of the loaded definition by position. CachedWFPReportSubCross answers
 * the viewer's caching questions with constant values and creates a new WFPReportSubCross on every
 * CreateReport call. The two classes share nothing except the component Site that is handed to
 * each new report.
 */
using System;

namespace IXVOTEC.MSRP.WFPCommon.WFPReport
{
    public class WFPReportSubCross : global::CrystalDecisions.CrystalReports.Engine.ReportClass
    {
        public WFPReportSubCross()
        {
        }

        /// <summary>
        /// The setter discards any value, so the report stays tied to WFPReportSubCross.rpt.
        /// </summary>
        public override string ResourceName
        {
            get
            {
                return "WFPReportSubCross.rpt";
            }
            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Section1 to Section5 map to Sections[0] to Sections[4] by position, so if the .rpt
        /// layout gains, loses or reorders sections these properties point at different sections.
        /// The attributes hide them from the property grid and from designer code serialization.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section1
        {
            get
            {
                return ((global::CrystalDecisions.CrystalReports.Engine.ReportDocument)(this)).ReportDefinition.Sections[0];
            }
        }

        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section2
        {
            get
            {
                return ((global::CrystalDecisions.CrystalReports.Engine.ReportDocument)(this)).ReportDefinition.Sections[1];
            }
        }

        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section3
        {
            get
            {
                return ((global::CrystalDecisions.CrystalReports.Engine.ReportDocument)(this)).ReportDefinition.Sections[2];
            }
        }

        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section4
        {
            get
            {
                return ((global::CrystalDecisions.CrystalReports.Engine.ReportDocument)(this)).ReportDefinition.Sections[3];
            }
        }

        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section5
        {
            get
            {
                return ((global::CrystalDecisions.CrystalReports.Engine.ReportDocument)(this)).ReportDefinition.Sections[4];
            }
        }
    }

    /// <summary>
    /// A custom report document that can be cached by the report viewer and 
    /// shared between different sessions.
    /// </summary>
    [global::System.Drawing.ToolboxBitmapAttribute(typeof(global::CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedWFPReportSubCross : global::System.ComponentModel.Component, global::CrystalDecisions.ReportSource.ICachedReport
    {
        public CachedWFPReportSubCross()
        {
        }

        /// <summary>
        /// Always true. This setter ignores assignments, as do the setters of ShareDBLogonInfo and
        /// CacheTimeOut.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
            get
            {
                return true;
            }
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Always false, so cached instances do not share database logon information.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            get
            {
                return false;
            }
            set
            {
                // do nothing
            }
        }

        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual global::System.TimeSpan CacheTimeOut
        {
            // Uses the library's default cache timeout constant.
            get
            {
                return global::CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Each call builds a fresh report and copies this component's Site onto it, so a report
        /// created from a designer-hosted component carries the same container context.
        /// </summary>
        public virtual global::CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
        {
            WFPReportSubCross rpt = new WFPReportSubCross();
            rpt.Site = this.Site;
            return rpt;
        }

        public virtual string GetCustomizedCacheKey(global::CrystalDecisions.Shared.RequestContext request)
        {
            // Returns null, adding no request-specific part to the cache key.
            string key = null;
            return key;
        }
    }
}
