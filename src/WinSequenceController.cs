/*
 * Plays the end-of-game win sequence as one coroutine. It turns off the player, gameplay and UI
 * input maps, disables the listed player and spawner components, and freezes enemies. It then
 * schedules every enemy with a death component to die after a random delay, with the boss after
 * all of them. After waiting out the longest delay in real time, it flashes, crossfades to black,
 * starts the final music, fades the black away, and re-enables only the UI map before calling the
 * completion callback. All waits use unscaled time, so the sequence runs even with timeScale at 0.
 * _isRunning blocks a second Play until the current run reaches its end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Jam.ItGrows
{
    public sealed class WinSequenceController : MonoBehaviour
    {
        [Header("Input")]
        [SerializeField] private InputActionAsset _actions;

        /// <summary>
        /// Names looked up in _actions; a blank or missing name is skipped.
        /// </summary>
        [SerializeField] private string _playerMapName = "Player";
        [SerializeField] private string _gameplayMapName = "Gameplay";
        [SerializeField] private string _uiMapName = "UI";

        [Header("Player Disable (optional)")]
        [SerializeField] private Behaviour[] _disablePlayerBehaviours;

        [Header("Stop Spawners (optional)")]
        [SerializeField] private Behaviour[] _disableSpawners;

        [Header("Enemy Freeze")]
        [SerializeField] private bool _disableEnemyChase = true;
        [SerializeField] private bool _disableEnemyEvolution = true;

        [Header("Explosion Timing")]
        [SerializeField, Min(0f)] private float _minEnemyDelay = 0.2f;
        /// <summary>
        /// Each regular enemy's delay is drawn uniformly between the min and max values.
        /// </summary>
        [SerializeField, Min(0f)] private float _maxEnemyDelay = 1.6f;
        /// <summary>
        /// The boss dies this long after the latest regular enemy.
        /// </summary>
        [SerializeField, Min(0f)] private float _bossExtraDelay = 0.25f;

        [Header("FX Layers (UI)")]
        [SerializeField] private CanvasGroup _flashGroup;
        [SerializeField] private CanvasGroup _blackGroup;

        [Header("Flash / Blackout")]
        [SerializeField, Min(0f)] private float _flashIn = 0.05f;
        [SerializeField, Min(0f)] private float _flashHold = 0.18f;
        [SerializeField, Min(0f)] private float _flashOut = 0.12f;

        [SerializeField, Min(0f)] private float _blackFadeIn = 0.10f;
        [SerializeField, Min(0f)] private float _postBlackHold = 0.10f;

        [Header("Reveal (important)")]
        [SerializeField, Min(0f)] private float _revealFadeOut = 0.35f;

        [Header("Audio")]
        [SerializeField] private AudioClip _finalMusic;
        [SerializeField, Range(0f, 1f)] private float _finalMusicVolume = 0.8f;

        /// <summary>
        /// Set for the whole coroutine and cleared only after the callback.
        /// </summary>
        private bool _isRunning;

        /// <summary>
        /// Calls made while a sequence is running are ignored.
        /// </summary>
        public void Play(Transform player, Transform boss, System.Action onFinished)
        {
            if (_isRunning)
            {
                return;
            }

            StartCoroutine(PlayRoutine(player, boss, onFinished));
        }

        private IEnumerator PlayRoutine(Transform player, Transform boss, System.Action onFinished)
        {
            _isRunning = true;

            // Every map is off during the sequence, so no input reaches gameplay or UI.
            SetMapsEnabled(playerEnabled: false, gameplayEnabled: false, uiEnabled: false);

            DisableBehaviours(_disablePlayerBehaviours);
            DisableBehaviours(_disableSpawners);

            FreezeEnemies();

            // Returns the time until the last scheduled death plus a 0.2 second margin.
            var totalWait = TriggerEnemyExplosions(player, boss);

            if (totalWait > 0f)
            {
                yield return new WaitForSecondsRealtime(totalWait);
            }

            // Nested coroutines are awaited in turn: the music starts only once the screen is
            // fully black, and before the reveal.
            yield return FlashAndBlackout();

            var audio = AudioManager.Instance;

            if (audio != null && _finalMusic != null)
            {
                audio.PlayMusic(_finalMusic, _finalMusicVolume);
            }

            yield return RevealFromBlack();

            // Only the UI map is left enabled for the end screen.
            SetMapsEnabled(playerEnabled: false, gameplayEnabled: false, uiEnabled: true);

            onFinished?.Invoke();

            _isRunning = false;
        }

        private void FreezeEnemies()
        {
            // Each snapshot entry is handled separately; destroyed entries are skipped.
            var enemies = EnemyLocator.Snapshot();

            for (var i = 0; i < enemies.Count; i++)
            {
                var enemy = enemies[i];
                if (enemy == null)
                {
                    continue;
                }

                if (_disableEnemyChase)
                {
                    var chase = enemy.GetComponent<EnemyChase>();

                    if (chase != null)
                    {
                        chase.enabled = false;
                    }
                }

                if (_disableEnemyEvolution)
                {
                    var evolution = enemy.GetComponent<EnemyEvolution>();

                    if (evolution != null)
                    {
                        evolution.enabled = false;
                    }
                }

                // Velocity is cleared so enemies stop where they are instead of coasting.
                var body = enemy.GetComponent<Rigidbody2D>();

                if (body != null)
                {
                    body.linearVelocity = Vector2.zero;
                }
            }
        }

        private float TriggerEnemyExplosions(Transform player, Transform boss)
        {
            var list = EnemyLocator.Snapshot();
            // Without a player, distances are measured from the world origin.
            var center = player != null ? player.position : Vector3.zero;

            var sortedEnemies = new System.Collections.Generic.List<Transform>(list.Count);

            for (var i = 0; i < list.Count; i++)
            {
                var t = list[i];
                if (t == null)
                {
                    continue;
                }

                // Босс не должен схлопываться в общей волне.
                if (boss != null && t == boss)
                {
                    continue;
                }

                sortedEnemies.Add(t);
            }

            // Sorted nearest-first by squared distance, so ForceDie is called in that order, each
            // with its own random delay.
            sortedEnemies.Sort((a, b) =>
            {
                var da = (a.position - center).sqrMagnitude;
                var db = (b.position - center).sqrMagnitude;
                return da.CompareTo(db);
            });

            var maxDelay = 0f;

            for (var i = 0; i < sortedEnemies.Count; i++)
            {
                var enemyDeath = sortedEnemies[i].GetComponent<EnemyDeath>();

                // Enemies without a death component are skipped and do not count toward the wait.
                if (enemyDeath == null)
                {
                    continue;
                }

                var delay = Random.Range(_minEnemyDelay, _maxEnemyDelay);
                maxDelay = Mathf.Max(maxDelay, delay);
                enemyDeath.ForceDie(delay);
            }

            if (boss != null)
            {
                var bossDeath = boss.GetComponent<EnemyDeath>();

                if (bossDeath != null)
                {
                    // With the latest enemy at 1.4 s and the 0.25 s default, the boss dies at 1.65
                    // s, and the method returns 1.85 s.
                    var d = maxDelay + _bossExtraDelay;
                    // Since the extra delay is never negative under the inspector limit, the boss
                    // delay becomes the new maximum.
                    maxDelay = Mathf.Max(maxDelay, d);
                    bossDeath.ForceDie(d);
                }
            }

            // With no enemies and no boss, this is 0.2 s.
            return maxDelay + 0.2f;
        }

        private IEnumerator FlashAndBlackout()
        {
            // If either layer is missing, this step is skipped entirely, so no blackout happens
            // either.
            if (_flashGroup == null || _blackGroup == null)
            {
                yield break;
            }

            // Both layers are activated and block raycasts, so they also swallow clicks during the
            // sequence.
            PrepareGroup(_flashGroup, 0f);
            PrepareGroup(_blackGroup, 0f);

            yield return FadeGroup(_flashGroup, 0f, 1f, _flashIn);

            if (_flashHold > 0f)
            {
                yield return new WaitForSecondsRealtime(_flashHold);
            }

            // Кроссфейд: flash -> black (значит flash заметен ДО момента, когда чёрное полностью закроет экран)
            var dur = Mathf.Max(0.0001f, Mathf.Max(_flashOut, _blackFadeIn));
            var t = 0f;

            while (t < dur)
            {
                // Time advances before the lerp, so the first frame already shows progress.
                t += Time.unscaledDeltaTime;

                if (_flashOut > 0f)
                {
                    _flashGroup.alpha = Mathf.Lerp(1f, 0f, Mathf.Clamp01(t / _flashOut));
                }
                else
                {
                    _flashGroup.alpha = 0f;
                }

                if (_blackFadeIn > 0f)
                {
                    _blackGroup.alpha = Mathf.Lerp(0f, 1f, Mathf.Clamp01(t / _blackFadeIn));
                }
                else
                {
                    _blackGroup.alpha = 1f;
                }

                yield return null;
            }

            // Forces the exact end state after the loop.
            _flashGroup.alpha = 0f;
            _blackGroup.alpha = 1f;

            if (_postBlackHold > 0f)
            {
                yield return new WaitForSecondsRealtime(_postBlackHold);
            }
        }

        private IEnumerator RevealFromBlack()
        {
            // ВАЖНО: если blackGroup не назначен — мы ничего не проявляем.
            if (_blackGroup == null)
            {
                yield break;
            }

            // The flash layer is already at 0 and black still covers the screen, so it is
            // released first.
            if (_flashGroup != null)
            {
                _flashGroup.blocksRaycasts = false;
                _flashGroup.interactable = false;
            }

            if (_revealFadeOut <= 0f)
            {
                _blackGroup.alpha = 0f;
                _blackGroup.blocksRaycasts = false;
                _blackGroup.interactable = false;
                yield break;
            }

            var t = 0f;
            // Fades from the current alpha: 1 after a full blackout, or whatever black held if the
            // flash step was skipped.
            var from = _blackGroup.alpha;

            while (t < _revealFadeOut)
            {
                t += Time.unscaledDeltaTime;
                var k = Mathf.Clamp01(t / _revealFadeOut);
                _blackGroup.alpha = Mathf.Lerp(from, 0f, k);
                yield return null;
            }

            _blackGroup.alpha = 0f;

            // Released so the UI underneath can receive clicks again.
            _blackGroup.blocksRaycasts = false;
            _blackGroup.interactable = false;
        }

        /// <summary>
        /// Activates the layer's GameObject, since an inactive group would not render.
        /// </summary>
        private static void PrepareGroup(CanvasGroup group, float alpha)
        {
            group.gameObject.SetActive(true);

            group.alpha = alpha;
            group.blocksRaycasts = true;
            group.interactable = true;
        }

        /// <summary>
        /// A duration of 0 or less jumps straight to the target value; otherwise the fade ends with
        /// an exact assignment of the target.
        /// </summary>
        private static IEnumerator FadeGroup(CanvasGroup group, float from, float to, float duration)
        {
            if (duration <= 0f)
            {
                group.alpha = to;
                yield break;
            }

            var t = 0f;
            group.alpha = from;

            while (t < duration)
            {
                t += Time.unscaledDeltaTime;
                var k = Mathf.Clamp01(t / duration);
                group.alpha = Mathf.Lerp(from, to, k);
                yield return null;
            }

            group.alpha = to;
        }

        private void SetMapsEnabled(bool playerEnabled, bool gameplayEnabled, bool uiEnabled)
        {
            // Without an asset, no maps are changed at all.
            if (_actions == null)
            {
                return;
            }

            SetMapEnabled(_playerMapName, playerEnabled);
            SetMapEnabled(_gameplayMapName, gameplayEnabled);
            SetMapEnabled(_uiMapName, uiEnabled);
        }

        private void SetMapEnabled(string mapName, bool enabled)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return;
            }

            // A name with no matching map leaves nothing to toggle.
            var map = _actions.FindActionMap(mapName);

            if (map == null)
            {
                return;
            }

            if (enabled)
            {
                map.Enable();
            }
            else
            {
                map.Disable();
            }
        }

        /// <summary>
        /// A null list and null entries are skipped.
        /// </summary>
        private static void DisableBehaviours(Behaviour[] list)
        {
            if (list == null)
            {
                return;
            }

            for (var i = 0; i < list.Length; i++)
            {
                var behaviour = list[i];

                if (behaviour != null)
                {
                    behaviour.enabled = false;
                }
            }
        }
    }
}
