/*
 * Builds one fresh run of the game for a test. The constructor captures console prints as Sounds,
 * wipes saved prefs, makes a CommandRunner whose output buffer Run requires to stay empty, and
 * seeds Random; Dispose puts the console back. The assembly attribute turns off parallel tests,
 * because every Game swaps the process-wide Console.Out and shares PlayerPrefs, Random and the
 * static scene lookups. Tests send text commands through Run and read state through lookups by
 * name such as Find, Shown and Text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Jam.ItGrows.Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jam.ItGrows.Tests
{
    /// <summary>A fresh engine running the example's scene through its commands; the stand-in's prints go to Sounds.</summary>
    internal sealed class Game : IDisposable
    {
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _sounds = new StringWriter();
        private readonly StringWriter _output = new StringWriter();

        static Game()
        {
            // PlayerPrefs lives under XDG_CONFIG_HOME: a temp folder, never the user's.
            var dir = Path.Combine(Path.GetTempPath(), "itgrows-tests-" + Environment.ProcessId);
            Directory.CreateDirectory(dir);
            // persistentDataPath is read again on every PlayerPrefs file access, so setting the
            // variable once here moves every later load, save and delete into this folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            // The process id in the folder name keeps two runs at once apart, and the folder is
            // deleted with all its contents when the process exits.
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => Directory.Delete(dir, true);
        }

        public Game(int seed = 1)
        {
            Console.SetOut(_sounds);
            PlayerPrefs.DeleteAll();
            Runner = new CommandRunner(_output);
            // Seeding comes after the runner is built, so only random draws made from here on
            // repeat for a given seed.
            UnityEngine.Random.InitState(seed);
        }

        public CommandRunner Runner { get; }
        public GameScene Scene => Runner.Scene;
        public string Sounds => _sounds.ToString();
        public PlayerGrowth Growth => Find<PlayerGrowth>("Player");
        public Health PlayerHealth => Find<Health>("Player");
        public static Vector2 PlayerPosition => GameObject.Find("Player").transform.position;
        public static GameObject[] Enemies => GameObject.FindGameObjectsWithTag("Enemy");

        /// <summary>Each command must be accepted, with the game still running.</summary>
        public void Run(params string[] lines)
        {
            foreach (var line in lines)
            {
                // _output is never cleared, so once anything is written to it, this Run and every
                // later Run on this Game fail.
                Assert.True(Runner.Execute(line), line);
                Assert.Equal("", _output.ToString());
            }
        }

        public void Play(string difficulty = "Normal") => Run("click " + difficulty, "click Start", "click Play");

        /// <summary>XP as pickups and kills give it, then a few frames.</summary>
        public void Xp(float amount)
        {
            Growth.AddXp(amount);
            Run("wait 0.1");
        }

        public bool WaitUntil(Func<bool> condition, float seconds)
        {
            // The condition is checked before each 1/60 s frame and the loop stops as soon as it
            // holds; seconds 0.5 allows at most 30 frames, and the return value is one more check
            // made after the last frame.
            for (var frame = 0; frame < seconds * 60f && !condition(); frame++)
            {
                Run("wait 0.0167");
            }
            return condition();
        }

        public static T Find<T>(string name)
        {
            var go = GameObject.Find(name);
            return go != null ? go.GetComponent<T>() : default;
        }

        public static bool Shown(string name) => GameObject.Find(name) != null;
        public static string Text(string name) => Find<TMP_Text>(name).text;
        public static float Fill(string name) => Find<Image>(name).fillAmount;

        /// <summary>Root objects of that name on screen (spawned copies).</summary>
        public static int Count(string name) =>
            Regex.Matches(EngineHost.Dump(), "^" + Regex.Escape(name) + "  pos", RegexOptions.Multiline).Count;

        public GameObject EnemyPrefab(string name) => Scene.EnemyPrefabs.First(p => p.name == name);

        public static GameObject Spawn(GameObject prefab, Vector2 offset) =>
            UnityEngine.Object.Instantiate(prefab, PlayerPosition + offset, Quaternion.identity);

        public void Dispose() => Console.SetOut(_console);
    }
}
