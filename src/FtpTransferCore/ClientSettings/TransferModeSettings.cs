using System;
using SettingsContract;

namespace FtpTransferCore.ClientSettings
{
    /// <summary>
    /// The transfer mode settings: the mode and the file extensions transferred in ASCII.
    /// </summary>
    [Serializable]
    public class TransferModeSettings : ISettings, ICloneable, IEquatable<ISettings>
    {
        #region Constructors

        public TransferModeSettings()
        {
            SetDefaults();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The transfer mode.
        /// </summary>
        public TransferModes TransferMode { get; set; }

        /// <summary>
        /// The file extensions transferred in ASCII in the Normal mode, separated by semicolons.
        /// </summary>
        public string FileExtensionsToTransferInAscii { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Set to defaults
        /// </summary>
        public void SetDefaults()
        {
            TransferMode = TransferModes.Normal;
            FileExtensionsToTransferInAscii = "txt;htm;html";
        }

        public object Clone()
        {
            return new TransferModeSettings { TransferMode = TransferMode, FileExtensionsToTransferInAscii = FileExtensionsToTransferInAscii };
        }

        public bool Equals(ISettings other)
        {
            var settings = other as TransferModeSettings;
            return settings != null && settings.TransferMode == TransferMode &&
                   string.Equals(settings.FileExtensionsToTransferInAscii, FileExtensionsToTransferInAscii);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ISettings);
        }

        public override int GetHashCode()
        {
            return ((int)TransferMode * 397) ^ (FileExtensionsToTransferInAscii != null ? FileExtensionsToTransferInAscii.GetHashCode() : 0);
        }

        #endregion
    }
}
