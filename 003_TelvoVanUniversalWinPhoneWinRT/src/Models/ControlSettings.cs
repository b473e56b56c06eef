/*
 * Holds per-installation state for the banner control. The nullable members can stay unset, so an
 * unknown value is kept apart from false or zero.
 */
using System;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed class ControlSettings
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
