using System;

namespace TransferProfiles
{
    /// <summary>
    /// The filters that pick the files of an automated transfer.
    /// </summary>
    [Serializable]
    public class FilterCollection
    {
        public FilterCollection()
        {
            FileNameFilterSettings = new FileNameFilterSettings();
        }

        public FileNameFilterSettings FileNameFilterSettings { get; private set; }
    }

    /// <summary>
    /// The filter on file names.
    /// </summary>
    [Serializable]
    public class FileNameFilterSettings
    {
        /// <summary>
        /// The text that file names are matched with.
        /// </summary>
        public string MatchText { get; set; }

        public bool IsEnabled { get; set; }
    }
}
