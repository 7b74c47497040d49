/*
 * Shows an arrow at the screen edge pointing at the boss while the boss is outside the camera
 * view. Bind supplies the boss and the player. Each Update tests the boss's viewport position,
 * places and rotates the arrow on an ellipse inset from the canvas edges, pulses its scale, shakes
 * and tints it from yellow to red as the player nears the boss, and fades the canvas group in.
 * When the boss is on screen or a reference is missing, it fades out and restores scale and base
 * position. Fades and effects use unscaled time, so they keep running when Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jam.ItGrows
{
    public sealed class BossSpawnIndicatorController : MonoBehaviour
    {
        [Header("Refs")]
        [SerializeField] private RectTransform _canvasRect;
        [SerializeField] private RectTransform _indicator;     // стрелка
        [SerializeField] private CanvasGroup _canvasGroup;     // fade
        [SerializeField] private Image _image;                 // цвет
        [SerializeField] private Camera _camera;

        [Header("Edge")]
        [SerializeField] private float _edgePadding = 40f;     // px от края
        /// <summary>
        /// Viewport fraction treated as off screen. With 0.02, a boss within 2% of any edge already
        /// counts as off screen.
        /// </summary>
        [SerializeField] private float _viewportMargin = 0.02f; // когда считать “не на экране”

        [Header("Fade")]
        [SerializeField] private float _fadeInSpeed = 10f;
        [SerializeField] private float _fadeOutSpeed = 12f;

        [Header("Pulse")]
        [SerializeField] private float _pulseSpeed = 5.5f;
        [SerializeField] private float _pulseScaleAmp = 0.08f;

        [Header("Threat Feedback")]
        [SerializeField] private float _nearDistance = 6f;     // на этом расстоянии максимум угрозы
        [SerializeField] private float _farDistance = 20f;     // дальше слабее
        [SerializeField] private float _jitterMax = 6f;        // тряска в пикселях
        [SerializeField] private Color _farColor = new Color(1f, 1f, 0.2f); // жёлтый
        [SerializeField] private Color _midColor = new Color(1f, 0.5f, 0.1f); // оранжевый
        [SerializeField] private Color _nearColor = new Color(1f, 0.1f, 0.1f); // красный

        private Transform _boss;
        private Transform _player;

        private bool _shouldBeVisible;
        private Vector2 _basePos;

        public void Bind(Transform boss, Transform player)
        {
            _boss = boss;
            _player = player;
            _shouldBeVisible = false;
            // Alpha snaps to zero so a rebind never shows a stale arrow, and Update then fades the
            // arrow in if needed.
            SetAlphaImmediate(0f);
        }

        public void Clear()
        {
            _boss = null;
            _player = null;
            _shouldBeVisible = false;
            SetAlphaImmediate(0f);
        }

        private void Awake()
        {
            if (_camera == null) _camera = Camera.main;

            // Without the arrow or the canvas rect, the component disables itself, because every
            // later step writes to the arrow.
            if (_indicator == null || _canvasRect == null)
            {
                Debug.LogError("BossSpawnIndicatorController: Missing canvas refs");
                enabled = false;
                return;
            }

            if (_canvasGroup == null)
                _canvasGroup = _indicator.GetComponent<CanvasGroup>();
            // A CanvasGroup is added if none exists, so FadeTo and SetAlphaImmediate always have a
            // group to write to.
            if (_canvasGroup == null)
                _canvasGroup = _indicator.gameObject.AddComponent<CanvasGroup>();

            if (_image == null)
                _image = _indicator.GetComponent<Image>();

            SetAlphaImmediate(0f);
        }

        private void Update()
        {
            if (_boss == null || _player == null || _camera == null)
            {
                FadeTo(0f, _fadeOutSpeed);
                ResetVisuals();
                return;
            }

            _shouldBeVisible = IsBossOffscreen(_boss.position);

            if (_shouldBeVisible)
            {
                UpdateBasePosition();
                ApplyPulse();
                ApplyJitterAndColor();
                FadeTo(1f, _fadeInSpeed);
            }
            else
            {
                FadeTo(0f, _fadeOutSpeed);
                ResetVisuals();
            }
        }

        private bool IsBossOffscreen(Vector3 bossWorldPos)
        {
            Vector3 vp = _camera.WorldToViewportPoint(bossWorldPos);

            // A negative z means the boss is behind the camera, which counts as off screen.
            if (vp.z < 0f) return true;

            float m = _viewportMargin;
            return vp.x < m || vp.x > 1f - m || vp.y < m || vp.y > 1f - m;
        }

        private void UpdateBasePosition()
        {
            Vector3 vp = _camera.WorldToViewportPoint(_boss.position);

            Vector2 dir = new Vector2(vp.x - 0.5f, vp.y - 0.5f);
            // A boss exactly at the viewport centre would give a zero vector, so the arrow points
            // up instead of normalizing it.
            if (dir.sqrMagnitude < 0.0001f)
                dir = Vector2.up;

            dir.Normalize();

            Vector2 half = _canvasRect.rect.size * 0.5f;

            // For a 1920x1080 canvas with 40 px padding, half is (960, 540). A boss straight to
            // the right puts the arrow at (920, 0), and one straight up puts it at (0, 500).
            _basePos = new Vector2(
                dir.x * (half.x - _edgePadding),
                dir.y * (half.y - _edgePadding)
            );

            _indicator.anchoredPosition = _basePos;

            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // The -90 offset makes zero rotation correspond to the up direction. A boss to the
            // right gives -90, and one above gives 0.
            _indicator.localRotation = Quaternion.Euler(0f, 0f, angle - 90f);
        }

        private void ApplyPulse()
        {
            float t = Time.unscaledTime * _pulseSpeed;
            // Scale oscillates between 1 - amp and 1 + amp, which is 0.92 to 1.08 with the
            // defaults.
            float s = 1f + Mathf.Sin(t) * _pulseScaleAmp;
            _indicator.localScale = new Vector3(s, s, 1f);
        }

        private void ApplyJitterAndColor()
        {
            float dist = Vector2.Distance(_boss.position, _player.position);

            // 0 = далеко, 1 = близко
            float threat01 = Mathf.InverseLerp(_farDistance, _nearDistance, dist);

            // тряска
            float j = threat01 * _jitterMax;
            // Two Perlin samples on separate axes give a smooth offset of roughly -0.5 to 0.5 per
            // axis, scaled to about _jitterMax pixels of spread at full threat.
            Vector2 offset = new Vector2(
                (Mathf.PerlinNoise(Time.unscaledTime * 8f, 0f) - 0.5f),
                (Mathf.PerlinNoise(0f, Time.unscaledTime * 8f) - 0.5f)
            ) * j;

            _indicator.anchoredPosition = _basePos + offset;

            // цвет
            if (_image != null)
            {
                // A two-stage blend: threat 0.25 is halfway from the far to the mid colour, and
                // 0.75 is halfway from the mid to the near colour.
                Color c = threat01 < 0.5f
                    ? Color.Lerp(_farColor, _midColor, threat01 * 2f)
                    : Color.Lerp(_midColor, _nearColor, (threat01 - 0.5f) * 2f);

                _image.color = c;
            }
        }

        private void ResetVisuals()
        {
            _indicator.localScale = Vector3.one;
            // _basePos keeps the last placed position, so the arrow fades out where it last stood,
            // without jitter.
            _indicator.anchoredPosition = _basePos;
        }

        private void FadeTo(float target, float speed)
        {
            float a = _canvasGroup.alpha;
            // A fade-in speed of 10 moves alpha by 10 per second, so going from 0 to 1 takes about
            // 0.1 s.
            _canvasGroup.alpha = Mathf.MoveTowards(a, target, speed * Time.unscaledDeltaTime);
        }

        private void SetAlphaImmediate(float value)
        {
            _canvasGroup.alpha = value;
            _indicator.localScale = Vector3.one;
        }
    }
}
