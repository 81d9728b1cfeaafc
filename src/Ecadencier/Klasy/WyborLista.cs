/*
 * Shows a blocking list of strings and returns once the user taps an item or presses Anuluj. The
 * constructors take the items either from a List<string> or from the first column of a DataTable.
 * ShowDialog fills a ListView with them, and doModal pumps the thread's message queue through the
 * reflected MessageQueue.next and Message.target. The loop ends when the item click or the cancel
 * button sets mQuitModal. The tapped string is left in wybrane, also readable through Nazwa, and
 * MChoice tells whether an item was picked.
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
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Threading.Tasks;


namespace Ecadencier.Klasy
{
    class WyborLista
    {
        public AlertDialog.Builder builder;

        public TaskCompletionSource<MessageBox.MessageResult> tcs;

        private bool mChoice, mQuitModal;
        private Java.Lang.Reflect.Method mMsgQueueNextMethod;
        private Java.Lang.Reflect.Field mMsgTargetFiled;
        private Activity mcontext;
        /// <summary>
        /// Row i of the ListView shows item i of this list, and a tap on row i returns it.
        /// </summary>
        List<string> lista;

        private string napis = "";
        /// <summary>
        /// Empty until an item is tapped; Anuluj leaves it unchanged.
        /// </summary>
        public string wybrane = "";
        private MessageBox.DialogResult result;

        public WyborLista(Activity activity)
        {
            mcontext = activity;
        }
        public WyborLista(Activity activity, List<string> _dane, string tytul)
        {
            mcontext = activity;
            napis = tytul;
            this.lista = _dane;

        }
        public string Nazwa 
        {
            get
            {
                return wybrane;
            }
            set
            {
                wybrane = value;
            }
        }
        /// <summary>
        /// True after an item tap, false after Anuluj.
        /// </summary>
        public bool MChoice
        {
            get
            {
                return mChoice;
            }
            set
            {
                mChoice = value;
            }
        }
        /// <summary>
        /// Each row contributes its first column as a string, so a row ("A", 5) adds "A"; DBNull
        /// becomes an empty string.
        /// </summary>
        public WyborLista(Activity activity, DataTable _dane, string tytul)
        {
            mcontext = activity;
            napis = tytul;
            lista = new List<string>();
            foreach (DataRow r in _dane.Rows)
            {
                lista.Add(r[0].ToString());
            }
        }

        /// <summary>
        /// Reflection lookup of the non-public next() and target members. Any failure returns
        /// false, and ShowDialog returns NONE without showing anything.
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
        /// Same nested message loop as the other dialogs, except for a pause before each fetch.
        /// </summary>
        private void doModal()
        {
            mQuitModal = false;
            MessageQueue msgQueue = Looper.MyQueue();
            while (!mQuitModal)
            {
                // Waits 50 ms before every fetch, so draining 20 queued messages takes at least
                // one second.
                System.Threading.Thread.Sleep(50);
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

        public MessageBox.DialogResult ShowDialog()
        {
            if (!prepareModal()) return MessageBox.DialogResult.NONE;

            AlertDialog.Builder alert = new AlertDialog.Builder(mcontext);
            alert.SetCancelable(false);

            // Builds a centered title on the grid background colour. If that throws a Java
            // exception, the dialog falls back to an empty title with napis as its message.
            try
            {
                TextView title = new TextView(alert.Context);
                title.Gravity = GravityFlags.Center;
                title.SetText(napis, null);
                title.SetPadding(12, 12, 12, 12);
                // The title size is 10 points.
                title.SetTextSize(Android.Util.ComplexUnitType.Pt, 10);
                Android.Graphics.Color c = new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(mcontext, Resource.Color.grid));
                title.SetBackgroundColor(c);
                title.SetTextColor(Android.Graphics.Color.Black);
                alert.SetCustomTitle(title);
            }
            catch (Java.Lang.Exception)
            {
                alert.SetTitle("");
                alert.SetMessage(napis);
            }
            alert.SetView(Resource.Layout.WyborLista);

            // Anuluj is the only button, because tapping an item is the confirmation; an empty
            // list can only be cancelled.
            alert.SetNeutralButton("Anuluj", (senderAlert, args) =>
            {
                mQuitModal = true;
                mChoice = false;
                result = MessageBox.DialogResult.CANCEL;
            });

            AlertDialog dialog = alert.Create();
            dialog.Show();
            // The ListView is looked up after Show, once the dialog's layout is in place.
            ListView Lista = dialog.FindViewById<ListView>(Resource.Id.Listview_WyborLista);
            Lista.Adapter = new ArrayAdapter<string>(mcontext, Android.Resource.Layout.SimpleListItem1, lista);
            Lista.ItemClick += Lista_ItemClick;
            doModal();
            dialog.Dismiss();
            return result;
        }

        /// <summary>
        /// e.Position indexes lista directly, so duplicate strings cannot be told apart by the
        /// caller.
        /// </summary>
        private void Lista_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            wybrane = lista[e.Position].ToString();
            mQuitModal = true;
            mChoice = true;
            result = MessageBox.DialogResult.OK;
        }
    }
}
