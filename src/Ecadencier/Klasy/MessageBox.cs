/*
 * Shows a blocking alert dialog on an Android thread and returns which button was pressed.
 * ShowDialog first has prepareModal get the non-public MessageQueue.next method and Message.target
 * field by Java reflection. If either can't be found, it returns NONE without showing anything.
 * Otherwise it shows the dialog and calls doModal, which pulls messages from the current thread's
 * queue and dispatches each to its target Handler itself, so the screen keeps responding while
 * ShowDialog waits. A button handler sets result and mQuitModal, which ends the loop; the dialog
 * is then dismissed and result returned.
 */
using Android.App;
using Android.OS;

namespace Ecadencier.Klasy
{
    public class MessageBox
    {
        public enum DialogResult
        {
            NONE,
            OK,
            CANCEL,
            YES,
            NO
        }

        public enum MessageBoxButtons
        {
            OK,
            YesNo
        }

        /// <summary>
        /// Wynik okna dialogowego (dla TaskCompletionSource w InputBox, WyborLista, WyborData)
        /// </summary>
        public enum MessageResult
        {
            NONE,
            OK,
            CANCEL,
            YES,
            NO
        }

        /// <summary>
        /// Set by the button handlers or by a message without a target, and tested once per pass of
        /// the loop.
        /// </summary>
        private bool mQuitModal;
        private Java.Lang.Reflect.Method mMsgQueueNextMethod;
        private Java.Lang.Reflect.Field mMsgTargetFiled;
        private DialogResult result;

        public MessageBox()
        {
        }

        private bool prepareModal()
        {
            Java.Lang.Class msgQueueClass = null;
            Java.Lang.Class msgClass = null;

            try
            {
                msgQueueClass = Java.Lang.Class.ForName("android.os.MessageQueue");
            }
            catch (Java.Lang.ClassNotFoundException e)
            {
                e.PrintStackTrace();
                return false;
            }

            try
            {
                msgClass = Java.Lang.Class.ForName("android.os.Message");
            }
            catch (Java.Lang.ClassNotFoundException e)
            {
                e.PrintStackTrace();
                return false;
            }

            try
            {
                mMsgQueueNextMethod = msgQueueClass.GetDeclaredMethod("next", new Java.Lang.Class[] { });
            }
            catch (Java.Lang.SecurityException e)
            {
                e.PrintStackTrace();
                return false;
            }
            catch (Java.Lang.NoSuchMethodException e)
            {
                e.PrintStackTrace();
                return false;
            }
            // next and target are not public, so access is forced before they can be called or
            // read.
            mMsgQueueNextMethod.Accessible = true;

            try
            {
                mMsgTargetFiled = msgClass.GetDeclaredField("target");
            }
            catch (Java.Lang.SecurityException e)
            {
                e.PrintStackTrace();
                return false;
            }
            catch (Java.Lang.NoSuchFieldException e)
            {
                e.PrintStackTrace();
                return false;
            }
            mMsgTargetFiled.Accessible = true;

            return true;
        }

        private void doModal()
        {
            mQuitModal = false;
            // Looper.MyQueue is the calling thread's queue, so ShowDialog must run on a thread
            // with a Looper, such as the UI thread.
            MessageQueue msgQueue = Looper.MyQueue();
            while (!mQuitModal)
            {
                Message msg = null;
                try
                {
                    // A failed call leaves msg null, and the loop simply tries again.
                    msg = (Message)mMsgQueueNextMethod.Invoke(msgQueue, new Java.Lang.Object[] { });
                }
                catch (Java.Lang.IllegalArgumentException e)
                {
                    e.PrintStackTrace();
                }
                catch (Java.Lang.IllegalAccessException e)
                {
                    e.PrintStackTrace();
                }
                catch (Java.Lang.Reflect.InvocationTargetException e)
                {
                    e.PrintStackTrace();
                }
                catch { }
                if (msg != null)
                {
                    Handler targetHandler = null;
                    try
                    {
                        targetHandler = (Handler)mMsgTargetFiled.Get(msg);
                    }
                    catch (Java.Lang.IllegalArgumentException e)
                    {
                        e.PrintStackTrace();
                    }
                    catch (Java.Lang.IllegalAccessException e)
                    {
                        e.PrintStackTrace();
                    }
                    catch { }
                    // A message with no target handler ends the modal loop even without a button
                    // press, and result then stays NONE.
                    if (targetHandler == null)
                    {
                        mQuitModal = true;
                    }
                    else
                    {
                        // Dispatching here is what runs the button click, whose handler sets
                        // mQuitModal before the loop tests it again.
                        targetHandler.DispatchMessage(msg);
                    }
                }
            }
        }

        public DialogResult ShowDialog(Activity activity, string tekst)
        {
            return ShowDialog(activity, tekst, "", MessageBoxButtons.OK);
        }

        public DialogResult ShowDialog(Activity activity, string tekst, string tytul)
        {
            return ShowDialog(activity, tekst, tytul, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Okno modalne z komunikatem, czeka na wybór użytkownika
        /// </summary>
        public DialogResult ShowDialog(Activity activity, string tekst, string tytul, MessageBoxButtons przyciski)
        {
            if (!prepareModal()) return DialogResult.NONE;

            AlertDialog.Builder alert = new AlertDialog.Builder(activity);

            alert.SetTitle(tytul);
            alert.SetMessage(tekst);
            // With cancelling turned off, the buttons are the only way to close the dialog and so
            // the only way their handlers end the loop.
            alert.SetCancelable(false);
            // Reset so a reused instance does not return the previous dialog's answer.
            result = DialogResult.NONE;
            if (przyciski == MessageBoxButtons.YesNo)
            {
                alert.SetPositiveButton("Tak", (senderAlert, args) =>
                {
                    mQuitModal = true;
                    result = DialogResult.YES;
                });
                alert.SetNegativeButton("Nie", (senderAlert, args) =>
                {
                    mQuitModal = true;
                    result = DialogResult.NO;
                });
            }
            else
            {
                alert.SetPositiveButton("OK", (senderAlert, args) =>
                {
                    mQuitModal = true;
                    result = DialogResult.OK;
                });
            }

            AlertDialog dialog = alert.Create();
            dialog.Show();

            doModal();
            dialog.Dismiss();
            return result;
        }
    }
}
