/*
 * Tests for the game's rules, edge cases and error paths, each run in a fresh Game opened by a
 * using statement so it is disposed when the test ends. Tests drive the game through scripted
 * g.Run commands such as wait, click, press, release, aim and slide, and through direct calls on
 * components found in the scene. EngineHost.SetField writes private serialized fields by name, so
 * a test can set up configurations that the built scene does not have. Find, Text, Shown, Count,
 * Spawn and PlayerPosition come from the static import of Game. The Load helper at the end
 * rebuilds scene 0 with chosen GameController fields set to null.
 */
using System;
using System.Linq;
using System.Reflection;
using Jam.ItGrows.Progression;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Jam.ItGrows.Tests.Game;

namespace Jam.ItGrows.Tests
{
    /// <summary>The rules, branches and error paths the jobs rest on.</summary>
    public sealed class RuleTests
    {
        /// <summary>
        /// Health is built standalone, with no Play call, and two counters record how often Died
        /// and Changed are raised.
        /// </summary>
        [Fact]
        public void Health_DiesOnceAndIgnoresAllUntilRevived()
        {
            using var g = new Game();
            var health = new GameObject("Target").AddComponent<Health>();
            var died = 0;
            var changed = 0;
            health.Died += () => died++;
            health.Changed += (current, max) => changed++;

            // Zero damage, negative damage and this heal are all expected to leave Changed
            // unraised.
            health.TakeDamage(0);
            health.TakeDamage(-5);
            health.Heal(10);
            Assert.Equal(0, changed);
            // The 150 damage kills the target. The 10 damage and the heal of 50 that follow must
            // leave Current at 0 and Died at exactly one raise.
            health.TakeDamage(150);
            health.TakeDamage(10);
            health.Heal(50);
            Assert.Equal((0, 1, false), (health.Current, died, health.IsAlive));

            // SetMax with false is expected to make the target alive again while leaving Current
            // at 0, so IsAlive and Current > 0 are not the same thing here.
            health.SetMax(40, false);
            Assert.Equal((0, 40, true), (health.Current, health.Max, health.IsAlive));
            // A max of 0 is expected to come back as 1, with Current also 1.
            health.SetMax(0);
            Assert.Equal((1, 1), (health.Current, health.Max));
            // The 1 damage kills again (Died reaches 2), and ResetToFull then restores 1 of 1.
            health.TakeDamage(1);
            health.ResetToFull();
            Assert.Equal((1, 2, true), (health.Current, died, health.IsAlive));
        }

        [Fact]
        public void PlayerGrowth_LeftoverXpCarriesAndMaxLevelCaps()
        {
            using var g = new Game();
            g.Play();
            var growth = g.Growth;
            // Zero and negative XP must leave the progress bar at 0.
            growth.AddXp(0f);
            growth.AddXp(-1f);
            Assert.Equal(0f, growth.LevelProgress01);
            // After 2.5 XP the test expects level 3 and the stated ratio as progress, compared to
            // 4 decimal places.
            growth.AddXp(2.5f);
            Assert.Equal(3, growth.Level);
            Assert.Equal(0.15f / 1.8225f, growth.LevelProgress01, 4);

            // The first call overshoots the level cap. The second checks that XP added after the
            // cap keeps level 10 and both fractions at 1.
            growth.AddXp(1000f);
            growth.AddXp(5f);
            // The short wait lets the frame-driven label and sound log update before they are
            // read.
            g.Run("wait 0.05");
            Assert.Equal((10, 1f, 1f), (growth.Level, growth.Growth01, growth.LevelProgress01));
            Assert.Equal("Уровень 10", Text("LevelText"));
            // Polled: several levels in one frame raise one LevelChanged and one sound.
            Assert.Single(g.Sounds.Split('\n'), line => line.StartsWith("[sound] LevelUp"));
        }

        /// <summary>
        /// Load blanks the named difficulty fields, so the controller has to choose from what
        /// remains.
        /// </summary>
        [Fact]
        public void GameController_MissingDifficultiesFallBack()
        {
            using var g = new Game();
            // With _easy blank, Normal is expected as the start choice (max 100), and clicking
            // Easy leaves Normal in place.
            Load(g, "_easy");
            Assert.Same(g.Scene.Normal, g.Scene.DifficultyContext.Current);
            Assert.Equal(100, g.PlayerHealth.Max);
            g.Run("click Easy");
            Assert.Same(g.Scene.Normal, g.Scene.DifficultyContext.Current);
            g.Run("click Hard");
            Assert.Equal(70, g.PlayerHealth.Max);

            // With _easy and _normal both blank, Hard is expected to be current and the max stays
            // 70.
            Load(g, "_easy", "_normal");
            Assert.Same(g.Scene.Hard, g.Scene.DifficultyContext.Current);
            Assert.Equal(70, g.PlayerHealth.Max);
        }

