using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Linq;

using System.Numerics;

namespace ValvoVia
{
static class StringUtil
{
	const char _CONST_CtrlChar_CR = '\r';
	const char _CONST_CtrlChar_LF = '\n';

	// -----------------------------------------------------------------------------
	//  Convert a character to a string in repeated form (provides an extension syntax)
	// -----------------------------------------------------------------------------
	public static string Repeat(this char chRepeat, int iCount)
	{
		// A negative count throws ArgumentOutOfRangeException.
		return new string(chRepeat, iCount);
	}

	// -----------------------------------------------------------------------------
	//  Add to a string separator and a string
	// -----------------------------------------------------------------------------
	public static void AppendWithSeparator(ref string strTarget, string strAppend, string strSeparator = " • ")
	{
		if (!string.IsNullOrEmpty(strAppend))
		{
			// The separator goes only between non-empty parts, so "" + "a" + "b" gives "a • b".
			if (!string.IsNullOrEmpty(strTarget)) strTarget += strSeparator;
			strTarget += strAppend;
		}
	}

	// -----------------------------------------------------------------------------
	//  Check null on a string
	// -----------------------------------------------------------------------------
	public static string NoNull(this string strThis) { return strThis ?? string.Empty; }

	// -----------------------------------------------------------------------------
	//  Check empty on a string
	// -----------------------------------------------------------------------------
	public static string NoEmpty(this string strThis, string strIfNullOrEmpty)
	{
		return !string.IsNullOrEmpty(strThis) ? strThis : strIfNullOrEmpty;
	}

	// -----------------------------------------------------------------------------
	//  Searches for the first matching alternative name in the list of names provided
	//  (Both Names separated by the character)
	//
	// * ARGU:
	//   - strPrefNames_SELECT : first list of the preferred names
	//   - strPrefNames_AVAIL  : second list of the available names
	//   - chSepChar           : character used for separating names
	// -----------------------------------------------------------------------------
	public static string FindFirstMatchingName(string strPrefNames_SELECT, string strPrefNames_AVAIL, char chSepChar)
	{
		// Both lists must not be null. The order of the first list decides the result, using
		// culture-sensitive, case-sensitive CompareTo.
		string[] NAMES_1 = strPrefNames_SELECT.Split(chSepChar);
		string[] NAMES_2 = strPrefNames_AVAIL.Split(chSepChar);

		for (int x = 0; x < NAMES_1.Length; x++)
		{
			for (int y = 0; y < NAMES_2.Length; y++)
			{
				if (NAMES_1[x].CompareTo(NAMES_2[y]) == 0)
				{
					return NAMES_1[x]; // found a match !
				}
			}
		}

		return null;
	}

	// -----------------------------------------------------------------------------
	//  Decode a backslash escaped string
	//
	//  * Backslash escape:
	//      \\   backslash character
	//      \b   backspace (U+0008)
	//      \r   carriage return
	//      \n   line feed
	//      \t   character tabulation
	//      \e   escape character
	//      \xFF a character given by a two-digit hexadecimal value
	// -----------------------------------------------------------------------------
	public static string DecodeBackslashEscapedString(string strSource)
	{
		if (!string.IsNullOrEmpty(strSource))
		{
			int idx, endIdx = 0;
			string strTarget = string.Empty;
			char chHex;
			// A lone backslash at the very end fails the length test and is copied through
			// unchanged by the tail copy below.
			while ((idx = strSource.IndexOf('\\', endIdx)) >= 0 && (idx + 1) < strSource.Length)
			{ // found a backslash character with at least one more character after to follow it
				if (idx > endIdx)
					strTarget += strSource.Substring(endIdx, idx - endIdx); // copy the previous readable part
				idx++;
				switch (strSource[idx])
				{
					case '\\': strTarget += "\\"; break;   // backslash character
					case 'b': strTarget += '\u0008'; break; // backspace (U+0008)
					case 'r': strTarget += '\r'; break;   // carriage return
					case 'n': strTarget += '\n'; break;   // linefeed
					case 't': strTarget += '\t'; break;   // character tabulation
					case 'e': strTarget += '\x1B'; break;   // escape character

					// Each a pair of characters "xFF" converted to a character by a hexadecimal value:
					case 'x':
						idx++;
						if ((idx + 2) <= strSource.Length && ByteUtil.HexToChar(strSource[idx], strSource[idx + 1], out chHex))
						{
							strTarget += chHex;
						}
						// This steps over the second hex digit, so endIdx resumes after both
						// digits.
						idx++;
						break;

					// An unknown escape keeps both the backslash and its character, so "\q" stays
					// "\q".
					default: strTarget += "\\" + strSource[idx]; break;
				}

				endIdx = idx + 1; // set start index to read from next position
				// A "\x" near the end moves idx past the string. Clamping keeps the IndexOf and
				// Substring calls in range; for "a\x" idx reaches 4 and endIdx is cut back to 3.
				if (endIdx > strSource.Length) endIdx = strSource.Length;
			}

			// If no escape was handled, the source instance itself is returned.
			if (endIdx > 0)
			{ // reset end index to mark as string is being decoded really
				if (endIdx < strSource.Length) strTarget += strSource.Substring(endIdx);

				return strTarget;
			}
		}

		return strSource;
	}

