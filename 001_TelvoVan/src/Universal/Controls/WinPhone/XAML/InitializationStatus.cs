namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    /// <summary>
    /// Where TelvoVanClient.Initialize has got to. UNINITIALIZED is the same state as NOT_INITIALIZED.
    /// </summary>
    public enum InitializationStatus
    {
        NOT_INITIALIZED, IN_PROGRESS, INITIALIZED, UNINITIALIZED = NOT_INITIALIZED
    }
}
