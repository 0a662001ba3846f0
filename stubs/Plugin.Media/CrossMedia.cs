// Stand-in for the Xam.Plugin.Media package: CrossMedia.Current is a camera that "takes" a photo by
// drawing a small receipt-like picture and saving it as a real baseline JPEG file under "Pictures"
// in the data folder (RALLANIX_DATA_DIR, else LocalApplicationData/Rallanix). The camera is 1280x960;
// PhotoSize.MaxWidthHeight scales it down so the longer side fits MaxWidthHeight.
// Device hooks on MediaImplementation (cast CrossMedia.Current): CameraPermissionGranted = false makes
// TakePhotoAsync throw MediaPermissionException; CancelNextPhoto = true makes the next call return
// null, as when the user backs out of the camera.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        static readonly Lazy<IMedia> implementation = new Lazy<IMedia>(() => new MediaImplementation());

        public static bool IsSupported => true;

        public static IMedia Current => implementation.Value;
    }

    public class MediaImplementation : IMedia
    {
        const int CameraWidth = 1280, CameraHeight = 960;
        static int shots;

        public bool CameraPermissionGranted { get; set; } = true;

        public bool CancelNextPhoto { get; set; }

        public bool IsInitialized { get; private set; }

        public string LastPhotoPath { get; private set; }

        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize()
        {
            IsInitialized = true;
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default(CancellationToken))
        {
            token.ThrowIfCancellationRequested();
            if (!CameraPermissionGranted)
                throw new MediaPermissionException("Camera");
            if (CancelNextPhoto)
            {
                CancelNextPhoto = false;
                return Task.FromResult<MediaFile>(null);
            }
            return Task.Run(() => Capture(options), token);
        }

        MediaFile Capture(StoreCameraMediaOptions options)
        {
            int width = CameraWidth, height = CameraHeight;
            if (options != null && options.PhotoSize == PhotoSize.MaxWidthHeight && options.MaxWidthHeight > 0
                && options.MaxWidthHeight.Value < Math.Max(width, height))
            {
                double scale = (double)options.MaxWidthHeight.Value / Math.Max(width, height);
                width = Math.Max(1, (int)(width * scale));
                height = Math.Max(1, (int)(height * scale));
            }
            int shot = Interlocked.Increment(ref shots);
            var pixels = Draw(width, height, shot);

            var dir = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "Pictures");
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, $"IMG_{DateTime.Now:yyyyMMdd_HHmmss_fff}_{shot}.jpg");
            using (var file = new FileStream(path, FileMode.Create, FileAccess.Write))
                JpegWriter.Write(file, pixels, width, height);
            LastPhotoPath = path;
            return new MediaFile(path);
        }

        // A light paper with a shading gradient and dark print lines; the shot number moves the lines.
        static byte[] Draw(int width, int height, int shot)
        {
            var pixels = new byte[width * height];
            int line = Math.Max(4, height / 24);
            for (int y = 0; y < height; y++)
            {
                bool printRow = (y / line) % 2 == 1 && y > height / 8 && y < height * 7 / 8;
                for (int x = 0; x < width; x++)
                {
                    int value = 200 + 40 * x / width - 20 * y / height;
                    if (printRow && x > width / 10 && x < width * 9 / 10 && ((x + shot * 7) / (line / 2 + 1)) % 3 != 0)
                        value = 40;
                    pixels[y * width + x] = (byte)Math.Max(0, Math.Min(255, value));
                }
            }
            return pixels;
        }
    }
}
