/*
 * Shows a blocking text-entry dialog and returns only once the user confirms or cancels, reopening
 * it until the entry passes validation. ShowDialog builds an AlertDialog, and doModal then pumps
 * the current thread's message queue by hand until a button, Enter or the IME Done action sets
 * mQuitModal. doModal uses the MessageQueue.next method and the Message.target field that
 * prepareModal obtains through Java reflection. The typed text is left in Tekst and the outcome is
 * returned as a DialogResult. Optional checks cover decimal format and a comparison against
 * StanMag, and an optional barcode scanner writes decoded data into the edit box.
 */
using System;
using Newtonsoft.Json;
using System.IO;
using System.Data.SqlClient;


using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;

using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang.Reflect;
using Android.Views.InputMethods;
using Symbol.XamarinEMDK.Barcode;
using static Symbol.XamarinEMDK.Barcode.ScanDataCollection;

namespace Ecadencier.Klasy
{
    class InputBox
    {
        public AlertDialog.Builder builder;

        public TaskCompletionSource<MessageBox.MessageResult> tcs;

        /// <summary>
        /// mQuitModal ends the doModal loop; the button lambdas and key handlers set it from inside
        /// messages that doModal itself dispatches.
        /// </summary>
        private bool mChoice, mQuitModal;
        private Java.Lang.Reflect.Method mMsgQueueNextMethod;
        private Java.Lang.Reflect.Field mMsgTargetFiled;
        private Activity mcontext;
        /// <summary>
        /// Receives the edit box contents after every pass of ShowDialog, including a pass that
        /// ended with Anuluj.
        /// </summary>
        public string Tekst = "";
        /// <summary>
        /// Upper bound for the entered quantity, used only when SprawdzajPrzekroczenieStanu is
        /// true.
        /// </summary>
        public decimal StanMag;
        public bool SprawdzajPrzekroczenieStanu = false;
        private string NapisInfo = "";
        /// <summary>
        /// Switches the keyboard to decimal numbers and requires the text to parse as a decimal;
        /// ZeZnakiem adds the sign flag to that keyboard.
        /// </summary>
        public bool NumericOnly = false;
        public bool ZeZnakiem = false;
        /// <summary>
        /// When set, the default text is selected when the dialog opens, so the first keystroke
        /// replaces it.
        /// </summary>
        public bool Zaznacz = false;
        private string WartoscDomyslna = "";
        /// <summary>
        /// Points to the edit box of the dialog currently shown; it is reassigned on each pass, and
        /// the scanner handler writes into it.
        /// </summary>
        public EditText textBox1;
        private bool Password = false;
        private MessageBox.DialogResult result;
        private ClassBarcode skaner;
        /// <summary>
        /// Loop condition of ShowDialog: while it stays false, a new dialog is opened.
        /// </summary>
        private bool poprawne = false;
        private bool TC27KeyboardShowed = false;

        public InputBox(Activity activity)
        {
            mcontext = activity;
        }
        public InputBox(Activity activity, string napis_info)
        {
            mcontext = activity;
            NapisInfo = napis_info;
        }
        public InputBox(Activity activity, string napis_info, string wartosc_domyslna, bool password)
        {
            mcontext = activity;
            NapisInfo = napis_info;
            WartoscDomyslna = wartosc_domyslna;
            Password = password;

        }
        /// <summary>
        /// Enables a ClassBarcode scanner during construction, so scanning starts before ShowDialog
        /// is called; ShowDialog disables it on both of its return paths.
        /// </summary>
        public InputBox(Activity activity, string napis_info, string wartosc_domyslna, bool password, bool _skaner)
        {
            mcontext = activity;
            NapisInfo = napis_info;
            WartoscDomyslna = wartosc_domyslna;
            Password = password;
            if (_skaner)
            {
                skaner = new ClassBarcode();
                skaner.OnScan += Skaner_OnScan;
                skaner.EnableInThread();
            }
        }

        /// <summary>
        /// Null data is ignored, and so is data that is empty once CR and LF are removed. For Data
        /// Matrix codes only the text before the first ';' is kept, so "ABC;12;X" becomes "ABC".
        /// </summary>
        private void Skaner_OnScan(ScanDataCollection.ScanData data)
        {
            String barcodeType = "";
            String barcodeData = "";
            string s2dekoduj = "";

            if (data != null )
            {
                barcodeType = "";
                barcodeData = "";
                barcodeData = data.Data.Replace("\r", "").Replace("\n", "");
                if (barcodeData == "")
                {
                    return;
                }
                barcodeType = data.LabelType.ToString();
                if (data.LabelType == ScanDataCollection.LabelType.Datamatrix)
                {
                    try
                    {
                        s2dekoduj = barcodeData;
                        barcodeData = barcodeData.Split(';')[0];
                        if (Parametry.skanuj2Deancena == false)
                        {
                            s2dekoduj = "";
                        }
                    }
                    catch  { }
                }
                // Replaces, rather than appends to, whatever is already in the edit box.
                textBox1.Text = barcodeData;
            }
            
        }

