/*
 * Holds a group of connection and retry values (transfer channel count, retry count and delay,
 * response timeout and keepalive) that start from fixed defaults and can be copied and compared by
 * value. The constructor calls SetDefaults, so a new instance already holds those values before
 * any object initializer overwrites them. Clone, the two Equals overloads and GetHashCode all
 * cover the same seven properties. A property added later must be added to each of them, or copies
 * will stop comparing equal and hashes will no longer match equality.
 */
using System;
using FtpTransferCore.FtpComponentContract.Enums;
using SettingsContract;
using TransferProfiles;

namespace AfmDatabaseLayer
{
    /// <summary>
    /// Connection settings: Server
    /// </summary>
    [Serializable]
    public class GeneralConnectionSettings : ISettings, ICloneable, IEquatable<ISettings>
    {
        #region Properties

        /// <summary>
        /// The number of connections to use
        /// </summary>
        public NumberOfTransferChannels? NoOfTransferChannels { get; set; }

        /// <summary>
        /// Count a failed attempt for transfer of one file as 1.
        /// </summary>
        public short RetryCount { get; set; }

        /// <summary>
        /// Seconds/interval for each RetryCount.
        /// </summary>
        public short RetryDelay { get; set; }

        /// <summary>
        /// Response timeout
        /// </summary>
        public int ServerResponseTimeout { get; set; }

        /// <summary>
        /// Keepalive interval
        /// </summary>
        public int KeepAliveInterval { get; set; }

        /// <summary>
        /// Indicates the use of use keepalive
        /// </summary>
        public bool IsKeepAliveEnabled { get; set; }

        /// <summary>
        /// Command used to keep the connection alive.
        /// </summary>
        public KeepAliveCommands Command { get; set; }

        #endregion

        #region Constructor
        
        public GeneralConnectionSettings()
        {
            //Set to default value after initialization
            SetDefaults();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Set to defaults
        /// </summary>
        public void SetDefaults()
        {
            // Every property is overwritten here, so calling this on an existing instance discards
            // all customized values, not just unset ones.
            NoOfTransferChannels = NumberOfTransferChannels.Default;
            RetryCount = 3;
            RetryDelay = 30;
            KeepAliveInterval = 25;
            Command = KeepAliveCommands.NOOP;
            ServerResponseTimeout = 2;
            IsKeepAliveEnabled = true;
        }

        public object Clone()
        {
            // The constructor runs SetDefaults first, then the initializer replaces each of the
            // seven values with this instance's, so the copy compares equal to the source.
            return new GeneralConnectionSettings
                               {
                                   NoOfTransferChannels = NoOfTransferChannels,
                                   RetryCount = RetryCount,
                                   Command = Command,
                                   IsKeepAliveEnabled = IsKeepAliveEnabled,
                                   KeepAliveInterval = KeepAliveInterval,
                                   RetryDelay = RetryDelay,
                                   ServerResponseTimeout = ServerResponseTimeout,
                               };
        }

        public bool Equals(ISettings other)
        {
            // The as cast yields null for a null argument or for any other ISettings
            // implementation, and the typed overload then returns false; a derived instance passes
            // this cast, unlike the exact type check in Equals(object).
            return Equals(other as GeneralConnectionSettings);
        }

        public bool Equals(GeneralConnectionSettings other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // NoOfTransferChannels is nullable, so two nulls compare equal, while null against any
            // value compares unequal.
            return other.NoOfTransferChannels == NoOfTransferChannels &&
                   other.RetryCount == RetryCount &&
                   other.RetryDelay == RetryDelay &&
                   other.ServerResponseTimeout == ServerResponseTimeout &&
                   other.KeepAliveInterval == KeepAliveInterval &&
                   other.IsKeepAliveEnabled.Equals(IsKeepAliveEnabled) &&
                   other.Command == Command;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means a derived instance is never equal to a base instance
            // through this overload.
            if (obj.GetType() != typeof (GeneralConnectionSettings)) return false;
            return Equals((GeneralConnectionSettings) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null channel count hashes to 0, matching equality, which treats two nulls as
                // equal.
                int result = NoOfTransferChannels.GetHashCode();
                // Unchecked lets the multiplication wrap on overflow instead of throwing. For
                // example, with result 1 and RetryCount 3, (1 * 397) ^ 3 gives 397 ^ 3 = 398.
                result = (result * 397) ^ RetryCount.GetHashCode();
                result = (result * 397) ^ RetryDelay.GetHashCode();
                // The int values are mixed in directly, because an int's hash code is the value
                // itself.
                result = (result * 397) ^ ServerResponseTimeout;
                result = (result * 397) ^ KeepAliveInterval;
                result = (result * 397) ^ IsKeepAliveEnabled.GetHashCode();
                result = (result * 397) ^ Command.GetHashCode();
                return result;
            }
        }
        #endregion
    }
}
