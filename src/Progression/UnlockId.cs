/*
 * Identifiers for unlockable scene features, used as keys in UnlockRegistry entries.
 */
namespace Jam.ItGrows.Progression
{
    public enum UnlockId
    {
        Weapon,
        EnemySpawner,
        MedkitSpawner,
        MineSpawner
    }
}
