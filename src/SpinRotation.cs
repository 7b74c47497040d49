using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>
    /// Turns its transform about Z at a fixed speed while enabled.
    /// </summary>
    public sealed class SpinRotation : MonoBehaviour
    {
        [Header("Rotation")]
        [SerializeField] private float _degreesPerSecond = 90f;

        private void Update()
        {
            // Unscaled time, since the difficulty menu runs at timeScale 0.
            transform.Rotate(0f, 0f, _degreesPerSecond * Time.unscaledDeltaTime);
        }
    }
}
