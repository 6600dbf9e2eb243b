/*
 * Keeps the run's score: AddScore adds to it and raises OnScoreUpdated, OnRunEnter zeroes it and
 * OnRunExit copies it to PreviousScore. The other run steps leave it as is, so a revive keeps the
 * score.
 */
using System;

namespace ObroVik
{
    /// <summary>
    /// The run's score. A run starts at 0; when it is left its score becomes PreviousScore.
    /// </summary>
    public class TTScoreManager : TTBehaviour
    {
        /// <summary>
        /// The empty starting delegate lets the event be raised when it has no subscribers.
        /// </summary>
        public static event Action OnScoreUpdated = delegate { };

        public int Score { get; private set; }
        public int PreviousScore { get; private set; }

        public void AddScore(int score)
        {
            Score += score;
            OnScoreUpdated();
        }

        public override void OnRunEnter()
        {
            Score = 0;
        }

        public override void OnRunExit()
        {
            PreviousScore = Score;
        }

        public override void OnRunEnd() { }
        public override void OnRunStart() { }
        public override void OnRunPause() { }
        public override void OnRunResume() { }
        public override void OnRunContinue() { }
        public override void OnRunLose() { }
        public override void OnRunStartSwitchLevel() { }
        public override void OnRunEndSwitchLevel() { }
    }
}
