/*
 * Serializable record of the main window's state, size and location. Equality is by value over
 * those three properties and accepts any IApplicationState. A new instance starts maximized, with
 * size and location left at their zero defaults.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows;

namespace AfmDatabaseLayer
{
    [Serializable]
    internal sealed class ApplicationState : IApplicationState
    {
        #region Public Instance Properties

        public WindowState MainWindowState { get; set; }
        public System.Drawing.Size MainWindowSize { get; set; }
        public System.Drawing.Point MainWindowLocation { get; set; }

        #endregion

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ApplicationState()
        {
            SetDefaults();
        }

        #endregion

        #region Public Instance Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            var other = obj as IApplicationState;
            // The cast to the interface lets an instance compare equal to another
            // IApplicationState implementation with the same three values.
            return other != null && other.MainWindowState == MainWindowState && other.MainWindowSize == MainWindowSize && other.MainWindowLocation == MainWindowLocation;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // The XOR of the three field hashes stays consistent with Equals, because equal
            // objects have equal fields.
            return MainWindowState.GetHashCode() ^ MainWindowSize.GetHashCode() ^ MainWindowLocation.GetHashCode();
        }

        #endregion

        #region Private Instance Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDefaults()
        {
            // Only the state is set here. MainWindowSize and MainWindowLocation remain (0,0).
            MainWindowState = WindowState.Maximized;
        }

        #endregion
    }
}