	// -----------------------------------------------------------------------------
	//  A comparison function for sorting string items in natural order,
	//    used to sort a list of strings by [LINQ sort function] or [List.Sort] 
	//    in natural order with specific rules below:
	//      .. Treat all numbers in string items as integer values rather than raw text.
	//      .. compare strings ignoring character cases.
	//
	//  * Store following codes in a class file which defined in the same namespace:
	//      public partial class ComparableName { }
	//      public partial class ComparableName
	//      {
	//         public int NaturalStringComparer(ComparableName item)
	//         {
	//            StringUtil.NaturalStringComparer(this, item);
	//         }
	//      };
	//
	//  example)  ListName.Sort(ComparableName.NaturalStringComparer);
	//  example)  ListName = ListName.OrderBy(item => item.ItemName, new NaturalOrderCompare()).ToList();
	// -----------------------------------------------------------------------------
	// References:
	//	https://docs.microsoft.com/ko-kr/dotnet/api/system.linq.enumerable
	public static int NaturalStringComparer(string strItem_1, string strItem_2)
	{
		int nResult;

		int idx_1 = 0, idx_2 = 0;
		StringComparer strcmp = StringComparer.CurrentCultureIgnoreCase;

		if (strItem_1 == null) strItem_1 = string.Empty;
		if (strItem_2 == null) strItem_2 = string.Empty;

		int len_1 = strItem_1.Length;
		int len_2 = strItem_2.Length;

		while (idx_1 < len_1 && idx_2 < len_2)
		{
			if (Char.IsDigit(strItem_1[idx_1]) && Char.IsDigit(strItem_2[idx_2]))
			{
				//
				// number comparison
				//
				int iEndIdx1;

				for (iEndIdx1 = idx_1 + 1; iEndIdx1 < len_1; ++iEndIdx1)
				{
					if (!Char.IsDigit(strItem_1[iEndIdx1])) break;
				}

				int iEndIdx2;

				for (iEndIdx2 = idx_2 + 1; iEndIdx2 < len_2; ++iEndIdx2)
				{
					if (!Char.IsDigit(strItem_2[iEndIdx2])) break;
				}

				int num1, num2;

				// A digit run too long for int fails TryParse and falls back to comparing one
				// character.
				if (int.TryParse(strItem_1.Substring(idx_1, iEndIdx1 - idx_1), out num1) &&
					int.TryParse(strItem_2.Substring(idx_2, iEndIdx2 - idx_2), out num2))
				{
					// Leading zeros don't matter here, so "a07" and "a7" tie on the number and are
					// then ordered by total length, which puts "a7" first.
					if (num1 == num2)
					{
						idx_1 = iEndIdx1;
						idx_2 = iEndIdx2;
						// This number can be treated as equals, check next character.
						continue;
					}

					// Numbers are compared by value, so "file2" sorts before "file10".
					return (num1 < num2) ? -1 : 1;
				}
			}

			//
			// normal comparison
			//
			nResult = strcmp.Compare(strItem_1[idx_1].ToString(), strItem_2[idx_2].ToString());

			if (nResult == 0)
			{
				++idx_1;
				++idx_2;
			}
			else
			{
				return nResult;
			}
		}

		if (len_1 != len_2)
		{
			return (len_1 < len_2) ? -1 : 1;
		}

		return 0;
	}

