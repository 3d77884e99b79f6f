using System.IO;

namespace DSUtilities.IO
{
    /// <summary>
    /// The file system calls of the database initializer.
    /// </summary>
    public class FileSystemServices
    {
        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }
    }
}
