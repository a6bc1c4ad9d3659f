/*
 * xUnit tests of the factory and of SystemPlanarSensitivityProcessUnit.Calculate. Synthetic
 * acquisitions follow a known R(d) model and are decayed forward in time. Calculate corrects them
 * back to ActivityTime and fits the model, so it should recover C0 and the penetration. The
 * failure cases check that each unusable input returns false and leaves the last Results
 * untouched.
 */
using NovelImageObjectNS;
using NovelQCSystemPlanarSensitivityActivityNS;
using ShareLibraryWPF;
using System;
using Xunit;

public class SystemPlanarSensitivityTests
{
    // The acquisition's model R(d) = C0 + C1·e^(−C2·d), in cps at ActivityTime, d in mm.
    const double C0 = 3000, C1 = 1500, C2 = 0.012;
    /// <summary>
    /// Uses the same Tc99m half-life in hours as the process unit's table, giving about 3.205e-5
    /// per second. The decay applied here is then cancelled exactly by the unit's correction.
    /// </summary>
    static readonly double Lambda = Math.Log(2) / (6.0067 * 3600);
    /// <summary>
    /// A fixed time keeps the expected values independent of the clock.
    /// </summary>
    static readonly DateTime ActivityTime = new DateTime(2026, 12, 13, 8, 0, 0);

    static NovelQCSystemPlanarSensitivityActivity CreateActivity()
    {
        NovelGeneralCreatorNS.INovelGeneralCreator creator = new NovelGeneralFactoryNS.DllMain().CreateGFCreator();
        return (NovelQCSystemPlanarSensitivityActivity)creator.CreateObject(creator.GFClassList[0]);
    }

    // One 60 s frame every 2 min from 2 h after ActivityTime, at 50, 100, ... mm; the counts decay.
    static NovelInstance CreateInstance(string strIsotope, int nFrames)
    {
        // Each frame has a single pixel, and Calculate sums all pixels, so that pixel carries the
        // whole frame's count.
        NovelInstance inst = new NovelInstance { IsotopeName = strIsotope, CollimatorType = "LEHR", AcquisitionTime = ActivityTime.AddHours(2), Width = 1, Height = 1 };
        for (int i = 0; i < nFrames; i++)
        {
            double fD = 50 + 50 * i;
            DateTime dtStart = ActivityTime.AddHours(2).AddMinutes(2 * i);
            // Matches Calculate's mid-frame offset for a 60 s frame. For frame 0 this is 7200 + 30
            // = 7230 s.
            double fMidSeconds = (dtStart - ActivityTime).TotalSeconds + 30;
            // For frame 0 (d = 50), R ≈ 3000 + 1500·e^−0.6 ≈ 3823 cps. Times 60 s and e^(−λ·7230)
            // ≈ 0.793, that gives about 182,000 counts. Rounding to an integer is one reason the
            // asserts use tolerances.
            int nCounts = (int)Math.Round((C0 + C1 * Math.Exp(-C2 * fD)) * 60 * Math.Exp(-Lambda * fMidSeconds));
            inst.Frames.Add(new NovelFrame { Distance = (float)fD, StartTime = dtStart, Duration = 60, Pixels = new[] { nCounts } });
        }
        return inst;
    }

    // 40 MBq at ActivityTime; the residual is measured 1 h later.
    static ScanActivitySetingParams CreateDose(double fEmptyActivityDose)
    {
        // The residual is measured 1 h after ActivityTime, so Calculate decays it back. With 4 MBq
        // this gives 4·e^(λ·3600) ≈ 4.49 MBq, leaving about 35.5 MBq net.
        return new ScanActivitySetingParams { ActivityDose = 40, ActivityTime = ActivityTime, EmptyActivityDose = fEmptyActivityDose, EmptyActivityTime = ActivityTime.AddHours(1) };
    }

    [Fact]
    public void FactoryCreatesTheActivityByItsNameOnly()
    {
        NovelGeneralCreatorNS.INovelGeneralCreator creator = new NovelGeneralFactoryNS.DllMain().CreateGFCreator();

        // The factory lists exactly one class name.
        Assert.Equal(new[] { "NovelQCSystemPlanarSensitivityActivity" }, creator.GFClassList);
        Assert.IsType<NovelQCSystemPlanarSensitivityActivity>(creator.CreateObject(creator.GFClassList[0]));
        // An unknown name gives null rather than throwing.
        Assert.Null(creator.CreateObject("NovelQCOtherActivity"));
    }

    [Fact]
    public void CalculateGivesSensitivityAndPenetrationOfTheModel()
    {
        SystemPlanarSensitivityProcessUnit processUnit = CreateActivity().Det1SpsProcessUnit;
        processUnit.SetInputData(CreateInstance("Tc99m", 7), 1);

        Assert.True(processUnit.Calculate(CreateDose(4)));

        // This is the net activity as Calculate derives it, about 35.5 MBq. The expected Ss is
        // then 3000 / 35.5 ≈ 84.5 cps/MBq.
        double fActivity = 40 - 4 * Math.Exp(Lambda * 3600);
        // At 100 mm this is 1500·e^−1.2 ≈ 452 cps, so PF ≈ 100·452 / 3452 ≈ 13.1 %.
        double fPenetration = C1 * Math.Exp(-100 * C2);
        SPSResultsParam results = processUnit.Results;
        // The tolerance is relative, 1e-4 of the expected Ss. It allows for float storage and the
        // rounded counts.
        Assert.Equal(C0 / fActivity, results.fSs, C0 / fActivity * 1e-4);
        // This tolerance is an absolute 0.05 percentage points. PF depends on C1 and C2 from the
        // nonlinear fit as well as on C0.
        Assert.Equal(100 * fPenetration / (C0 + fPenetration), results.fPF, 0.05);
        Assert.Equal(1, results.nDetectorSn);
        Assert.Equal("LEHR", results.strCollType);
        // Calculate yields one corrected rate per frame.
        Assert.Equal(7, results.list_Ri.Count);
    }

    [Fact]
    public void CalculateFailsAndKeepsTheResultsWithoutUsableInput()
    {
        SystemPlanarSensitivityProcessUnit processUnit = CreateActivity().Det2SpsProcessUnit;
        processUnit.SetInputData(CreateInstance("Tc99m", 7), 2);
        // A first successful run makes Results non-null, so the final Assert.Same has a real
        // object to compare.
        Assert.True(processUnit.Calculate(CreateDose(4)));
        SPSResultsParam results = processUnit.Results;

        // 50 MBq left in the syringe leaves no net activity.
        Assert.False(processUnit.Calculate(CreateDose(50)));

        // Ga67 has no entry in the half-life table.
        processUnit.SetInputData(CreateInstance("Ga67", 7), 2);
        Assert.False(processUnit.Calculate(CreateDose(4)));

        // Two frames is below the three-frame minimum.
        processUnit.SetInputData(CreateInstance("Tc99m", 2), 2);
        Assert.False(processUnit.Calculate(CreateDose(4)));

        // A null instance fails the first check.
        processUnit.SetInputData(null, 2);
        Assert.False(processUnit.Calculate(CreateDose(4)));

        // Every failure above returns before Results is assigned, so the reference from the
        // successful run is unchanged.
        Assert.Same(results, processUnit.Results);
    }
}
