using System;
using System.Runtime.InteropServices;

namespace SharpUtils
{
    class FileUtils
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool Wow64DisableWow64FsRedirection(ref IntPtr OldValue);

        /// <summary>
        /// Turns off WOW64 file-system redirection for the calling thread and never reverts it.
        /// Only a 32-bit process on 64-bit Windows is redirected, so elsewhere this does nothing.
        /// </summary>
        public static void DisableRedirectionNoRevert()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT ||
                Environment.Is64BitProcess || !Environment.Is64BitOperatingSystem)
                return;
            IntPtr old = IntPtr.Zero;
            Wow64DisableWow64FsRedirection(ref old);
        }
    }
}
