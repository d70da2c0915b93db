/*
 * Lets shared code ask the platform for a per-device identifier through DependencyService.
 */
namespace NorviRia.Services
{
    public interface IDeviceInfoService
    {
        string GetUniqueIdentifier();
    }
}
