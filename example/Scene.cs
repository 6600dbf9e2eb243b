/*
 * Builds the whole game world in code before anything runs. Root creates every top-level object
 * inactive and records it in roots. Make lays those objects out in load order and fills them with
 * data assets, components, prefabs and UI listeners through its helper methods. Only then does
 * Build hand roots to EngineHost.Activate in list order and run one frame. Prefabs come from
 * EngineHost.NewPrefab and reach the managers through fields, never as scene roots. The public
 * fields keep references so Commands can drive and report the game. ParticleEffect, at the end,
 * hides its object a set time after it is enabled.
 */
using System;
using System.Collections.Generic;
using ObroVik;
using RenvoBex;
using TabTale.Share;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The game's scene as the device would load it, built in code: data assets, managers, the spinner, the arena,
    /// prefabs of enemies, waves, projectiles and rewards, and the UI wired the way the scene wires it.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// FillData makes one sound entry per id. Each entry holds a single clip named after its
        /// id.
        /// </summary>
        public static readonly string[] SoundIds =
        {
            "BombExplosion", "BombFuze", "BombThrow", "CollectCoins", "CollectEnergy", "DrawSpear", "EnemyDeath",
            "MonsterPop", "ShieldOff", "ShieldOn", "SpearHit", "StartSpin", "StopSpin", "ThrowSpear"
        };

        /// <summary>
        /// All of these are set during Make, so they are null until Build has called it.
        /// </summary>
        public Camera camera;
        public TTDataHolder data;
        public TTGameFlow flow;
        public TTScoreManager score;
        public PlayerState player;
        public TTSkinsManager skins;
        public TTDebugManager debug;
        public DebugData debugData;
        public TTLevelManager levelManager;
        public EnemyManager enemyManager;
        public Background background;
        public PlayManager playManager;
        public PowerupManager powerups;
        public PsdkSupport psdk;
        public GsdkSupport gsdk;
        public GameObject spinner;
        public GameObject magnet;
        public SpeedMeter speedMeter;
        public ReviveCountdownProgressBar reviveBar;
        public LevelUnlockProgressBar progressBar;
        public GameObject sphere1;
        /// <summary>
        /// Each object made by Root, in creation order. EngineHost.Activate receives them in this
        /// same order.
        /// </summary>
        public readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>
        /// Cache behind Art, so each sprite name maps to one Sprite object.
        /// </summary>
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        // Placeholder easing: a rise-and-fall bell, for speeds that build up and die down.
        static AnimationCurve Bell
        {
            // A new curve is built on every read, so no two components share or alter one
            // instance. Keys are 0 at t=0, 1 at t=0.5 and 0 at t=1.
            get { return new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)); }
        }

        static AnimationCurve Linear
        {
            // A new curve with no keys on every read.
            get { return new AnimationCurve(); }
        }

        /// <summary>
        /// Builds the scene, loads it (Awake in the order the scripts need) and shows its first frame.
        /// </summary>
        public static Scene Build()
        {
            var scene = new Scene();
            // Make must finish first. Every root is still inactive, so no component wakes up on a
            // half-wired object.
            scene.Make();
            EngineHost.Activate(scene.roots.ToArray());
            EngineHost.Frame();
            return scene;
        }

        void Make()
        {
            // Roots load in this order: the spinner's SkinHolder hears the skins manager's first OnSkinUpdated.
            // The SDK context comes first: the views awake injected from it.
            Root("Context").AddComponent<TabTale.GameContextView>();
            GameObject cam = Root("Main Camera"), holder = Root("DataHolder"), flowGo = Root("GameFlow"),
                scoreGo = Root("ScoreManager"), playerGo = Root("PlayerState");
            // The spinner is created before SkinsManager, as the load-order comment above
            // requires.
            spinner = Root("Spinner");
            GameObject arena = Root("Arena"), wall = Root("Wall"), killer = Root("RewardKiller"), canvas = Root("Canvas"),
                skinsGo = Root("SkinsManager"), debugGo = Root("DebugManager"), levelGo = Root("LevelManager"),
                enemyGo = Root("EnemyManager"), bgGo = Root("Background"), playManagerGo = Root("PlayManager"),
                powerGo = Root("PowerupManager"), statsGo = Root("StatisticsManager"), psdkGo = Root("Psdk"),
                tapGo = Root("TapControl"), gsdkGo = Root("Gsdk");
            sphere1 = Root("Sphere1");
            GameObject tweenGo = Root("TweenTest");

            // The MainCamera tag is what lets Camera.main, and through it Commands.ScreenPoint,
            // find this camera.
            cam.tag = "MainCamera";
            // The camera sits at z -10, in front of the z = 0 plane where every object is placed.
            cam.transform.position = new Vector3(0, 0, -10);
            camera = cam.AddComponent<Camera>();
            camera.orthographicSize = 5;

            flow = flowGo.AddComponent<TTGameFlow>();
            score = scoreGo.AddComponent<TTScoreManager>();
            // FillData runs right after the holder exists, so data and its sub-assets are ready
            // for everything below.
            data = holder.AddComponent<TTDataHolder>();
            FillData(data);

            // The arena's scale is its size in world units (PlayerState reads its bounds from it).
            arena.AddComponent<RectTransform>();
            arena.transform.localScale = new Vector3(5, 8, 1);
            Draw(arena, "Arena");
            // The wall's 6 by 9 box is one unit wider and taller than the 5 by 8 arena.
            Trigger<BoxCollider2D>(wall, "Wall").size = new Vector2(6, 9);
            // Drops that land in the strip under the top bar are lost.
            killer.transform.position = new Vector3(0, 3.65f, 0);
            // Centred at y 3.65 with height 0.7, the strip spans y 3.3 to 4.0. The arena is
            // centred on the origin with half-height 4, so its top edge is at y 4.
            Trigger<BoxCollider2D>(killer, "RewardKiller").size = new Vector2(5, 0.7f);
            killer.AddComponent<CollisionReporter2D>();

            // The spinner must be finished before PlayerState receives it on the next lines.
            MakeSpinner();
            player = playerGo.AddComponent<PlayerState>();
            player.spinner = spinner;
            player.arena = (RectTransform)arena.transform;

            Prefabs p = MakePrefabs();
            enemyManager = enemyGo.AddComponent<EnemyManager>();
            enemyManager.firstWavePrefab = p.firstWave;
            // levelsData is attached here rather than in FillData because the waves it refers to
            // exist only after MakePrefabs.
            data.levelsData = p.levels;
            levelManager = levelGo.AddComponent<TTLevelManager>();
            // finalLevel is a new level that is not in levelsData.levels. Commands.Level prints
            // "final" only when the current level is this exact object.
            levelManager.finalLevel = new ScriptableLevel();
            levelManager.enemyManager = enemyManager;

            // MakeBackground sets the background field itself.
            MakeBackground(bgGo);
            playManager = playManagerGo.AddComponent<PlayManager>();
            playManager.deathParticles = p.death;
            playManager.dustParticles = p.dust;
            playManager.hitParticles = p.hit;
            playManager.reviveParticles = p.revive;
            powerups = powerGo.AddComponent<PowerupManager>();
            statsGo.AddComponent<TTStatisticsManager>();
            psdk = psdkGo.AddComponent<PsdkSupport>();
            gsdk = gsdkGo.AddComponent<GsdkSupport>();
            tapGo.AddComponent<SomeTapControl>();

            // MakeUi binds method groups such as psdk.RequestRV and progressBar.SetBar to their
            // instances when the delegate is made. Every manager it uses must therefore exist by
            // now. Lambdas such as () => flow.StartRun() read their field only when clicked.
            skins = skinsGo.AddComponent<TTSkinsManager>();
            debug = debugGo.AddComponent<TTDebugManager>();
            MakeUi(canvas);

            sphere1.transform.position = new Vector3(-2, 3, 0);
            Draw(sphere1, "Sphere");
            tweenGo.AddComponent<TestingRigidbodyCS>();
        }

        void FillData(TTDataHolder d)
        {
            // Each asset starts blank. The lists the game reads are given empty lists here.
            d.hudData = ScriptableObject.CreateInstance<ScriptableHud>();
            d.flowData = ScriptableObject.CreateInstance<ScriptableFlow>();
            d.flowData.allowedRevives = 1;
            d.flowData.allowPause = true;
            d.achivementsData = ScriptableObject.CreateInstance<ScriptableAchivements>();
            d.achivementsData.events = new List<ScriptableAchivementEvent>();
            d.statisticsData = ScriptableObject.CreateInstance<ScriptableStatistics>();
            d.statisticsData.statCategories = new List<ScriptableStatCategory>();

            // Tuned for this arena (5 x 8 units) and short sessions.
            ScriptableGeneralData g = ScriptableObject.CreateInstance<ScriptableGeneralData>();
            g.name = "GeneralParams";
            g.boostCostMagnet = 10;
            g.boostCostExtraLife = 10;
            g.boostCostDoubleCoin = 10;
            g.rewardSteadyTime = 2;
            g.rewardBlinkTime = 2;
            g.rewardMoveTime = 0.5f;
            g.rewardBlinkFrames = 10;
            g.rewardMinMove = 0.5f;
            g.rewardMaxMove = 1.2f;
            g.rewardMagnetizedMoveTime = 1;
            g.bgSwitchTime = 1;
            d.generalData = g;
            // A second instance filled from g by CopyFrom. Screen reads maxHealth from this
            // current copy, not from generalData.
            d.currentGeneralData = ScriptableObject.CreateInstance<ScriptableGeneralData>();
            d.currentGeneralData.name = "CurrentGeneralParams";
            d.currentGeneralData.CopyFrom(g);

            d.soundsData = ScriptableObject.CreateInstance<ScriptableSounds>();
            foreach (string id in SoundIds)
            {
                // Each id gets a list with one clip named after that id.
                d.soundsData.sounds.Add(new ScriptableClipList { id = id, clips = new List<AudioClip> { new AudioClip { name = id } } });
            }

            d.skinsData = ScriptableObject.CreateInstance<ScriptableSkins>();
            // Classic costs 0 and is the only skin both purchased and selected at start. Fire
            // costs 5 and Ice costs 50.
            d.skinsData.skins = new List<ScriptableSkin> { Skin("Classic", 0, true), Skin("Fire", 5, false), Skin("Ice", 50, false) };

            // Debug rows: the label is the first Text of each row.
            d.headerPrefab = EngineHost.NewPrefab("HeaderRow");
            Label("Label", d.headerPrefab, "");
            d.paramFreePrefab = EngineHost.NewPrefab("FreeRow");
            d.paramFreePrefab.AddComponent<FreeParamPanelController>();
            Label("Label", d.paramFreePrefab, "");
            UI("Input", d.paramFreePrefab).AddComponent<InputField>();
            d.paramTogglePrefab = EngineHost.NewPrefab("ToggleRow");
            d.paramTogglePrefab.AddComponent<TogglePanelController>();
            Label("Label", d.paramTogglePrefab, "");
            UI("Toggle", d.paramTogglePrefab).AddComponent<Toggle>();
        }

        ScriptableSkin Skin(string name, int cost, bool owned)
        {
            // Each skin gets its own model prefab, drawn with sprite "Spinner" plus the skin name
            // and given an Animator. The menu image comes from Art, so a repeated name shares one
            // Sprite.
            GameObject model = EngineHost.NewPrefab("Model" + name);
            Draw(model, "Spinner" + name);
            model.AddComponent<Animator>();
            return new ScriptableSkin { skinName = name, skinImage = Art("Skin" + name), gamePrefab = model, cost = cost, isPurchased = owned, isSelected = owned };
        }

        void MakeSpinner()
        {
            // The blade: its scale is the spinner's size (PlayerState takes half of it as the radius).
            GameObject blade = Child("Collider", spinner);
            // The blade is a 0.5-radius trigger tagged PlayerBlade. CollisionReporter2D on the
            // same object passes on its contacts.
            Trigger<CircleCollider2D>(blade, "PlayerBlade").radius = 0.5f;
            blade.AddComponent<CollisionReporter2D>();

            magnet = Child("Magnet", spinner);
            // The magnet's 0.6 radius is larger than the blade's 0.5. Screen reports the magnet's
            // x scale as its size.
            Trigger<CircleCollider2D>(magnet, "Magnet").radius = 0.6f;
            magnet.AddComponent<CollisionReporter2D>();
            GameObject particles = Child("MagnetParticles", magnet);
            Draw(particles, "MagnetParticles");
            // The particles object is a child of the magnet, so it moves and scales with it.
            magnet.AddComponent<MagnetHolder>().magnetParticles = particles;

            SpinAbility spin = spinner.AddComponent<SpinAbility>();
            spin.hitCurve = Bell;
            spin.startspinCurve = Linear;
            spin.dieCurve = Linear;
            spinner.AddComponent<InputListener>();
            spinner.AddComponent<MoveDragAbility>();
            // SkinHolder is given its own spinner object as the thing to reskin.
            spinner.AddComponent<SkinHolder>().spinner = spinner;
        }

        void MakeBackground(GameObject go)
        {
            background = go.AddComponent<Background>();
            background.backgroundPrefabs = new List<GameObject>();
            // Six prefabs, BG0 to BG5, each with its own sprite. Commands.Screen lists background
            // children by that BG prefix.
            for (int i = 0; i < 6; i++)
            {
                GameObject bg = EngineHost.NewPrefab("BG" + i);
                Draw(bg, "Background" + i);
                background.backgroundPrefabs.Add(bg);
            }
            // Four anchors sit 6 units left and right and 11 units up and down from the background
            // object's origin.
            background.positionLeft = Child("Left", go, -6, 0);
            background.positionRight = Child("Right", go, 6, 0);
            background.positionUp = Child("Up", go, 0, 11);
            background.positionDown = Child("Down", go, 0, -11);
            background.wipeCurve = Linear;
        }

        /// <summary>
        /// Carries MakePrefabs' results back to Make: four effects for PlayManager, the opening
        /// wave for EnemyManager, and the levels for the data holder.
        /// </summary>
        class Prefabs
        {
            public GameObject death, dust, hit, revive, firstWave;
            public ScriptableLevels levels;
        }

        Prefabs MakePrefabs()
        {
            var p = new Prefabs();
            // Each duration, in seconds, becomes ParticleEffect.duration, after which the effect's
            // object switches itself off.
            p.death = Effect("DeathParticles", 0.6f);
            p.dust = Effect("DustParticles", 0.4f);
            p.hit = Effect("HitParticles", 0.3f);
            p.revive = Effect("ReviveParticles", 0.6f);

            // Rewards: a coin or energy pickup picked by chance, scattered by a short-lived generator.
            var rewards = ScriptableObject.CreateInstance<ScriptableRewards>();
            // Coins and energy are listed with chance 3 against 1.
            rewards.rewards.Add(new ScriptableReward { type = ScriptableReward.Type.Coins, value = 1, chance = 3 });
            rewards.rewards.Add(new ScriptableReward { type = ScriptableReward.Type.Energy, value = 10, chance = 1 });
            GameObject gen = EngineHost.NewPrefab("RewardGenerator");
            RewardGenerator rg = gen.AddComponent<RewardGenerator>();
            rg.coinPrefab = Reward("Coin", "RewardCoins");
            rg.energyPrefab = Reward("Energy", "RewardEnergy");
            // The generator prefab is shared. Enemy hands its RewardGenerator component to each
            // enemy's collide behaviour.
            rg.rewardsData = rewards;

            GameObject explosion = EngineHost.NewPrefab("Explosion");
            Draw(explosion, "Explosion");
            Trigger<CircleCollider2D>(explosion, "Explosion").radius = 0.6f;
            explosion.AddComponent<ExplosionBehaviour>();
            // The explosion carries both ExplosionBehaviour and a 0.3-second ParticleEffect. This
            // is why Screen skips ParticleEffects that also hold an ExplosionBehaviour.
            explosion.AddComponent<ParticleEffect>().duration = 0.3f;

            GameObject spear = EngineHost.NewPrefab("Spear");
            Draw(spear, "Spear");
            Trigger<CircleCollider2D>(spear, "Spear").radius = 0.12f;
            spear.AddComponent<CollisionReporter2D>();
            spear.AddComponent<ThrownSpearBehaviour>().spearChangeSpeedtimeCurve = Linear;

            GameObject bomb = EngineHost.NewPrefab("Bomb");
            // The collider stays on the bomb's root while the sprite lives on the BombObject
            // child, which is what bombObject points to.
            Trigger<CircleCollider2D>(bomb, "Bomb").radius = 0.15f;
            GameObject bombBody = Child("BombObject", bomb);
            Draw(bombBody, "Bomb");
            ThrownBombBehaviour tb = bomb.AddComponent<ThrownBombBehaviour>();
            tb.bombObject = bombBody;
            tb.explosionPrefab = explosion;
            tb.bombThrowTime = Linear;

            // setup runs after Enemy has added the shared parts, so each lambda only fills in its
            // behaviour's own fields. body is the EnemyObject, so a held spear or bomb placed
            // under it is hidden along with it until it appears.
            GameObject spearEnemy = Enemy<SpearBehaviour>("SpearEnemy", gen, p.death, (b, body) =>
            {
                b.rotateCurve = Linear;
                b.advanceCurve = Bell;
                b.spearPrefab = spear;
                // The held spear sits at local (0.3, 0.2) on the body.
                b.mySpear = Draw(Child("HeldSpear", body, 0.3f, 0.2f), "Spear");
                b.advanceMaxSpeed = 0.05f;
                b.maxSpearSpeed = 0.08f;
                b.minSpearSpeed = 0.04f;
            });
            GameObject bombEnemy = Enemy<BombBehaviour>("BombEnemy", gen, p.death, (b, body) =>
            {
                b.rotateCurve = Linear;
                b.advanceCurve = Bell;
                b.bombPrefab = bomb;
                b.mybomb = Draw(Child("HeldBomb", body, 0.3f, 0.2f), "Bomb");
                b.advanceMaxSpeed = 0.03f;
                b.maxbombSpeed = 0.06f;
                b.bombMaxRange = 1.5f;
            });
            GameObject chargeEnemy = Enemy<ChargeBehaviour>("ChargeEnemy", gen, p.death, (b, body) =>
            {
                b.rotateCurve = Linear;
                b.chargeCurve = Bell;
                b.chargeMaxSpeed = 0.06f;
            });
            GameObject encircleEnemy = Enemy<EncircleBehaviour>("EncircleEnemy", gen, p.death, (b, body) =>
            {
                b.rotateCurve = Linear;
                b.advanceCurve = Bell;
                // The strafe speed rises and falls on one side: the encircler sweeps round the spinner.
                b.sideWalkCurve = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(0.5f, 1), new Keyframe(1, 0.5f));
                b.sideWalkMaxSpeed = 0.03f;
                b.advanceMaxSpeed = 0.03f;
                b.sideWalkMaxRange = 1.5f;
            });
            GameObject bunkerEnemy = Enemy<BunkerBehaviour>("BunkerEnemy", gen, p.death, (b, body) =>
            {
                b.rotateCurve = Linear;
                b.advanceCurve = Bell;
                b.advanceMaxSpeed = 0.03f;
                b.armoredMoveSpeed = 0.005f;
                b.bunkerTime = 1.5f;
                // Shield adds an inactive Shield under the body. Screen reports "shield up" once
                // it becomes active.
                b.shieldObject = Shield(body);
            });
            GameObject bunker2Enemy = Enemy<BunkerBehaviour_ver2>("Bunker2Enemy", gen, p.death, (b, body) =>
            {
                b.rotateCurve = Linear;
                b.advanceCurve = Bell;
                b.advanceMaxSpeed = 0.03f;
                b.bunkerTime = 1.5f;
                b.shieldObject = Shield(body);
            });

            // Short aliases keep each wave table below readable.
            var R = EnemySpawnPoint.StartingRotationMode.Random;
            var T = EnemySpawnPoint.StartingRotationMode.TowardsPlayer;
            var S = EnemySpawnPoint.StartingRotationMode.SpawnPointRotation;
            // A run always opens with the first wave; then each level picks its waves by chance.
            p.firstWave = Wave("WaveFirst", (spearEnemy, -1.2f, 3.5f, 0.2f, T, 0), (bombEnemy, 1.2f, 1.8f, 0.6f, S, 180),
                (bunkerEnemy, 0, -2.5f, 1, T, 0));
            GameObject charge = Wave("WaveCharge", (chargeEnemy, -1.5f, -2.5f, 0.2f, R, 0), (encircleEnemy, 1.5f, -2.5f, 0.5f, T, 0),
                (spearEnemy, 0, 3, 0.8f, R, 0));
            GameObject shields = Wave("WaveShields", (bunker2Enemy, -1.2f, 2.5f, 0.2f, T, 0), (spearEnemy, 1.2f, 2.5f, 0.5f, S, 180));
            GameObject shieldsLow = Wave("WaveShieldsLow", (bunker2Enemy, 1.5f, -2.5f, 0.2f, R, 0), (encircleEnemy, -1.5f, -2.5f, 0.5f, R, 0));

            p.levels = ScriptableObject.CreateInstance<ScriptableLevels>();
            p.levels.name = "LevelsData";
            // levels[0] needs score 4 and has only the Charge wave. levels[1] needs score 1 and
            // holds Shields at chance 2 and ShieldsLow at chance 1.
            p.levels.levels.Add(Level(4, (charge, "Charge", 1)));
            p.levels.levels.Add(Level(1, (shields, "Shields", 2), (shieldsLow, "ShieldsLow", 1)));
            return p;
        }

        static ScriptableLevel Level(int scoreToPass, params (GameObject wave, string id, int chance)[] waves)
        {
            // Every level gets timeBetweenWavesMin 1 and timeBetweenWavesMax 2.
            var level = new ScriptableLevel { scoreToPass = scoreToPass, timeBetweenWavesMin = 1, timeBetweenWavesMax = 2 };
            foreach (var w in waves)
            {
                level.waves.Add(new ScriptableWave { id = w.id, wavePrefab = w.wave, chance = w.chance });
            }
            return level;
        }

        GameObject Wave(string name, params (GameObject enemy, float x, float y, float time, EnemySpawnPoint.StartingRotationMode mode, float angle)[] points)
        {
            GameObject wave = EngineHost.NewPrefab(name);
            // Every wave gets a waveTime of 8.
            wave.AddComponent<EnemyWave>().waveTime = 8;
            for (int i = 0; i < points.Length; i++)
            {
                // Spawn points are named SpawnPoint1, SpawnPoint2 and so on, in tuple order, and
                // are placed at the tuple's local x and y.
                GameObject go = Child("SpawnPoint" + (i + 1), wave, points[i].x, points[i].y);
                // The angle is a rotation about z only.
                go.transform.localRotation = Quaternion.Euler(0, 0, points[i].angle);
                EnemySpawnPoint point = go.AddComponent<EnemySpawnPoint>();
                point.enemyPrefab = points[i].enemy;
                point.time = points[i].time;
                point.startingRotationMode = points[i].mode;
            }
            return wave;
        }

        /// <summary>
        /// An enemy: a growing "Shadow", then the "EnemyObject" with its animator (clip events drive the game's
        /// *AnimationOver calls), flesh and personal-space triggers.
        /// </summary>
        GameObject Enemy<T>(string name, GameObject rewardGenerator, GameObject deathParticles, Action<T, GameObject> setup) where T : EnemyBehaviour
        {
            GameObject root = EngineHost.NewPrefab(name);
            Draw(Child("Shadow", root), "Shadow");
            GameObject body = Child("EnemyObject", root);
            // The body starts inactive, so a new enemy shows only its Shadow. Screen reports it as
            // "shadow" until the body is activated.
            body.SetActive(false);
            Draw(body, name);
            Animator animator = body.AddComponent<Animator>();
            animator.AddClipEvent(null, 0.3f, "AppearAnimationOver");
            animator.AddClipEvent("Throw", 0.3f, "ThrowAnimationOver");
            animator.AddClipEvent("NewItem", 0.3f, "ReloadAnimationOver");
            animator.AddClipEvent("ArmorOn", 0.25f, "ArmorAnimationOver");
            animator.AddClipEvent("ArmorOff", 0.25f, "ArmorAnimationOver");
            EnemyAnimator enemyAnimator = body.AddComponent<EnemyAnimator>();
            Trigger<CircleCollider2D>(Child("Flesh", body), "EnemyFlesh").radius = 0.3f;
            // PersonalSpace hangs off the root, so it is active while the body is hidden. Flesh
            // sits under the body and stays off until the body appears.
            GameObject space = Child("PersonalSpace", root);
            Trigger<CircleCollider2D>(space, "EnemyPersonalSpace").radius = 0.45f;
            space.AddComponent<CollisionReporter2D>();

            root.AddComponent<EnemyMover>();
            ShadowAppearBehaviour shadow = root.AddComponent<ShadowAppearBehaviour>();
            shadow.enemyAnimator = enemyAnimator;
            shadow.animator = animator;
            shadow.appearTime = 0.4f;
            shadow.appearEase = Linear;
            EnemyCollideBehaviour collide = root.AddComponent<EnemyCollideBehaviour>();
            collide.animator = animator;
            collide.enemyAnimator = enemyAnimator;
            collide.deathParticles = deathParticles;
            // Every enemy receives the same generator prefab's component and drops a lootAmount of
            // 3.
            collide.rewardGeneratorPrefab = rewardGenerator.GetComponent<RewardGenerator>();
            collide.shieldPushCurve = Linear;
            collide.lootAmount = 3;
            T behaviour = root.AddComponent<T>();
            behaviour.enemyCollideBehaviour = collide;
            behaviour.animator = animator;
            behaviour.enemyAnimator = enemyAnimator;
            behaviour.startWaitTime = 0.3f;
            // Runs last, so a lambda can rely on the animator, collide behaviour and body already
            // being wired.
            setup(behaviour, body);
            return root;
        }

        GameObject Shield(GameObject body)
        {
            // The shield is a 0.45-radius trigger tagged EnemyShield. It starts inactive.
            GameObject shield = Draw(Child("Shield", body), "Shield");
            Trigger<CircleCollider2D>(shield, "EnemyShield").radius = 0.45f;
            shield.SetActive(false);
            return shield;
        }

        GameObject Reward(string name, string tag)
        {
            GameObject reward = EngineHost.NewPrefab(name);
            // The collider and its type tag, RewardCoins or RewardEnergy, sit on the root. The
            // sprite sits on an Image child, which Screen checks to report "blinked off".
            Trigger<CircleCollider2D>(reward, tag).radius = 0.2f;
            GameObject image = Draw(Child("Image", reward), name);
            RewardHolder holder = reward.AddComponent<RewardHolder>();
            holder.rewardImage = image;
            holder.moveCurve = Linear;
            holder.magnetSpeedCurve = Linear;
            return reward;
        }

        GameObject Effect(string name, float duration)
        {
            GameObject fx = EngineHost.NewPrefab(name);
            Draw(fx, name);
            fx.AddComponent<ParticleEffect>().duration = duration;
            return fx;
        }

        void MakeUi(GameObject canvas)
        {
            canvas.AddComponent<RectTransform>();
            // The splash text carries HideOnStart.
            Label("Splash", canvas, "Spinner vs Monsters").gameObject.AddComponent<HideOnStart>();
            GameObject counter = Label("ObjectCounter", canvas, "objects: 0").gameObject;
            counter.AddComponent<ObjectCounter>();
            GameObject resumed = Label("ResumeHint", canvas, "Back in the game!").gameObject;

            // Menu: play, skins, boosts, settings, quality, help and the last run's progress.
            GameObject menu = UI("Menu", canvas);
            // Lambdas such as this one read flow, skins, player, powerups and gsdk when clicked,
            // not when built.
            Btn("Play", menu, () => flow.EnterRun());
            GameObject skinsPanel = UI("Skins", menu);
            GameObject content = UI("SkinsContent", skinsPanel);
            Image shown = Img("DisplayedSpinner", skinsPanel);
            skins.menuSkinsContent = content;
            skins.menuDisplayedSpinner = shown.gameObject;
            skins.selectButton = Btn("Select", skinsPanel, () => skins.SelectSkin()).gameObject;
            skins.purchaseButton = Btn("Purchase", skinsPanel, () => skins.PurchaseSkin()).gameObject;
            // One SkinItem prefab holds a Button and a SkinItemUpdater with image, highlight and
            // lock children. The skins manager receives it as menuSkinItemPrefab.
            GameObject item = EngineHost.NewPrefab("SkinItem");
            item.AddComponent<RectTransform>();
            item.AddComponent<Button>();
            SkinItemUpdater updater = item.AddComponent<SkinItemUpdater>();
            updater.image = Img("Image", item);
            updater.highlight = Label("Highlight", item, "shown").gameObject;
            updater.lockIcon = Label("Lock", item, "locked").gameObject;
            skins.menuSkinItemPrefab = item;

            GameObject boosts = UI("Boosts", menu);
            Btn("BuyMagnet", boosts, () => player.PurchaseMagnet());
            Btn("BuyExtraLife", boosts, () => player.PurchaseExtraLife());
            Btn("BuyDoubleCoins", boosts, () => player.PurchaseDoubleCoins());
            Btn("PowerMagnet", boosts, () => powerups.PurchaseMagnet());

            GameObject settings = UI("Settings", menu);
            Tog("Vibrate", settings, TTUserSettings.VibratesOn, v => TTUserSettings.VibratesOn = v);
            Tog("Music", settings, TTUserSettings.MusicOn, v => TTUserSettings.MusicOn = v);
            Tog("Sfx", settings, TTUserSettings.SfxOn, v => TTUserSettings.SfxOn = v);

            // Quality is built with no listener. IncreaseQualityLevel is added below, once the
            // QualitySettingsButton exists to bind to.
            Button quality = Btn("Quality", menu, null);
            Label("Text", quality.gameObject, "");
            QualitySettingsButton qsb = quality.gameObject.AddComponent<QualitySettingsButton>();
            quality.onClick.AddListener(qsb.IncreaseQualityLevel);

            GameObject helpPanel = UI("HelpPanel", menu);
            Label("HelpText", helpPanel, "Drag the spinner into monsters; keep clear of spears, bombs and shields.");
            // helpPanel starts inactive, so Commands reports HelpClose as "not shown" until Help
            // is clicked.
            helpPanel.SetActive(false);
            // Help hides the skins panel and shows the help panel. HelpClose does the reverse.
            Helper(Btn("Help", menu, null), new[] { skinsPanel }, new[] { helpPanel });
            Helper(Btn("HelpClose", helpPanel, null), new[] { helpPanel }, new[] { skinsPanel });

            // The publisher SDK's buttons.
            GameObject sdk = UI("Sdk", menu);
            Btn("Rate", sdk, () => gsdk.ShowRateUs());
            Btn("Restore", sdk, () => gsdk.RestorePurchases());
            Btn("Social", sdk, () => gsdk.OnSocialConnectClick());
            Btn("Interstitial", sdk, () => gsdk.ShowInterstitial());
            // PreviousScore is read at click time.
            Btn("Leaderboard", sdk, () => gsdk.UpdateLeaderboard(score.PreviousScore));

            GameObject bar = UI("ProgressBar", menu);
            GameObject barBg = UI("BG", bar);
            Label("Text", barBg, "0/10");
            // The fill starts at 0 under text "0/10".
            Img("FillPanel", barBg).fillAmount = 0;
            progressBar = bar.AddComponent<LevelUnlockProgressBar>();
            Btn("Progress", menu, progressBar.SetBar);

            // HUD: start, pause, resume, exit, the health dial, the extra-life mark and the lose dialog.
            GameObject hud = UI("Hud", canvas);
            Btn("Go", hud, () => flow.StartRun());
            Btn("Pause", hud, () => flow.PauseRun());
            Btn("Resume", hud, () => flow.ResumeRun());
            Btn("Exit", hud, () => flow.ExitRun());
            GameObject dial = UI("Dial", hud);
            speedMeter = dial.AddComponent<SpeedMeter>();
            // The dial's angles run from 120 down to -120.
            speedMeter.minAngle = 120;
            speedMeter.maxAngle = -120;
            speedMeter.dialCenter = Img("Needle", dial).gameObject;
            speedMeter.speedText = Label("Speed", dial, "100");
            speedMeter.bg = Img("Flash", dial);
            // The flash starts red with alpha 0. Screen prints its alpha as "flash".
            speedMeter.bg.color = new Color(1, 0, 0, 0);
            playManager.extraLifeIndicator = Label("ExtraLife", hud, "+1 life").gameObject;

            GameObject lose = UI("LoseDialog", hud);
            GameObject reviveGo = UI("ReviveBar", lose);
            Label("Text", reviveGo, "5");
            Img("Front", reviveGo);
            reviveBar = reviveGo.AddComponent<ReviveCountdownProgressBar>();
            reviveBar.spinnerCenter = UI("Center", reviveGo);
            // Revive's listeners are added in this order: RequestRV, then ContinueRun, then
            // StopCount.
            Button revive = Btn("Revive", lose, psdk.RequestRV);
            revive.onClick.AddListener(() => flow.ContinueRun());
            revive.onClick.AddListener(reviveBar.StopCount);
            Btn("Countdown", lose, reviveBar.StartCount);

            // Each hide or rotate behaviour sits on the canvas and acts on its target.
            canvas.AddComponent<HideInRun>().target = menu;
            canvas.AddComponent<HideInMenu>().target = hud;
            canvas.AddComponent<HideInPause>().target = resumed;
            canvas.AddComponent<RotateInMenu>().target = shown.gameObject;

            // The object counter is passed along so the debug toggle can activate it.
            MakeDebugPanel(canvas, counter);
        }

        void MakeDebugPanel(GameObject canvas, GameObject counter)
        {
            GameObject dbg = UI("DebugData", canvas);
            debugData = dbg.AddComponent<DebugData>();
            debugData.openPanelButton = Btn("DebugOpen", dbg, () => debugData.OpenPanel());
            GameObject panel = UI("DebugPanel", dbg);
            // The debug panel starts inactive, so its controls are "not shown" until DebugOpen is
            // clicked.
            panel.SetActive(false);
            debugData.panel = panel;
            Btn("DebugClose", panel, () => debugData.ClosePanel());

            GameObject trigger = UI("DebugToggle", panel);
            // This toggle has no listener of its own. DebugTriggerObject on its row is given the
            // counter as activateObject.
            Tog("Toggle", trigger, false, null);
            trigger.AddComponent<DebugTriggerObject>().activateObject = counter;

            debug.paramsContent = UI("Params", panel);
            // Builds rows PlusMinusPanelmaxHealth and PlusMinusPanelrewardBlinkFrames, each
            // labelled with the field name. Because Plus is added before Minus, "click
            // PlusMinusPanelmaxHealth" finds Plus first.
            foreach (string field in new[] { "maxHealth", "rewardBlinkFrames" })
            {
                GameObject row = UI("PlusMinusPanel" + field, panel);
                PlusMinusPanelController c = row.AddComponent<PlusMinusPanelController>();
                Label("Label", row, field);
                Btn("Plus", row, c.PlusButtonClicked);
                Btn("Minus", row, c.MinusButtonClicked);
            }
            // Options are indexed from 0, so "choose DropListPanelgameSpeed 2" selects "1.5". The
            // row name matches because it is the Dropdown's parent.
            DropList(panel, "gameSpeed", "1", "0.5", "1.5", "2");
            DropList(panel, "bgSwitchTime", "1", "0.5", "2");

            GameObject setups = UI("Setups", panel);
            SavePanelControl save = setups.AddComponent<SavePanelControl>();
            LoadPanelControl load = setups.AddComponent<LoadPanelControl>();
            // Both buttons use the setup name "A".
            Btn("SaveA", setups, () => save.Save("A"));
            Btn("LoadA", setups, () => load.Load("A"));
        }

        void DropList(GameObject panel, string field, params string[] options)
        {
            GameObject row = UI("DropListPanel" + field, panel);
            DropDownPanelController c = row.AddComponent<DropDownPanelController>();
            Label("Label", row, field);
            Dropdown dropdown = UI("Dropdown", row).AddComponent<Dropdown>();
            foreach (string o in options)
            {
                dropdown.options.Add(new Dropdown.OptionData(o));
            }
            // The controller hears onValueChanged, which Commands.Choose triggers by setting
            // value.
            dropdown.onValueChanged.AddListener(c.ValueChanged);
        }

        // ---- building blocks ----

        GameObject Root(string name)
        {
            var go = new GameObject(name);
            // Inactive from creation, so nothing on the object runs while Make is still adding and
            // wiring components. Activate switches the roots on later, in roots order.
            go.SetActive(false);
            roots.Add(go);
            return go;
        }

        static GameObject Child(string name, GameObject parent, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            // Passing false keeps the local transform, so the position set next is relative to the
            // parent.
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        static GameObject UI(string name, GameObject parent)
        {
            // UI objects get a RectTransform at creation. No position is set.
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        Sprite Art(string name)
        {
            Sprite s;
            // The same name returns the same Sprite, so every Img called "Image" shares one
            // sprite.
            if (!sprites.TryGetValue(name, out s))
            {
                s = new Sprite { name = name };
                sprites[name] = s;
            }
            return s;
        }

        GameObject Draw(GameObject go, string sprite)
        {
            go.AddComponent<SpriteRenderer>().sprite = Art(sprite);
            return go;
        }

        static T Trigger<T>(GameObject go, string tag) where T : Collider2D
        {
            // The tag is set before the collider is added, and every collider made here is a
            // trigger.
            go.tag = tag;
            T c = go.AddComponent<T>();
            c.isTrigger = true;
            return c;
        }

        static Text Label(string name, GameObject parent, string text)
        {
            Text t = UI(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        Image Img(string name, GameObject parent)
        {
            Image i = UI(name, parent).AddComponent<Image>();
            // The sprite is named after the object.
            i.sprite = Art(name);
            return i;
        }

        static Button Btn(string name, GameObject parent, UnityAction onClick)
        {
            Button b = UI(name, parent).AddComponent<Button>();
            // A null onClick yields a bare button, so listeners can be added after other
            // components exist.
            if (onClick != null)
                b.onClick.AddListener(onClick);
            return b;
        }

        static Toggle Tog(string name, GameObject parent, bool on, UnityAction<bool> changed)
        {
            Toggle t = UI(name, parent).AddComponent<Toggle>();
            // isOn is set before the listener is attached, so the starting value fires nothing
            // through this wiring.
            t.isOn = on;
            if (changed != null)
                t.onValueChanged.AddListener(changed);
            return t;
        }

        static void Helper(Button button, GameObject[] hide, GameObject[] show)
        {
            UIHelper helper = button.gameObject.AddComponent<UIHelper>();
            helper.hide = hide;
            helper.show = show;
            // The UIHelper's hide and show lists act when the button is clicked.
            button.onClick.AddListener(helper._Run);
        }
    }

    /// <summary>
    /// Placeholder for a particle system whose stop action disables its object when the effect has played.
    /// </summary>
    public class ParticleEffect : MonoBehaviour
    {
        public float duration = 0.5f;
        /// <summary>
        /// Time.time at which the effect hides itself.
        /// </summary>
        float end;

        void OnEnable()
        {
            // Setting the deadline on each enable means a reactivated object plays for the full
            // duration again.
            end = Time.time + duration;
        }

        void Update()
        {
            // Time.time is scaled, so the time scale stretches or shortens the effect. Once the
            // object is inactive, FindObjectsOfType no longer finds it and Screen stops listing
            // it.
            if (Time.time >= end)
                gameObject.SetActive(false);
        }
    }
}
