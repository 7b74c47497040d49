/*
 * Displays the growth level as text and level progress as a fill bar whose color moves from green
 * through yellow to red. It subscribes on enable and pulls the current values at once, so the HUD
 * is correct before any event fires.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Jam.ItGrows
{
    public sealed class GrowthLevelHud : MonoBehaviour
    {
        [Header("Refs")]
        [SerializeField] private PlayerGrowth _growth;

        [Header("UI")]
        [SerializeField] private TMP_Text _levelText;
        [SerializeField] private Image _progressFill;

        [Header("Colors")]
        [SerializeField] private Color _lowColor  = new Color(0.2f, 1f, 0.3f); // green
        [SerializeField] private Color _midColor  = new Color(1f, 0.9f, 0.2f); // yellow
        [SerializeField] private Color _highColor = new Color(1f, 0.3f, 0.2f); // red

        private void OnEnable()
        {
            if (_growth == null)
            {
                return;
            }

            _growth.LevelChanged += OnLevelChanged;
            _growth.LevelProgressChanged += OnLevelProgressChanged;
            ApplyAll();
        }

        private void OnDisable()
        {
            if (_growth == null)
            {
                return;
            }

            _growth.LevelChanged -= OnLevelChanged;
            _growth.LevelProgressChanged -= OnLevelProgressChanged;
        }

        /// <summary>
        /// Only called from OnEnable after _growth has been checked for null.
        /// </summary>
        private void ApplyAll()
        {
            OnLevelChanged(_growth.Level);
            OnLevelProgressChanged(_growth.LevelProgress01);
        }

        private void OnLevelChanged(int level)
        {
            if (_levelText != null)
            {
                _levelText.text = $"Уровень {level}";
            }
        }

        /// <summary>
        /// Progress is clamped and then split into two blends. For example, 0.25 gives the color
        /// halfway from green to yellow, 0.75 gives (0.75 - 0.5) / 0.5 = 0.5, halfway from yellow
        /// to red, and exactly 0.5 gives pure yellow.
        /// </summary>
        private void OnLevelProgressChanged(float progress01)
        {
            if (_progressFill == null)
            {
                return;
            }

            progress01 = Mathf.Clamp01(progress01);

            _progressFill.fillAmount = progress01;

            // green -> yellow -> red
            if (progress01 < 0.5f)
            {
                _progressFill.color = Color.Lerp(_lowColor, _midColor, progress01 / 0.5f);
            }
            else
            {
                _progressFill.color = Color.Lerp(_midColor, _highColor, (progress01 - 0.5f) / 0.5f);
            }
        }
    }
}
