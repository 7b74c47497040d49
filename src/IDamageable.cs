/*
 * Contract for anything that reports being alive and accepts integer damage.
 */
namespace Jam.ItGrows
{
    public interface IDamageable
    {
        bool IsAlive { get; }
        void TakeDamage(int amount);
    }
}
