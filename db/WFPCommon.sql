-- WFPCommon database schema (SQL Server). Keys the application assigns as MAX+1 are plain int;
-- keys read back with SELECT MAX after an INSERT that omits them are IDENTITY(1,1).

-- Indicator definitions, quantitative and qualitative (EnumLayerName 25101)
CREATE TABLE WFP_BaseGuiInfo (
    GuiID int NOT NULL,
    ChName nvarchar(64) NOT NULL,
    EnName nvarchar(64) NOT NULL,
    GuiUnit nvarchar(32),
    EffectType int NOT NULL,
    PurposeType int NOT NULL,
    PropertyType int NOT NULL,
    DimensionType int NOT NULL,
    PhysicsType int NOT NULL,
    IsDirectPrewarning bit NOT NULL,
    GuiProcessType int NOT NULL,
    InputType int NOT NULL,
    IsInputVisible bit NOT NULL,
    IsOutputVisible bit NOT NULL,
    CalcExpression nvarchar(1000),
    ExpressionParamGuis nvarchar(1000),
    OuterRefType int,
    OuterRefFieldOrGui nvarchar(64),
    DestineFuncName nvarchar(64),
    ProcessPRI int,
    IsUsed bit NOT NULL,
    DefPerson nvarchar(32) NOT NULL,
    DefTime datetime NOT NULL,
    Remark nvarchar(255),
    PRIMARY KEY (GuiID)
);

-- Threshold values of quantitative indicators (25102)
CREATE TABLE WFP_WorkFaceCommonParam (
    QunID int NOT NULL,
    GuiID int NOT NULL,
    QunValue float NOT NULL,
    CompSign nvarchar(4) NOT NULL,
    DependRefID int,
    IsUsed bit NOT NULL,
    DefPerson nvarchar(32),
    DefTime datetime NOT NULL,
    Remark nvarchar(255),
    PRIMARY KEY (QunID)
);

-- Work face to threshold links (25103)
CREATE TABLE WFP_CalcValueForMSingleSet (
    FaceID nvarchar(32) NOT NULL,
    GuiID int NOT NULL,
    QunID int NOT NULL,
    IsUsed bit NOT NULL,
    PRIMARY KEY (FaceID, QunID)
);

-- Work face to quantitative indicator links (25104)
CREATE TABLE E_T_QUNYAJOINTABLE (
    FaceID nvarchar(32) NOT NULL,
    GuiID int NOT NULL,
    IsUsed bit NOT NULL,
    IsSheetInput bit NOT NULL,
    PRIMARY KEY (FaceID, GuiID)
);

-- Work face to qualitative indicator links (25130)
CREATE TABLE E_T_FACEANDSHEETJOINTABLE (
    FaceID nvarchar(32) NOT NULL,
    GuiID int NOT NULL,
    IsUsed bit NOT NULL,
    PRIMARY KEY (FaceID, GuiID)
);

-- Grade rows of qualitative indicators, column order fixed (25105)
CREATE TABLE T_SaftyEva_QulGuiValueInfo (
    QulID int NOT NULL,
    GuiID int NOT NULL,
    QulName nvarchar(64) NOT NULL,
    QulValue int NOT NULL,
    QulExpression nvarchar(128),
    IsUsed bit NOT NULL,
    DefPerson nvarchar(32),
    DefTime datetime,
    Remark nvarchar(255),
    PRIMARY KEY (QulID)
);

-- Rules making a threshold depend on another indicator (25106)
CREATE TABLE WFPQunGuiDependsQulGui (
    DependRefID int NOT NULL,
    DependGuiID int NOT NULL,
    GuiPropertyType int NOT NULL,
    QunGuiLowValue float,
    QunGuiUpValue float,
    QunGuiLowComp nvarchar(4),
    QunGuiUpComp nvarchar(4),
    QulGuiComp nvarchar(4),
    QulGuiValue int,
    DefPerson nvarchar(32),
    DefTime datetime,
    Remark nvarchar(255),
    PRIMARY KEY (DependRefID)
);

-- Predefined calculation functions (25107)
CREATE TABLE emDestineFuncManageTable (
    FuncID int NOT NULL,
    FuncEnName nvarchar(64) NOT NULL,
    IsUsing bit NOT NULL,
    PRIMARY KEY (FuncID)
);

