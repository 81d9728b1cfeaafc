/*
 * Looks up products in the SQLite product database by EAN, by ITM8 or through the kodyean table of
 * extra codes, and turns each result row into a PriceChecker.ClassItem. It also reads order
 * history, current promotions, delivery codes, weekly sales periods and purchase prices from other
 * connections held on Program. The six row lookups share one pattern. Each normalises the code
 * with long.Parse, rewrites variable-weight EANs to a prefix match, picks the query text by
 * TryConvert, then reads columns by position, most under their own try so that one unreadable
 * column leaves only that field at its default. Most failures are swallowed and give an empty item
 * with Found unset, an empty list, or the rows read before the failure. SearchListWszedzie chains
 * the three list lookups, and GetMultikody supplies the sibling codes used by SearchCenyZakupu.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Ecadencier.Klasy
{
    /// <summary>
    /// Holds no state apart from TryConvert. Most methods build a SqliteCommand on a connection
    /// owned by Program and dispose the command and its reader before returning. Connections are
    /// not opened or closed anywhere in this class.
    /// </summary>
    public static class ClassSearch
    {
        /// <summary>
        /// Returns the towary row with the highest priorytet for a scanned EAN, mapped to a
        /// ClassItem. When no row matches, the query fails, or a read outside the per-column tries
        /// throws, it returns a new ClassItem whose Found was never set.
        /// </summary>
        public static PriceChecker.ClassItem Search(string ean)
        {
            // Default result, returned as it is when no row is read or reading stops partway.
            var ret = new PriceChecker.ClassItem();
            // The round trip through long drops leading zeros and surrounding spaces. For example,
            // "05901234123457" becomes "5901234123457", which has 13 digits, so the prefix checks
            // below apply. Non-numeric input, or a value beyond the range of long, stays unchanged
            // because the exception is ignored.
            try { ean = long.Parse(ean).ToString(); } catch { }
            // eansearch is the value bound to @ean, while ean keeps the normalised scan so it can
            // be stored in eanOrg.
            var eansearch = ean;
            // 13-digit codes starting with 21, 24, 25, 27, 28 or 29 are treated as a seven-digit
            // item key followed by a variable tail, and the tail is zeroed here. For example,
            // 2912345012349 becomes 2912345000000.
            if (eansearch.Length == 13)
            {
                if (eansearch.StartsWith("21") || eansearch.StartsWith("24") || eansearch.StartsWith("29") || eansearch.StartsWith("25") || eansearch.StartsWith("27") || eansearch.StartsWith("28"))
                    eansearch = eansearch.Substring(0, 7) + "000000";
            }
            // Columns are read by position below, so this select list (ean at 0 through altjm at
            // 23) must stay in step with every GetX index. Sorting by priorytet descending makes
            // the single Read take the highest-priority row among duplicate EANs.
            var cmd = new Mono.Data.Sqlite.SqliteCommand("SELECT ean,nazwa,csprzedazy,stan,rotacja,coli,marka,czakupu,itm8,stan2,roznica,priorytet,nom,dostawca,aktywny,vat,dlv,zarzad,cast (jm as text) as jm,przelicznik,alert,czakupuCAD,rotacjasiec,altjm FROM towary WHERE ean=@ean order by priorytet desc", Program.SqlConnTowary);
            // When TryConvert is set, csprzedazy, rotacja and czakupu are converted in SQL after
            // ',' is replaced with '.', so a stored text '12,50' comes back as 12.5. The column
            // order matches the plain query, so the index-based reads work with either text.
            if (TryConvert) cmd.CommandText = "SELECT ean,nazwa,\r\n" +
                    "CAST (Replace(csprzedazy,',','.') as decimal) as [csprzedazy],\r\n" +
                    "stan,\r\n" +
                    "CAST (Replace(rotacja,',','.') as decimal) as [rotacja],\r\n" +
                    "coli,marka,\r\n" +
                    "CAST (Replace(czakupu,',','.') as decimal) as [czakupu],\r\n" +
                    "itm8,stan2,roznica,priorytet,nom,dostawca,aktywny,vat,dlv,zarzad,cast (jm as text) as jm,przelicznik,alert,czakupuCAD,rotacjasiec,altjm FROM towary WHERE ean=@ean order by priorytet DESC";
            // This test uses ean and not eansearch, because eansearch was already zero-padded
            // above. For the same prefixes the equality becomes LIKE and the pattern replaces the
            // padded key. For example, 2912345012349 searches '2912345%' and matches every stored
            // code with that seven-digit start.
            if (ean.Length == 13)
            {
                if (ean.StartsWith("21") || ean.StartsWith("24") || ean.StartsWith("29") || ean.StartsWith("25") || ean.StartsWith("27") || ean.StartsWith("28"))
                {
                    // A plain string replacement on the query text, so both query variants must
                    // contain exactly 'ean=@ean' for the prefix match to be switched on.
                    cmd.CommandText = cmd.CommandText.Replace("ean=@ean", "ean LIKE @ean");
                    eansearch = ean.Substring(0, 7) + "%";
                }
            }
            cmd.Parameters.AddWithValue("@ean", eansearch);
            Mono.Data.Sqlite.SqliteDataReader read = null;
            try
            {
                // If execution throws, read stays null and read.Read() below throws inside the
                // next try. The catch then leaves ret as the empty default item.
                read = cmd.ExecuteReader();
            }
            catch
            {
            }
            try
            {
                // Only the first row is mapped; any further matches with lower or equal priorytet
                // are ignored.
                if (read.Read())
                {
                    var item = new PriceChecker.ClassItem();
                    // eanOrg keeps the normalised scanned code while EAN takes the stored one. The
                    // two differ for weight codes matched through LIKE.
                    item.eanOrg = ean;
                    item.EAN = read.GetString(0);
                    item.Nazwa = read.GetString(1);
                    // Both prices start at 0 and stay 0 if their column cannot be read as a
                    // decimal, so an unreadable price does not discard the row.
                    decimal cenaZakupu = default;
                    decimal cena = default;
                    try
                    {
                        cenaZakupu = read.GetDecimal(7);
                    }
                    catch
                    {
                    }
                    try
                    {
                        cena = read.GetDecimal(2);
                    }
                    catch
                    {
                    }
                    item.cenaSprzedazy = cena;
                    try
                    {
                        item.StanMag = read.GetDecimal(3);
                    }
                    catch
                    { }
                    // Rotacja, COLI, Marka and ITM8 have no try of their own. A read that throws
                    // here jumps to the outer catch, so the partly filled item is dropped and ret
                    // stays the empty default.
                    item.Rotacja = read.GetDecimal(4);
                    item.COLI = read.GetString(5);
                    item.Marka = read.GetString(6);
                    item.cenaZakupu = cenaZakupu;
                    item.ITM8 = read.GetString(8);
                    try
                    {
                        item.Stan2 = read.GetDecimal(9);
                    }
                    catch
                    {
                        try
                        {
                            item.Stan2 = read.GetDecimal(9);
                        }
                        catch
                        {
                        }
                    }
                    // If no decimal read succeeds, the last attempt converts the column text with
                    // Convert.ToDecimal, which parses in the current culture. If that also throws,
                    // the outer catch drops the whole row.
                    try
                    {
                        item.Roznica = read.GetDecimal(10);
                    }
                    catch
                    {
                        try
                        {
                            item.Roznica = read.GetDecimal(10);
                        }
                        catch
                        {
                            item.Roznica = Convert.ToDecimal(read.GetString(10));
                        }
                    }
                    // Priorytet has no fallback, so a non-integer value here discards the row like
                    // the reads above.
                    item.Priorytet = read.GetInt32(11);
                    // nom, dostawca, aktywny and vat share one try, so the first failing read
                    // leaves it and every later field in this block at its default.
                    try
                    {
                        item.nom = read.GetString(12);
                        item.dostawca = read.GetString(13);
                        item.aktywny = read.GetString(14);
                        item.vat = read.GetInt32(15);
                        // The stored vat is an index into Program.StawkiVat and is replaced by the
                        // rate found there. If the index is missing or out of range, the lookup
                        // throws and vat keeps the raw stored value.
                        item.vat = Program.StawkiVat[item.vat];
                    }
                    catch
                    {

                    }
                    try
                    {
                        // A NULL dlv becomes 0; any other read failure leaves DLV at its default.
                        item.DLV = read.IsDBNull(16) ? 0 : read.GetInt32(16);
                    }
                    catch
                    {
                    }
                    try
                    {
                        // _zarzad follows the same rule: NULL gives 0, and a failed read leaves
                        // the default.
                        item._zarzad = read.IsDBNull(17) ? 0 : read.GetInt32(17);
                    }
                    catch
                    {
                    }

                    try
                    {
                        // jm is cast to text in the query, so GetString can read it even when it
                        // is stored as a number.
                        item.jm = read.GetString(18);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.przelicznik = read.GetDecimal(19);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.Alert = read.GetString(20);
                    }
                    catch
                    {

                    }
                    // Found is set once all unguarded columns have been read, so the optional
                    // reads after this point cannot stop the item from counting as found.
                    item.Found = true;
                    try
                    {
                        item.cenaZakupuCADENCIER = read.GetDecimal(21);
                    }
                    catch
                    {

                    }
                    
                    try
                    {
                        item.RotacjaSiec = read.GetDecimal(22);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.altjm = read.GetString(23);
                    }
                    catch
                    {

                    }
                    item.Found = true;
                    // ret is replaced only after the row has been mapped completely.
                    ret = item;
                }
            }
            catch
            {
            }
            // Cleanup runs after both try blocks, so the reader and the command are released
            // whether the lookup succeeded, found nothing or failed.
            if (read != null)
            {
                if (!read.IsClosed)
                    read.Close();
                read.Dispose();
            }
            cmd.Dispose();
            return ret;
        }
        /// <summary>
        /// Same row mapping as Search, but keyed by itm8 instead of ean, with no weight-code
        /// handling and eanOrg left unset. csprzedazy and czakupu are read with no fallback, so an
        /// unreadable price drops the whole result.
        /// </summary>
        public static PriceChecker.ClassItem SearchITM8(string itm)
        {
            var ret = new PriceChecker.ClassItem();
            // Normalises the ITM8 the same way. For example, "012345678" becomes "12345678", while
            // non-numeric text is kept as it is.
            try { itm = long.Parse(itm).ToString(); } catch { }
            var cmd = new Mono.Data.Sqlite.SqliteCommand("SELECT ean,nazwa,csprzedazy,stan,rotacja,coli,marka,czakupu,itm8,stan2,roznica,priorytet,nom,dostawca,aktywny,vat,dlv,zarzad,cast (jm as text) as jm,przelicznik,alert,czakupuCAD,rotacjasiec,altjm FROM towary WHERE itm8=@itm ORDER BY priorytet DESC", Program.SqlConnTowary);
            // The casting variant matters more here, because the two prices at index 2 and 7 have
            // no text fallback. The SQL cast is what turns a text value such as '3,99' into 3.99
            // before GetDecimal runs.
            if (TryConvert)
                cmd.CommandText = "SELECT ean,nazwa,\r\n" +
            "            CAST (Replace(csprzedazy,',','.') as decimal) as [csprzedazy],\r\n" +
            "stan,\r\n" +
                    "CAST (Replace(rotacja,',','.') as decimal) as [rotacja],\r\n" +
            "coli,marka,\r\n" +
                    "CAST (Replace(czakupu,',','.') as decimal) as [czakupu],\r\n" +
            "itm8,stan2,roznica,priorytet,nom,dostawca,aktywny,vat,dlv,zarzad,cast (jm as text) as jm,przelicznik,alert,czakupuCAD,rotacjasiec,altjm FROM towary WHERE itm8=@itm ORDER by priorytet DESC";
            cmd.Parameters.AddWithValue("@itm", itm);
            Mono.Data.Sqlite.SqliteDataReader read = null;
            try
            {
                read = cmd.ExecuteReader();
            }
            catch
            {
            }
            try
            {
                if (read.Read())
                {
                    var item = new PriceChecker.ClassItem();
                    item.EAN = read.GetString(0);
                    item.Nazwa = read.GetString(1);
                    item.cenaSprzedazy = read.GetDecimal(2);
                    // Stock is read through a three-step chain. First GetDecimal is tried. Then
                    // ',' is replaced with the separator of a new NumberFormatInfo, which is '.',
                    // and the result is converted in the current culture. Finally the raw text is
                    // tried. If all three fail, StanMag keeps its default.
                    try
                    {
                        item.StanMag = read.GetDecimal(3);
                    }
                    catch
                    {
                        try
                        {
                            item.StanMag = Convert.ToDecimal(read.GetString(3).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            try
                            {
                                item.StanMag = Convert.ToDecimal(read.GetString(3));
                            }
                            catch
                            {
                            }
                        }
                    }
                    item.Rotacja = read.GetDecimal(4);
                    item.COLI = read.GetString(5);
                    item.Marka = read.GetString(6);
                    item.cenaZakupu = read.GetDecimal(7);
                    item.ITM8 = read.GetString(8);
                    // The Stan2 and Roznica chains end with an unguarded Convert.ToDecimal. If
                    // every attempt fails, the outer catch discards the row and ret stays empty.
                    try
                    {
                        item.Stan2 = read.GetDecimal(9);
                    }
                    catch
                    {
                        try
                        {
                            item.Stan2 = Convert.ToDecimal(read.GetString(9).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            item.Stan2 = Convert.ToDecimal(read.GetString(9));
                        }
                    }
                    try
                    {
                        item.Roznica = read.GetDecimal(10);
                    }
                    catch
                    {
                        try
                        {
                            item.Roznica = Convert.ToDecimal(read.GetString(10).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            item.Roznica = Convert.ToDecimal(read.GetString(10));
                        }
                    }
                    // Priorytet has no fallback, so a non-integer value discards the row.
                    item.Priorytet = read.GetInt32(11);
                    try
                    {
                        item.nom = read.GetString(12);
                        item.dostawca = read.GetString(13);
                        item.aktywny = read.GetString(14);
                        item.vat = read.GetInt32(15);
                        // The VAT index is mapped through Program.StawkiVat as in Search; if the
                        // lookup fails, vat keeps the raw stored value.
                        item.vat = Program.StawkiVat[item.vat];
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.DLV = read.IsDBNull(16) ? 0 : read.GetInt32(16);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item._zarzad = read.IsDBNull(17) ? 0 : read.GetInt32(17);
                    }
                    catch
                    {
                    }
                    try
                    {
                        item.jm = read.GetString(18);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.przelicznik = read.GetDecimal(19);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.Alert = read.GetString(20);
                    }
                    catch
                    {

                    }
                    // From this point the item counts as found; the reads that follow are
                    // optional.
                    item.Found = true;

                    try
                    {
                        item.cenaZakupuCADENCIER = read.GetDecimal(21);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.RotacjaSiec = read.GetDecimal(22);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.altjm = read.GetString(23);
                    }
                    catch
                    {

                    }
                    item.Found = true;
                    ret = item;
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
            return ret;
        }
        /// <summary>
        /// Looks up an extra code in kodyean and returns the towary row of the product sharing its
        /// itm8. Name and selling price come from the kodyean row instead of towary. The query has
        /// no ORDER BY, so when several rows match, SQLite decides which one is read first.
        /// </summary>
        public static PriceChecker.ClassItem SearchDodatkowe(string ean)
        {
            var ret = new PriceChecker.ClassItem();
            try { ean = long.Parse(ean).ToString(); } catch { }
            var eansearch = ean;
            if (eansearch.Length == 13)
            {
                // Weight codes are zero-padded as in Search, but here the padded code is compared
                // with '=' and no LIKE rewrite follows. Only a kodyean code stored with its tail
                // already zeroed, such as 2912345000000, matches.
                if (eansearch.StartsWith("21") || eansearch.StartsWith("24") || eansearch.StartsWith("29") || eansearch.StartsWith("25") || eansearch.StartsWith("27") || eansearch.StartsWith("28"))
                    eansearch = eansearch.Substring(0, 7) + "000000";
            }
            // d.prio sits at index 16 and is not read, and d.ean aliased as ean2 sits at 17. dlv
            // through altjm therefore come two positions later than in Search, at 18 to 25, and
            // the reads below use those shifted indexes.
            var cmd = new Mono.Data.Sqlite.SqliteCommand("SELECT t.ean,d.nazwa,d.cena,t.stan,t.rotacja,t.coli,t.marka,t.czakupu,t.itm8,t.stan2,t.roznica,t.priorytet,t.nom,t.dostawca,t.aktywny,t.vat,d.prio,d.ean as [ean2],t.dlv,t.zarzad,t.jm,t.przelicznik,t.alert,t.czakupuCAD,t.rotacjasiec,t.altjm "
                + " FROM towary t JOIN kodyean d ON t.itm8=d.itm8 WHERE d.ean=@ean", Program.SqlConnTowary);
            // The casting variant converts only rotacja and czakupu. The kodyean price d.cena at
            // index 2 relies on the text fallbacks below instead.
            if (TryConvert) cmd.CommandText = "SELECT t.ean,d.nazwa,d.cena,t.stan,\r\n" +
                "CAST (Replace(t.rotacja,',','.') as decimal) as [rotacja],\r\n" +
                "t.coli,t.marka,\r\n" +
                    "CAST (Replace(t.czakupu,',','.') as decimal) as [czakupu],\r\n" +
                "t.itm8,t.stan2,t.roznica,t.priorytet,t.nom,t.dostawca,t.aktywny,t.vat,d.prio,d.ean as [ean2],t.dlv,t.zarzad,t.jm,t.przelicznik,t.alert,t.czakupuCAD,t.rotacjasiec,t.altjm  FROM towary t JOIN kodyean d ON t.itm8=d.itm8 WHERE d.ean=@ean";
            cmd.Parameters.AddWithValue("@ean", eansearch);
            Mono.Data.Sqlite.SqliteDataReader read = null;
            try
            {
                read = cmd.ExecuteReader();
            }
            catch
            {
            }
            try
            {
                if (read.Read())
                {
                    var item = new PriceChecker.ClassItem();
                    item.eanOrg = ean;
                    item.EAN = read.GetString(0);
                    item.Nazwa = read.GetString(1);
                    decimal cenaZakupu = default;
                    decimal cena = default;
                    // The purchase price goes through three steps: GetDecimal, then the column
                    // text converted in the current culture, then the same text with '.' replaced
                    // by ','. If all three fail, it stays 0.
                    try
                    {
                        cenaZakupu = read.GetDecimal(7);
                    }
                    catch
                    {
                        try
                        {
                            cenaZakupu = Convert.ToDecimal(read.GetString(7));
                        }
                        catch {
                            try
                            {
                                cenaZakupu = Convert.ToDecimal(read.GetString(7).Replace(".",","));
                            }
                            catch
                            {
                            }
                        }
                    }
                    // The kodyean price uses the same three steps. For example, text '4.20'
                    // converts at the second step in a culture using '.', and as '4,20' at the
                    // third step in one using ','.
                    try
                    {
                        cena = read.GetDecimal(2);
                    }
                    catch
                    {
                        try
                        {
                            cena = Convert.ToDecimal(read.GetString(2));
                        }
                        catch
                        {
                            try
                            {
                                cena = Convert.ToDecimal(read.GetString(2).Replace(".", ","));
                            }
                            catch
                            {
                            }
                        }
                    }
                    // The selling price shown for an extra code is the kodyean price, not
                    // csprzedazy from towary.
                    item.cenaSprzedazy = cena;
                    try
                    {
                        item.StanMag = read.GetDecimal(3);
                    }
                    catch
                    {
                        try
                        {
                            item.StanMag = Convert.ToDecimal(read.GetString(3).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            try
                            {
                                item.StanMag = Convert.ToDecimal(read.GetString(3));
                            }
                            catch
                            {
                            }
                        }
                    }
                    // Rotacja, COLI, Marka and ITM8 are unguarded here as well, so a read that
                    // throws discards the row.
                    item.Rotacja = read.GetDecimal(4);
                    item.COLI = read.GetString(5);
                    item.Marka = read.GetString(6);
                    item.cenaZakupu = cenaZakupu;
                    item.ITM8 = read.GetString(8);
                    try
                    {
                        item.Stan2 = read.GetDecimal(9);
                    }
                    catch
                    {
                        try
                        {
                            item.Stan2 = Convert.ToDecimal(read.GetString(9).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            item.Stan2 = Convert.ToDecimal(read.GetString(9));
                        }
                    }
                    try
                    {
                        item.Roznica = read.GetDecimal(10);
                    }
                    catch
                    {
                        try
                        {
                            item.Roznica = Convert.ToDecimal(read.GetString(10).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            item.Roznica = Convert.ToDecimal(read.GetString(10));
                        }
                    }
                    item.Priorytet = read.GetInt32(11);
                    try
                    {
                        item.nom = read.GetString(12);
                        item.dostawca = read.GetString(13);
                        item.aktywny = read.GetString(14);
                        item.vat = read.GetInt32(15);
                        // EAN2 is the kodyean code that matched. It is read before the VAT lookup,
                        // so an invalid VAT index does not lose it.
                        item.EAN2 = read.GetString(17);
                        item.vat = Program.StawkiVat[item.vat];
                    }
                    catch
                    {

                    }
                    try
                    {
                        // The shifted indexes apply: dlv is at 18, and a NULL there becomes 0.
                        item.DLV = read.IsDBNull(18) ? 0 : read.GetInt32(18);
                    }
                    catch
                    {}
                    try
                    {
                        // zarzad is at 19; a NULL becomes 0.
                        item._zarzad = read.IsDBNull(19) ? 0 : read.GetInt32(19);
                    }
                    catch
                    {
                    }
                    try
                    {
                        // jm is not cast to text in this query, so a numeric jm that fails
                        // GetString leaves the field at its default.
                        item.jm = read.GetString(20);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.przelicznik = read.GetDecimal(21);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.Alert = read.GetString(22);
                    }
                    catch
                    {

                    }
                    item.Found = true;
                    try
                    {
                        item.cenaZakupuCADENCIER = read.GetDecimal(23);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.RotacjaSiec = read.GetDecimal(24);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.altjm = read.GetString(25);
                    }
                    catch
                    {

                    }
                    item.Found = true;
                    // ret is replaced only after the row has been mapped completely.
                    ret = item;
                }
            }
            catch
            { }
            if (read != null)
            {
                if (!read.IsClosed)
                    read.Close();
                read.Dispose();
            }
            cmd.Dispose();
            return ret;
        }
        /// <summary>
        /// Szuka towaru jak sprawdzanie cen: EAN, potem ITM8 (SzukajPoITM8), potem kody dodatkowe
        /// </summary>
        public static List<PriceChecker.ClassItem> SearchListWszedzie(string code)
        {
            // Each step runs only when the previous one returned no rows. A code missing from
            // towary.ean is next tried as an itm8, but only when Parametry.SzukajPoITM8 is true,
            // and otherwise goes straight to the kodyean lookup. The returned list can be empty.
            var lista = SearchList(code);
            if (lista.Count == 0 && Parametry.SzukajPoITM8 == true) lista = SearchITM8List(code);
            if (lista.Count == 0) lista = SearchDodatkoweList(code);
            return lista;
        }
        /// <summary>
        /// List form of Search, with the same normalisation, weight-code LIKE, priorytet ordering
        /// and column mapping, but every matching row becomes an item. Unlike Search, csprzedazy
        /// and czakupu are read without a fallback.
        /// </summary>
        public static List<PriceChecker.ClassItem> SearchList(string ean)
        {
            var lista = new List<PriceChecker.ClassItem>();
            try { ean = long.Parse(ean).ToString(); } catch { }
            var eansearch = ean;
            if (eansearch.Length == 13)
            {
                if (eansearch.StartsWith("21") || eansearch.StartsWith("24") || eansearch.StartsWith("29") || eansearch.StartsWith("25") || eansearch.StartsWith("27") || eansearch.StartsWith("28"))
                    eansearch = eansearch.Substring(0, 7) + "000000";
            }
            var cmd = new Mono.Data.Sqlite.SqliteCommand("SELECT ean,nazwa,csprzedazy,stan,rotacja,coli,marka,czakupu,itm8,stan2,roznica,priorytet,nom,dostawca,aktywny,vat,dlv,zarzad,cast (jm as text) as jm,przelicznik,alert,czakupuCAD,rotacjasiec,altjm  FROM towary WHERE ean=@ean order by priorytet DESC", Program.SqlConnTowary);
            if (TryConvert) cmd.CommandText = "SELECT ean,nazwa,\r\n" +
                    "CAST (Replace(csprzedazy,',','.') as decimal) as [csprzedazy],\r\n" +
                    "stan,\r\n" +
                    "CAST (Replace(rotacja,',','.') as decimal) as [rotacja],\r\n" +
                    "coli,marka,\r\n" +
                    "CAST (Replace(czakupu,',','.') as decimal) as [czakupu],\r\n" +
                    "itm8,stan2,roznica,priorytet,nom,dostawca,aktywny,vat,dlv,zarzad,cast (jm as text) as jm,przelicznik,alert,czakupuCAD,rotacjasiec,altjm FROM towary WHERE ean=@ean order by priorytet DESC";
            // As in Search, weight codes switch to a LIKE pattern built from the first seven
            // digits of the normalised input, so one scan can return several stored codes.
            if (ean.Length == 13)
            {
                if (ean.StartsWith("21") || ean.StartsWith("24") || ean.StartsWith("29") || ean.StartsWith("25") || ean.StartsWith("27") || ean.StartsWith("28"))
                {
                    cmd.CommandText = cmd.CommandText.Replace("ean=@ean", "ean LIKE @ean");
                    eansearch = ean.Substring(0, 7) + "%";
                }
            }
            cmd.Parameters.AddWithValue("@ean", eansearch);
            Mono.Data.Sqlite.SqliteDataReader read = null;
            try
            {
                // If execution throws, read stays null and the loop below throws at once, giving
                // an empty list.
                read = cmd.ExecuteReader();
            }
            catch
            {
            }
            try
            {
                // A read that throws outside a per-field try leaves the loop through the outer
                // catch. Rows already added are returned, and the failing row and every later row
                // are skipped.
                while (read.Read())
                {
                    var item = new PriceChecker.ClassItem();
                    item.eanOrg = ean;
                    item.EAN = read.GetString(0);
                    item.Nazwa = read.GetString(1);
                    item.cenaSprzedazy = read.GetDecimal(2);
                    try
                    {
                        item.StanMag = read.GetDecimal(3);
                    }
                    catch
                    {
                        try
                        {
                            // Unlike Search, the stock chain ends with an unguarded
                            // Convert.ToDecimal, so text that no step can parse ends the whole
                            // loop.
                            item.StanMag = Convert.ToDecimal(read.GetString(3).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            item.StanMag = Convert.ToDecimal(read.GetString(3));
                        }
                    }
                    item.Rotacja = read.GetDecimal(4);
                    item.COLI = read.GetString(5);
                    item.Marka = read.GetString(6);
                    item.cenaZakupu = read.GetDecimal(7);
                    item.ITM8 = read.GetString(8);
                    try
                    {
                        item.Stan2 = read.GetDecimal(9);
                    }
                    catch
                    {
                        try
                        {
                            // Here ',' is replaced with a literal '.', which gives the same text
                            // as the NumberFormatInfo separator used elsewhere.
                            item.Stan2 = Convert.ToDecimal(read.GetString(9).Replace(",", "."));
                        }
                        catch
                        {
                            item.Stan2 = Convert.ToDecimal(read.GetString(9));
                        }
                    }
                    try
                    {
                        item.Roznica = read.GetDecimal(10);
                    }
                    catch
                    {
                        try
                        {
                            item.Roznica = Convert.ToDecimal(read.GetString(10).Replace(",", "."));
                        }
                        catch
                        {
                            item.Roznica = Convert.ToDecimal(read.GetString(10));
                        }
                    }
                    // Priorytet is unguarded, so a non-integer value ends the loop with the rows
                    // gathered so far.
                    item.Priorytet = read.GetInt32(11);
                    try
                    {
                        item.nom = read.GetString(12);
                        item.dostawca = read.GetString(13);
                        item.aktywny = read.GetString(14);
                        item.vat = read.GetInt32(15);
                        item.vat = Program.StawkiVat[item.vat];
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.DLV = read.IsDBNull(16) ? 0 : read.GetInt32(16);
                    }
                    catch
                    { }
                    try
                    {
                        item._zarzad = read.IsDBNull(17) ? 0 : read.GetInt32(17);
                    }
                    catch
                    {
                    }
                    try
                    {
                        item.jm = read.GetString(18);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.przelicznik = read.GetDecimal(19);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.Alert = read.GetString(20);
                    }
                    catch
                    {

                    }
                    item.Found = true;
                    try
                    {
                        item.cenaZakupuCADENCIER = read.GetDecimal(21);
                    }
                    catch 
                    {
                    }
                    try
                    {
                        item.RotacjaSiec = read.GetDecimal(22);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.altjm = read.GetString(23);
                    }
                    catch
                    {

                    }
                    item.Found = true;
                    // Items are added in the query order, which is priorytet from highest to
                    // lowest.
                    lista.Add(item);
                }
            }
            catch
            { }
            if (read != null)
            {
                if (!read.IsClosed)
                    read.Close();
                read.Dispose();
            }
            cmd.Dispose();
            return lista;
        }
        /// <summary>
        /// List form of SearchITM8: every towary row with the given itm8, highest priorytet first,
        /// with eanOrg left unset. A row that fails an unguarded read ends the list at that point.
        /// </summary>
        public static List<PriceChecker.ClassItem> SearchITM8List(string itm)
        {
            var lista = new List<PriceChecker.ClassItem>();
            try { itm = long.Parse(itm).ToString(); } catch { }
            var cmd = new Mono.Data.Sqlite.SqliteCommand("SELECT ean,nazwa,csprzedazy,stan,rotacja,coli,marka,czakupu,itm8,stan2,roznica,priorytet,nom,dostawca,aktywny,vat,dlv,zarzad,cast (jm as text) as jm,przelicznik,alert,czakupuCAD,rotacjasiec,altjm FROM towary WHERE itm8=@itm ORDER by priorytet DESC", Program.SqlConnTowary);
            if (TryConvert)
                cmd.CommandText = "SELECT ean,nazwa,\r\n" +
            "            CAST (Replace(csprzedazy,',','.') as decimal) as [csprzedazy],\r\n" +
            "stan,\r\n" +
                    "CAST (Replace(rotacja,',','.') as decimal) as [rotacja],\r\n" +
            "coli,marka,\r\n" +
                    "CAST (Replace(czakupu,',','.') as decimal) as [czakupu],\r\n" +
            "itm8,stan2,roznica,priorytet,nom,dostawca,aktywny,vat,dlv,zarzad,cast (jm as text) as jm,przelicznik,alert,czakupuCAD,rotacjasiec,altjm FROM towary WHERE itm8=@itm ORDER by priorytet DESC";
            cmd.Parameters.AddWithValue("@itm", itm);
            Mono.Data.Sqlite.SqliteDataReader read = null;
            try
            {
                read = cmd.ExecuteReader();
            }
            catch
            {
            }
            try
            {
                while (read.Read())
                {
                    var item = new PriceChecker.ClassItem();
                    item.EAN = read.GetString(0);
                    item.Nazwa = read.GetString(1);
                    item.cenaSprzedazy = read.GetDecimal(2);
                    try
                    {
                        item.StanMag = read.GetDecimal(3);
                    }
                    catch
                    {
                        try
                        {
                            // The stock, Stan2 and Roznica chains each end with an unguarded
                            // conversion of the raw text, so a value none of them can parse stops
                            // the loop.
                            item.StanMag = Convert.ToDecimal(read.GetString(3).Replace(",", "."));
                        }
                        catch
                        {
                            item.StanMag = Convert.ToDecimal(read.GetString(3));
                        }
                    }
                    item.Rotacja = read.GetDecimal(4);
                    item.COLI = read.GetString(5);
                    item.Marka = read.GetString(6);
                    item.cenaZakupu = read.GetDecimal(7);
                    item.ITM8 = read.GetString(8);
                    try
                    {
                        item.Stan2 = read.GetDecimal(9);
                    }
                    catch
                    {
                        try
                        {
                            item.Stan2 = Convert.ToDecimal(read.GetString(9).Replace(",", "."));
                        }
                        catch
                        {
                            item.Stan2 = Convert.ToDecimal(read.GetString(9));
                        }
                    }
                    try
                    {
                        item.Roznica = read.GetDecimal(10);
                    }
                    catch
                    {
                        try
                        {
                            item.Roznica = Convert.ToDecimal(read.GetString(10).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            item.Roznica = Convert.ToDecimal(read.GetString(10));
                        }
                    }

                    // Priorytet is unguarded, so a non-integer value stops the loop.
                    item.Priorytet = read.GetInt32(11);
                    try
                    {
                        item.nom = read.GetString(12);
                        item.dostawca = read.GetString(13);
                        item.aktywny = read.GetString(14);
                        item.vat = read.GetInt32(15);
                        item.vat = Program.StawkiVat[item.vat];
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.DLV = read.IsDBNull(16) ? 0 : read.GetInt32(16);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item._zarzad = read.IsDBNull(17) ? 0 : read.GetInt32(17);
                    }
                    catch
                    { }
                    try
                    {
                        item.jm = read.GetString(18);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.przelicznik = read.GetDecimal(19);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.Alert = read.GetString(20);
                    }
                    catch
                    {

                    }
                    item.Found = true;
                    try
                    {
                        item.cenaZakupuCADENCIER = read.GetDecimal(21);
                    }
                    catch
                    {
                    }
                    try
                    {
                        item.RotacjaSiec = read.GetDecimal(22);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.altjm = read.GetString(23);
                    }
                    catch
                    {

                    }
                    item.Found = true;
                    // Each fully mapped row is appended in priorytet order.
                    lista.Add(item);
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
            return lista;
        }

        /// <summary>
        /// List form of SearchDodatkowe: one item per kodyean row matching the code, each carrying
        /// the towary data of its itm8, in an order the query does not fix. Zero-padded weight
        /// codes are compared with '=' exactly as in SearchDodatkowe.
        /// </summary>
        public static List<PriceChecker.ClassItem> SearchDodatkoweList(string ean)
        {
            var lista = new List<PriceChecker.ClassItem>();
            try { ean = long.Parse(ean).ToString(); } catch { }
            var eansearch = ean;
            if (eansearch.Length == 13)
            {
                if (eansearch.StartsWith("21") || eansearch.StartsWith("24") || eansearch.StartsWith("29") || eansearch.StartsWith("25") || eansearch.StartsWith("27") || eansearch.StartsWith("28"))
                    eansearch = eansearch.Substring(0, 7) + "000000";
            }
            var cmd = new Mono.Data.Sqlite.SqliteCommand("SELECT t.ean,d.nazwa,d.cena,t.stan,t.rotacja,t.coli,t.marka,t.czakupu,t.itm8,t.stan2,t.roznica,t.priorytet,t.nom,t.dostawca,t.aktywny,t.vat,d.prio,d.ean as [ean2],t.dlv,t.zarzad,t.jm,t.przelicznik,t.alert,t.czakupuCAD,t.rotacjasiec,t.altjm FROM towary t JOIN kodyean d ON t.itm8=d.itm8 WHERE d.ean=@ean", Program.SqlConnTowary);
            if (TryConvert) cmd.CommandText = "SELECT t.ean,d.nazwa,d.cena,t.stan,\r\n" +
                "CAST (Replace(t.rotacja,',','.') as decimal) as [rotacja],\r\n" +
                "t.coli,t.marka,\r\n" +
                    "CAST (Replace(t.czakupu,',','.') as decimal) as [czakupu],\r\n" +
                "t.itm8,t.stan2,t.roznica,t.priorytet,t.nom,t.dostawca,t.aktywny,t.vat,d.prio,d.ean as [ean2],t.dlv,t.zarzad,t.jm,t.przelicznik,t.alert,t.czakupuCAD,t.rotacjasiec,t.altjm  FROM towary t JOIN kodyean d ON t.itm8=d.itm8 WHERE d.ean=@ean";
            cmd.Parameters.AddWithValue("@ean", eansearch);
            Mono.Data.Sqlite.SqliteDataReader read = null;
            try
            {
                read = cmd.ExecuteReader();
            }
            catch
            {
            }
            try
            {
                while (read.Read())
                {
                    var item = new PriceChecker.ClassItem();
                    item.eanOrg = ean;
                    item.EAN = read.GetString(0);
                    item.Nazwa = read.GetString(1);
                    decimal cenaZakupu = default;
                    decimal cena = default;
                    try
                    {
                        // Same three-step purchase-price chain as SearchDodatkowe; a value no step
                        // can read stays 0 instead of ending the loop.
                        cenaZakupu = read.GetDecimal(7);
                    }
                    catch
                    {
                        try
                        {
                            cenaZakupu = Convert.ToDecimal(read.GetString(7));
                        }
                        catch
                        {
                            try
                            {
                                cenaZakupu = Convert.ToDecimal(read.GetString(7).Replace(".", ","));
                            }
                            catch
                            {
                            }
                        }
                    }
                    try
                    {
                        cena = read.GetDecimal(2);
                    }
                    catch
                    {
                        try
                        {
                            cena = Convert.ToDecimal(read.GetString(2));
                        }
                        catch
                        {
                            try
                            {
                                cena = Convert.ToDecimal(read.GetString(2).Replace(".", ","));
                            }
                            catch
                            {
                            }
                        }
                    }
                    // The kodyean price becomes the selling price of each item.
                    item.cenaSprzedazy = cena;
                    try
                    {
                        item.StanMag = read.GetDecimal(3);
                    }
                    catch
                    {
                        try
                        {
                            item.StanMag = Convert.ToDecimal(read.GetString(3).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            try
                            {
                                item.StanMag = Convert.ToDecimal(read.GetString(3));
                            }
                            catch
                            {
                            }
                        }
                    }
                    item.Rotacja = read.GetDecimal(4);
                    item.COLI = read.GetString(5);
                    item.Marka = read.GetString(6);
                    item.cenaZakupu = cenaZakupu;
                    item.ITM8 = read.GetString(8);
                    try
                    {
                        item.Stan2 = read.GetDecimal(9);
                    }
                    catch
                    {
                        try
                        {
                            item.Stan2 = Convert.ToDecimal(read.GetString(9).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            // The Stan2 and Roznica chains end unguarded, so text none of the
                            // steps can parse ends the loop with the rows collected so far.
                            item.Stan2 = Convert.ToDecimal(read.GetString(9));
                        }
                    }
                    try
                    {
                        item.Roznica = read.GetDecimal(10);
                    }
                    catch
                    {
                        try
                        {
                            item.Roznica = Convert.ToDecimal(read.GetString(10).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            item.Roznica = Convert.ToDecimal(read.GetString(10));
                        }
                    }
                    item.Priorytet = read.GetInt32(11);
                    try
                    {
                        item.nom = read.GetString(12);
                        item.dostawca = read.GetString(13);
                        item.aktywny = read.GetString(14);
                        item.vat = read.GetInt32(15);
                        // EAN2 records which kodyean code matched and is read before the VAT
                        // lookup, so a failed lookup does not lose it.
                        item.EAN2 = read.GetString(17);
                        item.vat = Program.StawkiVat[item.vat];
                    }
                    catch
                    {

                    }
                    try
                    {
                        // Shifted indexes as in SearchDodatkowe: dlv at 18 and zarzad at 19, with
                        // NULL giving 0.
                        item.DLV = read.IsDBNull(18) ? 0 : read.GetInt32(18);
                    }
                    catch
                    {
                    }
                    try
                    {
                        item._zarzad = read.IsDBNull(19) ? 0 : read.GetInt32(19);
                    }
                    catch
                    {
                    }
                    try
                    {
                        item.jm = read.GetString(20);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.przelicznik = read.GetDecimal(21);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.Alert = read.GetString(22);
                    }
                    catch
                    {

                    }
                    item.Found = true;
                    try
                    {
                        item.cenaZakupuCADENCIER = read.GetDecimal(23);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.RotacjaSiec = read.GetDecimal(24);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.altjm = read.GetString(25);
                    }
                    catch
                    {

                    }
                    item.Found = true;
                    lista.Add(item);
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
            return lista;
        }
        /// <summary>
        /// Returns the distinct kodyean codes of the product whose towary.ean equals eanPrio, found
        /// through a subquery on itm8. An empty string returns an empty list without querying. If
        /// several towary rows share the EAN, SQLite's scalar subquery uses the first row it
        /// produces.
        /// </summary>
        public static List<string> GetMultikody(string eanPrio)
        {
            var ean = new List<string>();
            if (eanPrio == "")
                return ean;
            var query = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnTowary);
            query.CommandText = "SELECT ean from kodyean WHERE itm8=(select itm8 FROM towary WHERE ean=@ean)";
            query.Parameters.AddWithValue("@ean", eanPrio);
            // ExecuteReader is not wrapped in a try here, so a query failure reaches the caller
            // instead of giving an empty list.
            Mono.Data.Sqlite.SqliteDataReader reader = query.ExecuteReader();
            while (reader.Read())
            {
                try
                {
                    string x = reader.GetString(0);
                    // List.Contains keeps the codes unique, and a value that cannot be read as a
                    // string is skipped by the empty catch.
                    if (ean.Contains(x))
                        continue;
                    ean.Add(x);
                }
                catch
                {
                }
            }
            if (reader != null)
            {
                if (!reader.IsClosed)
                    reader.Close();
                reader.Dispose();
            }
            query.Dispose();

            return ean;
        }
        /// <summary>
        /// Sets TryConvert so that later lookups use the query texts that convert comma decimals in
        /// SQL.
        /// </summary>
        public static void CheckConvert()
        {
            TryConvert = true;
        }
        /// <summary>
        /// Read by all six row lookups to choose between the plain query and the casting query. It
        /// starts as true, and because it is public and static, a change applies to every later
        /// lookup in the process.
        /// </summary>
        public static bool TryConvert = true;
        /// <summary>
        /// Builds the order and delivery history for a code from pozycje joined to dokumenty on
        /// SqlConnZamowienia. The search is widened to every kodyean code of the same product,
        /// taken from the towary database. Rows that fail an unguarded read end the list early.
        /// </summary>
        public static List<PriceChecker.ClassItemHistoria> SearchH(string ean)
        {
            var lista = new List<PriceChecker.ClassItemHistoria>();
            try { ean = long.Parse(ean).ToString(); } catch { }
            // The sibling codes come from the towary connection while the history query runs on
            // SqlConnZamowienia. FillListOfString collects column 0 of each row.
            var querycheckitm = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnTowary);
            querycheckitm.CommandText = "select ean from kodyean WHERE itm8=(SELECT itm8 FROM towary WHERE ean=@ean)";
            querycheckitm.Parameters.AddWithValue("@ean", ean);
            var multi = new Jalvezo.JalvezoSQLite().FillListOfString(querycheckitm, 0);

            var cmd = new Mono.Data.Sqlite.SqliteCommand("SELECT ean,nazwa,csprzedazy,stan,rotacja,coli,marka,czakupu,itm8,stan2,roznica FROM towary WHERE ean=@ean order by priorytet desc", Program.SqlConnZamowienia);
            // With no sibling codes only p.ean is matched. Rows are ordered by days until
            // data_end, so documents that have already ended, with negative values, come first and
            // those ending furthest ahead come last.
            if (multi.Count == 0)
                cmd.CommandText = "SELECT p.ean,d.data_start,d.data_end,p.nazwa,d.opis,p.ilosc,p.ilecoli,p.ilewcoli,d.typ,Date()<d.data_end,julianday(d.data_end)-julianday('now'),d.opis,p.itmdostawy,p.cn,p.cb,p.dvl,p.infod,d.nrmea FROM pozycje p join dokumenty d ON p.IdDok=d.IdDok" +
                        "\r\n                        WHERE p.ean=@ean" +
                        "\r\n                        ORDER BY julianday(d.data_end)-julianday('now')";
            else
            {
                var ml = "";
                // One placeholder is built per sibling code, each bound to its own parameter. For
                // example, two codes give '@m0,@m1' once the trailing comma is cut. multi is
                // non-empty in this branch, so the Substring always has a comma to remove.
                for (int i = 0; i < multi.Count; i++)
                {
                    ml += "@m" + i + ",";
                    cmd.Parameters.AddWithValue("@m" + i, multi[i]);
                }
                ml = ml.Substring(0, ml.Length - 1);
                cmd.CommandText = "SELECT p.ean,d.data_start,d.data_end,p.nazwa,d.opis,p.ilosc,p.ilecoli,p.ilewcoli,d.typ,Date()<d.data_end,julianday(d.data_end)-julianday('now'),d.opis,p.itmdostawy,p.cn,p.cb,p.dvl,p.infod,d.nrmea FROM pozycje p join dokumenty d ON p.IdDok=d.IdDok" +
            "\r\n            WHERE p.ean=@ean OR p.ean IN (" + ml + ") ORDER BY julianday(d.data_end)-julianday('now')";
            }
            // For weight codes only the p.ean=@ean test becomes LIKE '2912345%'. The IN list still
            // compares the sibling codes exactly.
            if (ean.Length == 13)
            {
                if (ean.StartsWith("21") || ean.StartsWith("24") || ean.StartsWith("29") || ean.StartsWith("25") || ean.StartsWith("27") || ean.StartsWith("28"))
                {
                    cmd.CommandText = cmd.CommandText.Replace("p.ean=@ean", "p.ean LIKE @ean");
                    ean = ean.Substring(0, 7) + "%";
                }
            }
            cmd.Parameters.AddWithValue("@ean", ean);
            cmd.Parameters.AddWithValue("@data", DateTime.Today);
            Mono.Data.Sqlite.SqliteDataReader read = null;
            try
            {
                read = cmd.ExecuteReader();
            }
            catch
            {
            }
            try
            {
                while (read.Read())
                {
                    var item = new PriceChecker.ClassItemHistoria();
                    item.EAN = read.GetString(0);
                    // Stored weight codes are shown with the variable tail zeroed. For example,
                    // 2912345012349 is shown as 2912345000000, so rows for one item show one EAN.
                    if (item.EAN.Length == 13)
                    {
                        if (item.EAN.StartsWith("21") || item.EAN.StartsWith("24") || item.EAN.StartsWith("29") || item.EAN.StartsWith("25") || item.EAN.StartsWith("27") || item.EAN.StartsWith("28"))
                            item.EAN = item.EAN.Substring(0, 7) + "000000";
                    }
                    // The dates, name and both descriptions have no try of their own, so a failing
                    // read ends the loop. Columns 4 and 11 both select d.opis, so Opis and OpisDok
                    // start out equal.
                    item.DataStart = read.GetDateTime(1);
                    item.DataEnd = read.GetDateTime(2);
                    item.Nazwa = read.GetString(3);
                    item.Opis = read.GetString(4);
                    item.OpisDok = read.GetString(11);
                    try
                    {
                        item.ITM8 = read.GetString(12);
                    }
                    catch
                    {
                    }
                    try
                    {
                        // If the quantity is not a decimal, its text is converted after ',' is
                        // replaced with '.'. This fallback is unguarded and ends the loop if it
                        // throws.
                        item.Ilesztuk = read.GetDecimal(5);
                    }
                    catch
                    {
                        item.Ilesztuk = Convert.ToDecimal(read.GetString(5).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                    }
                    item.Ilecoli = read.GetInt32(6);
                    item.Ilewcoli = read.GetInt32(7);
                    // Column 8 is d.typ, and a value of 1 marks the row as promotional.
                    item.Promocyjne = read.GetInt32(8) == 1 ? true : false;
                    item.Future = read.GetInt32(9) == 1 ? false : true;
                    // Order holds the days left until data_end as a float, for example 2.5 for an
                    // end 60 hours ahead, and becomes negative once the end has passed.
                    item.Order = read.GetFloat(10);
                    try
                    {
                        item.cn = read.GetDecimal(13);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.cb = read.GetDecimal(14);
                    }
                    catch
                    {

                    }
                    try
                    {
                        item.dvl = read.GetInt32(15);
                    }
                    catch
                    {

                    }
                    // A NULL infod becomes an empty string, and any other value is read as text.
                    if (read.GetValue(16) == DBNull.Value)
                        item.infod = "";
                    else
                        item.infod = read.GetString(16);
                    try
                    {
                        // A non-empty nrmea is appended to OpisDok on a new line, for example "Nr
                        // MEA 123". If the read throws, the description is left as it was.
                        var nr = read.GetString(17);
                        if (nr != "")
                            item.OpisDok += "\nNr MEA " + nr;
                    }
                    catch
                    {

                    }
                    lista.Add(item);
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
            var cmd2 = new Mono.Data.Sqlite.SqliteCommand(Program.SqlConnTowary);
            cmd2.CommandText = "SELECT COUNT(*) FROM towary WHERE ean=@ean AND itm8=@itm8";
            for (int x = 0; x < lista.Count; x++)
            {
                var ean2 = lista[x].EAN;
                var itm8 = lista[x].ITM8;
                if (itm8 == "" || itm8.Length != 8 || !itm8.StartsWith("6"))
                    continue;
                cmd2.Parameters.Clear();
                cmd2.Parameters.AddWithValue("@ean", ean2);
                cmd2.Parameters.AddWithValue("@itm8", itm8);
            }
            cmd2.Dispose();
            cmd.Dispose();
            return lista;
        }
        /// <summary>
        /// Returns the first promocjewsystemie row matching either the EAN or the ITM8 whose
        /// data_end is today or later. If there is none, or the read fails early, IsPromo stays
        /// unset on the new ClassItemPromo.
        /// </summary>
        public static PriceChecker.ClassItemPromo CheckPromo(string ean, string itm8)
        {

            var ret = new PriceChecker.ClassItemPromo();

            var cmd = new Mono.Data.Sqlite.SqliteCommand("SELECT stara,nowa,data_start,data_end FROM promocjewsystemie " +
                " WHERE (ean=@ean OR itm8=@itm8) AND data_end>=@data ORDER by data_start", Program.SqlConnTowary);

            cmd.CommandText = "SELECT stara,nowa,data_start,data_end FROM promocjewsystemie " +
                " WHERE (ean=@ean OR itm8=@itm8) AND data_end>=date('now') ORDER BY data_end";
            cmd.CommandText = "SELECT stara,nowa,data_start,data_end FROM promocjewsystemie " +
                " WHERE (ean=@ean OR itm8=@itm8) AND date(data_start)<=date() AND date(data_end)>=date() ORDER BY data_end";
            // This filter checks only the end date, ordered by data_end, so a promotion that has
            // not started yet can be returned. CheckPromoMetodaDlaTraceart and CenaDzisiejsza also
            // require data_start to be today or earlier.
            cmd.CommandText = "SELECT stara,nowa,data_start,data_end FROM promocjewsystemie " +
                " WHERE (ean=@ean OR itm8=@itm8) AND data_end>=date('now') ORDER BY data_end";

            // The same code can match through either column, so one row tagged with the ITM8
            // covers every EAN of the product.
            cmd.Parameters.AddWithValue("@ean", ean);
            cmd.Parameters.AddWithValue("@itm8", itm8);
            cmd.Parameters.AddWithValue("@data", DateTime.Now.Date);
            Mono.Data.Sqlite.SqliteDataReader read = null;
            try
            {
                read = cmd.ExecuteReader();
            }
            catch
            {
            }
            try
            {
                if (read.Read())
                {
                    ret.ean = ean;
                    ret.itm8 = itm8;
                    // ean and itm8 are assigned before the prices and dates. If one of those reads
                    // throws, ret keeps the codes and any values already set, but IsPromo stays
                    // unset.
                    ret.stara = read.GetDecimal(0);
                    ret.promocyjna = read.GetDecimal(1);
                    ret.data_start = read.GetDateTime(2);
                    ret.data_end = read.GetDateTime(3);
                    ret.IsPromo = true;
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
            return ret;
        }
        /// <summary>
        /// Same as CheckPromo except that the promotion must already be running:
        /// date(data_start)&lt;=date()&lt;=date(data_end), with the earliest end first.
        /// </summary>
        public static PriceChecker.ClassItemPromo CheckPromoMetodaDlaTraceart(string ean, string itm8)
        {

            var ret = new PriceChecker.ClassItemPromo();

            var cmd = new Mono.Data.Sqlite.SqliteCommand("SELECT stara,nowa,data_start,data_end FROM promocjewsystemie " +
                " WHERE (ean=@ean OR itm8=@itm8) AND data_end>=@data ORDER by data_start", Program.SqlConnTowary);

            cmd.CommandText = "SELECT stara,nowa,data_start,data_end FROM promocjewsystemie " +
                " WHERE (ean=@ean OR itm8=@itm8) AND data_end>=date('now') ORDER BY data_end";
            // SQLite's date() is the current UTC date, so the start and end days switch at UTC
            // midnight and not at local midnight.
            cmd.CommandText = "SELECT stara,nowa,data_start,data_end FROM promocjewsystemie " +
                " WHERE (ean=@ean OR itm8=@itm8) AND date(data_start)<=date() AND date(data_end)>=date() ORDER BY data_end";

            cmd.Parameters.AddWithValue("@ean", ean);
            cmd.Parameters.AddWithValue("@itm8", itm8);
            cmd.Parameters.AddWithValue("@data", DateTime.Now.Date);
            Mono.Data.Sqlite.SqliteDataReader read = null;
            try
            {
                read = cmd.ExecuteReader();
            }
            catch
            {
            }
            try
            {
                if (read.Read())
                {
                    ret.ean = ean;
                    ret.itm8 = itm8;
                    ret.stara = read.GetDecimal(0);
                    ret.promocyjna = read.GetDecimal(1);
                    ret.data_start = read.GetDateTime(2);
                    ret.data_end = read.GetDateTime(3);
                    ret.IsPromo = true;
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
            return ret;
        }
        /// <summary>
        /// Returns the promotion running today for the EAN alone, earliest start first. The itm8 is
        /// taken from the matched promotion row, since none is passed in.
        /// </summary>
        public static PriceChecker.ClassItemPromo CheckPromoEanOnly(string ean)
        {

            var ret = new PriceChecker.ClassItemPromo();
            var cmd = new Mono.Data.Sqlite.SqliteCommand("SELECT stara,nowa,data_start,data_end FROM promocjewsystemie " +
                " WHERE (ean=@ean OR itm8=@itm8) AND data_end>=@data ORDER by data_start", Program.SqlConnTowary);
            cmd.CommandText = "SELECT stara,nowa,data_start,data_end,itm8 FROM promocjewsystemie " +
                " WHERE ean=@ean ORDER by data_start";
            // Only EAN-keyed rows match here. A promotion stored only under an itm8 is not found
            // by this method.
            cmd.CommandText = "SELECT stara,nowa,data_start,data_end,itm8 FROM promocjewsystemie " +
                " WHERE ean=@ean " +
                " AND date(data_start)<=date() AND date(data_end)>=date() ORDER by data_start";
            cmd.Parameters.AddWithValue("@ean", ean);
            Mono.Data.Sqlite.SqliteDataReader read = null;
            try
            {
                read = cmd.ExecuteReader();
            }
            catch
            {
            }
            try
            {
                if (read.Read())
                {
                    ret.ean = ean;
                    // itm8 is read before the prices, so an unreadable itm8 leaves ret with just
                    // ean set and IsPromo unset.
                    ret.itm8 = read.GetString(4);
                    ret.stara = read.GetDecimal(0);
                    ret.promocyjna = read.GetDecimal(1);
                    ret.data_start = read.GetDateTime(2);
                    ret.data_end = read.GetDateTime(3);
                    ret.IsPromo = true;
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
            return ret;
        }
        /// <summary>
        /// Returns today's selling price for an item. If a promotion is running for its EAN or
        /// ITM8, the price is nowa from the one with the earliest data_end; otherwise the item's
        /// CenaSprzedazy is returned unchanged.
        /// </summary>
        public static decimal CenaDzisiejsza(PriceChecker.ClassItem item)
        {

            decimal ret = item.CenaSprzedazy;
            var cmd = new Mono.Data.Sqlite.SqliteCommand("SELECT stara,nowa,data_start,data_end FROM promocjewsystemie " +
                " WHERE (ean=@ean OR itm8=@itm8) AND data_end>=@data ORDER by data_start", Program.SqlConnTowary);

            cmd.CommandText = "SELECT stara,nowa,data_start,data_end FROM promocjewsystemie " +
                " WHERE (ean=@ean OR itm8=@itm8) ORDER by data_start";
            // The window test is the same as in CheckPromoMetodaDlaTraceart, so both methods agree
            // on which promotion is running today.
            cmd.CommandText = "SELECT stara,nowa,data_start,data_end FROM promocjewsystemie " +
                " WHERE (ean=@ean OR itm8=@itm8) AND date(data_start)<=date() AND date(data_end)>=date() ORDER BY data_end";

            cmd.Parameters.AddWithValue("@ean", item.EAN);
            cmd.Parameters.AddWithValue("@itm8", item.ITM8);
            Mono.Data.Sqlite.SqliteDataReader read = null;
            try
            {
                read = cmd.ExecuteReader();
            }
            catch
            {
            }
            try
            {
                // If the query fails or no row exists, the regular price is returned. For example,
                // with a regular price of 5.99 and a running promotion at 4.99, the result is
                // 4.99.
                if (read.Read())
                {
                    if (ret != read.GetDecimal(1))
                        ret = read.GetDecimal(1);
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
            return ret;
        }
        /// <summary>
        /// Returns true when the kodydostaw lookup for the ITM8 gives a positive GetInt result. If
        /// the call throws, the result stays true. A null itm turns into an empty literal '' in the
        /// query.
        /// </summary>
        public static bool CheckPtaszek(string itm)
        {
            bool res = true;
            try
            {
                // Single quotes in itm are doubled so the value stays one SQL string literal. For
                // example, O'K becomes 'O''K'.
                res = new Jalvezo.JalvezoSQLite().GetInt("SELECT itm8 FROM kodydostaw WHERE itm8='" + itm?.Replace("'", "''") + "' LIMIT 1", Program.SqlConnTowary) > 0;
            }
            catch
            {
            }
            return res;
        }
        /// <summary>
        /// Returns the total ilosc in kodydostaw for the ITM8 as text. A total of 0 or -1 gives an
        /// empty string, and other totals are formatted with up to two decimals, for example 12.50
        /// as "12.5" and 2.346 as "2.35".
        /// </summary>
        public static string TekstPtaszek(string itm)
        {
            decimal ile = new Jalvezo.JalvezoSQLite().GetDecimal("SELECT SUM(ilosc) FROM kodydostaw WHERE itm8='" + itm?.Replace("'", "''") + "'", Program.SqlConnTowary);
            if (ile == 0)
                return "";
            if (ile == -1)
                return "";
            return ile.ToString("0.##");
        }
        /// <summary>
        /// Returns the weekly sales periods for a product from SqlConnOkresyTygodniowe, matching
        /// po.ean to _EAN or po.itm8 to ITM8, newest okres_start first. With clear set, it returns
        /// only the empty five-column table without querying.
        /// </summary>
        public static DataTable Historia(long _EAN, int ITM8, bool ean, bool clear)
        {
            var EAN = _EAN.ToString();
            var res = new DataTable();
            res.Columns.Add("okres_start", typeof(DateTime));
            res.Columns.Add("okres_end", typeof(DateTime));
            res.Columns.Add("ilosc", typeof(decimal));
            res.Columns.Add("cena", typeof(decimal));
            res.Columns.Add("itm8", typeof(string));
            // sortBy and sortDir are fixed values concatenated into ORDER BY, so the periods come
            // newest first.
            var sortBy = "okres_start";
            var sortDir = "desc";
            if (clear)
                return res;
            try
            {
                // Any error while building or running the query is caught, so the caller gets a
                // DataTable back, empty when the query fails.
                var cmd2 = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnOkresyTygodniowe);
                if (ean)
                {
                    cmd2.CommandText = "select p.okres_start,p.okres_end,po.ilosc,cast(po.cena as float)/cast(po.ilosc as float) as [cena],CAST (po.itm8 as text) as 'itm8'  FROM pliki p JOIN pozycje_okresy po ON p.id=po.IdPlik WHERE po.ean=@ean ORDER BY " + sortBy + " " + sortDir;
                    cmd2.Parameters.AddWithValue("@ean", _EAN);
                }
                else
                {
                    cmd2.CommandText = "select p.okres_start,p.okres_end,po.ilosc,cast(po.cena as float)/cast(po.ilosc as float) as [cena],CAST (po.itm8 as text) as 'itm8' FROM pliki p JOIN pozycje_okresy po ON p.id=po.IdPlik WHERE po.itm8=@itm8 ORDER BY " + sortBy + " " + sortDir;
                    cmd2.Parameters.AddWithValue("@itm8", _EAN);
                }
                // cena is the unit price, total over quantity as floats; for example, 30 over 4
                // gives 7.5. When ilosc is 0, the SQLite division yields NULL.
                cmd2.CommandText = "select p.okres_start,p.okres_end,po.ilosc,cast(po.cena as float)/cast(po.ilosc as float) as [cena],CAST (po.itm8 as text) as 'itm8'  FROM pliki p JOIN pozycje_okresy po ON p.id=po.IdPlik WHERE po.ean=@ean OR po.itm8=@itm8 ORDER BY " + sortBy + " " + sortDir;
                cmd2.Parameters.AddWithValue("@ean", _EAN);
                cmd2.Parameters.AddWithValue("@itm8", ITM8);
                // A code ending in seven zeros also matches the number left after every '0000000'
                // run is removed. For example, 2912340000000 also matches 291234.
                if (EAN.EndsWith("0000000"))
                {
                    cmd2.CommandText = "select p.okres_start,p.okres_end,po.ilosc,cast(po.cena as float)/cast(po.ilosc as float) as [cena],CAST (po.itm8 as text) as 'itm8'  FROM pliki p JOIN pozycje_okresy po ON p.id=po.IdPlik WHERE po.ean=@ean OR po.itm8=@itm8 OR po.ean=@ean2 ORDER BY " + sortBy + " " + sortDir;
                    cmd2.Parameters.AddWithValue("@ean2", long.Parse(EAN.Replace("0000000", "")));
                }
                try
                {
                    // res becomes the table FillDataTableSQL returns, so the columns defined above
                    // remain only when clear is set or the query fails.
                    res = new Jalvezo.JalvezoSQLite().FillDataTableSQL(cmd2);
                }
                catch { }
                var cnt = res.Rows.Count;
                cmd2.Dispose();
            }
            catch
            {

            }
            return res;
        }
        /// <summary>
        /// Returns purchase-price history from pozycje and pliki on SqlConnHPrice for the ITM8, the
        /// EAN and every sibling code from GetMultikody, with the newest data_bl first. If the
        /// query fails, the empty eight-column table defined here is returned.
        /// </summary>
        public static System.Data.DataTable SearchCenyZakupu(string ean, string itm8)
        {
            var cn = new System.Data.DataTable();
            cn.Columns.Add("data", typeof(DateTime));
            cn.Columns.Add("cz", typeof(decimal));
            cn.Columns.Add("cs", typeof(decimal));
            cn.Columns.Add("ilosc", typeof(decimal));
            cn.Columns.Add("numer", typeof(string));
            cn.Columns.Add("termin", typeof(string));
            cn.Columns.Add("dlv", typeof(string));
            cn.Columns.Add("nrzamitm", typeof(string));

            // This call sits outside the try below, so an exception from GetMultikody reaches the
            // caller.
            var multi = ClassSearch.GetMultikody(ean);

            try
            {
                var cmd = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnHPrice);
                // For codes shorter than 13 characters, a stored EAN is also matched when it
                // equals the input read as an integer, so a stored '00012345' is found from the
                // input '12345'.
                if (ean.Length < 13)
                    cmd.CommandText = "select p.data_bl as [data],po.cz,po.cs,po.ilosc,p.numer,po.ean as [prio],po.termin,po.dlv,po.nrzamitm,po.itm8z FROM pozycje po JOIN pliki p ON po.idPliku=p.id WHERE (po.itm8=@itm8 OR po.ean=@ean OR cast (po.ean as integer)=@ean)  order by data DESC";
                else
                    cmd.CommandText = "select p.data_bl as [data],po.cz,po.cs,po.ilosc,p.numer,po.ean as [prio],po.termin,po.dlv,po.nrzamitm,po.itm8z FROM pozycje po JOIN pliki p ON po.idPliku=p.id WHERE (po.itm8=@itm8 OR po.ean=@ean)  order by data DESC";
                // The sibling codes are inserted in front of the sort clause. For example, two
                // codes turn the end of the query into "OR po.ean=@ean)  OR po.ean IN (@m0,@m1)
                // ORDER BY data DESC". The replacement is case-sensitive, so both query texts must
                // keep the lowercase 'order by'.
                if (multi.Count > 0)
                {
                    var emulti = "";
                    for (int i = 0; i < multi.Count; i++)
                    {
                        emulti += "@m" + i + ",";
                        cmd.Parameters.AddWithValue("@m" + i, multi[i]);
                    }
                    emulti = emulti.Substring(0, emulti.Length - 1);
                    emulti = " OR po.ean IN (" + emulti + ") ORDER BY";
                    cmd.CommandText = cmd.CommandText.Replace("order by", emulti);
                }
                cmd.Parameters.AddWithValue("@itm8", itm8);
                cmd.Parameters.AddWithValue("@ean", ean);
                try
                {
                    // cn becomes the table FillDataTableSQL returns. Its columns follow the select
                    // list, which includes prio and itm8z, not the eight columns defined above.
                    cn = new Jalvezo.JalvezoSQLite().FillDataTableSQL(cmd);
                }
                catch { }
                var cnt = cn.Rows.Count;
                cmd.Dispose();
            }
            catch
            {
            }
            return cn;
        }
    }
}
