/*
 * StatData is a runtime record that copies a ScriptableStat's id and three counting-mode flags and
 * adds three counters. TTStatisticsManager is a TTBehaviour holding a list of these records, but
 * all its run-flow handlers are empty, so the list is never filled and no counter is updated here.
 */
using System.Collections.Generic;

namespace ObroVik
{
    public class StatData
    {
        public string id;

        public bool countPerRun;
        public bool countInRow;
        public bool countAccumulate;

        public int runValue;
        public int runInRowValue;
        public int accumulatedValue;

        /// <summary>
        /// Only the id and mode flags come from the asset, and runValue, runInRowValue and
        /// accumulatedValue start at zero.
        /// </summary>
        public StatData(ScriptableStat stat)
        {
            id = stat.id;

            countPerRun = stat.countPerRun;
            countInRow = stat.countInRow;
            countAccumulate = stat.countAccumulate;
        }
    }

    public class TTStatisticsManager : TTBehaviour
    {
        List<StatData> stats = new List<StatData>();

        public override void OnRunEnter() {}

        public override void OnRunStart() {}

        public override void OnRunPause() {}
        public override void OnRunResume() {}

        public override void OnRunEnd() {}

        public override void OnRunLose() {}

        public override void OnRunContinue() { }

        public override void OnRunExit() {}

        public override void OnRunStartSwitchLevel() { }

        public override void OnRunEndSwitchLevel() { }
    }
}
