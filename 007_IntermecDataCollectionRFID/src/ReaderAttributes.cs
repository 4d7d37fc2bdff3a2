namespace Intermec.DataCollection.RFID
{
	using System;
	using System.Text;
	
	/// <summary>
	/// Wraps one reader and turns attribute reads and writes into ATTRIB command strings; every
	/// exchange goes through one shared response buffer.
	/// </summary>
	public class ReaderAttributes
	{
		#region Constants
		///<summary>1 string representation for mixed type tags. Used when calling Set TAGTYPE.</summary>
		public const string TAG_TYPE_MIXED = "MIXED";

		///<summary>1 string representation for G1 type tags. Used when calling Set TAGTYPE.</summary>
		public const string TAG_TYPE_G1 = "G1";

		///<summary>1 string representation for G2 type tags. Used when calling Set TAGTYPE.</summary>
		public const string TAG_TYPE_G2 = "G2";

		///<summary>1 string representation for V119 type tags. Used when calling Set TAGTYPE.</summary>
		public const string TAG_TYPE_V119 = "V119";

		///<summary>1 string representation for ISO6C type tags. Used when calling Set TAGTYPE.</summary>
		public const string TAG_TYPE_ISO6C = "ISO6C";

		///<summary>1 string representation for EPCC1G2 type tags. Used when calling Set TAGTYPE.</summary>
		public const string TAG_TYPE_EPCC1G2 = "EPCC1G2";

		///<summary>1 string representation for ICODE119 type tags. Used when calling Set TAGTYPE.</summary>
		public const string TAG_TYPE_ICODE119 = "ICODE119";

		///<summary>1 string representation for UCODE119 type tags. Used when calling Set TAGTYPE.</summary>
		public const string TAG_TYPE_UCODE119 = "UCODE119";

		///<summary>Separator of attribute values. Example in SetTAGTYPE.</summary>
		private const string ATTRIB_VAL_SEPARATOR = ",";

		///<summary>1 string representation for ISO6BG1 type tags. Used when calling Set TAGTYPE.</summary>
		private const string TAG_TYPE_ISO6BG1 = "ISO6BG1";

		///<summary>1 string representation for ISO6BG2 type tags. Used when calling Set TAGTYPE.</summary>
		private const string TAG_TYPE_ISO6BG2 = "ISO6BG2";

		#endregion
	
		#region Protected Members
		//The class that owns this instance of reader attributes class.
		private IBasicRFIDReader m_Reader;

		//The buffer that the execution command will use to place the response.
		private byte[] m_bResponseBuffer;
		#endregion
		
		#region Constructors
		/// <summary>
		/// The parameter is a BasicBRIReader, but only its IBasicRFIDReader side is kept, so every
		/// command goes through Execute.
		/// </summary>
		public ReaderAttributes(BasicBRIReader aReader)
		{
			if (aReader == null)
				throw new NullReferenceException("Invalid attempt to create a ReaderAttributes object using a null BasicBRIReader argument.");
			
			m_Reader = (IBasicRFIDReader) aReader;
			
			// One 1024-byte buffer is reused by every call, which is why each command builder
			// locks on this instance before writing into it.
			m_bResponseBuffer = new byte[1024];
		}
		#endregion
		
		#region Properties
		///<summary>Gets the current antenna search order of the reader.</summary>
		///<returns>the sequence of antenna search order</returns>
		///<remarks>If the tag is not detected on an antenna port, the reader tries subsequent ports.
		///Ports are tried sequentially until the tag is detected or until the maximum number of attempts is reached.
		///For example, if the setting for this attribute is “1,2,4”, the reader attempts to detect the tag on antenna port 1 first.
		///If the tag is not detected, then the reader attempts to detect the tag on antenna port 2. If the attempt is unsuccessful,
		///then the reader attempts to detect the tag on antenna port 4. A sequence of unsuccessful attempts to detect the same tag
		///on each antenna port is terminated when the value of the internal tag counter reaches the value of the ANTTRIES attribute.
		///You must set the ANTS attribute and the ANTTRIES attribute to cause more than one antenna to detect a tag at any one time.
		///The default is “1”.</remarks>
		///<status>Reader status code: 0.
		///Out of range: 150.
		///Attribute unavailable: 209.</status>
		public virtual int[] ANTS
		{
			get
			{
				int[] results = null;
				
				try
				{
					// Reader and parser exceptions are swallowed below, so callers see null for
					// both a failed command and an empty reply.
					sbyte[] sBuffer = this.GetAttribute(SupportClassAdv.ToSByteArray(BRIConstants.ATTRIBUTE_ANTS));
					
					if (sBuffer != null)
					{
						string sTagTypes = new System.String(SupportClassAdv.ToCharArray(sBuffer));
						// Tokens are split on the comma separator and empty pieces are dropped, so
						// "1,,2" gives two antennas, not three.
						SupportClassAdv.Tokenizer st = new SupportClassAdv.Tokenizer(sTagTypes, ReaderAttributes.ATTRIB_VAL_SEPARATOR);
						
						int iAntennas = st.Count;
						if (iAntennas > 0)
						{
							results = new int[iAntennas];
							
							for (int iIndx = 0; iIndx < iAntennas; iIndx++)
							{
								try
								{
									// One token that is not a number throws away the whole list,
									// so the caller never gets a partial sequence.
									results[iIndx] = System.Int32.Parse(st.NextToken());
								}
								catch (System.FormatException)
								{
									results = null;
									break;
								}
							}
						}
					}
				}
				catch (BasicReaderException)
				{}
				// The response returned by the device could not be parsed. Shouldn't be the case, the response should be parsed correctly
				catch (BRIParserException)
				{}
				// Null means the read failed, the reply was empty, or some token was not a number;
				// it never means an empty sequence.
				return results;
			}
		}
		
		///<summary>Gets the number of cycles the reader tries to detect a tag on a single antenna port before trying on another port.</summary>
		///<returns>Current value set</returns>
		///<remarks>Legal values: 0-63. The default is 4. If no tag is detected and ANTTRIES=0, then the next port in the ANTS setting is attempted.
		///However, a tag may not be in range of the selected antenna port and therefore, would not be detected even on a subsequent port.
		///You must set the ANTS attribute and the ANTTRIES attribute to cause more than one antenna to detect a tag at any one time.</remarks>
		///<status>Reader status code: 0.
		///Out of range: 150.
		///Command Failure: 204.
		///Whitelist mismatch: 210.</status>
		public virtual int ANTTRIES
		{
			get
			{
				// -1 is the failure value; a legal reading of 0 cannot be confused with it.
				int ivalue = -1;
				try
				{
					ivalue = this.GetAttributeInt(BRIConstants.ATTRIBUTE_ANTTRIES);
				}
				catch (BasicReaderException)
				{}
				// The response returned by the device could not be parsed. Shouldn't be the case, the response should be parsed correctly
				catch (BRIParserException)
				{}
				return ivalue;
			}
		}
		
		///<summary>Gets the current number of attempts to detect a tag before attempting to write or read its contents.</summary>
		///<returns>Current value set</returns>
		///<remarks>The tag’s unique identifier is used for tag manipulation (read/write/lock actions). Once the tag is detected, the requested action
		///(read/write/lock action) will be attempted. If during this attempt, the tag stops responding to the reader, the reader will attempt to redetect
		///the tag upto the IDTRIES value. Legal values: 1-10. The default is 3</remarks>
		///<status>Reader status code: 0.
		///Out of range: 150.
		///Command Failure: 204.
		///Whitelist mismatch: 210.</status>
		public virtual int IDTRIES
		{
			get
			{
				int ivalue = -1;
				try
				{
					ivalue = this.GetAttributeInt(BRIConstants.ATTRIBUTE_IDTRIES);
				}
				catch (BasicReaderException)
				{}
				// The response returned by the device could not be parsed. Shouldn't be the case, the response should be parsed correctly
				catch (BRIParserException)
				{}
				return ivalue;
			}
		}
		
		///<summary>Gets the number of attempts to write initialization values to the reader.</summary>
		///<returns>Current value set</returns>
		///<remarks>Legal values: 0-10. The default is 3.</remarks>
		///<status>Reader status code: 0.
		///Out of range: 150.
		///Command Failure: 204.
		///Whitelist mismatch: 210.</status>
		public virtual int INITTRIES
		{
			get
			{
				int ivalue = -1;
				try
				{
					ivalue = this.GetAttributeInt(BRIConstants.ATTRIBUTE_INITTRIES);
				}
				catch (BasicReaderException)
				{}
				// The response returned by the device could not be parsed. Shouldn't be the case, the response should be parsed correctly
				catch (BRIParserException)
				{}
				return ivalue;
			}
		}

		///<summary>Gets the number of attempts to write to/lock a tag.</summary>
		///<returns>Current value set</returns>
		///<remarks>Legal values: 1-10. The default is 3.</remarks>
		///<status>Reader status code: 0.
		///Out of range: 150.
		///Command Failure: 204.
		///Whitelist mismatch: 210.</status>
		public virtual int LOCKTRIES
		{
			get
			{
				int ivalue = -1;
				try
				{
					ivalue = this.GetAttributeInt(BRIConstants.ATTRIBUTE_LOCKTRIES);
				}
				catch (BasicReaderException)
				{}
				// The response returned by the device could not be parsed. Shouldn't be the case, the response should be parsed correctly
				catch (BRIParserException)
				{}
				return ivalue;
			}
		}
		
		///<summary>Gets the number of attempts to read a tag’s data.</summary>
		public virtual int RDTRIES
		{
			get
			{
				int ivalue = -1;
				try
				{
					ivalue = this.GetAttributeInt(BRIConstants.ATTRIBUTE_RDTRIES);
				}
				catch (BasicReaderException)
				{}
				// The response returned by the device could not be parsed. Shouldn't be the case, the response should be parsed correctly
				catch (BRIParserException)
				{}
				return ivalue;
			}
		}
		

		///<summary>Gets the number of selection attempts that the reader uses to find tags in the field.</summary>
		public virtual int SELTRIES
		{
			get
			{
				int ivalue = -1;
				try
				{
					ivalue = this.GetAttributeInt(BRIConstants.ATTRIBUTE_SELTRIES);
				}
				catch (BasicReaderException)
				{}
				// The response returned by the device could not be parsed. Shouldn't be the case, the response should be parsed correctly
				catch (BRIParserException)
				{}
				return ivalue;
			}
		}
		
		///<summary>Gets the number of unselection attempts that the reader uses to find tags in the field.</summary>
		///<return>Number of attempts to unselect a tag.</return>
		///<status>Reader status code: 0.
		///Out of range: 150.
		///Command Failure: 204.
		///Whitelist mismatch: 210.</status>
		public virtual int UNSELTRIES
		{
			get
			{
				int ivalue = -1;
				try
				{
					ivalue = this.GetAttributeInt(BRIConstants.ATTRIBUTE_UNSELTRIES);
				}
				catch (BasicReaderException)
				{}
				// The response returned by the device could not be parsed. Shouldn't be the case, the response should be parsed correctly
				catch (BRIParserException)
				{}
				return ivalue;
			}
		}
		
		///<summary>Gets the current number of attempts to write a tag before attempting to redetect its contents.</summary>
		///<return>Number of attempts to write a tag.</return>
		///<status>Reader status code: 0.
		///Out of range: 150.
		///Command Failure: 204.
		///Whitelist mismatch: 210.</status>
		public virtual int WRTRIES
		{
			get
			{
				int ivalue = -1;
				try
				{
					ivalue = this.GetAttributeInt(BRIConstants.ATTRIBUTE_WRTRIES);
				}
				catch (BasicReaderException)
				{}
				// The response returned by the device could not be parsed. Shouldn't be the case, the response should be parsed correctly
				catch (BRIParserException)
				{}
				return ivalue;
			}
		}
		
		///<summary>Gets the tag types to be read by the reader.</summary>
		public virtual string TAGTYPE
		{
			get
			{
				// This getter also catches SystemException, so conversion faults come back as null
				// instead of escaping.
				string results = null;
				
				try
				{
					sbyte[] sBuffer = this.GetAttribute(SupportClassAdv.ToSByteArray(BRIConstants.ATTRIBUTE_TAGTYPE));
					
					if (sBuffer != null)
						results = new System.String(SupportClassAdv.ToCharArray(sBuffer));
				}
				catch (BasicReaderException)
				{}
				// The response returned by the device could not be parsed. Shouldn't be the case, the response should be parsed correctly
				catch (BRIParserException)
				{}
				catch (System.SystemException)
				{}
				
				return results;
			}
		}
		
		///<summary>Represents the tag types that are to be read by the reader.</summary>
		///<returns>combination of types from TagTypeMask constants.</returns>
		///<remarks>For valid tag mask value, see com.intermec.datacollection.rfid.ReaderAttributes.TagTypeMask.
		///</remarks>
		public virtual int TagTypes
		{
			get
			{
				// A null tag-type string gives mask 0, the same as a string with no recognised
				// names.
				string sTagTypes = this.TAGTYPE;
				int iTagTypeMask = 0;
				
				if (sTagTypes == null)
					return iTagTypeMask;
				
				// A single name with no comma skips the tokenizer and is parsed as a whole.
				if (sTagTypes.IndexOf(ReaderAttributes.ATTRIB_VAL_SEPARATOR) != -1)
				{
					SupportClassAdv.Tokenizer st = new SupportClassAdv.Tokenizer(sTagTypes, ReaderAttributes.ATTRIB_VAL_SEPARATOR);
					while (st.HasMoreTokens())
						iTagTypeMask = SetTagTypeMask(iTagTypeMask, st.NextToken());
				}
				else
					iTagTypeMask = SetTagTypeMask(iTagTypeMask, sTagTypes);
				
				return iTagTypeMask;
			}
			
		}
		#endregion

		#region Public Methods

		///<summary>Sets the reader to a cyclical detection pattern.</summary>
		///<returns>True - the sequence was successfully set.
		///False - the sequence could not be set.</returns>
		///<remarks>If the tag is not detected on an antenna port, the reader tries subsequent ports.
		///<p>Ports are tried sequentially until the tag is detected or until the maximum number of attempts is reached.
		///For example, if the sequence of antenna port is “1,2,4”, the reader attempts to detect the tag on
		///antenna port 1 first. If the tag is not detected, then the reader attempts to detect the tag on antenna
		///port 2. If the attempt is unsuccessful, then the reader attempts to detect the tag on antenna port 4.
		///A sequence of unsuccessful attempts to detect the same tag on each antenna port is terminated when the
		///value of the internal tag counter reaches the value of the ANTTRIES attribute. You must set the ANTS attribute
		///and the ANTTRIES attribute to cause more than one antenna to detect a tag at any one time.</p>
		///<p>Legal values: 1-4. The default is “1”.</p></remarks>
		///<example>
		///[VB .NET CODE]
		///Dim ANTS() As Integer
		///ANTS = New Integer() {1, 2}
		///
		///Dim attribs As ReaderAttributes
		///attribs.SetANTS(ANTS)
		///[C# CODE]
		///BasicBRIReader bri = new BasicBRIReader();
		///// Attach a port to the Reader
		///ReaderAttributes attribs = new ReaderAttributes(bri);
		///int[] ants = new int[] {1, 2};
		///attribs.SetANTS(ants);
		///</example>
		///<seealso cref="ANTS"/>
		public virtual bool SetANTS(int[] aNewSequence)
		{
			// An empty sequence would send "ANTS=" with no value, so it is refused before any
			// command is sent.
			if (aNewSequence == null || aNewSequence.Length == 0)
				return false;

			bool result = false;

			int length = aNewSequence.Length;
			int indx;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// Builds "1,2,4" from {1,2,4}, with a separator between entries and none after the
			// last.
			for (indx = 0; indx < length; indx++)
			{
				sb.Append(aNewSequence[indx]);
				if (indx != (length - 1))
					sb.Append(ReaderAttributes.ATTRIB_VAL_SEPARATOR);
			}

			try
			{
				result = this.SetAttribute(SupportClassAdv.ToSByteArray(BRIConstants.ATTRIBUTE_ANTS), SupportClassAdv.ToSByteArray(sb.ToString()));
			}
			catch (BasicReaderException)
			{
				// Only BasicReaderException is turned into false; other exceptions reach the
				// caller.
				result = false;
			}

			return result;
		}
		
		///<summary>Sets the number of cycles the reader tries to detect a tag on a single antenna port before trying on another port.</summary>
		///<param name="aValue">number of antenna tries</param>
		///<remarks>If no tag is detected and ANTTRIES = 0, then the next port in the ANTS setting is attempted.
		///However, a tag may not be in range of the selected antenna port and therefore, would not be detected even on a subsequent port.
		///<p>You must set the ANTS attribute and the ANTTRIES attribute to cause more than one antenna to detect a tag at any one time.
		///This attribute is stored in volatile memore and defaults to MIN_ANTTRIES when the reader is powered off. Legal values: 1-10.
		///The default is 4.</p></remarks>
		///<returns>True - the sequence was successfully set.
		///False  - the sequence could not be set.</returns>
		///<example>
		///[VB .NET CODE]
		///Dim attribs As ReaderAttributes
		///attribs.SetANTTRIES(5)
		///
		///[C# CODE]
		///BasicBRIReader bri = new BasicBRIReader();
		///// Attach a port to the Reader
		///ReaderAttributes attribs = new ReaderAttributes(bri);
		///attribs.SetANTTRIES(5);
		///</example>
		public virtual bool SetANTTRIES(int aNewValue)
		{
			bool result = false;
			try
			{
				// The value is sent as written; range checking is left to the reader, which
				// answers with a status code.
				result = this.SetAttributeInt(BRIConstants.ATTRIBUTE_ANTTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{}
			
			return result;
		}
		
		///<summary>Sets the current number of attempts to detect a tag before attempting to write or read its contents.</summary>
		///<param name="aValue">the number of attempts the reader tries to detect a tag before performing a specific action</param>
		///<return>True - attempts parameter successfully set on the execution of the method.
		///False  - attempts parameter could not be set on the execution of the method.</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		public virtual bool SetIDTRIES(int aNewValue)
		{
			bool result = false;
			try
			{
				result = this.SetAttributeInt(BRIConstants.ATTRIBUTE_IDTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{}
			
			return result;
		}

		///<summary>Sets the number of attempts to write initialization values to the reader.</summary>
		///<param name="aValue">Number of write attempts for initial values</param>
		///<return>True - attempt property successfully set on the execution of the method.
		///False  - attempt property could not be set on the execution of the method</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<remarks>If the value is set to 0, no tries are attempted. Legal values: MIN_INITTRIES - MAX_INITTRIES</remarks>
		public virtual bool SetINITTRIES(int aNewValue)
		{
			bool result = false;
			try
			{
				result = this.SetAttributeInt(BRIConstants.ATTRIBUTE_INITTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{}
			
			return result;
		}
		
		///<summary>Sets the number of attempts to write to/lock a tag.</summary>
		///<param name="iValue">Number of writes to lock</param>
		///<return>True - attempt property successfully set on the execution of the method.
		///False  - attempt property could not be set on the execution of the method</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<remarks>Legal values: 1-10. The default is 3.</remarks>		
		public virtual bool SetLOCKTRIES(int aNewValue)
		{
			bool result = false;
			try
			{
				result = this.SetAttributeInt(BRIConstants.ATTRIBUTE_LOCKTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{}
			return result;
		}
		
		///<summary>Sets the number of attempts to read a tag’s data.</summary>
		///<param name="iValue">number of attempts to read a tag</param>
		///<return>True - attempt property successfully set on the execution of the method.
		///False  - attempt property could not be set on the execution of the method</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<remarks>The tag’s unique identifier is used for all tag manipulations (read/write/lock actions).
		///Once the tag is detected, the requested action (read/write/lock action) is attempted upto the
		///value of RDTRIES. Unrecognized tags cannot be read. Legal values: 1-5. The default is 3.</remarks>		
		public virtual bool SetRDTRIES(int aNewValue)
		{
			bool result = false;
			try
			{
				result = this.SetAttributeInt(BRIConstants.ATTRIBUTE_RDTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{}
			return result;
		}

		///<summary>Sets the number of selection attempts that the reader uses to find tags in the field.</summary>
		///<return>True - attempt property successfully set on the execution of the method.
		///False  - attempt property could not be set on the execution of the method</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		public virtual bool SetSELTRIES(int aNewValue)
		{
			bool result = false;
			try
			{
				result = this.SetAttributeInt(BRIConstants.ATTRIBUTE_SELTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{}
			
			return result;
		}
		
		///<summary>Sets the number of unselection attempts that the reader uses to find tags in the field.</summary>
		///<return>True - attempt property successfully set on the execution of the method.
		///False  - attempt property could not be set on the execution of the method</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		public virtual bool SetUNSELTRIES(int aNewValue)
		{
			bool result = false;
			try
			{
				result = this.SetAttributeInt(BRIConstants.ATTRIBUTE_UNSELTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{}
			
			return result;
		}
		
		///<summary>Sets the current number of attempts to write a tag before attempting to redetect its contents.</summary>
		///<return>True - attempt property successfully set on the execution of the method.
		///False  - attempt property could not be set on the execution of the method</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		public virtual bool SetWRTRIES(int aNewValue)
		{
			bool result = false;
			try
			{
				result = this.SetAttributeInt(BRIConstants.ATTRIBUTE_WRTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{}
			
			return result;
		}
		
		///<summary>Sets the tag types to be read by the reader.</summary>
		///<param name="aNewValue">new tag type</param>
		///<return>True - tag type property successfully set on the execution of the method.
		///False - tag type property could not be set on the execution of the method</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<remarks>If the reader does not support the tag types specified, it will return an unrecognized_type error.</remarks>
		///<status>Reader status code: 0.
		///Command failure: 204.
		///Unrecognized type: 208.
		///Attribute unavailable: 209.</status>
		public virtual bool SetTAGTYPE(string aNewValue)
		{
			bool result = false;
			try
			{
				result = this.SetAttribute(SupportClassAdv.ToSByteArray(BRIConstants.ATTRIBUTE_TAGTYPE), SupportClassAdv.ToSByteArray(aNewValue));
			}
			catch (BasicReaderException)
			{}
			return result;
		}
		
		/// <summary>Sets the tag types to be detected by the reader.</summary>
		/// <param name="aTagTypeMask">change in type(s) of tags</param>
		/// <return>True - the specified tag type mask is recognized. False - the specified tag mask is not recognized.</return>
		/// <remarks>If a tag type mask is not recognized, the reader uses the type set in the TAGTYPE attribute. Skymed 3.10 supports setting more
		/// than one type of tag to be detected simultaneously. For valid tag types, 
		/// see com.intermec.datacollection.rfid.ReaderAttributes.TagTypeMask.</remarks> 
		public virtual bool SetTagTypes(int aTagTypeMask)
		{
			// Builds a comma list in a fixed order; for example mask 0x1|0x2|0x10 gives
			// "G1,G2,EPCC1G2".
			System.Text.StringBuilder sTagTypes = new System.Text.StringBuilder(32);
			// Stays true until the first name is appended, so the separator goes only between
			// names and never at the front.
			bool bOnlyTag = true;
			
			// MIXED replaces G1, G2 and V119, which are then not checked, but ICODE119, EPCC1G2
			// and ISO6C are still added after it.
			if ((aTagTypeMask & ReaderAttributes.TagTypeMask.MIXED) != 0)
			{
				sTagTypes.Append(TAG_TYPE_MIXED);
				bOnlyTag = false;
			}
			else
			{
				if ((aTagTypeMask & ReaderAttributes.TagTypeMask.ISO6B_G1) != 0)
				{
					sTagTypes.Append(TAG_TYPE_G1);
					bOnlyTag = false;
				}
				if ((aTagTypeMask & ReaderAttributes.TagTypeMask.ISO6B_G2) != 0)
				{
					if(!(bOnlyTag))
					{
						sTagTypes.Append(ATTRIB_VAL_SEPARATOR);
						sTagTypes.Append(TAG_TYPE_G2);
					}
					else
					{
						sTagTypes.Append(TAG_TYPE_G2);
						bOnlyTag = false;
					}
				}
				if ((aTagTypeMask & ReaderAttributes.TagTypeMask.V119) != 0)
				{
					if(!(bOnlyTag))
					{
						sTagTypes.Append(ATTRIB_VAL_SEPARATOR);
						sTagTypes.Append(TAG_TYPE_V119);
					}
					else
					{
						sTagTypes.Append(TAG_TYPE_V119);
						bOnlyTag = false;
					}
				}
			}
			if ((aTagTypeMask & ReaderAttributes.TagTypeMask.ICODE119) != 0)
			{
				if(!(bOnlyTag))
				{
					sTagTypes.Append(ATTRIB_VAL_SEPARATOR);
					sTagTypes.Append(TAG_TYPE_ICODE119);
				}
				else
				{
					sTagTypes.Append(TAG_TYPE_ICODE119);
					bOnlyTag = false;
				}
			}
			if ((aTagTypeMask & ReaderAttributes.TagTypeMask.EPC_CLASS1_G2) != 0)
			{
				if(!(bOnlyTag))
				{
					sTagTypes.Append(ATTRIB_VAL_SEPARATOR);
					sTagTypes.Append(TAG_TYPE_EPCC1G2);
				}
				else
				{
					sTagTypes.Append(TAG_TYPE_EPCC1G2);
					bOnlyTag = false;
				}
			}
			if ((aTagTypeMask & ReaderAttributes.TagTypeMask.ISO6C) != 0)
			{
				if(!(bOnlyTag))
				{
					sTagTypes.Append(ATTRIB_VAL_SEPARATOR);
					sTagTypes.Append(TAG_TYPE_ISO6C);
				}	
				else
				{
					sTagTypes.Append(TAG_TYPE_ISO6C);
					bOnlyTag = false;
				}
			}
			// Mask 0 gives an empty value, and that empty value is still sent to the reader.
			return this.SetTAGTYPE(sTagTypes.ToString());
		}
		
		///<summary>Gets the value of a requested attribute from the device.</summary>
		///<param name="attributeName">the name of the attribute to get</param>
		///<param name="attributeValue">empty buffer to receive attribute's value</param>
		///<return>Number of bytes in attributeValue or -1 if unknown.</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<remarks>After you request the value of the attribute, you must obtain an OUT packet (using
		///an event listener) for the value of the attribute.</remarks>
		///<example>
		///[VB .NET CODE]
		///Dim attribs As ReaderAttributes
		///Dim buffer(255) As Byte
		///attribs.GetAttribute(BRIConstants.ATTRIBUTE_ANTS, buffer)
		///
		///[C# CODE]
		///BasicBRIReader bri = new BasicBRIReader();
		///// Attach a port to the Reader
		///ReaderAttributes attribs = new ReaderAttributes(bri);
		///byte[] buffer = new byte[256];
		///attribs.GetAttribute(BRIConstants.ATTRIBUTE_ANTS, buffer);
		///</example>
		public virtual int GetAttribute(sbyte[] attributeName, sbyte[] attributeValue)
		{
			// The lock keeps a second thread from overwriting the shared response buffer before
			// this reply is parsed.
			lock (this)
			{
				// The command is laid out as ATTRIB, a space, then the name, for example "ATTRIB
				// ANTS".
				int len = BRIConstants.ATTRIB_COMMAND.Length + BRIConstants.SPACE_CHAR.Length + attributeName.Length;
				byte[] szCommand = new byte[len];
					
				len = BRIConstants.ATTRIB_COMMAND.Length;
				System.Array.Copy(BRIConstants.ATTRIB_COMMAND, 0, szCommand, 0, len);
				System.Array.Copy(BRIConstants.SPACE_CHAR, 0, szCommand, len, BRIConstants.SPACE_CHAR.Length);
				len += BRIConstants.SPACE_CHAR.Length;
				// The name is copied as raw bytes; a null name throws before anything is sent.
				System.Array.Copy(SupportClassAdv.ToByteArray(attributeName), 0, szCommand, len, attributeName.Length);
				
				// Execute
				m_Reader.Execute(szCommand, m_bResponseBuffer);
				
				return BRIParser.GetAttributeValue(SupportClassAdv.ToSByteArray(m_bResponseBuffer), attributeValue);
			}
		}
		
		///<summary>Gets the value of a requested attribute from the device if the attribute name is two bytes.</summary>
		///<param name="attributeName">the name of the attribute to get</param>
		///<return>return the attribute value set for a specific attribute.</return>
		///<remarks>After you request the value of the attribute, you must obtain an OUT packet (using
		///an event listener) for the value of the attribute.</remarks>>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<example>
		///[VB .NET CODE]
		///Dim attribs As ReaderAttributes
		///Dim buffer(255) As Byte
		///attribs.GetAttribute(BRIConstants.ATTRIBUTE_ANTS)
		///
		///[C# CODE]
		///BasicBRIReader bri = new BasicBRIReader();
		///// Attach a port to the Reader
		///ReaderAttributes attribs = new ReaderAttributes(bri);
		///attribs.GetAttribute(BRIConstants.ATTRIBUTE_ANTS);
		///</example>
		public virtual sbyte[] GetAttribute(sbyte[] attributeName)
		{
			lock(this)
			{
				int len = BRIConstants.ATTRIB_COMMAND.Length + BRIConstants.SPACE_CHAR.Length + attributeName.Length;
				byte[] szCommand = new byte[len];
				
				len = BRIConstants.ATTRIB_COMMAND.Length;
				System.Array.Copy(BRIConstants.ATTRIB_COMMAND, 0, szCommand, 0, len);
				System.Array.Copy(BRIConstants.SPACE_CHAR, 0, szCommand, len, BRIConstants.SPACE_CHAR.Length);
				len += BRIConstants.SPACE_CHAR.Length;
				System.Array.Copy(SupportClassAdv.ToByteArray(attributeName), 0, szCommand, len, attributeName.Length);
				
				// Execute
				m_Reader.Execute(szCommand, this.m_bResponseBuffer);
				
				// Returns only the value part of the reply, or null when the parser finds none.
				return BRIParser.GetAttributeValue(SupportClassAdv.ToSByteArray(this.m_bResponseBuffer));
			}
		}
		
		///<summary>Gets the value of a requested attribute from the device.</summary>
		///<param name="attributeName">the name of the attribute to get</param>
		///<return>attribute value for a specific attribute name or a null value.</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<remarks>After you request the value of the attribute, you must obtain an OUT packet (using
		///an event listener) for the value of the attribute.</remarks>>
		///<example>
		///[VB .NET CODE]
		///Dim attribs As ReaderAttributes
		///Dim buffer(255) As Byte
		///attribs.GetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE)
		///
		///[C# CODE]
		///BasicBRIReader bri = new BasicBRIReader();
		///// Attach a port to the Reader
		///ReaderAttributes attribs = new ReaderAttributes(bri);
		///attribs.GetAttribute (BRIConstants.ATTRIBUTE_TAGTYPE);
		///</example>
		public virtual System.String GetAttribute(System.String attributeName)
		{
			sbyte[] attributeValue = GetAttribute(SupportClassAdv.ToSByteArray(attributeName));
			// Bytes map to chars one for one, so only single-byte text comes back unchanged.
			return attributeValue != null?new System.String(SupportClassAdv.ToCharArray(attributeValue)):null;
		}
		
		///<summary>Gets the integer value of a requested attribute from the device.</summary>
		///<param name="attributeName">the name of the attribute to get</param>
		///<return>the integer value of a specific attribute or -1</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<remarks>After you request the value of the attribute, you must obtain an OUT packet (using
		///an event listener) for the value of the attribute.</remarks>>
		///<example>
		///[VB .NET CODE]
		///Dim attribs As ReaderAttributes
		///Dim buffer(255) As Byte
		///attribs.GetAttributeInt(BRIConstants.ATTRIBUTE_BEEPER)
		///
		///[C# CODE]
		///BasicBRIReader bri = new BasicBRIReader();
		///// Attach a port to the Reader
		///ReaderAttributes attribs = new ReaderAttributes(bri);
		///attribs.GetAttributeInt(BRIConstants.ATTRIBUTE_BEEPER) ;
		///</example>
		public virtual int GetAttributeInt(System.String attributeName)
		{
			int ivalue = -1; //error value
			System.String sValue = GetAttribute(attributeName);
			if (sValue != null)
			{
				try
				{
					// A value with spaces or extra text gives a FormatException, which is returned
					// as -1; an Int32 overflow is not caught.
					ivalue = System.Int32.Parse(sValue);
				}
				catch (System.FormatException)
				{
					ivalue = -1;  //error value
				}
			}
			
			return ivalue;
		}
		
		///<summary>Gets the integer value of a requested attribute from the device.</summary>
		///<param name="attributeName">the name of the attribute to get</param>
		///<return>the integer value of a specific attribute or -1</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<remarks>After you request the value of the attribute, you must obtain an OUT packet (using
		///an event listener) for the value of the attribute.</remarks>>
		///<example>
		///[VB .NET CODE]
		///Dim attribs As ReaderAttributes
		///Dim buffer(255) As Byte
		///attribs.GetAttributeInt(attributeName)
		///
		///[C# CODE]
		///BasicBRIReader bri = new BasicBRIReader();
		///// Attach a port to the Reader
		///ReaderAttributes attribs = new ReaderAttributes(bri);
		///attribs.GetAttributeInt(attributeName);
		///</example>
		public virtual int GetAttributeInt(sbyte[] attributeName)
		{
			int ivalue = - 1; //error value
			sbyte[] value_Renamed = GetAttribute(attributeName);
			if (value_Renamed != null)
			{
				System.String tmp = new System.String(SupportClassAdv.ToCharArray(value_Renamed));
				try
				{
					ivalue = System.Int32.Parse(tmp);
				}
				catch (System.FormatException)
				{
					ivalue = - 1; //error value
				}
			}
				
			return ivalue;
		}
		
		///<summary>Gets the integer value of a requested attribute from the device.</summary>
		///<param name="attributeName">the name of the attribute to get</param>
		///<return>the integer value of a specific attribute or -1</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		public virtual int GetAttributeInt(byte[] attributeName)
		{
			int ivalue = - 1; //error value
			sbyte[] value_Renamed = GetAttribute(SupportClassAdv.ToSByteArray(attributeName));
			if (value_Renamed != null)
			{
				System.String tmp = new System.String(SupportClassAdv.ToCharArray(value_Renamed));
				try
				{
					ivalue = System.Int32.Parse(tmp);
				}
				catch (System.FormatException)
				{
					ivalue = - 1; //error value
				}
			}
				
			return ivalue;
		}
		
		///<summary>Sets a value to be set for a specific attribute.</summary>
		///<param name="attributeName">the name of the attribute to set</param>
		///<param name="attributeValue">value of the attribute</param>
		///<return>True - attribute was successfully set the value of attribute present in the request.
		///False - attribute could not be set on the execution of the method.</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<remarks>After you request the value to set, you must obtain an OUT packet (using an event listener)
		///for the value of the attribute.</remarks>
		///<example>
		///[VB .NET CODE]
		///Dim attribs As ReaderAttributes
		///Dim buffer(255) As Byte
		///attribs.SetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE, buffer)
		///
		///[C# CODE]
		///BasicBRIReader bri = new BasicBRIReader();
		///// Attach a port to the Reader
		///ReaderAttributes attribs = new ReaderAttributes(bri);
		///byte[] buffer = new byte[256];
		///attribs.SetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE, buffer);
		///</example>
		public virtual bool SetAttribute(sbyte[] attributeName, sbyte[] attributeValue)
		{
			lock(this)
			{
				//command variable used to make ATTRIB command string
				int len = BRIConstants.ATTRIB_COMMAND.Length + BRIConstants.SPACE_CHAR.Length + attributeName.Length + 				BRIConstants.EQUAL_CHAR.Length + attributeValue.Length;
				byte[] szCommand = new byte[len];
				
				len = BRIConstants.ATTRIB_COMMAND.Length;
				System.Array.Copy(BRIConstants.ATTRIB_COMMAND, 0, szCommand, 0, len);
				System.Array.Copy(BRIConstants.SPACE_CHAR, 0, szCommand, len, BRIConstants.SPACE_CHAR.Length);
				len += BRIConstants.SPACE_CHAR.Length;
				System.Array.Copy(SupportClassAdv.ToByteArray(attributeName), 0, szCommand, len, attributeName.Length);
				len += attributeName.Length;
				System.Array.Copy(BRIConstants.EQUAL_CHAR, 0, szCommand, len, BRIConstants.EQUAL_CHAR.Length);
				len += BRIConstants.EQUAL_CHAR.Length;
				System.Array.Copy(SupportClassAdv.ToByteArray(attributeValue), 0, szCommand, len, attributeValue.Length);
				
				// Execute
				m_Reader.Execute(szCommand, m_bResponseBuffer);
				
				// True only when the parser reads the reply as OK; a reply with an error status
				// gives false.
				return BRIParser.IsOK(SupportClassAdv.ToSByteArray(m_bResponseBuffer));
			}
		}
		
		///<summary>If the attribute name and attribute value is two bytes, this method sets a new value for a specific attribute.</summary>
		///<param name="attributeName">the name of the attribute to set</param>
		///<param name="attributeValue">value of the attribute</param>
		///<return>boolean value depending upon the success of the method</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<remarks>After you request the value to set, you must obtain an OUT packet (using an event listener)
		///for the value of the attribute.</remarks>
		///<example>
		///[VB .NET CODE]
		///Dim attribs As ReaderAttributes
		///Dim buffer(255) As Byte
		///attribs.SetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE, buffer)
		///[C# CODE]
		///BasicBRIReader bri = new BasicBRIReader();
		///// Attach a port to the Reader
		///ReaderAttributes attribs = new ReaderAttributes(bri);
		///byte[] buffer = new byte[256];
		///attribs.SetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE, buffer);
		///</example>
		public virtual bool SetAttribute(string attributeName, string attributeValue)
		{
			return SetAttribute(SupportClassAdv.ToSByteArray(attributeName), SupportClassAdv.ToSByteArray(attributeValue));
		}
		
		///<summary>If the attribute name and attribute value is two bytes, this method sets a new value for a specific attribute.</summary>
		///<param name="attributeName">the name of the attribute to set</param>
		///<param name="attributeValue">value of the attribute</param>
		///<return>boolean value depending upon the success of the method</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<remarks>After you request the value to set, you must obtain an OUT packet (using an event listener)
		///for the value of the attribute.</remarks>
		///<example>
		///[VB .NET CODE]
		///Dim attribs As ReaderAttributes
		///Dim buffer(255) As Byte
		///attribs.SetAttribute (BRIConstants.ATTRIBUTE_TAGTYPE, buffer)
		///[C# CODE]
		///BasicBRIReader bri = new BasicBRIReader();
		///// Attach a port to the Reader
		///ReaderAttributes attribs = new ReaderAttributes(bri);
		///byte[] buffer = new byte[256];
		///attribs.SetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE, buffer);
		///</example>
		public virtual bool SetAttributeInt(System.String attributeName, int attributeValue)
		{
			// Convert.ToString gives plain decimal digits, with a leading '-' for negative values.
			return SetAttribute(attributeName, System.Convert.ToString(attributeValue));
		}
		
		///<summary>If the attribute name is integer string, this method sets a new value for a specific attribute.</summary>
		///<param name="attributeName">the name of the attribute to set</param>
		///<param name="attributeValue">value of the attribute</param>
		///<return>boolean value depending upon the success of the method</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<remarks>After you request the value to set, you must obtain an OUT packet (using an event listener)
		///for the value of the attribute.</remarks>
		///<example>
		///[VB .NET CODE]
		///Dim attribs As ReaderAttributes
		///Dim buffer(255) As Byte
		///attribs.SetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE, buffer)
		///[C# CODE]
		///BasicBRIReader bri = new BasicBRIReader();
		///// Attach a port to the Reader
		///ReaderAttributes attribs = new ReaderAttributes(bri);
		///byte[] buffer = new byte[256];
		///attribs.SetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE, buffer);
		///</example>
		public virtual bool SetAttributeInt(sbyte[] attributeName, int attributeValue)
		{
			System.String value_Renamed = System.Convert.ToString(attributeValue);
			return SetAttribute(attributeName, SupportClassAdv.ToSByteArray(value_Renamed));
		}
		
		///<summary>If the attribute name is integer string, this method sets a new value for a specific attribute.</summary>
		///<param name="attributeName">the name of the attribute to set</param>
		///<param name="attributeValue">value of the attribute</param>
		///<return>boolean value depending upon the success of the method</return>
		///<exception cref="BasicReaderException">It occurs when the method could not execute parameters</exception>
		///<remarks>After you request the value to set, you must obtain an OUT packet (using an event listener)
		///for the value of the attribute.</remarks>
		///<example>
		///[VB .NET CODE]
		///Dim attribs As ReaderAttributes
		///Dim buffer(255) As Byte
		///attribs.SetAttributeInt(BRIConstants.ATTRIBUTE_BEEPER, buffer)
		///[C# CODE]
		///ReaderAttributes attribs = new ReaderAttributes(bri);
		///byte[] buffer = new byte[256];
		///attribs.SetAttributeInt(BRIConstants.ATTRIBUTE_BEEPER, buffer);
		///</example>
		private bool SetAttributeInt(byte[] attributeName, int attributeValue)
		{
			System.String value_Renamed = System.Convert.ToString(attributeValue);
			return SetAttribute(SupportClassAdv.ToSByteArray(attributeName), SupportClassAdv.ToSByteArray(value_Renamed));
		}
		
		///<summary>Sets the display of tag identifiers on the VT or RS232 host on or off.</summary>
		///<param name="fOn">True - The reader displays tag identifiers on the VT/RS232.
		///False - The reader does not display tag identifiers on the VT/RS232</param>
		///<return>True - Identifiers displayed.
		///False - not able to display tag identifiers</return>
		internal virtual bool SetIDREPORT(bool fOn)
		{
			bool isidreport = false;
			
			// The on or off constant is chosen as the value, so the caller never supplies raw
			// text.
			sbyte[] btempValue = fOn?SupportClassAdv.ToSByteArray(BRIConstants.VALUE_ON):SupportClassAdv.ToSByteArray(BRIConstants.VALUE_OFF);
			try
			{
				isidreport = SetAttribute(SupportClassAdv.ToSByteArray(BRIConstants.ATTRIBUTE_IDREPORT), btempValue);
			}
			catch (BasicReaderException)
			{
				isidreport = false;
			}
			
			return isidreport;
		}
		
		///<summary>Sets the command separator characters.</summary>
		///<param name="aSeparator">the new separator can be one or more bytes or a character.</param>
		///<return>true - successfully set the field parameter required by the method; false - not able to set the parameter</return>
		internal virtual bool SetFIELDSEP(byte[] aSeparator)
		{
			bool issetfield = false;
			
			// Two extra bytes hold the quotes around the separator, so a one-byte separator
			// becomes three bytes.
			sbyte[] bSeparator = new sbyte[aSeparator.Length + 2];
			
			bSeparator[0] = (sbyte) '\"';
			System.Array.Copy(SupportClassAdv.ToSByteArray(aSeparator), 0, bSeparator, 1, aSeparator.Length);
			bSeparator[bSeparator.Length - 1] = (sbyte) '\"';
			
			
			System.String tmp = new System.String(SupportClassAdv.ToCharArray(bSeparator));
			
			try
			{
				issetfield = SetAttribute(SupportClassAdv.ToSByteArray(BRIConstants.ATTRIBUTE_FIELDSEP), bSeparator);
			}
			catch (BasicReaderException)
			{
				issetfield = false;
			}
			
			return issetfield;
		}
		#endregion
		
		#region  Private/Protected Members
		
		//Sets the value of the TagTypes with the following name/value pairs after checking for the tag types
		//used in the Reader and adding it up to the TagType mask.
		private int SetTagTypeMask(int iTagTypeMask, string sTagType)
		{
			// Names are compared ignoring case, and each name has its long ISO form as an alias.
			if (String.Compare(sTagType, TAG_TYPE_G1, true) == 0 || String.Compare(sTagType, TAG_TYPE_ISO6BG1, true) == 0)
				iTagTypeMask |= ReaderAttributes.TagTypeMask.ISO6B_G1;
			else if (String.Compare(sTagType, TAG_TYPE_G2, true) == 0 || String.Compare(sTagType, TAG_TYPE_ISO6BG2, true) == 0)
				iTagTypeMask |= ReaderAttributes.TagTypeMask.ISO6B_G2;
			else if (String.Compare(sTagType, TAG_TYPE_V119, true) == 0)
				iTagTypeMask |= ReaderAttributes.TagTypeMask.V119;
            else if (String.Compare(sTagType, TAG_TYPE_ICODE119, true) == 0 || String.Compare(sTagType, TAG_TYPE_UCODE119, true) == 0)
                iTagTypeMask |= ReaderAttributes.TagTypeMask.ICODE119;
			else if (String.Compare(sTagType, TAG_TYPE_MIXED, true) == 0)
			{
				// MIXED also sets G1, G2 and V119, so a mask read back shows those bits as active.
				iTagTypeMask |= ReaderAttributes.TagTypeMask.MIXED;
				iTagTypeMask |= ReaderAttributes.TagTypeMask.ISO6B_G1;
				iTagTypeMask |= ReaderAttributes.TagTypeMask.ISO6B_G2;
				iTagTypeMask |= ReaderAttributes.TagTypeMask.V119;
			}
			else if (String.Compare(sTagType, TAG_TYPE_EPCC1G2, true) == 0)
				iTagTypeMask |= ReaderAttributes.TagTypeMask.EPC_CLASS1_G2;
			else if (String.Compare(sTagType, TAG_TYPE_ISO6C, true) == 0)
				iTagTypeMask |= ReaderAttributes.TagTypeMask.ISO6C;
			
			return iTagTypeMask;
		}
			
		#endregion

		#region Nested Types
		/// <summary>
		/// Bit flags that can be ORed together; each constant uses a distinct single bit.
		/// </summary>
		public class TagTypeMask
		{
			///<summary>Used with setTagTypes. Only tags of the specified type are recognized.</summary>
			public const int ISO6B_G1 = 0x1;
		   
			///<summary>Used with setTagTypes. Only tags of the specified type are recognized.</summary>
			public const int ISO6B_G2 = 0x2;
		   
			///<summary>Used with setTagTypes. Only tags of the specified type are recognized.</summary>
			public const int ISO6C = 0x4;
            
			///<summary>Used with setTagTypes. Only tags of the specified type are recognized.</summary>
            public const int ICODE119 = 0x8;
            
				///<summary>Used with setTagTypes. Only tags of the specified type are recognized.</summary>
			public const int EPC_CLASS1_G2 = 0x10;
            
				///<summary>Used with setTagTypes. Only tags of the specified type are recognized.</summary>
			public const int MIXED = 0x20;
			   
				///<summary>Used with setTagTypes. Only tags of the specified type are recognized.</summary>
			public const int V119 = 0x40;
            
			private ReaderAttributes enclosingInstance;

			public TagTypeMask(ReaderAttributes enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}
			private void  InitBlock(ReaderAttributes enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			public ReaderAttributes Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
		}
		#endregion
	}
}
