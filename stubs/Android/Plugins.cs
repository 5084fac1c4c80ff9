// Stand-in for Plugin.Media and Plugin.Permissions (not served for .NET here): the photo picker
// takes the newest picture in DCIM, and permissions are the device's.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using StandIn;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; }
    }

    public class MediaFile : System.IDisposable
    {
        internal MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }

        public void Dispose() { }
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Copies the picked picture into the app's Pictures/temp folder and gives that file; null
        /// when there is no picture to pick.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options)
        {
            var picture = Device.NewestPicture();
            if (picture == null)
            {
                return Task.FromResult<MediaFile>(null);
            }
            var folder = Path.Combine(Device.StoragePath, "Android", "data", Device.PackageName, "files", "Pictures", "temp");
            Directory.CreateDirectory(folder);
            var copy = Path.Combine(folder, Path.GetFileName(picture));
            File.Copy(picture, copy, true);
            return Task.FromResult(new MediaFile(copy));
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
        Photos,
        Storage,
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }

    /// <summary>Answers from the device's permissions; asking again changes nothing.</summary>
    public class PermissionsImplementation
    {
        private static readonly Dictionary<Permission, string[]> AndroidPermissions = new Dictionary<Permission, string[]>
        {
            { Permission.Camera, new[] { Android.Manifest.Permission.Camera } },
            { Permission.Photos, new[] { Android.Manifest.Permission.ReadExternalStorage } },
            { Permission.Storage, new[] { Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage } },
        };

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(Status(permission));
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            return Task.FromResult(permissions.ToDictionary(p => p, Status));
        }

        private static PermissionStatus Status(Permission permission)
        {
            return AndroidPermissions[permission].All(Device.IsGranted) ? PermissionStatus.Granted : PermissionStatus.Denied;
        }
    }
}
