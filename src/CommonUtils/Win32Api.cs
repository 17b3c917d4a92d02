/*
 * Declares P/Invoke signatures for loading native libraries and resolving their exports, for
 * changing a window's system menu, and for listing device instance IDs through the Configuration
 * Manager. It also holds the related constants.
 */
using System;
using System.Runtime.InteropServices;

namespace CommonUtils
{
    public static class Win32Api
	{
		/// <summary>
		/// These match the processor architecture values that Windows reports in SYSTEM_INFO.
		/// </summary>
		public const int PROCESSOR_ARCHITECTURE_INTEL = 0;
		public const int PROCESSOR_ARCHITECTURE_AMD64 = 9;

		/// <summary>
		/// Returns IntPtr.Zero on failure. Because SetLastError is true, Marshal.GetLastWin32Error
		/// can read the cause. The handle should be released with FreeLibrary.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true, CharSet= CharSet.Auto)]
		public static extern IntPtr LoadLibrary(string moduleFilename);

		[DllImport("kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern bool FreeLibrary(IntPtr hModule);

		/// <summary>
		/// GetProcAddress accepts only ANSI export names, so the name is marshaled as LPStr
		/// whatever CharSet says.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern IntPtr GetProcAddress(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)] string procName);

		/// <summary>
		/// With bRevert false, this returns a handle to the window's system menu, which
		/// EnableMenuItem can then change.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

		[DllImport("user32.dll")]
		public static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

		//
		//  [in] Handle to the menu to be destroyed.
		//
		[DllImport("user32.dll")]
		public static extern IntPtr DestroyMenu(IntPtr hMenu);

		// https://docs.microsoft.com/en-us/windows-hardware/drivers/install/cfgmgr32-functions
		[DllImport("CfgMgr32.dll", EntryPoint = "CM_Get_Device_ID_List_Size", SetLastError = true)]
		public static extern int CM_Get_Device_ID_List_Size(ref int pulLen, [MarshalAs(UnmanagedType.LPStr)] string pszFilter, uint ulFlags);

		// https://docs.microsoft.com/en-us/windows-hardware/drivers/install/cfgmgr32-functions
		[DllImport("CfgMgr32.dll", EntryPoint = "CM_Get_Device_ID_List", SetLastError = true)]
		public static extern int CM_Get_Device_ID_List([MarshalAs(UnmanagedType.LPStr)] string pszFilter, [In, Out] char[] buffer, int bufferLen, uint ulFlags);

		/// <summary>
		/// The Configuration Manager return code for success.
		/// </summary>
		public const int CR_SUCCESS = 0x00000000;
	}
}
