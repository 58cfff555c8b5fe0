/*
 * Derives an eight-digit hex identifier from a key string. GetLicenseIdAsHex turns the string into
 * bytes and converts them in place with LIC_HEX2RAW. It picks an offset from one byte via
 * LIC_CLASS_BLDDATE_LIMITED, then reads eight bytes through LIC_LETTER_TO_INDEX as date and time
 * fields. It formats the seconds since 1970 in hex.
 */
using System;
using System.Text;

namespace nsoftware.core;

internal class KeyCheck
{
  /* PRODUCT CONSTANTS */
  public const string PROD = "CXNHA";

  internal static byte[] LIC_CHARMAP;
  /// <summary>
  /// LIC_CHARMAP is built once in the static constructor, and LIC_LETTER_TO_INDEX returns positions
  /// in it.
  /// </summary>
  static KeyCheck()
  {
    LIC_CHARMAP = new byte[32];
    LIC_CHARMAP[0] = 48;
    LIC_CHARMAP[1] = 49;
    LIC_CHARMAP[2] = 50;
    LIC_CHARMAP[3] = 51;
    LIC_CHARMAP[4] = 52;
    LIC_CHARMAP[5] = 53;
    LIC_CHARMAP[6] = 54;
    LIC_CHARMAP[7] = 55;
    LIC_CHARMAP[8] = 56;
    LIC_CHARMAP[9] = 57;
    LIC_CHARMAP[10] = 65;
    LIC_CHARMAP[11] = 66;
    LIC_CHARMAP[12] = 67;
    LIC_CHARMAP[13] = 68;
    LIC_CHARMAP[14] = 69;
    LIC_CHARMAP[15] = 70;
    LIC_CHARMAP[16] = 71;
    LIC_CHARMAP[17] = 72;
    LIC_CHARMAP[18] = 74;
    LIC_CHARMAP[19] = 75;
    LIC_CHARMAP[20] = 77;
    LIC_CHARMAP[21] = 78;
    LIC_CHARMAP[22] = 80;
    LIC_CHARMAP[23] = 82;
    LIC_CHARMAP[24] = 83;
    LIC_CHARMAP[25] = 84;
    LIC_CHARMAP[26] = 85;
    LIC_CHARMAP[27] = 86;
    LIC_CHARMAP[28] = 87;
    LIC_CHARMAP[29] = 88;
    LIC_CHARMAP[30] = 89;
    LIC_CHARMAP[31] = 90;
  }

  public static byte[] GetBytes(string str)
  {
    return Encoding.UTF8.GetBytes(str);
  }

  public static byte[] LIC_HEX2RAW(byte[] str, int hexlen)
  {
    byte[] tab = new byte[16];
    tab[0] = 48;
    tab[1] = 49;
    tab[2] = 50;
    tab[3] = 51;
    tab[4] = 52;
    tab[5] = 53;
    tab[6] = 54;
    tab[7] = 55;
    tab[8] = 56;
    tab[9] = 57;
    tab[10] = 65;
    tab[11] = 66;
    tab[12] = 67;
    tab[13] = 68;
    tab[14] = 69;
    tab[15] = 70;

    // Works in place: output byte i comes from input bytes 2i and 2i+1, which are read before any
    // later write reaches them. str must hold at least hexlen bytes.
    for (int i = 0; i < hexlen / 2; i++)
    {
      byte ch = str[2 * i];
      if (ch >= 48 && ch <= 57)
      {
        str[i] = (byte)((ch - 48) << 4);
      }
      else if (ch >= 65 && ch <= 70)
      {
        str[i] = (byte)((ch - 65 + 10) << 4);
      }
      else
      {
        // On a byte outside both accepted ranges, the first hexlen bytes are zeroed and returned,
        // reusing i as the counter.
        for (i = 0; i < hexlen; i++)
        {
          str[i] = 0;
        }

        return str;
      }
      ch = str[2 * i + 1];
      if (ch >= 48 && ch <= 57)
      {
        str[i] += (byte)(ch - 48);
      }
      else if (ch >= 65 && ch <= 70)
      {
        str[i] += (byte)(ch - 65 + 10);
      }
      else
      {
        for (i = 0; i < hexlen; i++)
        {
          str[i] = 0;
        }

        return str;
      }
    }

    return str;
  }

  internal static sbyte LIC_LETTER_TO_INDEX(byte c)
  {
    // Codes 97–122 are shifted down by 32 and four codes are remapped before the search. The
    // result is a position 0–31 in LIC_CHARMAP, or -1 when the byte is absent.
    if (c >= 97 && c <= 122)
      c -= 32;
    if (c == 73)
      c = 49;
    if (c == 76)
      c = 49;
    if (c == 79)
      c = 48;
    if (c == 81)
      c = 48;

    for (
      sbyte i = 0;
      i < 32;
      ++i)
    {
      if (c == LIC_CHARMAP[i])
        return i;
    }

    return -1;
  }

  public static bool LIC_CLASS_BLDDATE_LIMITED(byte licClass)
  {
    return licClass == 68 || licClass == 69 || licClass == 70 || licClass == 71;
  }

  public static string GetLicenseIdAsHex(string rtk)
  {
    // Null or empty input gives "00000000" without any parsing.
    if (rtk == null || rtk.Length == 0)
    {
      return "00000000";
    }

    // local copy
    byte[] key = LIC_HEX2RAW(GetBytes(rtk + '\0'), sizeof(byte) * 8 * 16);

    bool isHardwareLimited = LIC_CLASS_BLDDATE_LIMITED(key[5]);

    long serverLicenseId = 0;

    int keyOffset = (isHardwareLimited) ? 18 : 10;

    int month = LIC_LETTER_TO_INDEX(key[keyOffset + 0]);
    int day = LIC_LETTER_TO_INDEX(key[keyOffset + 1]);
    int year = LIC_LETTER_TO_INDEX(key[keyOffset + 2]) + 2000;
    int hour = LIC_LETTER_TO_INDEX(key[keyOffset + 3]);
    int minute = LIC_LETTER_TO_INDEX(key[keyOffset + 4]) * 10 + LIC_LETTER_TO_INDEX(key[keyOffset + 5]);
    int second = LIC_LETTER_TO_INDEX(key[keyOffset + 6]) * 10 + LIC_LETTER_TO_INDEX(key[keyOffset + 7]);

    // Only upper bounds are checked. A value that passes but forms no real date, such as day 31 in
    // a 30-day month, makes the DateTime constructor throw.
    if (month <= 12 && day <= 31 && hour < 24 && minute < 60 && second < 60)
    {
      System.DateTime date = new System.DateTime(year, month, day, hour, minute, second);
      serverLicenseId = (long)(date.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds);
    }
    // else, default to 0

    //get hex
    string licenseId = (serverLicenseId / 1000).ToString("X8");

    return licenseId;
  }
}
