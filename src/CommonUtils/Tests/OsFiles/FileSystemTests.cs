/*
 * Tests FileSystem and ZipFileWrapper against real files. TestInitialize gives each test a new
 * temporary folder, and TestCleanup deletes it recursively. WriteFile creates files under that
 * folder, including any missing parent folders for nested names like "source/sub/b.txt". The tests
 * cover recursive and top-level DirectoryCopy, in-place text replacement, reading DriverVer and
 * ExtensionId from INF text with their error cases, and a zip round trip.
 */
using System;
using System.IO;
using CommonUtils.OsFiles;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CommonUtils.Tests.OsFiles
{
    [TestClass]
    public class FileSystemTests
    {
        /// <summary>
        /// DirectoryInfoWrapper is passed in, so the copies run against the real disk.
        /// </summary>
        private readonly FileSystem m_fileSystem = new FileSystem(new DirectoryInfoWrapper());
        private string m_folder;

        [TestInitialize]
        public void CreateFolder()
        {
            m_folder = Directory.CreateTempSubdirectory().FullName;
        }

        [TestCleanup]
        public void DeleteFolder()
        {
            Directory.Delete(m_folder, true);
        }

        private string WriteFile(string name, string text)
        {
            string path = Path.Combine(m_folder, name);
            // For "source/sub/b.txt" this creates source/sub first; CreateDirectory does nothing
            // when the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [TestMethod]
        public void DirectoryCopy_CopiesFilesAndSubfolders()
        {
            string source = Path.Combine(m_folder, "source");
            WriteFile("source/a.txt", "a");
            WriteFile("source/sub/b.txt", "b");

            m_fileSystem.DirectoryCopy(source, Path.Combine(m_folder, "all"), true);
            Assert.AreEqual("a", File.ReadAllText(Path.Combine(m_folder, "all/a.txt")));
            Assert.AreEqual("b", File.ReadAllText(Path.Combine(m_folder, "all/sub/b.txt")));

            // With false, only top-level files are copied, and the sub folder is not created.
            m_fileSystem.DirectoryCopy(source, Path.Combine(m_folder, "top"), false);
            Assert.IsTrue(File.Exists(Path.Combine(m_folder, "top/a.txt")));
            Assert.IsFalse(Directory.Exists(Path.Combine(m_folder, "top/sub")));

            // ThrowsExactly fails on a derived exception type, so a missing source must raise
            // DirectoryNotFoundException itself.
            Assert.ThrowsExactly<DirectoryNotFoundException>(() => m_fileSystem.DirectoryCopy(Path.Combine(m_folder, "missing"), Path.Combine(m_folder, "x"), true));
        }

        [TestMethod]
        public void ReplaceStringInFile_Replaces_OrReturnsFalseForAMissingFile()
        {
            // Both lines contain "two", which checks that every occurrence is replaced, not just
            // the first.
            string file = WriteFile("a.txt", "one two\r\ntwo three");
            Assert.IsTrue(m_fileSystem.ReplaceStringInFile(file, "two", "2"));
            CollectionAssert.AreEqual(new[] { "one 2", "2 three" }, File.ReadAllLines(file));
            // A missing file yields false instead of an exception.
            Assert.IsFalse(m_fileSystem.ReplaceStringInFile(Path.Combine(m_folder, "missing.txt"), "two", "2"));
        }

        [TestMethod]
        public void InfReaders_ReadVersionAndExtensionId()
        {
            // The entries have leading spaces, spaces around '=' and trailing "; comment" text.
            // The version is the part after the comma with the comment and whitespace removed. The
            // braces of the ExtensionId are kept.
            string inf = WriteFile("a.inf", "[Version]\n  DriverVer = 05/17/2024,31.0.101.5590 ; comment\nExtensionId = {5c5f1e2a-91b4-4c8e-a1d3-0f6b2e7c9a10} ; comment\n");
            Assert.AreEqual("31.0.101.5590", m_fileSystem.GetVersionFromINF(inf));
            Assert.AreEqual("{5c5f1e2a-91b4-4c8e-a1d3-0f6b2e7c9a10}", m_fileSystem.GetExtensionIDFromINF(inf));
        }

        [TestMethod]
        public void InfReaders_ThrowForAMalformedOrMissingEntry()
        {
            // A DriverVer with no comma is InvalidDataException. A file with neither entry makes
            // both readers throw ArgumentNullException.
            string noComma = WriteFile("nocomma.inf", "DriverVer = 05/17/2024\n");
            Assert.ThrowsExactly<InvalidDataException>(() => m_fileSystem.GetVersionFromINF(noComma));
            string empty = WriteFile("empty.inf", "[Version]\n");
            Assert.ThrowsExactly<ArgumentNullException>(() => m_fileSystem.GetVersionFromINF(empty));
            Assert.ThrowsExactly<ArgumentNullException>(() => m_fileSystem.GetExtensionIDFromINF(empty));
        }

        [TestMethod]
        public void ZipFileWrapper_ExtractsWhatItZipped()
        {
            string source = Path.Combine(m_folder, "source");
            WriteFile("source/sub/b.txt", "b");
            string zip = Path.Combine(m_folder, "content.zip");
            ZipFileWrapper zipFileWrapper = new ZipFileWrapper();
            // Entries are stored relative to the source folder, so extraction gives
            // extracted/sub/b.txt, without a "source" level.
            zipFileWrapper.CreateFromDirectory(source, zip);
            zipFileWrapper.ExtractToDirectory(zip, Path.Combine(m_folder, "extracted"));
            Assert.AreEqual("b", File.ReadAllText(Path.Combine(m_folder, "extracted/sub/b.txt")));
        }
    }
}
