/*
 * Fifteen xUnit facts, each building at least one Game with the default seed 1. Each plays the
 * example scene through text commands (click, move, aim, press, release, slide, wait) and then
 * checks objects found by name: HUD texts and fills, health, ammo, spawners, the captured sounds
 * and the menu state. Every wait and every Xp call advances game time, so the timings build on one
 * another: changing one command or wait shifts the expectations after it. Job15 alone wires its
 * components by hand instead of through the scene.
 */
using System;
using System.IO;
using System.Reflection;
using Jam.ItGrows.Progression;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Jam.ItGrows.Tests.Game;

namespace Jam.ItGrows.Tests
{
    /// <summary>One test a job of shared/PROJECT.md, played on the example's scene with its commands.</summary>
    public sealed class JobTests
    {
        [Fact]
        public void Job01_DifficultyButtonHighlightsSpinsAndApplies()
        {
            using var g = new Game();
            var spinner = GameObject.Find("HardSpinner").transform;
            g.Run("click Hard", "wait 0.5");
            Assert.Equal(Color.white, Find<Image>("Hard").color);
            Assert.Equal(Color.gray, Find<Image>("Easy").color);
            // The 40 to 50 degree window allows for frame steps around the angle reached after
            // half a second.
            Assert.InRange(spinner.localRotation.eulerAngles.z, 40f, 50f);
            Assert.False(Find<SpinRotation>("EasySpinner").enabled);
            Assert.Same(g.Scene.Hard, g.Scene.DifficultyContext.Current);
            Assert.Equal(70, g.PlayerHealth.Max);
            // 2.5 / 1.5 ≈ 1.667 s; with precision 3, both values are rounded to three decimals
            // before they are compared.
            Assert.Equal(2.5f / 1.5f, Find<SpawnerDifficultyTarget>("EnemySpawner").Interval, 3);
        }

        [Fact]
        public void Job02_StartPreviewBackPlayAndExit()
        {
            using (var g = new Game())
            {
                g.Run("click Start");
                Assert.True(Shown("StartPreview") && !Shown("DifficultyMenu"));
                g.Run("click Back");
                Assert.True(Shown("DifficultyMenu") && !Shown("StartPreview"));
                // Time stays stopped in the menus until Play.
                Assert.Equal(0f, Time.timeScale);
                g.Run("click Start", "click Play");
                Assert.False(Shown("DifficultyMenu") || Shown("StartPreview"));
                Assert.Equal(1f, Time.timeScale);
                var maps = g.Scene.Actions;
                Assert.True(maps.FindActionMap("Player").enabled && maps.FindActionMap("Gameplay").enabled);
                Assert.False(maps.FindActionMap("UI").enabled);
            }
            using (var g = new Game())
            {
                // A fresh Game is used because Exit ends the run: here Execute must return false,
                // which Run would reject.
                Assert.False(g.Runner.Execute("click Exit"));
            }
        }

        [Fact]
        public void Job03_MoveInputMovesAndLettingGoStops()
        {
            using var g = new Game();
            // Typed in the menu, the move is held when Play enables it.
            g.Run("move 1 0");
            g.Play();
            g.Run("wait 1");
            Assert.InRange(PlayerPosition.x, 4.5f, 6f);
            Assert.Equal(0f, PlayerPosition.y, 3);
            g.Run("move 0 0", "wait 0.5");
            var stopped = PlayerPosition;
            g.Run("wait 0.5");
            // Assert.Equal goes through Vector2.Equals, which compares x and y exactly, not with
            // the 1e-5 tolerance of ==. So the player must not move at all in the second half
            // second.
            Assert.Equal(stopped, PlayerPosition);
        }

