using UnityEngine;

namespace ObroVik
{
    /// <summary>
    /// The run's state machine. Each step sets the state first, then sends its OnRun* handler to
    /// every active TTBehaviour, so handlers already see the new state.
    /// </summary>
    public class TTGameFlow : MonoBehaviour
    {
        public enum State { Menu, Entered, Playing, Paused, LevelSwitch, Ended, LoseDialog }

        public State state = State.Menu;

        int revivesUsed;

        ScriptableFlow FlowData
        {
            get { return TTBehaviour.dataHolder.flowData; }
        }

        public void EnterRun()
        {
            revivesUsed = 0;
            SetState(State.Entered, b => b.OnRunEnter());
            if (FlowData.skipStartSequence)
                StartRun();
        }

        public void StartRun()
        {
            SetState(State.Playing, b => b.OnRunStart());
        }

        public void PauseRun()
        {
            if (state != State.Playing || !FlowData.allowPause)
                return;
            SetState(State.Paused, b => b.OnRunPause());
        }

        public void ResumeRun()
        {
            SetState(State.Playing, b => b.OnRunResume());
        }

        public void StartSwitchLevel()
        {
            SetState(State.LevelSwitch, b => b.OnRunStartSwitchLevel());
        }

        public void EndSwitchLevel()
        {
            SetState(State.Playing, b => b.OnRunEndSwitchLevel());
        }

        public void EndRun()
        {
            SetState(State.Ended, b => b.OnRunEnd());
        }

        public void LoseRun()
        {
            SetState(State.LoseDialog, b => b.OnRunLose());
        }

        /// <summary>
        /// A revive; refused once flowData.allowedRevives have been used in this run.
        /// </summary>
        public bool ContinueRun()
        {
            if (revivesUsed >= FlowData.allowedRevives)
                return false;
            revivesUsed++;
            SetState(State.Playing, b => b.OnRunContinue());
            return true;
        }

        public void ExitRun()
        {
            SetState(State.Menu, b => b.OnRunExit());
        }

        void SetState(State newState, System.Action<TTBehaviour> handler)
        {
            state = newState;
            // A snapshot, since handlers spawn and despawn objects while it is sent.
            foreach (TTBehaviour behaviour in FindObjectsOfType<TTBehaviour>())
            {
                if (behaviour != null)
                    handler(behaviour);
            }
        }
    }
}
