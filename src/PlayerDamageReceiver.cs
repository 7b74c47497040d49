/*
 * Declares an empty component type with no fields or behavior.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class PlayerDamageReceiver : MonoBehaviour
    {
    }
}
