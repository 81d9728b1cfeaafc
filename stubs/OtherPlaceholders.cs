// Stand-in for Java and JSON namespaces that the app imports but does not use, on the text-mode
// device. A C# namespace exists only when a type is declared in it, so each declares one internal
// placeholder: the `using` compiles, and the name never reaches the app.

namespace Org.Json
{
    // `using Org.Json;` in ActivityOknoGlowne.cs, nothing used (the app's JSON is Newtonsoft.Json).
    internal static class JsonNamespacePlaceholder
    {
    }
}

namespace Javax.Net.Ssl
{
    // `using Javax.Net.Ssl;` in Activities/ActivityLogowanie.cs, nothing used.
    internal static class SslNamespacePlaceholder
    {
    }
}

namespace Javax.Security.Auth
{
    // `using Javax.Security.Auth;` in Activities/ActivitySettingsInformacje.cs, nothing used.
    internal static class AuthNamespacePlaceholder
    {
    }
}

namespace Java.Util.Jar
{
    // `using Java.Util.Jar;` in PriceChecker/ClassDokumentDetaliczny.cs, nothing used.
    internal static class JarNamespacePlaceholder
    {
    }
}
