namespace DSUtilities.Controls.Themes
{
    /// <summary>
    /// The protocols of a proxy server.
    /// </summary>
    public enum ProxyProtocol
    {
        None,
        Http,
        Socks4,
        Socks5
    }
}
