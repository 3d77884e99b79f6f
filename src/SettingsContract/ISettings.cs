namespace SettingsContract
{
    /// <summary>
    /// The contract of every settings class.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Sets every setting to its default value.
        /// </summary>
        void SetDefaults();
    }
}
