// Stand-in for Android.Content.PM on the text-mode device: the package manager answers for the
// one installed app, whose package name and android:versionName are read from the app's manifest
// (the AndroidManifest.xml copied next to the app, StandIn.Device.ManifestPath). The package
// installer writes a committed session's package to <device storage>/installed/ and says so on
// the screen. Also the PM enums the app names in [Activity] attributes and permission checks.
using System;
using System.Collections.Generic;
using System.IO;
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
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    // Named by the core's ActivityAttribute (ConfigurationChanges); the app sets none.
    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenSize = 0x400,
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
        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }

        static readonly PackageInstaller Installer = new PackageInstaller();

        internal PackageManager()
        {
        }

        public PackageInstaller PackageInstaller
        {
            get { return Installer; }
        }

        /// <summary>The installed package of that name: only the app itself is installed here.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            AppManifest manifest = AppManifest.Read();
            if (packageName != manifest.PackageName)
                throw new NameNotFoundException(packageName);
            return new PackageInfo(manifest.PackageName, manifest.VersionName,
                (flags & PackageInfoFlags.Signatures) != 0 ? new List<Signature>() : null);
        }

        /// <summary>
        /// Reads a package archive. The stand-in has no package format of its own yet and parses
        /// no .apk, so, as Android does for an archive it cannot parse, the answer is null.
        /// </summary>
        public PackageInfo GetPackageArchiveInfo(string archiveFilePath, PackageInfoFlags flags)
        {
            return null;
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
        /// The app on the text-mode device was not signed, so the list is empty.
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

        static readonly object Gate = new object();
        static readonly Dictionary<int, Session> Sessions = new Dictionary<int, Session>();
        static int lastSessionId;

        internal PackageInstaller()
        {
        }

        public class SessionParams : Java.Lang.Object
        {
            public SessionParams(PackageInstallMode mode)
            {
                Mode = mode;
            }

            internal PackageInstallMode Mode { get; }
        }

        /// <summary>An install session: the package's files are written into it, then committed.</summary>
        public class Session : Java.Lang.Object
        {
            readonly int id;
            readonly List<string> names = new List<string>();
            bool committed;

            internal Session(int id)
            {
                this.id = id;
            }

            internal string Folder
            {
                get { return Path.Combine(InstalledFolder, ".session-" + id); }
            }

            /// <summary>A stream that writes the named file of the session from offsetBytes on.</summary>
            public Stream OpenWrite(string name, long offsetBytes, long lengthBytes)
            {
                if (committed)
                    throw new Java.Lang.Exception("Session " + id + " is already committed");
                if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    throw new ArgumentException("Invalid name: " + name, nameof(name));
                Directory.CreateDirectory(Folder);
                // A name's first stream starts a new file (a folder left by an earlier run is overwritten).
                FileMode mode = names.Contains(name) ? FileMode.OpenOrCreate : FileMode.Create;
                if (!names.Contains(name))
                    names.Add(name);
                var stream = new FileStream(Path.Combine(Folder, name), mode, FileAccess.Write);
                stream.Seek(offsetBytes, SeekOrigin.Begin);
                return stream;
            }

            /// <summary>
            /// Installs what was written: each file goes to installed/&lt;name&gt;.apk under the
            /// device's storage and a line says so. The status is not sent through statusReceiver.
            /// </summary>
            public void Commit(IntentSender statusReceiver)
            {
                if (committed)
                    throw new Java.Lang.Exception("Session " + id + " is already committed");
                committed = true;
                lock (Gate)
                    Sessions.Remove(id);
                if (names.Count == 0)
                {
                    StandIn.Screen.Line("package installer: session " + id + " has no package, nothing installed");
                    return;
                }
                foreach (string name in names)
                {
                    string target = Path.Combine(InstalledFolder, name + ".apk");
                    File.Copy(Path.Combine(Folder, name), target, true);
                    StandIn.Screen.Line("package installer: installed " + target + " (" + new FileInfo(target).Length + " bytes)");
                }
                Directory.Delete(Folder, true);
            }
        }

        static string InstalledFolder
        {
            get { return Path.Combine(StandIn.Device.StorageRoot, "installed"); }
        }

        public int CreateSession(SessionParams @params)
        {
            if (@params == null)
                throw new ArgumentNullException(nameof(@params));
            lock (Gate)
            {
                int id = ++lastSessionId;
                Sessions[id] = new Session(id);
                return id;
            }
        }

        public Session OpenSession(int sessionId)
        {
            lock (Gate)
            {
                Session session;
                if (!Sessions.TryGetValue(sessionId, out session))
                    throw new Java.Lang.Exception("No session " + sessionId);
                return session;
            }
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

        internal static AppManifest Read()
        {
            var document = new XmlDocument();
            document.Load(StandIn.Device.ManifestPath);
            XmlElement root = document.DocumentElement;
            if (root == null || root.Name != "manifest")
                throw new InvalidDataException(StandIn.Device.ManifestPath + " is not an Android manifest");
            string versionName = root.GetAttribute("versionName", AndroidNamespace);
            return new AppManifest(root.GetAttribute("package"), versionName.Length == 0 ? null : versionName);
        }
    }
}