        /// <summary>
        /// The buttons are found by their paths under Canvas, so they can be clicked out of the
        /// order the menus normally allow.
        /// </summary>
        [Fact]
        public void GameController_StateGuards()
        {
            using var g = new Game();
            var canvas = GameObject.Find("Canvas").transform;
            var play = canvas.Find("StartPreview/Play").GetComponent<Button>();
            var back = canvas.Find("StartPreview/Back").GetComponent<Button>();
            var start = canvas.Find("DifficultyMenu/Start").GetComponent<Button>();
            // Play is clicked before a difficulty is started. The kill reward raised at this point
            // must give no XP, and time stays stopped.
            play.onClick.Invoke();
            EnemyKilledEvents.Raise(new EnemyKilledEvents.Reward(0, 5f));
            g.Run("wait 0.1");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(0f, g.Growth.LevelProgress01);

            // After the run has started, the stale Start and Back clicks must not bring a menu
            // back or change time scale.
            g.Play();
            start.onClick.Invoke();
            back.onClick.Invoke();
            g.Run("wait 0.1");
            Assert.False(Shown("DifficultyMenu") || Shown("StartPreview"));
            Assert.Equal(1f, Time.timeScale);

            // The second XP call must not add a second boss.
            g.Xp(8.5f);
            g.Xp(0.5f);
            Assert.Equal(1, Count("Boss(Clone)"));

            // Once the player has taken 100 damage, a kill reward and boss damage must leave XP
            // progress unchanged. The subtitle is expected to show its message and Flash to stay
            // hidden.
            g.PlayerHealth.TakeDamage(100);
            var progress = g.Growth.LevelProgress01;
            EnemyKilledEvents.Raise(new EnemyKilledEvents.Reward(5, 1f));
            Find<Health>("Boss(Clone)").TakeDamage(15);
            g.Run("wait 3");
            Assert.Equal(progress, g.Growth.LevelProgress01);
            Assert.Contains("ОБЪЕКТ УНИЧТОЖЕН", Text("Subtitle"));
            Assert.False(Shown("Flash"));
        }

        [Fact]
        public void AudioLibrary_FirstMatchWinsAndMissIsVolumeOne()
        {
            using var g = new Game();
            var first = AudioClip.Create("First", 1, 1, 44100, false);
            // Entry is a private nested type, so it is found by reflection and filled through
            // NewSerialized.
            var type = typeof(AudioLibrary).GetNestedType("Entry", BindingFlags.NonPublic);
            object Entry(SfxId id, AudioClip clip, float volume) =>
                EngineHost.NewSerialized(type, ("Id", id), ("Clip", clip), ("Volume", volume));
            var library = ScriptableObject.CreateInstance<AudioLibrary>();
            // Two Shoot entries test which entry wins on a duplicate. The Win entry has no clip.
            EngineHost.SetField(library, "_entries", new[]
            {
                Entry(SfxId.Shoot, first, 0.3f), Entry(SfxId.Shoot, g.Scene.FinalMusic, 0.9f), Entry(SfxId.Win, null, 0.4f),
            });

            // The first Shoot entry is expected to win.
            Assert.True(library.TryGet(SfxId.Shoot, out var clip, out var volume));
            Assert.Equal((first, 0.3f), (clip, volume));
            // A missing id returns false with a null clip and volume 1.
            Assert.False(library.TryGet(SfxId.Lose, out clip, out volume));
            Assert.Equal((null, 1f), (clip, volume));
            // An entry without a clip still returns false, yet its own volume 0.4 is passed out.
            Assert.False(library.TryGet(SfxId.Win, out clip, out volume));
            Assert.Equal(0.4f, volume);
        }

        [Fact]
        public void BossSpawn_NeedsPositiveMinAndMaxAboveIt()
        {
            using var g = new Game();
            g.Play();
            var controller = Find<GameController>("GameController");
            // With a min distance of 0, crossing the boss threshold is expected to spawn nothing.
            // Raising the min to 16 and adding more XP must still give no boss and no BossSpawn
            // sound.
            EngineHost.SetField(controller, "_bossMinDistance", 0f);
            g.Xp(8.5f);
            EngineHost.SetField(controller, "_bossMinDistance", 16f);
            g.Xp(0.1f);
            Assert.False(Shown("Boss(Clone)"));
            Assert.DoesNotContain("BossSpawn", g.Sounds);

            // Once the max is 16.5, the boss is expected to appear in the 16–16.5 ring around the
            // player.
            EngineHost.SetField(controller, "_bossMaxDistance", 16.5f);
            g.Xp(0.1f);
            Assert.InRange(Vector2.Distance(GameObject.Find("Boss(Clone)").transform.position, PlayerPosition), 16f, 16.5f);
        }