	// -----------------------------------------------------------------------------
	//  A comparison function for sorting string items classified by file system rules
	//    used to sort a list of strings by [LINQ sort function] or [List.Sort] 
	//    in natural order with specific rules below:
	//      .. Treat all numbers in string items as integer values rather than raw text.
	//      .. compare file names ignoring character cases and file extensions:
	//   
	//  * Store following codes in a class file which defined in the same namespace:
	//      public partial class ComparableName { }
	//      public partial class ComparableName
	//      {
	//         public int NaturalFileNameComparer(ComparableName item)
	//         {
	//            StringUtil.NaturalFileNameComparer(this, item);
	//         }
	//      };
	//
	//  example)   ListName.Sort(ComparableName.NaturalFileNameComparer);
	//  example)   ListName = ListName.OrderBy(item => item.ItemName, new NaturalOrderCompare()).ToList();
	// -----------------------------------------------------------------------------
	public static int NaturalFileNameComparer(string strName_1, string strName_2)
	{
		if (strName_1 == null) strName_1 = string.Empty;
		if (strName_2 == null) strName_2 = string.Empty;

		int nResult;

		int ext_1 = strName_1.LastIndexOf('.');
		int ext_2 = strName_2.LastIndexOf('.');

		// The stem decides before the extension, which includes the dot, so "img2.png" sorts
		// before "img10.jpg". If either name has no dot, the whole names are compared.
		if (ext_1 >= 0 && ext_2 >= 0)
		{
			nResult = NaturalStringComparer(strName_1.Substring(0, ext_1), strName_2.Substring(0, ext_2));
			if (nResult == 0)
			{
				nResult = NaturalStringComparer(strName_1.Substring(ext_1).ToLower(), strName_2.Substring(ext_2).ToLower());
			}

			return nResult;
		}

		return NaturalStringComparer(strName_1, strName_2);
	}

	// -----------------------------------------------------------------------------
	//  Truncate end of the source string to the given trimming string, and then
	//    concatenate an append string
	// -----------------------------------------------------------------------------
	public static string TrimLastString(string strSource, string strTrim, string strAppend = null)
	{
		if (!string.IsNullOrEmpty(strSource))
		{
			// One suffix is removed, ignoring case. A null or empty source with no append is
			// returned as it is, so null stays null.
			if (!string.IsNullOrEmpty(strTrim) && strSource.EndsWith(strTrim, StringComparison.OrdinalIgnoreCase))
			{
				strSource = strSource.Substring(0, strSource.Length - strTrim.Length);
			}

			if (string.IsNullOrEmpty(strAppend)) return strSource;

			return strSource + strAppend;
		}
		else
		{ // could be null or empty
			if (string.IsNullOrEmpty(strAppend)) return strSource;
		}

		return strAppend;
	}

