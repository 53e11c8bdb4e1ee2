/*
 * Two update channels; Stable, being first, is the default value 0.
 */
namespace BrasaZa.Wpf.Update.Models
{
    public enum UpdateChannelType
    {
        Stable,
        Preview
    }
}
