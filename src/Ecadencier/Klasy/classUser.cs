/*
 * Checks and edits users kept as rows of the shared Program.ListaUzytkownikow table, with the
 * columns nazwa, typ and hash. Each operation finds the first row whose name equals the given one
 * exactly. Loguj and ZNajdzPoNazwie copy that row into Nazwa and Typ. ChangePin and DeleteUser
 * change the table and write all of it, with its schema, as XML to users.txt under
 * Program.ApplicationPath.
 */
using System;
using System.Data;
using System.IO;

namespace Ecadencier.Klasy
{
    /// <summary>
    /// Użytkownik programu (lista Program.ListaUzytkownikow, plik users.txt: nazwa, typ, hash)
    /// </summary>
    public class classUser
    {
        public string Nazwa = "";
        /// <summary>
        /// 0 - użytkownik, 1 - administrator
        /// </summary>
        public int Typ = 0;

        public classUser()
        {
        }

        /// <summary>
        /// Logowanie: sprawdza PIN użytkownika (skrót MD5) i wypełnia dane użytkownika
        /// </summary>
        public bool Loguj(string nazwa, string pin)
        {
            DataRow dr = ZnajdzWiersz(nazwa);
            if (dr == null)
            {
                return false;
            }
            // Only the PIN's hash is kept; the hash from Common.getMd5Hash is compared as text
            // with the stored one, and a failed login leaves Nazwa and Typ unchanged.
            if (dr["hash"].ToString() != new Common().getMd5Hash(pin))
            {
                return false;
            }
            Wczytaj(dr);
            return true;
        }

        public void ZNajdzPoNazwie(string nazwa)
        {
            DataRow dr = ZnajdzWiersz(nazwa);
            if (dr != null)
            {
                Wczytaj(dr);
            }
        }

        public void ChangePin(string nazwa, string pin)
        {
            DataRow dr = ZnajdzWiersz(nazwa);
            if (dr == null)
            {
                // An unknown name is ignored, without error and without saving.
                return;
            }
            dr["hash"] = new Common().getMd5Hash(pin);
            Zapisz();
        }

        public void DeleteUser(string nazwa)
        {
            DataRow dr = ZnajdzWiersz(nazwa);
            if (dr == null)
            {
                return;
            }
            Program.ListaUzytkownikow.Rows.Remove(dr);
            Zapisz();
        }

        private DataRow ZnajdzWiersz(string nazwa)
        {
            // A table not loaded yet behaves as an empty one, which also means Zapisz only runs
            // when the table exists.
            if (Program.ListaUzytkownikow == null)
            {
                return null;
            }
            foreach (DataRow dr in Program.ListaUzytkownikow.Rows)
            {
                if (dr["nazwa"].ToString() == nazwa)
                {
                    return dr;
                }
            }
            return null;
        }

        private void Wczytaj(DataRow dr)
        {
            Nazwa = dr["nazwa"].ToString();
            try
            {
                // A missing or non-numeric typ makes the user an ordinary user (0).
                Typ = Convert.ToInt32(dr["typ"]);
            }
            catch
            {
                Typ = 0;
            }
        }

        private void Zapisz()
        {
            Program.ListaUzytkownikow.WriteXml(Path.Combine(Program.ApplicationPath, "users.txt"), XmlWriteMode.WriteSchema);
        }
    }
}
