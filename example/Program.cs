// Example host: does the QC workstation's part, loads the plug-in, gives it one planar
// acquisition per detector and the doses, and shows its panel.
using NovelQCSystemPlanarSensitivityActivityNS;
using System;
using System.Windows;

namespace NovelQCSystemPlanarSensitivityExample
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            NovelGeneralCreatorNS.INovelGeneralCreator creator = new NovelGeneralFactoryNS.DllMain().CreateGFCreator();
            NovelGeneralActivity.NovelGeneralActivity activity = (NovelGeneralActivity.NovelGeneralActivity)creator.CreateObject(creator.GFClassList[0]);
            activity.Init();

            // The dose is measured 1 h before the acquisition, the residual 10 min later.
            DateTime dtAcquisition = DateTime.Now;
            NovelSystemPlanarSensitivityPanel spsPanel = (NovelSystemPlanarSensitivityPanel)activity.ActivityDisplayWidget;
            foreach (ShareLibraryWPF.ScanActivitySetingParams activityParams in new[] { spsPanel.Params.Det1Param, spsPanel.Params.Det2Param })
            {
                activityParams.ActivityDose = 40;
                activityParams.ActivityTime = dtAcquisition.AddHours(-1);
                activityParams.EmptyActivityDose = 2;
                activityParams.EmptyActivityTime = dtAcquisition.AddMinutes(-50);
            }

            activity.Inputers.Add(new NovelGeneralActivity.NovelActivityInputer { DataSource = { DataBody = CreateInstance(dtAcquisition, 3300) } });
            activity.Inputers.Add(new NovelGeneralActivity.NovelActivityInputer { DataSource = { DataBody = CreateInstance(dtAcquisition, 3200) } });
            activity.RestartStep(0, null);

            Window window = new Window { Title = activity.ActivityName, Content = activity.ActivityDisplayWidget, Width = 1200, Height = 900 };
            window.Closed += (sender, e) => activity.Uninit();
            new Application().Run(window);
        }

        /// <summary>
        /// Tc99m through LEHR: one 60 s frame at each distance from 50 to 350 mm, with counts from
        /// R(D) = C0 + C1·e^(−C2·D) in a 16×16 square in the middle of a 64×64 image.
        /// </summary>
        static NovelImageObjectNS.NovelInstance CreateInstance(DateTime dtAcquisition, double fC0)
        {
            const double fC1 = 1200, fC2 = 0.015;
            NovelImageObjectNS.NovelInstance inst = new NovelImageObjectNS.NovelInstance { IsotopeName = "Tc99m", CollimatorType = "LEHR", AcquisitionTime = dtAcquisition, Width = 64, Height = 64 };
            for (int nDistance = 50; nDistance <= 350; nDistance += 50)
            {
                int nPixelCounts = (int)((fC0 + fC1 * Math.Exp(-fC2 * nDistance)) * 60 / 256);
                int[] nPixels = new int[64 * 64];
                for (int i = 0; i < nPixels.Length; i++)
                {
                    if (Math.Abs(i % 64 - 31.5) < 8 && Math.Abs(i / 64 - 31.5) < 8) nPixels[i] = nPixelCounts;
                }
                inst.Frames.Add(new NovelImageObjectNS.NovelFrame { Pixels = nPixels, Distance = nDistance, StartTime = dtAcquisition.AddMinutes(inst.Frames.Count), Duration = 60 });
            }
            return inst;
        }
    }
}
