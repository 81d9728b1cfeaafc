// The host's part: the device starts the app's launcher activity and feeds it the commands typed on standard input.
static class Launcher
{
    static void Main() => StandIn.Host.Run(typeof(Ecadencier.Program).Assembly, System.Console.In);
}
