/*
 * Shows a blocking date-picker dialog and returns once OK or Anuluj is pressed. ShowDialog builds
 * the AlertDialog, and doModal then pumps the current thread's message queue by hand until a
 * button lambda sets mQuitModal. It uses the MessageQueue.next method and Message.target field
 * that prepareModal obtains through reflection. The chosen date is left in wybrane, and the
 * pressed button decides the returned result.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang.Reflect;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Threading.Tasks;


namespace Ecadencier.Klasy
{
    class WyborData
    {
        public AlertDialog.Builder builder;

        public TaskCompletionSource<MessageBox.MessageResult> tcs;

        /// <summary>
        /// Written only by the two button lambdas.
        /// </summary>
        private MessageBox.DialogResult result;
        private bool mChoice, mQuitModal;
        private Java.Lang.Reflect.Method mMsgQueueNextMethod;
        private Java.Lang.Reflect.Field mMsgTargetFiled;
        private Activity mcontext;
        List<string> lista;

        /// <summary>
        /// Finds the non-public MessageQueue.next() and Message.target through reflection and makes
        /// them accessible. Any failed lookup returns false, and ShowDialog then returns NONE
        /// without showing a dialog.
        /// </summary>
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

        /// <summary>
        /// Nested loop that dispatches each queued message to its Handler until mQuitModal is set.
        /// There is no catch-all here, so an exception of a type not listed leaves the loop and
        /// propagates out of ShowDialog.
        /// </summary>
        private void doModal()
        {
            mQuitModal = false;
            MessageQueue msgQueue = Looper.MyQueue();
            while (!mQuitModal)
            {
                Message msg = null;
                try
                {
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
                    // A message with no target handler ends the loop instead of being dispatched.
                    if (targetHandler == null)
                    {
                        mQuitModal = true;
                    }
                    else
                    {
                        targetHandler.DispatchMessage(msg);
                    }
                }
            }
        }
        string napis = "";
        /// <summary>
        /// Starts as today's date and is replaced only when OK is pressed, so after Anuluj it keeps
        /// its previous value.
        /// </summary>
        public DateTime wybrane = DateTime.Today;
        private WyborData(Activity activity)
        {
            mcontext = activity;
        }

        public MessageBox.DialogResult ShowDialog()
        {
            if (!prepareModal()) return MessageBox.DialogResult.NONE;

            AlertDialog.Builder alert = new AlertDialog.Builder(mcontext);

            alert.SetTitle("");
            alert.SetMessage(napis);
            alert.SetCancelable(false);
            alert.SetView(Resource.Layout.WyborData);

            alert.SetPositiveButton("OK", (senderAlert, args) =>
            {
                // The sender is the dialog itself, so the picker is read from it and its DateTime
                // is copied into wybrane before the loop ends.
                wybrane = ((AlertDialog)senderAlert).FindViewById<DatePicker>(Resource.Id.datePicker).DateTime;
                mQuitModal = true;
                mChoice = true;
                result = MessageBox.DialogResult.OK;
            });
            alert.SetNeutralButton("Anuluj", (senderAlert, args) =>
            {
                mQuitModal = true;
                mChoice = false;
                result = MessageBox.DialogResult.CANCEL;
            });

            AlertDialog dialog = alert.Create();
            dialog.Show();
            
            // Blocks until a button ends the loop; only then is the dialog dismissed and the
            // result returned.
            doModal();
            dialog.Dismiss();
            return result;
        }
    }
}
