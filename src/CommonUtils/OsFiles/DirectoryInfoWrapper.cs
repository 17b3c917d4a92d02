/*
 * Wraps DirectoryInfo behind an interface; Init must be called first, because the other methods
 * use the DirectoryInfo it creates and throw NullReferenceException before that.
 */
using System.IO;

namespace CommonUtils.OsFiles
{
    public class DirectoryInfoWrapper : DirectoryInfoWrapperInterface
    {
        private DirectoryInfo m_directoryInfo;

        public void Init(string path)
        {
            this.m_directoryInfo = new DirectoryInfo(path);
        }

        public bool Exists()
        {
            return this.m_directoryInfo.Exists;
        }

        public DirectoryInfo[] GetDirectories()
        {
            return this.m_directoryInfo.GetDirectories();
        }

        public FileInfo[] GetFiles()
        {
            return this.m_directoryInfo.GetFiles();
        }
    }
}
