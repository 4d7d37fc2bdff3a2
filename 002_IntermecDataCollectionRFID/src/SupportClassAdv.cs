using System;
using Intermec.DataCollection.RFID;

/// <summary>
/// This class contains the interpretation of the Java Utilities classes into the .NET Framework.
/// </summary>
internal class SupportClassAdv
{
    /// <summary>
    /// Gets the string representation from a sbyte array of chars.
    /// </summary>
    public static string ToString(System.SByte[] sbyteArray)
    {
        byte[] tempByteArray = new byte[sbyteArray.Length];
        // Decodes the raw bytes as UTF-8.
        System.Text.Encoding myBaseEncoding = new System.Text.UTF8Encoding();
        // BlockCopy copies the bit patterns, so sbyte -1 becomes byte 255.
        Buffer.BlockCopy(sbyteArray, 0, tempByteArray, 0, sbyteArray.Length);
        return myBaseEncoding.GetString(tempByteArray, 0, tempByteArray.Length);
    }

    /// <summary>
    /// Gets the string representation from a byte array of chars.
    /// </summary>
    public static System.String ToString(System.Byte[] bData)
    {
        // Returns null, not an empty string, for null or empty input. ASCII decoding turns bytes
        // above 127 into '?'.
        if ((bData != null) && (bData.Length > 0))
            return new string(System.Text.Encoding.ASCII.GetChars(bData));
        else
            return null;
    }

    /// <summary>
    /// Gets the byte array representation from a sbyte array of chars.
    /// </summary>
    public static System.Byte[] ToByteArray(System.SByte[] sbyteArray)
    {
        byte[] tempByteArray = new byte[sbyteArray.Length];
        Buffer.BlockCopy(sbyteArray, 0, tempByteArray, 0, tempByteArray.Length);
        return tempByteArray;
    }

    /// <summary>
    /// Gets the byte array representation from a string.
    /// </summary>
    public static System.Byte[] ToByteArray(System.String sourceString)
    {
        // UTF-8 encoding, so a character above 127 takes more than one byte and the array can be
        // longer than the string.
        return System.Text.UTF8Encoding.UTF8.GetBytes(sourceString);
    }

    /// <summary>
    /// Gets the char array representation from a inter array of chars.
    /// </summary>
    public static char[] ToCharArray(byte[] byteArray)
    {
        // Each byte becomes the char with the same code (0-255), with no text decoding.
        char[] charArray = new char[byteArray.Length];
        int position = 0;
        foreach (var item in byteArray)
            charArray[position++] = (char)item;
        return charArray;
    }

    /// <summary>
    /// Gets the byte array representation from a int array of chars.
    /// </summary>
    public static System.Byte[] ToByteArray(char[] charArray)
    {
        // Casting to byte keeps only the low 8 bits of each char, so chars above 255 lose data.
        int count = charArray.Length;
        byte[] byteArray = new byte[count];
        for (int i = 0; i < count; i++)
            byteArray[i] = (byte)charArray[i];
        return byteArray;
    }

    /// <summary>
    /// Gets the sbyte array representation from a byte array of chars.
    /// </summary>
    public static System.SByte[] ToSByteArray(byte[] byteArray)
    {
        sbyte[] tempSByteArray = new sbyte[byteArray.Length];
        Buffer.BlockCopy(byteArray, 0, tempSByteArray, 0, tempSByteArray.Length);
        return tempSByteArray;
    }


    /// <summary>
    /// A simple Tokenizer class implementation for CF
    /// </summary>
    public class Tokenizer
    {
        #region Private Members
        private System.Collections.ArrayList elements;
        private string source;
        /// <summary>
        /// By default, splits on space, tab, CR and LF.
        /// </summary>
        private string delimiters = " \t\n\r";
        #endregion

        #region Class Constructors
        public Tokenizer(string source)
        {
            elements = new System.Collections.ArrayList();
            // Split keeps empty entries between adjacent delimiters, so they are removed before
            // counting.
            elements.AddRange(source.Split(delimiters.ToCharArray()));
            RemoveEmptyStrings();
            this.source = source;
        }

        public Tokenizer(string source, string delimiters)
        {
            elements = new System.Collections.ArrayList();
            this.delimiters = delimiters;
            elements.AddRange(source.Split(this.delimiters.ToCharArray()));
            RemoveEmptyStrings();
            this.source = source;
        }
        #endregion

        #region Properties & Methods
        /// <summary>
        /// Returns the nexts token from the token list
        /// </summary>
        /// <returns>The next token from the token list</returns>
        public string NextToken()
        {
            //If there are no tokens available, throw an application exception
            if (this.source == "")
                throw new System.Exception();
            else
            {
                // Splits the remaining source again on each call, so delimiters changed with
                // NextToken(string) apply from this point on. An empty source throws.
                elements = new System.Collections.ArrayList();
                elements.AddRange(this.source.Split(this.delimiters.ToCharArray()));
                RemoveEmptyStrings();
                string result = (string)elements[0];
                elements.RemoveAt(0);
                // Removes the first occurrence of the token text, then trims leading delimiters so
                // the next token starts the string.
                this.source = this.source.Remove(this.source.IndexOf(result), result.Length);
                this.source = this.source.TrimStart(this.delimiters.ToCharArray());
                return result;
            }
        }

        /// <summary>
        /// Returns the nexts token from the token list, using the given delimiters
        /// </summary>
        /// <param name="delimiters">Desired delimiter for tokenizing the string</param>
        /// <returns>The next token from the token list</returns>
        public string NextToken(string delimiters)
        {
            // The new delimiters are kept for all later calls.
            this.delimiters = delimiters;
            return NextToken();
        }

        /// <summary>
        /// Determines if there are more tokens to return
        /// </summary>
        /// <returns>True or false, depending if there are more tokens</returns>
        public bool HasMoreTokens()
        {
            // Reflects the token list from the most recent split, minus the token just returned.
            return (elements.Count > 0);
        }

        /// <summary>
        /// Returns the number of tokens in the token list
        /// </summary>
        public int Count
        {
            get { return elements.Count; }
        }

        /// <summary>
        /// Remove the empty strings
        /// </summary>
        private void RemoveEmptyStrings()
        {
            for (int i = 0; i < elements.Count; i++)
            {
                if ((String)elements[i] == "")
                {
                    elements.RemoveAt(i);
                    // Steps back so the element that moved into slot i is checked too.
                    i -= 1;
                }
            }
        }
        #endregion
    }
}
