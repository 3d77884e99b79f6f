/*
 * Lazily created singleton holding the application settings in memory. On first access it loads
 * them from DatabaseLayer.Instance, or uses a new ApplicationSettings when the database returns
 * none. Both update methods replace the in-memory settings and write them back through the same
 * data layer. Only UpdateApplicationSettings raises ApplicationSettingsUpdated afterwards.
 */
using DsServiceController;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace AfmDatabaseLayer
{
    public sealed class ApplicationSettingsManager
    {
        #region Private Static Fields

        /// <summary>
        /// Lazy's default thread-safety mode runs the private constructor at most once, even under
        /// concurrent first reads of Instance.
        /// </summary>
        private static readonly Lazy<ApplicationSettingsManager> instance;
        /// <summary>
        /// This field is static but assigned in the instance constructor, so it is set only once
        /// Instance has been read. The update methods depend on that having happened.
        /// </summary>
        private static IDatabaseLayer dataAccessLayer;

        #endregion

        #region Public Events

        public event EventHandler ApplicationSettingsUpdated;

        #endregion

        #region Public Class Properties

        public static ApplicationSettingsManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return instance.Value;
            }
        }

        #endregion

        #region Private Class Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ApplicationSettingsManager()
        {
            instance = new Lazy<ApplicationSettingsManager>(() => new ApplicationSettingsManager());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ApplicationSettingsManager()
        {
            dataAccessLayer = DatabaseLayer.Instance;
            // The null fallback means ApplicationSettings is never null right after construction.
            ApplicationSettings = dataAccessLayer.GetApplicationSettings() ?? new ApplicationSettings();
        }

        #endregion

        #region Public Instance Properties

        public IApplicationSettings ApplicationSettings { get; private set; }

        #endregion

        #region Private Instance Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnApplicationSettingsUpdated()
        {
            // The null-conditional call skips raising the event when nothing is subscribed.
            ApplicationSettingsUpdated?.Invoke(this, new EventArgs());
        }

        #endregion

        #region Public Instance Methods

        /// <summary>
        /// Method to update the application settings if new settings are sent.
        /// This method will also notify the desktop application of the updated settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateApplicationSettings(IApplicationSettings applicationSettings)
        {
            // The in-memory value is replaced before persisting. If UpdateAppSettings throws, the
            // manager keeps the new settings but the event is not raised.
            ApplicationSettings = applicationSettings;
            dataAccessLayer.UpdateAppSettings(ApplicationSettings);
            OnApplicationSettingsUpdated();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateApplicationSettingsOnApplicationClosed(IApplicationSettings applicationSettings)
        {
            // This persists exactly like UpdateApplicationSettings but raises no event.
            ApplicationSettings = applicationSettings;
            dataAccessLayer.UpdateAppSettings(ApplicationSettings);
        }

        #endregion
    }
}
