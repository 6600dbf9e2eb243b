/*
 * Advances levels by score. Each TTScoreManager.OnScoreUpdated event adds the score gained since
 * the last event to a per-level total. When that total reaches scoreToPass, the manager moves
 * dataHolder.currentLevel to the next level, then to finalLevel, and after that keeps finalLevel
 * while raising its difficulty. Each clear also sets enemyManager.levelIsWon. Exiting a run resets
 * the index, the scores, the time scale and finalLevel.
 */
using UnityEngine;

namespace RenvoBex
{
    public class TTLevelManager : ObroVik.TTBehaviour
    {
        int currentLevelScore;
        int prevScore;
        int levelIndex;//current level index
        int finalLevelIndex;
        bool isFinalLevel;
        public ObroVik.ScriptableLevel finalLevel;
        public EnemyManager enemyManager;

        void Start()
        {
            ObroVik.TTScoreManager.OnScoreUpdated += ScoreUpdated;
            // This is the level count, one past the last valid index, so the levels list must not
            // be empty.
            finalLevelIndex = dataHolder.levelsData.levels.Count;
            finalLevel.CopyFrom(dataHolder.levelsData.levels[finalLevelIndex-1]);

            ResetLevelData();
        }

        public void ScoreUpdated()
        {
            // Score is cumulative, so only the gain is added; for example, Score 30 after a
            // previous 20 adds 10.
            int diff = scoreManager.Score - prevScore;
            prevScore = scoreManager.Score;
            currentLevelScore += diff;

            if(currentLevelScore >= dataHolder.currentLevel.scoreToPass)//if score limit was reached, advance to the next level (done in this method)
            {
                levelIndex++;
                // With three levels, finalLevelIndex is 3. Clears that bring the index to 1 and 2
                // load levels[1] and levels[2], index 3 loads finalLevel, and index 4 onward
                // scales finalLevel.
                if (levelIndex < finalLevelIndex)//if we did not reach final level yet
                {
                    dataHolder.currentLevel = dataHolder.levelsData.levels[levelIndex];
                }
                else if (levelIndex == finalLevelIndex)//final level is spawned, only once
                {
                    dataHolder.currentLevel = finalLevel;
                }
                else
                {
                    //From this point the final level continues endlessly 

                    //Increase score to pass by 10%
                    finalLevel.scoreToPass = Mathf.CeilToInt(finalLevel.scoreToPass * 1.1f);
                    // Per clear, scoreToPass 100 becomes 110 and then 121, wave gaps shrink by 5%,
                    // and game speed grows by 10%.
                    finalLevel.timeBetweenWavesMin *= 0.95f;
                    finalLevel.timeBetweenWavesMax *= 0.95f;
                    Time.timeScale *= 1.1f;
                }

                // Score beyond the threshold is dropped, so each level starts from zero.
                currentLevelScore = 0;

                enemyManager.levelIsWon = true;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The event is static, so without this it would keep calling a destroyed manager.
            ObroVik.TTScoreManager.OnScoreUpdated -= ScoreUpdated;
        }

        void ResetLevelData()
        {
            levelIndex = 0;
            currentLevelScore = 0;
            // With prevScore at zero, the first score event afterwards counts the whole current
            // Score as level progress.
            prevScore = 0;
            dataHolder.currentLevel = dataHolder.levelsData.levels[0];
            // Undoes the speed-ups gained in endless play.
            Time.timeScale = 1;
            // Refills finalLevel from the last level through CopyFromPartial, not the CopyFrom
            // used in Start.
            finalLevel.CopyFromPartial(dataHolder.levelsData.levels[finalLevelIndex - 1]);
        }

        #region Flow-Run-Handlers
    
        public override void OnRunEnter() { }

        public override void OnRunStart() { }

        public override void OnRunEnd() { }

        public override void OnRunExit()
        {
            // Only exiting a run resets progression; ending or losing a run keeps the current
            // level until exit.
            ResetLevelData();
        }

        public override void OnRunPause() { }

        public override void OnRunResume() { }

        public override void OnRunContinue() { }

        public override void OnRunLose() { }

        public override void OnRunStartSwitchLevel() { }

        public override void OnRunEndSwitchLevel() { }
        #endregion
    }
}
