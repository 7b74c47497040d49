/*
 * Keeps the heads-up display in step with the player's growth, health and weapon ammo by listening
 * to their change events instead of polling. Subscriptions are added in OnEnable and removed in
 * OnDisable. Growth and health are also pushed once on enable. Each handler skips any UI element
 * left unassigned, and the ammo fill is tinted from a gradient sampled at the ammo fraction.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Jam.ItGrows
{
    public sealed class HudView : MonoBehaviour
    {
        [Header("Growth")]
        [SerializeField] private PlayerGrowth _growth;
        [SerializeField] private TMP_Text _growthText;
        [SerializeField] private Image _growthFill;

        [Header("Health")]
        [SerializeField] private Health _playerHealth;
        [SerializeField] private Image _healthFill;

        [Header("Ammo")]
        [SerializeField] private WeaponController _weapon;
        [SerializeField] private TMP_Text _ammoText;
        [SerializeField] private Image _ammoFill;

        /// <summary>
        /// When the invert flag is set, the gradient is sampled at one minus the ammo fraction, so
        /// the colors run the other way; the fill amount is not affected.
        /// </summary>
        [Header("Ammo Color")]
        [SerializeField] private bool _invertAmmo01;
        [SerializeField] private Gradient _ammoGradient;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, which gives the
        /// gradient its red-yellow-green default.
        /// </summary>
        private void Reset()
        {
            _ammoGradient = CreateDefaultGreenYellowRed();
        }

        private void OnEnable()
        {
            if (_growth != null) _growth.GrowthChanged += OnGrowthChanged;
            if (_playerHealth != null) _playerHealth.Changed += OnHealthChanged;
            if (_weapon != null)
            {
                _weapon.AmmoChanged += OnAmmoChanged;
                _weapon.Ammo01Changed += OnAmmo01Changed;
            }

            // Without this initial push, the growth and health bars would show scene defaults
            // until the first change event.
            if (_growth != null) OnGrowthChanged(_growth.Growth01);
            if (_playerHealth != null) OnHealthChanged(_playerHealth.Current, _playerHealth.Max);
        }

        private void OnDisable()
        {
            if (_growth != null) _growth.GrowthChanged -= OnGrowthChanged;
            if (_playerHealth != null) _playerHealth.Changed -= OnHealthChanged;
            if (_weapon != null)
            {
                _weapon.AmmoChanged -= OnAmmoChanged;
                _weapon.Ammo01Changed -= OnAmmo01Changed;
            }
        }

        private void OnGrowthChanged(float growth01)
        {
            // Example: 0.456 gives RoundToInt(45.6) = 46 and the text "46%".
            int percent = Mathf.RoundToInt(growth01 * 100f);
            if (_growthText != null) _growthText.text = $"{percent}%";
            if (_growthFill != null) _growthFill.fillAmount = growth01;
        }

        private void OnHealthChanged(int current, int max)
        {
            // A max of zero or less shows an empty bar instead of dividing by zero; otherwise 30
            // of 120 gives a quarter fill.
            if (_healthFill != null) _healthFill.fillAmount = max <= 0 ? 0f : (float)current / max;
        }

        private void OnAmmoChanged(int current, int max)
        {
            if (_ammoText != null) _ammoText.text = $"{current} / {max}";
        }

        private void OnAmmo01Changed(float ammo01, int max)
        {
            if (_ammoFill == null) return;

            // Example: 0.25 gives a = 0.25, between red and yellow on the default gradient, or
            // 0.75 when inverted.
            float a = Mathf.Clamp01(_invertAmmo01 ? 1f - ammo01 : ammo01);
            _ammoFill.fillAmount = ammo01;
            _ammoFill.color = _ammoGradient.Evaluate(a);
        }

        /// <summary>
        /// Red at 0, yellow at 0.5 and green at 1, all fully opaque, so without inversion a full
        /// magazine shows green.
        /// </summary>
        private static Gradient CreateDefaultGreenYellowRed()
        {
            var g = new Gradient();
            g.SetKeys(
                new[]
                {
                    new GradientColorKey(Color.red, 0f),
                    new GradientColorKey(Color.yellow, 0.5f),
                    new GradientColorKey(Color.green, 1f),
                },
                new[]
                {
                    new GradientAlphaKey(1f, 0f),
                    new GradientAlphaKey(1f, 1f),
                }
            );
            return g;
        }
    }
}
