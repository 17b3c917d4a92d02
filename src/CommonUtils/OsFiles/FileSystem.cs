/*
 * File and directory helpers behind an interface: pass-throughs to File and Directory, a recursive
 * directory copy, two readers that pull a value from INF-style text, and in-place text
 * replacement. DirectoryCopy lists folders through the injected wrapper, which holds one current
 * directory, so every recursion level re-initialises it. The INF readers scan every line, keep the
 * value of the last matching line and throw if none gave a non-empty value.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using CommonUtils.OsDebugLog;

namespace CommonUtils.OsFiles
{
    public class FileSystem : FileSystemInterface
    {
        public const string DRIVER_VER = "DriverVer";
        public const string EXTENSION_ID = "ExtensionId";
        /// <summary>
        /// Stripped from the start of each line and from both ends of extracted values.
        /// </summary>
        public char[] WHITESPACE_CHARS = { ' ', '\t', '\n', '\r', '\f', '\v' };

        /// <summary>
        /// One wrapper shared by every DirectoryCopy level; its current directory changes on each
        /// recursive call.
        /// </summary>
        private DirectoryInfoWrapperInterface m_directoryInfoWrapper;

        public FileSystem(DirectoryInfoWrapperInterface directoryInfoWrapper)
        {
            this.m_directoryInfoWrapper = directoryInfoWrapper;
        }

        public void FileCopy(string sourceFileName, string destFileName, bool overwrite)
        {
            File.Copy(sourceFileName, destFileName, overwrite);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public void DeleteFile(string path)
        {
            File.Delete(path);
        }

        public DirectoryInfo CreateDirectory(string path)
        {
            return Directory.CreateDirectory(path);
        }

        public void DeleteDirectory(string path, bool recursive)
        {
            Directory.Delete(path, recursive);
        }

        public void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get the subdirectories for the specified directory.
            this.m_directoryInfoWrapper.Init(sourceDirName);
            // A missing source throws before anything is created at the destination.
            if (!this.m_directoryInfoWrapper.Exists())
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: " + sourceDirName);
            }

            // Subfolders are read now, before any recursive call re-initialises the shared wrapper
            // to a child folder.
            DirectoryInfo[] dirs = this.m_directoryInfoWrapper.GetDirectories();

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = this.m_directoryInfoWrapper.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                // Overwrite is false, so an existing file with the same name at the destination
                // throws and leaves the copy half done.
                file.CopyTo(temppath, false);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    // Copying C:\src to D:\dst sends subfolder C:\src\a to D:\dst\a; with
                    // copySubDirs false only the top folder's files are copied.
                    this.DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public string GetVersionFromINF(string path)
        {
            string driverVerWithVersionFormat = "";

            // Read all lines from file
            string[] fileLines = File.ReadAllLines(path);
            foreach (string line in fileLines)
            {
                // Leading whitespace is removed so indented keys still match; the test is
                // case-sensitive and also accepts longer keys that begin with DriverVer.
                string lineTrimmed = line.TrimStart(this.WHITESPACE_CHARS);
                // Find driver version line
                if (lineTrimmed.StartsWith(DRIVER_VER))
                {
                    string[] assign = lineTrimmed.Split('=');
                    if (assign.Length < 2)
                    {
                        throw new InvalidDataException("assign has invalid size, assign length = " + assign.Length);
                    }
                    string[] driverVerElements = assign[1].Split(',');
                    if (driverVerElements.Length < 2)
                    {
                        throw new InvalidDataException("driverVerElements has invalid size, driverVerElements length = " + driverVerElements.Length);
                    }
                    // Trim End of Line
                    int endOfLine = driverVerElements[1].IndexOf(';');
                    if (endOfLine != -1)
                    {
                        driverVerElements[1] = driverVerElements[1].Substring(0, endOfLine);
                    }

                    // A later DriverVer line overwrites an earlier one, so the last one in the
                    // file wins.
                    driverVerWithVersionFormat = driverVerElements[1].Trim(this.WHITESPACE_CHARS);
                }
            }

            // Throws when no line matched or the matched value was empty after trimming.
            if (String.IsNullOrEmpty(driverVerWithVersionFormat)) throw new ArgumentNullException(driverVerWithVersionFormat);
            return driverVerWithVersionFormat;
        }

        public string GetExtensionIDFromINF(string path)
        {
            string extensionID = "";

            // Read all lines from file
            string[] fileLines = File.ReadAllLines(path);
            foreach (string line in fileLines)
            {
                string lineTrimmed = line.TrimStart(this.WHITESPACE_CHARS);
                // Find extension ID line
                if (lineTrimmed.StartsWith(EXTENSION_ID))
                {
                    // The whole right side up to a ';' is the value here, so "ExtensionId = {abc}
                    // ; x" yields "{abc}"; text after a second '=' is dropped.
                    string[] assign = lineTrimmed.Split('=');
                    if (assign.Length < 2)
                    {
                        throw new InvalidDataException("assign has invalid size, assign length = " + assign.Length);
                    }

                    // Trim End of Line
                    int endOfLine = assign[1].IndexOf(';');
                    if (endOfLine != -1)
                    {
                        assign[1] = assign[1].Substring(0, endOfLine);
                    }

                    extensionID = assign[1].Trim(this.WHITESPACE_CHARS);
                }
            }
            if (String.IsNullOrEmpty(extensionID)) throw new ArgumentNullException(extensionID);
            return extensionID;
        }

        public bool ReplaceStringInFile(string filename, string search, string replace)
        {
            try
            {
                // Lines are split on CRLF only and joined again with CRLF, so the line endings,
                // a final one included, are kept.
                string[] lines = Regex.Split(File.ReadAllText(filename), "\r\n");
                for (int i = 0; i < lines.Length; i++)
                {
                    if (lines[i].Contains(search))
                    {
                        lines[i] = lines[i].Replace(search, replace);
                    }
                }

                // The file is rewritten even when no line contained the search text.
                File.WriteAllText(filename, string.Join("\r\n", lines));
            }
            catch (Exception ex)
            {
                // Any read, write or access failure is logged and reported as false rather than
                // thrown.
                Logger.Instance.Log(LogLevel.Error, ex);
                return false;
            }
            return true;
        }
    }
}
