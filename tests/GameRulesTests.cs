/*
 * Unit tests of the game rules on small scenes built by hand: weighted picks of waves and rewards,
 * level advance into the final level, the run flow's states, revives, coins, debug params and the
 * wave timer across pauses. xUnit makes a new instance for each test, so the constructor resets
 * EngineHost, empties the prefs and builds a data holder with two levels that pass at 2 and 3
 * points. Add creates each component on an inactive root, and Activate later hands all roots to
 * the host and runs one frame. FlowProbe logs every run handler together with the flow state it
 * sees, and it exposes the currency calls to the tests.
 */
using System.Collections.Generic;
using System.IO;
using ObroVik;
using RenvoBex;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Records the flow state each run handler sees.
    /// </summary>
    public class FlowProbe : TTBehaviour
    {
        /// <summary>
        /// Entries read "Handler:State", for example "Pause:Paused", in call order, and the tests
        /// compare the whole list.
        /// </summary>
        public List<string> seen = new List<string>();

        /// <summary>
        /// Reads the static gameFlow while the handler runs, so each entry shows the state the flow
        /// had already set before it sent that handler.
        /// </summary>
        void Record(string handler) { seen.Add(handler + ":" + gameFlow.state); }

        /// <summary>
        /// These three wrappers only forward to the inherited currency calls so the coin test can
        /// reach them.
        /// </summary>
        public void Earn(int amount) { EarnCurrency(amount); }
        public void Pay(int amount) { PayCurrency(amount); }
        public bool Afford(int amount) { return CanAffordCurrency(amount); }

        public override void OnRunEnter() { Record("Enter"); }
        public override void OnRunExit() { Record("Exit"); }
        public override void OnRunStart() { Record("Start"); }
        public override void OnRunEnd() { Record("End"); }
        public override void OnRunPause() { Record("Pause"); }
        public override void OnRunResume() { Record("Resume"); }
        public override void OnRunContinue() { Record("Continue"); }
        public override void OnRunLose() { Record("Lose"); }
        public override void OnRunStartSwitchLevel() { Record("StartSwitch"); }
        public override void OnRunEndSwitchLevel() { Record("EndSwitch"); }
    }

    public class GameRulesTests
    {
        /// <summary>
        /// Its ScriptableObjects are created fresh in each constructor, so no values carry over
        /// from one test to the next.
        /// </summary>
        readonly TTDataHolder data;
        /// <summary>
        /// Every root made by Add stays inactive until Activate passes the whole list to the host.
        /// </summary>
        readonly List<GameObject> roots = new List<GameObject>();

        public GameRulesTests()
        {
            // The reset comes first so objects and statics from the previous test are gone. The
            // prefs then point at a fixed temp folder and are emptied, so the coin count starts at
            // zero.
            EngineHost.Reset();
            EngineHost.persistentDataPath = Path.Combine(Path.GetTempPath(), "arena-rules-tests");
            PlayerPrefs.DeleteAll();

            data = Add<TTDataHolder>("Data");
            data.flowData = ScriptableObject.CreateInstance<ScriptableFlow>();
            data.generalData = ScriptableObject.CreateInstance<ScriptableGeneralData>();
            data.currentGeneralData = ScriptableObject.CreateInstance<ScriptableGeneralData>();
            data.levelsData = ScriptableObject.CreateInstance<ScriptableLevels>();
            // Level 0 passes at 2 points and level 1 at 3. The level test traces its advances
            // against these two values.
            data.levelsData.levels.Add(Level(2));
            data.levelsData.levels.Add(Level(3));
        }

        /// <summary>
        /// Because the object starts inactive, a test can set fields such as levels.finalLevel or
        /// enemyWaveInterval before the component wakes up in Activate.
        /// </summary>
        T Add<T>(string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            roots.Add(go);
            return go.AddComponent<T>();
        }

        void Activate()
        {
            // Tests assert only after this call. The single frame lets the newly active components
            // run their first update.
            EngineHost.Activate(roots.ToArray());
            EngineHost.Frame();
        }

        static ScriptableLevel Level(int scoreToPass)
        {
            // With wave gaps of 2 to 4 seconds, the endless level's expected shrink can be
            // checked: a minimum of 2 becomes 2 × 0.95 = 1.9.
            return new ScriptableLevel { scoreToPass = scoreToPass, timeBetweenWavesMin = 2, timeBetweenWavesMax = 4 };
        }

        static ScriptableWave Wave(GameObject prefab, int chance)
        {
            return new ScriptableWave { wavePrefab = prefab, chance = chance };
        }

        [Fact]
        public void WeightedPicksSkipZeroChanceAndGiveNullWhenNothingCanBePicked()
        {
            GameObject never = EngineHost.NewPrefab("Never");
            GameObject often = EngineHost.NewPrefab("Often");
            GameObject rare = EngineHost.NewPrefab("Rare");
            ScriptableLevel level = Level(1);
            level.waves.Add(Wave(never, 0));
            level.waves.Add(Wave(often, 9));
            level.waves.Add(Wave(rare, 1));

            var counts = new Dictionary<GameObject, int> { { never, 0 }, { often, 0 }, { rare, 0 } };
            for (int i = 0; i < 500; i++)
                counts[level.GetNewEnemyWavePrefab()]++;
            Assert.Equal(0, counts[never]);
            Assert.InRange(counts[rare], 10, 120);

            Assert.Null(Level(1).GetNewEnemyWavePrefab());
            level.waves = new List<ScriptableWave> { Wave(never, 0), Wave(often, -3) };
            Assert.Null(level.GetNewEnemyWavePrefab());

            ScriptableRewards rewards = ScriptableObject.CreateInstance<ScriptableRewards>();
            Assert.Null(rewards.SelectReward());
            rewards.rewards.Add(new ScriptableReward { type = ScriptableReward.Type.Coins, chance = 0 });
            rewards.rewards.Add(new ScriptableReward { type = ScriptableReward.Type.Energy, chance = 1 });
            for (int i = 0; i < 50; i++)
                Assert.Equal(ScriptableReward.Type.Energy, rewards.SelectReward().type);
        }

        /// <summary>
        /// finalLevel starts as an empty level. The level test expects it to take on the last
        /// level's values once that level is passed.
        /// </summary>
        TTLevelManager LevelScene(out TTScoreManager score, out EnemyManager enemies)
        {
            score = Add<TTScoreManager>("Score");
            enemies = Add<EnemyManager>("Enemies");
            Add<TTGameFlow>("Flow");
            TTLevelManager levels = Add<TTLevelManager>("Levels");
            levels.finalLevel = new ScriptableLevel();
            levels.enemyManager = enemies;
            Activate();
            return levels;
        }

        [Fact]
        public void LevelsAdvanceOnScoreThenRepeatTheFinalLevelHarderUntilTheRunExits()
        {
            TTScoreManager score;
            EnemyManager enemies;
            TTLevelManager levels = LevelScene(out score, out enemies);
            List<ScriptableLevel> assets = data.levelsData.levels;
            Assert.Same(assets[0], data.currentLevel);

            score.AddScore(1);
            Assert.Same(assets[0], data.currentLevel);
            score.AddScore(1);
            Assert.Same(assets[1], data.currentLevel);
            Assert.True(enemies.levelIsWon);

            score.AddScore(3);
            Assert.Same(levels.finalLevel, data.currentLevel);
            Assert.Equal(3, levels.finalLevel.scoreToPass);

            score.AddScore(3);
            Assert.Equal(4, levels.finalLevel.scoreToPass);
            Assert.Equal(2 * 0.95f, levels.finalLevel.timeBetweenWavesMin, 4);
            Assert.Equal(1.1f, Time.timeScale, 4);
            Assert.Equal(3, assets[1].scoreToPass);

            // The flow is reached through the static on TTBehaviour, since this scene keeps no
            // direct reference to it.
            TTBehaviour.gameFlow.ExitRun();
            Assert.Same(assets[0], data.currentLevel);
            Assert.Equal(3, levels.finalLevel.scoreToPass);
            Assert.Equal(4f, levels.finalLevel.timeBetweenWavesMax);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void FlowSetsTheStateBeforeSendingEachHandler()
        {
            FlowProbe probe = Add<FlowProbe>("Probe");
            TTGameFlow flow = Add<TTGameFlow>("Flow");
            Activate();

            flow.EnterRun();
            flow.StartRun();
            flow.PauseRun();
            flow.ResumeRun();
            flow.StartSwitchLevel();
            flow.EndSwitchLevel();
            flow.EndRun();
            flow.LoseRun();
            flow.ContinueRun();
            flow.ExitRun();
            Assert.Equal(new[] { "Enter:Entered", "Start:Playing", "Pause:Paused", "Resume:Playing",
                "StartSwitch:LevelSwitch", "EndSwitch:Playing", "End:Ended", "Lose:LoseDialog",
                "Continue:Playing", "Exit:Menu" }, probe.seen);

            probe.seen.Clear();
            data.flowData.skipStartSequence = true;
            flow.EnterRun();
            Assert.Equal(new[] { "Enter:Entered", "Start:Playing" }, probe.seen);
        }

        [Fact]
        public void PauseIsRefusedWhenNotPlayingOrNotAllowed()
        {
            FlowProbe probe = Add<FlowProbe>("Probe");
            TTGameFlow flow = Add<TTGameFlow>("Flow");
            Activate();

            flow.EnterRun();
            flow.PauseRun();
            Assert.Equal(TTGameFlow.State.Entered, flow.state);

            flow.StartRun();
            data.flowData.allowPause = false;
            flow.PauseRun();
            Assert.Equal(TTGameFlow.State.Playing, flow.state);

            data.flowData.allowPause = true;
            flow.PauseRun();
            Assert.Equal(TTGameFlow.State.Paused, flow.state);
            Assert.DoesNotContain("Pause:Playing", probe.seen);
        }

        [Fact]
        public void RevivesAreLimitedPerRunByAllowedRevives()
        {
            FlowProbe probe = Add<FlowProbe>("Probe");
            TTGameFlow flow = Add<TTGameFlow>("Flow");
            data.flowData.allowedRevives = 1;
            Activate();

            flow.EnterRun();
            flow.StartRun();
            flow.LoseRun();
            Assert.True(flow.ContinueRun());
            flow.LoseRun();
            Assert.False(flow.ContinueRun());
            Assert.Equal(TTGameFlow.State.LoseDialog, flow.state);
            Assert.Single(probe.seen.FindAll(s => s.StartsWith("Continue")));

            flow.ExitRun();
            flow.EnterRun();
            flow.StartRun();
            flow.LoseRun();
            Assert.True(flow.ContinueRun());
        }

        [Fact]
        public void CoinsAreEarnedPaidAndAffordedFromThePrefs()
        {
            FlowProbe probe = Add<FlowProbe>("Probe");
            Activate();

            Assert.False(probe.Afford(1));
            probe.Earn(30);
            Assert.True(probe.Afford(30));
            Assert.False(probe.Afford(31));
            probe.Pay(20);
            Assert.Equal(10, PlayerPrefs.GetInt("Coins"));
        }

        [Fact]
        public void DebugParamsAreSetSteppedSavedAndLoadedByName()
        {
            data.generalData.maxHealth = 80f;
            TTDebugManager debug = Add<TTDebugManager>("Debug");
            Activate();
            ScriptableGeneralData current = data.currentGeneralData;
            Assert.Equal(80f, current.maxHealth);

            debug.SetParam("maxHealth", "120.5");
            debug.SetParam("boostCostMagnet", "7");
            debug.SetParam("invincibleMode", "True");
            Assert.Equal(120.5f, current.maxHealth);
            Assert.Equal(7, current.boostCostMagnet);
            Assert.True(current.invincibleMode);

            debug.SetParam("maxHealth", "lots");
            debug.SetParam("boostCostMagnet", "");
            debug.SetParam("invincibleMode", "maybe");
            debug.SetParam("noSuchField", "1");
            Assert.Equal(120.5f, current.maxHealth);
            Assert.Equal(7, current.boostCostMagnet);
            Assert.True(current.invincibleMode);

            debug.IncreaseParam("boostCostMagnet");
            debug.DecreaseParam("maxHealth");
            Assert.Equal(8, current.boostCostMagnet);
            Assert.Equal(120.4f, current.maxHealth, 3);

            // Slot "A" stores the values. Loading it restores 8 and true over the later edits.
            // Loading a slot never saved changes nothing, and generalData stays at 80 throughout.
            debug.Save("A");
            debug.SetParam("boostCostMagnet", "99");
            debug.SetParam("invincibleMode", "False");
            debug.Load("A");
            Assert.Equal(8, current.boostCostMagnet);
            Assert.True(current.invincibleMode);

            debug.Load("never saved");
            Assert.Equal(8, current.boostCostMagnet);
            Assert.Equal(80f, data.generalData.maxHealth);
        }
        [Fact]
        public void WaveTimerCountsOnlyThePlayedTimeAcrossTwoPauses()
        {
            GameObject wavePrefab = EngineHost.NewPrefab("Wave");
            wavePrefab.AddComponent<EnemyWave>().waveTime = 1f;
            GameObject point = new GameObject("Point");
            point.transform.SetParent(wavePrefab.transform);
            point.AddComponent<EnemySpawnPoint>().time = 100f;
            // The prefab is given weight 1 in level 0, so the wave that replaces the first one
            // also comes from it.
            data.levelsData.levels[0].waves.Add(Wave(wavePrefab, 1));

            TTGameFlow flow = Add<TTGameFlow>("Flow");
            EnemyManager enemies = Add<EnemyManager>("Enemies");
            enemies.enemyWaveInterval = 0.05f;
            enemies.firstWavePrefab = wavePrefab;
            // No level manager runs in this scene, so the current level is set by hand before
            // activation.
            data.currentLevel = data.levelsData.levels[0];
            Activate();

            flow.EnterRun();
            flow.StartRun();
            EngineHost.Run(0.2f);
            GameObject firstWave = enemies.activeWave;
            Assert.NotNull(firstWave);

            EngineHost.Run(0.2f);
            flow.PauseRun();
            EngineHost.Run(0.3f);
            flow.ResumeRun();
            EngineHost.Run(0.2f);
            flow.PauseRun();
            flow.ResumeRun();
            EngineHost.Run(0.2f);
            Assert.Same(firstWave, enemies.activeWave);

            EngineHost.Run(0.6f);
            Assert.NotSame(firstWave, enemies.activeWave);
        }
    }
}
