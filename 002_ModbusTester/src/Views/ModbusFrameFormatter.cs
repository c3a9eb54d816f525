/*
 * Turns raw Modbus ADU bytes into display text. FormatFrame splits a frame into formatted byte
 * groups: address, PDU and CRC when the CRC flag is set, otherwise a 7-byte header and the PDU.
 * DescribeFrame removes the framing, either checking the CRC or reading the transaction and unit
 * ids from the header, and passes the remaining PDU to DescribePdu. DescribePdu decodes exception
 * responses and the fields of common function codes, using ReadWord for big-endian 16-bit values.
 * The class keeps no state between calls.
 */
using System.Text;
using App;

namespace ModbusTester.Views;

public static class ModbusFrameFormatter
{
    /// <summary>
    /// With the CRC flag, an 8-byte frame splits as 1 + 5 + 2 bytes: address, PDU, CRC. Without it,
    /// the split is the 7 header bytes plus the rest. Frames shorter than these minimums, including
    /// a CRC frame under 4 bytes, come out as one undivided group.
    /// </summary>
    public static string FormatFrame(byte[] adu, bool crc)
    {
        if (crc && adu.Length >= 4)
            return FormatBytes(adu, 0, 1) + StringCache.bai() + FormatBytes(adu, 1, adu.Length - 3) + StringCache.bai() + FormatBytes(adu, adu.Length - 2, 2);
        if (!crc && adu.Length >= 8)
            return FormatBytes(adu, 0, 7) + StringCache.bai() + FormatBytes(adu, 7, adu.Length - 7);
        return FormatBytes(adu, 0, adu.Length);
    }

    /// <summary>
    /// Separators go only between bytes, so a count of 0 yields an empty string. The capacity
    /// allows about three characters per byte.
    /// </summary>
    private static string FormatBytes(byte[] data, int offset, int count)
    {
        var stringBuilder = new StringBuilder(count * 3);
        for (var i = 0; i < count; i++)
        {
            if (i > 0)
                stringBuilder.Append(' ');
            stringBuilder.Append(data[offset + i].ToString(StringCache.CachedText213()));
        }
        return stringBuilder.ToString();
    }


    /// <summary>
    /// The third argument is passed to DescribePdu as its isRequest flag.
    /// </summary>
    public static string DescribeFrame(byte[] adu, bool rtu, bool zero)
    {
        byte[] array;
        string text;
        if (rtu)
        {
            // Frames too short to hold their framing return only the length and a localized
            // message, so no index below can run past the array.
            if (adu.Length < 4)
                return adu.Length.ToString() + LanguageSettings.Localize(StringCache.baj(), StringCache.bak());
            var crcValid = Toolkit.Framing.VerifyCrc(adu, adu.Length);
            // The PDU excludes the address byte and the two trailing CRC bytes, so an 8-byte frame
            // yields a 5-byte PDU.
            array = adu.AsSpan(1, adu.Length - 3).ToArray();
            text = StringCache.bal() + adu[0] + (crcValid ? StringCache.CachedText0() : LanguageSettings.Localize(StringCache.bam(), StringCache.ban()));
        }
        else
        {
            if (adu.Length < 8)
                return adu.Length.ToString() + LanguageSettings.Localize(StringCache.baj(), StringCache.bak());
            array = adu.AsSpan(7).ToArray();
            // The transaction id is bytes 0 and 1 read big-endian, so 0x00 0x2A gives 42. The unit
            // id is byte 6.
            text = StringCache.bao() + ((adu[0] << 8 | adu[1]) + StringCache.bap() + adu[6]);
        }
        return adu.Length + StringCache.baq() + text + StringCache.CachedText235() + DescribePdu(array, zero);
    }

    /// <summary>
    /// Returns -1 instead of throwing when fewer than two bytes remain. For data [3,0,10], offset 1
    /// gives 10 and offset 3 gives -1.
    /// </summary>
    private static int ReadWord(byte[] data, int offset)
    {
        if (data.Length <= offset + 1)
            return -1;
        return (data[offset] << 8) | data[offset + 1];
    }

