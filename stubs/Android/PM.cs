// Stand-in for Android.Content.PM on the text-mode device: the package manager answers for the
// one installed app, whose package name and android:versionName are read from the app's manifest
// (the AndroidManifest.xml copied next to the app, StandIn.Device.ManifestPath) and whose signing
// certificate is META-INF/CERT.RSA next to it (stubs/StandIn/CERT.RSA). A package archive (.apk)
// here is a zip of the same two: AndroidManifest.xml and META-INF/CERT.RSA. The package installer
// writes a committed session's package to <device storage>/installed/<package name>.apk, says so on
// the screen and sends the status to the session's status receiver. Also the PM enums the app names
// in [Activity] attributes and permission checks.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum ScreenOrientation
    {
        Landscape = 0,
        Portrait = 1,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleInstance = 3,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Signatures = 0x40,
        Configurations = 0x4000,
    }

    public enum PackageInstallMode
    {
        FullInstall = 1,
    }

    // Android's PackageInstaller.STATUS_* values.
    public enum PackageInstallStatus
    {
        PendingUserAction = -1,
        Success = 0,
        Failure = 1,
        FailureBlocked = 2,
        FailureAborted = 3,
        FailureInvalid = 4,
        FailureConflict = 5,
        FailureStorage = 6,
        FailureIncompatible = 7,
    }

    public class PackageManager : Java.Lang.Object
    {
        static readonly PackageInstaller Installer = new PackageInstaller();

        internal PackageManager()
        {
        }

        public PackageInstaller PackageInstaller
        {
            get { return Installer; }
        }

        /// <summary>The installed package: only the app itself is installed here.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            AppManifest manifest = AppManifest.Read();
            return new PackageInfo(manifest.PackageName, manifest.VersionName, (flags & PackageInfoFlags.Signatures) != 0
                ? new List<Signature> { new Signature(File.ReadAllBytes(Path.Combine(StandIn.Host.Katalog, "META-INF", "CERT.RSA"))) } : null);
        }

        /// <summary>
        /// Reads a package archive: a zip holding AndroidManifest.xml and META-INF/CERT.RSA (the
        /// signer's certificate). An archive that can't be read so (or is unsigned) gives null, as on Android.
        /// </summary>
        public PackageInfo GetPackageArchiveInfo(string archiveFilePath, PackageInfoFlags flags)
        {
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(archiveFilePath))
                {
                    ZipArchiveEntry manifestEntry = zip.GetEntry("AndroidManifest.xml"), certificateEntry = zip.GetEntry("META-INF/CERT.RSA");
                    if (manifestEntry == null || certificateEntry == null)
                        return null;
                    AppManifest manifest;
                    using (Stream s = manifestEntry.Open())
                        manifest = AppManifest.Read(s);
                    var certificate = new MemoryStream();
                    using (Stream s = certificateEntry.Open())
                        s.CopyTo(certificate);
                    return new PackageInfo(manifest.PackageName, manifest.VersionName,
                        (flags & PackageInfoFlags.Signatures) != 0 ? new List<Signature> { new Signature(certificate.ToArray()) } : null);
                }
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is XmlException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        internal PackageInfo(string packageName, string versionName, IList<Signature> signatures)
        {
            PackageName = packageName;
            VersionName = versionName;
            Signatures = signatures;
        }

        public string PackageName { get; }

        public string VersionName { get; }

        /// <summary>
        /// The signing certificates, when asked for with PackageInfoFlags.Signatures, else null.
        /// </summary>
        public IList<Signature> Signatures { get; }
    }

    public sealed class Signature : Java.Lang.Object
    {
        readonly byte[] bytes;

        internal Signature(byte[] bytes)
        {
            this.bytes = (byte[])bytes.Clone();
        }

        /// <summary>The certificate's bytes as lower-case hex, as Android's toCharsString.</summary>
        public string ToCharsString()
        {
            var text = new System.Text.StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                text.Append(b.ToString("x2"));
            return text.ToString();
        }
    }

    /// <summary>The app's ApplicationInfo; the core's Context fills in the package name.</summary>
    public class ApplicationInfo : Java.Lang.Object
    {
        internal ApplicationInfo()
        {
        }

        public string PackageName { get; set; }
    }

    public class PackageInstaller : Java.Lang.Object
    {
        public const string ExtraStatus = "android.content.pm.extra.STATUS";
        public const string ExtraStatusMessage = "android.content.pm.extra.STATUS_MESSAGE";

        static int lastSessionId;

        internal PackageInstaller()
        {
        }

        public class SessionParams : Java.Lang.Object
        {
            public SessionParams(PackageInstallMode mode)
            {
            }
        }

        /// <summary>An install session: the package's files are written into it, then committed.</summary>
        public class Session : Java.Lang.Object
        {
            readonly int id;
            readonly List<string> names = new List<string>();

            internal Session(int id)
            {
                this.id = id;
            }

            string Folder
            {
                get { return Path.Combine(InstalledFolder, ".session-" + id); }
            }

            /// <summary>A stream that writes the named file of the session from offsetBytes on.</summary>
            public Stream OpenWrite(string name, long offsetBytes, long lengthBytes)
            {
                Directory.CreateDirectory(Folder);
                names.Add(name);
                var stream = new FileStream(Path.Combine(Folder, name), FileMode.Create, FileAccess.Write);
                stream.Seek(offsetBytes, SeekOrigin.Begin);
                return stream;
            }

            /// <summary>
            /// Installs what was written: each package goes to installed/&lt;package name&gt;.apk
            /// under the device's storage and a line says so; then the status (ExtraStatus,
            /// ExtraStatusMessage) is sent through statusReceiver, as the system's installer does.
            /// </summary>
            public void Commit(IntentSender statusReceiver)
            {
                PackageInstallStatus status = PackageInstallStatus.Success;
                string message = "INSTALL_SUCCEEDED";
                foreach (string name in names)
                {
                    PackageInfo info = new PackageManager().GetPackageArchiveInfo(Path.Combine(Folder, name), PackageInfoFlags.Signatures);
                    if (info == null)
                    {
                        status = PackageInstallStatus.FailureInvalid;
                        message = "INSTALL_FAILED_INVALID_APK: " + name + " is no package";
                        break;
                    }
                    string target = Path.Combine(InstalledFolder, info.PackageName + ".apk");
                    File.Copy(Path.Combine(Folder, name), target, true);
                    StandIn.Screen.Line("package installer: installed " + info.PackageName + " " + info.VersionName + " as " + target);
                }
                if (Directory.Exists(Folder))
                    Directory.Delete(Folder, true);
                StandIn.Screen.Line("package installer: session " + id + " status " + status + " (" + message + ")");
                var result = new Intent();
                result.PutExtra(ExtraStatus, (int)status);
                result.PutExtra(ExtraStatusMessage, message);
                statusReceiver?.Wyslij(result);
            }
        }

        static string InstalledFolder
        {
            get { return Path.Combine(StandIn.Device.StorageRoot, "installed"); }
        }

        public int CreateSession(SessionParams @params)
        {
            return System.Threading.Interlocked.Increment(ref lastSessionId);
        }

        public Session OpenSession(int sessionId)
        {
            return new Session(sessionId);
        }
    }

    /// <summary>The app's manifest: package name and android:versionName.</summary>
    internal sealed class AppManifest
    {
        const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        AppManifest(string packageName, string versionName)
        {
            PackageName = packageName;
            VersionName = versionName;
        }

        internal string PackageName { get; }

        internal string VersionName { get; }

        /// <summary>The app's manifest, or the one in the stream given (a package's).</summary>
        internal static AppManifest Read(Stream stream = null)
        {
            var document = new XmlDocument();
            if (stream == null)
                document.Load(StandIn.Device.ManifestPath);
            else
                document.Load(stream);
            XmlElement root = document.DocumentElement;
            if (root == null || root.Name != "manifest")
                throw new InvalidDataException(StandIn.Device.ManifestPath + " is not an Android manifest");
            string versionName = root.GetAttribute("versionName", AndroidNamespace);
            return new AppManifest(root.GetAttribute("package"), versionName.Length == 0 ? null : versionName);
        }
    }
}
