/*
 * Declares opening maps for an address or coordinates, also handing back the built Uri through an
 * out parameter.
 */
using System;
using System.Threading.Tasks;

namespace EllaRen.Services.Maps
{
    public enum NavigationSoftware
    {
        Apple,
        Google,
        Waze
    }

    public interface IMapsService
    {
        Task OpenMapsAsync(string addressQuery, bool useCoordinates, out Uri uri);
    }
}
