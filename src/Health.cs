/*
 * Holds integer health with a maximum of at least 1. Changed reports (current, max) after each
 * change that takes effect, and Died fires when damage brings health to 0. A dead object ignores
 * Heal and TakeDamage until SetMax or ResetToFull revives it.
 */
using System;
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class Health : MonoBehaviour, IDamageable, IHealthReadable
    {
        [SerializeField] private int _max = 100;

        public event Action<int, int> Changed;
        public event Action Died;

        public int Current { get; private set; }
        public int Max => _max;
        public bool IsAlive => !_isDead;
        public bool IsFull => Current >= _max;

        /// <summary>
        /// Max is at least 1 after Awake; the guard covers reads made before that.
        /// </summary>
        public float Health01
        {
            get
            {
                if (_max <= 0)
                {
                    return 0f;
                }

                return Mathf.Clamp01((float)Current / _max);
            }
        }

        private bool _isDead;

        private void Awake()
        {
            // Changed raised here reaches only handlers attached before Awake runs.
            _max = Mathf.Max(1, _max);
            Current = _max;
            _isDead = false;
            Changed?.Invoke(Current, _max);
        }

        /// <summary>
        /// Always revives. With fill false the current value is capped at the new maximum; for
        /// example, 80 with a new maximum of 50 becomes 50.
        /// </summary>
        public void SetMax(int max, bool fill = true)
        {
            max = Mathf.Max(1, max);
            _max = max;

            if (fill)
            {
                Current = _max;
            }
            else
            {
                Current = Mathf.Min(Current, _max);
            }

            _isDead = false;
            Changed?.Invoke(Current, _max);
        }

        /// <summary>
        /// Negative amounts count as zero, and Changed fires only if the value moved, so healing at
        /// full raises nothing.
        /// </summary>
        public void Heal(int amount)
        {
            if (_isDead)
            {
                return;
            }

            amount = Mathf.Max(0, amount);
            if (amount == 0)
            {
                return;
            }

            var before = Current;
            Current = Mathf.Min(_max, Current + amount);

            if (Current != before)
            {
                Changed?.Invoke(Current, _max);
            }
        }

        public void ResetToFull()
        {
            _isDead = false;
            Current = _max;
            Changed?.Invoke(Current, _max);
        }

        /// <summary>
        /// For example, 10 health taking 25 damage goes to 0, raises Changed and then Died; later
        /// damage is ignored.
        /// </summary>
        public void TakeDamage(int amount)
        {
            if (_isDead)
            {
                return;
            }

            amount = Mathf.Max(0, amount);
            if (amount == 0)
            {
                return;
            }

            Current = Mathf.Max(0, Current - amount);

            Changed?.Invoke(Current, _max);

            if (Current == 0)
            {
                _isDead = true;
                Died?.Invoke();
            }
        }
    }
}