        [Fact]
        public void IntervalSpawner_CapsAliveOnItsRingAndRefills()
        {
            using var g = new Game();
            g.Play();
            var host = new GameObject("TestSpawner");
            // The host stays inactive while fields are injected, so Unity runs the spawner's Awake
            // and OnEnable only after SetActive(true), with the test values already in place.
            host.SetActive(false);
            var spawner = host.AddComponent<IntervalSpawner>();
            // The SpawnerDifficultyTarget on the host provides the 0.1 s interval.
            EngineHost.SetField(host.GetComponent<SpawnerDifficultyTarget>(), "_baseInterval", 0.1f);
            EngineHost.SetField(spawner, "_prefabs", new[] { g.Scene.MedkitPrefab });
            EngineHost.SetField(spawner, "_player", GameObject.Find("Player").transform);
            EngineHost.SetField(spawner, "_maxAlive", 2);
            EngineHost.SetField(spawner, "_minDistance", 3f);
            EngineHost.SetField(spawner, "_maxDistance", 5f);
            host.SetActive(true);

            // After 1 s at a 0.1 s interval, the count must be held at _maxAlive, 2, and spawns
            // must fall between 3 and 5 units from the player.
            g.Run("wait 1");
            Assert.Equal(2, Count("Medkit(Clone)"));
            Assert.InRange(Vector2.Distance(GameObject.Find("Medkit(Clone)").transform.position, PlayerPosition), 3f, 5f);
            // A medkit moved onto the player is expected to be collected by the next check,
            // leaving 1. Within 0.15 s the spawner fills back to 2.
            GameObject.Find("Medkit(Clone)").transform.position = PlayerPosition;
            g.Run("wait 0.02");
            Assert.Equal(1, Count("Medkit(Clone)"));
            g.Run("wait 0.15");
            Assert.Equal(2, Count("Medkit(Clone)"));
        }

        [Fact]
        public void LevelUnlocks_FirstMatchWinsAndUnlistedLevelMisses()
        {
            using var g = new Game();
            var unlocks = ScriptableObject.CreateInstance<LevelUnlocks>();
            // Both entries share level 2 so the test can check which one TryGet returns.
            EngineHost.SetField(unlocks, "_levels", new[]
            {
                new LevelUnlocks.LevelEntry { Level = 2, UnlockMessage = "first" },
                new LevelUnlocks.LevelEntry { Level = 2, UnlockMessage = "second" },
            });
            Assert.True(unlocks.TryGet(2, out var entry));
            Assert.Equal("first", entry.UnlockMessage);
            // An unlisted level gives false and a default entry.
            Assert.False(unlocks.TryGet(3, out entry));
            Assert.Equal(default, entry);
        }

        [Fact]
        public void Weapon_AutoAimFallsBackEmptyBlocksFireRegenAndPause()
        {
            using var g = new Game();
            g.Play();
            // The XP grant appears to set up a magazine of 3, which the ammo label later shows as
            // "/ 3".
            g.Xp(2f);
            var weapon = Find<WeaponController>("Player");
            // With AutoAim on, the shot is still expected to fly along +x at speed 12.
            g.Run("aim 1800 540", "press AutoAim", "press Fire");
            Assert.Equal(new Vector2(12f, 0f), Find<Rigidbody2D>("Projectile(Clone)").linearVelocity);
            // Holding Fire gives 2 shots by 0.3 s and 3 by 1.5 s, which empties the magazine.
            g.Run("wait 0.3");
            Assert.Equal(2, Count("Projectile(Clone)"));
            g.Run("wait 1.2");
            Assert.Equal(3, Count("Projectile(Clone)"));
            Assert.Equal("0 / 3", Text("AmmoText"));

            g.Run("release Fire");
            // A negative multiplier must give no regeneration over 3 s. A multiplier of 4 must
            // give one round within 0.5 s.
            weapon.SetRegenMultiplier(-1f);
            g.Run("wait 3");
            Assert.Equal("0 / 3", Text("AmmoText"));
            weapon.SetRegenMultiplier(4f);
            g.Run("wait 0.5");
            Assert.Equal("1 / 3", Text("AmmoText"));

            // While paused, Fire must not spend ammo, and no projectiles are expected to remain.
            g.Run("press Pause", "press Fire", "wait 2");
            Assert.Equal("1 / 3", Text("AmmoText"));
            Assert.Equal(0, Count("Projectile(Clone)"));
        }

