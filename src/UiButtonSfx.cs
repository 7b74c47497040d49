/*
 * Plays a configured SFX through the global AudioManager each time the attached button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jam.ItGrows
{
    /// <summary>Add to Button. Plays SFX on click via AudioManager.</summary>
    [RequireComponent(typeof(Button))]
    public sealed class UiButtonSfx : MonoBehaviour
    {
        [SerializeField] private SfxId _clickSfx = SfxId.UiClick;

        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
            // The listener is added in Awake and removed in OnDestroy, tying it to this
            // component's lifetime.
            _button.onClick.AddListener(Play);
        }

        private void OnDestroy()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(Play);
            }
        }

        private void Play()
        {
            var manager = AudioManager.Instance;
            // Clicks make no sound when no manager exists in the running game.
            if (manager == null)
            {
                return;
            }

            manager.PlaySfx(_clickSfx);
        }
    }
}
