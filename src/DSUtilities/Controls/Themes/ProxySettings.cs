/*
 * Holds a proxy server's protocol, host and port, marked serializable, with a copy through Clone
 * and equality by value.
 */
using System;

namespace DSUtilities.Controls.Themes
{
    /// <summary>
    /// The proxy server settings.
    /// </summary>
    [Serializable]
    public class ProxySettings : IProxySettings
    {
        public ProxyProtocol Protocol { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        public IProxySettings Clone()
        {
            return new ProxySettings { Protocol = Protocol, Host = Host, Port = Port };
        }

        public override bool Equals(object obj)
        {
            var other = obj as IProxySettings;
            // Any IProxySettings implementation can compare equal, not only ProxySettings; hosts
            // are compared ordinally, and two null hosts match.
            return other != null && other.Protocol == Protocol && string.Equals(other.Host, Host) && other.Port == Port;
        }

        public override int GetHashCode()
        {
            // Host is left out of the hash, so settings that are equal still hash the same; e.g.
            // Http (1) with port 8080 gives 397 ^ 8080 = 7709.
            return ((int)Protocol * 397) ^ Port;
        }
    }
}
