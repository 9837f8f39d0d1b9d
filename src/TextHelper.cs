using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

public static class TextHelper
{
	public delegate string TextGetter<T>(T text) where T : Component;
	public delegate void TextSetter<T>(T text, string content) where T : Component;
	
	/// <summary>
	/// Wraps lines for the given TextMesh object.
	/// </summary>
	/// <param name='textObject'>
	/// Text object.
	/// </param>
	/// <param name='maxLineLength'>
	/// Max width in screen units.
	/// </param>
	/// <param name='maxTextLines'>
	/// Max text lines.
	/// </param>
	/// <param name='wordWrapLimit'>
	/// Word wrap percentage.
	/// </param>
	public static void WrapLines(tk2dTextMesh textObject, float maxLineLength, int maxTextLines = 25, float wordWrapLimit = 0.25f)
	{
		WrapLines<tk2dTextMesh>(textObject, GetTextTk2D, SetTextTk2D, maxLineLength, maxTextLines, wordWrapLimit);
	}
	
	public static void WrapLines(TextMesh textObject, float maxLineLength, int maxTextLines = 25, float wordWrapLimit = 0.25f)
	{
		WrapLines<TextMesh>(textObject, GetText3D, SetText3D, maxLineLength, maxTextLines, wordWrapLimit);
	}
	
	public static void WrapLines(TextMeshWrapper textObject, float maxLineLength, int maxTextLines = 25, float wordWrapLimit = 0.25f)
	{
		WrapLines<TextMeshWrapper>(textObject, GetTextMeshWrapper, SetTextMeshWrapper, maxLineLength, maxTextLines, wordWrapLimit);
	}
	
	/// <summary>
	/// Empty or null text is left untouched. Otherwise the wrapped result is trimmed before it is
	/// written back.
	/// </summary>
	public static void WrapLines<T>(T textObject, TextGetter<T> getter, TextSetter<T> setter, float maxLineLength, int maxTextLines, float wordWrapLimit) where T : Component
	{
		string text = getter(textObject);
		
		if(text == null || text.Equals(string.Empty))
		{
			return;
		}
		
		text = lineWrap(textObject, getter, setter, text, maxLineLength, maxTextLines, wordWrapLimit);
		setter(textObject, text.Trim());
	}
	
	/// <summary>
	/// Ends the text with dots if needed.
	/// </summary>
	/// <returns>
	/// True if changes was made.
	/// </returns>
	/// <param name='textObject'>
	/// Text object.
	/// </param>
	/// <param name='maxLineLength'>
	/// Max length.
	/// </param>
	public static bool EndWithDotsIfNeeded(tk2dTextMesh textObject, float maxLineLength)
	{
		return EndWithDotsIfNeeded<tk2dTextMesh>(textObject, GetTextTk2D, SetTextTk2D, maxLineLength);
	}

	public static bool EndWithDotsIfNeeded(TextMeshWrapper textObject, float maxLineLength)
	{
		return EndWithDotsIfNeeded<TextMeshWrapper>(textObject, GetTextMeshWrapper, SetTextMeshWrapper, maxLineLength);
	}
	
	public static bool EndWithDotsIfNeeded(TextMesh textObject, float maxLineLength)
	{
		return EndWithDotsIfNeeded<TextMesh>(textObject, GetText3D, SetText3D, maxLineLength);
	}
	
	public static bool EndWithDotsIfNeeded<T>(T textObject, TextGetter<T> getter, TextSetter<T> setter, float maxLineLength) where T : Component
	{
		// Writes the text back first so the renderer bounds reflect the current content before
		// measuring.
		string text = getter(textObject); 
		setter(textObject, text);
		if(textObject.GetComponent<Renderer>().bounds.size.x < maxLineLength)
		{
			return false;
		}
		
		// Shortens one char at a time, measuring rendered width after each change. If nothing
		// fits, the last text written ("x..." with one char) stays and true is still returned;
		// a text of three chars or fewer is left as it is and false returned.
		for(int i=text.Length-3; i>0; i--)
		{
			setter(textObject, text.Substring(0, i) + "...");
			if(textObject.GetComponent<Renderer>().bounds.size.x < maxLineLength)
			{
				return true;
			}
		}
				
		return text.Length > 3;
	}
	
