namespace IXVOTEC.MSRP.MetadataLib
{
    // Every enum here is int-based: readers unbox boxed Int32 column values straight to them.
    // Members that name the same thing in different modules share one value.

    #region 指标

    /// <summary>
    /// 指标属性类型 (PropertyType / GuiPropertyType columns)
    /// </summary>
    public enum EnumGuiPropertyType
    {
        /// <summary>
        /// 定量指标. 0, so an object that never sets the property type is quantitative.
        /// </summary>
        emQunGui = 0,
        定量 = 0,
        Qunitative = 0,
        ProspectingGui = 0,
        Normal = 0,
        /// <summary>
        /// 定性指标
        /// </summary>
        定性指标 = 1,
        Qulitative = 1,
        NormalWorkFaceGui = 1,
        CoalBallIndex = 2
    }

    /// <summary>
    /// 指标处理类型 (GuiProcessType column, shared by quantitative and qualitative indicators)
    /// </summary>
    public enum EnumGuiProcessType
    {
        emDirectGet = 0,
        直接输入 = 0,
        /// <summary>
        /// 预定义函数计算
        /// </summary>
        emPredefFunc = 1,
        定性指标空间计算 = 1,
        emOuterRefGet = 2,
        emConverge = 3,
        emKjReceiveWrite = 4
    }

    /// <summary>
    /// 指标维度 (DimensionType of indicators and of prewarning detail values). A parameter of an
    /// aggregated indicator sits one level below it (value + 1).
    /// </summary>
    public enum EnumGuiDimensionType
    {
        emUnknow = -1,
        /// <summary>
        /// 工作面
        /// </summary>
        emWork = 0,
        单一指标 = 0,
        DIM_WORKFACE = 0,
        ExtracRate = 0,
        /// <summary>
        /// 钻孔
        /// </summary>
        emSecLane = 1,
        钻孔动态指标 = 1,
        DIM_BORE = 1,
        WaterFlow = 1,
        /// <summary>
        /// 钻孔深度
        /// </summary>
        emLane = 2,
        钻屑动态类指标 = 2,
        DIM_BOREDEPTH = 2
    }

    /// <summary>
    /// 指标输入方式 (InputType column)
    /// </summary>
    public enum EnumGuiInputType
    {
        直接键入 = 0,
        下拉框 = 1,
        InputContinueValue = 1,
        Tezheng = 2
    }

    /// <summary>
    /// 指标物理类型 (PhysicsType column)
    /// </summary>
    public enum EnumGuiPhysicsType
    {
        动态类指标 = 0,
        静态类指标 = 1,
        通用防突区域类 = 2
    }

    /// <summary>
    /// 指标作用类型 (EffectType column, T_FORECAST_RULE.UseGuiEffectType). The first three are
    /// quantitative, the last three qualitative; WFPGuiBaseInfo derives property and physics type
    /// from it.
    /// </summary>
    public enum EnumGuiEffectType
    {
        QunDynamic = 0,
        QunStatic = 1,
        QunRegional = 2,
        QulDynamic = 3,
        QulStatic = 4,
        QulRegional = 5
    }

    /// <summary>
    /// 指标用途 (PurposeType column). 0 means "not set".
    /// </summary>
    public enum EnumGuiPurposeType
    {
        钻屑法测试指标 = 1,
        接替工作面指标集 = 2,
        巷道预测指标集 = 3,
        通用防突指标集 = 4,
        区域验证指标集 = 5,
        钻孔瓦斯流量 = 6,
        WorkProgress = 11,
        WorkProgressGas = 12,
        WorkProgressRock = 13,
        AccidentAccount = 14,
        BoltProgress = 15,
        RoadwayCondition = 16,
        ExcavateProgress = 17
    }

    /// <summary>
    /// 指标值外部引用类型 (OuterRefType column; NULL is read as 255)
    /// </summary>
    public enum EnumGuiValueOuterRefType
    {
        emArgument = 1,
        emFieldData = 2,
        emQuGui = 3,
        emNoRef = 255
    }

    /// <summary>
    /// 空间字段类型 (emFieldAttrTable.FieldType codes)
    /// </summary>
    public enum EnumSpatialFieldType
    {
        emSpatialString = 1,
        emSpatialNumber = 2,
        emSpatialBoolean = 3,
        emSpatialDate = 4
    }

    /// <summary>
    /// 定性指标分值 (QulValue column; only 0..2 are valid)
    /// </summary>
    public enum EnumQulGuiScore
    {
        Grade0 = 0,
        Grade1 = 1,
        Grade2 = 2
    }

    /// <summary>
    /// 报表数据录入方式
    /// </summary>
    public enum EnumGuiDateInpuType
    {
        TextBox = 0,
        ComboBox = 1
    }

    #endregion

    #region 工作面与钻孔

