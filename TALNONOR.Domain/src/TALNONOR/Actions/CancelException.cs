using System;

namespace TALNONOR.Actions
{
    /// <summary>
    /// Thrown when a DownloadStarted handler cancels the download.
    /// </summary>
    public class CancelException : Exception
    {
    }
}
