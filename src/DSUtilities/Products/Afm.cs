namespace DSUtilities.Products
{
    /// <summary>
    /// The names of the product Automatic FTP Manager.
    /// </summary>
    public static class Afm
    {
        public const string LongName = "Automatic FTP Manager";
        public const string ShortName = "AFM";
    }
}
