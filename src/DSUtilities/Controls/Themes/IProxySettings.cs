namespace DSUtilities.Controls.Themes
{
    /// <summary>
    /// The proxy server settings.
    /// </summary>
    public interface IProxySettings
    {
        ProxyProtocol Protocol { get; set; }
        string Host { get; set; }
        int Port { get; set; }
        IProxySettings Clone();
    }
}