        [Fact]
        public void Shot_AimsPastDyingEnemiesAndIsSpentOnTheFirstHit()
        {
            using var g = new Game();
            g.Play("Easy");
            g.Xp(2f);
            // The charger on the left is dying after taking 10 damage. The two live chargers stack
            // at x 2.
            Spawn(g.EnemyPrefab("Charger"), new Vector2(-1.5f, 0f)).GetComponent<Health>().TakeDamage(10);
            var first = Spawn(g.EnemyPrefab("Charger"), new Vector2(2f, 0f)).GetComponent<Health>();
            var second = Spawn(g.EnemyPrefab("Charger"), new Vector2(2f, 0f)).GetComponent<Health>();
            g.Run("press AutoAim", "press Fire", "release Fire");
            // Auto aim must skip the dying enemy and fire along +x.
            Assert.Equal(new Vector2(12f, 0f), Find<Rigidbody2D>("Projectile(Clone)").linearVelocity);
            g.Run("wait 0.3");
            // The two stacked enemies must lose exactly 1 health between them, which shows the
            // projectile hit once and was then spent.
            Assert.Equal(first.Max + second.Max - 1, first.Current + second.Current);
        }

        [Fact]
        public void EnemyDeathPresets_ClampLevelsAndFallBackOrRaiseBadValues()
        {
            using var g = new Game();
            var presets = g.Scene.DeathPresets;
            // Levels below the first entry, such as 0 and -4, both get the 0.3 preset. Level 9
            // gets 0.7.
            Assert.Equal(0.3f, presets.Get(0).Duration);
            Assert.Equal(0.3f, presets.Get(-4).Duration);
            Assert.Equal(0.45f, presets.Get(2).Duration);
            Assert.Equal(0.7f, presets.Get(9).Duration);

            var bad = ScriptableObject.CreateInstance<EnemyDeathPresets>();
            // An asset with no presets returns Preset.Default.
            Assert.Equal(EnemyDeathEffect.Preset.Default, bad.Get(1));
            // This preset has only a negative StartPulse set. Reading it back is expected to give
            // duration 0.05, shrink power 0.01 and pulse 0.
            EngineHost.SetField(bad, "_presetsByLevel", new[] { new EnemyDeathEffect.Preset { StartPulse = -1f } });
            Assert.Equal((0.05f, 0.01f, 0f), (bad.Get(1).Duration, bad.Get(1).ShrinkPower, bad.Get(1).StartPulse));
        }

        [Fact]
        public void MineTrap_FullDamageAtCentreNoneAtEdge()
        {
            using var g = new Game();
            g.Play();
            // A mine at the origin is expected to leave the player at 70 health.
            Spawn(g.Scene.MinePrefab, Vector2.zero);
            g.Run("wait 0.05");
            Assert.Equal(70, g.PlayerHealth.Current);

            var changed = 0;
            g.PlayerHealth.Changed += (current, max) => changed++;
            // A mine at 6.1 units is expected to be destroyed within 6.1 s without raising
            // Changed, so it does no damage at the edge.
            var edge = Spawn(g.Scene.MinePrefab, new Vector2(6.1f, 0f));
            g.Run("wait 6.1");
            Assert.True(edge == null);
            Assert.Equal(0, changed);
        }

        [Fact]
        public void PauseController_IdempotentAndUnpausesOnUnload()
        {
            using var g = new Game();
            g.Play();
            var pause = Find<PauseController>("Pause");
            // Resume with no pause active must still leave the cursor visible.
            pause.Resume();
            Assert.True(Cursor.visible);
            // A second Pause is expected to keep the paused state, and Toggle then unpauses and
            // hides the menu.
            pause.Pause();
            pause.Pause();
            Assert.True(pause.IsPaused);
            pause.Toggle();
            Assert.False(pause.IsPaused || Shown("PauseMenu"));

            // Loading a scene while paused is expected to unpause audio, hide the cursor and show
            // the difficulty menu.
            pause.Pause();
            SceneManager.LoadScene(0);
            g.Run("wait 0.05");
            Assert.False(AudioListener.pause || Cursor.visible);
            Assert.True(Shown("DifficultyMenu"));
        }