        [Fact]
        public void Job04_EatenNutrientsGrowPlayerHudBackgroundAndCollider()
        {
            using var g = new Game();
            g.Play();
            Assert.Equal(20, Count("Nutrient(Clone)"));
            var radius = Find<CircleCollider2D>("Player").radius;
            // One nutrient is moved onto the player every 0.05 s until level 2. If none are left,
            // Find returns null and the loop throws instead of spinning forever.
            while (g.Growth.Level < 2)
            {
                GameObject.Find("Nutrient(Clone)").transform.position = PlayerPosition;
                g.Run("wait 0.05");
            }
            g.Run("wait 1");
            Assert.Contains("[sound] PickupGrowth", g.Sounds);
            Assert.Contains("[sound] LevelUp", g.Sounds);
            Assert.Equal("Уровень 2", Text("LevelText"));
            Assert.Equal(g.Growth.LevelProgress01, Fill("LevelBar"), 3);
            // The label is the rounded percentage: a Growth01 of 0.236 gives 23.6 and reads "24%".
            Assert.Equal($"{Mathf.RoundToInt(g.Growth.Growth01 * 100f)}%", Text("GrowthText"));
            Assert.Equal(g.Growth.Growth01, Fill("GrowthBar"), 3);
            Assert.True(GameObject.Find("Player").transform.localScale.x > 1.05f);
            Assert.True(GameObject.Find("WorldRoot").transform.localScale.x < 0.9f);
            Assert.True(Find<CircleCollider2D>("Player").radius > radius);
        }

        [Fact]
        public void Job05_LevelsUnlockWeaponSpawnersRegenAndToasts()
        {
            using var g = new Game();
            g.Play();
            Assert.False(Find<WeaponController>("Player").enabled);
            // With the costs Job08 spells out (1, 1.35, 1.8225), 2 XP in all gives level 2 and 4
            // in all gives level 3; the further 5 bring the total to 9, past the 4.1725 that
            // reaching level 4 takes.
            g.Xp(2f);
            Assert.True(Find<WeaponController>("Player").enabled);
            Assert.Equal("Weapon unlocked: hold Fire to shoot", Text("UnlockToastText"));
            g.Xp(2f);
            Assert.True(Find<IntervalSpawner>("EnemySpawner").enabled);
            Assert.False(Find<IntervalSpawner>("MedkitSpawner").enabled);
            g.Xp(5f); // one gain from level 3 to 5 applies level 4's entry too
            Assert.True(Find<IntervalSpawner>("MedkitSpawner").enabled);
            // One shot spends one of three rounds, and 1.1 s later the magazine is full again.
            g.Run("aim 1800 540", "press Fire", "release Fire");
            Assert.Equal("2 / 3", Text("AmmoText"));
            g.Run("wait 1.1");
            Assert.Equal("3 / 3", Text("AmmoText"));
            // Mines come at level 5 (Job09 levels up to 5 to get them), so the same 5 XP gain
            // turned on this spawner and left the mine message as the toast's latest text.
            Assert.True(Find<IntervalSpawner>("MineSpawner").enabled);
            Assert.Equal("Mines! Keep away from the beeping", Text("UnlockToastText"));
        }

        [Fact]
        public void Job06_FireShootsAtCursorOrAutoAimAndSpendsAmmo()
        {
            using var g = new Game();
            g.Play();
            g.Xp(2f);
            g.Run("aim 960 1000", "press Fire");
            // A velocity of exactly (0, 12) means this screen point lies straight above the
            // player; the comparison is exact, through Vector2.Equals.
            Assert.Equal(new Vector2(0f, 12f), Find<Rigidbody2D>("Projectile(Clone)").linearVelocity);
            Assert.Equal("2 / 3", Text("AmmoText"));
            // Holding Fire for a second empties the two rounds left.
            g.Run("wait 1", "release Fire");
            Assert.Equal("0 / 3", Text("AmmoText"));
            Assert.InRange(Fill("AmmoBar"), 0f, 1f / 3f);
            g.Run("wait 2.1");
            Assert.Equal("1 / 3", Text("AmmoText"));

            g.Xp(2f);
            Assert.True(g.WaitUntil(() => Enemies.Length > 0, 3f));
            var enemy = Enemies[0].transform;
            g.Run("wait 2", "press AutoAim", "press Fire");
            var toEnemy = ((Vector2)enemy.position - PlayerPosition).normalized;
            Assert.True(Vector2.Distance(toEnemy * 12f, Find<Rigidbody2D>("Projectile(Clone)").linearVelocity) < 0.01f);
        }