	// -----------------------------------------------------------------------------
	//  Convert multi-line string to single-line string
	//
	//  * Replacement array: ARR_chReplace[0]==Find-char array, ARR_chReplace[1]==Replace-char array
	//                          { { '\r', '\n', '\t', '(', '[' }, { ' ', ' ', ' ', '{', '{' } };
	//		   Space       =  { ' ' };
	//		   Line break  =  { '\r', '\n' };
	//		   Comma       =  { ',' };
	//		   Punctuation =  { '!', '.', ),  '?' };
	// -----------------------------------------------------------------------------
	public static int GetTextAsSingleLine(out string strLine, 
			string strSourceText, int iSrcOffset = 0, 
			int iMaxLen = -1, char[][] ARR_chReplace = null, 
			char[] ARR_chStop = null, string strAppendIfExceedMaxLen = "")
	{
		char[] ARR_chFound;

		strLine = string.Empty;

		// Null or whitespace-only text returns 0, not the offset.
		if (string.IsNullOrWhiteSpace(strSourceText)) return 0;

		int len = strSourceText.Length;
		int iCharNum = 0, iSpCnt = 0, idx;
		var sb = new System.Text.StringBuilder();

		if (iMaxLen <= 0)
		{
			iMaxLen = len; // no limit of characters in line
		}

		if (iSrcOffset < 0) iSrcOffset = 0;

		while (iSrcOffset < len)
		{
			char ch = strSourceText[iSrcOffset++];

			// A stop character counts only after at least one character has been emitted, so
			// leading stop characters are treated as ordinary input. The returned offset is one
			// past the stop character, so a caller can resume from it.
			if (ARR_chStop != null && Array.IndexOf(ARR_chStop, ch) >= 0 && iCharNum > 0) // stop sign is found !
			{
				strLine = sb.ToString();
				return (iSrcOffset);
			}

			if (ARR_chReplace != null && (idx = Array.IndexOf(ARR_chReplace[(int)ReplaceSide.FindSide], ch)) >= 0)
			{ // found the character to be replaced during find the index on [find] side
				if (ARR_chReplace[(int)ReplaceSide.ChangeSide] != null && ARR_chReplace[(int)ReplaceSide.ChangeSide].Length > 0)
				{ // exist a parameter on [replace] side
					if (idx >= ARR_chReplace[(int)ReplaceSide.ChangeSide].Length)
					{
						// A find side longer than the change side maps every extra entry to the
						// last change character.
						idx = ARR_chReplace[(int)ReplaceSide.ChangeSide].Length - 1; // => Copy the last character of [Change Side]
					}

					ch = ARR_chReplace[(int)ReplaceSide.ChangeSide][idx];
				}
				else
				{ // no parameter on [replace] side: drop the character
					continue;
				}
			}

			// Any run of characters at or below 0x20, including replacements such as '\r' to ' ',
			// becomes one space, and only between visible characters. Leading and trailing runs
			// vanish, so "  a\r\n\r\nb " with \r and \n mapped to ' ' gives "a b".
			if (ch <= (char)0x20) //--- convert control-characters to blank-character
			{ // white character
				iSpCnt = 1;
			}
			else
			{
				if (iSpCnt > 0)
				{
					iSpCnt = 0;

					if (iCharNum > 0)
					{
						sb.Append((char)0x20);
						++iCharNum;
					}
				}

				sb.Append(ch);
				++iCharNum;
			}

			// A pending space counts toward the limit. With iMaxLen 5, "abc defg" gives "abc d"
			// and returns 5.
			if ((iCharNum + iSpCnt) >= iMaxLen) break;
		}

		strLine = sb.ToString();

		//--- if text exists that left and the text consists of only characters need to be replaced,
		//      text not cut down then display them
		if (iSrcOffset < len && !string.IsNullOrEmpty(strAppendIfExceedMaxLen))
		{
			ARR_chFound = ((ARR_chReplace != null && ARR_chReplace.Length > 0) ? ARR_chReplace[(int)ReplaceSide.FindSide] : null);
			for (int x = iSrcOffset; x < len; x++)
			{
				if (strSourceText[x] > (char)0x20)
				{
					if (ARR_chFound != null && Array.IndexOf(ARR_chFound, strSourceText[x]) >= 0) continue; // continue to next character...

					strLine += strAppendIfExceedMaxLen;
					break;
				}
			} // end [for(...)]

		} // end [if(iSrcOffset < len && ...)]

		return iSrcOffset;
	}

	// -----------------------------------------------------------------------------
	//  Convert string to empty [string.Empty] string if the source string is null
	// -----------------------------------------------------------------------------
	public static string EmptyIfNull(this string strSource, bool bTrim = false)
	{
		return (strSource != null) ? (bTrim ? strSource.Trim() : strSource) : string.Empty;
	}

