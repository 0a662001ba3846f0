// Stand-in for the Xamarin.Essentials package: FileSystem.AppDataDirectory, the app's data folder,
// where this and the other stand-ins keep their files.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The environment variable RALLANIX_DATA_DIR if set, else a "Rallanix" folder under the local
    /// application data folder. Read on every use so a host can point it elsewhere before start.
    /// </summary>
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("RALLANIX_DATA_DIR");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(local))
                        local = System.IO.Path.GetTempPath();
                    dir = System.IO.Path.Combine(local, "Rallanix");
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }
}