	public static int maxLetters(tk2dTextMesh textObject, string text, float max, bool front)
	{
		return maxLetters<tk2dTextMesh>(textObject, GetTextTk2D, SetTextTk2D, text, max, front);
	}

	public static int maxLetters(TextMesh textObject, string text, float max, bool front)
	{
		return maxLetters<TextMesh>(textObject, GetText3D, SetText3D, text, max, front);
	}

	/// <summary>
	/// Measures by appending chars one by one and reading the renderer width, so the object's text
	/// is overwritten as a side effect. With front false it walks from the end, and the text it
	/// builds is reversed.
	/// </summary>
	public static int maxLetters<T>(T textObject, TextGetter<T> getter, TextSetter<T> setter, string text, float max, bool front) where T : Component
	{
		int letterCount = 0;
		setter(textObject, string.Empty);
		
		while (textObject.GetComponent<Renderer>().bounds.size.x < max && letterCount < text.Length)
		{
			if (front)
			{
				// A single char never equals a two-char Environment.NewLine, so this branch only
				// catches newlines where NewLine is one char.
				if (!text[letterCount].ToString().Equals(Environment.NewLine))
				{
					setter(textObject, getter(textObject) + text[letterCount]);
				}
				else
				{
					setter(textObject, getter(textObject) + ' ');
				}
			}
			else if (!text[text.Length - 1 - letterCount].ToString().Equals(Environment.NewLine))
			{
				setter(textObject, getter(textObject) + text[text.Length - 1 - letterCount]);
			}
			else
			{
				setter(textObject, getter(textObject) + ' ');
			}
			letterCount++;
		}
		// The loop stops after adding the char that crossed the width, so one is taken back.
		// Example: "abcd" overflows at 'c' with letterCount = 3, and 2 is returned.
		if (letterCount > 0) letterCount--;
		setter(textObject, getter(textObject));
		return letterCount;
	}
	
	/// <summary>
	/// Sets the text to 3d text.
	/// </summary>
	/// <param name='content'>
	/// Content.
	/// </param>
	public static void SetText3D(TextMesh text, string content)
	{
		text.text = content;
	}
	
	public static string GetText3D(TextMesh text)
	{
		return text.text;
	}
	
	/// <summary>
	/// Sets the text to tk2d.
	/// </summary>
	/// <param name='content'>
	/// Content.
	/// </param>
	public static void SetTextTk2D(tk2dTextMesh text, string content)
	{
		text.text = content;
		text.Commit();
	}
	
	public static string GetTextTk2D(tk2dTextMesh text)
	{
		return text.text;
	}
	
	public static void SetTextMeshWrapper(TextMeshWrapper text, string content)
	{
		text.Text = content;
	}
	
	public static string GetTextMeshWrapper(TextMeshWrapper text)
	{
		return text.Text;
	}
	
	/// <summary>
	/// Performs 3 groups of numbers separation with separator char (usualy ' ').
	/// 999999 => 999 999
	/// 100 000 000 => 100 000 000
	/// </summary>
	/// <returns>The value to 3 grouped string.</returns>
	/// <param name="value">Value.</param>
	public static string ValueTo3GroupedString(int value)
	{
		// Zero needs an explicit case because the digit loop below produces nothing for it.
		if(value == 0)
		{
			return "0";
		}
		
		bool minus = value < 0;
		if(minus)
		{
			// int.MinValue stays negative here, so the loop does not run and only "-" is returned.
			value = -value;
		}
		
		int counter = 0;
		string result = string.Empty;
		
		while(value > 0)
		{
			result = (value % 10) + result;
			value /= 10;
			counter++;
			// Adds the space only when more digits remain, so 999 gives "999", not " 999".
			// Example: 1234567 gives "1 234 567".
			if(value > 0 && counter % 3 == 0)
			{
				result = " " + result;
			}
		}
		
		if(minus)
		{
			result = "-" + result;
		}
		
		return result;
	}
	