-- Field metadata of spatial layers (25108)
CREATE TABLE emFieldAttrTable (
    LayerCustomName nvarchar(64) NOT NULL,
    FieldName nvarchar(64) NOT NULL,
    AliasName nvarchar(64) NOT NULL,
    FieldType int NOT NULL,
    PRIMARY KEY (LayerCustomName, FieldName)
);

-- Forecast judgement rules (25109)
CREATE TABLE T_FORECAST_RULE (
    RuleID int NOT NULL,
    UseGuiEffectType int NOT NULL,
    JudgeNodeCode nvarchar(32) NOT NULL,
    ParamCount int NOT NULL,
    Param1Value float,
    Param2Value float,
    Param3Value float,
    RuleDescription nvarchar(500) NOT NULL,
    RegisterID nvarchar(32) NOT NULL,
    RegistDate datetime NOT NULL,
    Remark nvarchar(255),
    PRIMARY KEY (RuleID)
);

-- Work faces of every kind (25110)
CREATE TABLE E_E_WORKFACE (
    FaceID nvarchar(32) NOT NULL,
    FaceName nvarchar(64) NOT NULL,
    FaceType int NOT NULL,
    MineCode nvarchar(32) NOT NULL,
    BeginWorkTime datetime,
    ToCoalCode nvarchar(32),
    WkSctnName nvarchar(64),
    State int NOT NULL,
    IsOutburstFace bit NOT NULL,
    DefineUserID nvarchar(32),
    DefineTime datetime,
    Remark nvarchar(255),
    PRIMARY KEY (FaceID)
);

-- Coal (longwall) faces (25111)
CREATE TABLE T_WFP_CoalFaceInfo (
    CoalFaceID nvarchar(32) NOT NULL,
    CoalFaceName nvarchar(64) NOT NULL,
    MineCode nvarchar(32) NOT NULL,
    CoalTeamID int NOT NULL,
    MachineTunID nvarchar(32) NOT NULL,
    WindTunID nvarchar(32) NOT NULL,
    IsDesert smallint NOT NULL,
    CoalDate datetime,
    CroShape smallint,
    CroArea float,
    FaceHeight float,
    FaceWidth float,
    WallType smallint,
    SuptType smallint,
    ExvMethod smallint,
    ToCoal nvarchar(32),
    OperatorID nvarchar(32),
    RcdTime datetime,
    Remark nvarchar(255),
    IsOutburstFace bit,
    GolfOID int,
    FaceOID int,
    PRIMARY KEY (CoalFaceID)
);

-- Dug (heading) faces (25112)
CREATE TABLE WFPToPlanDugWorkFace (
    DugFaceID nvarchar(32) NOT NULL,
    DugFaceName nvarchar(64) NOT NULL,
    MineCode nvarchar(32) NOT NULL,
    ToCoalCode nvarchar(32) NOT NULL,
    DugFaceType smallint NOT NULL,
    DesignTunID int NOT NULL,
    DesignTunName nvarchar(64) NOT NULL,
    BasePointX float NOT NULL,
    BasePointY float NOT NULL,
    BasePointZ float NOT NULL,
    DirectionX float NOT NULL,
    DirectionY float NOT NULL,
    DirectionZ float NOT NULL,
    DugDirection bit NOT NULL,
    IsFinish bit NOT NULL,
    OperatorID nvarchar(32) NOT NULL,
    DugTeamID int,
    ConstructTunID int,
    ConstructTunName nvarchar(64),
    DugDate datetime,
    RcdTime datetime,
    Remark nvarchar(255),
    IsOutburstFace bit,
    PRIMARY KEY (DugFaceID)
);

-- Coal-face work logs (25113)
CREATE TABLE EnumCoalLog (
    CoalLogID int NOT NULL,
    CoalFaceID nvarchar(32) NOT NULL,
    CoalDate datetime NOT NULL,
    CoalTeamID int,
    CoalClassID int NOT NULL,
    MTunLength float,
    WTunLength float,
    MTunLengthNo float,
    WTunLengthNo float,
    TotalMLength float,
    TotalWLength float,
    OperatorID nvarchar(32),
    RcdTime datetime,
    Remark nvarchar(255),
    PRIMARY KEY (CoalLogID)
);

