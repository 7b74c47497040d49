/*
 * Chooses a direction from health. Above the panic fraction it presses in with a slight sideways
 * drift; at or below it, it backs away while strafing, with _repositionSide weighting the sideways
 * part.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    [RequireComponent(typeof(Health))]
    public sealed class EnemyCowardReposition : MonoBehaviour, IEnemyBehavior
    {
        [SerializeField, Range(0.05f, 0.95f)]
        private float _panicHp01 = 0.35f;

        [SerializeField]
        private float _repositionSide = 1f;

        private Health _health;

        private void Awake()
        {
            _health = GetComponent<Health>();
        }

        public Vector2 GetDesiredVelocity(Transform self, Transform target)
        {
            if (_health == null)
            {
                return Vector2.zero;
            }

            var to = (Vector2)(target.position - self.position);
            float dist = to.magnitude;
            var toDir = dist > 0.0001f ? to / dist : Vector2.zero;

            var side = new Vector2(-toDir.y, toDir.x);

            // With toDir (1,0) the side is (0,1). Panicking with _repositionSide 1 gives (-1,1),
            // normalised to about (-0.707,0.707), a 45° retreat. Otherwise it gives (1,0.35),
            // normalised to about (0.944,0.330), roughly 19° off straight on.
            if (_health.Health01 <= _panicHp01)
            {
                // “Escape + strafe”
                return (-toDir + side * _repositionSide).normalized;
            }

            // Normal: lightly wander/press in
            return (toDir + side * 0.35f).normalized;
        }
    }
}
