/*
 * Outcome of a tag operation, as carried by TagOperationResult.StatusCode.
 */
namespace BrasaZa.TagMemory.Enums
{
    public enum TagOperationStatusCode
    {
        Success,
        Error
    }
}
