/*
 * Plays the scene from text commands. The constructor registers GameScene.Build as the builder of
 * scene 0 and loads it. Execute splits each line into words and hands them to TryRun, which picks
 * a case by the first word and the number of words. The cases click UI buttons, set sliders found
 * by object name, or set values on actions in the scene's input asset. A flag raised by
 * Application.quitting stops both further commands and a wait that is still running.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Jam.ItGrows.Example
{
    /// <summary>
    /// The host's part: loads the scene, then plays it from typed commands, one a line, at 60
    /// frames a second. Every accepted command but wait is followed by one frame so its effects settle.
    /// </summary>
    public sealed class CommandRunner
    {
        /// <summary>
        /// About 0.0167 s; wait converts seconds to frames with the literal 60, so the two must be
        /// changed together.
        /// </summary>
        public const float FrameSeconds = 1f / 60f;

        private const string Usage =
            "usage: click NAME | slide NAME VALUE | move X Y | aim X Y | press ACTION | release ACTION | wait SECONDS | show"
            + " (ACTION: Fire, AutoAim, Pause)";

        private readonly TextWriter _output;
        /// <summary>
        /// Raised only by the Application.quitting handler; Execute and the wait loop both check
        /// it.
        /// </summary>
        private bool _quit;

        public CommandRunner(TextWriter output)
        {
            _output = output ?? throw new ArgumentNullException(nameof(output));
            EngineHost.Reset();
            Scene = new GameScene();
            // The builder must be registered under index 0 before LoadScene(0) asks for it.
            EngineHost.RegisterScene(0, Scene.Build);
            // Subscribed before the first load, so a quit raised while the scene loads is already
            // seen.
            Application.quitting += () => _quit = true;
            EngineHost.LoadScene(0);
        }

        public GameScene Scene { get; }

        /// <summary>
        /// Runs one command line; a blank line does nothing. Returns false once the game has quit.
        /// </summary>
        public bool Execute(string line)
        {
            if (_quit)
            {
                return false;
            }

            // A null separator array splits on any whitespace and RemoveEmptyEntries drops the
            // gaps, so "  click   Start " gives ["click", "Start"]; a null line is treated as
            // empty.
            var words = (line ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }

            // A rejected command runs no frame, but the caller still learns whether the game has
            // quit.
            if (!TryRun(words))
            {
                return !_quit;
            }

            // wait has already run its own frames in TryRun.
            if (words[0] != "wait")
            {
                EngineHost.RunFrame(FrameSeconds);
            }
            return !_quit;
        }

        /// <summary>Returns false when nothing was done (unreadable line or no such target).</summary>
        private bool TryRun(string[] words)
        {
            // Initialised so the case bodies can read them; the out calls in the when clauses fill
            // them only as far as each clause gets.
            float x = 0f;
            float y = 0f;
            switch (words[0])
            {
                // A wrong word count or an unreadable number makes the when clause fail, so the
                // line drops to default and prints the usage.
                case "click" when words.Length == 2:
                    return Click(words[1]);
                case "slide" when words.Length == 3 && TryNumber(words[2], out x):
                    return Slide(words[1], x);
                case "move" when words.Length == 3 && TryNumber(words[1], out x) && TryNumber(words[2], out y):
                    Action("Player", "Move").SetValue(new Vector2(x, y));
                    return true;
                case "aim" when words.Length == 3 && TryNumber(words[1], out x) && TryNumber(words[2], out y):
                    Action("Player", "Aim").SetValue(new Vector2(x, y));
                    return true;
                // PressAction returns null for any other name, so the type pattern fails and the
                // line falls through to the usage text.
                case "press" when words.Length == 2 && PressAction(words[1]) is InputAction pressed:
                    pressed.SetValue(true);
                    return true;
                case "release" when words.Length == 2 && PressAction(words[1]) is InputAction released:
                    released.SetValue(false);
                    return true;
                // Negative waits are refused. Seconds round to whole frames: 0.5 gives 30 frames,
                // and 0.005 gives 0 frames but still counts as accepted.
                case "wait" when words.Length == 2 && TryNumber(words[1], out x) && x >= 0f:
                    var frames = (int)Math.Round(x * 60.0);
                    for (var i = 0; i < frames && !_quit; i++)
                    {
                        EngineHost.RunFrame(FrameSeconds);
                    }
                    return true;
                case "show" when words.Length == 1:
                    _output.Write(EngineHost.Dump());
                    return true;
                default:
                    _output.WriteLine(Usage);
                    return false;
            }
        }

        private bool Click(string name)
        {
            var go = GameObject.Find(name);
            var button = go != null ? go.GetComponent<Button>() : null;
            // An inactive, disabled or non-interactable button is refused as well as a missing
            // one.
            if (button == null || !button.isActiveAndEnabled || !button.interactable)
            {
                _output.WriteLine($"no active button named {name}");
                return false;
            }

            // Calls the listeners directly; no pointer event goes through the EventSystem.
            button.onClick.Invoke();
            return true;
        }

        private bool Slide(string name, float value)
        {
            var go = GameObject.Find(name);
            var slider = go != null ? go.GetComponent<Slider>() : null;
            if (slider == null || !slider.isActiveAndEnabled)
            {
                _output.WriteLine($"no active slider named {name}");
                return false;
            }

            // The Slider setter clamps to the slider's range and raises onValueChanged only when
            // the value changes.
            slider.value = value;
            return true;
        }

        /// <summary>The three button-like actions the commands press and release.</summary>
        private InputAction PressAction(string name)
        {
            switch (name)
            {
                case "Fire":
                case "AutoAim":
                    return Action("Player", name);
                case "Pause":
                    return Action("Gameplay", name);
                default:
                    return null;
            }
        }

        private InputAction Action(string map, string name)
        {
            // FindActionMap with true throws for an unknown map; FindAction returns null for an
            // unknown action.
            return Scene.Actions.FindActionMap(map, true).FindAction(name);
        }

        private static bool TryNumber(string text, out float value)
        {
            // Invariant culture makes "0.5" parse the same in every locale; IsFinite refuses NaN
            // and infinities, such as 1e39, which overflows float.
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && float.IsFinite(value);
        }
    }
}