        [Fact]
        public void NutrientSpawner_CapsAndSkipsZeroWeightVariant()
        {
            using var g = new Game();
            g.Play();
            // After 25 s the count must stay at 60.
            g.Run("wait 25");
            Assert.Equal(60, Count("Nutrient(Clone)"));
            // At growth 0 the Feast variant weighs 0.
            var names = GameObject.FindGameObjectsWithTag("Untagged")
                .Where(go => go.name == "Nutrient(Clone)")
                .Select(go => go.GetComponent<SpriteRenderer>().sprite.name)
                .ToList();
            Assert.DoesNotContain("Feast", names);
            Assert.Contains("Morsel", names);
        }

        [Fact]
        public void Difficulty_NullRejectedAndIntervalFloored()
        {
            using var g = new Game();
            var applier = Find<DifficultyApplier>("DifficultyApplier");
            // Both null calls must throw and leave Easy current with 150 max health.
            Assert.Throws<ArgumentNullException>(() => applier.ApplyNow(null));
            Assert.Throws<ArgumentNullException>(() => g.Scene.DifficultyContext.Set(null));
            Assert.Same(g.Scene.Easy, g.Scene.DifficultyContext.Current);
            Assert.Equal(150, g.PlayerHealth.Max);
            var fast = ScriptableObject.CreateInstance<DifficultyDefinition>();
            // A spawn rate multiplier of 1000 is expected to floor the enemy spawner's interval at
            // 0.05.
            EngineHost.SetField(fast, "_spawnRateMul", 1000f);
            applier.ApplyNow(fast);
            Assert.Equal(0.05f, Find<SpawnerDifficultyTarget>("EnemySpawner").Interval);
        }

        [Fact]
        public void AudioManager_FirstInstanceAndVolumesSurviveReload()
        {
            using var g = new Game();
            // The instance is captured before the Restart reload, so the assertion can check that
            // the same object survives it and that there is only one.
            var manager = AudioManager.Instance;
            g.Play();
            g.Run("press Pause", "release Pause", "slide MasterVolume 0.5", "click Restart", "wait 0.05");
            Assert.Same(manager, AudioManager.Instance);
            Assert.Equal(1, Count("AudioManager"));
            // The click sound after the reload must play at the 0.50 volume set by the slider
            // before the reload.
            g.Run("click Hard");
            Assert.Contains("[sound] UiClick 0.50", g.Sounds);
        }

        [Fact]
        public void EnemyBehaviours_CowardFleesWhenHurtAndOrbiterHoldsItsRing()
        {
            using var g = new Game();
            g.Play();
            var player = GameObject.Find("Player").transform;
            // Unhurt, the coward at x 5 is expected to move toward negative x. After 2 damage its
            // x direction is expected to turn positive.
            var coward = Spawn(g.EnemyPrefab("Coward"), new Vector2(5f, 0f)).GetComponent<EnemyCowardReposition>();
            Assert.True(coward.GetDesiredVelocity(coward.transform, player).x < 0f);
            coward.GetComponent<Health>().TakeDamage(2);
            Assert.True(coward.GetDesiredVelocity(coward.transform, player).x > 0f);

            // The orbiter at x 3 is expected to have almost no x motion. At 8 it moves toward
            // negative x and at 1 toward positive x, back to that ring.
            var orbiter = Spawn(g.EnemyPrefab("Orbiter"), new Vector2(3f, 0f)).GetComponent<EnemyOrbitStrafe>();
            Assert.Equal(0f, orbiter.GetDesiredVelocity(orbiter.transform, player).x, 3);
            orbiter.transform.position = new Vector2(8f, 0f);
            Assert.True(orbiter.GetDesiredVelocity(orbiter.transform, player).x < -0.5f);
            orbiter.transform.position = new Vector2(1f, 0f);
            Assert.True(orbiter.GetDesiredVelocity(orbiter.transform, player).x > 0.5f);
        }

        /// <summary>Reloads scene 0 with these GameController fields left empty, as a scene missing them would.</summary>
        private static void Load(Game g, params string[] emptyFields)
        {
            // The callback rebuilds the scene and then nulls the listed fields on the new
            // GameController, so the blanking is part of that load.
            EngineHost.RegisterScene(0, () =>
            {
                g.Scene.Build();
                foreach (var field in emptyFields)
                {
                    EngineHost.SetField(Find<GameController>("GameController"), field, null);
                }
            });
            // Loading scene 0 runs the callback registered above.
            EngineHost.LoadScene(0);
        }
    }
}
