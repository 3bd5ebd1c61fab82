-- Sample rows for the example: mine M1, a coal face C0000001 and a dug face J0000001, each with a
-- work log, one group of bores, indicators with thresholds, and one prediction (siren + forecast).
-- On a new database the predictions get PreMasterID 1 (coal face) and 3 (dug face).
INSERT INTO CM_BaseMineResource (MineCode, MineName) VALUES ('M1', N'一矿');
INSERT INTO BASEPERSONINFO (LoginID, Name, MineCode) VALUES ('u1', N'张三', 'M1');

INSERT INTO E_E_WORKFACE (FaceID, FaceName, FaceType, MineCode, State, IsOutburstFace) VALUES
  ('C0000001', N'1201回采工作面', 0, 'M1', 0, 1),
  ('J0000001', N'1202运输巷掘进工作面', 1, 'M1', 0, 1);
INSERT INTO T_WFP_CoalFaceInfo (CoalFaceID, CoalFaceName, MineCode, CoalTeamID, MachineTunID, WindTunID, IsDesert, FaceWidth, FaceHeight)
  VALUES ('C0000001', N'1201回采工作面', 'M1', 1, 'T1', 'T2', 0, 100, 5);
INSERT INTO WFPToPlanDugWorkFace (DugFaceID, DugFaceName, MineCode, ToCoalCode, DugFaceType, DesignTunID, DesignTunName, BasePointX, BasePointY,
  BasePointZ, DirectionX, DirectionY, DirectionZ, DugDirection, IsFinish, OperatorID)
  VALUES ('J0000001', N'1202运输巷掘进工作面', 'M1', 'C3', 1, 1, N'1202运输巷', 0, 0, 0, 100, 0, 0, 0, 0, 'u1');
INSERT INTO EnumCoalLog (CoalLogID, CoalFaceID, CoalDate, CoalClassID) VALUES (1, 'C0000001', '2026-12-01 08:00:00', 1);
INSERT INTO WFPDugFaceLog (DugLogID, DugFaceID, DugDate, DugClassID, TotalLength) VALUES (1, 'J0000001', '2026-12-01 08:00:00', 1, 20);

INSERT INTO WFP_BoreUseMagement (BoreID, BoreName, BoreDate, OperationLogID, FaceID, GroupNum, BoreNum, BoreUseType, BoreJJ, BoreJJDirection,
  BoreWZ1, BoreWZ3, BoreWZ4, BoreSpace, BoreDepth, ViewPoint) VALUES
  (1, '1#', '2026-12-01 09:00:00', 1, 'C0000001', 1, 1, 0, 30, 0, 0, 1, 10, 20, 8, 3),
  (2, '2#', '2026-12-01 09:30:00', 1, 'C0000001', 1, 2, 0, 30, 0, 0, 2, 10, 20, 8, 3),
  (3, '3#', '2026-12-01 10:00:00', 1, 'C0000001', 1, 3, 0, 30, 0, 0, 3, 10, 20, 8, 3),
  (4, '1#', '2026-12-01 09:00:00', 1, 'J0000001', 1, 1, 0, 10, 0, -1, 1.5, 10, 20, 8, 0),
  (5, '2#', '2026-12-01 09:30:00', 1, 'J0000001', 1, 2, 0, 10, 0, 1, 1.5, 10, 20, 8, 0);

-- Indicators: gas pressure (face), geology (qualitative), initial gas emission velocity (bore),
-- drill cuttings weight (bore depth); both faces use all four.
INSERT INTO WFP_BaseGuiInfo (GuiID, ChName, EnName, GuiUnit, EffectType, PurposeType, PropertyType, DimensionType, PhysicsType, IsDirectPrewarning,
  GuiProcessType, InputType, IsInputVisible, IsOutputVisible, ProcessPRI, IsUsed, DefPerson, DefTime) VALUES
  (1, N'瓦斯压力', 'P', 'MPa', 0, 1, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 'u1', '2026-11-01 08:00:00'),
  (2, N'地质构造', 'GZ', NULL, 3, 1, 1, 0, 0, 0, 0, 0, 1, 1, 2, 1, 'u1', '2026-11-01 08:00:00'),
  (3, N'钻孔瓦斯涌出初速度', 'q', 'L/min', 0, 1, 0, 1, 0, 0, 0, 0, 1, 1, 3, 1, 'u1', '2026-11-01 08:00:00'),
  (4, N'钻屑量', 'S', 'kg/m', 0, 1, 0, 2, 0, 0, 0, 0, 1, 1, 4, 1, 'u1', '2026-11-01 08:00:00');
