/*
 * User control that shows one detector's planar sensitivity QC result: a value table loaded from
 * an XML template and a chart of count rate against distance. Table rows are keyed by name, and
 * rows for collimator types other than the current one are hidden. UpdateResultsWidget is the
 * entry point for new results; it writes the header fields, switches the collimator type, then
 * fills the matching Ss and PF rows and redraws the measured and fitted curves. Clicking the
 * detector checkbox sends a recalculation command back to the owning activity.
 */
using NovelQCGeneralControl;
using ShareLibraryWPF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace NovelQCSystemPlanarSensitivityActivityNS
{
    /// <summary>
    /// NovelSystemPlanarSensitivityDet.xaml 的交互逻辑
    /// </summary>
    public partial class NovelSystemPlanarSensitivityDet : UserControl
    {
        public NovelProtocolInterface.INovelActivity Activity { get; set; }

        public SystemPlanarSensitivityProcessUnit CurrentProcessUnit { get; set; }

        public bool CalcDetector { get; set; } = true;
        public string DetectorName { get; set; } = "";

        private string m_strCollType = "LEGP";

        public NovelSystemPlanarSensitivityDet()
        {
            InitializeComponent();
            // XAML bindings resolve against this control's own properties.
            this.DataContext = this;

            QCValueTable.QCValueTableDisplayName = "QC结果";        //测试
            QCValueTable.LoadTableDataTemplateFile(@"..\Config\QCConfig\SystemPlanarSensitivity\SystemPlanarSensitivityValue.xml");

            QCImagePanel.ImageViewTitle = "采集到的图像";

            // The default type LEGP leaves only the LEGP rows visible until a result sets another
            // type.
            ShowOrHideItem(m_strCollType);
        }

        private void CalcDetCheckBox_Click(object sender, RoutedEventArgs e)
        {
            NovelGeneralActivity.NovelGeneralActivity nga = Activity as NovelGeneralActivity.NovelGeneralActivity;
            if (nga != null)
            {
                // The activity restarts its Calc step, which reads the detector selections again
                // before recomputing.
                nga.OnCustomPanelCommand(NovelQCSystemPlanarSensitivityActivity.ActivityCommandDefine.ReCalc_Command, null);
            }
        }

        public void UpdateCollType(string strCollType)
        {
            m_strCollType = strCollType;

            ShowOrHideItem(m_strCollType);
        }

        private void ShowOrHideItem(string strCollType)
        {
            // Each helper's argument means hide: true hides its rows. For LEHR the LEHR rows stay
            // visible and the LEGP and HEGP rows are hidden. A type matching none of the three
            // leaves visibility as it was, and a null type throws on CompareTo.
            if (strCollType.CompareTo("LEHR") == 0)
            {
                ShowOrHideLEHRItem(false);
                ShowOrHideLEGPItem(true);
                ShowOrHideHEGPItem(true);
            }
            else if (strCollType.CompareTo("LEGP") == 0)
            {
                ShowOrHideLEHRItem(true);
                ShowOrHideLEGPItem(false);
                ShowOrHideHEGPItem(true);
            }
            else if (strCollType.CompareTo("HEGP") == 0)
            {
                ShowOrHideLEHRItem(true);
                ShowOrHideLEGPItem(true);
                ShowOrHideHEGPItem(false);
            }
        }

        private void ShowOrHideLEHRItem(bool bHide)
        {
            QCValueTable.HideValueData("Ss_LEHR", bHide);
            QCValueTable.HideValueData("PF_LEHR", bHide);
        }

        private void ShowOrHideLEGPItem(bool bHide)
        {
            QCValueTable.HideValueData("Ss_LEGP", bHide);
            QCValueTable.HideValueData("PF_LEGP", bHide);
        }

        private void ShowOrHideHEGPItem(bool bHide)
        {
            QCValueTable.HideValueData("Ss_HEGP", bHide);
            QCValueTable.HideValueData("PF_HEGP", bHide);
        }

        public void UpdateResultsWidget(SPSResultsParam results)
        {
            QCValueTable.SetValueData("DetectorName", "探测器" + results.nDetectorSn.ToString());
            QCValueTable.SetValueData("IsotopeName", results.strIsotope);
            QCValueTable.SetValueData("AcquisitionTime", results.dtQC.ToString());
            QCValueTable.SetValueData("CollimatorGridName", results.strCollType);
            // The type must be stored before UpdateResults, which picks its target rows from
            // m_strCollType rather than from the results.
            UpdateCollType(results.strCollType);
            UpdateResults(results);
            UpdateCurves(results);
        }

        private void UpdateResults(SPSResultsParam results)
        {
            if (m_strCollType.CompareTo("LEHR") == 0)
            {
                // Values are rounded to two decimals in the current culture, e.g. 3.456 becomes
                // 3.46; for an unmatched type nothing is written.
                QCValueTable.SetValueData("Ss_LEHR", results.fSs.ToString("0.00"));
                QCValueTable.SetValueData("PF_LEHR", results.fPF.ToString("0.00"));
            }
            else if (m_strCollType.CompareTo("LEGP") == 0)
            {
                QCValueTable.SetValueData("Ss_LEGP", results.fSs.ToString("0.00"));
                QCValueTable.SetValueData("PF_LEGP", results.fPF.ToString("0.00"));
            }
            else if (m_strCollType.CompareTo("HEGP") == 0)
            {
                QCValueTable.SetValueData("Ss_HEGP", results.fSs.ToString("0.00"));
                QCValueTable.SetValueData("PF_HEGP", results.fPF.ToString("0.00"));
            }
        }

        private void UpdateCurves(SPSResultsParam results)
        {
            NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveInfo oriCurveInfo = new NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveInfo();
            NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveInfo fitCurveInfo = new NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveInfo();
            // The curves are filled before they are handed to the chart, and the same objects are
            // filled again after AddCurves.
            UpdateDetCurves(ref oriCurveInfo, ref fitCurveInfo, results);

            NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveChartInfo chartInfo = new NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveChartInfo();
            chartInfo.CurveTitle = "计数率曲线";
            chartInfo.XTitle = "探头到模体底部的距离";
            chartInfo.YTitle = "计数率";

            List<NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveInfo> listCurves = new List<NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveInfo>();
            listCurves.Add(oriCurveInfo);
            listCurves.Add(fitCurveInfo);

            fitCurve.AddCurves(listCurves, chartInfo);

            UpdateDetCurves(ref oriCurveInfo, ref fitCurveInfo, results);
        }

        private void UpdateDetCurves(ref NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveInfo oriCurveInfo, ref NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveInfo fitCurveInfo, SPSResultsParam results)
        {
            // Missing or mismatched lists return early, leaving both curve objects as they came
            // in, with nothing set.
            if (results.list_Di == null || results.list_Ri == null) return;
            if (results.list_Di.Count != results.list_Ri.Count) return;

            oriCurveInfo.CurveColor = Brushes.Cyan;
            oriCurveInfo.Name = "原始计数率曲线";
            List<NovelMedical.Curves.Common.PointC> oriDetPointsList = new List<NovelMedical.Curves.Common.PointC>();
            for (int i = 0; i < results.list_Di.Count; ++i)
            {
                NovelMedical.Curves.Common.PointC pointC = new NovelMedical.Curves.Common.PointC();

                // Each measured distance is paired with the count rate at the same index.
                pointC.X = results.list_Di[i];
                pointC.Y = results.list_Ri[i];

                oriDetPointsList.Add(pointC);
            }

            oriCurveInfo.CurvePointCollection = oriDetPointsList;

            fitCurveInfo.CurveColor = Brushes.Red;
            fitCurveInfo.Name = "幂指数拟合曲线";
            List<NovelMedical.Curves.Common.PointC> fitDetPointsList = new List<NovelMedical.Curves.Common.PointC>();
            for (int i = 0; i < results.list_Di.Count; ++i)
            {
                NovelMedical.Curves.Common.PointC pointC = new NovelMedical.Curves.Common.PointC();

                pointC.X = results.list_Di[i];

                // The fit model is y = C0 + C1·exp(−C2·d), evaluated only at the measured
                // distances; with C0 = 10, C1 = 100, C2 = 0.1 and d = 10 this gives 10 + 100·e^−1
                // ≈ 46.79.
                pointC.Y = results.fC0 + results.fC1 * Math.Exp(-results.fC2 * results.list_Di[i]);

                fitDetPointsList.Add(pointC);
            }

            fitCurveInfo.CurvePointCollection = fitDetPointsList;
        }

        //测试
        private void EmptyActivityDose_TextChanged(object sender, TextChangedEventArgs e)
        {
            NovelGeneralActivity.NovelGeneralActivity nga = Activity as NovelGeneralActivity.NovelGeneralActivity;
            if (nga != null && nga.ActivityState == NovelProtocolInterface.eActivityStateType.Work)
            {

            }
        }
    }

    /// <summary>
    /// Holds one scan settings object per detector, both created up front so neither property
    /// starts out null.
    /// </summary>
    public class PanelParams
    {
        public ScanActivitySetingParams Det1Param { get; set; } = new ScanActivitySetingParams();
        public ScanActivitySetingParams Det2Param { get; set; } = new ScanActivitySetingParams();
    }
}
