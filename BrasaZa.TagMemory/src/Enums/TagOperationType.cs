/*
 * Chooses whether StartAsync launches a read or a write operation.
 */
namespace BrasaZa.TagMemory.Enums
{
    public enum TagOperationType
    {
        Read,
        Write
    }
}
