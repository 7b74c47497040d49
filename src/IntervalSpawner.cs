using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>
    /// Spawns one of its prefabs on a ring around the player every difficulty interval, keeping a
    /// capped number alive. Serves the enemy, medkit and mine spawners, which start disabled until
    /// their level unlock.
    /// </summary>
    [RequireComponent(typeof(SpawnerDifficultyTarget))]
    public sealed class IntervalSpawner : MonoBehaviour
    {
        [Header("Refs")]
        [SerializeField] private GameObject[] _prefabs;
        [SerializeField] private Transform _player;

        [Header("Spawn")]
        [SerializeField, Min(0)] private int _maxAlive = 10;

        [Header("Distance From Player")]
        [SerializeField, Min(0f)] private float _minDistance = 6f;
        [SerializeField, Min(0f)] private float _maxDistance = 10f;

        private SpawnerDifficultyTarget _difficulty;
        private float _timer;
        private int _alive;

        private void Awake()
        {
            _difficulty = GetComponent<SpawnerDifficultyTarget>();
        }

        private void Update()
        {
            if (_player == null || _prefabs == null || _prefabs.Length == 0) return;
            // The timer waits while the cap is reached, so a freed slot is refilled one interval
            // later.
            if (_alive >= _maxAlive) return;

            // Counted in Update, so the timer runs only while enabled and in scaled time.
            _timer += Time.deltaTime;
            float interval = _difficulty.Interval;
            if (_timer < interval) return;

            _timer -= interval;
            SpawnOne();
        }

        private void SpawnOne()
        {
            var prefab = _prefabs[Random.Range(0, _prefabs.Length)];
            if (prefab == null) return;

            var inst = Instantiate(prefab, GetSpawnPositionAroundPlayer(), Quaternion.identity);
            _alive++;

            // Decrement when destroyed
            inst.AddComponent<OnDestroyed>().Init(OnSpawnedDestroyed);

            // Enemies are handed the player as target; medkits and mines have neither component.
            var agent = inst.GetComponent<EnemyAgent>();
            if (agent != null) agent.SetTarget(_player);

            var chase = inst.GetComponent<EnemyChase>();
            if (chase != null) chase.SetTarget(_player);
        }

        private void OnSpawnedDestroyed()
        {
            // Floored at 0 so the count never goes negative.
            _alive = Mathf.Max(0, _alive - 1);
        }

        private Vector3 GetSpawnPositionAroundPlayer()
        {
            Vector2 dir = Random.insideUnitCircle;
            // Avoids normalizing a near-zero vector; the fallback direction is up.
            if (dir.sqrMagnitude < 0.0001f) dir = Vector2.up;
            dir.Normalize();

            // Position lies on a ring between the min and max distance from the player.
            float dist = Random.Range(_minDistance, _maxDistance);

            return (Vector2)_player.position + dir * dist;
        }

        private sealed class OnDestroyed : MonoBehaviour
        {
            private System.Action _onDestroyed;
            public void Init(System.Action onDestroyed) => _onDestroyed = onDestroyed;
            private void OnDestroy() => _onDestroyed?.Invoke();
        }
    }
}
