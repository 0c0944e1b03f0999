// FormUpdateFirmware imports TriVibeConfigurator.Models; the types it uses from there (ChipGeometry, Uaiib)
// are JaldaDor's, so the namespace holds nothing of its own.
namespace TriVibeConfigurator.Models
{
}