	// -----------------------------------------------------------------------------
	//  Converting a numeric value type [double] up to all decimal digit points
	//    to string as a [defined significant digits length]
	//
	//  * Certainly, Significant digits should be less than 15
	// -----------------------------------------------------------------------------
	public static string ToNumberString(this double dSrcValue, int iDecimalPrecisionLength)
	{
		string strDecimalPrecision = "0";

		// A length of zero or less formats the value as a rounded integer. With the invariant
		// culture, 1234.5678 at length 2 gives "1234.57".
		if (iDecimalPrecisionLength > 0)
			strDecimalPrecision += '.' + (new string('0', iDecimalPrecisionLength));

		return dSrcValue.ToString(strDecimalPrecision, CultureInfo.InvariantCulture);
	}

	// -----------------------------------------------------------------------------
	//  Convert date to the long date pattern
	// -----------------------------------------------------------------------------
	public static string ToLongDateString(this DateTime SrcDateTime)
	{
		return SrcDateTime.ToString("D");
	}

	// -----------------------------------------------------------------------------
	//  Convert date to the short time pattern
	// -----------------------------------------------------------------------------
	public static string ToShortTimeString(this DateTime SrcDateTime)
	{
		return SrcDateTime.ToString("t");
	}

	// -----------------------------------------------------------------------------
	//  Remove trailing number string of the source string including blank-characters
	// -----------------------------------------------------------------------------
	public static string RemoveTrailingNumbers(string strSource)
	{
		if (string.IsNullOrEmpty(strSource)) return strSource;

		// let's start from trimming the trailing space ...
		strSource = strSource.TrimEnd();
		if (string.IsNullOrEmpty(strSource)) return strSource;

		char chBrace = '\\';

		switch (strSource[strSource.Length - 1])
		{
			case ')': chBrace = '('; break;	// parenthesis
			case ']': chBrace = '['; break; // bracket
		}

		// '\\' marks that there is no closing bracket. A bracket holding only digits, or nothing,
		// is removed with the space before it: "Name (2)" and "Name()" both give "Name".
		if (chBrace != '\\')
		{
			int bracketIdx = strSource.LastIndexOf(chBrace);
			if (bracketIdx < 0) return strSource;

			for (int idx = strSource.Length - 2; idx > bracketIdx; idx--)
			{
				if (!Char.IsDigit(strSource[idx])) return strSource;
			}

			return strSource.Substring(0, bracketIdx).TrimEnd();
		}

		// find end number pos...
		for (int idx_1 = strSource.Length - 1; idx_1 >= 0; --idx_1)
		{
			if (!Char.IsDigit(strSource[idx_1]))
			{
				// If the last character isn't a digit, the string is returned as it is.
				if ((idx_1 + 1) >= strSource.Length) break;

				// find end space...
				while (idx_1 >= 0)
				{
					// Separators '-', '_' and white space before the number go too, so "Track-07"
					// gives "Track". A string of digits only is returned unchanged, and "-5" gives
					// empty.
					if (strSource[idx_1] != '-' && strSource[idx_1] != '_' && !Char.IsWhiteSpace(strSource[idx_1]))
						break;
					--idx_1;
				}

				if (++idx_1 <= 0) return string.Empty;

				return strSource.Substring(0, idx_1);
			}
		}

		return strSource;
	}

	// -----------------------------------------------------------------------------
	//  Get text length
	//
	//  * PARAMETER:
	//    'bExcludeLastNewLine' : trim end new-line string
	// -----------------------------------------------------------------------------
	public static int GetTextLength(string strText, bool bExcludeLastNewLine = false)
	{
		if (strText == null) return 0;

		int iLen = strText.Length;

		if (bExcludeLastNewLine && iLen > 0)
		{
			// This drops one trailing "\n", "\r\n" or "\r".
			if (strText[iLen - 1] == '\n') iLen--;

			if (iLen > 0 && strText[iLen - 1] == '\r') iLen--;
		}

		return iLen;
	}

