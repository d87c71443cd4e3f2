/*
 * Opens, creating if needed, the program's settings key under the current user's registry hive.
 */
using Microsoft.Win32;

namespace OD5000Cli
{
    static class AppSamples
    {
        const string reg_path = @"Software\SICK_ALVARO\JalrarenSamples";
        public static RegistryKey RegistryKey()
        {
            return Registry.CurrentUser.CreateSubKey(reg_path);
        }
    }
}
