/*
 * Keeps nutrient pickups scattered around the player: an initial batch in Start, then random
 * spawns over time while the live count is below a cap. _alive rises on each spawn and falls
 * through a helper component whose OnDestroy reports back, so collected or removed pickups free
 * room. Each new pickup gets a sprite and value from a variant chosen by weights that depend on
 * the player's growth.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class NutrientSpawner : MonoBehaviour
    {
        [Header("Refs")]
        [SerializeField] private NutrientPickup _prefab;
        [SerializeField] private Transform _player;
        [SerializeField] private PlayerGrowth _growth;

        [Header("Variants (4 sprites)")]
        [SerializeField] private NutrientVariant[] _variants;

        [Header("Spawn")]
        [SerializeField, Min(0)] private int _initialCount = 15;
        [SerializeField, Min(0)] private int _maxAlive = 40;

        [Header("Distance From Player")]
        [SerializeField, Min(0f)] private float _minDistance = 2.5f;
        [SerializeField, Min(0f)] private float _maxDistance = 6f;

        [Header("Rate")]
        [SerializeField, Min(0f)] private float _spawnChancePerSecond = 0.9f;

        private int _alive;

        private void Start()
        {
            if (_prefab == null) { Debug.LogError("NutrientSpawner: Prefab reference is missing"); enabled = false; return; }
            if (_player == null) { Debug.LogError("NutrientSpawner: Player reference is missing"); enabled = false; return; }
            if (_growth == null)
                _growth = _player.GetComponent<PlayerGrowth>();
            if (_variants == null || _variants.Length == 0)
                Debug.LogWarning("NutrientSpawner: No variants set. Will spawn default prefab values.");


            // Swapping ensures Random.Range later gets the lower bound first.
            if (_maxDistance < _minDistance)
            {
                float tmp = _maxDistance;
                _maxDistance = _minDistance;
                _minDistance = tmp;
            }

            // SpawnOne checks the cap, so an initial count above _maxAlive stops at the cap.
            for (int i = 0; i < _initialCount; i++)
                SpawnOne();
        }

        private void Update()
        {
            if (_alive >= _maxAlive) return;

            // Turns a per-second rate into a per-frame chance independent of frame rate: rate 0.9
            // at a 1/60 s frame gives 1 - e^-0.015, about 0.0149.
            float p = 1f - Mathf.Exp(-_spawnChancePerSecond * Time.deltaTime);
            if (Random.value < p)
                SpawnOne();
        }

        private void SpawnOne()
        {
            if (_alive >= _maxAlive) return;

            Vector3 pos = GetSpawnPositionAroundPlayer();
            var inst = Instantiate(_prefab, pos, Quaternion.identity);
            _alive++;

            ApplyVariant(inst);

            // Decrement when destroyed
            inst.gameObject.AddComponent<OnDestroyed>().Init(() => OnSpawnedDestroyed());
        }

        private void OnSpawnedDestroyed()
        {
            // Floored at zero so the count cannot go negative.
            _alive = Mathf.Max(0, _alive - 1);
        }



        private void ApplyVariant(NutrientPickup inst)
        {
            if (inst == null) return;

            // With no variants or no growth source, the pickup keeps its prefab values.
            if (_variants == null || _variants.Length == 0 || _growth == null) return;

            float growth01 = Mathf.Clamp01(_growth.Growth01);

            int idx = PickVariantIndex(growth01);
            if (idx < 0) return;

            var v = _variants[idx];
            inst.Setup(v.Sprite, v.Value01);
        }

        /// <summary>
        /// Weighted roulette: with weights 1 and 3 (total 4), r = 2.5 leaves 1.5 after the first
        /// and -1.5 after the second, so index 1 is picked. Returns -1 when all weights are zero.
        /// </summary>
        private int PickVariantIndex(float growth01)
        {
            int n = _variants.Length;
            if (n == 0) return -1;

            float total = 0f;
            var weights = new float[n];

            for (int i = 0; i < n; i++)
            {
                float w = _variants[i].GetWeight(growth01);
                weights[i] = w;
                total += w;
            }

            if (total <= 0f) return -1;

            float r = Random.value * total;

            for (int i = 0; i < n; i++)
            {
                r -= weights[i];
                if (r <= 0f) return i;
            }

            // Reached only if rounding leaves r just above zero after all weights; the last
            // variant is then used.
            return n - 1;
        }


        private Vector3 GetSpawnPositionAroundPlayer()
        {
            // A random point in the unit circle becomes a direction; points near zero fall back to
            // straight up before normalizing.
            Vector2 dirV = Random.insideUnitCircle;
            if (dirV.sqrMagnitude < 0.0001f) dirV = Vector2.up;
            dirV.Normalize();

            float dist = Random.Range(_minDistance, _maxDistance);

            // The result has z = 0 whatever the player's z.
            return (Vector2)_player.position + dirV * dist;
        }




        [System.Serializable]
        private struct NutrientVariant
        {
            [SerializeField] private string _id;
            [SerializeField] private Sprite _sprite;
            [SerializeField, Range(0f, 1f)] private float _value01;

            [Header("Weight by PlayerGrowth.Growth01")]
            [SerializeField] private AnimationCurve _weightByGrowth01;

            public Sprite Sprite => _sprite;
            /// <summary>
            /// Passed to the pickup's Setup as its experience value.
            /// </summary>
            public float Value01 => _value01;

            public float GetWeight(float growth01)
            {
                // If no curve assigned: constant weight 1
                if (_weightByGrowth01 == null || _weightByGrowth01.length == 0)
                    return 1f;

                // Negative curve values count as zero weight.
                return Mathf.Max(0f, _weightByGrowth01.Evaluate(Mathf.Clamp01(growth01)));
            }
        }

        /// <summary>
        /// Attached to each spawned pickup to report its destruction to the spawner.
        /// </summary>
        private sealed class OnDestroyed : MonoBehaviour
        {
            private System.Action _onDestroyed;
            public void Init(System.Action onDestroyed) => _onDestroyed = onDestroyed;
            private void OnDestroy() => _onDestroyed?.Invoke();
        }
    }
}
