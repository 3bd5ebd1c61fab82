/*
 * Builds a Crystal Reports prediction report for one work face and shows it in the viewer docked
 * on the form. The constructor wraps the given work-face info, feature layer and three IDs in a
 * WFPReportData. SetWFPReportParameter then builds one DataSet of named tables, opens five
 * subreports of a WFPReoportMain by file name, and fills and binds each of them. It then sets the
 * main report's parameters, binds the whole DataSet and hands the report to the viewer. The layout
 * code moves, sizes and hides report objects looked up by exact name, so the .rpt files must
 * contain objects with those names. The export methods all read m_MainReport, which is set only
 * when the build finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.WFPCommon.WFPReport;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 工作面突出危险性预测报表显示
    /// </summary>
    public partial class frmCrystalReport : Form
    {
        //报表的结构名称定义
        private const string CReportBaseInfoSubReportName = "msrpwwfreportsubbaseinfo.rpt";
        /// <summary>
        /// Subreport file names passed to OpenSubreport in SetWFPReportParameter. Each one is
        /// opened by this exact name, so it must match a subreport embedded in WFPReoportMain.
        /// </summary>
        private const string CBoreDepthSubReportName = "mycrossreport.rpt";
        private const string CBoreDepthGuiValueReportName = "MSRPWWFReportSubCross.rpt";
        private const string CDynamicGuiValueReportName = "WFPReportDynamicGuiValue.rpt";
        private const string CHistoryGuiValueReportName = "msrpwwfreportsubround.rpt";

        //临时 内存表名称定义
        private const string CReportBaseInfoTableName = "CoalLayerDetail";
        /// <summary>
        /// Table names inside the shared DataSet. The formulas written later refer to RoundData
        /// columns by name. CBoreStrechMapTableName is used as both the table name and its single
        /// byte[] column name.
        /// </summary>
        private const string CBoreStrechMapTableName = "Image";
        private const string CBoreContentTableName = "BoreContent";
        private const string CBoreDepthValueTableName = "BoreDepth";
        private const string CBoreMaxValueTableName = "BoreMaxValue";
        private const string CDynamicGuiValueTableName = "DynamicGuiData";
        private const string CHistoryGuiValueTableName = "RoundData";

        //最大可以显示的历史指标值数量
        private const int CMaxDynamicGuiCount = 6;

        //报表文本框控件的高度和宽度
        private const int CTextFieldWidth = 1760;
        /// <summary>
        /// Box height for the dynamic-value subreport. Together with the width above it fixes the
        /// slots: slot i spans (i-1)*1760 to i*1760 across and 0 to 400 down, so slot 3 covers 3520
        /// to 5280.
        /// </summary>
        private const int CTextFieldHeight = 400;

        /////////////////通过上面传入的参数/////////////////////
        /// <summary>
        /// 工作面的工作面表信息
        /// </summary>
        private WorkFaceBaseInfo m_CurWorkFaceInfo;
        /// <summary>
        /// 钻孔信息
        /// </summary>
        private System.Collections.SortedList m_pZuanKongList = new System.Collections.SortedList();
        /// <summary>
        /// 工作面报表的数据源集合
        /// </summary>
        private int pBaseInfoTableCount = 0;
        /// <summary>
        /// 当前生成的报表的数据集合
        /// </summary>
        private WFPReportData m_CurReportData;
        /// <summary>
        /// 报表实例
        /// </summary>
        private ReportDocument m_MainReport=null;
        /// <summary>
        /// 报表主体
        /// </summary>
        public ReportDocument CurMainWFPReport
        {
            // Null until SetWFPReportParameter completes. After a failed construction the export
            // methods meet a null report and take their failure paths.
            get { return m_MainReport; }
        }

        /// <summary>
        /// Only handed on to WFPReportData in the constructor.
        /// </summary>
        private IFeatureLayer m_pTunnFeatureLayer = null;

        /// <summary>
        /// Builds the bare viewer with no report loaded, so CurMainWFPReport stays null for a form
        /// made this way.
        /// </summary>
        public frmCrystalReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 工作面预测结果报表显示窗体的构造函数
        /// </summary>
        /// <param name="CurWorkFaceBaseInfo"></param>
        public frmCrystalReport(WorkFaceBaseInfo CurWorkFaceBaseInfo,IFeatureLayer pTunnFeatureLayer, int PreMasterID, int WorkLogID, int SerialNum)
        {
            // Any failure while loading data or building the report is logged and swallowed. The
            // form is still created, but its viewer is empty and m_MainReport stays null.
            try
            {
                InitializeComponent();

                this.m_CurWorkFaceInfo = CurWorkFaceBaseInfo;
                this.m_pTunnFeatureLayer = pTunnFeatureLayer;
                //准备装换数据
                m_CurReportData = new WFPReportData(m_CurWorkFaceInfo,m_pTunnFeatureLayer,PreMasterID,WorkLogID,SerialNum);
                // Must run after m_CurReportData is assigned, because every fill step reads from
                // it.
                SetWFPReportParameter();
            }
            catch (Exception er)
            {
                SubSystemManager.EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(er);
                return;
            }
        }
        /// <summary>
        /// 生成主体报表内的数据集合
        /// </summary>
        /// <returns></returns>
        private DataSet CreateReportFrameDataSet()
        {
            //钻孔文本内容
            DataSet wfpReportDataSet = new DataSet();
            // Later steps fill these tables in place: FunSetBoreInfo fills BoreContent and
            // BoreMaxValue, and FunSetBaseInfo fills CoalLayerDetail. RoundData keeps its single
            // DateTime column and no rows.
            DataTable boreContentTable = new DataTable(CBoreContentTableName);
            boreContentTable.Columns.Add("BoreName", Type.GetType("System.String"));
            boreContentTable.Columns.Add(CBoreContentTableName, Type.GetType("System.String"));
            wfpReportDataSet.Tables.Add(boreContentTable);

            //最大值指标
            DataTable boreMaxValueTable = new DataTable(CBoreMaxValueTableName);
            boreMaxValueTable.Columns.Add("指标名称", Type.GetType("System.String"));
            boreMaxValueTable.Columns.Add("指标值", Type.GetType("System.String"));
            boreMaxValueTable.Columns.Add("临界值", Type.GetType("System.String"));
            wfpReportDataSet.Tables.Add(boreMaxValueTable);

            //涉及的工作面基本信息
            DataTable WFPReportBaseInfoTable = new DataTable(CReportBaseInfoTableName);
            WFPReportBaseInfoTable.Columns.Add("CnName", Type.GetType("System.String"));
            WFPReportBaseInfoTable.Columns.Add("Value", Type.GetType("System.String"));
            WFPReportBaseInfoTable.Columns.Add("GroupName", Type.GetType("System.String"));
            wfpReportDataSet.Tables.Add(WFPReportBaseInfoTable);

            DataTable HistoryGuiValueTable = new DataTable(CHistoryGuiValueTableName);
            HistoryGuiValueTable.Columns.Add("预测时间", Type.GetType("System.DateTime"));
            wfpReportDataSet.Tables.Add(HistoryGuiValueTable);

            //监控动态指标值
            DataTable DynamicGuiValueTable = m_CurReportData.ExportDynamicGuiValueDataTable();
            // Renamed so the DataSet holds it as DynamicGuiData, the name SetDynamicGuiValueInfo
            // uses to read it back.
            DynamicGuiValueTable.TableName = CDynamicGuiValueTableName;
            wfpReportDataSet.Tables.Add(DynamicGuiValueTable);

            //钻孔布置图
            DataTable boreStrechMapTable = new DataTable(CBoreStrechMapTableName);
            boreStrechMapTable.Columns.Add(CBoreStrechMapTableName, Type.GetType("System.Byte[]"));
            // Writes the bore sketch to the local disk. The next lines read Temp\Temp.bmp under
            // the application folder as raw bytes into one byte[] row. If no file is there, the
            // Image table stays empty.
            m_CurReportData.LoadBoreSketchToLocal();
            string boreStrechMapFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp", "Temp.bmp");
            if (System.IO.File.Exists(boreStrechMapFile))
                boreStrechMapTable.Rows.Add(System.IO.File.ReadAllBytes(boreStrechMapFile));
            wfpReportDataSet.Tables.Add(boreStrechMapTable);

            return wfpReportDataSet;
        }

        /// <summary>
        /// 预测报表最大值指标子报表
        /// </summary>
        /// <param name="BoreDepthInfoReport"></param>
        private void FunSetBoreInfo(ReportDocument BoreDepthInfoReport, DataSet pDataSet)
        {
            // Both tables belong to the shared DataSet, so rows added here go wherever it is
            // bound. BoreMaxValue is bound to the cross subreport in SetWFPReportParameter, and
            // both tables go to the main report with the DataSet.
            DataTable boreContentTable = pDataSet.Tables[CBoreContentTableName];
            DataTable boreMaxValueTable = pDataSet.Tables[CBoreMaxValueTableName];

            DataTable GuiInfoTable = new DataTable("GuiInfoTable");
            DataTable GuiMaxDataTable = new DataTable("GuiMaxDataTable");
            DataTable boreDepthValueTable = new DataTable();
            try
            {
                // If this export throws, the error is swallowed and the subreport is left without
                // this source. The out tables then hold whatever the call left in them, possibly
                // still the empty tables created above, and the copy loops add nothing.
                boreDepthValueTable = m_CurReportData.ExportBoreDepthGuiInfoToDataTable(out GuiInfoTable, out GuiMaxDataTable);
                boreDepthValueTable.TableName = CBoreDepthValueTableName;
                BoreDepthInfoReport.SetDataSource(boreDepthValueTable);
            }
            catch (Exception) { }
            //导入钻孔文本内容
            if (GuiInfoTable != null)
            {
                // Each content row pairs the hole number with "name:value" text. For example, hole
                // K1 with indicator q and value 2.1 becomes the row (K1, "q:2.1").
                foreach (DataRow GuiInfoRow in GuiInfoTable.Rows)
                    boreContentTable.Rows.Add(GuiInfoRow["钻孔孔号"], GuiInfoRow["指标名称"] + ":" + GuiInfoRow["指标值"]);
            }
            //导入预测最大值指标表格
            if (GuiMaxDataTable != null && GuiMaxDataTable.Rows.Count > 0)
            {
                // Columns are copied by position, so the export's first three columns must be
                // name, value and critical value, in that order.
                for (int i = 0; i < GuiMaxDataTable.Rows.Count; i++)
                {
                    DataRow CurNewRow = boreMaxValueTable.NewRow();
                    CurNewRow[0] = GuiMaxDataTable.Rows[i][0];
                    CurNewRow[1] = GuiMaxDataTable.Rows[i][1];
                    CurNewRow[2] = GuiMaxDataTable.Rows[i][2];
                    boreMaxValueTable.Rows.Add(CurNewRow);
                }
            }    
        }

        /// <summary>
        /// 工作面基本信息子报表:单指标(ZhM)、静态指标(ZhD)和区域指标(ZhW)
        /// </summary>
        private void FunSetBaseInfo(ReportDocument ReportBaseInfoReport, DataSet pDataSet)
        {
            DataTable WFPReportBaseInfoTable = pDataSet.Tables[CReportBaseInfoTableName];
            try
            {
                // All three exports run while the array is being built. If any one throws, the
                // catch skips every group and the subreport is bound to an empty table.
                DataTable[] GroupTables = { m_CurReportData.ExportWorkFaceZhMGuiInfoToDataTable(), m_CurReportData.ExportWorkFaceZhDGuiInfoToDataTable(), m_CurReportData.ExportWorkFaceZhWGuiInfoToDataTable() };
                // Each row is tagged with its source code in GroupName, so rows from the three
                // exports stay distinguishable in one table.
                string[] GroupNames = { "ZhM", "ZhD", "ZhW" };
                for (int i = 0; i < GroupTables.Length; i++)
                {
                    foreach (DataRow GuiRow in GroupTables[i].Rows)
                        WFPReportBaseInfoTable.Rows.Add(GuiRow["指标名称"], GuiRow["指标值"], GroupNames[i]);
                }
            }
            catch (Exception) { }
            // The table is bound even after a failure, so this subreport always has a source.
            ReportBaseInfoReport.SetDataSource(WFPReportBaseInfoTable);
        }

        /// <summary>
        /// 预测报表打钻效果历史检验子报表
        /// </summary>
        /// <param name="HistoryGuiValueReport"></param>
        /// <param name="CurReportFrameDataSet"></param>
        private void SetHistoryGuiValueDataInfo(ReportDocument HistoryGuiValueReport, DataSet CurReportFrameDataSet,WFPReoportMain CurMainReport)
        {
            //获取绑定的数据源
            DataTable HistoryGuiValueTable = CurReportFrameDataSet.Tables[CHistoryGuiValueTableName];
            //历史的动态指标信息数据集
            DataTable HistoryGuiValueInfoTable = new DataTable();
            try
            {
                // On failure the empty table remains. Conversion is then skipped and, with only
                // one column, no slots are laid out.
                HistoryGuiValueInfoTable = m_CurReportData.ExportHistoryDataToDataTable();
            }
            catch (Exception er)
            {
                ;
            }
            //将最多可显示的指标数进行赋值之前给定
            try
            {
                ////////////////////////////////////根据报表给定的字段动态显示////////////////////////////////////////
                //根据用户当前的选择值重新组织数据集 如果当前有历史指标值才进行转换 不然就空出一行
                if (HistoryGuiValueInfoTable != null && HistoryGuiValueInfoTable.Rows.Count > 0)
                {
                    // The converted table is a new object. The DataSet's own RoundData table stays
                    // empty, and only this subreport is rebound to the converted table.
                    HistoryGuiValueTable = ConvertHistoryGuiValueTable2(HistoryGuiValueInfoTable);
                }
                HistoryGuiValueReport.SetDataSource(HistoryGuiValueTable);

                //赋值给参数的实际字段指标
                int ColumnCount = HistoryGuiValueTable.Columns.Count;
                // Fifteen is the time column plus seven name/value pairs. The cap limits which
                // named slots the loops below touch.
                if (ColumnCount > 15) ColumnCount = 15;

                //设定不显示的参数值标签框
                for (int i = 1; i < ColumnCount; i++)
                {
                    // Slot i needs report objects ZhiBiao{i}, ZhiBiaoName{i}, ZhiBiaoBox{i} and
                    // ZhiBiaoNameBox{i}. A missing one throws into the outer catch and stops all
                    // remaining layout. Here i runs from 1 to ColumnCount-1, so n pairs lay out
                    // slots 1 to 2n.
                    FieldObject zhiBiaoObject = (FieldObject)HistoryGuiValueReport.ReportDefinition.ReportObjects["ZhiBiao" + i.ToString()];
                    zhiBiaoObject.ObjectFormat.HorizontalAlignment = Alignment.HorizontalCenterAlign;

                    FieldObject zhiBiaoNameObject = (FieldObject)HistoryGuiValueReport.ReportDefinition.ReportObjects["ZhiBiaoName" + i.ToString()];
                    zhiBiaoNameObject.ObjectFormat.HorizontalAlignment = Alignment.HorizontalCenterAlign;

                    BoxObject boxObject = (BoxObject)HistoryGuiValueReport.ReportDefinition.ReportObjects["ZhiBiaoBox" + i.ToString()];
                    BoxObject zhiBiaoNameBox = (BoxObject)HistoryGuiValueReport.ReportDefinition.ReportObjects["ZhiBiaoNameBox" + i.ToString()];
                    zhiBiaoNameBox.LineThickness = 10;
                    boxObject.LineThickness = 10;

                    zhiBiaoObject.ObjectFormat.EnableSuppress = false;
                    zhiBiaoNameObject.ObjectFormat.EnableSuppress = false;
                    boxObject.ObjectFormat.EnableSuppress = false;
                    zhiBiaoNameBox.ObjectFormat.EnableSuppress = false;

                    FieldObject reportDateTime = (FieldObject)HistoryGuiValueReport.ReportDefinition.ReportObjects["DataTime1"];
                    // Integer division puts three slots in each row: slots 1 to 3 get top 0, slots
                    // 4 to 6 get 720, and slots 7 to 9 get 1440.
                    int topBase = (i - 1) / 3 * 720;
                    // The width of DataTime1 is the left margin where the first slot of each row
                    // starts.
                    int widthValue = reportDateTime.Width;

                    // Layout units are report twips; a name box and a value box each 360 high,
                    // stacked, with the text offset 60 down inside each; three slots to a row,
                    // each row 720 below the one before.
                    int BoxHeight = 360;
                    int valueHeight = 60;    //相对BoxHeight向下偏移的距离
                    int valueWidth = 2045;
                    int valueBoxWidth = valueWidth;
                    int valueStrHeight = 240;
                    //设定文本框文件呢
                    if (i % 3 == 1)
                    {
                        // The first slot of a row starts at the margin. Example with margin 1500
                        // and i=4: the name box spans 1500 to 3545 across and 720 to 1080 down,
                        // the value box 1080 to 1440, the name text top is 780 and the value text
                        // top is 1140.
                        zhiBiaoNameBox.Top = topBase;
                        zhiBiaoNameBox.Right = widthValue + valueBoxWidth;
                        zhiBiaoNameBox.Bottom = topBase + BoxHeight;
                        zhiBiaoNameBox.Left = widthValue;
                        
                        boxObject.Top = zhiBiaoNameBox.Bottom;
                        boxObject.Left = zhiBiaoNameBox.Left;
                        boxObject.Bottom = boxObject.Top + BoxHeight;
                        boxObject.Right = zhiBiaoNameBox.Right;

                        zhiBiaoNameObject.Top = topBase + valueHeight;
                        zhiBiaoNameObject.Left = widthValue;
                        zhiBiaoNameObject.Width = valueWidth;
                        zhiBiaoNameObject.Height = valueStrHeight ;

                        zhiBiaoObject.Top = topBase + BoxHeight + valueHeight;
                        zhiBiaoObject.Left = zhiBiaoNameObject.Left;
                        zhiBiaoObject.Width =zhiBiaoNameObject.Width;
                        zhiBiaoObject.Height = zhiBiaoNameObject.Height ;
                    }
                    else
                    {
                        // Later slots start at the right edge of the previous slot's name box, so
                        // slot i-1 must already be placed in this same pass. With margin 1500,
                        // slot 5 spans 3545 to 5590.
                        BoxObject zhiBiaoNameBoxPre = (BoxObject)HistoryGuiValueReport.ReportDefinition.ReportObjects["ZhiBiaoNameBox" + (i - 1).ToString()];
                        FieldObject ZhiBiaoName1 = (FieldObject)HistoryGuiValueReport.ReportDefinition.ReportObjects["ZhiBiaoName" + (i - 1).ToString()];
                        zhiBiaoNameBox.Top = topBase;
                        zhiBiaoNameBox.Right = zhiBiaoNameBoxPre.Right + valueBoxWidth;
                        zhiBiaoNameBox.Bottom = topBase + BoxHeight;
                        zhiBiaoNameBox.Left = zhiBiaoNameBoxPre.Right;
                      
                        boxObject.Top = zhiBiaoNameBox.Bottom;
                        boxObject.Left = zhiBiaoNameBox.Left;
                        boxObject.Bottom = boxObject.Top + BoxHeight;
                        boxObject.Right = zhiBiaoNameBox.Right;

                        zhiBiaoNameObject.Top = topBase + valueHeight;
                        zhiBiaoNameObject.Left = zhiBiaoNameBox.Left;
                        zhiBiaoNameObject.Width = valueWidth ;
                        zhiBiaoNameObject.Height = valueStrHeight ;

                        zhiBiaoObject.Top = topBase + BoxHeight + valueHeight;
                        zhiBiaoObject.Left = zhiBiaoNameObject.Left;
                        zhiBiaoObject.Width = zhiBiaoNameObject.Width;
                        zhiBiaoObject.Height = zhiBiaoNameObject.Height;
                    }
                }
                //设置实际的值
                for (int i = 1; i <= (ColumnCount - 1) / 2; i++)
                {
                    try
                    {
                        // Binds slot i to the converted columns: the name formula to {RoundData.i}
                        // and the value formula to {RoundData.iValue}. With 15 columns this covers
                        // slots 1 to 7. A missing formula skips only that slot.
                        FormulaFieldDefinition zhiBiao = HistoryGuiValueReport.DataDefinition.FormulaFields["ZhiBiao" + i.ToString()];
                        zhiBiao.Text = "{RoundData." + i.ToString() + "Value}";
                        FormulaFieldDefinition zhiBiaoName = HistoryGuiValueReport.DataDefinition.FormulaFields["ZhiBiaoName" + i.ToString()];
                        zhiBiaoName.Text = "{RoundData." + i.ToString() + "}";
                    }
                    catch (Exception) { }
                }
                //重新调整 日期显示
                int LineCount =FunGetCodeNum(ColumnCount - 1);
                int MiddleIndex = 1;
                // Middle line: 1 for two lines, 2 for three lines, 3 for five lines.
                if (LineCount % 2 == 0) MiddleIndex = LineCount / 2;
                else MiddleIndex = LineCount / 2 + 1;
                for (int i = 0; i < LineCount; i++)
                {
                    // Needs DataTime1 to DataTime{LineCount}. Every field visited is suppressed
                    // except the middle one, which is shown at left 200 with its bottom at 600.
                    FieldObject DateTimeInfo = (FieldObject)HistoryGuiValueReport.ReportDefinition.ReportObjects["DataTime" + (i + 1)];
                    DateTimeInfo.ObjectFormat.EnableSuppress = true;
                    if (i + 1 == MiddleIndex)
                    {
                        // In the even case the loop stops at the middle, so later DataTime fields
                        // keep their design settings. In the odd case the remaining fields are
                        // still suppressed.
                        if (LineCount % 2 == 0)
                        {
                            DateTimeInfo.Top = 600 - DateTimeInfo.Height;
                            DateTimeInfo.Left = 200;
                            DateTimeInfo.ObjectFormat.EnableSuppress = false;
                            break;
                        }
                        else
                        {
                            DateTimeInfo.ObjectFormat.EnableSuppress = false;
                            DateTimeInfo.Top =  600 - DateTimeInfo.Height;
                            DateTimeInfo.Left = 200;
                        }
                    }
                }
                FormulaFieldDefinition DataTimeField = HistoryGuiValueReport.DataDefinition.FormulaFields["DataTime"];
                // Points the shared DataTime formula at the first column of the bound table, the
                // 预测时间 text.
                if (DataTimeField != null) DataTimeField.Text = "{RoundData." + HistoryGuiValueTable.Columns[0].ColumnName + "}";
                ///////////////////////////根据记录列数调整文本框显示高度//////////////////////////
                TextObject HistoryText = CurMainReport.ReportDefinition.ReportObjects["TextHistory"] as TextObject;
                // History rows beyond the first two push the main report's TextHistory down.
                // Example: 4 rows, 2 lines and a text height of 300 give (2*2*800 + 300*2)/2 =
                // 1900.
                int HistoryTopCount = HistoryGuiValueTable.Rows.Count - 2;
                if (HistoryTopCount > 0)
                {
                    int TopBase = (HistoryTopCount * LineCount * (800) + HistoryText.Height*2)/2;
                    if (HistoryText != null) HistoryText.Top = TopBase;
                }
            }
            catch (Exception er)
            {
                ;
            }
        }
        /// <summary>
        /// 将从数据库中返回的历史指标表进行转换 重组一下
        /// 注意修改字段名称必须跟报表的主体一致 这个逻辑不容易出错
        /// 因为字段显示名称和实际的字段板最好不要相同
        /// </summary>
        /// <param name="pTable"></param>
        /// <returns name="pNowTable">数据集中的内存表</returns>
        private void ConvertHistoryGuiValueTable(DataTable pTable,ref DataTable pNowTable)
        {
            try
            {
                // Pivots raw rows into one row per time, writing into the caller's table. The
                // column pairs are sized by the rows sharing the first row's time. Rows are then
                // removed from pTable as they are consumed, so the source ends up empty.
                DataRow TopRow = pTable.Rows[0];
                pNowTable.Columns.Clear();
                pNowTable.Rows.Clear();
                pNowTable.Columns.Add("预测时间", Type.GetType("System.String"));
                // Filters on the first column, using the first row's value as a quoted literal.
                string selectStr = pTable.Columns[0].ColumnName + "='" + TopRow[0].ToString() + "'";
                DataRow[] pRows= pTable.Select(selectStr);
                for (int i = 0; i < pRows.Length; i++)
                {                    
                    try
                    {
                        DataRow row = pRows[i];
                        int fieldIndex = i + 1;
                        pNowTable.Columns.Add(fieldIndex.ToString(), row[1].GetType());
                        pNowTable.Columns.Add(fieldIndex.ToString() + "Value", row[2].GetType());
                    }
                    catch (Exception er) { }
                }
                ///////////////////////////////////////////////////////////////////////////////
                //实际上在一个时间节点上的信息只有3条 因此需要转换为一条
                while (pTable.Rows.Count > 0)
                {
                    TopRow = pTable.Rows[0];
                    selectStr = pTable.Columns[0].ColumnName + "='" + TopRow[0].ToString()+ "'";
                    // Sorting by 预测时间 requires the source table to have a column with that name.
                    pRows = pTable.Select(selectStr,"预测时间 DESC");
                    DataRow newRow = pNowTable.NewRow();
                    for(int i=0;i<pRows.Length;i++)
                    {
                        TopRow = (DataRow)pRows.GetValue(i);
                        System.DateTime CurTime = System.Convert.ToDateTime(TopRow[0].ToString());
                        // Only the date part is kept, as yyyy-MM-dd.
                        newRow[0] = CurTime.ToString("yyyy-MM-dd");
                        // Slots cycle through 1 to 3, so a fourth row at the same time overwrites
                        // slot 1.
                        int fieldIndex = i % 3 + 1;

                        try
                        {
                            newRow[fieldIndex.ToString()] = TopRow[1].ToString();
                            newRow[fieldIndex.ToString() + "Value"] = TopRow[2].ToString();
                            // Removing each consumed row is what lets the while loop end.
                            pTable.Rows.Remove(TopRow);
                        }
                        catch
                        {
                        }
                        
                    }
                    pNowTable.Rows.Add(newRow);
                } 
            }
            catch (Exception er)
            {
                throw er;
            }
        }
        /// <summary>
        /// Pivots (time, name, value) rows into one row per distinct time text, with columns 预测时间,
        /// 1, 1Value, 2, 2Value and so on. The number of pairs comes from how many rows share the
        /// first row's time. Example: (t1,A,1), (t1,B,2), (t2,A,3), (t2,B,4) give [t1,A,1,B,2] and
        /// [t2,A,3,B,4].
        /// </summary>
        private DataTable ConvertHistoryGuiValueTable2(DataTable SrcDataTable)
        {
            DataTable DesDataTable = new DataTable();
            try
            {
                DesDataTable.Columns.Add("预测时间", typeof(string));
                DataRow TopRow = SrcDataTable.Rows[0];
                string selectStr = SrcDataTable.Columns[0].ColumnName + "='" + TopRow[0].ToString() + "'";
                DataRow[] pRows = SrcDataTable.Select(selectStr);
                for (int i = 0; i < pRows.Length; i++)
                {
                    DataRow row = pRows[i];
                    int fieldIndex = i + 1;
                    // Column types are taken from the rows of the first time group.
                    DesDataTable.Columns.Add(fieldIndex.ToString(), row[1].GetType());
                    DesDataTable.Columns.Add(fieldIndex.ToString() + "Value", row[2].GetType());
                }
                // Groups source row indices by their time text. SortedList orders the output rows
                // by string comparison of that text, and rows within one time keep their source
                // order.
                SortedList<string, List<int>> DataTimeList = new SortedList<string, List<int>>();
                for (int i = 0; i < SrcDataTable.Rows.Count; i++)
                {
                    TopRow = SrcDataTable.Rows[i];

                    string DataTime = TopRow[0].ToString();
                    if (!DataTimeList.ContainsKey(DataTime))
                        DataTimeList.Add(DataTime, new List<int>());
                    DataTimeList[DataTime].Add(i);
                }
                foreach (string pTimeNode in DataTimeList.Keys)
                {
                    List<int> RowIndexs = DataTimeList[pTimeNode];
                    DataRow newRow = DesDataTable.NewRow();
                    newRow[0] = pTimeNode;
                    for (int i = 0; i < RowIndexs.Count; i++)
                    {
                        DataRow tempRow = SrcDataTable.Rows[RowIndexs[i]];
                        string GuiName = tempRow[1].ToString();
                        object GuiValue = tempRow[2];
                        // Pair i goes to columns 2i+1 and 2i+2. A time with more rows than the
                        // first time runs past the last column, and the catch then returns only
                        // the rows already added.
                        newRow[i * 2 + 1] = GuiName;
                        newRow[i * 2 + 2] = GuiValue;
                    }
                    DesDataTable.Rows.Add(newRow);
                }
                return DesDataTable;
            }
            catch(Exception er)
            {
                return DesDataTable;
            }
        }

        /// <summary>
        /// 获取文本框的显示名称信息 .确保全部字段为中文
        /// </summary>
        private void SetReportCaptionInfo(WFPReoportMain CurWFPMainReport, DataSet WFPReportBaseInfoDataSet)
        {            
            //获取预警人,日期,距离,操作员,操作时间,措施信息等等
            string ReportMan = "";
            // These defaults remain when the general info is null or reading it throws.
            DateTime ReportTime =System.Convert.ToDateTime("1900-01-01");
            double Distance = 0;
            string Operator = "";
            DateTime MeasureTime = System.Convert.ToDateTime("1900-01-01");
            string WFMeasure = "";
            EnumBoreUseType BoreUseType;
            //默认工作面预测的标题
            string CaptionName = "工作面突出危险性预测(效果检验)记录报告单";
            //默认钻孔名称
            string BoreName = "钻孔布置图";
            try
            {
                WFPReportGeneralInfo CurWFPGeneralInfo = m_CurReportData.ExportWFPGeneralInfo();
                if (CurWFPGeneralInfo != null)
                {
                    ReportMan = CurWFPGeneralInfo.GaugerName;
                    ReportTime = CurWFPGeneralInfo.GaugerDate;
                    Distance = CurWFPGeneralInfo.DistanceToRefPoint;
                    Operator = CurWFPGeneralInfo.OperatorName;
                    MeasureTime = CurWFPGeneralInfo.RcdTime;
                    WFMeasure = CurWFPGeneralInfo.WFMessures;
        
                    BoreUseType = CurWFPGeneralInfo.EnumBoreUseType;
                    // Both branches set the same caption and differ only in the bore image title:
                    // 效检钻孔布置图 for EnumBoreUseType.EffectProve and 预测钻孔布置图 otherwise.
                    if (BoreUseType == EnumBoreUseType.EffectProve) 
                    {
                        CaptionName = "工作面突出危险性预警结果报告单";
                        BoreName = "效检钻孔布置图";
                    }
                    else
                    {
                        CaptionName = "工作面突出危险性预警结果报告单";
                        BoreName = "预测钻孔布置图";
                    }
                }                
            }
            catch
            {
            }
            //获取预警预测结论
            string QuShiResult="";
            string PreWarnResult="";
            string WFPNote="";
            string MineCodeCn="";
            // Defaults to now and feeds the report-time parameter. If GetCoalAndWFName throws,
            // GetPrewarningResult is skipped and all four results keep their defaults.
            DateTime pWFPDateTime=System.DateTime.Now;
            try
            {
                //获取矿名称
                MineCodeCn = m_CurReportData.GetCoalAndWFName();
                //项目A的预测成果
                m_CurReportData.GetPrewarningResult(out QuShiResult, out PreWarnResult, out WFPNote,out pWFPDateTime);
            }
            catch
            {
            }

            //开始赋值
            CurWFPMainReport.SetParameterValue(CurWFPMainReport.Parameter_m_Distance.ParameterFieldName, Distance.ToString());
            // Parameter names come from the typed report's own parameter fields. Every parameter
            // listed is set, falling back to the defaults above when data was missing.
            CurWFPMainReport.SetParameterValue(CurWFPMainReport.Parameter_mPrewarningNote.ParameterFieldName, WFPNote);
            CurWFPMainReport.SetParameterValue(CurWFPMainReport.Parameter_m_ReportMan.ParameterFieldName, ReportMan);
            CurWFPMainReport.SetParameterValue(CurWFPMainReport.Parameter_m_ReportTime.ParameterFieldName, pWFPDateTime.ToString("yyyy年MM月dd日 HH:mm"));
            CurWFPMainReport.SetParameterValue(CurWFPMainReport.Parameter_m_Measure.ParameterFieldName, WFMeasure);
            CurWFPMainReport.SetParameterValue(CurWFPMainReport.Parameter_m_MineCodeCn.ParameterFieldName, MineCodeCn); 
            CurWFPMainReport.SetParameterValue(CurWFPMainReport.Parameter_m_QuShiResult.ParameterFieldName, QuShiResult);
            CurWFPMainReport.SetParameterValue(CurWFPMainReport.Parameter_m_WWFPreWarnResult.ParameterFieldName, PreWarnResult); 
            CurWFPMainReport.SetParameterValue(CurWFPMainReport.Parameter_m_Caption.ParameterFieldName, CaptionName);
            CurWFPMainReport.SetParameterValue(CurWFPMainReport.Parameter_m_BoreNameImg.ParameterFieldName,BoreName);
}

        /// <summary>
        /// 设定显示的表格对象
        /// 通过加载驱动打开指定的报表
        /// </summary>
        private void SetWFPReportParameter()
        {
            //拼写报表数据集
            DataSet WFPReportBaseInfoDataSet = CreateReportFrameDataSet();

            //实例化主体报表
            WFPReoportMain CurMainReport = new WFPReoportMain();
            // Order matters here. The subreports are filled and bound before the main
            // SetDataSource. The caption and dynamic steps run after history so they work on the
            // same report instance.
            ReportDocument ReportBaseInfoReport = CurMainReport.OpenSubreport(CReportBaseInfoSubReportName);
            FunSetBaseInfo(ReportBaseInfoReport, WFPReportBaseInfoDataSet);

            ReportDocument BoreDepthInfoReport = CurMainReport.OpenSubreport(CBoreDepthSubReportName);
            FunSetBoreInfo(BoreDepthInfoReport, WFPReportBaseInfoDataSet);
            
            ReportDocument GuiInfoReport = CurMainReport.OpenSubreport(CBoreDepthGuiValueReportName);
            // BoreMaxValue now holds the rows FunSetBoreInfo copied in.
            GuiInfoReport.SetDataSource(WFPReportBaseInfoDataSet.Tables[CBoreMaxValueTableName]);
            ReportDocument HistoryGuiValueReport = CurMainReport.OpenSubreport(CHistoryGuiValueReportName);
            // Binds the empty RoundData table first, so the subreport has a source even if history
            // loading or conversion fails.
            HistoryGuiValueReport.SetDataSource(WFPReportBaseInfoDataSet.Tables[CHistoryGuiValueTableName]);
            //隐藏不需要的数值标签控件
            SetHistoryGuiValueDataInfo(HistoryGuiValueReport, WFPReportBaseInfoDataSet, CurMainReport);
            SetReportCaptionInfo(CurMainReport, WFPReportBaseInfoDataSet);
            SetDynamicGuiValueInfo(CurMainReport, WFPReportBaseInfoDataSet, CurMainReport.OpenSubreport(CDynamicGuiValueReportName));
            CurMainReport.SetDataSource(WFPReportBaseInfoDataSet);
            this.m_MainReport = CurMainReport;
            // Reached only when every step above succeeded. An exception anywhere earlier leaves
            // m_MainReport null and the viewer empty.
            rptView.ReportSource = CurMainReport;
        }
        /// <summary>
        /// 工作面预测最大值指标信息报
        /// </summary>
        /// <param name="CurWFPMainReport"></param>
        /// <param name="WFPReportBaseInfoDataSet"></param>
        private void SetDynamicGuiValueInfo(WFPReoportMain CurWFPMainReport, DataSet WFPReportBaseInfoDataSet,ReportDocument DynamicValueReport)
        {
            //设置动态字段的显示内容 最多显示6个
            try
            { 
                DataTable DynamicGuiValueTable = WFPReportBaseInfoDataSet.Tables[CDynamicGuiValueTableName];

                // Shows at most six values: RowCount is the smaller of the row count and
                // CMaxDynamicGuiCount.
                int RowCount = DynamicGuiValueTable.Rows.Count > CMaxDynamicGuiCount ? CMaxDynamicGuiCount : DynamicGuiValueTable.Rows.Count;

                DataTable NewDynamicGuiValueTable = new DataTable("DynamicGuiValue");
                object[] ValueArray = new object[RowCount];
                for (int i = 0; i < RowCount; i++)
                {
                    DataRow TempRow = DynamicGuiValueTable.Rows[i];
                    // Each value is shown as "first column:second column" text.
                    ValueArray[i] = TempRow[0].ToString() + ":" + TempRow[1].ToString();
                }
                
                for(int i=0;i<RowCount;i++)
                {
                    string FieldName = "DynamicValue" + System.Convert.ToString(i + 1);
                    NewDynamicGuiValueTable.Columns.Add(FieldName);
                }

                // A single row holds every value, with the i-th source row in column
                // DynamicValue{i}. With no source rows the table has no columns and one empty row.
                NewDynamicGuiValueTable.Rows.Add(ValueArray);

                //根据最大显示容量来进行动态显示
                for (int i = 1; i <= CMaxDynamicGuiCount; i++)
                {
                    // Used slot: the formula is bound, the field is placed at left (i-1)*1760 and
                    // top 100, and the box is drawn 1760 wide and 400 high with no top line. With
                    // 4 values the slots start at 0, 1760, 3520 and 5280, and slots 5 and 6 take
                    // the else branch.
                    if (i <= RowCount)
                    {
                        string FieldName = "DynamicGuiValue" + System.Convert.ToString(i);
                        FormulaFieldDefinition DynamicFormulaField = DynamicValueReport.DataDefinition.FormulaFields[FieldName];
                        DynamicFormulaField.Text = "{DynamicGuiValue.DynamicValue" + i.ToString() + "}";
                        FieldObject zhiBiaoName = (FieldObject)DynamicValueReport.ReportDefinition.ReportObjects[FieldName];
                        zhiBiaoName.ObjectFormat.EnableSuppress = false;
                        zhiBiaoName.Left = (i - 1) * CTextFieldWidth;
                        zhiBiaoName.Top = 100;
                        zhiBiaoName.Width = CTextFieldWidth;
                        zhiBiaoName.ObjectFormat.HorizontalAlignment = Alignment.HorizontalCenterAlign;

                        BoxObject boxObject = (BoxObject)DynamicValueReport.ReportDefinition.ReportObjects["Box" + i.ToString()];
                        boxObject.Left = (i - 1) * CTextFieldWidth;
                        boxObject.Top = 0;
                        boxObject.Right = i * CTextFieldWidth;
                        boxObject.Bottom = CTextFieldHeight;
                        boxObject.LineThickness = 10;
                        boxObject.Border.TopLineStyle = LineStyle.NoLine;
                    }
                    else
                    {
                        // Unused slot: its field is left unsuppressed, but its box is collapsed to
                        // zero size with no line.
                        string FieldName = "DynamicGuiValue" + System.Convert.ToString(i);

                        FieldObject zhiBiaoName = (FieldObject)DynamicValueReport.ReportDefinition.ReportObjects[FieldName];
                        zhiBiaoName.ObjectFormat.EnableSuppress = false;
                        BoxObject boxObject = (BoxObject)DynamicValueReport.ReportDefinition.ReportObjects["Box" + i.ToString()];
                        boxObject.Left = 0;
                        boxObject.Top = 0;
                        boxObject.Right = 0;
                        boxObject.Bottom = 0;
                        boxObject.LineThickness = 0;
                        boxObject.LineStyle = LineStyle.NoLine;
                    }
                }
                // Objects named DynamicGuiValue{i} and Box{i} must exist for i from 1 to 6. A
                // missing one throws into the catch, and this binding is then skipped.
                DynamicValueReport.SetDataSource(NewDynamicGuiValueTable);
            }
            catch (Exception er)
            {
                
            }
        }
        /// <summary>
        /// 计算要显示的行数
        /// </summary>
        /// <param name="pCount"></param>
        /// <returns></returns>
        private int FunGetCodeNum(int pCount)
        {
            // Ceiling of pCount/3: 0 gives 0, 6 gives 2 and 7 gives 3.
            int LineCount=0;
            if(pCount%3!=0)
                LineCount = pCount / 3 + 1;
            else 
                LineCount = pCount / 3 ;
            return LineCount;
        }

        /// <summary>
        /// 导出报表
        /// </summary>
        public void FunExportPdf()
        {
            string FilePath="";
            System.Windows.Forms.SaveFileDialog SavePdfDialog=new System.Windows.Forms.SaveFileDialog();
            try
            {
                SavePdfDialog.DefaultExt="pdf";
                SavePdfDialog.Filter = "pdf文件|*.pdf";
                SavePdfDialog.FileName = "工作面预警报表";
                // The dialog result is ignored. Cancelling leaves FileName at the default name,
                // which contains no colon, so the check below returns.
                SavePdfDialog.ShowDialog();
            }
            catch(Exception er)
            {
                SubSystemManager.EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(er);
                return;
            }
            FilePath = SavePdfDialog.FileName;
            // Exports only when the path contains ':', as a drive-letter path does. A path without
            // one, such as a UNC path, also returns here.
            if (FilePath.IndexOf(":") < 0) return;                

            try
            {
                // With m_MainReport null or the export failing, control reaches the catch and the
                // failure box is shown.
                m_MainReport.ExportToDisk(ExportFormatType.PortableDocFormat, FilePath);
                MessageBox.Show("Pdf文件已经保存成功", "成功提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch
            {
                MessageBox.Show("Pdf保存失败", "失败提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// 导出报表
        /// </summary>
        public void FunExportPdf(string strFilePath)
        {
            try
            {
                // Errors are swallowed without a message, so callers cannot tell whether the file
                // was written.
                m_MainReport.ExportToDisk(ExportFormatType.PortableDocFormat, strFilePath);

            }
            catch (Exception er)
            {
                return;
            }
        }

        /// <summary>
        /// 将报表导出流输出
        /// </summary>
        /// <returns>返回一个流</returns>
        public System.IO.Stream FunExportReportToStream()
        {
            try
            {
                    // On failure this returns Stream.Null rather than null, so callers get an
                    // empty stream.
                    return m_MainReport.ExportToStream(ExportFormatType.PortableDocFormat);
                
            }
            catch
            {
               return System.IO.Stream.Null;
            }
        }
        /// <summary>
        /// 将报表导出流输出
        /// </summary>
        /// <returns>返回一个流</returns>
        public byte[] FunExportReportToBlod()
        {
            try
            {
                // This export is used only for its type test; the bytes come from a second export
                // to disk. A result that is not a MemoryStream gives null.
                System.IO.Stream theStream = m_MainReport.ExportToStream(ExportFormatType.PortableDocFormat);
                if (theStream is System.IO.MemoryStream)
                {
                    string temPath = System.AppDomain.CurrentDomain.BaseDirectory + "Temp\\";
                    if (!System.IO.Directory.Exists(temPath)) { System.IO.Directory.CreateDirectory(temPath); }
                    // The file name comes from the current tick count, and any existing file with
                    // that name is deleted first.
                    string savepath = temPath + System.DateTime.Now.Ticks + ".pdf";
                    if (System.IO.File.Exists(savepath)) System.IO.File.Delete(savepath);
                    m_MainReport.ExportToDisk(ExportFormatType.PortableDocFormat, savepath);
                    // The file is closed and deleted however the read ends.
                    System.IO.FileStream fileStream = new System.IO.FileStream(savepath, System.IO.FileMode.OpenOrCreate);
                    try
                    {
                        // A zero-length file yields an empty array.
                        byte[] buffer = new byte[fileStream.Length];
                        if (fileStream.Length > 0)
                        {
                            fileStream.Read(buffer, 0, (int)fileStream.Length);
                        }
                        return buffer;
                    }
                    finally
                    {
                        fileStream.Close();
                        System.IO.File.Delete(savepath);
                    }
                }
                return null;

            }
            catch
            {
                // Any failure, including a null m_MainReport, returns null.
                return null;
            }
        }
    }
}
