/*
 * Contract for remote transfer settings, holding an enable flag, a password and accessible paths,
 * cloneable and comparable with any ISettings.
 */
using System;
using System.Collections.Generic;
using SettingsContract;

namespace AfmDatabaseLayer
{
    public interface IRemoteTransferSettings : ISettings, ICloneable, IEquatable<ISettings>
    {
        bool IsToEnableRemoteTransfer { get; set; }
        string Password { get; set; }
        IList<string> AccessiblePaths { get; set; }
    }
}
