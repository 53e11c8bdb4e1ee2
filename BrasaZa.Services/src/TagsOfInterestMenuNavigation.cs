/*
 * Menu entry carrying an InternalTagsOfInterest object, named after its TagsOfInterest.Name and
 * typed as TagsOfInterest navigation.
 */
using BrasaZa.Toi;

namespace BrasaZa.Services
{
    public class TagsOfInterestMenuNavigation :
        MenuNavigation
    {
        private InternalTagsOfInterest _toi;

        public TagsOfInterestMenuNavigation(
            InternalTagsOfInterest toi,
            string navigationTarget)
            : base(toi.TagsOfInterest.Name, navigationTarget, NavigationType.TagsOfInterest)
        {
            _toi = toi;
        }

        public InternalTagsOfInterest InternalTagsOfInterest
        {
            get { return _toi; }
            set
            {
                // Swapping the object keeps the original display name, which was copied at
                // construction.
                _toi = value;
            }
        }
    }
}
