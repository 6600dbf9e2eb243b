/*
 * End-to-end tests that build the full scene with Scene.Build and drive it only through text
 * commands given to Commands.Execute: click, toggle, type, choose, touch, drag, release, key, wait
 * and screen. Results are read from the screen dump, from console output captured in a
 * StringWriter, and from scene objects. The constructor resets EngineHost, gives each test its own
 * prefs folder, empties the prefs and redirects Console.Out. Dispose puts console output and error
 * back. The helpers step time in 0.05-second waits under a wall-clock limit, find enemies by name
 * prefix, and chase an enemy with the spinner until it leaves the active list.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Example;
using ObroVik;
using RenvoBex;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One test a gameplay job, played on the scene the start builds, through the start's commands and frames.
    /// </summary>
    public class GameplayTests : IDisposable
    {
        /// <summary>
        /// Printed lines such as "Sound: X", "Vibrate" and "Tap" land here, and tests search them
        /// through Printed.
        /// </summary>
        readonly StringWriter console = new StringWriter();
        readonly TextWriter stdout = Console.Out;
        readonly StringWriter errors = new StringWriter();
        readonly TextWriter stderr = Console.Error;
        Scene scene;
        Commands commands;

        public GameplayTests()
        {
            EngineHost.Reset();
            // A new GUID folder per test keeps saved prefs from reaching other tests. The
            // persistence test reuses its own folder on purpose.
            EngineHost.persistentDataPath = Path.Combine(Path.GetTempPath(), "arena-play-" + Guid.NewGuid().ToString("N"));
            PlayerPrefs.DeleteAll();
            Console.SetOut(console);
        }

        public void Dispose()
        {
            Console.SetOut(stdout);
            Console.SetError(stderr);
        }

        // A saved game from earlier runs of the program may hold coins.
        void Start(int savedCoins = 0)
        {
            // The coins are written before Scene.Build, so the scene finds them as a saved game
            // when it loads.
            if (savedCoins > 0)
                TTPlayerPrefs.SetInt("Coins", savedCoins);
            scene = Scene.Build();
            commands = new Commands(scene);
        }

        string Do(string line)
        {
            // Returns the command's reply, which tests compare exactly, for example "Go is not
            // shown".
            return commands.Execute(line);
        }

        string Screen()
        {
            return Do("screen");
        }

        string Printed
        {
            get { return console.ToString(); }
        }

        static string Number(float v)
        {
            // The invariant culture keeps "." as the decimal point, so drag and touch arguments
            // parse the same in any locale. For example, -1.2 becomes "-1.2".
            return v.ToString("0.###", CultureInfo.InvariantCulture);
        }

        void Play(bool invincible = false)
        {
            // Invincibility is switched on in the debug panel before the run starts. The final
            // touch at the origin puts a finger down, because drag commands are refused without
            // one.
            if (invincible)
            {
                Do("click DebugOpen");
                Do("toggle TogglePanelinvincibleMode");
                Do("click DebugClose");
            }
            Do("click Play");
            Do("click Go");
            Do("touch 0 0");
        }

        void WaitFor(Func<bool> done, float seconds, string what)
        {
            // The limit is wall-clock time, while each step advances the game 0.05 s. A slow
            // machine therefore fails sooner in game time.
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "waited " + seconds + " s for " + what);
                Do("wait 0.05");
            }
        }

        GameObject Enemy(string name)
        {
            // Matching by prefix finds spawned copies whose names extend the prefab name. Null
            // entries are skipped.
            return scene.enemyManager.activeEnemies.FirstOrDefault(e => e != null && e.name.StartsWith(name));
        }

        GameObject WaitEnemy(string name)
        {
            // The enemy must also be out of its shadow intro, so callers can aim at a visible
            // body.
            WaitFor(() => Enemy(name) != null && Out(Enemy(name)), 6, name);
            return Enemy(name);
        }

        static bool Out(GameObject e)
        {
            // During the shadow intro this child is inactive, and the screen lists the enemy as
            // "shadow" rather than "out".
            return e.transform.Find("EnemyObject").gameObject.activeSelf;
        }

        static bool ShieldUp(GameObject e)
        {
            // A missing Shield child counts as down, so enemies without a shield never hold back
            // Kill.
            Transform shield = e.transform.Find("EnemyObject/Shield");
            return shield != null && shield.gameObject.activeInHierarchy;
        }

        bool Alive(GameObject e)
        {
            // Alive means still listed by the enemy manager, not merely not destroyed.
            return scene.enemyManager.activeEnemies.Contains(e);
        }

        void DragTo(Vector3 p)
        {
            Do("drag " + Number(p.x) + " " + Number(p.y));
        }

        // The player chases the enemy with the spinner (never into a raised shield) until it dies.
        void Kill(GameObject e)
        {
            // Each step moves the spinner to where the enemy is now and then waits 0.05 s. The
            // enemy has 8 wall-clock seconds to die.
            var clock = Stopwatch.StartNew();
            while (Alive(e))
            {
                Assert.True(clock.Elapsed.TotalSeconds < 8, "could not kill " + e.name);
                if (Out(e) && !ShieldUp(e))
                    DragTo(e.transform.position);
                Do("wait 0.05");
            }
        }

        RewardHolder[] Rewards()
        {
            return UnityEngine.Object.FindObjectsOfType<RewardHolder>();
        }

        [Fact]
        public void RunFlowShowsAndHidesMenuHudAndPauseObjects()
        {
            Start();
            string s = Screen();
            Assert.Contains("state Menu", s);
            Assert.Contains("buttons: Play,", s);
            Assert.DoesNotContain("buttons: Go", s);
            Assert.Equal("clicked Play", Do("click Play"));
            s = Screen();
            Assert.Contains("state Entered", s);
            Assert.Contains("buttons: Go, Pause, Resume, Exit", s);
            Assert.DoesNotContain("Play", s);
            Do("click Go");
            Assert.Contains("state Playing", Screen());
            Do("click Pause");
            Assert.Contains("state Paused", Screen());
            Do("click Resume");
            s = Screen();
            Assert.Contains("state Playing", s);
            Assert.Contains("ResumeHint: Back in the game!", s);
            Do("click Pause");
            Assert.DoesNotContain("ResumeHint", Screen());
            Do("click Exit");
            s = Screen();
            Assert.Contains("state Menu", s);
            Assert.Contains("buttons: Play,", s);
            Assert.Equal("Go is not shown", Do("click Go"));
        }

        [Fact]
        public void DraggingMovesTheSpinnerOnlyInARunAndKeepsItInTheArena()
        {
            Start();
            Do("touch 0 0");
            Do("drag 1 1");
            Assert.Contains("spinner (0.00, 0.00)", Screen());
            Do("release");
            Do("click Play");
            Do("click Go");
            Do("touch 0 0");
            Assert.Equal("finger at (1.00, -1.50)", Do("drag 1 -1.5"));
            Assert.Contains("spinner (1.00, -1.50)", Screen());
            Do("drag 9 9");
            Assert.Contains("spinner (2.40, 3.90)", Screen());
            Do("release");
            Assert.Equal("no finger down: touch X Y first", Do("drag 0 0"));
        }

        [Fact]
        public void WavesComeFromLevelDataWithAShadowIntroAndAreListed()
        {
            Start();
            Play(true);
            WaitFor(() => Enemy("SpearEnemy") != null, 2, "the first spawn");
            Assert.Contains("enemies: SpearEnemy (-1.20, 3.50) shadow", Screen());
            WaitEnemy("SpearEnemy");
            Assert.Matches("SpearEnemy \\(-1.20, 3.50\\) out", Screen());
            GameObject bomb = WaitEnemy("BombEnemy");
            Assert.Contains("BombEnemy (1.20, 1.80) out", Screen());
            GameObject bunker = WaitEnemy("BunkerEnemy");
            Assert.Contains("Sound: MonsterPop", Printed);
            Kill(Enemy("SpearEnemy"));
            Kill(bomb);
            Kill(bunker);
            Assert.Contains("enemies: none", Screen());
            // After the first wave, the level's own waves.
            WaitFor(() => Enemy("ChargeEnemy") != null, 3, "a wave of level 1");
            Assert.Contains("ChargeEnemy (-1.50, -2.50) shadow", Screen());
            WaitEnemy("EncircleEnemy");
            Assert.NotNull(WaitEnemy("SpearEnemy"));
        }

        [Fact]
        public void EveryMonsterBehaviourActsWithSpearsBombsAndExplosions()
        {
            Start();
            Play(true);
            WaitFor(() => UnityEngine.Object.FindObjectsOfType<ThrownSpearBehaviour>().Length > 0, 8, "a thrown spear");
            WaitFor(() => UnityEngine.Object.FindObjectsOfType<ThrownBombBehaviour>().Length > 0, 8, "a thrown bomb");
            WaitFor(() => UnityEngine.Object.FindObjectsOfType<ExplosionBehaviour>().Length > 0, 4, "an explosion");
            GameObject bunker = WaitEnemy("BunkerEnemy");
            WaitFor(() => ShieldUp(bunker), 4, "the bunker's shield");
            Assert.Matches("BunkerEnemy \\([^)]*\\) out, shield up", Screen());
            foreach (string sound in new[] { "ThrowSpear", "BombThrow", "BombExplosion", "ShieldOn" })
                Assert.Contains("Sound: " + sound, Printed);
            Kill(Enemy("SpearEnemy"));
            Kill(Enemy("BombEnemy"));
            Kill(bunker);

            GameObject encircle = WaitEnemy("EncircleEnemy");
            Vector3 start = encircle.transform.position;
            WaitFor(() => Screen().Contains("DustParticles"), 6, "a charge");
            WaitFor(() => (encircle.transform.position - start).magnitude > 0.3f, 4, "the encircler to move");
            Kill(Enemy("ChargeEnemy"));
            Kill(encircle);
            Kill(WaitEnemy("SpearEnemy"));
            // Levels passed: the final level brings the second bunker kind.
            GameObject bunker2 = WaitEnemy("Bunker2Enemy");
            WaitFor(() => ShieldUp(bunker2), 4, "the second bunker's shield");
        }

        [Fact]
        public void TheBladeKillsForScoreDropAndParticles()
        {
            Start();
            Play();
            Kill(WaitEnemy("BombEnemy"));
            string s = Screen();
            Assert.Contains("score 1", s);
            Assert.Contains("DeathParticles (1.20, 1.80)", s);
            Assert.Equal(3, Rewards().Length);
            Assert.Contains("Sound: EnemyDeath", Printed);
        }

        [Fact]
        public void AShieldPushesTheEnemyBackAndCostsHealth()
        {
            Start();
            Play();
            GameObject bunker = WaitEnemy("BunkerEnemy");
            // The player stands off until the shield is up, then steps into it.
            Vector3 b = bunker.transform.position, s = scene.spinner.transform.position;
            // The spinner first waits 1.2 units away so it does not touch the bunker before the
            // shield rises. It then steps to 0.85 units, into the shield, which is expected to
            // cost 20 health, show hit particles and push the spinner beyond 0.95 units without
            // killing the bunker.
            DragTo(b + (s - b).normalized * 1.2f);
            WaitFor(() => ShieldUp(bunker), 4, "the shield");
            b = bunker.transform.position;
            s = scene.spinner.transform.position;
            DragTo(b + (s - b).normalized * 0.85f);
            Do("wait 0.1");
            string screen = Screen();
            Assert.Contains("health 80/100", screen);
            Assert.Contains("HitParticles", screen);
            Assert.Contains("Sound: DrawSpear", Printed);
            Do("wait 0.4");
            Assert.True((bunker.transform.position - scene.spinner.transform.position).magnitude > 0.95f, "pushed away");
            Assert.True(Alive(bunker));
        }

        [Fact]
        public void SpearsBombsAndExplosionsCostHealth()
        {
            Start();
            Play();
            // A spear hit must leave at most 80 health. Dragging onto a thrown bomb must set it
            // off and take at least 20 more.
            WaitFor(() => Printed.Contains("Sound: SpearHit"), 8, "a spear hit");
            Assert.True(scene.player.Health <= 80);
            WaitFor(() => UnityEngine.Object.FindObjectsOfType<ThrownBombBehaviour>().Length > 0, 8, "a thrown bomb");
            float before = scene.player.Health;
            DragTo(UnityEngine.Object.FindObjectsOfType<ThrownBombBehaviour>()[0].transform.position);
            Do("wait 0.1");
            Assert.Contains("Sound: BombExplosion", Printed);
            Assert.True(scene.player.Health <= before - 20, "the explosion hurts");
        }

        [Fact]
        public void RewardsScatterBlinkExpireAndTheTopStripEatsThem()
        {
            Start();
            Play(true);
            Kill(WaitEnemy("SpearEnemy"));
            Do("wait 0.1");
            Assert.Contains("rewards: none", Screen());
            Do("wait 0.5");
            GameObject bomb = WaitEnemy("BombEnemy");
            Kill(bomb);
            Vector3 at = bomb.transform.position;
            Assert.Contains("not collectible", Screen());
            Do("drag -1.5 -1");
            Do("wait 0.5");
            RewardHolder[] rewards = Rewards();
            Assert.Equal(3, rewards.Length);
            foreach (RewardHolder r in rewards)
            {
                Vector3 p = r.transform.position;
                Assert.InRange((p - at).magnitude, 0.3f, 1.25f);
                Assert.InRange(p.x, -2.5f, 2.5f);
                Assert.True(r.IsCollectible());
            }
            WaitFor(() => Screen().Contains("blinked off"), 3, "blinking");
            WaitFor(() => Rewards().Length == 0, 3, "the rewards to expire");
            Assert.Equal(0, TTBehaviour.Coins);
        }

        [Fact]
        public void TheMagnetPullsEveryDropAndDoubleCoinsPaysTwice()
        {
            // The expected total assumes the 10 starting coins were spent on the boost. Every
            // reward must end within 0.7 of the spinner and no longer be collectible. Coins must
            // then equal twice the number of coin drops. The trailing space stops, say, "coins 2"
            // from matching "coins 20".
            Start(10);
            Do("click BuyDoubleCoins");
            Do("click PowerMagnet");
            Play(true);
            Assert.Contains("magnet size 2", Screen());
            Kill(WaitEnemy("BombEnemy"));
            int coins = Rewards().Count(r => r.tag == "RewardCoins");
            Do("wait 0.6");
            WaitFor(() => Rewards().All(r => !r.IsCollectible() && (r.transform.position - scene.spinner.transform.position).magnitude < 0.7f), 3, "the magnet");
            Assert.Contains("coins " + 2 * coins + " ", Screen());
        }

        [Fact]
        public void EnergyHealsAndCoinsCount()
        {
            Start();
            // Sound stays off so no random clip draws shift the sequence. The seed is set after
            // the first wave exists and before the kill, so the drop should follow the draws that
            // Seed simulates.
            Do("toggle Sfx");
            Play();
            // Silent (sounds draw random clips), the drop follows the seed: an energy among rewards that land away.
            WaitFor(() => scene.enemyManager.activeWave != null, 2, "the first wave");
            Vector3 at = new Vector3(1.2f, 1.8f, 0);
            UnityEngine.Random.InitState(Seed(at));
            Kill(WaitEnemy("BombEnemy"));
            Do("wait 0.6");
            Assert.Equal(0, TTBehaviour.Coins);
            Do("click DebugOpen");
            // Raising max health to 200 makes room to heal: health reads 100/200, and picking up
            // the energy must raise it to 110/200.
            Do("type FreeParamPanelmaxHealth 200");
            Do("click DebugClose");
            Assert.Contains("health 100/200", Screen());
            RewardHolder energy = Rewards().First(r => r.tag == "RewardEnergy");
            DragTo(energy.transform.position);
            Do("wait 0.1");
            Assert.Contains("health 110/200", Screen());
            RewardHolder coin = Rewards().FirstOrDefault(r => r.tag == "RewardCoins" && r.IsCollectible());
            if (coin != null)
            {
                DragTo(coin.transform.position);
                Do("wait 0.1");
                Assert.True(TTBehaviour.Coins >= 1);
            }
        }

        // A seed whose drop of three (pick, distance, angle each) holds an energy and lands all of them out of reach.
        static int Seed(Vector3 at)
        {
            for (int seed = 1; ; seed++)
            {
                UnityEngine.Random.InitState(seed);
                bool energy = false, near = false;
                for (int i = 0; i < 3; i++)
                {
                    // Range(0, 4) on ints gives 0 to 3, and 3 stands for energy here. The angle
                    // draw gives whole degrees from 0 to 359.
                    energy |= UnityEngine.Random.Range(0, 4) == 3;
                    float d = UnityEngine.Random.Range(0.5f, 1.2f), a = Mathf.Deg2Rad * UnityEngine.Random.Range(0, 360);
                    float x = Mathf.Clamp(at.x + d * Mathf.Cos(a), -2.5f, 2.5f), y = Mathf.Clamp(at.y + d * Mathf.Sin(a), -4, 4);
                    // A reward counts as near when it lands within 1 unit, or above y 2.9. For
                    // example, from (1.2, 1.8) a distance of 1.0 at 90° lands at y 2.8, exactly 1
                    // away, so it is not near.
                    near |= new Vector2(x - at.x, y - at.y).magnitude < 1f || y > 2.9f;
                }
                if (energy && !near)
                    return seed;
            }
        }

        [Fact]
        public void HealthShowsOnTheSpinAndDialAnExtraLifeSavesThenDeathLoses()
        {
            Start(10);
            Do("click DebugOpen");
            Do("type FreeParamPanelmaxHealth 20");
            Do("click DebugClose");
            Do("click BuyExtraLife");
            Do("click Play");
            Assert.Contains("ExtraLife: +1 life", Screen());
            Do("click Go");
            Do("touch 0 0");
            Assert.Contains("health 20/20", Screen());
            Assert.Contains("dial -120 deg", Screen());
            WaitFor(() => !scene.player.isExtraLifeBoostActive, 12, "a hit");
            string s = Screen();
            Assert.Contains("health 20/20", s);
            Assert.Contains("spin blend 2", s);
            Assert.DoesNotContain("ExtraLife", s);
            Assert.True(scene.speedMeter.bg.color.a > 0, "hit flash");
            Assert.Contains("Vibrate", Printed);
            WaitFor(() => scene.flow.state == TTGameFlow.State.LoseDialog, 12, "death");
            s = Screen();
            Assert.Contains("health 0/20", s);
            Assert.Contains("dial 120 deg", s);
            Assert.Contains("spin blend 1", s);
            Assert.Contains("Sound: StopSpin", Printed);
        }

        [Fact]
        public void ScoreAdvancesLevelsIntoEndlessModeAndSwitchesTheBackground()
        {
            Start();
            Play(true);
            foreach (string name in new[] { "SpearEnemy", "BombEnemy", "BunkerEnemy" })
                Kill(WaitEnemy(name));
            Assert.Contains("level 1 of 2 (pass at 4)", Screen());
            Kill(WaitEnemy("ChargeEnemy"));
            Assert.Contains("level 2 of 2 (pass at 1)", Screen());
            Kill(WaitEnemy("EncircleEnemy"));
            Assert.Contains("level final (pass at 1)", Screen());
            Kill(WaitEnemy("SpearEnemy"));
            string s = Screen();
            Assert.Contains("score 6", s);
            Assert.Contains("level final (pass at 2) | time scale 1.1", s);
            Assert.Equal(TTGameFlow.State.LevelSwitch, scene.flow.state);
            Do("wait 0.3");
            Assert.Matches("background: BG5 [^;]*; BG\\d", Screen());
            WaitFor(() => scene.flow.state == TTGameFlow.State.Playing, 2, "the switch to end");
            Do("wait 0.1");
            Assert.Matches("background: BG[0-4] \\(0.00, 0.00\\) \\|", Screen());
            // Left while the second slot is current: one centred background stays, and the next switch slides it out.
            Do("click Exit");
            Assert.Matches("background: BG\\d \\(0.00, 0.00\\) \\|", Screen());
            Do("click Play");
            Do("click Go");
            // The switch is started directly on the flow, because no kill is needed to test the
            // slide.
            scene.flow.StartSwitchLevel();
            WaitFor(() => scene.flow.state == TTGameFlow.State.Playing, 3, "the next switch to end");
            Do("wait 0.1");
            Assert.Matches("background: BG\\d \\(0.00, 0.00\\) \\|", Screen());
        }

        [Fact]
        public void ASceneLoadedAgainHandlesEachEventOnce()
        {
            Start(5);
            foreach (GameObject root in scene.roots)
                UnityEngine.Object.Destroy(root);
            EngineHost.Frame();
            Start();
            Console.SetError(errors);
            Do("click Fire");
            Do("click Purchase");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Animator>(), a => a.name == "ModelFire");
            Play();
            WaitFor(() => Printed.Contains("Sound: SpearHit"), 8, "a spear hit");
            Assert.Equal(80, scene.player.Health);
            Assert.Equal("", errors.ToString());
        }

        [Fact]
        public void ARunRevivesOnceThenTheCountdownGoesToTheMenuAndTheBarShowsTheScore()
        {
            Start();
            Do("click DebugOpen");
            Do("type FreeParamPanelmaxHealth 20");
            Do("click DebugClose");
            Play();
            Kill(WaitEnemy("BombEnemy"));
            Do("drag 0 0");
            WaitFor(() => scene.flow.state == TTGameFlow.State.LoseDialog, 12, "death");
            Do("click Revive");
            // Only the presence of this printed request line is checked.
            Assert.Contains("PSDK Request RV", Printed);
            string s = Screen();
            Assert.Contains("state Playing | score 1", s);
            Assert.Contains("health 20/20", s);
            Assert.Contains("enemies: none", s);
            Vector3 at = scene.spinner.transform.position;
            Do("touch " + Number(at.x) + " " + Number(at.y));
            Do("drag 0 0");
            WaitFor(() => scene.flow.state == TTGameFlow.State.LoseDialog, 15, "a second death");
            int score = scene.score.Score;
            Do("click Revive");
            Assert.Contains("state LoseDialog", Screen());
            var clock = Stopwatch.StartNew();
            Do("click Countdown");
            Do("wait 1.5");
            Assert.Contains("ReviveBar/Text: 4", Screen());
            WaitFor(() => scene.flow.state == TTGameFlow.State.Menu, 5, "the countdown");
            Assert.InRange(clock.Elapsed.TotalSeconds, 4.8, 5.5);
            Do("click Progress");
            s = Screen();
            Assert.Contains("previous " + score, s);
            Assert.Contains("BG/Text: " + score + "/10", s);
        }

        [Fact]
        public void SkinsAreShownSelectedAndBoughtWithCoinsAndWornByTheSpinner()
        {
            Start(20);
            string s = Screen();
            Assert.Contains("Classic/Highlight: shown", s);
            Assert.Contains("Fire/Lock: locked", s);
            Assert.Contains("model ModelClassic", s);
            Do("click Ice");
            s = Screen();
            Assert.Contains("shown in menu Ice", s);
            Assert.Contains("Ice/Highlight: shown", s);
            Assert.Contains("Purchase (disabled)", s);
            Assert.Equal("Purchase is disabled", Do("click Purchase"));
            Assert.Equal("Select is not shown", Do("click Select"));
            Do("click Fire");
            Assert.Equal("clicked Purchase", Do("click Purchase"));
            s = Screen();
            Assert.Contains("coins 15", s);
            Assert.Contains("skin selected Fire", s);
            Assert.DoesNotContain("Fire/Lock", s);
            Assert.Contains("model ModelFire", s);
            Do("click Classic");
            Do("click Select");
            Assert.Contains("model ModelClassic", Screen());
            Do("click Play");
            Assert.Contains("skin selected Classic", Screen());
        }

        [Fact]
        public void BoostsAreBoughtWithCoinsAndLastOneRun()
        {
            Start(30);
            Do("click BuyMagnet");
            Do("click BuyExtraLife");
            Do("click BuyDoubleCoins");
            string s = Screen();
            Assert.Contains("coins 0", s);
            Assert.Contains("boosts: magnet, extra life, double coins", s);
            Do("click Play");
            s = Screen();
            Assert.Contains("magnet size 2", s);
            Assert.Contains("ExtraLife: +1 life", s);
            Assert.True(scene.magnet.transform.Find("MagnetParticles").gameObject.activeSelf);
            Do("click Exit");
            Assert.Contains("boosts: none", Screen());
            Do("click Play");
            s = Screen();
            Assert.Contains("magnet size 1", s);
            Assert.DoesNotContain("ExtraLife", s);
        }

        [Fact]
        public void SettingsCoinsAndSkinAreKeptAcrossRunsOfTheProgram()
        {
            Start(20);
            Assert.Equal("Sfx is off", Do("toggle Sfx"));
            Do("toggle Vibrate");
            Do("click Fire");
            Do("click Purchase");
            string dir = EngineHost.persistentDataPath;

            // A new run of the program: the scene loads again and the prefs are read back from their file.
            EngineHost.Reset();
            EngineHost.persistentDataPath = dir + "-other";
            Assert.False(PlayerPrefs.HasKey("SfxOn"));
            EngineHost.persistentDataPath = dir;
            Start();
            string s = Screen();
            Assert.Contains("switches: Settings/Vibrate off, Settings/Music on, Settings/Sfx off", s);
            Assert.Contains("coins 15", s);
            Assert.Contains("skin selected Fire", s);
        }

        [Fact]
        public void TheDebugPanelStopsTimeAndEditsSavesAndLoadsParams()
        {
            Start();
            Do("click Play");
            Do("click Go");
            Do("click DebugOpen");
            string s = Screen();
            Assert.Contains("time scale 0", s);
            Assert.Contains("FreeParamPanelmaxHealth/Input: [100]", s);
            Assert.DoesNotContain("DebugOpen", s);
            Do("wait 1.5");
            Assert.Contains("enemies: none", Screen());

            Assert.Equal("DebugToggle is off", Do("toggle DebugToggle"));
            Assert.DoesNotContain("ObjectCounter", Screen());
            Do("toggle DebugToggle");
            Assert.Contains("ObjectCounter", Screen());

            Do("type FreeParamPanelmaxHealth 150");
            Do("type FreeParamPanelmaxHealth lots");
            Do("click PlusMinusPanelrewardBlinkFrames/Plus");
            Do("click PlusMinusPanelrewardBlinkFrames/Plus");
            Do("click PlusMinusPanelrewardBlinkFrames/Minus");
            Do("toggle TogglePanelinvincibleMode");
            Assert.Equal("DropListPanelgameSpeed chose 1.5", Do("choose DropListPanelgameSpeed 2"));
            ScriptableGeneralData current = scene.data.currentGeneralData;
            Assert.Equal(150f, current.maxHealth);
            Assert.Equal(11, current.rewardBlinkFrames);
            Assert.True(current.invincibleMode);
            Assert.Equal(1.5f, current.gameSpeed);
            Assert.Equal(100f, scene.data.generalData.maxHealth);
            s = Screen();
            Assert.Contains("FreeParamPanelrewardBlinkFrames/Input: [11]", s);
            Assert.Contains("TogglePanelinvincibleMode/Toggle on", s);

            Do("click SaveA");
            Do("type FreeParamPanelmaxHealth 60");
            Do("click LoadA");
            Assert.Equal(150f, current.maxHealth);
            Do("click DebugClose");
            Assert.Contains("time scale 1", Screen());
            Do("click Exit");
            Do("click Play");
            Assert.Contains("time scale 1.5", Screen());
        }

        [Fact]
        public void TheQualityButtonStepsThroughTheLevels()
        {
            Start();
            int level = QualitySettings.GetQualityLevel();
            Assert.Contains("Quality/Text: " + level, Screen());
            Do("click Quality");
            Assert.Contains("Quality/Text: " + (level + 1) % 6, Screen());
            for (int i = 0; i < 5; i++)
                Do("click Quality");
            Assert.Contains("Quality/Text: " + level, Screen());
        }

        [Fact]
        public void TheTapControlHearsTouchesAndTheSpaceKey()
        {
            Start();
            Assert.Equal("pressed Space", Do("key space"));
            Assert.Contains("Tap", Printed);
            int taps = Printed.Split("Tap").Length;
            Do("touch 1 1");
            Assert.Equal(taps + 1, Printed.Split("Tap").Length);
        }

        [Fact]
        public void SoundsPlayOnlyWhileSfxIsOn()
        {
            Start();
            Do("click Play");
            Do("click Go");
            Do("wait 2");
            Assert.Contains("Sound: MonsterPop", Printed);
            Do("click Exit");
            Do("toggle Sfx");
            console.GetStringBuilder().Clear();
            Do("click Play");
            Do("click Go");
            Do("wait 2.5");
            Assert.NotEmpty(scene.enemyManager.activeEnemies);
            Assert.DoesNotContain("Sound:", Printed);
        }

        [Fact]
        public void TheHelperSwapsPanelsTheSplashHidesAndTheTweenTestMoves()
        {
            Start();
            string s = Screen();
            Assert.DoesNotContain("Splash", s);
            Assert.Contains("Classic/Highlight", s);
            Do("click Help");
            s = Screen();
            Assert.Contains("HelpPanel/HelpText: Drag the spinner", s);
            Assert.DoesNotContain("Classic/Highlight", s);
            Do("click HelpClose");
            Assert.Contains("Classic/Highlight", Screen());
            Vector3 start = scene.sphere1.transform.position;
            Do("wait 1.5");
            Assert.Contains("turned 270", Screen());
            Assert.NotEqual(start, scene.sphere1.transform.position);
        }

        [Fact]
        public void AWrongCommandPrintsTheUsageAndPlayGoesOn()
        {
            Start();
            Assert.Equal(Commands.Usage, Do("jump"));
            Assert.Equal(Commands.Usage, Do("touch here"));
            Assert.Equal("no button named Nothing", Do("click Nothing"));
            Assert.Equal("clicked Play", Do("click Play"));
        }
    }
}
