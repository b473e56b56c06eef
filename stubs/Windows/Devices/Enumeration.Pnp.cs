// Stands in for Windows.Devices.Enumeration.Pnp (WinRT): device enumeration, which finds no device here.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Devices.Enumeration.Pnp
{
    public enum PnpObjectType { Device = 3 }

    public sealed class PnpObject
    {
        public IReadOnlyDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        /// <summary>
        /// This stub always yields an empty list and ignores every argument, unlike WinRT, which
        /// returns the matching devices.
        /// </summary>
        public static IAsyncOperation<IReadOnlyList<PnpObject>> FindAllAsync(PnpObjectType type, IEnumerable<string> requestedProperties, string aqsFilter) =>
            Task.FromResult<IReadOnlyList<PnpObject>>(new PnpObject[0]).AsAsyncOperation();
    }
}
