using System;
using System.Collections;

/// <summary>
/// Byte and char conversions keep only the low 8 bits of each char, so text outside the single-byte
/// range loses data.
/// </summary>
class SupportClassAdv
{
	#region "Array Manipulation Helper Routines"
	/// <summary>
	/// This method returns an Unsigned 8 bit integer array for the given
	/// signed 8 bit integer array.
	/// </summary>
	/// <param name="sbyteArray">An 8 bit signed integer array</param>
	/// <returns>An equivalent unsigned 8 bit integer array for the given 8 bit signed integer array</returns>
	public static byte[] ToByteArray(sbyte[] sbyteArray)
	{
		byte[] byteArray = new byte[sbyteArray.Length];
		for(int index=0; index < sbyteArray.Length; index++)
			byteArray[index] = (byte) sbyteArray[index];
		return byteArray;
	}

	public static Byte[] ToByteArray(string sourceString)
	{
		Byte[] byteArray = new byte[sourceString.Length];
		for (int index=0; index < sourceString.Length; index++)
				byteArray[index] = (byte) sourceString[index];
		return byteArray;
	}
		
	public static SByte[] ToSByteArray(string sourceString)
	{
		SByte[] sbyteArray = new SByte[sourceString.Length];
		for (int index=0; index < sourceString.Length; index++)
			sbyteArray[index] = (sbyte) sourceString[index];
		return sbyteArray;
	}
	/// <summary>
	/// This method returns a char array from the given ASCII byte array
	/// </summary>
	public static char[] ToCharArray(sbyte[] sByteArray)
	{
		char[] charArray = new char[sByteArray.Length];
		int index = 0;
		foreach(sbyte byteValue in sByteArray)
			charArray[index++] = (char) byteValue;
		return charArray;
	}
	/// <summary>
	/// This method returns a char array from the given ASCII byte array
	/// </summary>
	public static char[] ToCharArray(byte[] byteArray)
	{
		char[] charArray = new char[byteArray.Length];
		int index = 0;
		foreach(byte byteValue in byteArray)
			charArray[index++] = (char) byteValue;
		return charArray;
	}
	/// <summary>
	/// This method returns a Signed 8 bit integer array for the
	/// given unsigned 8 bit integer array
	/// </summary>
	/// <param name="byteArray">An 8 bit unsigned integer array</param>
	/// <returns>An equivalent signed 8 bit integer array for the given 8 bit unsigned integer array</returns>
	public static sbyte[] ToSByteArray(byte[] byteArray)
	{
		sbyte[] sbyteArray = new sbyte[byteArray.Length];
		for(int index=0; index < byteArray.Length; index++)
			sbyteArray[index] = (sbyte) byteArray[index];
		return sbyteArray;
	}
	/// <summary>
	/// This method returns an Signed 8 bit integer array for the given
	/// char array
	/// </summary>
	/// <param name="byteArray">A 16 bit char array</param>
	/// <returns>An equivalent signed 8 bit integer array for the given 16 bit char array</returns>
	public static SByte[] ToSByteArray(char[] byteArray)
	{
		int total = byteArray.Length;
		sbyte[] sbyteArray = new sbyte[total];
		for(int index=0; index < total; index++)
			sbyteArray[index] = (sbyte) byteArray[index];
		return sbyteArray;
	}
	/// <summary>
	/// This method returns an Unsigned 8 bit integer array for the given
	/// char array
	/// </summary>
	/// <param name="charArray">A 16 bit char array</param>
	/// <returns>An equivalent unsigned 8 bit integer array for the given 16 bit char array</returns>
	public static byte[] ToByteArray(char[] charArray)
	{
		int total = charArray.Length;
		byte[] byteArray = new byte[total];
		for (int index=0; index < total; index++)
		{
			byteArray[index] = (byte) charArray[index];
		};
		return byteArray;
	}
	#endregion

	#region "Tokenize"
	/// <summary>
	/// Splits a string into tokens separated by delimiter characters.
	/// </summary>
	public class Tokenizer
	{
		ArrayList elements;
		String source;

		/// <summary>
		/// These whitespace characters are the delimiters unless the constructor is given others.
		/// </summary>
		string delimiters = " \t\n\r";
		#region Constructors
			/// <summary>
			/// Intialization of Tokenizer class with default delimters constructor
			/// </summary>
			/// <param name="source">the string to be tokenized</param>
		public Tokenizer(string source)
		{
			this.elements = new ArrayList();
			elements.AddRange(source.Split(delimiters.ToCharArray()));
			RemoveEmptyStrings();
			this.source = source;
		}
		
		/// <summary>
		/// Initialization of Tokenizer class constructor
		/// </summary>
		/// <param name="source">the string to be tokenized</param>
		/// <param name="delimiters">a string of the delimiters to be used</param>
		public Tokenizer(string source, string delimiters)
		{
			this.elements = new ArrayList();
			this.delimiters = delimiters;
			// Splitting on each delimiter character, then dropping empty strings, makes runs of
			// delimiters count as one.
			elements.AddRange(source.Split(this.delimiters.ToCharArray()));
			RemoveEmptyStrings();
			this.source = source;
		}
		#endregion

		#region Properties
		///<summary>Gets the number of elements (tokens) in this string.</summary>
		///<returns>the number of elements (tokens) in this string.</returns>
		public int Count
		{
			get
			{
				return elements.Count;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Tests if there are more tokens available from this tokenizer's string.
		/// </summary>
		/// <returns>true if there are more tokens available; false otherwise</returns>
		public bool HasMoreTokens()
		{
			return elements.Count > 0;
		}

		///<summary>Returns the next token that is in this instance of the Tokenizer class.</summary>
		///<returns>the next token that is in this instance of the Tokenizer class.</returns>
		public string NextToken()
		{
			// An empty source throws a plain Exception, so calling past the last token fails
			// instead of returning null.
			if (this.source == "")
				throw new Exception();

			// The token list is rebuilt from the remaining source on every call, so Count drops by
			// one after each token.
			elements = new ArrayList();
			elements.AddRange(source.Split(delimiters.ToCharArray()));
			RemoveEmptyStrings();
			
			string result = (string)elements[0];
			elements.RemoveAt(0);

			// Removes the first match of the token text, which is the token just taken, because
			// the leading delimiters were already trimmed off.
			source = source.Remove(source.IndexOf(result), result.Length);
			source = source.TrimStart(delimiters.ToCharArray());
			
			return result;
		}

		///<summary>Returns the next token in this  instance of the Tokenizer class.</summary>
		///<returns>the next token that is in this instance of the Tokenizer class.</returns>
		public string NextToken(string delimiters)
		{
			this.delimiters = delimiters;
			return NextToken(); ;
		}
		#endregion
		
		private void RemoveEmptyStrings()
		{
			for (int index = 0; index < elements.Count; index++)
				if ((string)elements[index] == "")
				{
					elements.RemoveAt(index);
					// Steps the index back after each removal, so the item that moves into this
					// slot is checked as well.
					index--;
				}
		}
	}
	#endregion
}