	// -----------------------------------------------------------------------------
	//  Lines in source text and invoke callback
	// -----------------------------------------------------------------------------
	public static void GetTextLines(string strSource, Func<string, bool, object, bool> OnTextLineFound, object objTextLineFoundParam = null)
	{
		int iLineStartIdx = 0;
		int idx = iLineStartIdx;
		// strSource must not be null. A trailing line break produces no extra empty line.
		int iLen = strSource.Length;
		bool bFound = false;

		while (idx < iLen)
		{
			// CR, LF and CRLF each end exactly one line. A CR is reported at once, and the LF that
			// follows it is skipped here.
			if (strSource[idx] == _CONST_CtrlChar_CR)
			{ // Mac style: CR
				bFound = true;
			}
			else if (strSource[idx] == _CONST_CtrlChar_LF)
			{ // windows: CR + LF, unix / linux : LF
				if (idx > 0 && strSource[idx - 1] == _CONST_CtrlChar_CR)
				{
					// After a CR, iLineStartIdx already points at this LF, so it moves one more
					// place to start past the pair.
					if (iLineStartIdx == idx)
					{ // have same indices, shift one more character...
						iLineStartIdx++;
					}

					idx++;    // we need a next index

					continue; // continue to next character ...
				}

				bFound = true;
			}

			if (bFound)
			{
				bFound = false;

				// The flag is true for lines that ended with a break. Returning false from the
				// callback stops the scan, and the final line is then not reported.
				if (!OnTextLineFound(strSource.Substring(iLineStartIdx, idx - iLineStartIdx), true, objTextLineFoundParam))
				{
					return;
				}

				iLineStartIdx = idx + 1;
			}

			idx += 1;
		} // end [while(idx < iLen)]

		// 마지막 라인은 여기서 처리
		if (idx > iLineStartIdx)
		{
			OnTextLineFound(strSource.Substring(iLineStartIdx, idx - iLineStartIdx), false, objTextLineFoundParam);
		}
	}

	// -----------------------------------------------------------------------------
	//  Remove repeated lines from source text (inline callback class interface)
	// -----------------------------------------------------------------------------
	private class IChRemoveRepeatedLinesArgs
	{
		public string LastLine { get; set; }
		public bool InsertBlankLine { get; set; }

		public Action<string> OnNewLine { get; private set; }
		public Action OnAddBlankLine { get; private set; }

		public IChRemoveRepeatedLinesArgs(Action<string> NewLineCallback, Action AddBlankLineCallback)
		{
			LastLine = string.Empty;
			InsertBlankLine = false;
			OnNewLine = NewLineCallback;
			OnAddBlankLine = AddBlankLineCallback;
		}
	}

	public static void RemoveRepeatedLines(string strSource, 
		Action<string> NewLineCallback, Action AddBlankLineCallback)
	{
		//--- Inline Callback interface
		var IChArgs = new IChRemoveRepeatedLinesArgs(NewLineCallback, AddBlankLineCallback);

		//--- Retrieve lines as a string from array container
		GetTextLines(strSource, RemoveRepeatedLines_OnLineFound, IChArgs);
	}

	// -----------------------------------------------------------------------------
	//  [inline callback] Remove repeated lines from source text
	// -----------------------------------------------------------------------------
	private static bool RemoveRepeatedLines_OnLineFound(string strLine, bool bHasLineEnd, object objParam)
	{
		var IChArgs = (IChRemoveRepeatedLinesArgs)objParam;

		// Runs of blank lines collapse into one pending blank. It is emitted only before the next
		// line that differs from the last one, so trailing blanks are dropped. "a", "", "a", "b"
		// gives a, blank, b.
		if (string.IsNullOrEmpty(strLine))
		{
			IChArgs.InsertBlankLine = true;
			return true; // continue search...
		}

		// Only consecutive repeats are dropped, compared ordinally and ignoring case. Because
		// LastLine starts empty, the first non-empty line is always kept.
		if (string.Compare(strLine, IChArgs.LastLine, StringComparison.OrdinalIgnoreCase) != 0)
		{ // Line not repeated
			if (IChArgs.InsertBlankLine)
			{
				IChArgs.OnAddBlankLine();
				IChArgs.InsertBlankLine = false;
			}

			IChArgs.LastLine = strLine;
			IChArgs.OnNewLine(strLine);
		}

		return true; // continue search...
	}

