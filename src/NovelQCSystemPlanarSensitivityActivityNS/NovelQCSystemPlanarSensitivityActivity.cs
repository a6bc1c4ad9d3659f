/*
 * Drives a two-detector planar sensitivity QC run as a two-step activity. Step 0 caches the two
 * input images, hands one to each detector's process unit and asks the panel to refresh its Dcm
 * info and image views. Step 1 calculates on whichever detectors the panel has selected and pushes
 * each successful result to the panel. Panel commands come back through OnCustomPanelCommand,
 * where a recalculation request restarts step 1 and every other command is forwarded to the
 * display widget.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NovelQCSystemPlanarSensitivityActivityNS
{
    class NovelQCSystemPlanarSensitivityActivity : NovelGeneralActivity.NovelGeneralActivity
    {
        SystemPlanarSensitivityProcessUnit m_spsFirstDetProcessUnit = new SystemPlanarSensitivityProcessUnit();
        SystemPlanarSensitivityProcessUnit m_spsSecondDetProcessUnit = new SystemPlanarSensitivityProcessUnit();
        List<NovelImageObjectNS.NovelInstance> m_listOriImageInst = new List<NovelImageObjectNS.NovelInstance>();

        public override string ActivityName => "NovelQCSystemPlanarSensitivityActivity";

        public SystemPlanarSensitivityProcessUnit Det1SpsProcessUnit => m_spsFirstDetProcessUnit;
        public SystemPlanarSensitivityProcessUnit Det2SpsProcessUnit => m_spsSecondDetProcessUnit;
        public List<NovelImageObjectNS.NovelInstance> ListOriImageInst => m_listOriImageInst;

        /// <summary>
        /// The order of adding sets the indexes DataProcessingStep switches on: LoadImage is 0 and
        /// Calc is 1.
        /// </summary>
        public NovelQCSystemPlanarSensitivityActivity()
        {
            _activityProcessingStep.Add(new NovelGeneralActivity.ActivityProcessingStep("LoadImage"));
            _activityProcessingStep.Add(new NovelGeneralActivity.ActivityProcessingStep("Calc"));
        }

        public override int Init()
        {
            // The panel and the units' back-references are set up only when base initialization
            // returns 0; any other code is passed straight back.
            int nRet = base.Init();
            if (nRet == 0)
            {
                _ActivityDisplayWidget = new NovelSystemPlanarSensitivityPanel();
                _ActivityDisplayWidget.Activity = this;

                m_spsFirstDetProcessUnit.Activity = this;
                m_spsSecondDetProcessUnit.Activity = this;
            }

            return nRet;
        }

        public override void Uninit()
        {
            if (m_spsFirstDetProcessUnit != null) m_spsFirstDetProcessUnit.Release();
            if (m_spsSecondDetProcessUnit != null) m_spsSecondDetProcessUnit.Release();

            AlgorithCSWrapper.AlgorithWrapper.UnloadDll();
        }

        protected override int DataProcessingStep()
        {
            // 对当前流程步骤进行判断
            switch (_currentProcessingStepIndex)
            {
                case 0:
                    // 图像加载
                    if (Inputers.Count == 2)
                    {
                        // The cache is filled once; when it already holds one entry per input,
                        // later passes reuse the stored instances instead of reading the inputs
                        // again.
                        if (m_listOriImageInst.Count != Inputers.Count)
                        {
                            for (int i = 0; i < Inputers.Count; i++)
                            {
                                // The as cast yields null when a data body is not a NovelInstance,
                                // and that null is still stored.
                                NovelImageObjectNS.NovelInstance oriImageInst = Inputers[i].DataSource.DataBody as NovelImageObjectNS.NovelInstance;
                                m_listOriImageInst.Add(oriImageInst);
                            }
                        }

                        // Index 0 goes to the first unit as detector 1 and index 1 to the second
                        // unit as detector 2.
                        m_spsFirstDetProcessUnit.SetInputData(m_listOriImageInst[0], 1);
                        m_spsSecondDetProcessUnit.SetInputData(m_listOriImageInst[1], 2);

                        OnCustomPanelCommand(ActivityCommandDefine.UpdateDcmInfo, null);
                        OnCustomPanelCommand(ActivityCommandDefine.UpdateImage, null);
                    }
                    break;
                case 1:     //计算
                    // Without the expected panel type no detector selection can be read, so the
                    // calculation is skipped.
                    NovelSystemPlanarSensitivityPanel spsPanel = _ActivityDisplayWidget as NovelSystemPlanarSensitivityPanel;
                    if (spsPanel == null) break;

                    if (spsPanel.IsFirstDetSelected())
                    {
                        // A result update is sent only when Calculate reports success, so a failed
                        // calculation sends no update for that detector.
                        if (m_spsFirstDetProcessUnit.Calculate(spsPanel))
                        {
                            OnCustomPanelCommand(ActivityCommandDefine.UpdateDet1QCResult, null);
                        }
                    }

                    if (spsPanel.IsSecondDetSelected())
                    {
                        if (m_spsSecondDetProcessUnit.Calculate(spsPanel))
                        {
                            OnCustomPanelCommand(ActivityCommandDefine.UpdateDet2QCResult, null);
                        }
                    }

                    break;
            }

            return base.DataProcessingStep();
        }

        public override int OnCustomPanelCommand(string strCommandID, object value)
        {
            // Recalculation restarts at step 1, so the cached images are reused and only the
            // calculation runs again.
            if (strCommandID == ActivityCommandDefine.ReCalc_Command)
            {
                // 重新计算
                RestartStep(1, null);
            }

            // All other commands, including the update commands raised in DataProcessingStep,
            // reach the display widget's UpdatePanel before the base sees them.
            if (strCommandID != ActivityCommandDefine.ReCalc_Command)
                ActivityDisplayWidget.UpdatePanel(strCommandID);

            return base.OnCustomPanelCommand(strCommandID, value);
        }

        internal class ActivityCommandDefine
        {
            public const string UpdateDcmInfo = "Update_DcmInfo";
            public const string UpdateImage = "Update_Image";
            public const string UpdateQCResult = "Update_QCResult";

            public const string UpdateDet1QCResult = "Update_Det1QCResult";
            public const string UpdateDet2QCResult = "Update_Det2QCResult";

            public const string ReCalc_Command = "ReCalc";
        }

    }
}
