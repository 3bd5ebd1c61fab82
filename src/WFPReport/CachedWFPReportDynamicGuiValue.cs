/*
 * Crystal Reports cache wrapper for the WFPReportDynamicGuiValue report, exposed as a designer
 * component through ICachedReport. It always reports the report as cacheable, with the default
 * timeout and no shared database logon, and CreateReport builds a fresh report instance for the
 * cache to hold.
 */
using System;
using System.Drawing;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;

namespace IXVOTEC.MSRP.WFPCommon.WFPReport {
	/// <summary>
	/// 对 WFPReportDynamicGuiValue 报表的内存缓存。
	/// </summary>
	[ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedWFPReportDynamicGuiValue : System.ComponentModel.Component, ICachedReport {
        public CachedWFPReportDynamicGuiValue() {
		}
		#region ICachedReport Members
		[
		    System.ComponentModel.Browsable(false)
		]
		[
		    System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
		]
		public virtual bool IsCacheable {
			get {
                return true;
			}
            // Assignments are ignored; the getter always returns true.
            set {
            }
		}
		
		[
		    System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
		]
		[
		    System.ComponentModel.Browsable(false)
		]
		public virtual bool ShareDBLogonInfo {
			get {
                return false;
			}
            set {
            }
		}
		
		[
		    System.ComponentModel.Browsable(false)
		]
		[
		    System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
		]
		public virtual TimeSpan CacheTimeOut {
			get {
				return CachedReportConstants.DEFAULT_TIMEOUT;
			}
            set {
            }
		}
		
		public virtual ReportDocument CreateReport() {
            WFPReportDynamicGuiValue rpt = new WFPReportDynamicGuiValue();
			// Hands the component's site to the report, so the report sits in the same container.
			rpt.Site = this.Site;
			return rpt;
		}
		
		public virtual string GetCustomizedCacheKey(RequestContext request) {
			// No request-specific key is added: null is returned for every request.
			string key = null;
			return key;
		}		
		#endregion
	}
}