INSERT INTO T_SaftyEva_QulGuiValueInfo (QulID, GuiID, QulName, QulValue, IsUsed) VALUES (1, 2, N'有构造', 1, 1), (2, 2, N'无构造', 0, 1);
INSERT INTO WFP_WorkFaceCommonParam (QunID, GuiID, QunValue, CompSign, IsUsed, DefTime) VALUES
  (1, 1, 0.74, '>=', 1, '2026-11-01 08:00:00'), (3, 3, 4, '>=', 1, '2026-11-01 08:00:00'), (4, 4, 6, '>=', 1, '2026-11-01 08:00:00');
INSERT INTO E_T_FACEANDSHEETJOINTABLE (FaceID, GuiID, IsUsed) VALUES ('C0000001', 2, 1), ('J0000001', 2, 1);
INSERT INTO E_T_QUNYAJOINTABLE (FaceID, GuiID, IsUsed, IsSheetInput) VALUES
  ('C0000001', 1, 1, 0), ('C0000001', 3, 1, 0), ('C0000001', 4, 1, 0), ('J0000001', 1, 1, 0), ('J0000001', 3, 1, 0), ('J0000001', 4, 1, 0);
INSERT INTO WFP_CalcValueForMSingleSet (FaceID, GuiID, QunID, IsUsed) VALUES
  ('C0000001', 1, 1, 1), ('C0000001', 3, 3, 1), ('C0000001', 4, 4, 1), ('J0000001', 1, 1, 1), ('J0000001', 3, 3, 1), ('J0000001', 4, 4, 1);

-- One prediction a face: the siren row (PreUseType 1) and the forecast row (2) of one run share SerialNum.
INSERT INTO WFP_WorkFaceMasterPrewarningResult (SerialNum, FaceID, WorkLogID, PreDate, WorkClassID, PreStepType, PreUseType, GuiGatherTime,
  PreSynGrade, RcdTime, PreBurstType, PreDescript) VALUES
  (1, 'C0000001', 1, '2026-12-01 11:00:00', 1, 0, 1, '2026-12-01 10:30:00', 0, '2026-12-01 11:00:00', 1, NULL),
  (1, 'C0000001', 1, '2026-12-01 11:00:00', 1, 0, 2, '2026-12-01 10:30:00', 0, '2026-12-01 11:00:00', 1, N'无突出危险'),
  (2, 'J0000001', 1, '2026-12-01 11:00:00', 1, 0, 1, '2026-12-01 10:30:00', 2, '2026-12-01 11:00:00', 1, NULL),
  (2, 'J0000001', 1, '2026-12-01 11:00:00', 1, 0, 2, '2026-12-01 10:30:00', 1, '2026-12-01 11:00:00', 1, N'预测突出危险');
INSERT INTO WFP_PreMasterGuicalcValueSet (PreMasterID, GuiID, BoreID, BoreDepth, DimensionType, GuiSrcValue, GuiDestValue, PreDetailGrade, RcdTime) VALUES
  (1, 1, NULL, NULL, 0, 0.5, 0.5, 0, '2026-12-01 11:00:00'), (1, 2, NULL, NULL, 0, 0, 0, 0, '2026-12-01 11:00:00'),
  (1, 3, 1, NULL, 1, 2.1, 2.1, 0, '2026-12-01 11:00:00'), (1, 3, 2, NULL, 1, 2.8, 2.8, 0, '2026-12-01 11:00:00'),
  (1, 4, 1, 2, 2, 3.2, 3.2, 0, '2026-12-01 11:00:00'), (1, 4, 1, 4, 2, 4.1, 4.1, 0, '2026-12-01 11:00:00'),
  (3, 1, NULL, NULL, 0, 0.8, 0.8, 2, '2026-12-01 11:00:00'), (3, 2, NULL, NULL, 0, 1, 1, 2, '2026-12-01 11:00:00'),
  (3, 3, 4, NULL, 1, 4.6, 4.6, 2, '2026-12-01 11:00:00'), (3, 3, 5, NULL, 1, 3.9, 3.9, 0, '2026-12-01 11:00:00'),
  (3, 4, 4, 2, 2, 5.1, 5.1, 0, '2026-12-01 11:00:00'), (3, 4, 4, 4, 2, 6.6, 6.6, 2, '2026-12-01 11:00:00');