		/// <summary>
	/// Performs 3 groups of numbers separation with separator char (usualy ' ').
	/// 999999 => 999 999
	/// 100 000 000 => 100 000 000
	/// </summary>
	/// <returns>The value to 3 grouped string.</returns>
	/// <param name="value">Value.</param>
	public static string ValueTo3GroupedString(long value)
	{
		if(value == 0)
		{
			return "0";
		}
		
		bool minus = value < 0;
		if(minus)
		{
			value = -value;
		}
		
		int counter = 0;
		string result = string.Empty;
		
		while(value > 0)
		{
			result = (value % 10) + result;
			value /= 10;
			counter++;
			if(value > 0 && counter % 3 == 0)
			{
				result = " " + result;
			}
		}
		
		if(minus)
		{
			result = "-" + result;
		}
		
		return result;
	}
	
	/// <summary>
	/// Eachs the word in separate line. Removes \n from string as well 
	/// </summary>
	/// <returns>The word in separate line.</returns>
	/// <param name="text">Text.</param>
	public static string EachWordInSeparateLine(string text)
	{
		string withoutN = text.Replace("\n", string.Empty);
		string WithOneSpaceAtMost = Regex.Replace(withoutN, @"\s+", " ");
		return WithOneSpaceAtMost.Replace(" ", "\n");
	}
	
	public static string ToRoman(int convertThis)
	{ 
	    string result = string.Empty; 
	    // Lookup pairs in descending value order. Enumeration order of a Dictionary is relied on
	    // to process the largest first.
	    Dictionary<string, int> AllRomanNumbers = new Dictionary<string, int>() 
	    { 
	        { "M",1000 }, 
	        { "CM",900 }, 
	        { "D",500},
			{ "CD",400 },
	        { "C",100 }, 
	        { "XC",90 }, 
	        { "L",50 }, 
	        { "XL",40 }, 
	        { "X",10 }, 
	        { "IX",9 }, 
	        { "V",5 }, 
	        { "IV",4 }, 
	        { "I",1 }, 
	    }; 
	
	    foreach (KeyValuePair<string, int> pair in AllRomanNumbers) 
	    { 
	        // Example: 1994 gives M, then CM, then XC, then IV, so "MCMXCIV". Zero or negative
	        // input gives an empty string.
	        if (convertThis >= pair.Value) 
	        { 
	            int remainder = convertThis % pair.Value; 
	            int repeats = (convertThis - remainder) / pair.Value; 
	 
	            convertThis = remainder; 
	            while (repeats > 0) 
	            { 
	                result += pair.Key; 
	                repeats -= 1; 
	            } 
	        } 
	    } 
	    return result; 
	}
	
	public static int FromHex(string hex)
	{
		return int.Parse(hex, NumberStyles.HexNumber);
	}
	
	private static string lineWrapper<T>(T textObject, TextGetter<T> getter, TextSetter<T> setter, string text, float maxLineLength, int maxTextLines, float wordWrapLimit) where T : Component
	{
		string result = string.Empty;
		string t = text;
		t = t.Replace("\n", string.Empty);
				
		setter(textObject, text);
		int lines = 0;
		if (textObject.GetComponent<Renderer>().bounds.size.x < maxLineLength)
		{
			return text;
		}
		while (textObject.GetComponent<Renderer>().bounds.size.x > maxLineLength)
		{
			lines++;
			if (lines < maxTextLines || maxTextLines == 0)
			{
				int lineLength = maxLetters<T>(textObject, getter, setter, t, maxLineLength, true);
				string line = t.Substring(0, lineLength);
				int charsAfterSpace = 0;
				// Searches back from the last fitting char for a space, stopping at the first
				// char.
				while (line[line.Length - 1 - charsAfterSpace] != ' ' && charsAfterSpace < lineLength - 1)
				{
					charsAfterSpace++;
				}
				// Breaks at the space only if it lies within the last wordWrapLimit fraction of
				// the line; otherwise the word is cut at the width limit.
				if (charsAfterSpace < line.Length * wordWrapLimit)
				{
					lineLength = line.Length - charsAfterSpace;
					line = t.Substring(0, lineLength);
				}
				result = result + line + "\n";
				t = t.Substring(lineLength, t.Length - lineLength);
				setter(textObject, t);
			}
			else
			{
				return result + t.Substring(0, maxLetters<T>(textObject, getter, setter, t, maxLineLength, true));
			}
		}
		result += t;
		return result;
	}
	
