using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

/// <summary>
/// Formats big numbers into a short string with a letter suffix for each power of a thousand.
/// usage: 
///     double num = 109234234234234; 
///     string formatted = NumberFormat.formatBigNumber(num);
/// </summary>
static class NumberFormat {
    /// <summary>
    /// Suffix for each named power of ten
    /// </summary>
    public static Dictionary<int, string> bigNumberNames = new Dictionary<int, string>() {
		{-3, string.Empty},
		{ 0, string.Empty},
		{ 3, "A"},
		{ 6, "B"},
		{ 9, "C"},
		{12, "D"},
		{15, "E"},
		{18, "F"},
		{21, "G"},
		{24, "H"},
		{27, "I"},
		{30, "J"},
		{33, "K"},
		{36, "L"},
		{39, "M"},
		{42, "N"},
		{45, "O"},
		{48, "P"},
		{54, "Q"},
		{60, "R"},
		{63, "S"},
		{66, "T"},
		{72, "U"},
		{78, "V"}
    };

    /// <summary>
    /// The powers of ten that have a name, in the order of bigNumberNames
    /// </summary>
    public static int[] bigNumberPOTens;

	/// <summary>
	/// Used for trimming the decimal format string (ToString("F99")) which prints up to 99 decimal places
	/// </summary>
	public static char[] trim = {'0', '.', ' '};

	
    /// <summary>
    /// Need this intermidiate REGEXP pattern to match scientific notation
    /// Example of the scientific notation: 1.54306e+15 (that is 1 543 060 000 000 000 or 1.54306 quadrillion)
    /// </summary>
    static string scientificPattern = @"([-+]?)([0-9]*)(?:\.?([0-9]*)[eE]([-+]?[0-9]+))";

    
    static NumberFormat() {
        bigNumberPOTens = new int[bigNumberNames.Count];
        int i=0;
        // formatPositiveStringNum reads consecutive entries of this array as ascending ranges, so
        // the keys must come out in ascending order.
        foreach (KeyValuePair<int, string> s in bigNumberNames) {
            bigNumberPOTens[i] = s.Key;
            i++;
        }
    }

