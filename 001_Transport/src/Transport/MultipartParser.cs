using System.Collections.Generic;
using App.Text;

namespace Transport
{
    public static class MultipartParser
    {
        // Estrae il boundary dal content type. Stringa vuota se assente.
        public static string ExtractBoundary(string contentType)
        {
            // A null content type gives the same result as one without the key.
            if (contentType == null)
                return StringTable.LookupString2();
            int posizione = contentType.IndexOf(StringTable.GetString591(), System.StringComparison.OrdinalIgnoreCase);
            if (posizione < 0)
                return StringTable.LookupString2();
            // Trimming here keeps whitespace before an opening quote from hiding it.
            string resto = contentType.Substring(posizione + 9).Trim();
            // Caso per virgolette: boundary="abc"  -> abc
            if (resto.StartsWith(StringTable.GetString592(), System.StringComparison.Ordinal))
            {
                // The search starts at 1 so the opening quote is not taken as the closing one; an
                // unclosed quote yields no boundary.
                int fineVirgolette = resto.IndexOf('"', 1);
                if (fineVirgolette < 0)
                    return StringTable.LookupString2();
                return resto.Substring(1, fineVirgolette - 1);
            }
            // Caso senza virgolette: boundary=abc[;...] -> abc
            int puntoVirgola = resto.IndexOf(';');
            if (puntoVirgola >= 0)
                resto = resto.Substring(0, puntoVirgola);
            return resto.Trim();
        }

        // Parse multipart su body binario, produce la lista dei campi.
        public static List<MimePart> ParseParts(byte[] src, string boundary)
        {
            // Always returns a list, never null; a null or empty body or an empty boundary gives
            // an empty one.
            List<MimePart> reg = new List<MimePart>();
            if (src == null || src.Length == 0)
                return reg;
            if (boundary.Length == 0)
                return reg;

            byte[] op = System.Text.Encoding.ASCII.GetBytes(StringTable.GetString593() + boundary);
            byte[] cd = System.Text.Encoding.ASCII.GetBytes(StringTable.GetString594() + boundary);

            // The body must start exactly with the opening delimiter; any bytes before it make the
            // whole body yield no parts.
            int primaPos = IndexOf(src, op, 0);
            if (primaPos != 0)
                return reg;

            int lun = op.Length;
            int pos = primaPos;

            while (pos >= 0)
            {
                int inizio = pos + lun;
                // From the second pass on, pos points at a match of cd, so the step length must
                // switch to cd's length.
                lun = cd.Length;

                // Fine parsing: --boundary-- finale
                if (inizio + 1 < src.Length && src[inizio] == 45 && src[inizio + 1] == 45)
                    break;
                // Skips any run of CR and LF after the delimiter so header parsing starts on the
                // first header line.
                while (inizio < src.Length && (src[inizio] == 13 || src[inizio] == 10))
                    inizio++;
                // A part with no following delimiter is dropped: the loop ends and its bytes are
                // never parsed.
                int next = IndexOf(src, cd, inizio);
                if (next < 0)
                    break;

                // A part that fails to parse is skipped without stopping the rest.
                MimePart aa = ParsePart(src, inizio, next);
                if (aa != null)
                    reg.Add(aa);
                pos = next;
            }
            return reg;
        }

        // Parsa UN campo multipart da src[posizioneBoundaryIniziale .. posizioneBoundaryFinale).
        private static MimePart ParsePart(byte[] src, int posizioneBoundaryIniziale, int posizioneBoundaryFinale)
        {
            byte[] doppioA_Capo = new byte[] { 13, 10, 13, 10 };
            // Headers end at the first blank line; if that lies at or past the next delimiter, the
            // part has no body and is rejected.
            int posizioneContentDisposition = IndexOf(src, doppioA_Capo, posizioneBoundaryIniziale);
            if (posizioneContentDisposition < 0 || posizioneContentDisposition >= posizioneBoundaryFinale)
                return null;

            string intestazioni = System.Text.Encoding.UTF8.GetString(src, posizioneBoundaryIniziale,
                                  posizioneContentDisposition - posizioneBoundaryIniziale);

            // Content runs from just after the blank line up to where the next delimiter match
            // starts, with bytes kept as they are.
            int inizioContenuto = posizioneContentDisposition + 4;
            if (inizioContenuto > posizioneBoundaryFinale)
                return null;

            MimePart campo = new MimePart();
            campo.Name = GetQuotedValue(intestazioni, StringTable.GetString595());
            campo.FileName = GetQuotedValue(intestazioni, StringTable.GetString596());
            campo.ContentType = GetHeaderValue(intestazioni, StringTable.GetString398());
            // A part without a name is dropped even when it carries a file name.
            if (campo.Name.Length == 0)
                return null;

            byte[] dati = new byte[posizioneBoundaryFinale - inizioContenuto];
            System.Array.Copy(src, inizioContenuto, dati, 0, dati.Length);
            campo.Content = dati;
            return campo;
        }

        // Estrae il valore tra virgolette che segue la chiave nelle intestazioni multipart.
        private static string GetQuotedValue(string intestazioni, string chiave)
        {
            string pattern = chiave + StringTable.GetString597();
            int indice = -1;
            int start = 0;
            while (true)
            {
                indice = intestazioni.IndexOf(pattern, start, System.StringComparison.OrdinalIgnoreCase);
                if (indice < 0)
                    return StringTable.LookupString2();
                // Accepts a match only where the key is not preceded by a word character, so with
                // key ab a hit inside xab= is skipped.
                if (indice == 0 || !IsWordChar(intestazioni[indice - 1]))
                    break;
                // Restarting one past the rejected hit still finds later and overlapping matches.
                start = indice + 1;
            }
            int inizioValore = indice + pattern.Length;
            // The value stops at the next double quote, with no escape handling.
            int fineValore = intestazioni.IndexOf('"', inizioValore);
            if (fineValore < 0)
                return StringTable.LookupString2();
            return intestazioni.Substring(inizioValore, fineValore - inizioValore);
        }

        // Carattere di parola [A-Za-z0-9_-].
        private static bool IsWordChar(char ch)
        {
            if (ch >= 'a' && ch <= 'z')
                return true;
            if (ch >= 'A' && ch <= 'Z')
                return true;
            if (ch >= '0' && ch <= '9')
                return true;
            if (ch == '-' || ch == '_')
                return true;
            return false;
        }

        // Valore di un'intestazione "Chiave: valore", stringa vuota se assente.
        private static string GetHeaderValue(string intestazioni, string chiave)
        {
            foreach (string riga in intestazioni.Split('\n'))
            {
                string trimmato = riga.Trim();
                // The first matching line wins; splitting on LF alone works for CRLF because Trim
                // drops the CR.
                if (trimmato.StartsWith(chiave + StringTable.LookupString183(), System.StringComparison.OrdinalIgnoreCase))
                    return trimmato.Substring(chiave.Length + 1).Trim();
            }
            return StringTable.LookupString2();
        }

        /// <summary>
        /// Plain byte-by-byte search. An empty pattern returns -1, not 0; a negative start is
        /// clamped to 0; a start past the last fit returns -1.
        /// </summary>
        private static int IndexOf(byte[] src, byte[] toext, int startIndex)
        {
            if (toext.Length == 0)
                return -1;
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            if (src.Length < toext.Length)
            {
                return -1;
            }

            int limit = src.Length - toext.Length;
            for (int i = startIndex; i <= limit; i++)
            {
                int j = 0;
                while (j < toext.Length && src[i + j] == toext[j])
                {
                    j++;
                }

                if (j == toext.Length)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
