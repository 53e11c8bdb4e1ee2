/*
 * Exposes one read-write flag that turns engineering mode on or off.
 */
namespace BrasaZa.Configuration.Interfaces
{
    public interface IEngineeringModeSettings
    {
        bool EngineeringModeEnabled { get; set; }
    }
}