-- Dug-face work logs (25114)
CREATE TABLE WFPDugFaceLog (
    DugLogID int NOT NULL,
    DugFaceID nvarchar(32) NOT NULL,
    DugDate datetime NOT NULL,
    DugTeamID int,
    DugClassID int NOT NULL,
    DugLength float,
    TotalLength float NOT NULL,
    OperatorID nvarchar(32),
    RcdTime datetime,
    Remark nvarchar(255),
    PRIMARY KEY (DugLogID)
);

-- Bores drilled at a work face (25115)
CREATE TABLE WFP_BoreUseMagement (
    BoreID int NOT NULL,
    BoreName nvarchar(64) NOT NULL,
    BoreDate datetime NOT NULL,
    OperationLogID int NOT NULL,
    FaceID nvarchar(32) NOT NULL,
    GroupNum int NOT NULL,
    BoreNum int NOT NULL,
    BoreUseType int NOT NULL,
    BoreAngleType int,
    BoreFW float,
    BoreJJ float NOT NULL,
    BoreJJDirection int NOT NULL,
    BoreQJ float,
    BoreWZ1 float NOT NULL,
    BoreWZ2 float,
    BoreWZ3 float NOT NULL,
    BoreWZ4 float,
    BoreDepth float NOT NULL,
    OperatorID nvarchar(32),
    RcdTime datetime,
    Remark nvarchar(255),
    BoreD float,
    BoreSpace float,
    ViewPoint float NOT NULL,
    Class nvarchar(32),
    MTunnDirection int,
    CoalBoreDirection int,
    PRIMARY KEY (BoreID)
);

-- Survey header and measures of a bore group (25116)
CREATE TABLE BOREPARAMETER (
    RID int IDENTITY(1,1) NOT NULL,
    FaceID nvarchar(32) NOT NULL,
    OperationLogID int NOT NULL,
    GroupID int NOT NULL,
    BoreUseType int NOT NULL,
    GaugerName nvarchar(32),
    GaugerDate datetime,
    DistanceToRefPoint float,
    OperatorID nvarchar(32),
    RcdTime datetime,
    WFMeasures nvarchar(max),
    WorkFaceCoalThickness float,
    Ch4Instance nvarchar(64),
    Geography nvarchar(255),
    Measures nvarchar(max),
    PRIMARY KEY (RID)
);

-- Prewarning master rows, siren and forecast (25117)
CREATE TABLE WFP_WorkFaceMasterPrewarningResult (
    PreMasterID int IDENTITY(1,1) NOT NULL,
    SerialNum int NOT NULL,
    FaceID nvarchar(32) NOT NULL,
    WorkLogID int NOT NULL,
    PreDate datetime NOT NULL,
    WorkClassID int NOT NULL,
    PreStepType smallint NOT NULL,
    PreUseType smallint NOT NULL,
    GuiGatherTime datetime NOT NULL,
    PreSynGrade smallint NOT NULL,
    RcdTime datetime NOT NULL,
    PreBurstType smallint,
    PreDescript nvarchar(max),
    Remark nvarchar(255),
    PRIMARY KEY (PreMasterID)
);
CREATE INDEX IX_WFP_WorkFaceMasterPrewarningResult_SerialNum ON WFP_WorkFaceMasterPrewarningResult (SerialNum);

-- Prewarning detail values (25118)
CREATE TABLE WFP_PreMasterGuicalcValueSet (
    PreDetailID int IDENTITY(1,1) NOT NULL,
    PreMasterID int NOT NULL,
    GuiID int NOT NULL,
    BoreID int,
    BoreDepth int,
    DimensionType int NOT NULL,
    GuiSrcValue float,
    GuiDestValue float,
    PreDetailGrade int NOT NULL,
    ActPrewarning bit,
    RcdTime datetime NOT NULL,
    PRIMARY KEY (PreDetailID)
);

-- Prewarning results each user has still to view (25119)
CREATE TABLE CBurstUserViewResult (
    PreMasterID int NOT NULL,
    UserLoginID nvarchar(32) NOT NULL,
    RcdTime datetime NOT NULL,
    IsViewed bit NOT NULL,
    PRIMARY KEY (PreMasterID, UserLoginID)
);

