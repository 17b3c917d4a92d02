/*
 * Interfaces for inspecting a directory, for file and directory copy, delete and existence checks,
 * for text replacement within a file, for reading values from INF files, and for creating and
 * extracting zip archives. Code that uses these interfaces does not call the filesystem APIs
 * directly. Several operations return nothing, and their callers get no success flag.
 */
using System.IO;

namespace CommonUtils.OsFiles
{
    public interface DirectoryInfoWrapperInterface
    {
        void Init(string path);
        bool Exists();
        DirectoryInfo[] GetDirectories();
        FileInfo[] GetFiles();
    }

    public interface FileSystemInterface
    {
		void FileCopy(string sourceFileName, string destFileName, bool overwrite);
		bool FileExists(string path);
		void DeleteFile(string path);
		bool ReplaceStringInFile(string filename, string search, string replace);

		void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs);
		bool DirectoryExists(string path);
		DirectoryInfo CreateDirectory(string path);
		void DeleteDirectory(string path, bool recursive);
		string GetVersionFromINF(string path);
		string GetExtensionIDFromINF(string path);
    }

    public interface ZipFileWrapperInterface
    {
        void CreateFromDirectory(string sourceDirectoryName, string destinationArchiveFileName);
        void ExtractToDirectory(string sourceArchiveFileName, string destinationDirectoryName);
    }
}
