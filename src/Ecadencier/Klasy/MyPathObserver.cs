/*
 * Forwards each Android file-system event for the watched path to subscribers of a C# event,
 * watching all event kinds unless a mask is given.
 */
using Android.OS;
namespace Ecadencier.Klasy
{
    public class MyPathObserver : FileObserver
    {
        /// <summary>
        /// Default mask used by the one-argument constructor.
        /// </summary>
        static FileObserverEvents _Events = FileObserverEvents.AllEvents;
        public delegate void FolderChangedHandler(FileObserverEvents e, string path);
        public event FolderChangedHandler FolderChanged;        //event of Change in the folder path  

        public MyPathObserver(string rootPath) : base(rootPath, _Events)
        {
        }
        public MyPathObserver(string rootPath, FileObserverEvents events) : base(rootPath, events)
        {
        }

        public override void OnEvent(FileObserverEvents e, string path)
        {
            try
            {
                // With no subscribers this call throws, and the empty catch swallows that along
                // with any exception a handler raises.
                FolderChanged(e, path);
            }
            catch
            {

            }
        }

    }
}
