using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>
    /// Explosion effect left by a mine; removes itself once it has played.
    /// </summary>
    public sealed class ExplosionFx : MonoBehaviour
    {
        [SerializeField, Min(0f)] private float _lifetime = 1f;

        private void Awake()
        {
            Destroy(gameObject, _lifetime);
        }
    }
}
