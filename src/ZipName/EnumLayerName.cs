namespace IXVOTEC.MSRP.ZipName
{
    /// <summary>
    /// 数据表(图层)名称. Members with the same value are different modules' names for one physical
    /// table; ZipClassName.GetLayerFullName gives that table's name.
    /// </summary>
    public enum EnumLayerName
    {
        /// <summary>
        /// 指标定义
        /// </summary>
        WFP_BaseGuiInfo = 25101,
        emGuiTable = 25101,
        QulGuiInfo = 25101,
        WfpGuiCfg = 25101,
        E_T_GUIENGLISHNAME = 25101,
        USERDYNAMICKJMETHOD = 25101,
        /// <summary>
        /// 定量指标阈值
        /// </summary>
        WFP_WorkFaceCommonParam = 25102,
        QunGuiValueInfo = 25102,
        /// <summary>
        /// 工作面与阈值关系
        /// </summary>
        WFP_CalcValueForMSingleSet = 25103,
        WorkFaceQunGuiValueInfo = 25103,
        /// <summary>
        /// 工作面与定量指标关系
        /// </summary>
        E_T_QUNYAJOINTABLE = 25104,
        emWorkFaceGuiAttrTable = 25104,
        /// <summary>
        /// 定性指标分级
        /// </summary>
        T_SaftyEva_QulGuiValueInfo = 25105,
        QulGuiScoreProportionTable = 25105,
        WfpGuiQulCfg = 25105,
        E_T_QIBIAOPANLIANGODE = 25105,
        /// <summary>
        /// 定量指标依赖定性指标规则
        /// </summary>
        WFPQunGuiDependsQulGui = 25106,
        /// <summary>
        /// 预定义函数
        /// </summary>
        emDestineFuncManageTable = 25107,
        /// <summary>
        /// 字段属性
        /// </summary>
        emFieldAttrTable = 25108,
        /// <summary>
        /// 预测规则
        /// </summary>
        T_FORECAST_RULE = 25109,
        /// <summary>
        /// 工作面
        /// </summary>
        E_E_WORKFACE = 25110,
        /// <summary>
        /// 回采工作面
        /// </summary>
        T_WFP_CoalFaceInfo = 25111,
        /// <summary>
        /// 掘进工作面
        /// </summary>
        WFPToPlanDugWorkFace = 25112,
        /// <summary>
        /// 回采日志
        /// </summary>
        EnumCoalLog = 25113,
        enumCoalLog = 25113,
        enumCoalFaceOperation = 25113,
        /// <summary>
        /// 掘进日志
        /// </summary>
        WFPDugFaceLog = 25114,
        EnumDugLog = 25114,
        enumDugLog = 25114,
        enumDugFaceOperation = 25114,
        T_WFP_DugFeatuerLogInfo = 25114,
        /// <summary>
        /// 钻孔
        /// </summary>
        WFP_BoreUseMagement = 25115,
        enumWorkFaceBore = 25115,
        EnumBoreComputeInfo = 25115,
        enumBoreInfo = 25115,
        /// <summary>
        /// 钻孔组测定信息与措施
        /// </summary>
        BOREPARAMETER = 25116,
        E_T_GUI_MEASURE = 25116,
        enumBoreMeasure = 25116,
        /// <summary>
        /// 预警结果主表
        /// </summary>
        WFP_WorkFaceMasterPrewarningResult = 25117,
        CBurstPreMaster = 25117,
        WFPREDMASTER = 25117,
        T_RESULT = 25117,
        /// <summary>
        /// 预警结果明细
        /// </summary>
        WFP_PreMasterGuicalcValueSet = 25118,
        CBurstPreDetail = 25118,
        T_RESULT_LAYER = 25118,
        WFPREDRESULT = 25118,
        enumPredictionDetail = 25118,
        CBurstUserViewResult = 25119,
        /// <summary>
        /// 用户
        /// </summary>
        BASEPERSONINFO = 25120,
        CLogUser = 25120,
        CM_BaseMineResource = 25121,
        K5_传感器变更日志 = 25122,
        WFPREDREPORT = 25123,
        WFPSysCode = 25124,
        enumPrediction = 25125,
        enumPredictionH = 25126,
        enumForecastSheetInfo = 25127,
        enumForecastSheetBackup = 25128,
        /// <summary>
        /// 工作面传感器绑定
        /// </summary>
        WFP_WorkFaceSensor = 25129,
        /// <summary>
        /// 工作面与定性指标关系
        /// </summary>
        E_T_FACEANDSHEETJOINTABLE = 25130,
        WorkFaceQulGuiInfo = 25130,
        emWorkFaceStaticTable = 25131
    }
}
