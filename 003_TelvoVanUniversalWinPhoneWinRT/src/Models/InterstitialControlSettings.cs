/*
 * Has the same members as ControlSettings but is a separate type for the full-screen control. Its
 * nullable members can stay unset.
 */
using System;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed class InterstitialControlSettings
    {
        // settings
        public Guid InstallationId { get; set; }
        public int? ClickedAdId { get; set; }
        public string ViewMode { get; set; }
        public string AdSize { get; set; }
        public bool? IsInstallationReported { get; set; }
        public string ControlVersion { get; set; }
    }
}
