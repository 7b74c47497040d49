/*
 * Shows a UI fill bar for one Health. Bind subscribes to Changed, reveals the root and draws the
 * current value at once, while Hide unsubscribes and hides the root.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jam.ItGrows
{
    public sealed class BossHealthView : MonoBehaviour
    {
        [SerializeField] private GameObject _root;
        [SerializeField] private Image _fill;

        private Health _health;

        public void Bind(Health health)
        {
            // Unbinding first drops the handler from any Health bound earlier, so rebinding never
            // leaves two subscriptions.
            Unbind();

            _health = health;
            if (_health != null)
                _health.Changed += OnChanged;

            Show();

            if (_health != null)
                OnChanged(_health.Current, _health.Max);
            else
                OnChanged(0, 1);
        }

        public void Hide()
        {
            Unbind();
            if (_root != null)
                _root.SetActive(false);
        }

        private void Show()
        {
            if (_root != null)
                _root.SetActive(true);
        }

        private void Unbind()
        {
            if (_health != null)
                _health.Changed -= OnChanged;

            _health = null;
        }

        private void OnChanged(int current, int max)
        {
            if (_fill == null) return;
            // A zero or negative max gives an empty bar instead of a division by zero. For
            // example, 30 of 120 fills 0.25.
            _fill.fillAmount = max <= 0 ? 0f : (float)current / max;
        }
    }
}
