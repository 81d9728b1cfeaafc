/*
 * Lets the user view and edit several name lists held as DataTables on Program, plus the user
 * list, switching between them with a radio group. The checked radio button drives everything:
 * LoadView picks the table and button caption, while DodajItem and UsunItem pick the table to
 * change and the .txt file to write it back to. Tapping a row opens a popup menu whose chosen item
 * routes back to add, delete or PIN edit. Users are added and edited in ActivityAddUser, and the
 * user table is reloaded from users.txt when that activity returns Ok.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Content;
using Android.Views;
using Android.Widget;
using Ecadencier.Klasy;
using System.Data;
using Newtonsoft.Json;

namespace Ecadencier.Activities
{
	[Activity(Label = "ActivitySettings04", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class ActivitySettingsSlowniki : Activity
	{
		ListView Lista;
		TextView tryb;
		Button btDodaj;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Only the layout differs by Program.Model; both layouts must define every view ID
			// looked up below, or FindViewById returns null and the next line throws.
			if (Program.Model == "ET40")
			{
				SetContentView(Resource.Layout.layout_activity_settings_slowniki_40);
			}
			else
			{
				SetContentView(Resource.Layout.layout_activity_settings_slowniki);
			}
			RadioGroup radioGroup = FindViewById<RadioGroup>(Resource.Id.radiogroup);
			// The handler is attached before LoadView runs, so switching lists later always
			// rebuilds the adapter for the newly checked button.
			radioGroup.CheckedChange += RadioGroup_CheckedChange;
			tryb = FindViewById<TextView>(Resource.Id.textViewTryb);
			btDodaj = FindViewById<Button>(Resource.Id.button20);
			btDodaj.Click += BtDodaj_Click;
			Lista = FindViewById<ListView>(Resource.Id.listaObject);
			// LoadView reads tryb and btDodaj, so it must run only after both fields are assigned
			// above.
			LoadView();
			Lista.ItemClick += Lista_ItemClick;
		}

		void BtDodaj_Click(object sender, EventArgs e)
		{
			DodajItem();
		}

		void Lista_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// The row's text is read from the tag stored on the clicked view under id_zamowienia;
			// it becomes item3's title, and Popup_MenuItemClick reads that title back as the name
			// of the row to act on.
			string text = e.View.GetTag(Resource.Id.id_zamowienia).ToString();

			PopupMenu popup = new PopupMenu(this, e.View, GravityFlags.Right);
			popup.MenuInflater.Inflate(Resource.Menu.menu_edittek, popup.Menu);
			popup.Menu.FindItem(Resource.Id.item3).SetTitle(text);
			// item5 (PIN edit) applies only to the user list, so it is shown only when
			// radioButton12 is checked.
			if (FindViewById<RadioGroup>(Resource.Id.radiogroup).CheckedRadioButtonId == Resource.Id.radioButton12)
				popup.Menu.FindItem(Resource.Id.item5).SetVisible(true);
			else
				popup.Menu.FindItem(Resource.Id.item5).SetVisible(false);

			// PopupMenu hides icons by default, so its private mPopup field is read through Java
			// reflection in order to call setForceShowIcon(true) on it.
			Java.Lang.Reflect.Field mFieldPopup = popup.Class.GetDeclaredField("mPopup");
			mFieldPopup.Accessible = true;
			Java.Lang.Object mPopup = mFieldPopup.Get(popup);
			Java.Lang.Reflect.Method setForceIcons = mPopup.Class.GetDeclaredMethod("setForceShowIcon", Java.Lang.Boolean.Type);
			setForceIcons.Invoke(mPopup, true);
			// For the user list, users with Typ 0 get the add and delete items disabled; this
			// matches btDodaj being disabled for them in LoadView.
			if (Program.Uzytkownik.Typ == 0 && FindViewById<RadioGroup>(Resource.Id.radiogroup).CheckedRadioButtonId == Resource.Id.radioButton12)
			{
				try
				{
					popup.Menu.FindItem(Resource.Id.item1).SetEnabled(false);
					popup.Menu.FindItem(Resource.Id.item2).SetEnabled(false);
				}
				catch { }
			}
			popup.MenuItemClick += Popup_MenuItemClick;
			popup.Show();
		}

		/// <summary>
		/// Works out which action was chosen by comparing the clicked item's title, ignoring case,
		/// with the titles of item1, item2 and item5, and takes the row name from item3's title.
		/// </summary>
		void Popup_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
		{
			// ok stays -1 if the cast or the title reads throw; the method then returns before
			// popu, which would still be null, is used.
			int ok = -1;
			string val = "";
			string nazwa = "";
			PopupMenu popu = null;
			try
			{
				popu = (PopupMenu)sender;
				ok = 1;
				nazwa = popu.Menu.FindItem(Resource.Id.item3).ToString();
				val = e.Item.ToString();
			}
			catch (Exception) { }
			if (ok == -1)
				return;
			if (val.ToLower() == popu.Menu.FindItem(Resource.Id.item1).ToString().ToLower())
			{
				// Each action is queued with RunOnUiThread because it may open dialogs or
				// activities and rebuild the list adapter.
				RunOnUiThread(() =>
					DodajItem()
				);
				return;
			}
			if (val.ToLower() == popu.Menu.FindItem(Resource.Id.item2).ToString().ToLower())
			{
				RunOnUiThread(() =>
					UsunItem(nazwa)
				);
				return;
			}
			if (val.ToLower() == popu.Menu.FindItem(Resource.Id.item5).ToString().ToLower())
			{
				RunOnUiThread(() =>
					EditPin(nazwa)
				);
				return;
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
		}

		public override void OnBackPressed()
		{
			base.OnBackPressed();
		}

		/// <summary>
		/// Any change of list rebuilds the view from the table that belongs to the newly checked
		/// button.
		/// </summary>
		void RadioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
		{
			SaveView();
			LoadView();
		}

		/// <summary>
		/// Each radio button maps to one DataTable on Program; for every row the "nazwa" column is
		/// used both as the shown text and as the item's value.
		/// </summary>
		void LoadView()
		{
			int resId = FindViewById<RadioGroup>(Resource.Id.radiogroup).CheckedRadioButtonId;
			// The header shows the caption of the checked radio button, so it always names the
			// list on screen.
			tryb.Text = FindViewById<RadioButton>(resId).Text;
			// The add button is re-enabled first, because only the user-list branch may disable it
			// again.
			btDodaj.Enabled = true;
			if (resId == Resource.Id.radioButton1)
			{
				System.Collections.Generic.List<ListViewTools.SimpleListItemElementClass1Cols> list = new System.Collections.Generic.List<ListViewTools.SimpleListItemElementClass1Cols>();
				foreach (DataRow row in Program.ListaPowodStrat.Rows)
				{
					list.Add(new ListViewTools.SimpleListItemElementClass1Cols(row["nazwa"].ToString(), row["nazwa"].ToString()));

				}
				Lista.Adapter = new ListViewTools.SimpleListItem1Adapter(this, list);
				btDodaj.Text = "Dodaj przyczynę straty";
			}
			if (resId == Resource.Id.radioButton2)
			{
				System.Collections.Generic.List<ListViewTools.SimpleListItemElementClass1Cols> list = new System.Collections.Generic.List<ListViewTools.SimpleListItemElementClass1Cols>();
				foreach (DataRow row in Program.ListaRodzajeEtykiet.Rows)
				{
					list.Add(new ListViewTools.SimpleListItemElementClass1Cols(row["nazwa"].ToString(), row["nazwa"].ToString()));
				}
				Lista.Adapter = new ListViewTools.SimpleListItem1Adapter(this, list);
				btDodaj.Text = "Dodaj rodzaj etykiety";
			}
			if (resId == Resource.Id.radioButton3)
			{
				System.Collections.Generic.List<ListViewTools.SimpleListItemElementClass1Cols> list = new System.Collections.Generic.List<ListViewTools.SimpleListItemElementClass1Cols>();
				foreach (DataRow row in Program.ListaPrzyczynPrzeceny.Rows)
				{
					list.Add(new ListViewTools.SimpleListItemElementClass1Cols(row["nazwa"].ToString(), row["nazwa"].ToString()));

				}
				Lista.Adapter = new ListViewTools.SimpleListItem1Adapter(this, list);
				btDodaj.Text = "Dodaj przyczynę przeceny";
			}
			if (resId == Resource.Id.radioButton5)
			{
				System.Collections.Generic.List<ListViewTools.SimpleListItemElementClass1Cols> list = new System.Collections.Generic.List<ListViewTools.SimpleListItemElementClass1Cols>();
				foreach (DataRow row in Program.ListaDostawcowBaza.Rows)
				{
					list.Add(new ListViewTools.SimpleListItemElementClass1Cols(row["nazwa"].ToString(), row["nazwa"].ToString()));

				}
				Lista.Adapter = new ListViewTools.SimpleListItem1Adapter(this, list);
				btDodaj.Text = "Dodaj dostawcę";
			}
			if (resId == Resource.Id.radioButton12)
			{
				// For the user list, adding is blocked when the logged-in user's Typ is 0.
				btDodaj.Enabled = !(Program.Uzytkownik.Typ == 0);
				System.Collections.Generic.List<ListViewTools.SimpleListItemElementClass1Cols> list = new System.Collections.Generic.List<ListViewTools.SimpleListItemElementClass1Cols>();
				foreach (DataRow row in Program.ListaUzytkownikow.Rows)
				{
					list.Add(new ListViewTools.SimpleListItemElementClass1Cols(row["nazwa"].ToString(), row["nazwa"].ToString()));

				}
				Lista.Adapter = new ListViewTools.SimpleListItem1Adapter(this, list);
				btDodaj.Text = "Dodaj użytkownika";
			}
		}

		void SaveView()
		{
		}

		/// <summary>
		/// Adds one entry to the list that is currently checked. For the four plain lists it asks
		/// for a name, rejects an empty name or an exact duplicate (the check is case-sensitive, so
		/// "Abc" and "abc" can both exist), appends the row, saves the whole table as XML with its
		/// schema and reloads the view. For users it opens ActivityAddUser instead.
		/// </summary>
		void DodajItem()
		{
			int resId = FindViewById<RadioGroup>(Resource.Id.radiogroup).CheckedRadioButtonId;
			if (resId == Resource.Id.radioButton1)
			{
				InputBox inputBox = new InputBox(this, "Wpisz powód straty", "", false);
				// Cancelling the dialog or leaving it empty adds nothing; text made only of spaces
				// is still accepted.
				if (inputBox.ShowDialog() != MessageBox.DialogResult.OK)
					return;
				if (inputBox.textBox1.Text == "")
					return;
				string nazwa = inputBox.textBox1.Text;
				for (int i = 0; i < Program.ListaPowodStrat.Rows.Count; i++)
				{
					DataRow dr = Program.ListaPowodStrat.Rows[i];
					if (dr["nazwa"].ToString() == nazwa)
					{
						MessageBox mb = new MessageBox();
						mb.ShowDialog(this, "Istnieje juz taki powód");
						return;
					}
				}
				// The single value fills the table's first column, which is expected to be
				// "nazwa".
				Program.ListaPowodStrat.Rows.Add(new object[] { nazwa });
				// The table is rewritten in full after every change, and WriteSchema keeps the
				// column definitions in the file.
				Program.ListaPowodStrat.WriteXml(System.IO.Path.Combine(Program.ApplicationPath, "powodystrat.txt"), XmlWriteMode.WriteSchema);
				LoadView();
				return;
			}
			if (resId == Resource.Id.radioButton2)
			{
				InputBox inputBox = new InputBox(this, "Wpisz rodzaj etykiety", "", false);
				if (inputBox.ShowDialog() != MessageBox.DialogResult.OK)
					return;
				if (inputBox.textBox1.Text == "")
					return;
				string nazwa = inputBox.textBox1.Text;
				for (int i = 0; i < Program.ListaRodzajeEtykiet.Rows.Count; i++)
				{
					DataRow dr = Program.ListaRodzajeEtykiet.Rows[i];
					if (dr["nazwa"].ToString() == nazwa)
					{
						MessageBox mb = new MessageBox();
						mb.ShowDialog(this, "Istnieje juz taki rodzaj etykiety");
						return;
					}
				}
				Program.ListaRodzajeEtykiet.Rows.Add(new object[] { nazwa });
				Program.ListaRodzajeEtykiet.WriteXml(System.IO.Path.Combine(Program.ApplicationPath, "rodzajeetykiet.txt"), XmlWriteMode.WriteSchema);
				LoadView();
				return;
			}
			if (resId == Resource.Id.radioButton3)
			{
				InputBox inputBox = new InputBox(this, "Wpisz przyczynę przeceny", "", false);
				if (inputBox.ShowDialog() != MessageBox.DialogResult.OK)
					return;
				if (inputBox.textBox1.Text == "")
					return;
				string nazwa = inputBox.textBox1.Text;
				for (int i = 0; i < Program.ListaPrzyczynPrzeceny.Rows.Count; i++)
				{
					DataRow dr = Program.ListaPrzyczynPrzeceny.Rows[i];
					if (dr["nazwa"].ToString() == nazwa)
					{
						MessageBox mb = new MessageBox();
						mb.ShowDialog(this, "Istnieje juz taka przyczyna przeceny");
						return;
					}
				}
				Program.ListaPrzyczynPrzeceny.Rows.Add(new object[] { nazwa });
				Program.ListaPrzyczynPrzeceny.WriteXml(System.IO.Path.Combine(Program.ApplicationPath, "przyczynyprzecen.txt"), XmlWriteMode.WriteSchema);
				LoadView();
				return;
			}
			if (resId == Resource.Id.radioButton5)
			{
				InputBox inputBox = new InputBox(this, "Wpisz nazwę dostawcy oznaczajćego \"bazę\"", "", false);
				if (inputBox.ShowDialog() != MessageBox.DialogResult.OK)
					return;
				if (inputBox.textBox1.Text == "")
					return;
				string nazwa = inputBox.textBox1.Text;
				for (int i = 0; i < Program.ListaDostawcowBaza.Rows.Count; i++)
				{
					DataRow dr = Program.ListaDostawcowBaza.Rows[i];
					if (dr["nazwa"].ToString() == nazwa)
					{
						MessageBox mb = new MessageBox();
						mb.ShowDialog(this, "Istnieje juz taki dostawca");
						return;
					}
				}
				Program.ListaDostawcowBaza.Rows.Add(new object[] { nazwa });
				Program.ListaDostawcowBaza.WriteXml(System.IO.Path.Combine(Program.ApplicationPath, "dostawcybaza.txt"), XmlWriteMode.WriteSchema);
				LoadView();
				return;
			}
			if (resId == Resource.Id.radioButton12)
			{
				// EDYCJA false opens the user screen in add mode; request code 1 is handled in
				// OnActivityResult.
				Intent intent = new Intent(this, typeof(ActivityAddUser));
				Bundle b = new Bundle();
				b.PutBoolean("EDYCJA", false);
				intent.PutExtras(b);
				StartActivityForResult(intent, 1);
				return;
			}
		}

		/// <summary>
		/// Removes the entry with the given name from the checked list. Only the first exact match
		/// is removed; the loop then stops, so it never keeps indexing into the collection it has
		/// just shrunk. When nothing matches, the file is left unchanged and the view is simply
		/// reloaded.
		/// </summary>
		private void UsunItem(string nazwa)
		{
			int resId = FindViewById<RadioGroup>(Resource.Id.radiogroup).CheckedRadioButtonId;
			if (resId == Resource.Id.radioButton1)
			{
				for (int i = 0; i < Program.ListaPowodStrat.Rows.Count; i++)
				{
					DataRow dr = Program.ListaPowodStrat.Rows[i];
					if (dr["nazwa"].ToString() == nazwa)
					{
						Program.ListaPowodStrat.Rows.Remove(dr);
						Program.ListaPowodStrat.WriteXml(System.IO.Path.Combine(Program.ApplicationPath, "powodystrat.txt"), XmlWriteMode.WriteSchema);
						break;
					}
				}
				LoadView();
				return;
			}
			if (resId == Resource.Id.radioButton2)
			{
				for (int i = 0; i < Program.ListaRodzajeEtykiet.Rows.Count; i++)
				{
					DataRow dr = Program.ListaRodzajeEtykiet.Rows[i];
					if (dr["nazwa"].ToString() == nazwa)
					{
						Program.ListaRodzajeEtykiet.Rows.Remove(dr);
						Program.ListaRodzajeEtykiet.WriteXml(System.IO.Path.Combine(Program.ApplicationPath, "rodzajeetykiet.txt"), XmlWriteMode.WriteSchema);
						break;
					}
				}
				LoadView();
				return;
			}
			if (resId == Resource.Id.radioButton3)
			{
				for (int i = 0; i < Program.ListaPrzyczynPrzeceny.Rows.Count; i++)
				{
					DataRow dr = Program.ListaPrzyczynPrzeceny.Rows[i];
					if (dr["nazwa"].ToString() == nazwa)
					{
						Program.ListaPrzyczynPrzeceny.Rows.Remove(dr);
						Program.ListaPrzyczynPrzeceny.WriteXml(System.IO.Path.Combine(Program.ApplicationPath, "przyczynyprzecen.txt"), XmlWriteMode.WriteSchema);
						break;
					}
				}
				LoadView();
				return;
			}
			if (resId == Resource.Id.radioButton5)
			{
				for (int i = 0; i < Program.ListaDostawcowBaza.Rows.Count; i++)
				{
					DataRow dr = Program.ListaDostawcowBaza.Rows[i];
					if (dr["nazwa"].ToString() == nazwa)
					{
						Program.ListaDostawcowBaza.Rows.Remove(dr);
						Program.ListaDostawcowBaza.WriteXml(System.IO.Path.Combine(Program.ApplicationPath, "dostawcybaza.txt"), XmlWriteMode.WriteSchema);
						break;
					}
				}
				LoadView();
				return;
			}
			if (resId == Resource.Id.radioButton12)
			{
				// The logged-in user, matched by name, cannot be deleted.
				if (Program.Uzytkownik.Nazwa == nazwa)
				{
					new MessageBox().ShowDialog(this, "Nie można usunąć użytkownika aktualnie zalogowanego");
					return;
				}
				// User deletion goes through classUser rather than a table on this screen;
				// LoadView afterwards redraws from Program.ListaUzytkownikow.
				classUser c = new classUser();
				c.DeleteUser(nazwa);
				LoadView();
				return;
			}
		}

		/// <summary>
		/// Looks up the user by name, serializes that object to JSON under "USER" and opens
		/// ActivityAddUser in edit mode (EDYCJA true) with request code 2.
		/// </summary>
		void EditPin(string nazwa)
		{
			Intent intent = new Intent(this, typeof(ActivityAddUser));
			classUser user = new classUser();
			user.ZNajdzPoNazwie(nazwa);
			Bundle b = new Bundle();
			b.PutBoolean("EDYCJA", true);
			b.PutString("USER", JsonConvert.SerializeObject(user));
			intent.PutExtras(b);
			StartActivityForResult(intent, 2);
		}

		/// <summary>
		/// After adding (code 1) or editing (code 2) a user with result Ok, users.txt is read into
		/// a fresh DataTable that replaces Program.ListaUzytkownikow, and the list is redrawn. Any
		/// other result leaves the in-memory table unchanged.
		/// </summary>
		protected override void OnActivityResult(int requestCode, [GeneratedEnum]Android.App.Result resultCode, Intent data)
		{
			if (requestCode == 1)
			{
				if (resultCode == Result.Ok)
				{
					// A new DataTable is created so that ReadXml loads into empty rows and columns
					// instead of merging into the old table.
					Program.ListaUzytkownikow = new DataTable();
					Program.ListaUzytkownikow.ReadXml(System.IO.Path.Combine(Program.ApplicationPath, "users.txt"));
					LoadView();
					return;
				}
			}
			if (requestCode == 2)
			{
				if (resultCode == Result.Ok)
				{
					Program.ListaUzytkownikow = new DataTable();
					Program.ListaUzytkownikow.ReadXml(System.IO.Path.Combine(Program.ApplicationPath, "users.txt"));
					LoadView();
					return;
				}
			}
		}
	}
}
