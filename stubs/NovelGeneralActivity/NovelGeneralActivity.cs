// Stand-in for the host framework's activity types: the creator interface, the activity base with
// its step runner, the panel interface, the planar acquisition and the algorithm library.
using System;
using System.Collections.Generic;

namespace NovelGeneralCreatorNS
{
    public interface INovelGeneralCreator
    {
        string[] GFClassList { get; set; }
        object CreateObject(string strClassName);
    }
}

namespace NovelProtocolInterface
{
    public enum eActivityStateType
    {
        Idle,
        Work,
    }

    public interface INovelActivity
    {
    }

    /// <summary>
    /// The panel that an activity shows; UpdatePanel redraws the part that a command names.
    /// </summary>
    public interface INovelActivityDisplayWidget
    {
        INovelActivity Activity { get; set; }
        void UpdatePanel(string strCommandID);
    }
}

namespace NovelGeneralActivity
{
    public class ActivityProcessingStep
    {
        public string StepName { get; }

        public ActivityProcessingStep(string strStepName)
        {
            StepName = strStepName;
        }
    }

    public class NovelDataSource
    {
        public object DataBody { get; set; }
    }

    public class NovelActivityInputer
    {
        public NovelDataSource DataSource { get; } = new NovelDataSource();
    }

    public abstract class NovelGeneralActivity : NovelProtocolInterface.INovelActivity
    {
        protected List<ActivityProcessingStep> _activityProcessingStep = new List<ActivityProcessingStep>();
        protected int _currentProcessingStepIndex;
        protected NovelProtocolInterface.INovelActivityDisplayWidget _ActivityDisplayWidget;

        public abstract string ActivityName { get; }
        public List<NovelActivityInputer> Inputers { get; } = new List<NovelActivityInputer>();
        public NovelProtocolInterface.INovelActivityDisplayWidget ActivityDisplayWidget => _ActivityDisplayWidget;
        public NovelProtocolInterface.eActivityStateType ActivityState { get; protected set; }

        /// <summary>
        /// Returns 0 on success.
        /// </summary>
        public virtual int Init()
        {
            ActivityState = NovelProtocolInterface.eActivityStateType.Work;
            return 0;
        }

        public virtual void Uninit()
        {
        }

        protected virtual int DataProcessingStep()
        {
            return 0;
        }

        public virtual int OnCustomPanelCommand(string strCommandID, object value)
        {
            return 0;
        }

        /// <summary>
        /// Runs each step from nStepIndex to the last, and stops at the first that returns non-zero.
        /// The host starts an activity with RestartStep(0, null).
        /// </summary>
        public int RestartStep(int nStepIndex, object param)
        {
            int nRet = 0;
            for (_currentProcessingStepIndex = nStepIndex; _currentProcessingStepIndex < _activityProcessingStep.Count && nRet == 0; _currentProcessingStepIndex++)
            {
                nRet = DataProcessingStep();
            }
            return nRet;
        }
    }
}

namespace NovelImageObjectNS
{
    /// <summary>
    /// One frame of a planar acquisition, with the source at Distance mm from the collimator face.
    /// </summary>
    public class NovelFrame
    {
        public int[] Pixels { get; set; }
        public float Distance { get; set; }
        public DateTime StartTime { get; set; }
        public float Duration { get; set; }
    }

    /// <summary>
    /// One detector's planar acquisition: one frame per source distance.
    /// </summary>
    public class NovelInstance
    {
        public string IsotopeName { get; set; }
        public string CollimatorType { get; set; }
        public DateTime AcquisitionTime { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public List<NovelFrame> Frames { get; } = new List<NovelFrame>();
    }
}

namespace AlgorithCSWrapper
{
    public static class AlgorithWrapper
    {
        /// <summary>
        /// The host's native algorithm library is not loaded here, so there is nothing to unload.
        /// </summary>
        public static void UnloadDll()
        {
        }
    }
}
