/*
 * Passes ZIP creation and extraction straight to ZipFile behind an interface; both throw when the
 * archive or an extracted file already exists at the destination.
 */
using System.IO.Compression;

namespace CommonUtils.OsFiles
{
    public class ZipFileWrapper : ZipFileWrapperInterface
    {
        public void CreateFromDirectory(string sourceDirectoryName, string destinationArchiveFileName)
        {
            ZipFile.CreateFromDirectory(sourceDirectoryName, destinationArchiveFileName);
        }

        public void ExtractToDirectory(string sourceArchiveFileName, string destinationDirectoryName)
        {
            ZipFile.ExtractToDirectory(sourceArchiveFileName, destinationDirectoryName);
        }
    }
}
