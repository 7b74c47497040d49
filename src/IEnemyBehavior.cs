/*
 * Contract for steering logic that returns a desired 2D velocity toward a target transform.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    public interface IEnemyBehavior
    {
        Vector2 GetDesiredVelocity(Transform self, Transform target);
    }
}
