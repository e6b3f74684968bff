using System;
using System.Runtime.InteropServices;

namespace Ralvevex.Netcore.Core
{
    /// <summary>
    /// Finds the native library beside this assembly and its exports.
    /// </summary>
    internal class LibraryLoader
    {
        private const string NetcoreRuntimeNativeLibraryName = "RalvevexNetcoreRuntimeNative";

        /// <summary>
        /// Returns IntPtr.Zero when the library is not there.
        /// </summary>
        internal IntPtr LoadNetcoreRuntimeNativeLibrary()
        {
            NativeLibrary.TryLoad(NetcoreRuntimeNativeLibraryName, typeof(LibraryLoader).Assembly,
                DllImportSearchPath.AssemblyDirectory, out IntPtr libHandle);
            return libHandle;
        }

        /// <summary>
        /// Returns IntPtr.Zero when the library has no such export.
        /// </summary>
        internal IntPtr LoadExportedFunction(IntPtr libHandle, string functionName)
        {
            NativeLibrary.TryGetExport(libHandle, functionName, out IntPtr functionHandle);
            return functionHandle;
        }
    }
}
