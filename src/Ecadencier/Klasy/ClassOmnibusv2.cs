/*
 * Finds a product's lowest price over a look-back period for the Omnibus rule. The period runs
 * from a given start date to the day before the promotion starts when IsPromo is set, or to today
 * otherwise. WczytajElementy collects dated prices into Elementy from the price history, the
 * system promotion row and the product row on Program.SqlConnTowary. ObliczNajnizszaCene then
 * picks the lowest positive one into NajnizszaCena. IsPromo and PromocjaStart must be set before
 * WczytajElementy, because the period end and the promotion query both read them. Read and parse
 * failures are swallowed, so missing data only means fewer elements.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Mono.Data.Sqlite;

namespace Ecadencier.klasy
{
    /// <summary>
    /// Dyrektywa Omnibus: najniższa cena towaru z 30 dni przed obniżką (promocją),
    /// a gdy towar nie jest w promocji - z 30 dni przed dniem dzisiejszym.
    /// Źródła cen (baza towarów): historia cen pozycje_traceart/traceart,
    /// ceny min30price z tabel towary i promocjewsystemie, cena przed obniżką (stara) i cena bieżąca.
    /// </summary>
    public class ClassOmnibusv2
    {
        /// <summary>
        /// One dated price; a zero price with DateTime.MinValue stands for no price found.
        /// </summary>
        public class ElementCeny
        {
            public DateTime data;
            public decimal cena;

            public ElementCeny()
            {
                data = DateTime.MinValue;
                cena = 0;
            }

            public ElementCeny(DateTime _data, decimal _cena)
            {
                data = _data;
                cena = _cena;
            }
        }

        /// <summary>
        /// Today minus 30 days, fixed when the object is built; WczytajElementy takes its own start
        /// date as a parameter.
        /// </summary>
        public DateTime Data30Wstecz;
        public DateTime PromocjaStart;
        public DateTime PromocjaKoniec;
        public bool IsPromo;
        public List<ElementCeny> Elementy;
        public ElementCeny NajnizszaCena;

        public ClassOmnibusv2()
        {
            Data30Wstecz = DateTime.Today.AddDays(-30);
            PromocjaStart = PromocjaKoniec = DateTime.MinValue;
            IsPromo = false;
            Elementy = new List<ElementCeny>();
            NajnizszaCena = new ElementCeny();
        }

        /// <summary>
        /// Ostatni dzień okresu: dzień przed rozpoczęciem promocji albo dzisiaj
        /// </summary>
        private DateTime DataKoniec
        {
            get
            {
                // A promotion without a start date falls back to today as the end.
                if (IsPromo && PromocjaStart > DateTime.MinValue)
                {
                    // For a promotion starting on day 15 the period ends on day 14, so the
                    // promotion's own start day is left out.
                    return PromocjaStart.Date.AddDays(-1);
                }
                return DateTime.Today;
            }
        }

        /// <summary>
        /// Wczytuje ceny towaru obowiązujące od daty data_od do DataKoniec
        /// </summary>
        public void WczytajElementy(string ean, string itm8, DateTime data_od)
        {
            // Each call rebuilds the list from scratch. Null codes become empty strings, so the
            // product query's @itm8='' test can match.
            Elementy.Clear();
            DateTime od = data_od.Date;
            DateTime koniec = DataKoniec;
            if (ean == null) ean = "";
            if (itm8 == null) itm8 = "";

            //historia cen: c_promocyjna obowiązuje od data_start do data_end, c_przekreslona to cena regularna z dnia zapisu
            SqliteCommand cmd = new SqliteCommand("SELECT date(t.creationtime),CAST(Replace(p.c_przekreslona,',','.') as decimal),CAST(Replace(p.c_promocyjna,',','.') as decimal),date(p.data_start),date(p.data_end) FROM pozycje_traceart p JOIN traceart t ON p.IdTraceart=t.Id WHERE p.ean=@ean ORDER BY t.creationtime", Program.SqlConnTowary);
            cmd.Parameters.AddWithValue("@ean", ean);
            SqliteDataReader read = null;
            decimal cena_na_poczatek = 0;
            try
            {
                read = cmd.ExecuteReader();
                while (read.Read())
                {
                    try
                    {
                        // Rows come oldest first. A row whose values fail to parse is skipped by
                        // the inner catch without stopping the loop.
                        DateTime data_zapisu = NaDate(read.GetValue(0));
                        decimal c_przekreslona = NaDecimal(read.GetValue(1));
                        decimal c_promocyjna = NaDecimal(read.GetValue(2));
                        DateTime data_start = NaDate(read.GetValue(3));
                        DateTime data_end = NaDate(read.GetValue(4));

                        // A promotional price counts when its run overlaps the period, and an open
                        // end date counts as still running. A run that began earlier is dated at
                        // the period start: a promotion from day 1 to day 20, with the period
                        // starting on day 10, adds its price dated day 10.
                        if (c_promocyjna > 0 && data_start != DateTime.MinValue && data_start <= koniec && (data_end == DateTime.MinValue || data_end >= od))
                        {
                            Elementy.Add(new ElementCeny(data_start < od ? od : data_start, c_promocyjna));
                        }
                        if (c_przekreslona > 0 && data_zapisu >= od && data_zapisu <= koniec)
                        {
                            Elementy.Add(new ElementCeny(data_zapisu, c_przekreslona));
                        }
                        //ostatnia cena zapisana przed okresem obowiązuje jeszcze na jego początku
                        if (c_przekreslona > 0 && data_zapisu <= od)
                        {
                            // Because rows are ordered by creation time, the last qualifying row
                            // wins. A record made on the start day itself is both added above and
                            // kept here.
                            cena_na_poczatek = c_przekreslona;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            if (read != null)
            {
                if (!read.IsClosed)
                    read.Close();
                read.Dispose();
            }
            cmd.Dispose();
            if (cena_na_poczatek > 0)
            {
                // Dated at the period start, so the price in force on the first day counts even
                // when no record falls inside the period.
                Elementy.Add(new ElementCeny(od, cena_na_poczatek));
            }

            //ceny z bazy towarów
            if (IsPromo)
            {
                // Only the first row matching either code and the exact promotion start day is
                // read.
                cmd = new SqliteCommand("SELECT CAST(Replace(min30price,',','.') as decimal),date(min30price_date),CAST(Replace(stara,',','.') as decimal) FROM promocjewsystemie WHERE (ean=@ean OR itm8=@itm8) AND date(data_start)=date(@data_start)", Program.SqlConnTowary);
                cmd.Parameters.AddWithValue("@ean", ean);
                cmd.Parameters.AddWithValue("@itm8", itm8);
                cmd.Parameters.AddWithValue("@data_start", PromocjaStart.ToString("yyyy-MM-dd"));
                read = null;
                try
                {
                    read = cmd.ExecuteReader();
                    if (read.Read())
                    {
                        decimal min30 = 0;
                        DateTime min30data = DateTime.MinValue;
                        try
                        {
                            min30 = NaDecimal(read.GetValue(0));
                            min30data = NaDate(read.GetValue(1));
                        }
                        catch
                        {
                        }
                        if (min30 > 0)
                        {
                            // The promotion's stored 30-day minimum is taken without a range check
                            // and is dated at the period end when it has no date.
                            Elementy.Add(new ElementCeny(min30data == DateTime.MinValue ? koniec : min30data, min30));
                        }
                        // A failure parsing stara lands in the outer catch, after a valid min30
                        // has already been added.
                        decimal stara = NaDecimal(read.GetValue(2));
                        if (stara > 0)
                        {
                            Elementy.Add(new ElementCeny(koniec, stara));
                        }
                    }
                }
                catch
                {
                }
                if (read != null)
                {
                    if (!read.IsClosed)
                        read.Close();
                    read.Dispose();
                }
                cmd.Dispose();
            }

            // Product rows with the highest priorytet come first. An empty itm8 matches any row
            // with that EAN.
            cmd = new SqliteCommand("SELECT CAST(Replace(csprzedazy,',','.') as decimal),CAST(Replace(min30price,',','.') as decimal),date(min30price_date) FROM towary WHERE ean=@ean AND (itm8=@itm8 OR @itm8='') ORDER BY priorytet DESC", Program.SqlConnTowary);
            cmd.Parameters.AddWithValue("@ean", ean);
            cmd.Parameters.AddWithValue("@itm8", itm8);
            read = null;
            try
            {
                read = cmd.ExecuteReader();
                if (read.Read())
                {
                    //cena bieżąca obowiązuje dzisiaj
                    decimal cena = NaDecimal(read.GetValue(0));
                    // The current selling price counts only when today lies inside the period. For
                    // a promotion, that needs the promotion to start at least two days after
                    // today.
                    if (cena > 0 && DateTime.Today >= od && DateTime.Today <= koniec)
                    {
                        Elementy.Add(new ElementCeny(DateTime.Today, cena));
                    }
                    // Outside a promotion, the product row's own 30-day minimum is used if it is
                    // undated or dated inside the period; an undated one is dated at the period
                    // end.
                    if (!IsPromo)
                    {
                        decimal min30 = 0;
                        DateTime min30data = DateTime.MinValue;
                        try
                        {
                            min30 = NaDecimal(read.GetValue(1));
                            min30data = NaDate(read.GetValue(2));
                        }
                        catch
                        {
                        }
                        if (min30 > 0 && (min30data == DateTime.MinValue || (min30data >= od && min30data <= koniec)))
                        {
                            Elementy.Add(new ElementCeny(min30data == DateTime.MinValue ? koniec : min30data, min30));
                        }
                    }
                }
            }
            catch
            {
            }
            if (read != null)
            {
                if (!read.IsClosed)
                    read.Close();
                read.Dispose();
            }
            cmd.Dispose();
        }

        /// <summary>
        /// Wybiera najniższą cenę spośród wczytanych (cena 0, gdy brak danych)
        /// </summary>
        public void ObliczNajnizszaCene()
        {
            // Starts from a zero price, so with no positive element the result stays zero with
            // DateTime.MinValue.
            NajnizszaCena = new ElementCeny();
            foreach (ElementCeny e in Elementy)
            {
                if (e.cena <= 0)
                    continue;
                // The strict comparison keeps the first of equal prices. For 10.00, 8.50, 8.50 the
                // first 8.50 element is chosen, and NajnizszaCena refers to that same object in
                // Elementy.
                if (NajnizszaCena.cena == 0 || e.cena < NajnizszaCena.cena)
                {
                    NajnizszaCena = e;
                }
            }
        }

        private decimal NaDecimal(object o)
        {
            if (o == null || o == DBNull.Value)
                return 0;
            if (o is string)
            {
                // Comma decimals from the database become dots for invariant parsing, so " 12,50 "
                // gives 12.50. A string that still won't parse throws to the caller's catch.
                string s = ((string)o).Trim().Replace(",", ".");
                if (s == "")
                    return 0;
                return decimal.Parse(s, NumberStyles.Number, CultureInfo.InvariantCulture);
            }
            return Convert.ToDecimal(o);
        }

        private DateTime NaDate(object o)
        {
            if (o == null || o == DBNull.Value)
                return DateTime.MinValue;
            // The time of day is always dropped, so the comparisons against the period work on
            // whole days.
            if (o is DateTime)
                return ((DateTime)o).Date;
            string s = o.ToString().Trim();
            if (s == "")
                return DateTime.MinValue;
            return DateTime.Parse(s, CultureInfo.InvariantCulture).Date;
        }
    }
}