    /// <summary>
    /// Creates a big number representation of the number
    /// </summary>
    /// <param name="num">The number</param>
    /// <param name="precision">Not used</param>
    /// <param name="maxPotenToNext">Not used</param>
	/// <returns>A pretty big number string with letter suffix</returns>
	public static string formatBigNumber(BigInteger num, int precision = 2, int maxPotenToNext = 3) {
		return formatPositiveStringNum(num.ToString());
    }
    public static string formatBigNumber(this double num, int precision = 2, int maxPotenToNext = 3) {
        // Values up to 999 999, and all negative values, are shown whole with space-grouped
        // thousands and no suffix.
        if (num <= 999999) {
			System.Globalization.NumberFormatInfo info = new System.Globalization.NumberFormatInfo();
			info.NumberGroupSeparator = " ";

			// A new NumberFormatInfo uses "." and two decimals whatever the machine culture, so
			// after rounding the only fraction left is ".00". Math.Round sends halves to even.
			// Example: 123456.7 gives "123 457".
			var out1 = System.Math.Round(num).ToString("n", info);
			return out1.Replace(".00", string.Empty);	
		}
		// Invariant culture keeps '.' as the decimal mark that the regex and the split look for.
		// From 1e15 upward the default format gives exponent form, such as "1.54306E+15".
		return formatPositiveStringNum(num.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
	public static string formatBigNumber(int num, int precision = 2, int maxPotenToNext = 3) {
		if (num < 0) return "-" + formatPositiveStringNum((-(long)num).ToString());
		return formatPositiveStringNum(num.ToString());
    }

    /// <summary>
    /// Moves digits from the start of the right string to the end of the left string.
    /// When the right string runs out of digits, the left string is padded instead.
    /// 26.45346 moved by 2 => left == "2645" & right == "346"
    /// 
    /// This is just commonly called "Shifting the decimal point" but operates on strings instead of nums
    /// </summary>
    /// <param name="left">string before the decimal dot</param>
    /// <param name="right">string after the decimal dot</param>
    /// <param name="num">Number of times to move the digits</param>
    /// <param name="pad">The character to use for padding (when there are not enough digits to move from right to left)</param>
    public static void moveLeft(ref string left, ref string right, int num = 1, string pad = "0") {
        for (int i = 0; i < num; i++) {
            if (right.Length < 1) {
                left = left + pad;
            } else {
                int idx = 0;
                string moved = right.Substring(idx, 1);
                right = right.Remove(idx, 1);
                left = left + moved;
            }
        }
	}

    /// <summary>
    /// Moves digits from the end of the left string to the start of the right string
    /// See moveLeft docs above
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <param name="num"></param>
    /// <param name="pad"></param>
    public static void moveRight(ref string left, ref string right, int num = 1, string pad = "0") {
        for (int i = 0; i < num; i++) {
            if (left.Length < 1) {
                right = pad + right;
            } else {
                int idx = left.Length - 1;
                string moved = left.Substring(idx, 1);
                left = left.Remove(idx, 1);
                right = moved + right;

            }
        }
    }

	/// <summary>
	/// Clips a string to the desired range
	/// </summary>
	public static void clip(ref string str, int clipLen = 3) {
		if (str.Length > clipLen)
			str = str.Substring(0, clipLen);
	}

	/// <summary>
	/// Shortens a string of decimal digits that is longer than clipLen:
	/// keeps the first clipLen - 1 digits, rounds the next two digits to one,
	/// trims trailing zeros and pads the result to three characters.
	/// </summary>
	public static void clipRoundDecimalsString(ref string str, int clipLen = 3) {
		if (str.Length > clipLen) {
			string mainClippedStr = str.Substring(0, clipLen-1 > str.Length ? str.Length : clipLen - 1);
			// Always the two digits right after the kept ones, since str has at least clipLen + 1
			// characters here.
			string roundingCheckStr = str.Substring(clipLen-1, clipLen +1 > str.Length ? str.Length : 2 );
			double roundingPart = double.Parse(roundingCheckStr);
			// Rounds those two digits to one. "34" becomes 30 and prints as "3", and a half goes
			// to even, so "45" becomes 40. "96" becomes 100 and carries one into the kept digits
			// ("1296" gives "130"); past all nines it gives "1000", one digit more, for the caller
			// to carry into the integer part.
			roundingPart = System.Math.Round(roundingPart/10) *10;
			if (roundingPart >= 100) {
				string carried = (long.Parse("1" + mainClippedStr) + 1).ToString();
				if (carried[0] != '1') { str = "1" + new string('0', clipLen); return; }
				mainClippedStr = carried.Substring(1);
				roundingPart = 0;
			}
			
			str = mainClippedStr + roundingPart.ToString("F99").TrimEnd(trim);
			str = str.TrimEnd(trim);
			// The trim can also strip kept zeros: "40000" leaves "4" and is padded back to "400".
			str = str.PadRight(3, '0');
		}
	}
	
    /// <summary>
    /// Converts a string into pretty big number notation
    /// </summary>
    /// <param name="str">String to format. Must be non-negative number</param>
    /// <param name="precision">Length the decimal digits are clipped to</param>
    /// <param name="maxPotenToNext">Not used</param>
    /// <returns>A pretty big number as a string, with a comma before the decimals and the suffix after a space</returns>
    static string formatPositiveStringNum(string str, int precision = 3, int maxPotenToNext = 3) {
        
		var resultString = string.Empty;
		var str1 = string.Empty;
		var str2 = string.Empty;

        // Only a single exponent-form match takes the scientific branch. Plain digit strings have
        // no "e" and are split at the dot.
        var matches = Regex.Matches(str, scientificPattern);
		int exponent = 0;

        if (matches.Count == 1) {
            var m = matches[0];
            var groups = m.Groups;

            str1 = groups[2].Value;
            str2 = groups[3].Value;
            exponent = int.Parse(groups[4].Value);
        } else {
            var split = str.IndexOf('.');
            if (split > -1) {
                str1 = str.Substring(0, split);
                // This part keeps the leading dot, which the trim below removes.
                str2 = str.Substring(split);
            } else {
                str1 = str;
            }
        }

		str1 = str1.Trim(new char[]{'.'});
		str2 = str2.Trim(new char[]{'.'});

		// Leaves one leading digit and adds the moved digits to the exponent: "12345" becomes "1"
		// and "2345" with exponent 4.
		if (str1.Length > 1) {
            var potentialShift = str1.Length-1;
            
            moveRight(ref str1, ref str2, potentialShift);
            exponent += potentialShift;
		}

        int pointer = 0;
        int movement = 0;
        string powerSuffix = string.Empty;
        // Finds the named power at or below the exponent, taking consecutive array entries as a
        // range. Exponent 4 lies in 3..6, which gives "A" and a movement of 1, so "12345" ends as
        // "12,345 A".
        // The last name has no end, so exponents from 78 up take "V".
        for (int i = 0; i < bigNumberPOTens.Length; i++) {
            int end = i + 1 < bigNumberPOTens.Length ? bigNumberPOTens[i + 1] : int.MaxValue;

            if (exponent >= pointer && exponent < end) {
                bigNumberNames.TryGetValue(pointer, out powerSuffix);

                movement = Math.Abs(pointer - exponent);
                break;
            } else if (exponent >= end) {
                pointer = end;
            }
        }

        // Across gaps in the keys, such as 48 to 54, the integer part can end up with more than
        // three digits.
        moveLeft(ref str1, ref str2, movement);

		// Example: "1234567" reaches here as "1" and "234567" under "B", and prints as "1,234 B".
		clipRoundDecimalsString(ref str2, precision);
		if (str2.Length > precision) {
			str1 = (long.Parse(str1) + 1).ToString();
			str2 = str2.Substring(1);
		}
        
		// An empty integer part shows as "0". The decimals follow a comma, and the suffix follows
		// a space.
		resultString = (string.IsNullOrEmpty(str1) ? "0" : str1) 
					+ (string.IsNullOrEmpty(str2) ? string.Empty : "," + str2) 
					+ (string.IsNullOrEmpty(powerSuffix) ? string.Empty : " " + powerSuffix);
	
				return resultString;
	}
}
