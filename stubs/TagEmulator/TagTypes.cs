// Stand-in for the tag emulator's connection types (a device library, which no registry serves): the tag types the
// functional tests (BrasaZa.FunctionalTests) ask an emulator to present.
namespace TagEmulator.Connection.Types
{
    public enum TagTypes
    {
        Alien_9662,
        Alien_Higgs_3,
    }
}