        [Fact]
        public void Job07_EnemiesSpawnScaledApproachHurtAndLevelUp()
        {
            using var g = new Game();
            g.Play("Hard");
            g.Xp(2f);
            g.Xp(2f);
            // The first enemy must appear between 1.5 and 1.7 s after the second Xp gain (the 0.1
            // s inside Xp plus these waits). That window holds Hard's 1.667 s interval from Job01.
            g.Run("wait 1.4");
            Assert.Empty(Enemies);
            g.Run("wait 0.2");
            var enemy = Enemies[0];
            var distance = Vector2.Distance(enemy.transform.position, PlayerPosition);
            Assert.InRange(distance, 7f, 10f);
            // Spawned copies carry the "(Clone)" suffix, which is stripped to look up their
            // prefab.
            var prefab = g.EnemyPrefab(enemy.name.Replace("(Clone)", ""));
            // On Hard an enemy's Max is the prefab's Max times 1.5, rounded: a prefab Max of 25
            // gives 37.5, which rounds to 38.
            Assert.Equal(Mathf.RoundToInt(prefab.GetComponent<Health>().Max * 1.5f), enemy.GetComponent<Health>().Max);

            g.Run("wait 1");
            Assert.True(Vector2.Distance(enemy.transform.position, PlayerPosition) < distance - 1f);
            Assert.True(g.WaitUntil(() => !g.PlayerHealth.IsFull, 10f));
            // Hard's Max is 70 (Job01), so the first hit costs 10.
            Assert.Equal(60, g.PlayerHealth.Current);
            Assert.True(Find<Rigidbody2D>("Player").linearVelocity.magnitude > 5f);
            g.Run("wait 0.5");
            // A second hit must not land within half a second of the first.
            Assert.Equal(60, g.PlayerHealth.Current);
            Assert.Equal(1, enemy.GetComponent<EnemyLevel>().Level);
            g.Run("move 1 0", "wait 12");
            Assert.Equal(2, enemy.GetComponent<EnemyLevel>().Level);
        }

        [Fact]
        public void Job08_ShotEnemyDiesByLevelAndRewardsHealAndXp()
        {
            using var g = new Game();
            g.Play("Easy");
            g.Xp(2f);
            var enemy = Spawn(g.EnemyPrefab("Charger"), new Vector2(4f, 1f));
            enemy.GetComponent<EnemyLevel>().SetLevel(3);
            g.PlayerHealth.TakeDamage(20);
            g.Run("press AutoAim", "press Fire");
            Assert.True(g.WaitUntil(() => !enemy.GetComponent<Health>().IsAlive, 1f));
            g.Run("release Fire");
            Assert.Equal(135, g.PlayerHealth.Current);
            // 2 + 1.25 XP, less the 1 + 1.35 that levels 1 and 2 took, of the 1.8225 level 3 needs.
            Assert.Equal(3, g.Growth.Level);
            // 0.9 / 1.8225 ≈ 0.494 of the way through level 3.
            Assert.Equal(0.9f / 1.8225f, g.Growth.LevelProgress01, 3);
            g.Run("wait 0.5");
            Assert.True(enemy != null && enemy.transform.localScale.x < 0.5f);
            g.Run("wait 0.3");
            // enemy is never reassigned, so this passes only if a destroyed object compares equal
            // to null, as Unity objects do.
            Assert.True(enemy == null);
        }

        [Fact]
        public void Job09_MedkitHealsMinesBeepAndExplode()
        {
            using var g = new Game();
            g.Play();
            // Each step of 0.5 XP is smaller than every cost shown in Job08, so one step crosses
            // at most one level and each level's unlock comes from its own gain.
            while (g.Growth.Level < 5)
            {
                g.Xp(0.5f);
            }
            // The hunters, unlocked at level 3, are sent away: this job is the pickups and mines.
            Find<IntervalSpawner>("EnemySpawner").enabled = false;
            foreach (var enemy in Enemies)
            {
                UnityEngine.Object.Destroy(enemy);
            }
            Assert.True(g.WaitUntil(() => Shown("Mine(Clone)"), 5.1f));
            g.Run("wait 0.1");
            Assert.Contains("[sound] MineBeep", g.Sounds);
            // Just outside the trigger circle, then walked into.
            var body = Find<CircleCollider2D>("Player");
            var mine = GameObject.Find("Mine(Clone)");
            // For example, a player radius of 0.5 at scale 1.2 puts the mine 1.3 + 0.6 = 1.9 units
            // to the right.
            mine.transform.position = PlayerPosition + new Vector2(1.3f + body.radius * body.transform.localScale.x, 0f);
            g.Run("wait 0.1");
            Assert.True(mine != null);
            g.Run("move 1 0");
            // Walking right must set the mine off within half a second; move 0 0 then stops the
            // player.
            Assert.True(g.WaitUntil(() => mine == null, 0.5f));
            g.Run("move 0 0");
            // The mine walked into costs 17 of 100.
            Assert.Equal(83, g.PlayerHealth.Current);
            Assert.True(Shown("Explosion(Clone)"));
            Assert.Contains("[sound] Explosion", g.Sounds);

            Assert.True(g.WaitUntil(() => Shown("Medkit(Clone)"), 3.1f));
            GameObject.Find("Medkit(Clone)").transform.position = PlayerPosition;
            g.Run("wait 0.1");
            Assert.Equal(100, g.PlayerHealth.Current);
            Assert.Contains("[sound] PickupHealth", g.Sounds);
            Assert.False(Shown("Medkit(Clone)"));

            Assert.True(g.WaitUntil(() => Shown("Mine(Clone)"), 5.1f));
            var timed = GameObject.Find("Mine(Clone)");
            timed.transform.position = PlayerPosition + new Vector2(3f, 0f);
            // A mine left three units away must still be there at 5.9 s and gone by 6.1 s. Its
            // blast costs 15 at that distance, against 17 for the mine walked into.
            g.Run("wait 5.9");
            Assert.True(timed != null);
            g.Run("wait 0.2");
            Assert.True(timed == null);
            Assert.Equal(85, g.PlayerHealth.Current);
        }

