/*
 * Holds one global reference to the current boss transform, set by SetBoss and reset to null by
 * Clear.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    public static class BossRegistry
    {
        public static Transform BossTransform { get; private set; }

        public static void SetBoss(Transform boss) => BossTransform = boss;
        public static void Clear() => BossTransform = null;
    }
}