        /// <summary>
        /// Looks up the non-public MessageQueue.next() method and Message.target field through Java
        /// reflection and makes both accessible. A failed lookup prints its stack trace and returns
        /// false, and ShowDialog then returns NONE without showing anything.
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
        /// Runs a nested message loop on the calling thread's Looper queue. Each message is passed
        /// to its target Handler, so touches, clicks and key events keep working while ShowDialog's
        /// call stack stays blocked. The loop expects a thread with a Looper. A failed next() call
        /// only leaves msg null, and the loop tries again.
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
                    // A message that has no target handler ends the loop instead of being
                    // dispatched.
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
        /// <summary>
        /// Does nothing when Program.Keyboard is set; otherwise it toggles the soft keyboard with
        /// the Implicit flag.
        /// </summary>
        public void ShowKeyboard()
        {
            if (Program.Keyboard) return;

            InputMethodManager imm = (InputMethodManager)mcontext.GetSystemService(Context.InputMethodService);
            imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);
        }
        /// <summary>
        /// Same early exit as above, but toggles with the Forced flag.
        /// </summary>
        public void ShowKeyboard(EditText t)
        {
            if (Program.Keyboard) return;
            InputMethodManager imm = (InputMethodManager)mcontext.GetSystemService(Context.InputMethodService);
            imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Clears focus first, then hides the keyboard bound to the edit box's window token.
        /// </summary>
        public void hideSoftKeyboard(EditText mEtSearch, Context context)
        {
            mEtSearch.ClearFocus();
            InputMethodManager imm = (InputMethodManager)mcontext.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(mEtSearch.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Returns OK, CANCEL or NONE. Each pass creates and shows a fresh dialog from the same
        /// builder, blocks in doModal, copies the text into Tekst and cancels the dialog. A pass is
        /// accepted when the text is non-empty, when Password is set even if the text is empty, or
        /// when Anuluj was pressed.
        /// </summary>
        public MessageBox.DialogResult ShowDialog()
        {
            poprawne = false;
            if (!prepareModal())
            {
                if (skaner != null)
                {
                    skaner.DisableInThread();
                }
                return MessageBox.DialogResult.NONE;
            }
            AlertDialog.Builder alert = new AlertDialog.Builder(mcontext);

            alert.SetTitle("");
            alert.SetMessage(NapisInfo);
            alert.SetCancelable(false);
            // Set once before the loop and changed only by the buttons and key handlers, so it is
            // not reset between passes.
            result = MessageBox.DialogResult.NONE;
            alert.SetView(Resource.Layout.inputbox1);
            // Runs inside a message dispatched by doModal, so the loop sees mQuitModal right after
            // this dispatch returns.
            alert.SetPositiveButton("OK", (senderAlert, args) =>
            {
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
            while (!poprawne)
            {
                AlertDialog dialog = alert.Create();
                dialog.Show();
                //Dodawane aby zabezpieczyc musi byc po dialog.Show();
                textBox1 = dialog.FindViewById<EditText>(Resource.Id.textBoxValue);
                // Plain text is the default input type. The numeric and password branches below
                // overwrite it, and Password comes last, so it wins when both are set.
                dialog.FindViewById<EditText>(Resource.Id.textBoxValue).InputType = Android.Text.InputTypes.ClassText;
                dialog.FindViewById<EditText>(Resource.Id.textBoxValue).ShowSoftInputOnFocus = true;
                // Every pass restores the default value, so text rejected on an earlier pass is
                // not shown again.
                dialog.FindViewById<EditText>(Resource.Id.textBoxValue).Text = WartoscDomyslna;
                if (Zaznacz)
                {
                    dialog.FindViewById<EditText>(Resource.Id.textBoxValue).SelectAll();
                }
                // Enter and the Done action confirm with OK without going through the dialog's OK
                // button.
                dialog.FindViewById<EditText>(Resource.Id.textBoxValue).KeyPress += A_KeyPress;
                dialog.FindViewById<EditText>(Resource.Id.textBoxValue).EditorAction += InputBox_EditorAction;
                
                // Only Program.AndroidWersja values 10, 11, 13 and 14 change the soft input mode:
                // 14 uses StateAlwaysVisible and the others StateVisible. Any other value keeps
                // the window's default.
                if (Program.AndroidWersja == 10)
                {
                    dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
                }
                if (Program.AndroidWersja == 11)
                {
                    dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
                }
                if (Program.AndroidWersja == 13)
                {
                    dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
                }
                if (Program.AndroidWersja == 14)
                {
                    dialog.Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);
                }


                if (NumericOnly == true)
                {
                    if (ZeZnakiem == true)
                    {
                        dialog.FindViewById<EditText>(Resource.Id.textBoxValue).InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal | Android.Text.InputTypes.NumberFlagSigned;
                    }
                    else
                    {
                        dialog.FindViewById<EditText>(Resource.Id.textBoxValue).InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;

                    }
                }
                if (Password == true)
                {
                    dialog.FindViewById<EditText>(Resource.Id.textBoxValue).InputType = Android.Text.InputTypes.TextVariationPassword | Android.Text.InputTypes.ClassText;
                }
                //Pola edycyjne (żeby działała wirtualna klawiatura)
                EditText txtVal = dialog.FindViewById<EditText>(Resource.Id.textBoxValue);
                // The edit box takes focus before the keyboard is toggled, so typing goes into it.
                txtVal.RequestFocus();
                //Wyświetlenie wirtualnej klawiatury
                ShowKeyboard();
                // Blocks here until a button, Enter or Done sets mQuitModal.
                doModal();
                dialog.Window.SetSoftInputMode(SoftInput.StateHidden);
                hideSoftKeyboard(dialog.FindViewById<EditText>(Resource.Id.textBoxValue), mcontext);
                // The text is read before Cancel, while the dialog's views are still in hand.
                Tekst = dialog.FindViewById<EditText>(Resource.Id.textBoxValue).Text;
                dialog.Cancel();
                // An empty OK on a non-password box leaves poprawne false, so the same prompt
                // opens again.
                if (Tekst != "")
                {
                    poprawne = true;
                }
                else if(Password == true && Tekst == "")
                {
                    poprawne = true;
                }
                // Anuluj accepts the pass whatever was typed, so neither check below runs.
                if (result == MessageBox.DialogResult.CANCEL)
                {
                    poprawne = true;
                }
                else if (poprawne == true)
                {
                    if (NumericOnly == true)
                    {
                        try
                        {
                            // Parses with the current culture first; if that fails, '.' is swapped
                            // for ',' and parsing is retried, so "2.5" is tried again as "2,5". If
                            // both attempts fail, a toast is shown and continue reopens the
                            // dialog.
                            Convert.ToDecimal(Tekst);
                        }
                        catch
                        {
                            try
                            {
                                Convert.ToDecimal(Tekst.Replace(".", ","));
                            }
                            catch
                            {
                                Android.Widget.Toast.MakeText(mcontext, "Nieprawidłowy format liczby.", Android.Widget.ToastLength.Short).Show();
                                poprawne = false;
                                continue;
                            }
                        }
                    }
                    if (SprawdzajPrzekroczenieStanu == true)
                    {

                        // Three parse attempts: the text as typed, then with ',' turned into '.',
                        // then with '.' turned into ','.
                        decimal s = 0;
                        try
                        {
                            s = Convert.ToDecimal(Tekst);
                        }
                        catch
                        {
                            try
                            {
                                s = Convert.ToDecimal(Tekst.Replace(",", "."));
                            }
                            catch
                            {
                                try
                                {
                                    s = Convert.ToDecimal(Tekst.Replace(".", ","));
                                }
                                catch
                                {
                                    Android.Widget.Toast.MakeText(mcontext, "Nieprawidłowy format liczby.", Android.Widget.ToastLength.Short).Show();
                                    poprawne = false;
                                    continue;
                                }
                            }
                        }
                        // With StanMag 10, an entry of 12 raises a Yes/No warning: any answer but
                        // YES reopens the input, while YES keeps 12. An entry of 10 passes without
                        // a warning.
                        if (s > StanMag)
                        {
                            if (new MessageBox().ShowDialog(mcontext, "Podana ilość przekracza dostępny stan towaru\nCzy chcesz podać tą ilość towaru w kompletacji?", "Ostrzeżenie", MessageBox.MessageBoxButtons.YesNo) != MessageBox.DialogResult.YES)
                                poprawne = false;
                        }
                    }
                }
            }
            // Matches the scanner shutdown on the early return above.
            if (skaner != null)
            {
                skaner.DisableInThread();
            }
            return result;
        }
        /// <summary>
        /// Only the Done action confirms; other editor actions leave the loop running.
        /// </summary>
        private void InputBox_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {

            if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
            {
                result = MessageBox.DialogResult.OK;
                mQuitModal = true;

            }
        }

        /// <summary>
        /// Enter is consumed, so no newline reaches the box. Other keys are marked unhandled, so
        /// the EditText processes them normally.
        /// </summary>
        private void A_KeyPress(object sender, View.KeyEventArgs e)
        {
            if (e.KeyCode == Keycode.Enter)
            {
                e.Handled = true;
                result = MessageBox.DialogResult.OK;
                mQuitModal = true;
            }
            else e.Handled = false;
        }
    }
}
