/*
 * Event data carrying the profile's GUID as a string. It is stored as given in the constructor and
 * read-only afterwards.
 */
using System;
using System.Runtime.CompilerServices;

namespace AfmDatabaseLayer
{
    public class ProfileEventArgs : EventArgs
    {
        #region Public Instance Properties

        public String ProfileGuid { get; private set; }

        #endregion

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProfileEventArgs(String profileGuid)
        {
            ProfileGuid = profileGuid;
        }

        #endregion
    }
}
