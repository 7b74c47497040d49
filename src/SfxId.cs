/*
 * Sound effect identifiers; inserting values before None changes the integer value of every later
 * member.
 */
namespace Jam.ItGrows
{
    public enum SfxId
    {
        PickupGrowth,
        PickupHealth,
        Shoot,
        PlayerHit,
        MineBeep,
        Explosion,
        BossSpawn,
        BossAwaken,
        BossHit,
        Win,
        Lose,
        UiClick,
        LevelUp,
        СollapseBlip,
        None
    }
}