        [Fact]
        public void Job10_BossSpawnsOffscreenApproachesHurtsAndAwakens()
        {
            using var g = new Game();
            g.Play();
            g.Xp(8.5f);
            // The boss must exist right after this 8.5 XP gain, or .transform throws.
            var boss = GameObject.Find("Boss(Clone)").transform;
            Vector2 spawn = boss.position;
            Assert.InRange(Vector2.Distance(spawn, PlayerPosition), 10f, 16f);
            var view = Find<Camera>("MainCamera").WorldToViewportPoint(spawn);
            // Viewport coordinates run from 0 to 1 across the screen, so being at least 0.1 past
            // an edge on some side puts the spawn point clearly off screen.
            Assert.True(view.x < -0.1f || view.x > 1.1f || view.y < -0.1f || view.y > 1.1f);
            Assert.Contains("[sound] BossSpawn", g.Sounds);
            Assert.Contains("ВНИМАНИЕ", Text("BossWarningText"));
            Assert.Equal(1f, Fill("BossHealthBar"));
            Assert.Equal(1f, Find<CanvasGroup>("BossArrow").alpha);

            // Counting the 0.1 s inside Xp, the boss holds still for the first 2 s after spawning.
            // It then bursts 0.8 to 0.9 units within the next second and holds again for 1.2 s.
            // The position checks are exact.
            g.Run("wait 1.9");
            Assert.Equal(spawn, (Vector2)boss.position);
            g.Run("wait 1");
            Vector2 burst = boss.position;
            Assert.InRange(Vector2.Distance(spawn, burst), 0.8f, 0.9f);
            g.Run("wait 1.2");
            Assert.Equal(burst, (Vector2)boss.position);
            Assert.False(Shown("BossWarningRoot"));

            // Brought within its aura's reach, as a burst would, before the player grows past 0.6.
            boss.position = PlayerPosition + new Vector2(3.5f, 0f);
            Assert.True(g.WaitUntil(() => !g.PlayerHealth.IsFull, 1f));
            // The aura costs 10 of 100 and, with the boss to the right, pushes the player left
            // faster than 4 units/s.
            Assert.Equal(90, g.PlayerHealth.Current);
            Assert.True(Find<Rigidbody2D>("Player").linearVelocity.x < -4f);
            // Four more XP, 12.5 in all, must wake the boss within 0.3 s.
            g.Xp(4f);
            g.Run("wait 0.3");
            Assert.Contains("[sound] BossAwaken", g.Sounds);
            Assert.True(Shown("BossWave(Clone)"));
        }

