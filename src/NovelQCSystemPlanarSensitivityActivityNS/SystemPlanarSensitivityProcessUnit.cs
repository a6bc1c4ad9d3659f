using ShareLibraryWPF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NovelQCSystemPlanarSensitivityActivityNS
{
    /// <summary>
    /// One detector's result. Ss is in cps/MBq and PF, the penetration fraction at 100 mm, in %.
    /// C0, C1 and C2 are the fit R(d) = C0 + C1·e^(−C2·d) of the count rates list_Ri (cps) at the
    /// distances list_Di (mm).
    /// </summary>
    public class SPSResultsParam
    {
        public int nDetectorSn;
        public string strIsotope;
        public string strCollType;
        public DateTime dtQC;
        public float fSs, fPF, fC0, fC1, fC2;
        public List<float> list_Di, list_Ri;
    }

    /// <summary>
    /// System planar sensitivity and penetration of one detector (NEMA NU 1), from one frame per
    /// source distance and the source's dose.
    /// </summary>
    public class SystemPlanarSensitivityProcessUnit
    {
        /// <summary>
        /// Half-lives in hours of the isotopes that these collimators take.
        /// </summary>
        private static readonly Dictionary<string, double> m_dicHalfLifeHours = new Dictionary<string, double>
        {
            { "Tc99m", 6.0067 },
            { "I123", 13.2234 },
            { "Tl201", 72.912 },
            { "I131", 8.0252 * 24 },
            { "Co57", 271.74 * 24 },
        };

        private NovelImageObjectNS.NovelInstance m_oriImageInst;
        private int m_nDetectorSn;

        public NovelGeneralActivity.NovelGeneralActivity Activity { get; set; }

        public SPSResultsParam Results { get; private set; }

        public void SetInputData(NovelImageObjectNS.NovelInstance oriImageInst, int nDetectorSn)
        {
            m_oriImageInst = oriImageInst;
            m_nDetectorSn = nDetectorSn;
        }

        /// <summary>
        /// Takes this detector's dose from the panel: Det1Param for detector 1, else Det2Param.
        /// </summary>
        public bool Calculate(NovelSystemPlanarSensitivityPanel spsPanel)
        {
            return Calculate(m_nDetectorSn == 1 ? spsPanel.Params.Det1Param : spsPanel.Params.Det2Param);
        }

        /// <summary>
        /// Returns false, and keeps the previous Results, when there is no image, fewer than three
        /// frames, an isotope without a known half-life, or no net activity.
        /// </summary>
        public bool Calculate(ScanActivitySetingParams activityParams)
        {
            if (m_oriImageInst == null || m_oriImageInst.Frames.Count < 3) return false;
            if (!m_dicHalfLifeHours.TryGetValue(m_oriImageInst.IsotopeName, out double fHalfLifeHours)) return false;

            // 衰变常数, 1/s
            double fLambda = Math.Log(2) / (fHalfLifeHours * 3600);

            // The residual dose was measured later, so it is decayed back to ActivityTime.
            double fActivity = activityParams.ActivityDose - activityParams.EmptyActivityDose * Math.Exp(fLambda * (activityParams.EmptyActivityTime - activityParams.ActivityTime).TotalSeconds);
            if (fActivity <= 0) return false;

            // Each frame's count rate, decay-corrected to ActivityTime at the middle of the frame.
            List<double> listDi = new List<double>();
            List<double> listRi = new List<double>();
            foreach (NovelImageObjectNS.NovelFrame frame in m_oriImageInst.Frames)
            {
                double fMidSeconds = (frame.StartTime - activityParams.ActivityTime).TotalSeconds + frame.Duration / 2.0;
                listDi.Add(frame.Distance);
                listRi.Add(frame.Pixels.Sum(n => (double)n) / frame.Duration * Math.Exp(fLambda * fMidSeconds));
            }

            FitCountRate(listDi, listRi, out double fC0, out double fC1, out double fC2);

            double fPenetration = fC1 * Math.Exp(-100 * fC2);
            Results = new SPSResultsParam
            {
                nDetectorSn = m_nDetectorSn,
                strIsotope = m_oriImageInst.IsotopeName,
                strCollType = m_oriImageInst.CollimatorType,
                dtQC = m_oriImageInst.AcquisitionTime,
                fSs = (float)(fC0 / fActivity),
                fPF = (float)(100 * fPenetration / (fC0 + fPenetration)),
                fC0 = (float)fC0,
                fC1 = (float)fC1,
                fC2 = (float)fC2,
                list_Di = listDi.Select(f => (float)f).ToList(),
                list_Ri = listRi.Select(f => (float)f).ToList(),
            };
            return true;
        }

        public void Release()
        {
            m_oriImageInst = null;
            Results = null;
        }

        /// <summary>
        /// Least-squares fit of R(d) = C0 + C1·e^(−C2·d) with C2 > 0 (1/mm): C2 by a coarse search
        /// from 1e-5 to 1 and then golden section, C0 and C1 by linear least squares for each C2.
        /// </summary>
        private static void FitCountRate(List<double> listDi, List<double> listRi, out double fC0, out double fC1, out double fC2)
        {
            const int nGridCount = 101;
            double[] fGrid = Enumerable.Range(0, nGridCount).Select(i => Math.Pow(10, -5 + 5.0 * i / (nGridCount - 1))).ToArray();
            double[] fGridSse = fGrid.Select(f => FitLinear(listDi, listRi, f, out _, out _)).ToArray();
            int nBest = Array.IndexOf(fGridSse, fGridSse.Min());

            double fLow = fGrid[Math.Max(nBest - 1, 0)];
            double fHigh = fGrid[Math.Min(nBest + 1, nGridCount - 1)];
            double fGolden = (Math.Sqrt(5) - 1) / 2;
            for (int nIter = 0; nIter < 100; nIter++)
            {
                double fLeft = fHigh - fGolden * (fHigh - fLow);
                double fRight = fLow + fGolden * (fHigh - fLow);
                if (FitLinear(listDi, listRi, fLeft, out _, out _) < FitLinear(listDi, listRi, fRight, out _, out _)) fHigh = fRight;
                else fLow = fLeft;
            }

            fC2 = (fLow + fHigh) / 2;
            FitLinear(listDi, listRi, fC2, out fC0, out fC1);
        }

        /// <summary>
        /// For a fixed C2, fits C0 and C1 by linear least squares and returns the sum of squared
        /// residuals.
        /// </summary>
        private static double FitLinear(List<double> listDi, List<double> listRi, double fC2, out double fC0, out double fC1)
        {
            double[] fX = listDi.Select(d => Math.Exp(-fC2 * d)).ToArray();
            double fMeanX = fX.Average();
            double fMeanR = listRi.Average();
            double fSxx = fX.Sum(x => (x - fMeanX) * (x - fMeanX));
            double fSxr = fX.Select((x, i) => (x - fMeanX) * (listRi[i] - fMeanR)).Sum();
            fC1 = fSxx > 0 ? fSxr / fSxx : 0;
            fC0 = fMeanR - fC1 * fMeanX;
            double fSse = 0;
            for (int i = 0; i < fX.Length; i++)
            {
                double fResidual = listRi[i] - fC0 - fC1 * fX[i];
                fSse += fResidual * fResidual;
            }
            return fSse;
        }
    }
}
