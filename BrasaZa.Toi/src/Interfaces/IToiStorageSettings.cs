/*
 * Folder and file extension used for stored tag list files.
 */
namespace BrasaZa.Toi.Interfaces
{
    public interface IToiStorageSettings
    {
        string ToiStorageLocation { get; }

        string ToiFileExtension { get; }
    }
}