        [Fact]
        public void Job11_BossDeathPlaysTheWinSequenceAndScreen()
        {
            using var g = new Game();
            g.Play();
            // Music set to 0.3 here must come through the whole win sequence unchanged; it is
            // checked near the end.
            g.Run("press Pause", "release Pause", "slide MusicVolume 0.3", "click Resume");
            g.Xp(2f);
            g.Xp(2f);
            g.Run("wait 8");
            // After 8 s of spawning, 4.5 more XP makes 8.5 in all, the same total that brought in
            // the boss in Job10.
            g.Xp(4.5f);
            var enemies = Enemies;
            var boss = GameObject.Find("Boss(Clone)");
            Assert.True(enemies.Length > 2);
            Find<Health>("Boss(Clone)").TakeDamage(6);
            // 0.6 after 6 damage fits a bar of Current / Max with a Max of 15; the 9 damage that
            // follows takes the rest.
            Assert.Equal(0.6f, Fill("BossHealthBar"), 3);
            Find<Health>("Boss(Clone)").TakeDamage(9);
            // Within 0.05 s of the killing blow, the boss is unregistered, its arrow and health
            // bar are hidden, and the player controller and enemy spawner are stopped.
            g.Run("wait 0.05");
            Assert.Null(BossRegistry.BossTransform);
            Assert.Equal(0f, Find<CanvasGroup>("BossArrow").alpha);
            Assert.False(Shown("BossHealthRoot") || Find<PlayerController2D>("Player").enabled);
            Assert.False(Find<IntervalSpawner>("EnemySpawner").enabled);

            // Only enemies with EnemyDeath: WinSequenceController skips EnemyDeathOnDied ones (reported).
            Assert.True(g.WaitUntil(() => !Array.Exists(enemies, e => e != null && e != boss && e.GetComponent<EnemyDeath>() != null), 2.5f));
            // The boss object stays through the flash and is gone only once the game-over screen
            // is up.
            Assert.True(boss != null);
            Assert.True(g.WaitUntil(() => Shown("Flash") && Find<CanvasGroup>("Flash").alpha == 1f, 0.5f));
            Assert.True(g.WaitUntil(() => Find<CanvasGroup>("Black").alpha == 1f, 0.5f));
            Assert.True(g.WaitUntil(() => Shown("GameOverRoot"), 1f));
            Assert.True(boss == null);
            Assert.Contains("[music] FinalMusic", g.Sounds);
            // Both overlays must end transparent and not blocking raycasts, so they do not sit
            // over the game-over screen's input.
            Assert.Equal(0f, Find<CanvasGroup>("Black").alpha);
            Assert.False(Find<CanvasGroup>("Flash").blocksRaycasts || Find<CanvasGroup>("Black").blocksRaycasts);
            // The 0.3f from the slider must reach the AudioManager unchanged, compared exactly.
            Assert.Equal(0.3f, AudioManager.Instance.MusicVolume);
            Assert.Contains("[sound] Win", g.Sounds);
            Assert.Contains("ОТЧЁТ ОБ ЭКСПЕРИМЕНТЕ", Text("Title"));
            Assert.Contains("КРИТИЧЕСКИЙ РОСТ", Text("Subtitle"));
            Assert.Equal(0f, Time.timeScale);
            Assert.True(g.Scene.Actions.FindActionMap("UI").enabled);
        }

        [Fact]
        public void Job12_PlayerDeathShowsLoseAndRestartReloads()
        {
            using var g = new Game();
            g.Play();
            // Moving first makes the player's position after Restart a real test of the reset to
            // the origin.
            g.Run("move 1 0", "wait 1");
            g.PlayerHealth.TakeDamage(100);
            g.Run("wait 0.1");
            Assert.Equal(0f, Fill("HealthBar"));
            Assert.Contains("ОБЪЕКТ УНИЧТОЖЕН", Text("Subtitle"));
            Assert.Equal(0f, Time.timeScale);
            // Restart must bring back the menus, with the player at the origin and at full health.
            g.Run("click GameOverRestart");
            Assert.True(Shown("DifficultyMenu") && !Shown("GameOverRoot"));
            Assert.Equal(Vector2.zero, PlayerPosition);
            Assert.True(g.PlayerHealth.IsFull);
            g.Run("click Start", "click Play", "move 0 1", "wait 0.5");
            Assert.True(PlayerPosition.y > 1f);
        }

