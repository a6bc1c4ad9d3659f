/*
 * WPF panel that acts as the activity's display widget and holds two Det controls, one per
 * detector. The Activity setter gives each Det the activity and that detector's process unit, so
 * that setter has to run before UpdatePanel, which reads from both. UpdatePanel picks by command
 * ID what to redraw: the collimator types, both first-frame images, or one detector's results.
 * Params holds both detectors' doses, and each Det's form is bound to its own one once the panel
 * has loaded.
 */
using System.Windows.Controls;

namespace NovelQCSystemPlanarSensitivityActivityNS
{
    /// <summary>
    /// NovelSystemPlanarSensitivityPanel.xaml 的交互逻辑: one NovelSystemPlanarSensitivityDet per
    /// detector.
    /// </summary>
    public partial class NovelSystemPlanarSensitivityPanel : UserControl, NovelProtocolInterface.INovelActivityDisplayWidget
    {
        /// <summary>
        /// Only the Activity setter stores this. UpdatePanel casts it to
        /// NovelQCSystemPlanarSensitivityActivity, so it must already be set and be of that type.
        /// </summary>
        private NovelProtocolInterface.INovelActivity m_activity;

        /// <summary>
        /// The doses that the process units read; each Det's ScanActivitySeting edits its own.
        /// </summary>
        public PanelParams Params { get; } = new PanelParams();

        public NovelSystemPlanarSensitivityPanel()
        {
            InitializeComponent();

            // Bound once shown, so doses put into Params before then appear in the fields.
            Loaded += (sender, e) =>
            {
                // Det1's form and the process units share the same Det1Param object. Edits typed
                // into the form therefore reach Calculate(panel) without any copying.
                Det1.ScanActivitySetingParams.DataContext = Params.Det1Param;
                Det2.ScanActivitySetingParams.DataContext = Params.Det2Param;
            };
        }

        /// <summary>
        /// Both Dets get the activity, for the check box's ReCalc, and their detector's process unit.
        /// </summary>
        public NovelProtocolInterface.INovelActivity Activity
        {
            get { return m_activity; }
            set
            {
                m_activity = value;
                // The setter accepts only NovelQCSystemPlanarSensitivityActivity. Any other type
                // throws at this cast, and by then m_activity has already been stored.
                NovelQCSystemPlanarSensitivityActivity spsActivity = (NovelQCSystemPlanarSensitivityActivity)value;
                Det1.Activity = value;
                Det2.Activity = value;
                // Each Det gets the unit for its own detector, and UpdatePanel later reads that
                // unit's Results.
                Det1.CurrentProcessUnit = spsActivity.Det1SpsProcessUnit;
                Det2.CurrentProcessUnit = spsActivity.Det2SpsProcessUnit;
            }
        }

        /// <summary>
        /// Returns Det1's CalcDetector flag, which tells whether detector 1 is to be calculated.
        /// </summary>
        public bool IsFirstDetSelected()
        {
            return Det1.CalcDetector;
        }

        public bool IsSecondDetSelected()
        {
            return Det2.CalcDetector;
        }

        /// <summary>
        /// Command IDs that match no case are ignored. The image and DICOM-info commands index
        /// ListOriImageInst[0] and [1], so they need both detectors' acquisitions loaded.
        /// </summary>
        public void UpdatePanel(string strCommandID)
        {
            NovelQCSystemPlanarSensitivityActivity spsActivity = (NovelQCSystemPlanarSensitivityActivity)m_activity;
            switch (strCommandID)
            {
                case NovelQCSystemPlanarSensitivityActivity.ActivityCommandDefine.UpdateDcmInfo:
                    Det1.UpdateCollType(spsActivity.ListOriImageInst[0].CollimatorType);
                    Det2.UpdateCollType(spsActivity.ListOriImageInst[1].CollimatorType);
                    break;
                case NovelQCSystemPlanarSensitivityActivity.ActivityCommandDefine.UpdateImage:
                    Det1.QCImagePanel.ShowImage(spsActivity.ListOriImageInst[0]);
                    Det2.QCImagePanel.ShowImage(spsActivity.ListOriImageInst[1]);
                    break;
                case NovelQCSystemPlanarSensitivityActivity.ActivityCommandDefine.UpdateDet1QCResult:
                    // Results stays null until the unit's first successful Calculate and becomes
                    // null again after Release. Whatever it holds at that moment is what gets
                    // passed on.
                    Det1.UpdateResultsWidget(Det1.CurrentProcessUnit.Results);
                    break;
                case NovelQCSystemPlanarSensitivityActivity.ActivityCommandDefine.UpdateDet2QCResult:
                    Det2.UpdateResultsWidget(Det2.CurrentProcessUnit.Results);
                    break;
            }
        }
    }
}