-- Users (25120)
CREATE TABLE BASEPERSONINFO (
    LoginID nvarchar(32) NOT NULL,
    Name nvarchar(32),
    MineCode nvarchar(32),
    PRIMARY KEY (LoginID)
);

-- Mines (25121)
CREATE TABLE CM_BaseMineResource (
    MineCode nvarchar(32) NOT NULL,
    MineName nvarchar(64) NOT NULL,
    PRIMARY KEY (MineCode)
);

-- Sensor change log (25122)
CREATE TABLE K5_传感器变更日志 (
    LogID int IDENTITY(1,1) NOT NULL,
    Point nvarchar(32) NOT NULL,
    Address nvarchar(64) NOT NULL,
    ToMineCode nvarchar(32),
    Lx smallint NOT NULL,
    Dw nvarchar(16),
    Lc int NOT NULL,
    Upddz int NOT NULL,
    Downddz int NOT NULL,
    Updfz int NOT NULL,
    Downdfz int NOT NULL,
    UpAlarm int NOT NULL,
    UpAlarmNo int NOT NULL,
    DownAlarm int NOT NULL,
    DownAlarmNo int NOT NULL,
    T0 nvarchar(32),
    T1 nvarchar(32),
    T2 nvarchar(32),
    Ref nvarchar(64),
    Remark nvarchar(255),
    Flag int NOT NULL,
    RcdTime datetime NOT NULL,
    UpdateReason int NOT NULL,
    IsProcess bit NOT NULL,
    SensorOID int,
    PRIMARY KEY (LogID)
);

-- Stored prewarning report PDFs (25123)
CREATE TABLE WFPREDREPORT (
    RID int IDENTITY(1,1) NOT NULL,
    FaceID nvarchar(32) NOT NULL,
    BuildDateTime datetime NOT NULL,
    InDateTime datetime NOT NULL,
    ReportFile varbinary(max) NOT NULL,
    MPersonID nvarchar(32) NOT NULL,
    TechMasterID nvarchar(32) NOT NULL,
    DepMasterID nvarchar(32) NOT NULL,
    KJMasterID nvarchar(32) NOT NULL,
    PreMPersonID nvarchar(32) NOT NULL,
    IsCheck bit NOT NULL,
    PRIMARY KEY (RID)
);

-- Uploaded report files (literal name ReportTable)
CREATE TABLE ReportTable (
    RID int IDENTITY(1,1) NOT NULL,
    FaceID nvarchar(32) NOT NULL,
    BuildDateTime datetime,
    InDateTime datetime,
    MPersonID nvarchar(32),
    TechMasterID nvarchar(32),
    DepMaster nvarchar(32),
    KJMaster nvarchar(32),
    PreMPersonID nvarchar(32),
    PRemark nvarchar(255),
    ReportFile varbinary(max),
    PRIMARY KEY (RID)
);

-- Code lists (25124)
CREATE TABLE WFPSysCode (
    TypeName nvarchar(64) NOT NULL,
    ClassName nvarchar(64) NOT NULL,
    ClassCode nvarchar(32) NOT NULL,
    PRIMARY KEY (TypeName, ClassName)
);

-- Bores used by predictions (25125)
CREATE TABLE enumPrediction (
    BoreID int NOT NULL
);

-- Bores used by prediction history (25126)
CREATE TABLE enumPredictionH (
    BoreID int NOT NULL
);

-- Forecast sheets with their bore lists (25127)
CREATE TABLE enumForecastSheetInfo (
    SheetRID int NOT NULL,
    CurBoreIDList nvarchar(max),
    PRIMARY KEY (SheetRID)
);

-- Backed-up forecast sheets with their bore lists (25128)
CREATE TABLE enumForecastSheetBackup (
    RID int NOT NULL,
    BoreIDList nvarchar(max),
    PRIMARY KEY (RID)
);

-- Sensor-role bindings of work faces (25129)
CREATE TABLE WFP_WorkFaceSensor (
    FaceID nvarchar(32) NOT NULL,
    SensorType int NOT NULL,
    SensorCode nvarchar(32) NOT NULL,
    SensorName nvarchar(64),
    PRIMARY KEY (FaceID, SensorType, SensorCode)
);