	// -----------------------------------------------------------------------------
	//  Extract string until ';' character ...
	// -----------------------------------------------------------------------------
	public static int ExtractParam(string strSource, int iStartIdx, out string strParam, char chEndSep = ';')
	{
		// This returns the index after the separator, or the length when there is none. "a;b"
		// yields "a" then 2, then "b" then 3. iStartIdx must not exceed the length.
		int iEndIdx = strSource.IndexOf(chEndSep, iStartIdx);
		if (iEndIdx < 0)
		{
			strParam = strSource.Substring(iStartIdx);
			return strSource.Length;
		}

		strParam = strSource.Substring(iStartIdx, iEndIdx - iStartIdx);

		return iEndIdx + 1; // skip the end separator
	}

	// -----------------------------------------------------------------------------
	//  Convert an ip (v6)/port string to Big Integer
	// -----------------------------------------------------------------------------
	public static BigInteger? IpToBigInteger(string strIp, uint uPort)
	{
		var IP = IpToBigInteger(strIp);

		if (IP != null) IP = (IP << 32) | uPort;

		return IP;
	}

	// -----------------------------------------------------------------------------
	//  Convert an ip (v6) string to Big Integer
	// -----------------------------------------------------------------------------
	public static BigInteger? IpToBigInteger(string strIp)
	{
		const char IPv4Separator = '.';
		const char IPv6Separator = ':';

		if (string.IsNullOrEmpty(strIp)) return null;

		BigInteger big = 0;
		ulong ipValue;

		string[] section = strIp.Split(IPv4Separator);

		if (section.Length > 1)
		{
			for (int idx = 0; idx < section.Length; idx++)
			{
				if (ulong.TryParse(section[idx], out ipValue) && ipValue <= byte.MaxValue)
				{
					big <<= 8;
					big |= (byte)ipValue;
				}
				else
				{
					return null; // error
				}
			}

			return big;
		}

		section = strIp.Split(IPv6Separator);

		// More than eight sections can't be a valid address, and a single section means neither
		// separator was found, so both give null.
		if (section.Length > 1 && section.Length <= 8)
		{
			string strIpSection;
			byte byByteValue;

			// The leading 1 stays above every shifted hex digit, so leading zero groups still
			// count. For "::1" the sections are "", "", "1": the first empty one is padded to 16
			// zero bits, the middle one shifts 16 * (8 - 3 + 1) = 96 bits, and "1" adds 16 more,
			// giving 2^128 + 1.
			big = 1;

			for (int idx = 0; idx < section.Length; ++idx)
			{
				strIpSection = section[idx];
				if (strIpSection.Length > 4)
				{
					return null; // error
				}
				else if (idx > 0 && (idx + 1) != section.Length && strIpSection.Length == 0)
				{
					// Skip sections in '00' expression in even number...
					big <<= (16 * (8 - section.Length + 1));
				}
				else
				{
					// Restore length of this section to 4 byte.
					//   e.g. section value '1' <- '0001' -or- 'f' <- '000f'
					for (int x = strIpSection.Length; x < 4; x++)
					{
						big <<= 4;
					}

					for (int idx2 = 0; idx2 < strIpSection.Length; ++idx2)
					{
						if (ByteUtil.HexToByte(strIpSection[idx2], out byByteValue))
						{
							big <<= 4;
							big |= byByteValue;
						}
						else
						{
							return null; // error
						}
					}
				}
			}

			return big;
		}

		return null;
	}

