/*
 * Constant names used by SFX: its assembly name, the bundled archive and config file names, and
 * its exit codes.
 */
namespace SFX
{
	public static class SFXDefs
	{
		public const string ASSEMBLY_NAME = "SFX";

		public const string CONTENT_ZIP = "content.zip";
		public const string CONFIG_XML = "config.xml";
		/// <summary>
		/// A name used to look up an entry within config.xml.
		/// </summary>
		public const string CONFIG_XML_EXE = "Executable";
	}

    public enum ReturnCodes
    {
        SUCCESS = 0,
        ERROR = 1,
    }
}
