/*
 * Kinds of navigation a MenuNavigation entry can stand for.
 */
namespace BrasaZa.Services
{
	public enum NavigationType
	{
		Showcase,
		Settings,
		DataSource,
		TagsOfInterest
	}
}
