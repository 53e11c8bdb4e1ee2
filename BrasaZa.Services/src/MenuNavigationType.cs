/*
 * Two categories of menu entry: showcase views and settings.
 */
namespace BrasaZa.Services
{
    public enum MenuNavigationType
    {
        Showcase,
        Setting
    }
}
