namespace AfmDatabaseLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;
    using System.Text;

    using SettingsContract;

    /// <summary>
    /// The remote transfer settings.
    /// </summary>
    [Serializable]
    public class RemoteTransferSettings : IRemoteTransferSettings, ISettings, ICloneable, IEquatable<ISettings>, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteTransferSettings"/> class.
        /// </summary>
        public RemoteTransferSettings()
        {
            // Every new instance starts with remote transfer enabled, a fresh random password and
            // the user's Personal folder as the only accessible path.
            SetDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteTransferSettings"/> class.
        /// </summary>
        /// <param name="serializationInfo">
        /// The serialization info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        private RemoteTransferSettings(SerializationInfo serializationInfo, StreamingContext context)
        {
            // Defaults are set first, and the three values read below then replace all of them, so
            // every key written by GetObjectData must be in the stream.
            SetDefaults();

            if (serializationInfo == null)
            {
                throw new ArgumentNullException("serializationInfo");
            }

            // These key names must stay identical to the ones written in GetObjectData, or
            // deserialization fails.
            IsToEnableRemoteTransfer = serializationInfo.GetBoolean("IsToEnableRemoteTransfer");
            Password = serializationInfo.GetString("Password");
            AccessiblePaths = (IList<string>)serializationInfo.GetValue("AccessiblePaths", typeof(IList<string>));
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is to enable remote transfer.
        /// </summary>
        public bool IsToEnableRemoteTransfer { get; set; }

        /// <summary>
        /// Gets or sets the accessible paths.
        /// </summary>
        public IList<string> AccessiblePaths { get; set; }

        /// <summary>
        /// The set defaults.
        /// </summary>
        public void SetDefaults()
        {
            IsToEnableRemoteTransfer = true;
            Password = GetDefaultPassword();
            AccessiblePaths = GetAccessiblePaths();
        }

        #region Methods
        /// <summary>
        /// The get default password.
        /// </summary>
        /// <returns>
        /// The System.String.
        /// </returns>
        private static string GetDefaultPassword()
        {
            // Draw 10 chars from a cryptographic random source, so that the password can't be worked out from the machine name.
            const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789@-";
            var randomBytes = new byte[10];
            using (var random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(randomBytes);
            }

            var pwd = new StringBuilder();
            foreach (var randomByte in randomBytes)
            {
                // Characters holds 64 symbols and 256 byte values divide evenly by 64, so each
                // symbol is picked with the same chance of 4 in 256.
                pwd.Append(Characters[randomByte % Characters.Length]);
            }

            return pwd.ToString();
        }

        /// <summary>
        /// The get accessible paths.
        /// </summary>
        /// <returns>
        /// The System.Collections.Generic.IList`1[T -&gt; System.String].
        /// </returns>
        private static IList<string> GetAccessiblePaths()
        {
            List<string> accessiblePathsList = new List<string>();
            accessiblePathsList.Add(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            return accessiblePathsList;
        }

        /// <summary>
        /// The clone.
        /// </summary>
        /// <returns>
        /// The System.Object.
        /// </returns>
        public object Clone()
        {
            // The constructor generates its own defaults, which are all overwritten below.
            var remoteTransSettings = new RemoteTransferSettings();
            remoteTransSettings.IsToEnableRemoteTransfer = IsToEnableRemoteTransfer;
            remoteTransSettings.Password = Password;
            // A new list, so changing the clone's paths never alters this instance's list.
            remoteTransSettings.AccessiblePaths = new List<string>(AccessiblePaths);
            return remoteTransSettings;
        }

        /// <summary>
        /// The equals.
        /// </summary>
        /// <param name="other">
        /// The other.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public bool Equals(ISettings other)
        {
            // Settings that are not IRemoteTransferSettings cast to null and so compare unequal.
            return Equals(other as IRemoteTransferSettings);
        }

        /// <summary>
        /// The equals.
        /// </summary>
        /// <param name="other">
        /// The other.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        private bool Equals(IRemoteTransferSettings other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Paths compare in order, so the same paths in a different order are not equal.
            return IsToEnableRemoteTransfer == other.IsToEnableRemoteTransfer && Password.Equals(other.Password) && AccessiblePaths.SequenceEqual(other.AccessiblePaths);
        }

        /// <summary>
        /// The get object data.
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("IsToEnableRemoteTransfer", IsToEnableRemoteTransfer);
            info.AddValue("Password", Password);
            info.AddValue("AccessiblePaths", AccessiblePaths);
        }

        /// <summary>
        /// The get hash code.
        /// </summary>
        /// <returns>
        /// The System.Int32.
        /// </returns>
        public override int GetHashCode()
        {
            // unchecked lets the multiplication by 397 wrap on overflow instead of throwing.
            unchecked
            {
                int hashCode = IsToEnableRemoteTransfer.GetHashCode();
                hashCode = (hashCode * 397) ^ Password.GetHashCode();
                // Only the path count is hashed. Equal objects have sequence-equal lists and so
                // equal counts, which keeps the hash consistent with Equals.
                hashCode = (hashCode * 397) ^ AccessiblePaths.Count;
                return hashCode;
            }
        }
        #endregion
    }
}
