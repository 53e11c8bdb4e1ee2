/*
 * Declares the user-facing operations on tags of interest: import, export, delete, and applying an
 * enabled-state change.
 */
namespace BrasaZa.Toi.Wpf.Interfaces
{
    public interface IToiUIManager
    {
        void Import();
        void Export(InternalTagsOfInterest tagsOfInterest);
        void Delete(InternalTagsOfInterest internalTagsOfInterest);
        void TagsOfInterestEnabled(InternalTagsOfInterest tagsOfInterest);
    }
}