	private static string lineWrap<T>(T textObject, TextGetter<T> getter, TextSetter<T> setter, string text, float maxLineLength, int maxTextLines, float wordWrapLimit) where T : Component
	{
		StringBuilder result = new StringBuilder();
		// test how many letters fit in targetTextmesh's width
		int maxLettersOnLine = TextHelper.maxLetters<T>(textObject, getter, setter, text, maxLineLength, true);
		if (textObject.GetComponent<Renderer>().bounds.size.x < maxLineLength)
		{
			return text;
		}

		int pos, thisLine, nextLine;
		pos = 0;
		for (; pos < text.Length; pos = nextLine) {
			// Splits only on Environment.NewLine, so a bare "\n" inside text is treated as
			// ordinary content where NewLine is "\r\n".
			thisLine = text.IndexOf(Environment.NewLine, pos);
			if (thisLine == -1) {
				nextLine = thisLine = text.Length;
			}
			else nextLine = thisLine + Environment.NewLine.Length;

			if (thisLine > pos) {
				do {
					int len = thisLine - pos;
					if (len > maxLettersOnLine) {
						// Before attempting to break a line, always assume we are within a word!
						len = BreakLine(text, pos, maxLettersOnLine);
					}
					result.Append(text, pos, len);
					result.Append(Environment.NewLine);
					pos += len;
					while (pos < thisLine && char.IsWhiteSpace(text[pos])) pos++;
				} while (thisLine > pos);
			}
			else result.Append(Environment.NewLine);
		}
		
		return result.ToString();
	}

	// Never break lines in the middle of a word.
	// Returns number of chars to skip from left to last whitespace
	private static int BreakLine(string text, int pos, int max)
	{
		int i = max;
		while (i >= 0 && !char.IsWhiteSpace(text[pos + i])) i--;
		if (i < 0)
			return max;
		while (i >= 0 && char.IsWhiteSpace(text[pos + i])) i--;
		// Drops trailing whitespace before the break and returns the kept length.
		return i + 1;
	}
	
	public static string removeBreakLinesFromMarkups(string text)
	{
		// The lazy match stops at the first '>', so each tag is handled separately; newlines
		// inside tags become spaces.
		MatchCollection matches = new Regex("(\\<((.|\\n|\\r)+?)\\>)").Matches(text);
		for(int i=0; i<matches.Count; i++)
		{
			text = text.Replace(matches[i].Groups[1].Value, matches[i].Groups[1].Value.Replace(Environment.NewLine, " "));
		}
		
		return text;
	}
	
	public static string SignedNumber(int number) {
		return number <= 0 ? number.ToString() : "+" + number.ToString();
	}

	public static string FormatTime(float seconds){
		TimeSpan time= System.TimeSpan.FromSeconds(seconds);
		if(time.Days>0){
			// Shows only the two largest non-zero units, e.g. 3725 s gives "1:02" (hours:minutes)
			// and 65 s gives "1:05".
			return FillWithLeadingZero(time.Days, 1)+":"+FillWithLeadingZero(time.Hours, 2);
		} else if (time.Hours>0){
			return FillWithLeadingZero(time.Hours, 1)+":"+FillWithLeadingZero(time.Minutes, 2);
		} else {
			return FillWithLeadingZero(time.Minutes, 1)+":"+FillWithLeadingZero(time.Seconds, 2);
		}
	}

	public static string FormatTimeWithElementDescriptions(float seconds){
		TimeSpan time= System.TimeSpan.FromSeconds(seconds);
		if(time.Days>0){
			return FillWithLeadingZero(time.Days, 1)+"d:"+FillWithLeadingZero(time.Hours, 2)+"h";
		} else if (time.Hours>0){
			return FillWithLeadingZero(time.Hours, 1)+"h:"+FillWithLeadingZero(time.Minutes, 2)+"m";
		} else {
			return FillWithLeadingZero(time.Minutes, 1)+"m:"+FillWithLeadingZero(time.Seconds, 2)+"s";
		}
	}
	
	public static string FillWithLeadingZero(int value, int numberCount)
	{
		string number = value.ToString();
		while (number.Length < numberCount) {
				number = "0" + number;
		}
		return number;
	}
}
