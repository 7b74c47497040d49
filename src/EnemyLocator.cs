using System.Collections.Generic;
using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>
    /// Finds the live enemies: the active objects tagged "Enemy", the boss among them.
    /// </summary>
    public static class EnemyLocator
    {
        private const string EnemyTag = "Enemy";

        /// <summary>
        /// A fresh list each call, so callers may keep it while enemies are destroyed.
        /// </summary>
        public static List<Transform> Snapshot()
        {
            var objects = GameObject.FindGameObjectsWithTag(EnemyTag);
            var list = new List<Transform>(objects.Length);

            for (var i = 0; i < objects.Length; i++)
            {
                // Dying enemies stay tagged while their death effect plays; they are left out.
                if (objects[i] != null && (!objects[i].TryGetComponent<IDamageable>(out var damageable) || damageable.IsAlive))
                {
                    list.Add(objects[i].transform);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns null when there is no enemy.
        /// </summary>
        public static Transform FindClosest(Vector2 point)
        {
            var enemies = Snapshot();
            Transform closest = null;
            var bestSqrDistance = float.PositiveInfinity;

            for (var i = 0; i < enemies.Count; i++)
            {
                var sqrDistance = ((Vector2)enemies[i].position - point).sqrMagnitude;

                // On equal distance the earlier enemy is kept.
                if (sqrDistance < bestSqrDistance)
                {
                    bestSqrDistance = sqrDistance;
                    closest = enemies[i];
                }
            }

            return closest;
        }
    }
}
