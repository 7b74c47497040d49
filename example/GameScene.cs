/*
 * Builds the game's assets and its scene graph in code. The constructor makes the shared pieces
 * once: the input action asset, the difficulty, unlock and death-preset tables, an audio library,
 * and prefabs made through EngineHost.CreateAsset. Build then creates the scene objects and wires
 * them to those pieces and to each other. Private serialized fields are filled by Add, Asset and
 * Nested, which pass name and value pairs to EngineHost, so every string must match a field of the
 * target type exactly. Thing, Body and Node are small factories that chain, because each returns
 * the object it was given or made.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Dravalia.Progression;
using Jam.ItGrows.Progression;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Jam.ItGrows.Example
{
    /// <summary>
    /// The game's scene as the saved scene and its prefabs would hold it. The constructor makes the
    /// assets once (they outlive scene loads); Build makes the scene objects and is the builder of
    /// scene 0, run again on every reload. Serialized fields are set by name, as the inspector would.
    /// </summary>
    public sealed class GameScene
    {
        /// <summary>
        /// Layer masks are built as 1 &lt;&lt; layer: 64 for the player layer and 128 for the enemy
        /// layer.
        /// </summary>
        public const int PlayerLayer = 6;
        public const int EnemyLayer = 7;

        /// <summary>
        /// One 1×1 sprite is shared by every renderer except the nutrient variants, which make
        /// their own.
        /// </summary>
        private readonly Sprite _sprite;
        /// <summary>
        /// The action references are made once here; Build passes them to the input components of
        /// each new scene.
        /// </summary>
        private readonly InputActionReference _move;
        private readonly InputActionReference _fire;
        private readonly InputActionReference _autoAim;
        private readonly InputActionReference _aim;
        private readonly InputActionReference _pause;

        private readonly NutrientPickup _nutrientPrefab;
        /// <summary>
        /// Typed as object because NutrientVariant is a non-public nested type, made by reflection
        /// through Nested.
        /// </summary>
        private readonly object[] _nutrientVariants;
        private readonly Projectile _projectilePrefab;
        /// <summary>
        /// The same array is exposed through EnemyPrefabs and handed whole to the enemy spawner.
        /// </summary>
        private readonly GameObject[] _enemyPrefabs;

        public GameScene()
        {
            _sprite = MakeSprite("Blank");

            // Move and Aim are added without a type, so they are value actions; CommandRunner sets
            // Vector2 values on them. No bindings are added to any action.
            Actions = ScriptableObject.CreateInstance<InputActionAsset>();
            Actions.name = "Controls";
            var player = Actions.AddActionMap("Player");
            _move = InputActionReference.Create(player.AddAction("Move"));
            _fire = InputActionReference.Create(player.AddAction("Fire", InputActionType.Button));
            _autoAim = InputActionReference.Create(player.AddAction("AutoAim", InputActionType.Button));
            _aim = InputActionReference.Create(player.AddAction("Aim"));
            _pause = InputActionReference.Create(Actions.AddActionMap("Gameplay").AddAction("Pause", InputActionType.Button));
            // The UI map goes along inside the asset that Build hands to WinSequenceController and
            // GameController.
            var ui = Actions.AddActionMap("UI");
            ui.AddAction("Point");
            ui.AddAction("Click", InputActionType.Button);

            // Easy and Hard set their multipliers; Normal sets only its id and name, so it keeps
            // the class's field defaults.
            Easy = Asset<DifficultyDefinition>("Easy", ("_id", "easy"), ("_displayName", "Easy"),
                ("_enemyHpMul", 0.7f), ("_enemyDamageMul", 0.7f), ("_spawnRateMul", 0.75f),
                ("_playerHpMul", 1.5f), ("_xpMul", 1.25f));
            Normal = Asset<DifficultyDefinition>("Normal", ("_id", "normal"), ("_displayName", "Normal"));
            Hard = Asset<DifficultyDefinition>("Hard", ("_id", "hard"), ("_displayName", "Hard"),
                ("_enemyHpMul", 1.5f), ("_enemyDamageMul", 1.5f), ("_spawnRateMul", 1.5f),
                ("_playerHpMul", 0.7f), ("_xpMul", 0.8f));
            // A single instance, shared by GameController, DifficultyApplier and every enemy's
            // EnemyDifficultyTarget.
            DifficultyContext = Asset<DifficultyContext>("DifficultyContext");

            // Each entry carries one action at one level: 2 enables the weapon, 3 the enemy
            // spawner, 4 the medkit spawner, and 5 the mine spawner. Only level 4 sets a regen
            // multiplier.
            Unlocks = Asset<LevelUnlocks>("LevelUnlocks", ("_levels", new[]
            {
                Unlock(2, LevelUnlocks.UnlockAction.EnableWeapon, 0f, "Weapon unlocked: hold Fire to shoot"),
                Unlock(3, LevelUnlocks.UnlockAction.EnableEnemySpawner, 0f, "Something is hunting you"),
                Unlock(4, LevelUnlocks.UnlockAction.EnableMedkitSpawner, 2f, "Medkits appear, ammo regenerates faster"),
                Unlock(5, LevelUnlocks.UnlockAction.EnableMineSpawner, 0f, "Mines! Keep away from the beeping"),
            }));

            // Three presets, each longer, spinning more and flashing more than the one before.
            DeathPresets = Asset<EnemyDeathPresets>("EnemyDeathPresets", ("_presetsByLevel", new[]
            {
                DeathPreset(0.3f, 0.05f, 2f, 0f, 0.1f),
                DeathPreset(0.45f, 0.1f, 2.2f, 180f, 0.2f),
                DeathPreset(0.7f, 0.2f, 2.6f, 540f, 0.35f),
            }));

            var entries = new List<object>();
            // Entry is a non-public nested type, so each entry is built through Nested. None is
            // skipped, and every other id gets a 0.3 s clip named after it.
            foreach (SfxId id in Enum.GetValues(typeof(SfxId)))
            {
                if (id != SfxId.None)
                {
                    entries.Add(Nested(typeof(AudioLibrary), "Entry", ("Id", id), ("Clip", MakeClip(id.ToString(), 0.3f)), ("Volume", 1f)));
                }
            }
            AudioLibrary = Asset<AudioLibrary>("AudioLibrary", ("_entries", entries));
            // 60 s at 44.1 kHz makes 2,646,000 samples.
            FinalMusic = MakeClip("FinalMusic", 60f);

            // Small bits are common early, big ones late.
            _nutrientVariants = new[]
            {
                Variant("Speck", 0.2f, new Keyframe(0f, 1f), new Keyframe(1f, 0.2f)),
                Variant("Crumb", 0.35f, new Keyframe(0f, 0.6f), new Keyframe(1f, 0.6f)),
                Variant("Morsel", 0.6f, new Keyframe(0f, 0.2f), new Keyframe(1f, 1f)),
                Variant("Feast", 1f, new Keyframe(0f, 0f), new Keyframe(0.4f, 0.2f), new Keyframe(1f, 1f)),
            };
            // A trigger of radius 0.3 on layer 0, worth 0.25 xp.
            _nutrientPrefab = Add<NutrientPickup>(Thing(EngineHost.CreateAsset("Nutrient"), 0, 0.3f, true), ("_xpValue", 0.25f));

            // A trigger of radius 0.15 with a Rigidbody2D; its target mask holds only the enemy
            // layer (128).
            _projectilePrefab = Add<Projectile>(Body(Thing(EngineHost.CreateAsset("Projectile"), 0, 0.15f, true)),
                ("_targetMask", (LayerMask)(1 << EnemyLayer)));

            // The Chaser moves with EnemyChase alone and dies through EnemyDeathOnDied; the other
            // four use the Agent set and EnemyDeath.
            _enemyPrefabs = new[]
            {
                MakeEnemy("Chaser", 3, go => new Behaviour[] { go.AddComponent<EnemyChase>() }, deathOnDied: true),
                MakeEnemy("Charger", 4, Agent<EnemyBurstCharge>),
                MakeEnemy("Coward", 3, Agent<EnemyCowardReposition>),
                MakeEnemy("Flanker", 3, Agent<EnemyInterceptFlank>),
                MakeEnemy("Orbiter", 4, Agent<EnemyOrbitStrafe>),
            };

            MedkitPrefab = Thing(EngineHost.CreateAsset("Medkit"), 0, 0.35f, true);
            Add<HealthPickup>(MedkitPrefab, ("_healAmount", 25));

            var explosion = EngineHost.CreateAsset("Explosion");
            explosion.AddComponent<SpriteRenderer>().sprite = _sprite;
            Add<ExplosionFx>(explosion, ("_lifetime", 0.6f));
            // The mine is not made through Thing, so it has no collider. Its 1.2 trigger radius
            // and 6-unit damage radius are fields of MineTrap, checked against the player mask,
            // and it uses the explosion prefab made just above as its effect.
            MinePrefab = EngineHost.CreateAsset("Mine");
            MinePrefab.AddComponent<SpriteRenderer>().sprite = _sprite;
            Add<MineTrap>(MinePrefab, ("_playerMask", (LayerMask)(1 << PlayerLayer)), ("_triggerRadius", 1.2f),
                ("_damageRadius", 6f), ("_maxDamage", 30), ("_timeToExplode", 6f), ("_fxPrefab", explosion.GetComponent<ExplosionFx>()));

            BossPrefab = MakeBoss();
        }

        public InputActionAsset Actions { get; }
        public DifficultyDefinition Easy { get; }
        public DifficultyDefinition Normal { get; }
        public DifficultyDefinition Hard { get; }
        public DifficultyContext DifficultyContext { get; }
        public LevelUnlocks Unlocks { get; }
        public EnemyDeathPresets DeathPresets { get; }
        public AudioLibrary AudioLibrary { get; }
        public AudioClip FinalMusic { get; }
        public IReadOnlyList<GameObject> EnemyPrefabs => _enemyPrefabs;
        public GameObject MedkitPrefab { get; }
        public GameObject MinePrefab { get; }
        public BossController BossPrefab { get; }

        /// <summary>
        /// Makes the scene objects in dependency order (messages wait until it returns, then run in
        /// creation order): camera and player, world and spawners, UI, systems, GameController last.
        /// </summary>
        public void Build()
        {
            // Player, with the camera as its child so it follows.
            var player = Body(Thing(new GameObject("Player"), PlayerLayer, 0.5f, false));
            // Added after Thing gave the player its non-trigger circle of radius 0.5, the collider
            // this component presumably resizes.
            player.AddComponent<CircleCollider2DGrowthRadius>();
            // The controller reads movement through this component, not from the action directly.
            var moveInput = Add<PlayerMoveInput>(player, ("_move", _move));
            Add<PlayerController2D>(player, ("_input", moveInput));
            var growth = player.AddComponent<PlayerGrowth>();
            var health = player.AddComponent<Health>();
            // Kept so DifficultyApplier can adjust the player.
            var playerDifficulty = player.AddComponent<PlayerDifficultyTarget>();
            player.AddComponent<PlayerDamageReceiver>();
            player.AddComponent<PlayerInvulnerability>();
            player.AddComponent<PlayerKnockbackReceiver>();
            var weaponInput = Add<WeaponInput>(player, ("_fire", _fire), ("_autoAim", _autoAim), ("_aimScreenPosition", _aim));
            var muzzle = Node("Muzzle", player);
            var cameraObject = Node("MainCamera", player);
            // Parented to the player 10 units back on z. An orthographic size of 6 shows 12 world
            // units vertically.
            cameraObject.tag = "MainCamera";
            cameraObject.transform.localPosition = new Vector3(0f, 0f, -10f);
            var camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 6f;
            cameraObject.AddComponent<AudioListener>();
            var weapon = Add<WeaponController>(player, ("_input", weaponInput), ("_muzzle", muzzle.transform),
                ("_projectilePrefab", _projectilePrefab), ("_camera", camera));
            // Starts disabled; the same weapon goes to LevelUnlockApplier, whose level 2 entry is
            // EnableWeapon, and to the win sequence.
            weapon.enabled = false;

            // World and spawners.
            var world = Node("WorldRoot");
            Add<BackgroundScaleByGrowth>(world, ("_growth", growth), ("_worldRoot", world.transform));
            Node("Background", world).AddComponent<SpriteRenderer>().sprite = _sprite;
            // Keeps up to 60 nutrients, starting with 20, placed between 1.5 and 6 units from the
            // player.
            var nutrients = Add<NutrientSpawner>(Node("NutrientSpawner"), ("_prefab", _nutrientPrefab),
                ("_player", player.transform), ("_growth", growth), ("_variants", _nutrientVariants),
                ("_initialCount", 20), ("_maxAlive", 60), ("_minDistance", 1.5f), ("_maxDistance", 6f),
                ("_spawnChancePerSecond", 3f));
            // Base intervals are 2.5 s for enemies, 8 s for medkits and 5 s for mines. The caps
            // are 12, 3 and 4 alive, within 7–10 or 3–6 units of the player. Their
            // IntervalSpawners start disabled.
            var enemySpawner = Spawner("EnemySpawner", 2.5f, player.transform, 12, 7f, 10f, _enemyPrefabs);
            var medkitSpawner = Spawner("MedkitSpawner", 8f, player.transform, 3, 3f, 6f, MedkitPrefab);
            var mineSpawner = Spawner("MineSpawner", 5f, player.transform, 4, 3f, 6f, MinePrefab);

            // UI.
            Node("EventSystem").AddComponent<EventSystem>();
            var canvas = Node("Canvas").AddComponent<RectTransform>();
            // This RectTransform is also the canvas rect given to the boss indicator.
            canvas.sizeDelta = new Vector2(1920f, 1080f);

            var hud = Node("Hud", canvas);
            Add<HudView>(hud, ("_growth", growth), ("_growthText", Text("GrowthText", hud, "0%")),
                ("_growthFill", Bar("GrowthBar", hud)), ("_playerHealth", health), ("_healthFill", Bar("HealthBar", hud)),
                ("_weapon", weapon), ("_ammoText", Text("AmmoText", hud, "3 / 3")), ("_ammoFill", Bar("AmmoBar", hud)),
                ("_ammoGradient", RedYellowGreen()));
            var levelHud = Node("LevelHud", canvas);
            Add<GrowthLevelHud>(levelHud, ("_growth", growth), ("_levelText", Text("LevelText", levelHud, "")),
                ("_progressFill", Bar("LevelBar", levelHud)));

            var menu = Node("DifficultyMenu", canvas);
            Text("MenuTitle", menu, "IT GROWS: choose a difficulty");
            var easy = MakeButton("Easy", menu);
            var normal = MakeButton("Normal", menu);
            var hard = MakeButton("Hard", menu);
            // Each difficulty button gets a spinner child, passed to the view as that button's
            // rotation.
            var difficultyView = Add<DifficultyView>(menu, ("_easyButton", easy), ("_normalButton", normal), ("_hardButton", hard),
                ("_easyRotation", Spinner(easy)), ("_normalRotation", Spinner(normal)), ("_hardRotation", Spinner(hard)),
                ("_startButton", MakeButton("Start", menu)), ("_exitButton", MakeButton("Exit", menu)));

            var preview = Node("StartPreview", canvas);
            Text("PreviewText", preview, "Eat to grow. Levels unlock a weapon, enemies, medkits and mines. Outgrow the boss.");
            var startView = Add<StartView>(preview, ("_playButton", MakeButton("Play", preview)), ("_backButton", MakeButton("Back", preview)));

            var gameOver = Node("GameOver", canvas);
            // Roots made inactive start hidden, and the view receives the root to show it.
            // gameOverGroup goes to WinPresentationController, not to GameOverView.
            var gameOverRoot = Node("GameOverRoot", gameOver, false);
            var gameOverGroup = gameOverRoot.AddComponent<CanvasGroup>();
            var gameOverView = Add<GameOverView>(gameOver, ("_root", gameOverRoot), ("_title", Text("Title", gameOverRoot, "")),
                ("_subtitle", Text("Subtitle", gameOverRoot, "")), ("_restartButton", MakeButton("GameOverRestart", gameOverRoot)));

            var bossHealth = Node("BossHealth", canvas);
            var bossHealthRoot = Node("BossHealthRoot", bossHealth, false);
            var bossHealthView = Add<BossHealthView>(bossHealth, ("_root", bossHealthRoot), ("_fill", Bar("BossHealthBar", bossHealthRoot)));

            var bossWarning = Node("BossWarning", canvas);
            var bossWarningRoot = Node("BossWarningRoot", bossWarning, false);
            var bossWarningPanel = bossWarningRoot.AddComponent<RectTransform>();
            var bossWarningView = Add<BossWarningView>(bossWarning, ("_root", bossWarningRoot),
                ("_group", Group(bossWarningRoot)), ("_panel", bossWarningPanel), ("_text", Text("BossWarningText", bossWarningRoot, "")));

            var indicator = Node("BossIndicator", canvas);
            var arrow = Node("BossArrow", indicator);
            var bossIndicator = Add<BossSpawnIndicatorController>(indicator, ("_canvasRect", canvas),
                ("_indicator", arrow.AddComponent<RectTransform>()), ("_canvasGroup", Group(arrow)),
                ("_image", arrow.AddComponent<Image>()), ("_camera", camera));

            var toast = Node("UnlockToast", canvas);
            var toastGroup = Node("UnlockToastGroup", toast, false);
            // Group sets alpha to 0, so the toast starts invisible as well as empty.
            var toastView = Add<UnlockToastView>(toast, ("_group", Group(toastGroup)), ("_text", Text("UnlockToastText", toastGroup, "")));

            var pause = Node("Pause", canvas);
            // The settings panel sits on the inactive menu, while PauseInput and PauseController
            // sit on the active Pause node above it.
            var pauseMenu = Node("PauseMenu", pause, false);
            Add<PauseSettingsPanel>(pauseMenu,
                ("_masterSlider", MakeSlider("MasterVolume", pauseMenu)), ("_masterText", Text("MasterVolumeText", pauseMenu, "")),
                ("_sfxSlider", MakeSlider("SfxVolume", pauseMenu)), ("_sfxText", Text("SfxVolumeText", pauseMenu, "")),
                ("_musicSlider", MakeSlider("MusicVolume", pauseMenu)), ("_musicText", Text("MusicVolumeText", pauseMenu, "")));
            var pauseInput = Add<PauseInput>(pause, ("_togglePause", _pause));
            Add<PauseController>(pause, ("_input", pauseInput), ("_pauseRoot", pauseMenu), ("_resumeButton", MakeButton("Resume", pauseMenu)),
                ("_restartButton", MakeButton("Restart", pauseMenu)), ("_quitButton", MakeButton("Quit", pauseMenu)));

            // Both full-screen images start inactive; their CanvasGroups are added later, at alpha
            // 0, for the win sequence.
            var flash = Node("Flash", canvas, false);
            flash.AddComponent<Image>().color = Color.white;
            var black = Node("Black", canvas, false);
            black.AddComponent<Image>().color = Color.black;

            // Systems.
            var audioObject = Node("AudioManager");
            // Arguments are evaluated left to right, so the first AudioSource added becomes the
            // sfx source and the second the music source.
            Add<AudioManager>(audioObject, ("_library", AudioLibrary),
                ("_sfxSource", audioObject.AddComponent<AudioSource>()), ("_musicSource", audioObject.AddComponent<AudioSource>()));
            // DifficultyApplier gets the difficulty targets, while LevelUnlockApplier and the win
            // sequence get the IntervalSpawners themselves through Spawns.
            var difficultyApplier = Add<DifficultyApplier>(Node("DifficultyApplier"), ("_context", DifficultyContext),
                ("_spawners", new[] { enemySpawner, medkitSpawner, mineSpawner }), ("_player", playerDifficulty));
            Add<LevelUnlockApplier>(Node("LevelUnlocks"), ("_unlocks", Unlocks), ("_growth", growth), ("_toast", toastView),
                ("_weapon", weapon), ("_enemySpawner", Spawns(enemySpawner)), ("_medkitSpawner", Spawns(medkitSpawner)),
                ("_mineSpawner", Spawns(mineSpawner)));
            var win = Node("Win");
            // On a win, the player controller, the weapon, the nutrient spawner and the three
            // interval spawners are the behaviours listed for disabling.
            var winSequence = Add<WinSequenceController>(win, ("_actions", Actions),
                ("_disablePlayerBehaviours", new Behaviour[] { player.GetComponent<PlayerController2D>(), weapon }),
                ("_disableSpawners", new Behaviour[] { nutrients, Spawns(enemySpawner), Spawns(medkitSpawner), Spawns(mineSpawner) }),
                ("_flashGroup", Group(flash)), ("_blackGroup", Group(black)), ("_finalMusic", FinalMusic));
            var winPresentation = Add<WinPresentationController>(win, ("_gameOverView", gameOverView), ("_group", gameOverGroup));

            // Made last, so it comes after every object it references, in the creation order the
            // Build summary relies on.
            Add<GameController>(Node("GameController"), ("_actions", Actions), ("_growth", growth), ("_playerHealth", health),
                ("_camera", camera), ("_bossPrefab", BossPrefab), ("_bossIndicator", bossIndicator),
                ("_difficultyView", difficultyView), ("_startView", startView), ("_gameOverView", gameOverView),
                ("_bossHealthView", bossHealthView), ("_bossWarningView", bossWarningView),
                ("_difficultyContext", DifficultyContext), ("_difficultyApplier", difficultyApplier),
                ("_easy", Easy), ("_normal", Normal), ("_hard", Hard),
                ("_winSequence", winSequence), ("_winPresentation", winPresentation));
        }

        /// <summary>
        /// Each enemy is a non-trigger circle of radius 0.45 on the enemy layer with a Rigidbody2D
        /// and the Enemy tag. Movement, contact damage (10) and evolution (12 s per level) go into
        /// the list the death component disables, while EnemyLevel and EnemyReward (heal 5, xp 1)
        /// stay enabled. The two death components take that list under different field names.
        /// </summary>
        private GameObject MakeEnemy(string name, int hp, Func<GameObject, Behaviour[]> addMovement, bool deathOnDied = false)
        {
            var go = Body(Thing(EngineHost.CreateAsset(name), EnemyLayer, 0.45f, false));
            go.tag = "Enemy";
            var health = Add<Health>(go, ("_max", hp));
            Add<EnemyDifficultyTarget>(go, ("_baseHp", hp), ("_context", DifficultyContext));
            // Copies the movement behaviours so the list can grow without touching addMovement's
            // array.
            var disableOnDeath = new List<Behaviour>(addMovement(go));
            disableOnDeath.Add(Add<DamageOnContact>(go, ("_damage", 10)));
            var level = go.AddComponent<EnemyLevel>();
            disableOnDeath.Add(Add<EnemyEvolution>(go, ("_secondsPerLevel", 12f)));
            Add<EnemyReward>(go, ("_heal", 5), ("_xp", 1f));
            var effect = Add<EnemyDeathEffect>(go, ("_renderer", go.GetComponent<SpriteRenderer>()), ("_presets", DeathPresets));
            // Only the circle that Thing added.
            var colliders = new Collider2D[] { go.GetComponent<CircleCollider2D>() };
            if (deathOnDied)
            {
                Add<EnemyDeathOnDied>(go, ("_health", health), ("_level", level), ("_effect", effect),
                    ("_disableBehaviours", disableOnDeath), ("_disableColliders", colliders), ("_rb", go.GetComponent<Rigidbody2D>()));
            }
            else
            {
                Add<EnemyDeath>(go, ("_health", health), ("_deathEffect", effect), ("_rb", go.GetComponent<Rigidbody2D>()),
                    ("_colliders", colliders), ("_disableOnDeath", disableOnDeath));
            }
            return go;
        }

        /// <summary>
        /// Components are added in the order motor, behaviour, agent, though the array lists the
        /// agent first.
        /// </summary>
        private static Behaviour[] Agent<TBehaviour>(GameObject go) where TBehaviour : MonoBehaviour
        {
            var motor = go.AddComponent<EnemyMotor2D>();
            var behaviour = go.AddComponent<TBehaviour>();
            return new Behaviour[] { go.AddComponent<EnemyAgent>(), motor, behaviour };
        }

        /// <summary>
        /// The boss is a non-trigger circle of radius 1.2 with 15 HP at level 3. It fires BossWave
        /// triggers of radius 0.5 that deal 10 to the player layer every 1.5 s. Its child Aura is a
        /// 2.5-radius trigger, and both colliders are listed for its death; BossController is given
        /// a required growth of 0.6.
        /// </summary>
        private BossController MakeBoss()
        {
            var boss = Body(Thing(EngineHost.CreateAsset("Boss"), EnemyLayer, 1.2f, false));
            boss.tag = "Enemy";
            var health = Add<Health>(boss, ("_max", 15));
            Add<EnemyLevel>(boss, ("_level", 3));
            var wave = Thing(EngineHost.CreateAsset("BossWave"), 0, 0.5f, true);
            Add<BossWave>(wave, ("_damage", 10), ("_playerMask", (LayerMask)(1 << PlayerLayer)));
            var attack = Add<BossAttack>(boss, ("_cooldown", 1.5f), ("_wavePrefab", wave.GetComponent<BossWave>()));
            var auraObject = Node("Aura", boss);
            var auraCollider = auraObject.AddComponent<CircleCollider2D>();
            auraCollider.radius = 2.5f;
            auraCollider.isTrigger = true;
            var aura = auraObject.AddComponent<BossAura>();
            var effect = Add<EnemyDeathEffect>(boss, ("_renderer", boss.GetComponent<SpriteRenderer>()), ("_presets", DeathPresets));
            Add<EnemyDeath>(boss, ("_deathEffect", effect), ("_rb", boss.GetComponent<Rigidbody2D>()),
                ("_colliders", new Collider2D[] { boss.GetComponent<CircleCollider2D>(), auraCollider }),
                ("_disableOnDeath", new Behaviour[] { attack, aura }));
            return Add<BossController>(boss, ("_health", health), ("_aura", aura), ("_attack", attack), ("_requiredGrowth01", 0.6f));
        }

        /// <summary>
        /// Returns the difficulty target, not the spawner; Spawns gets the IntervalSpawner back
        /// with GetComponent, which relies on one per object.
        /// </summary>
        private SpawnerDifficultyTarget Spawner(string name, float interval, Transform player, int maxAlive, float min, float max, params GameObject[] prefabs)
        {
            var go = Node(name);
            var difficulty = Add<SpawnerDifficultyTarget>(go, ("_baseInterval", interval));
            Add<IntervalSpawner>(go, ("_prefabs", prefabs), ("_player", player), ("_maxAlive", maxAlive),
                ("_minDistance", min), ("_maxDistance", max)).enabled = false;
            return difficulty;
        }

        private static IntervalSpawner Spawns(SpawnerDifficultyTarget spawner)
        {
            return spawner.GetComponent<IntervalSpawner>();
        }

        /// <summary>A sprite with a circle collider, on a layer.</summary>
        private GameObject Thing(GameObject go, int layer, float radius, bool trigger)
        {
            // Changes and returns the same object, so calls nest as Body(Thing(...)).
            go.layer = layer;
            go.AddComponent<SpriteRenderer>().sprite = _sprite;
            var collider = go.AddComponent<CircleCollider2D>();
            collider.radius = radius;
            collider.isTrigger = trigger;
            return go;
        }

        private static GameObject Body(GameObject go)
        {
            go.AddComponent<Rigidbody2D>();
            return go;
        }

        /// <summary>
        /// SetParent with false keeps the new object's local position, rotation and scale. Children
        /// of an object made inactive are inactive in the hierarchy too.
        /// </summary>
        private static GameObject Node(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.SetActive(active);
            return go;
        }

        private static GameObject Node(string name, GameObject parent, bool active = true)
        {
            return Node(name, parent.transform, active);
        }

        private static TMP_Text Text(string name, GameObject parent, string text)
        {
            var label = Node(name, parent).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        private static Image Bar(string name, GameObject parent)
        {
            return Node(name, parent).AddComponent<Image>();
        }

        /// <summary>
        /// Starts at alpha 0, so a grouped element is invisible until something fades it in.
        /// </summary>
        private static CanvasGroup Group(GameObject go)
        {
            var group = go.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            return group;
        }

        /// <summary>Buttons get their Image as target graphic (DifficultyView colours it) and a click sound.</summary>
        private static Button MakeButton(string name, GameObject parent)
        {
            var go = Node(name, parent);
            var image = go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            // Setting image also makes it the button's target graphic.
            button.image = image;
            go.AddComponent<UiButtonSfx>();
            return button;
        }

        private static SpinRotation Spinner(Button button)
        {
            // The child is named after the button, such as "EasySpinner".
            return Node(button.name + "Spinner", button.transform).AddComponent<SpinRotation>();
        }

        private static Slider MakeSlider(string name, GameObject parent)
        {
            return Node(name, parent).AddComponent<Slider>();
        }

        /// <summary>
        /// Fields are set in the order listed, after AddComponent has created the component.
        /// </summary>
        private static T Add<T>(GameObject go, params (string Name, object Value)[] fields) where T : Component
        {
            var component = go.AddComponent<T>();
            foreach (var field in fields)
            {
                EngineHost.SetField(component, field.Name, field.Value);
            }
            return component;
        }

        private static T Asset<T>(string name, params (string Name, object Value)[] fields) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            foreach (var field in fields)
            {
                EngineHost.SetField(asset, field.Name, field.Value);
            }
            return asset;
        }

        private static object Nested(Type owner, string typeName, params (string Name, object Value)[] fields)
        {
            // With only NonPublic, GetNestedType finds only a non-public nested type.
            return EngineHost.NewSerialized(owner.GetNestedType(typeName, BindingFlags.NonPublic), fields);
        }

        /// <summary>
        /// Each variant gets its own sprite named by its id. Its weight curve runs over growth from
        /// 0 to 1. For example, Speck falls from 1 to 0.2, Crumb stays at 0.6, and Feast is 0 at
        /// the start, 0.2 at 0.4 and 1 at full growth.
        /// </summary>
        private object Variant(string id, float value01, params Keyframe[] weightByGrowth)
        {
            return Nested(typeof(NutrientSpawner), "NutrientVariant", ("_id", id), ("_sprite", MakeSprite(id)),
                ("_value01", value01), ("_weightByGrowth01", new AnimationCurve(weightByGrowth)));
        }

        /// <summary>
        /// Each entry carries exactly one action.
        /// </summary>
        private static LevelUnlocks.LevelEntry Unlock(int level, LevelUnlocks.UnlockAction action, float regen, string message)
        {
            return new LevelUnlocks.LevelEntry
            {
                Level = level,
                Actions = new[] { action },
                CooldownRegenMultiplier = regen,
                UnlockMessage = message
            };
        }

        /// <summary>
        /// Every preset fades from fully opaque to fully clear.
        /// </summary>
        private static EnemyDeathEffect.Preset DeathPreset(float duration, float pulse, float shrinkPower, float spin, float flash)
        {
            return new EnemyDeathEffect.Preset
            {
                Duration = duration,
                StartPulse = pulse,
                ShrinkPower = shrinkPower,
                SpinDeg = spin,
                FadeFrom = 1f,
                FadeTo = 0f,
                Flash = flash
            };
        }

        /// <summary>What HudView's editor-only Reset would have set.</summary>
        private static Gradient RedYellowGreen()
        {
            var gradient = new Gradient();
            gradient.SetKeys(
                new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.yellow, 0.5f), new GradientColorKey(Color.green, 1f) },
                new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
            return gradient;
        }

        private static Sprite MakeSprite(string name)
        {
            // A 1×1 texture with a centred pivot. At Sprite.Create's default 100 pixels per unit,
            // that is 0.01 world units wide.
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        private static AudioClip MakeClip(string name, float seconds)
        {
            // Mono, 44.1 kHz and not streamed; 0.3 s gives 13,230 samples. No sample data is
            // written.
            return AudioClip.Create(name, Mathf.RoundToInt(seconds * 44100), 1, 44100, false);
        }
    }
}
