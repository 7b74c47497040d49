using System;

namespace Jam.ItGrows
{
    /// <summary>
    /// Global channel for kill rewards, so enemies need no reference to the game controller.
    /// </summary>
    public static class EnemyKilledEvents
    {
        public static event Action<Reward> Raised;

        public static void Raise(Reward reward)
        {
            Raised?.Invoke(reward);
        }

        public struct Reward
        {
            public int Heal;
            public float Xp;

            public Reward(int heal, float xp)
            {
                Heal = heal;
                Xp = xp;
            }
        }
    }
}