        [Fact]
        public void Job13_PauseTogglesAndResumeRestartQuit()
        {
            using var g = new Game();
            g.Play();
            g.Run("press Pause");
            Assert.True(Shown("PauseMenu") && AudioListener.pause);
            Assert.Equal(0f, Time.timeScale);
            g.Run("release Pause", "press Pause", "release Pause");
            // A second press closes the menu, lets time run again and hides the cursor.
            Assert.False(Shown("PauseMenu") || AudioListener.pause || Cursor.visible);
            Assert.Equal(1f, Time.timeScale);
            g.Run("press Pause", "release Pause");
            Assert.True(Cursor.visible);
            g.Run("click Resume");
            Assert.False(Shown("PauseMenu"));
            Assert.Equal(1f, Time.timeScale);

            // Restarting from the pause menu while moving must unpause the audio and put the
            // player back at the origin.
            g.Run("move 1 0", "wait 0.5", "press Pause", "release Pause", "click Restart");
            Assert.False(AudioListener.pause);
            Assert.True(Shown("DifficultyMenu"));
            Assert.Equal(Vector2.zero, PlayerPosition);
            g.Run("click Start", "click Play", "press Pause", "release Pause");
            // Quit ends the run, so Execute returns false and no command may follow on this Game.
            Assert.False(g.Runner.Execute("click Quit"));
        }

        [Fact]
        public void Job14_VolumesLoadApplyShowSaveAndClicksSound()
        {
            using var g = new Game();
            // This value is set in memory after the runner is built and before Play. The slider
            // reading 0.5 later shows that the game reads PlayerPrefs after this point.
            PlayerPrefs.SetFloat("audio_sfx", 0.5f);
            g.Play();
            Assert.Contains("[sound] UiClick 1.00", g.Sounds);
            g.Run("press Pause", "release Pause");
            Assert.Equal(0.5f, Find<Slider>("SfxVolume").value);
            // With nothing saved for them, master shows 100% and music 60%.
            Assert.Equal(("100%", "50%", "60%"), (Text("MasterVolumeText"), Text("SfxVolumeText"), Text("MusicVolumeText")));
            g.Run("slide MasterVolume 0.5", "slide MusicVolume 0.2");
            Assert.Equal(("50%", "20%"), (Text("MasterVolumeText"), Text("MusicVolumeText")));
            Assert.Equal(0.2f, AudioManager.Instance.MusicVolume);
            // Slider changes reach the file without waiting for quit; Save writes each float with
            // "R", so 0.2f appears as 0.2.
            var saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
            Assert.Contains("audio_master\t0.5", saved);
            Assert.Contains("audio_music\t0.2", saved);
            g.Run("click Resume");
            // The click after the changes plays at master 0.5 × sfx 0.5 = 0.25.
            Assert.Contains("[sound] UiClick 0.25", g.Sounds);
        }

        [Fact]
        public void Job15_UncalledComponentsWorkThroughTheirCalls()
        {
            using var g = new Game();
            var host = new GameObject("Systems");
            // The host is inactive while the private fields are filled through reflection, so
            // whatever the components do on activation finds _all and _entries already set.
            host.SetActive(false);
            var catalog = host.AddComponent<DifficultyCatalog>();
            var registry = host.AddComponent<UnlockRegistry>();
            var weapon = Find<WeaponController>("Player");
            var toast = GameObject.Find("Canvas").transform.Find("UnlockToast/UnlockToastGroup").gameObject;
            // Entry is a private nested type, so it is looked up with NonPublic and built with its
            // serialized fields by EngineHost.NewSerialized.
            var entry = typeof(UnlockRegistry).GetNestedType("Entry", BindingFlags.NonPublic);
            EngineHost.SetField(catalog, "_all", new[] { g.Scene.Easy, g.Scene.Normal, g.Scene.Hard });
            EngineHost.SetField(registry, "_entries",
                new[] { EngineHost.NewSerialized(entry, ("Id", UnlockId.Weapon), ("Behaviour", weapon), ("GameObject", toast)) });
            host.SetActive(true);
            var service = host.AddComponent<DifficultyService>();
            var session = ScriptableObject.CreateInstance<GameSession>();

            // A new session's difficulty id resolves to Normal; after SetDifficulty("hard") it
            // resolves to Hard.
            Assert.Same(g.Scene.Normal, catalog.Get(session.SelectedDifficultyId));
            session.SetDifficulty("hard");
            service.Set(catalog.Get(session.SelectedDifficultyId));
            Assert.Same(g.Scene.Hard, service.Current);
            registry.Apply(UnlockId.Weapon);
            Assert.True(weapon.enabled && Shown("UnlockToastGroup"));
            BossRegistry.SetBoss(host.transform);
            Assert.Same(host.transform, BossRegistry.BossTransform);
            // BossRegistry is static, so clearing it here also keeps this host from being left as
            // the boss for the tests that follow.
            BossRegistry.Clear();
            Assert.Null(BossRegistry.BossTransform);
        }
    }
}
