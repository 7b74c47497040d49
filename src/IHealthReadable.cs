/*
 * Read-only health contract: a float health value and whether health is currently full.
 */
namespace Jam.ItGrows
{
    public interface IHealthReadable
    {
        float Health01 { get; }
        bool IsFull { get; }
    }
}
