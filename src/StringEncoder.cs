/*
 * Turns arrays of strings, numbers, vectors, dates and longs into one string and back. Every array
 * form ends in EncodeStringArray, which writes each element as its length, a ';' and the text, and
 * DecodeStringArray reads that back. The typed encoders first convert each element to a string,
 * and the typed decoders parse each decoded string. Floats are written with the invariant culture
 * and read with en-US, so both sides use '.' as the decimal point.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class StringEncoder 
{
	/// <summary>
	/// Because the length comes first, an element may itself hold ';' or digits: {"ab","c;d"} gives
	/// "2;ab3;c;d". An empty array gives an empty string.
	/// </summary>
	public static string EncodeStringArray(params string[] texts)
	{
		StringBuilder builder = new StringBuilder();
		foreach(string text in texts) 
		{
			builder.Append(text.Length);
			builder.Append(';');
			builder.Append(text);
		}
		
		return builder.ToString();
	}
	
	/// <summary>
	/// Each pass reads the digits up to the next ';' as a length and takes exactly that many chars
	/// after it. Tracing "2;ab3;c;d": separator 1, length 2, "ab", position 4; then separator 5,
	/// length 3, "c;d", position 9, which ends the loop.
	/// </summary>
	public static string[] DecodeStringArray(string encoded)
	{	
		List<string> list = new List<string>();
		int position = 0;
		while(position < encoded.Length) 
		{
			int separatorPos = encoded.IndexOf(';', position);
			int length = Convert.ToInt32(encoded.Substring(position, separatorPos-position));
			list.Add(encoded.Substring(separatorPos + 1, length));
			
			position = separatorPos + length + 1;
		}
		
		return list.ToArray();
	}
	
	public static string EncodeArray<T>(T[] elements, ConvertDelegate<T, string> converter)
	{	
		string[] convertedElements = new string[elements.Length];
		for(int i=0; i<elements.Length; i++)
		{
			convertedElements[i] = converter(elements[i]);			
		}
		
		return StringEncoder.EncodeStringArray(convertedElements);
	}
	
	/// <summary>
	/// ToString here uses the current culture, so floats encoded this way may differ from the
	/// invariant text that EncodeFloatArray writes.
	/// </summary>
	public static string EncodeArray<T>(params T[] elements)
	{
		return EncodeArray<T>(elements, input=>input.ToString());
	}
	
	public static string EncodeByteArray(params byte[] elements)
	{
		string[] convertedElements = new string[elements.Length];
		for(int i=0; i<convertedElements.Length; i++)
		{
			convertedElements[i] = elements[i].ToString();			
		}		
		return EncodeStringArray(convertedElements);
	}
	
	public static string EncodeFloatArray(params float[] elements)
	{
		string[] convertedElements = new string[elements.Length];
		for(int i=0; i<convertedElements.Length; i++)
		{
			convertedElements[i] = FloatToString(elements[i]);
		}
		return EncodeStringArray(convertedElements);
	}
	
	public static string EncodeIntArray(params int[] elements)
	{
		string[] convertedElements = new string[elements.Length];
		for(int i=0; i<convertedElements.Length; i++)
		{
			convertedElements[i] = elements[i].ToString();
		}

		return EncodeStringArray(convertedElements);
	}
	
	public static T[] DecodeArray<T>(string encoded, ConvertDelegate<string, T> converter)
	{
		string[] stringArray = DecodeStringArray(encoded);		
		T[] decoded = new T[stringArray.Length];
		for(int i=0; i<stringArray.Length; i++)
		{
			decoded[i] = converter(stringArray[i]); 
		}		
		return decoded;
	}
	
	public static byte[] DecodeByteArray(string encoded)
	{
		string[] stringArray = DecodeStringArray(encoded);		
		byte[] decoded = new byte[stringArray.Length];
		for(int i=0; i<stringArray.Length; i++)
		{
			decoded[i] = byte.Parse(stringArray[i]); 
		}
		return decoded;
	}	
	
	public static float[] DecodeFloatArray(string encoded)
	{
		string[] stringArray = DecodeStringArray(encoded);		
		float[] decoded = new float[stringArray.Length];
		for(int i=0; i<stringArray.Length; i++)
		{
			decoded[i] = StringEncoder.ParseFloat(stringArray[i]); 
		}
		return decoded;
	}
	
	public static int[] DecodeIntArray(string encoded)
	{
		string[] stringArray = DecodeStringArray(encoded);		
		int[] decoded = new int[stringArray.Length];
		for(int i=0; i<stringArray.Length; i++)
		{
			decoded[i] = int.Parse(stringArray[i]); 
		}
		return decoded;
	}		
	
	/// <summary>
	/// Convert.ChangeType parses with the current culture and needs a type that implements
	/// IConvertible.
	/// </summary>
	public static T[] DecodeArray<T>(string encoded)
	{
		Type type = typeof(T);
		return DecodeArray<T>(encoded, input=> (T)Convert.ChangeType(input, type));
	}
	
	/// <summary>
	/// ToBinary keeps the DateTimeKind along with the ticks, and DecodeDateTime restores both.
	/// </summary>
	public static string EncodeDateTime(System.DateTime time)
	{
		return time.ToBinary().ToString();
	}
	
	public static System.DateTime DecodeDateTime(string encoded)
	{
		return System.DateTime.FromBinary(long.Parse(encoded));
	}
	
	public static string EncodeVector3(Vector3 v)
	{
		return EncodeFloatArray(v.x, v.y, v.z);
	}
	
	/// <summary>
	/// Takes a Vector3 but writes only x and y.
	/// </summary>
	public static string EncodeVector2(Vector3 v)
	{
		return EncodeFloatArray(v.x, v.y);
	}
	
	public static Vector3 DecodeVector3(string encoded)
	{
		float[] arr = StringEncoder.DecodeFloatArray(encoded);
		return new Vector3(arr[0], arr[1], arr[2]);		
	}
	
	/// <summary>
	/// Returns a Vector3 built from a Vector2, so z is 0.
	/// </summary>
	public static Vector3 DecodeVector2(string encoded)
	{
		float[] arr = StringEncoder.DecodeFloatArray(encoded);
		return new Vector2(arr[0], arr[1]);
	}
	
	public static float ParseFloat(string s)
	{
		return float.Parse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
	}
	
	public static string FloatToString(float f)
	{
		return f.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}
	
	public static string EncodeLong(long l)
	{
		return l.ToString();
	}
	
	/// <summary>
	/// Unparsable text gives 0, the same result as an encoded zero.
	/// </summary>
	public static long DecodeLong(string encodedLong)
	{
		long value;
		if(Int64.TryParse(encodedLong, out value))
		{
			return value;
		}
		
		return 0;
	}
}