    /// <summary>
    /// 工作面类型 (E_E_WORKFACE.FaceType, WFPToPlanDugWorkFace.DugFaceType)
    /// </summary>
    public enum EnumWorkFaceType
    {
        /// <summary>
        /// 回采工作面
        /// </summary>
        CoalFace = 0,
        EnumCoalFace = 0,
        enumCoalFace = 0,
        回采工作面 = 0,
        /// <summary>
        /// 掘进工作面 ("J" codes)
        /// </summary>
        DiggingFace = 1,
        EnumDugFace = 1,
        enumHeading = 1,
        掘进工作面 = 1,
        /// <summary>
        /// 采掘过煤门 ("S" codes)
        /// </summary>
        TunnelFace = 2,
        EnumTangentEyeFace = 2,
        enumPicking = 2,
        采掘过煤门 = 2,
        MineDrift = 3,
        ExcavateRoadWay = 4
    }

    /// <summary>
    /// 工作面状态 (E_E_WORKFACE.State)
    /// </summary>
    public enum EnumWorkFaceState
    {
        Working = 0,
        Finished = 1
    }

    /// <summary>
    /// 钻孔用途 (BoreUseType column)
    /// </summary>
    public enum EnumBoreUseType
    {
        /// <summary>
        /// 预测钻孔 (单孔)
        /// </summary>
        EnmuBoreTypeStart = 0,
        EnumSingleBore = 0,
        enumFaceApplied = 0,
        /// <summary>
        /// 措施后效检钻孔 (孔组)
        /// </summary>
        EnmuBoreTypeRepair = 1,
        EnumBoreGroup = 1,
        enumBored = 1,
        EffectProve = 1,
        线上进行特征参数测试 = 2
    }

    #endregion

    #region 预警

    /// <summary>
    /// 预测步骤 (PreStepType column; 0 and 1 line up with EnumBoreUseType)
    /// </summary>
    public enum EnumPrewarningStepType
    {
        Prediction = 0,
        EffectTest = 1,
        Roof = 2
    }

    /// <summary>
    /// 预警分类 (PreBurstType column; NULL is read as DynamicLoad)
    /// </summary>
    public enum EnumWorkFaceAdvanceType
    {
        None = -1,
        UnKnown = -1,
        DynamicLoad = 0,
        本工作面封孔前 = 1
    }

    /// <summary>
    /// 预测结果类别 (PreUseType of a forecast row)
    /// </summary>
    public enum EnumPreUseType
    {
        CDYLYC = 2
    }

    /// <summary>
    /// 预警结果类别 (PreUseType column)
    /// </summary>
    public enum EnumPrewarningUseType
    {
        SIREN = 1,
        FORECAST = 2
    }

    /// <summary>
    /// 预警综合等级 (PreSynGrade / PreDetailGrade)
    /// </summary>
    public enum EnumSirenSynGrade
    {
        SYN0_Normal = 0,
        SYN1 = 1,
        SYN2 = 2,
        SYN3 = 3,
        SYN4 = 4
    }

    /// <summary>
    /// 预测综合评判指数 (0=无、1=稀少、2=少、3=中等、4=严重)
    /// </summary>
    public enum EnumForecastSynGrade
    {
        SYN0_Normal = 0,
        SYN1 = 1,
        SYN2 = 2,
        SYN3 = 3,
        SYN4 = 4
    }

    /// <summary>
    /// 瓦斯爆炸预测等级. -1 (no member) marks "unset".
    /// </summary>
    public enum EnumExplosionSynGrade
    {
        SYN0_Normal = 0,
        SYN1 = 1,
        SYN2 = 2,
        SYN3 = 3,
        SYN4 = 4
    }

    #endregion

    #region 传感器

    /// <summary>
    /// 传感器变更原因 (UpdateReason column)
    /// </summary>
    public enum EnumSensorUpdateReason
    {
        Normal = 0,
        AddNew = 1,
        Update = 2,
        Delete = 3,
        Unknown = 4
    }

    /// <summary>
    /// 回采工作面传感器角色 (WFP_WorkFaceSensor.SensorType of coal faces)
    /// </summary>
    public enum EnumCoalFaceSensorType
    {
        CH4_T0 = 0,
        CH4_T1 = 1,
        CH4_T2 = 2,
        CH4_T3 = 3,
        CH4_T7 = 4,
        CH4_WindBreaker = 5,
        CH4_WindFeedback = 6,
        CH4_MachineBreak = 7,
        CH4_MachineFeedback = 8,
        CH4_Sensor1 = 9,
        CH4_Sensor2 = 10,
        Other_Sensor = 11
    }

    /// <summary>
    /// 掘进工作面传感器角色 (WFP_WorkFaceSensor.SensorType of dug faces)
    /// </summary>
    public enum EnumDugFaceSensorType
    {
        T1CH4 = 0,
        T2CH4 = 1,
        Breaker = 2,
        Feedback = 3,
        PrimaryFanStop = 4,
        PrimaryFanStart = 5,
        Other = 6
    }

    #endregion
}
