/*
 * Defines the FTP Manager Lite 1.x application settings and main window state as read-only
 * interfaces, with serializable classes that have setters behind them. Fml1XImporter reads stored
 * bytes back as IApplicationSettings through the BinaryFormatter, which needs these classes to be
 * marked [Serializable].
 */
using System;
using System.Drawing;
using System.Windows;
using DSUtilities.Controls.Themes;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace OldDataImporter.Fml1XAndOlderDataImporter
{
    /// <summary>
    /// The application settings of FTP Manager Lite 1.x.
    /// </summary>
    public interface IApplicationSettings
    {
        IApplicationState ApplicationState { get; }
        ControlsTheme ApplicationTheme { get; }
        string BackupFolderLocation { get; }
        ApplicationLanguage Language { get; }
        bool LaunchOnWindowsStart { get; }
        string TemproryWorkingFolderPath { get; }
        bool ShowPassword { get; }
        bool ResetMessages { get; }
        string SelectedProfileGuid { get; }
    }

    /// <summary>
    /// The main window state of FTP Manager Lite 1.x.
    /// </summary>
    public interface IApplicationState
    {
        Point MainWindowLocation { get; }
        Size MainWindowSize { get; }
        WindowState MainWindowState { get; }
    }

    /// <summary>
    /// The languages of FTP Manager Lite 1.x.
    /// </summary>
    public enum ApplicationLanguage
    {
        /// <summary>
        /// Members are numbered from 0 in this order, English = 0 through Italiano = 5; reordering
        /// them changes the language that a stored number reads back as.
        /// </summary>
        English,
        Deutsch,
        Francais,
        Espanol,
        Portugues,
        Italiano
    }

    [Serializable]
    public class ApplicationSettings : IApplicationSettings
    {
        /// <summary>
        /// Typed by its interface, so the serialized graph carries the runtime class, which must
        /// also be serializable, as ApplicationState is.
        /// </summary>
        public IApplicationState ApplicationState { get; set; }
        public ControlsTheme ApplicationTheme { get; set; }
        public string BackupFolderLocation { get; set; }
        public ApplicationLanguage Language { get; set; }
        public bool LaunchOnWindowsStart { get; set; }
        /// <summary>
        /// The serialized field names come from these property names, so renaming one breaks
        /// reading stored data.
        /// </summary>
        public string TemproryWorkingFolderPath { get; set; }
        public bool ShowPassword { get; set; }
        public bool ResetMessages { get; set; }
        public string SelectedProfileGuid { get; set; }
    }

    [Serializable]
    public class ApplicationState : IApplicationState
    {
        public Point MainWindowLocation { get; set; }
        public Size MainWindowSize { get; set; }
        public WindowState MainWindowState { get; set; }
    }
}
