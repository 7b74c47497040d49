/*
 * Runs one match from the menu to the end. A two-step start menu (difficulty choice, then a
 * preview screen) keeps the game paused with only the UI input map on, and StartGame unpauses it
 * and switches to the player and gameplay maps. While playing, enemy-kill rewards heal the player
 * and add XP scaled by difficulty to growth. The first growth report at or above the activation
 * threshold spawns one boss offscreen. Boss death leads to the win screen, through an optional win
 * sequence and presentation, and player death leads to the lose screen; Restart reloads the active
 * scene.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace Jam.ItGrows
{
    public sealed class GameController : MonoBehaviour
    {
        /// <summary>
        /// WaitingStart covers both start menu steps, while Win and Lose stay in place until the
        /// scene reloads; every gameplay handler checks for Playing, so only one of Win or Lose can
        /// be reached.
        /// </summary>
        private enum GameState
        {
            WaitingStart,
            Playing,
            Win,
            Lose
        }

        /// <summary>
        /// Tracks which menu screen is up while in WaitingStart; StartGame only proceeds from
        /// Preview.
        /// </summary>
        private enum StartStep
        {
            Difficulty,
            Preview
        }

        [Header("Input")]
        [SerializeField] private InputActionAsset _actions;
        [SerializeField] private string _playerMapName = "Player";
        [SerializeField] private string _gameplayMapName = "Gameplay";
        [SerializeField] private string _uiMapName = "UI";

        [Header("Refs")]
        [SerializeField] private PlayerGrowth _growth;
        [SerializeField] private Health _playerHealth;
        [SerializeField] private Camera _camera;

        [Header("Boss")]
        [SerializeField] private BossController _bossPrefab;
        /// <summary>
        /// Growth01 value at or above which the boss spawns, so 0.5 triggers it halfway through
        /// growth.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float _bossActivationGrowth01 = 0.5f;
        [SerializeField] private BossSpawnIndicatorController _bossIndicator;

        [Header("Boss Spawn (offscreen around player)")]
        [SerializeField] private float _bossMinDistance = 10f;
        [SerializeField] private float _bossMaxDistance = 16f;
        /// <summary>
        /// Number of random ring points tried in search of one outside the camera view; with 0 the
        /// search is skipped and any ring point is used.
        /// </summary>
        [SerializeField] private int _bossSpawnMaxAttempts = 20;
        /// <summary>
        /// Extra band beyond the screen edge in viewport units; with 0.1 a point counts as
        /// offscreen only past -0.1 or 1.1 on x or y.
        /// </summary>
        [SerializeField] private float _bossViewportMargin = 0.1f;

        [Header("UI")]
        [SerializeField] private DifficultyView _difficultyView;
        [SerializeField] private StartView _startView;
        [SerializeField] private GameOverView _gameOverView;
        [SerializeField] private BossHealthView _bossHealthView;
        [SerializeField] private BossWarningView _bossWarningView;

        [Header("Difficulty")]
        [SerializeField] private DifficultyContext _difficultyContext;
        [SerializeField] private DifficultyApplier _difficultyApplier;

        [SerializeField] private DifficultyDefinition _easy;
        [SerializeField] private DifficultyDefinition _normal;
        [SerializeField] private DifficultyDefinition _hard;

        [Header("Win Flow")]
        [SerializeField] private WinSequenceController _winSequence;
        [SerializeField] private WinPresentationController _winPresentation;

        private GameState _state;
        private StartStep _startStep;

        /// <summary>
        /// The one live boss; while it is non-null, OnGrowthChanged spawns no other, and OnBossDied
        /// clears it.
        /// </summary>
        private BossController _boss;
        /// <summary>
        /// Set once by Restart so further start, quit or restart requests during the scene load are
        /// ignored.
        /// </summary>
        private bool _isReloading;
        private DifficultyDefinition _selectedDifficulty;

        /// <summary>
        /// One flag per map, so a missing action map logs its warning once rather than on every
        /// toggle.
        /// </summary>
        private bool _loggedPlayerMapMissing;
        private bool _loggedGameplayMapMissing;
        private bool _loggedUiMapMissing;

        /// <summary>
        /// Puts the scene into the paused start menu: boss and game-over panels hidden, a
        /// difficulty applied and the difficulty screen shown.
        /// </summary>
        private void Awake()
        {
            if (_camera == null)
            {
                _camera = Camera.main;
            }

            _state = GameState.WaitingStart;
            _startStep = StartStep.Difficulty;
            _isReloading = false;

            if (_growth != null)
            {
                // Registers this growth so GrowthScaleService.GetScale01 reads it; OnDestroy
                // undoes this.
                GrowthScaleService.Bind(_growth);
            }

            if (_bossHealthView != null)
            {
                _bossHealthView.Hide();
            }

            if (_bossIndicator != null)
            {
                _bossIndicator.Clear();
            }

            if (_gameOverView != null)
            {
                _gameOverView.Hide();
            }

            // Picks the first assigned asset in the order easy, normal, hard, and applies it now
            // so a difficulty is in effect even if the player never changes the selection.
            _selectedDifficulty = _easy != null ? _easy : _normal != null ? _normal : _hard;
            if (_selectedDifficulty != null)
            {
                ApplyDifficulty(_selectedDifficulty);
            }

            if (_difficultyView != null)
            {
                _difficultyView.Show();
                _difficultyView.SetSelectedEasy();
            }

            if (_startView != null)
            {
                _startView.Hide();
            }

            // A time scale of 0 freezes scaled-time gameplay while the menu is open, and only the
            // UI map takes input.
            Time.timeScale = 0f;
            SetGameplayEnabled(false);
            SetUiEnabled(true);
        }

        /// <summary>
        /// Every subscription here is removed in OnDisable; the boss Died handler is attached at
        /// spawn time instead and is also removed there.
        /// </summary>
        private void OnEnable()
        {
            if (_growth != null)
            {
                _growth.GrowthChanged += OnGrowthChanged;
            }

            if (_playerHealth != null)
            {
                _playerHealth.Died += OnPlayerDied;
            }

            if (_gameOverView != null)
            {
                _gameOverView.RestartRequested += Restart;
            }

            if (_difficultyView != null)
            {
                _difficultyView.EasyRequested += OnEasyRequested;
                _difficultyView.NormalRequested += OnNormalRequested;
                _difficultyView.HardRequested += OnHardRequested;
                _difficultyView.StartRequested += OpenPreview;
                _difficultyView.ExitRequested += ExitGame;
            }

            if (_startView != null)
            {
                _startView.PlayRequested += StartGame;
                _startView.BackRequested += BackToDifficulty;
            }

            // EnemyKilledEvents is static, so this handler must be removed in OnDisable or it
            // would stay attached after this object is gone.
            EnemyKilledEvents.Raised += OnEnemyKilled;
        }

        private void OnDisable()
        {
            if (_growth != null)
            {
                _growth.GrowthChanged -= OnGrowthChanged;
            }

            if (_playerHealth != null)
            {
                _playerHealth.Died -= OnPlayerDied;
            }

            if (_boss != null)
            {
                _boss.Died -= OnBossDied;
            }

            if (_gameOverView != null)
            {
                _gameOverView.RestartRequested -= Restart;
            }

            if (_difficultyView != null)
            {
                _difficultyView.EasyRequested -= OnEasyRequested;
                _difficultyView.NormalRequested -= OnNormalRequested;
                _difficultyView.HardRequested -= OnHardRequested;
                _difficultyView.StartRequested -= OpenPreview;
                _difficultyView.ExitRequested -= ExitGame;
            }

            if (_startView != null)
            {
                _startView.PlayRequested -= StartGame;
                _startView.BackRequested -= BackToDifficulty;
            }

            EnemyKilledEvents.Raised -= OnEnemyKilled;
        }

        /// <summary>
        /// The highlight changes even if that difficulty asset is unassigned; SelectDifficulty then
        /// keeps the previous selection.
        /// </summary>
        private void OnEasyRequested()
        {
            _difficultyView?.SetSelectedEasy();
            SelectDifficulty(_easy);
        }

        private void OnNormalRequested()
        {
            _difficultyView?.SetSelectedNormal();
            SelectDifficulty(_normal);
        }

        private void OnHardRequested()
        {
            _difficultyView?.SetSelectedHard();
            SelectDifficulty(_hard);
        }

        private void SelectDifficulty(DifficultyDefinition def)
        {
            if (def == null)
            {
                return;
            }

            _selectedDifficulty = def;
            ApplyDifficulty(def);
        }

        /// <summary>
        /// Writes the definition to the shared context, which OnEnemyKilled reads for XpMul, and to
        /// the applier.
        /// </summary>
        private void ApplyDifficulty(DifficultyDefinition def)
        {
            if (_difficultyContext != null)
            {
                _difficultyContext.Set(def);
            }

            if (_difficultyApplier != null)
            {
                _difficultyApplier.ApplyNow(def);
            }
        }

        /// <summary>
        /// Only valid before the match; swaps the difficulty screen for the preview screen.
        /// </summary>
        private void OpenPreview()
        {
            if (_state != GameState.WaitingStart)
            {
                return;
            }

            _startStep = StartStep.Preview;

            if (_difficultyView != null)
            {
                _difficultyView.Hide();
            }

            if (_startView != null)
            {
                _startView.Show();
            }
        }

        private void BackToDifficulty()
        {
            if (_state != GameState.WaitingStart)
            {
                return;
            }

            _startStep = StartStep.Difficulty;

            if (_startView != null)
            {
                _startView.Hide();
            }

            if (_difficultyView != null)
            {
                _difficultyView.Show();
            }
        }

        /// <summary>
        /// All three checks must pass, so for example a PlayRequested while the difficulty screen
        /// is up does nothing. The selected difficulty is applied once more just before time
        /// resumes.
        /// </summary>
        private void StartGame()
        {
            if (_isReloading)
            {
                return;
            }

            if (_state != GameState.WaitingStart)
            {
                return;
            }

            if (_startStep != StartStep.Preview)
            {
                return;
            }

            _state = GameState.Playing;

            if (_startView != null)
            {
                _startView.Hide();
            }

            if (_difficultyView != null)
            {
                _difficultyView.Hide();
            }

            if (_selectedDifficulty != null)
            {
                ApplyDifficulty(_selectedDifficulty);
            }

            Time.timeScale = 1f;
            SetGameplayEnabled(true);
            SetUiEnabled(false);
        }

        private void ExitGame()
        {
            if (_isReloading)
            {
                return;
            }

            Application.Quit();
        }

        /// <summary>
        /// Healing is applied even when the XP is zero. XP is then multiplied by the current XpMul;
        /// for example, Xp 10 with XpMul 1.5 adds 15, and a multiplier of 0 or below adds nothing.
        /// </summary>
        private void OnEnemyKilled(EnemyKilledEvents.Reward reward)
        {
            if (_state != GameState.Playing)
            {
                return;
            }
            if (_playerHealth == null || !_playerHealth.IsAlive)
            {
                return;
            }

            if (reward.Heal > 0)
            {
                _playerHealth.Heal(reward.Heal);
            }

            if (_growth == null || reward.Xp <= 0f)
            {
                return;
            }

            var xp = reward.Xp;
            var def = _difficultyContext != null ? _difficultyContext.Current : null;
            if (def != null)
            {
                xp *= def.XpMul;
            }

            if (xp > 0f)
            {
                _growth.AddXp(xp);
            }
        }

        /// <summary>
        /// After the boss dies the state is Win, so growth changes can no longer spawn a second
        /// boss.
        /// </summary>
        private void OnGrowthChanged(float growth01)
        {
            if (_state != GameState.Playing)
            {
                return;
            }

            if (_boss != null)
            {
                return;
            }

            if (growth01 < _bossActivationGrowth01)
            {
                return;
            }

            SpawnBossOffscreen();
        }

        /// <summary>
        /// Does nothing if the references are missing or the ring is invalid. Otherwise it plays
        /// the warning sound and banner, creates the boss, calls Init before attaching Died, then
        /// binds the registry, indicator and health bar to the new instance.
        /// </summary>
        private void SpawnBossOffscreen()
        {
            if (_bossPrefab == null || _growth == null || _playerHealth == null)
            {
                return;
            }

            if (_bossMinDistance <= 0f || _bossMaxDistance <= _bossMinDistance)
            {
                return;
            }

            var pos = GetBossSpawnPosition();

            var audio = AudioManager.Instance;
            if (audio != null)
            {
                audio.PlaySfx(SfxId.BossSpawn);
            }

            if (_bossWarningView != null)
            {
                _bossWarningView.ShowDefault();
            }

            _boss = Instantiate(_bossPrefab, pos, Quaternion.identity);
            _boss.Init(_growth, _playerHealth);
            _boss.Died += OnBossDied;

            BossRegistry.SetBoss(_boss.transform);

            if (_bossIndicator != null)
            {
                _bossIndicator.Bind(_boss.transform, _growth.transform);
            }

            if (_bossHealthView != null)
            {
                _bossHealthView.Bind(_boss.Health);
            }
        }

        /// <summary>
        /// Without a camera any ring point is returned. If every attempt lands on screen, a fresh
        /// random point is returned and it may be on screen.
        /// </summary>
        private Vector3 GetBossSpawnPosition()
        {
            var playerPos = _growth.transform.position;

            if (_camera == null)
            {
                return GetAroundPlayerPosition(playerPos);
            }

            for (var i = 0; i < _bossSpawnMaxAttempts; i++)
            {
                var candidate = GetAroundPlayerPosition(playerPos);

                if (IsOffscreen(candidate))
                {
                    return candidate;
                }
            }

            return GetAroundPlayerPosition(playerPos);
        }

        private Vector3 GetAroundPlayerPosition(Vector3 playerPos)
        {
            // insideUnitCircle can return a near-zero vector whose direction is unreliable, so
            // straight up is used instead. After normalizing, the distance alone sets the radius;
            // for example, (0.3, 0.4) becomes (0.6, 0.8), and a distance of 12 gives an offset of
            // (7.2, 9.6).
            var dir = Random.insideUnitCircle;
            if (dir.sqrMagnitude < 0.0001f)
            {
                dir = Vector2.up;
            }
            dir.Normalize();

            var distance = Random.Range(_bossMinDistance, _bossMaxDistance);
            var offset = dir * distance;

            var v2 = (Vector2)playerPos + offset;
            // The 2D offset is added to the player's x and y, and z is set to 0.
            return new Vector3(v2.x, v2.y, 0f);
        }

        /// <summary>
        /// Viewport coordinates run from 0 to 1 across the screen; a negative z means the point is
        /// behind the camera, which counts as offscreen.
        /// </summary>
        private bool IsOffscreen(Vector3 worldPos)
        {
            var vp = _camera.WorldToViewportPoint(worldPos);

            if (vp.z < 0f)
            {
                return true;
            }

            var m = _bossViewportMargin;

            return vp.x < -m || vp.x > 1f + m || vp.y < -m || vp.y > 1f + m;
        }

        /// <summary>
        /// Enters Win, clears the indicator, health bar and subscription, and hands the player and
        /// boss transforms to the win sequence. With no sequence assigned, the win screen and pause
        /// come at once.
        /// </summary>
        private void OnBossDied()
        {
            if (_state != GameState.Playing)
            {
                return;
            }

            _state = GameState.Win;

            if (_bossIndicator != null)
            {
                _bossIndicator.Clear();
            }

            // Captured before _boss is set to null so the win sequence can still target the boss.
            var bossTf = _boss != null ? _boss.transform : null;

            if (_boss != null)
            {
                _boss.Died -= OnBossDied;
            }
            _boss = null;

            if (_bossHealthView != null)
            {
                _bossHealthView.Hide();
            }

            if (_winSequence != null)
            {
                _winSequence.Play(
                    _growth != null ? _growth.transform : null,
                    bossTf,
                    OnWinSequenceFinished
                );
                return;
            }

            ShowWinUiAndPause();
        }

        /// <summary>
        /// If a presentation is assigned, it runs instead of the win screen, and nothing here
        /// pauses time; the win screen and pause only come when there is no presentation.
        /// </summary>
        private void OnWinSequenceFinished()
        {
            if (_winPresentation != null)
            {
                _winPresentation.PlayWinPresentation();
                return;
            }

            ShowWinUiAndPause();
        }

        private void ShowWinUiAndPause()
        {
            if (_gameOverView != null)
            {
                _gameOverView.ShowWin();
            }

            Time.timeScale = 0f;
            SetGameplayEnabled(false);
            SetUiEnabled(true);
        }

        private void OnPlayerDied()
        {
            if (_state != GameState.Playing)
            {
                return;
            }

            // Setting Lose first makes a later boss death, or a second player death, do nothing.
            _state = GameState.Lose;

            if (_gameOverView != null)
            {
                _gameOverView.ShowLose();
            }

            Time.timeScale = 0f;
            SetGameplayEnabled(false);
            SetUiEnabled(true);
        }

        private void Restart()
        {
            if (_isReloading)
            {
                return;
            }

            _isReloading = true;

            // Time.timeScale is global and carries over into the reloaded scene, so it is set back
            // to 1 before loading.
            Time.timeScale = 1f;
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        /// <summary>
        /// Player and gameplay maps are always switched together; nothing happens when no asset is
        /// set.
        /// </summary>
        private void SetGameplayEnabled(bool enabled)
        {
            if (_actions == null)
            {
                return;
            }

            SetMapEnabled(_playerMapName, enabled, ref _loggedPlayerMapMissing);
            SetMapEnabled(_gameplayMapName, enabled, ref _loggedGameplayMapMissing);
        }

        private void SetUiEnabled(bool enabled)
        {
            if (_actions == null)
            {
                return;
            }

            SetMapEnabled(_uiMapName, enabled, ref _loggedUiMapMissing);
        }

        /// <summary>
        /// FindActionMap with false returns null instead of throwing; blank names are skipped, and
        /// a missing map warns once through the caller's flag.
        /// </summary>
        private void SetMapEnabled(string mapName, bool enabled, ref bool loggedMissing)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return;
            }

            var map = _actions.FindActionMap(mapName, false);
            if (map == null)
            {
                if (!loggedMissing)
                {
                    loggedMissing = true;
                    Debug.LogWarning($"GameController: ActionMap '{mapName}' not found in InputActionAsset.");
                }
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
        /// Unbind clears the service only if it still holds this same growth.
        /// </summary>
        private void OnDestroy()
        {
            if (_growth != null)
            {
                GrowthScaleService.Unbind(_growth);
            }
        }
    }
}
