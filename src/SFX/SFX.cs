/*
 * Copies an embedded ZIP and XML config into a new GUID-named folder under the machine TEMP
 * directory, unpacks the ZIP into a subfolder, reads the program name from the config and runs
 * that program with the caller's arguments. The folder is deleted afterwards even when a step
 * throws. All file, process and logging work goes through injected interfaces.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.IO.Compression;
using CommonUtils.OsDebugLog;
using CommonUtils.OsExecute;
using CommonUtils.OsFiles;

namespace SFX
{
    public class SFX
    {
        private LoggerInterface m_logger;
        private FileSystemInterface m_fileSystem;
        private OsExecuteInterface m_osExecute;
        private ZipFileWrapperInterface m_zipFileWrapper;

        public SFX(LoggerInterface logger, FileSystemInterface fileSystem, OsExecuteInterface osExecute, ZipFileWrapperInterface zipFileWrapper)
        {
            this.m_logger = logger;
            this.m_fileSystem = fileSystem;
            this.m_osExecute = osExecute;
            this.m_zipFileWrapper = zipFileWrapper;
        }

        private void ExtractEmbeddedResource(string resourceName, string output)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Resource names are SFXDefs.ASSEMBLY_NAME and the file name joined by a dot, so
            // prefix X and config.xml give X.config.xml.
            string resource = SFXDefs.ASSEMBLY_NAME + "." + resourceName;
            Stream resourceStream = assembly.GetManifestResourceStream(resource);
            if (resourceStream == null)
            {
                throw new Exception("Couldn't find embedded resource: " + resource);
            }
            byte[] buffer = new byte[resourceStream.Length];
            resourceStream.Read(buffer, 0, buffer.Length);
            // FileMode.Create replaces any existing file at output.
            BinaryWriter bw = new BinaryWriter(File.Open(output, FileMode.Create));
            bw.Write(buffer);
            bw.Close();
            resourceStream.Close();
        }

        public int RunSFX(string executableArgs)
        {
            // Reads the machine-level TEMP value, not the current user's, so the folder does not
            // depend on the caller's environment.
            string tempFolder = System.Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.Machine);
            Guid guid = Guid.NewGuid();
            string tempFolderWithGuid = Path.Combine(tempFolder, guid.ToString());
            // Created before the try block, so the finally only deletes a folder that exists; a
            // failure here propagates without cleanup.
            m_fileSystem.CreateDirectory(tempFolderWithGuid);

            int exitCode;
            try
            {
                m_logger.Log(LogLevel.Standard, "Extracting content.zip from assembly");
                string contentFile = System.IO.Path.Combine(tempFolderWithGuid, SFXDefs.CONTENT_ZIP);
                this.ExtractEmbeddedResource(SFXDefs.CONTENT_ZIP, contentFile);

                m_logger.Log(LogLevel.Standard, "Extracting config.xml from assembly");
                string configFile = System.IO.Path.Combine(tempFolderWithGuid, SFXDefs.CONFIG_XML);
                this.ExtractEmbeddedResource(SFXDefs.CONFIG_XML, configFile);

                m_logger.Log(LogLevel.Standard, "Extracting ZIP file: " + contentFile);
                // The archive is unpacked into a folder named after the ZIP without its extension,
                // inside the GUID folder.
                string extractFolder = System.IO.Path.Combine(tempFolderWithGuid, System.IO.Path.GetFileNameWithoutExtension(SFXDefs.CONTENT_ZIP));
                m_fileSystem.CreateDirectory(extractFolder);
                m_zipFileWrapper.ExtractToDirectory(contentFile, extractFolder);

                m_logger.Log(LogLevel.Standard, "Getting SFX executable name from " + configFile);
                XmlDocument doc = new XmlDocument();
                doc.Load(configFile);
                XmlNode exeName = doc.SelectSingleNode(SFXDefs.CONFIG_XML_EXE);
                // A config without the node leaves exeName null; the resulting
                // NullReferenceException passes through the finally, which still removes the
                // folder.
                string executeFile = System.IO.Path.Combine(extractFolder, exeName.InnerText);

                m_logger.Log(LogLevel.Standard, "Executing: " + executeFile);
                // Run the SFX executable with the original arguments
                exitCode = m_osExecute.Run(executeFile, executableArgs);
            }
            finally
            {
                // Clean Up, also when extracting or starting the setup program throws
                m_fileSystem.DeleteDirectory(tempFolderWithGuid, true);
            }

            // With OsExecute this is the child's exit code, or -1 when it could not be started or
            // waited for.
            return exitCode;
        }
    }
}