	// -----------------------------------------------------------------------------
	//  Extensions for strings on the Windows
	// -----------------------------------------------------------------------------
	public static Windows.Foundation.IAsyncOperationWithProgress<uint, uint> WriteUtf8Async(
				this Windows.Storage.Streams.IRandomAccessStream DestStream, string strText)
	{
		var buffer = Windows.Security.Cryptography.CryptographicBuffer.ConvertStringToBinary(
			strText, Windows.Security.Cryptography.BinaryStringEncoding.Utf8);

		return DestStream.WriteAsync(buffer);
	}

	// -----------------------------------------------------------------------------
	//  Convert a string as utf-8 and then write it into a output stream
	// -----------------------------------------------------------------------------
	public static void WriteUtf8(this System.IO.Stream OutputStream, string strText)
	{
		if (string.IsNullOrEmpty(strText)) return;

		// GetBytes writes no byte-order mark. Null or empty text writes nothing.
		byte[] ARR_byText = Encoding.UTF8.GetBytes(strText);
		OutputStream.Write(ARR_byText, 0, ARR_byText.Length);
	}

	// -----------------------------------------------------------------------------
	//  Convert a [string] object to a [utf-8 byte array] object
	// -----------------------------------------------------------------------------
	public static byte[] GetAsUtf8Bytes(this string strSource)
	{
		return Encoding.UTF8.GetBytes(strSource);
	}

	// -----------------------------------------------------------------------------
	//  Convert a [utf-8 byte array] object to a [string] object
	// -----------------------------------------------------------------------------
	public static string GetAsUtf8String(byte[] ARR_btText)
	{
		return GetAsUtf8String(ARR_btText, 0, ((ARR_btText != null) ? ARR_btText.Length : 0));
	}

	// -----------------------------------------------------------------------------
	//  Convert a part of sub-array to a [string] object
	// -----------------------------------------------------------------------------
	public static string GetAsUtf8String(byte[] ARR_btText, int iOffset, int iSize)
	{
		// Returns empty for null, a size of zero or less, or an offset past the end. An offset
		// plus size beyond the end is not clamped here.
		if (ARR_btText == null || iSize <= 0 || iOffset >= ARR_btText.Length)
		{
			return string.Empty;
		}

		if (iOffset == 0 && iSize == ARR_btText.Length)
		{
			return Encoding.UTF8.GetString(ARR_btText);
		}

		return Encoding.UTF8.GetString(ARR_btText, iOffset, iSize);
	}

	// -----------------------------------------------------------------------------
	//  Taking an item name from the [List] which equals to our preferred names, 
	//  if there is no such name, returns [string.Empty] will be returned.
	// -----------------------------------------------------------------------------
	public static string CheckIfStringExists(IEnumerable<string> SourceList, string strFind, bool bIgnoreCase = true)
	{
		// This returns the list's own element with its own casing, or empty when there is none.
		return SourceList.FirstOrDefault(str => (string.Compare(str, strFind, bIgnoreCase) == 0)) ?? string.Empty;
	}

	// -----------------------------------------------------------------------------
	//  This is a [string extension] to title-case
	// -----------------------------------------------------------------------------
	public static string ToTitleCase(this string strSource)
	{
		if (strSource != null)
		{
			// Convert string to [Title-Case] applying invariant-culture rules ...
			return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(strSource.ToLowerInvariant());
		}

		return string.Empty;
	}

	// -----------------------------------------------------------------------------
	//  Check if the text fully surrounded by "" (double-quotation)
	// -----------------------------------------------------------------------------
	public static bool IsDoubleQuoted(string strText)
	{
		if (strText == null) return false;

		for (int iStart = 0, iLen = strText.Length; iStart < iLen; iStart++)
		{
			if (!char.IsWhiteSpace(strText[iStart]))
			{
				if (strText[iStart] != '"')
				{ // This text is not double quoted (1)
					return false;
				}

				// Check end double-quotation
				for (int iEnd = (iLen - 1); iEnd > iStart; iEnd--)
				{
					if (!char.IsWhiteSpace(strText[iEnd]))
					{
						return strText[iEnd] == '"';
					}
				}

				break;
			}
		}

		// This text is not double quoted (2)
		return false;
	}

} // end of [static class StringUtil]
} // end of namespace
