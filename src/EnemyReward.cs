using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>
    /// Raises this enemy's kill reward when its Health dies; GameController applies it.
    /// </summary>
    [RequireComponent(typeof(Health))]
    public sealed class EnemyReward : MonoBehaviour
    {
        [Header("Reward")]
        [SerializeField, Min(0)] private int _heal = 5;
        [SerializeField, Min(0f)] private float _xp = 10f;

        private Health _health;

        private void Awake()
        {
            _health = GetComponent<Health>();
            // Subscribed from Awake to OnDestroy, so the reward is still raised after the death
            // handler disables the enemy's behaviours.
            _health.Died += OnDied;
        }

        private void OnDestroy()
        {
            if (_health != null) _health.Died -= OnDied;
        }

        private void OnDied()
        {
            EnemyKilledEvents.Raise(new EnemyKilledEvents.Reward(_heal, _xp));
        }
    }
}