    public static string GetFunctionName(byte fc) => fc switch
    {
        1 => StringCache.bar(),
        2 => StringCache.bas(),
        3 => StringCache.bat(),
        4 => StringCache.bau(),
        5 => StringCache.bav(),
        6 => StringCache.baw(),
        8 => StringCache.bax(),
        11 => StringCache.bay(),
        15 => StringCache.baz(),
        16 => StringCache.bba(),
        22 => StringCache.bbb(),
        23 => StringCache.bbc(),
        43 => StringCache.bbd(),
        _ => LanguageSettings.Localize(StringCache.bbe(), StringCache.bbf()) + fc,
    };

    public static string GetExceptionName(byte code) => code switch
    {
        1 => StringCache.bbg(),
        2 => StringCache.bbh(),
        3 => StringCache.bbi(),
        4 => StringCache.bbj(),
        5 => StringCache.bbk(),
        6 => StringCache.bbl(),
        10 => StringCache.bbm(),
        11 => StringCache.bbn(),
        _ => LanguageSettings.Localize(StringCache.bbo(), StringCache.bbp()) + code,
    };

    private static string DescribePdu(byte[] pdu, bool isRequest)
    {
        if (pdu.Length == 0)
            return LanguageSettings.Localize(StringCache.bbq(), StringCache.bbr());

        var functionCode = pdu[0];
        // A set high bit marks an exception response, so 0x83 is shown as function 3. The
        // exception code in pdu[1] is appended only when present.
        if ((functionCode & 0x80) != 0)
            return StringCache.bbs() + (functionCode & 0x7F).ToString(StringCache.CachedText117()) + LanguageSettings.Localize(StringCache.bbt(), StringCache.bbu()) + (pdu.Length > 1 ? pdu[1].ToString(StringCache.CachedText213()) + StringCache.asn() + GetExceptionName(pdu[1]) : StringCache.CachedText0());

        var text = StringCache.bbs() + functionCode.ToString(StringCache.CachedText117()) + StringCache.asn() + GetFunctionName(functionCode);
        switch (functionCode)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                {
                    // A response to a read shows only the byte count in pdu[1], or 0 if it is
                    // missing. A request shows the start address at offset 1 and the quantity at
                    // offset 3.
                    if (!isRequest)
                        return text + StringCache.CachedText235() + ((pdu.Length > 1) ? pdu[1] : 0) + LanguageSettings.Localize(StringCache.bbv(), StringCache.bbw());

                    return text + LanguageSettings.Localize(StringCache.bbx(), StringCache.bby()) + ReadWord(pdu, 1) + StringCache.bbz() + ReadWord(pdu, 3);
                }
            case 5:
                {
                    var address = ReadWord(pdu, 1);
                    var value = ReadWord(pdu, 3);
                    string valueText;
                    // In the Modbus standard, 0xFF00 (65280) turns a coil ON and 0 turns it OFF.
                    // Any other value is shown as a raw number.
                    if (value == 65280)
                        valueText = StringCache.bce();
                    else if (value == 0)
                        valueText = StringCache.bcd();
                    else
                        valueText = LanguageSettings.Localize(StringCache.bca(), StringCache.bcb()) + value.ToString(StringCache.bcc());
                    return text + LanguageSettings.Localize(StringCache.bbx(), StringCache.bby()) + address + StringCache.CachedText235() + valueText;
                }
            case 6:
                {
                    var address = ReadWord(pdu, 1);
                    var value = ReadWord(pdu, 3);
                    return text + LanguageSettings.Localize(StringCache.bbx(), StringCache.bby()) + address + LanguageSettings.Localize(StringCache.bcf(), StringCache.bcg()) + value;
                }
            // Only the address and quantity are shown. Any byte count and data that follow are not
            // decoded.
            case 15:
            case 16:
                {
                    var address = ReadWord(pdu, 1);
                    var quantity = ReadWord(pdu, 3);
                    return text + LanguageSettings.Localize(StringCache.bbx(), StringCache.bby()) + address + StringCache.bbz() + quantity;
                }
            // Other codes, including several that GetFunctionName can name, are shown with only
            // their code and name.
            default:
                return text;
        }
    }
}
