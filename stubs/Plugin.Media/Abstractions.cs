// Stand-in for the Xam.Plugin.Media package: the abstractions the app uses to take a photo.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
        Custom,
        MaxWidthHeight
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        public int? MaxWidthHeight { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) => Path = path;

        /// <summary>The full path of the saved image file.</summary>
        public string Path { get; }

        /// <summary>A new read stream over the file on every call.</summary>
        public Stream GetStream() => new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

        public void Dispose()
        {
        }
    }

    public class MediaPermissionException : Exception
    {
        public MediaPermissionException(params string[] permissions)
            : base("Permissions denied: " + string.Join(", ", permissions ?? new string[0]))
        {
            Permissions = permissions;
        }

        public string[] Permissions { get; }
    }

    public interface IMedia
    {
        Task<bool> Initialize();

        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default(CancellationToken));
    }
}
