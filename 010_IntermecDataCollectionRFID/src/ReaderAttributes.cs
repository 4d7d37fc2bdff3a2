namespace Intermec.DataCollection.RFID
{
	/// <summary> This class represents any attributes which the Intermec readers has.
	/// The different RFID-readers has sets of attributes. The program can do some
	/// software setting by manipulate the attributes which the readers has.
	/// Each attribute has a attributeName as identification so if the attributeName is
	/// not correct the attribute value will not be set.
	/// the attributeName and the attributevalue must be represent to the ATTRIBUTES field in the fb commands.
	/// </summary>
	/// <seealso cref="Reader">
	/// </seealso>
	/// <seealso cref="BasicReader">
	/// </seealso>
	public class ReaderAttributes
	{
		/// <summary> Separates the values of an attribute.
		/// </summary>
		private static readonly string ATTRIB_VAL_SEPARATOR = ",";

		/// <summary>String used for dB values
		/// </summary>
		private static readonly string STR_DB = "DB";

		/// <summary>The maximum value for FieldStrength.
		/// </summary>
		private static readonly int DEFAULT_MAX_FIELDSTRENGTH_DB = 30;

		/// <summary>The minimum value for FieldStrength.
		/// </summary>
		private static readonly int DEFAULT_MIN_FIELDSTRENGTH_DB = 15;

		/// <summary>
		///  
		/// </summary>
		/// <deprecated> You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.MIXED
		/// instead.
		/// </deprecated>
		[System.Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.MIXED instead.")]
		public const string TAG_TYPE_MIXED = "MIXED";

		/// <summary>
		///  
		/// </summary>
		/// <deprecated> You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.ISO6BG1
		/// instead.
		/// </deprecated>
		[System.Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.ISO6BG1 instead.")]
		public const string TAG_TYPE_G1 = "G1";

		/// <summary> 
		/// </summary>
		/// <deprecated> You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.ISO6BG2
		/// instead.
		/// </deprecated>
		[System.Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.ISO6BG2 instead.")]
		public const string TAG_TYPE_G2 = "G2";

		/// <summary> 
		/// </summary>
		/// <deprecated> You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.V119
		/// instead.
		/// </deprecated>
		[System.Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.V119 instead.")]
		public const string TAG_TYPE_V119 = "V119";

		/// <summary> 
		/// </summary>
		/// <deprecated> You shouldn't use this member anymore. 
		/// </deprecated>
		[System.Obsolete("You shouldn't use this member anymore.")]
		public const string TAG_TYPE_ISO6C = "ISO6C";

		/// <summary> 
		/// </summary>
		/// <deprecated> You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.EPCC1G2
		/// instead.
		/// </deprecated>
		[System.Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.EPCC1G2 instead.")]
		public const string TAG_TYPE_EPCC1G2 = "EPCC1G2";
		
		/// <summary> 
		/// </summary>
		/// <deprecated> You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.ICODE119
		/// instead.
		/// </deprecated>
		[System.Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.ICODE119 instead.")]
		public const string TAG_TYPE_ICODE119 = "ICODE119";

		/// <summary> 
		/// </summary>
		/// <deprecated> You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.UCODE119
		/// instead.
		/// </deprecated>
		[System.Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.UCODE119 instead.")]
		public const string TAG_TYPE_UCODE119 = "UCODE119";

		/// <summary>The BasicBRIReader object who created this object and whose attributes this object represents.
		/// </summary>
		private IBasicRFIDReader m_Reader;
		
		/// <summary> The internal response buffer for this object.
		/// </summary>
		private byte[] m_bResponseBuffer;

		/// <summary> The maximum db values for every antenna. The data is collected automaticly the first
		/// time the FIELDSTRENGTH attribute are collected.
		/// </summary>
		private int[] m_iMaxFieldStrengthDBValues;
		
		/// <summary> Creates an object which represents a BasicBRIReaders attributes on the client platform.
		/// 
		/// </summary>
		/// <param name="">aReader The object whose attributes this object represents.
		/// 
		/// </param>
		/// <exception cref="NullReferenceException"> this exception is thrown if the input
		/// argument is null.
		/// 
		/// </exception>
		/// <deprecated> You shouldn't use this constructor anymore.
		/// 
		/// </deprecated>
		[System.Obsolete("You shouldn't use this constructor anymore.")]
		public ReaderAttributes(BasicBRIReader aReader) : this(aReader, 1.0)
		{
		}

		/// <summary> Creates an object which represents a BasicBRIReaders attributes on the client platform.
		/// 
		/// </summary>
		/// <param name="">aReader The object whose attributes this object represents.
		/// @param _BRIversion
		///
		/// </param>
		/// <exception cref="NullReferenceException"> this exception is thrown if the input
		/// argument is null.
		/// 
		/// </exception>
		internal ReaderAttributes( BasicBRIReader aReader, double _BRIversion)
		{
			// Fails early with a clear message, because every member below sends through m_Reader
			// and would otherwise fail later with less context.
			if (aReader == null)
				throw new System.NullReferenceException("Invalid attempt to create a ReaderAttributes object using a null BasicBRIReader argument.");
			
			m_Reader = aReader;
			// BRIversion picks the wire format in the FieldStrengthDB setter: below 2.0 the reader
			// is sent percentages, from 2.0 on it is sent values with a DB suffix.
			BRIversion = _BRIversion;
			// This buffer is shared by the deprecated byte-array GetAttribute overloads, which
			// lock on this object before filling it.
			m_bResponseBuffer = new byte[512];
		}
		
		
		private double BRIversion = 1.0;
		
		
		
		/// <summary> Sets the antennas which are going to be used by the reader when searching.
		/// 
		/// 
		/// </summary>
		/// <deprecated> You shouldn't use this property anymore. Use AntennaSequence instead.
		/// 
		/// </deprecated>
		[System.Obsolete("You shouldn't use this property anymore. Use AntennaSequence instead.")]
		public int[] Antennas
		{
			get
			{
				// sample string "1,2,2,1"
				var tmpStr = GetAttribute(BRIConstants.ATTRIBUTE_ANTS);
				// Line breaks count as separators too, so a reply ending in CR/LF gives an empty
				// last piece. An empty piece makes the whole result null, not a shorter array.
				string[] tmpStrArr = tmpStr.Split(new[] {',', '\n', '\r'});
				var listResult = new System.Collections.ArrayList();
				bool bParseOk = true;
				for (int k = 0; k < tmpStrArr.Length; k++)
				{
					try
					{
						if (tmpStrArr[k].Length > 0)
							listResult.Add(System.Convert.ToInt32(tmpStrArr[k]));
						else
						{
							bParseOk = false;
							break;
						}
					}
					catch
					{
						bParseOk = false;
						break;
					}
				}
				// The result is all or nothing: one empty or non-numeric entry returns null, even
				// when earlier entries parsed.
				if (!bParseOk)
					return null;
				
				return (int[]) listResult.ToArray(typeof(int));
			}
			set
			{
				// create the string. Valid ranges {1-8}
				string tmpStr = "";
				int j = 0;
				// The reader takes a sequence of 1 to 8 entries, and each entry must name antenna
				// 1 to 4. Both are checked before anything is sent, so a bad array never changes
				// the reader.
				if (value.Length < 1 || value.Length > 8)
					throw new System.ArgumentException("This property takes minimal 1 value or maximal 8 values");
				
				for (j = 0; j < value.Length; j++)
				{
					if (value[j] < 1 || value[j] > 4)
						throw new System.ArgumentOutOfRangeException("value range is 1 - 4");
				}
				
				// After this loop j equals value.Length - 1, so the line below appends the last
				// entry without a trailing comma. Example: {1,2,2,1} gives "1,2,2,1".
				for (j = 0; j < value.Length - 1; j++)
					tmpStr = tmpStr + value[j] + ",";
				
				tmpStr += value[j];
				SetAttribute(BRIConstants.ATTRIBUTE_ANTS, tmpStr);
			}
			
		}

		/// <summary> Gets or Sets which antennas which are going to be transmit and receive when the reader are searching.
		/// 
		/// </summary>
		public AntennaPair[] AntennaSequence
		{
			get
			{
				bool bParseOk = true;
				AntennaPair[] result = null;
				string tmpStr = GetAttribute(BRIConstants.ATTRIBUTE_ANTS);
				// Entries are either "n", where one antenna both transmits and receives, or "t:r"
				// for a bistatic pair, such as "1,2:3".
				string[] tmpStrArr = tmpStr.Split(new[] {',', '\n', '\r'});
				if (tmpStrArr.Length > 0)
				{
					result = new AntennaPair[tmpStrArr.Length];
					int val;
					// The loop stops at the first bad entry, and the result is then discarded in
					// favour of null. Slots after that entry are never filled.
					for (int i = 0; bParseOk && i < tmpStrArr.Length; i++)
					{
						result[i] = new AntennaPair();
						string antStr = tmpStrArr[i];
						try
						{
							if (antStr.Length > 0)
							{
								string[] bistaticAntElements = antStr.Split(new[] {':'});
								// Only the first two parts of a "t:r" entry are read, and each
								// must be above zero.
								if (bistaticAntElements.Length > 1)
								{
									val = System.Convert.ToInt32(bistaticAntElements[0]);
									if (val > 0)
										result[i].TransmitID = val;
									else
										bParseOk = false;
									val = System.Convert.ToInt32(bistaticAntElements[1]);
									if (val > 0)
										result[i].ReceiveID = val;
									else
										bParseOk = false;
								}
								else
								{
									val = System.Convert.ToInt32(antStr);
									if (val > 0)
										result[i].ReceiveID = result[i].TransmitID = val;
									else
										bParseOk = false;
								}
							}
							else
								bParseOk = false;
						}
						catch
						{
							bParseOk = false;
						}
					}
				}
				
				// A failed parse of any entry returns null, not a partial sequence.
				if (!bParseOk)
					return null;
				return result;
			}
			set
			{
				System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
				
				int j;
				
				if (value.Length < 1 || value.Length > 8)
					throw new System.ArgumentException("This property takes minimal 1 value or maximal 8 values");
				
				for (j = 0; j < value.Length; j++)
				{
					if (value[j].TransmitID < 1 || value[j].TransmitID > 4)
						throw new System.ArgumentOutOfRangeException("TransmitID value range is 1 - 4");
					if (value[j].ReceiveID < 1 || value[j].ReceiveID > 4)
						throw new System.ArgumentOutOfRangeException("ReceiveID value range is 1 - 4");
					// The separator goes before every entry except the first, so no comma leads or
					// trails. AntennaPair.ToString writes "t" or "t:r".
					if (j > 0)
						strBuilder.Append(ATTRIB_VAL_SEPARATOR);
					strBuilder.Append(value[j].ToString());
				}
				SetAttribute(BRIConstants.ATTRIBUTE_ANTS, strBuilder.ToString());
			}
		}
		
		/// <summary>
		/// Each 1 dB below the maximum costs 5 percent, clamped at 0. Example: max 30, 25 dB gives
		/// 100 - 5*5 = 75; 10 dB gives 100 - 100 = 0.
		/// </summary>
		private int ConvertFieldStrengthDBToPercent(int aDBValue, int aMaxDBValue)
		{
			int FSp = 100 - (5 * (aMaxDBValue - aDBValue));
			if (FSp < 0)
				FSp = 0;
			return FSp;
		}
		
		/// <summary>
		/// This is the inverse of the dB-to-percent mapping, using integer division, and is clamped
		/// at the minimum. Example: max 30, min 15, 50% gives 30 - 10 = 20 dB; 53% gives 30 - 47/5
		/// = 30 - 9 = 21 dB; 0% gives 10, which is raised to 15.
		/// </summary>
		private int ConvertFieldStrengthPercentToDB(int aPercentValue, int aMaxDBValue, int aMinDBValue)
		{
			int FSdb = aMaxDBValue - ((100 - aPercentValue)/5);
			if (FSdb < aMinDBValue)
				FSdb = aMinDBValue;
			return FSdb;
		}

		/// <summary>
		/// Parses a CAP FIELDSTRENGTH reply made of one "&lt;n&gt;DB" line per antenna, followed by
		/// the command-success marker. Returns null when the marker is absent or at position 0,
		/// when no lines were found, or when any non-empty line lacks DB or holds a non-number.
		/// </summary>
		private int[] ConvertCAPFieldStrengthStringToArray(string aFieldStrengthStr)
		{
			int tmpMaxVal;
			bool bParseOK = true;
			System.Collections.ArrayList listResult = new System.Collections.ArrayList();
			// Only the text before the success marker is parsed. Anything after it is ignored.
			int unsolicitedLength = aFieldStrengthStr.IndexOf(SupportClassAdv.ToString(BRIConstants.BRI_COMMAND_SUCCESS));
			if (unsolicitedLength > 0)
			{
				string tmpStrNoUnsol = aFieldStrengthStr.Substring(0, unsolicitedLength);
				string[] tmpStrArr = tmpStrNoUnsol.Split(new[] {'\r', '\n'});
				int tmpStrArrLenght = tmpStrArr.Length;
				if (tmpStrArrLenght > 0)
				{
					for (int i = 0; i < tmpStrArrLenght; i++)
					{
						// Empty pieces from CR/LF pairs are skipped here, unlike in the antenna
						// parsers.
						if (tmpStrArr[i].Length > 0)
						{
							// The DB suffix must follow at least one digit, since position 0
							// counts as a failure. The number is the text before the suffix.
							unsolicitedLength = tmpStrArr[i].IndexOf(STR_DB);
							if (unsolicitedLength > 0)
							{
								try
								{
									tmpMaxVal = System.Int32.Parse(tmpStrArr[i].Substring(0, (unsolicitedLength) - (0)));
									listResult.Add(tmpMaxVal);
								}
								catch (System.Exception)
								{
									bParseOK = false;
									break;
								}
							}
							else
							{
								bParseOK = false;
								break;
							}
						}
					}
				}
				else
					bParseOK = false;
			}
			else
				bParseOK = false;
			if (bParseOK)
				return (int[]) listResult.ToArray(typeof(int));
			else
				return null;
		}

		/// <summary> Gets an array with the maximum dB values the RFID antenna's can output. On some readers this
        /// array can have only one element. This value will increase the longer the reader reader is
        /// powered up. This value will be calculated on temperature in the reader and therefor this 
        /// variable can sometimes return different values even if the reader is not powered down.
        /// Returns null if the reader was not able to provide this information.
        /// </summary>
		public int[] MaxFieldStrengthDB
		{
			get
			{
				int[] result = null;
				try
				{
					// Readers that report one value per antenna return several entries. Some
					// return only one.
					string tmpStr = m_Reader.Execute("CAP FIELDSTRENGTH MAX");
					result = ConvertCAPFieldStrengthStringToArray(tmpStr);
				}
				catch (BasicReaderException)
				{
				}
				return result;
			}
		}

		/// <summary> Gets an array with the minimum dB values the RFID antenna's maximum output. On some readers this
        /// array can have only one element.
        /// </summary>
		public int[] MinFieldStrengthDB
		{
			get
			{
				int[] result = null;
				try
				{
					string tmpStr = m_Reader.Execute("CAP FIELDSTRENGTH MIN");
					result = ConvertCAPFieldStrengthStringToArray(tmpStr);
				}
				catch (BasicReaderException)
				{
				}
				return result;
			}
		}

		/// <summary> Gets or sets the strengths of the ERP-signals (in percent) for all the antennas.
        /// If value list length is lower than antenna list length, the value list will be repeated.
        /// </summary>
		public int[] FieldStrength
		{
			get
			{
				// The maximums are fetched once and then cached for the life of this object. Later
				// temperature-driven changes to the reader's maximum are not seen here, and a null
				// fetch is retried on the next read.
				if (m_iMaxFieldStrengthDBValues == null)
					m_iMaxFieldStrengthDBValues = MaxFieldStrengthDB;

				// sample string "50,60,60,50"
				var tmpStr = GetAttribute(BRIConstants.ATTRIBUTE_FIELDSTRENGTH);
				string[] tmpStrArr = tmpStr.Split(new[] {',', '\n', '\r'});
				var listResult = new System.Collections.ArrayList();
				int nofVal, j;
				for (j = 0; j < tmpStrArr.Length; j++)
				{
					try
					{
						if (tmpStrArr[j].Length > 0)
						{
							// The reader may report either a plain percentage or a "<n>DB" value.
							// dB values are turned into percent against that antenna's own
							// maximum, or against 30 when no maximum is known for index j.
							if (tmpStrArr[j].EndsWith(STR_DB))
							{
								nofVal = System.Convert.ToInt32(tmpStrArr[j].Replace(STR_DB, ""));
								if (m_iMaxFieldStrengthDBValues != null && j < m_iMaxFieldStrengthDBValues.Length)
									nofVal = ConvertFieldStrengthDBToPercent(nofVal, m_iMaxFieldStrengthDBValues[j]);
								else
									nofVal = ConvertFieldStrengthDBToPercent(nofVal, DEFAULT_MAX_FIELDSTRENGTH_DB);
							}
							else
								nofVal = System.Convert.ToInt32(tmpStrArr[j]);
							listResult.Add(nofVal);
						}
						else
							break;
					}
					catch
					{
						break;
					}
				}
				return (int[]) listResult.ToArray(typeof(int));
			}
			set
			{
				// create the string. Valid range {0-100}
				string tmpStr = "";
				int j = 0;
				// This setter allows at most 4 values, fewer than the 8 allowed for antenna
				// sequences. The class summary says shorter lists are repeated by the reader
				// across antennas.
				if (value.Length < 1 || value.Length > 4)
					throw new System.ArgumentException("This property takes minimal 1 value or maximal 4 values");
				
				for (j = 0; j < value.Length; j++)
				{
					if (value[j] < 0 || value[j] > 100)
						throw new System.ArgumentOutOfRangeException("value range is 0 - 100");
				}
				
				for (j = 0; j < value.Length - 1; j++)
					tmpStr = tmpStr + value[j] + ",";
				
				// After the loop j equals value.Length - 1, so the last value gets no trailing
				// comma. Example: {50,60} gives "50,60".
				tmpStr += value[j];
				SetAttribute(BRIConstants.ATTRIBUTE_FIELDSTRENGTH, tmpStr);
			}
		}

        /// <summary> Gets or sets the strengths of the ERP-signals in dB (range: 1 - 30 dB) for all the antennas.
        /// If value list length is lower than antenna list length, the value list will be repeated.
        /// </summary>
		public int[] FieldStrengthDB
		{
			get
			{
				// sample string "50,60,60,50"
				var tmpStr = GetAttribute(BRIConstants.ATTRIBUTE_FIELDSTRENGTH);
				string[] tmpStrArr = tmpStr.Split(new[] {',', '\n', '\r'});
				var listResult = new System.Collections.ArrayList();
				int nofVal = 0;
				int val = 0;
				for (nofVal = 0; nofVal < tmpStrArr.Length; nofVal++)
				{
					try
					{
						if (tmpStrArr[nofVal].Length > 0)
						{
							// This is the mirror of the FieldStrength getter. Entries already in
							// dB keep their number; percentages are converted with the fixed 30/15
							// dB bounds, not the reader's own maximums. Example: "50" gives 20 dB.
							if (tmpStrArr[nofVal].EndsWith(STR_DB))
								val = System.Convert.ToInt32(tmpStrArr[nofVal].Replace(STR_DB, ""));
							else
							{
								val = System.Convert.ToInt32(tmpStrArr[nofVal]);
								val = ConvertFieldStrengthPercentToDB(val, DEFAULT_MAX_FIELDSTRENGTH_DB, DEFAULT_MIN_FIELDSTRENGTH_DB);
							}
							listResult.Add(val);
						}
						else
							break;
					}
					catch
					{
						break;
					}
				}
				return (int[]) listResult.ToArray(typeof(int));
			}
			set
			{
				// create the string. Valid range {1-30}
				int j = 0;
				// The accepted range is 1 to 30 dB. Values below the 15 dB floor used by the
				// percent conversion are still accepted here.
				if (value.Length < 1 || value.Length > 4)
					throw new System.ArgumentException("This property takes minimal 1 value or maximal 4 values");
				
				for (j = 0; j < value.Length; j++)
				{
					if (value[j] < 1 || value[j] > 30)
						throw new System.ArgumentOutOfRangeException("value range is 1 - 30");
				}
				string tmpStr = "";
				int tmp;
				for (j = 0; j < value.Length - 1; j++)
				{
					// Readers below version 2.0 only understand percentages, so each dB value is
					// mapped against a 30 dB maximum. Example: 20 dB is sent as 50, and 10 dB or
					// less is sent as 0.
					if (BRIversion < 2.0)
					{
						tmp = ConvertFieldStrengthDBToPercent(value[j], DEFAULT_MAX_FIELDSTRENGTH_DB);
						tmpStr = tmpStr + tmp + ",";
					}
					else
						tmpStr = tmpStr + value[j] + "DB,";
				}
				// After the loop j is the index of the last value, which is written without a
				// trailing comma.
				if (BRIversion < 2.0)
				{
					tmp = ConvertFieldStrengthDBToPercent(value[j], DEFAULT_MAX_FIELDSTRENGTH_DB);
					tmpStr += tmp;
				}
				else
					tmpStr = tmpStr + value[j] + STR_DB;
				SetAttribute(BRIConstants.ATTRIBUTE_FIELDSTRENGTH, tmpStr);
			}
		}
		
		/// <summary> Gets or sets the antenna tries value (range 1-254). This value determine how many times the reader
        /// will resend any outstanding RF command for the antennas in this reader before indicating an
        /// error.
        /// </summary>
		public int AntennaTries
		{
            get
            {
                return GetAttributeInt(BRIConstants.ATTRIBUTE_ANTTRIES);
            }
            set
            {
                // The range is checked locally before anything is sent. The getter returns -1 when
                // the reader's reply is not a number.
                if (value < 1 || value > 254)
                    throw new System.ArgumentOutOfRangeException("Value for AntennaTries is 1 to 254");
                SetAttributeInt(BRIConstants.ATTRIBUTE_ANTTRIES, value);
            }
		}
		
		/// <summary> Gets or sets the identify tries value (range: 1-254). This value determine how many times the reader
        /// will resend any RF identification command in op mode 1 before it indicates failure.
        /// </summary>
        public int IdentifyTries
        {
            get
            {
                return GetAttributeInt(BRIConstants.ATTRIBUTE_IDTRIES);
            }
            set
            {
                if (value < 1 || value > 254)
                    throw new System.ArgumentOutOfRangeException("Value for IdentifyTries is 1 to 254");
                SetAttributeInt(BRIConstants.ATTRIBUTE_IDTRIES, value);
            }
        }

        /// <summary> Gets or sets the initialization tries value (range 1 - 254). This value determine how
        /// many times the reader will resend any outstanding RF initialization command.
        /// </summary>
        public int InitializationTries
        {
            get
            {
                return GetAttributeInt(BRIConstants.ATTRIBUTE_INITTRIES);
            }
            set
            {
                if (value < 1 || value > 254)
                    throw new System.ArgumentOutOfRangeException("Value for InitializationTries is 1 to 254");
                SetAttributeInt(BRIConstants.ATTRIBUTE_INITTRIES, value);
            }
        }
        /// <summary> Gets or sets the lock tries value (range: 1-254). This value determine how many times
        /// the reader will resend an RF "Lock" tag type command before it indicates failure.
        /// </summary>
        public int LockTries
        {
            get
            {
                return GetAttributeInt(BRIConstants.ATTRIBUTE_LOCKTRIES);
            }
            set
            {
                if (value < 1 || value > 254)
                    throw new System.ArgumentOutOfRangeException("Value for LockTries is 1 to 254");
                SetAttributeInt(BRIConstants.ATTRIBUTE_LOCKTRIES, value);
            }
        }

        /// <summary> Gets or sets the read tries value (range: 1-254).This value determine how many times
        /// the reader will resend an RF "Read" tag type command before it indicates failure.
        /// </summary>
        public int ReadTries
        {
            get
            {
                return GetAttributeInt(BRIConstants.ATTRIBUTE_RDTRIES);
            }
            set
            {
                if (value < 1 || value > 254)
                    throw new System.ArgumentOutOfRangeException("Value for ReadTries is 1 to 254");
                SetAttributeInt(BRIConstants.ATTRIBUTE_RDTRIES, value);
            }
        }

        /// <summary> Gets or sets the select tries value (range: 1-254). This value determine how many times
        /// the reader will resend an RF "Select" tag type command before it indicates failure.
        /// </summary>
        public int SelectTries
        {
            get
            {
                return GetAttributeInt(BRIConstants.ATTRIBUTE_SELTRIES);
            }
            set
            {
                if (value < 1 || value > 254)
                    throw new System.ArgumentOutOfRangeException("Value for SelectTries is 1 to 254");
                SetAttributeInt(BRIConstants.ATTRIBUTE_SELTRIES, value);
            }
        }

        /// <summary> Gets or sets the unselect tries value (range: 1-254).  This value determine how many times
        /// the reader will resend an RF "Unselect" tag type command before it indicates failure.
        /// </summary>
        public int UnselectTries
        {
            get
            {
                return GetAttributeInt(BRIConstants.ATTRIBUTE_UNSELTRIES);
            }
            set
            {
                if (value < 1 || value > 254)
                {
                    // Zero is outside the locally checked range, but it is still offered to the
                    // reader. It is only rejected if the reader does not answer OK.
                    if (value == 0)
                    {
                        if (!SetAttributeInt(BRIConstants.ATTRIBUTE_UNSELTRIES, value))
                            throw new System.ArgumentOutOfRangeException("Value for UnselectTries is 1 to 254");
                    }
                    else
                        throw new System.ArgumentOutOfRangeException("Value for UnselectTries is 0 or 1 to 254");
                }
                else
                    SetAttributeInt(BRIConstants.ATTRIBUTE_UNSELTRIES, value);
            }
        }

        /// <summary> Gets or sets the write tries value (range 1- 254).This value determine how many times
        /// the reader will resend an RF "Write" tag type command before it indicates failure.
        /// </summary>
        public int WriteTries
        {
            get
            {
                return GetAttributeInt(BRIConstants.ATTRIBUTE_WRTRIES);
            }
            set
            {
                if (value < 1 || value > 254)
                    throw new System.ArgumentOutOfRangeException("Value for WriteTries is 1 to 254");
                SetAttributeInt(BRIConstants.ATTRIBUTE_WRTRIES, value);
            }
        }

        /// <summary> Gets or sets whether tags that has already been seen during this identification shall or shall not be
        /// reported in each command
        /// </summary>
        public EnableDisable NoTagReport
        {
            get
            {
                // Any reply containing "ON" counts as Enabled. Everything else, including an empty
                // reply, reads as Disabled.
                return GetAttributeOnOff(BRIConstants.ATTRIBUTE_NOTAGRPT);
            }
            set
            {
                SetAttributeOnOff(BRIConstants.ATTRIBUTE_NOTAGRPT, value);
            }
        }

        /// <summary> Gets or sets the reader so that it either sends all commands to the antenna or keep commands in the queue until
        /// there are other activities on the same antenna.
        /// 
        /// </summary>
        /// <returns> Enabled if dense reader mode is enabled. 
        /// </returns>
        public EnableDisable DenseReaderMode
        {
            get
            {
                return GetAttributeOnOff(BRIConstants.ATTRIBUTE_DENSEREADERMODE);
            }
            set
            {
                SetAttributeOnOff(BRIConstants.ATTRIBUTE_DENSEREADERMODE, value);
            }
        }
		
        /// <summary> Gets or sets RFID tag type
        /// </summary>
		public BRIReader.RFIDTagTypes RFIDTagType
		{
			get
			{
				string strRFIDTagType = GetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE);
				BRIReader.RFIDTagTypes result = BRIReader.RFIDTagTypes.None;

                // Tag types are found by substring search in the reply, so each name only needs to
                // appear somewhere in it. Several flags can be set at once.
                if (strRFIDTagType.IndexOf(BRIReader.RFIDTagTypes.EPCC1G2.ToString()) >= 0)
                    result |= BRIReader.RFIDTagTypes.EPCC1G2;
                if (strRFIDTagType.IndexOf(BRIReader.RFIDTagTypes.ICODE119.ToString()) >= 0)
                    result |= BRIReader.RFIDTagTypes.ICODE119;
                if (strRFIDTagType.IndexOf(BRIReader.RFIDTagTypes.ISO6BG1.ToString()) >= 0)
                    result |= BRIReader.RFIDTagTypes.ISO6BG1;
                if (strRFIDTagType.IndexOf(BRIReader.RFIDTagTypes.ISO6BG2.ToString()) >= 0)
                    result |= BRIReader.RFIDTagTypes.ISO6BG2;
                if (strRFIDTagType.IndexOf(BRIReader.RFIDTagTypes.MIXED.ToString()) >= 0)
                    result |= BRIReader.RFIDTagTypes.MIXED;
                if (strRFIDTagType.IndexOf(BRIReader.RFIDTagTypes.UCODE119.ToString()) >= 0)
                    result |= BRIReader.RFIDTagTypes.UCODE119;
                if (strRFIDTagType.IndexOf(BRIReader.RFIDTagTypes.V119.ToString()) >= 0)
                    result |= BRIReader.RFIDTagTypes.V119;

                int ataPos;
                // "ATA" is also the first part of "ATAHALF". This checks that the match ends the
                // string or is followed by a comma, so ATAHALF alone does not also set ATA. Only
                // the first occurrence is examined.
                if ((ataPos = strRFIDTagType.IndexOf(BRIReader.RFIDTagTypes.ATA.ToString())) >= 0)
                {
                    // Check if ATAHALF different than ATA
                    ataPos += BRIReader.RFIDTagTypes.ATA.ToString().Length;
                    if (strRFIDTagType.Length <= ataPos)
                        result |= BRIReader.RFIDTagTypes.ATA;
                    else if (strRFIDTagType[ataPos] == ',')
                        result |= BRIReader.RFIDTagTypes.ATA;
                }
                if (strRFIDTagType.IndexOf(BRIReader.RFIDTagTypes.ATAHALF.ToString()) >= 0)
                    result |= BRIReader.RFIDTagTypes.ATAHALF;
				return result;
			}
			set
			{
				// create a string
				string strTagType = value.ToString();
				SetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE, strTagType);
			}
		}

        /// <summary> Gets the RFID sytem's field separator
        /// </summary>
        public string FieldSeparator
        {
            get
            {
                string fsStr = GetAttribute(BRIConstants.ATTRIBUTE_FIELDSEP);
                // The reader reports the separator in quotes, as SetFIELDSEP writes it. The first
                // and last characters are stripped, so a reply shorter than two characters throws.
                return fsStr.Substring(1, fsStr.Length - 2);
            }
        }
		
		/// <summary> Returns the attribute value if this attribute exist. If not exist an empty string.
		/// 
		/// </summary>
		/// <param name="attributeName">Three letter attribute name.
		/// 
		/// </param>
		/// <returns> Returns the String that hold the attribute value.
		/// 
		/// </returns>
		/// <exception cref=" BasicReaderException"> 
		/// @throws  BRIParserException 
		/// @throws  BasicBRIReaderException 
		/// 
		/// </exception>
		public string GetAttribute(string attributeName)
		{
			// Builds "<ATTRIB command> <name>". Reader and parser exceptions from Execute
			// propagate to the caller.
			var getAttribCmd = new System.Text.StringBuilder(BRIConstants.ATTRIB_COMMAND);
			getAttribCmd.Append(BRIConstants.s_SPACE_CHAR);
			getAttribCmd.Append(attributeName);
			string response = m_Reader.Execute(getAttribCmd.ToString());
			return SupportClassAdv.ToString(Intermec.DataCollection.RFID.BRIParser.GetAttributeValue(SupportClassAdv.ToByteArray(response)));
		}
		
		/// <summary> Returns the attribute value if this attribute exist. If not exist an empty string.
		/// 
		/// </summary>
		/// <param name="attributeName">Three letter attribute name.
		/// 
		/// </param>
		/// <returns> Returns the String that hold the attribute value.
		/// 
		/// </returns>
		/// <exception cref=" BasicReaderException"> 
		/// @throws  BRIParserException 
		/// @throws  BasicBRIReaderException 
		/// 
		/// </exception>
		/// <deprecated> You shouldn't use this method anymore. Use GetAttribute(string) instead.
		/// 
		/// </deprecated>
		[System.Obsolete("You shouldn't use this method anymore. Use GetAttribute(string) instead.")]
		public virtual sbyte[] GetAttribute(sbyte[] attributeName)
		{
			// The lock serialises use of the shared m_bResponseBuffer between the two byte-array
			// overloads of this object.
			lock (this)
			{
				byte[] cmdAttrib = SupportClassAdv.ToByteArray(BRIConstants.ATTRIB_COMMAND);
				// The command is the ATTRIB keyword, then a space, then the name, copied in that
				// order into one exact-size array.
				int len = cmdAttrib.Length + BRIConstants.SPACE_CHAR.Length + attributeName.Length;
				byte[] getAttribcmd = new byte[len];
				
				//copy the data
				len = cmdAttrib.Length;
				System.Array.Copy(cmdAttrib, 0, getAttribcmd, 0, len);
				System.Array.Copy(BRIConstants.SPACE_CHAR, 0, getAttribcmd, len, BRIConstants.SPACE_CHAR.Length);
				len += BRIConstants.SPACE_CHAR.Length;
				System.Array.Copy(SupportClassAdv.ToByteArray(attributeName), 0, getAttribcmd, len, attributeName.Length);
				
				m_Reader.Execute(getAttribcmd, m_bResponseBuffer);
				return SupportClassAdv.ToSByteArray(BRIParser.GetAttributeValue(m_bResponseBuffer));
			}
		}

        /// <summary> Returns the attribute value if this attribute exist. If not exist an empty string.
        /// The result will be returned in the buffer provided.
        /// 
        /// </summary>
        /// <param name="attributeName">Three letter attribute name.
        /// @param attributeValue
        ///
        /// </param>
        /// <returns> Returns the number of bytes that was written into attributeValue. 0 if nothing.
        /// 
        /// </returns>
        /// <deprecated> You shouldn't use this method anymore. Use GetAttribute(string) instead.
        ///  
        /// </deprecated>
        [System.Obsolete("You shouldn't use this method anymore. Use GetAttribute(string) instead.")]
        public virtual int GetAttribute(sbyte[] attributeName, sbyte[] attributeValue)
		{
			lock (this)
			{
				byte[] cmdAttrib = SupportClassAdv.ToByteArray(BRIConstants.ATTRIB_COMMAND);
				int len = cmdAttrib.Length + BRIConstants.SPACE_CHAR.Length + attributeName.Length;
				byte[] getAttribcmd = new byte[len];
				
				//copy the data
				len = cmdAttrib.Length;
				System.Array.Copy(cmdAttrib, 0, getAttribcmd, 0, len);
				System.Array.Copy(BRIConstants.SPACE_CHAR, 0, getAttribcmd, len, BRIConstants.SPACE_CHAR.Length);
				len += BRIConstants.SPACE_CHAR.Length;
				System.Array.Copy(SupportClassAdv.ToByteArray(attributeName), 0, getAttribcmd, len, attributeName.Length);

                m_Reader.Execute(getAttribcmd, m_bResponseBuffer);
                // The parsed value goes through a temporary of the caller's size and is then
                // copied whole into attributeValue. The return value tells how many bytes are
                // meaningful.
                byte[] tmpBuff = new byte[attributeValue.Length];
                int bytesRead = BRIParser.GetAttributeValue(m_bResponseBuffer, tmpBuff);
                System.Buffer.BlockCopy(tmpBuff, 0, attributeValue, 0, tmpBuff.Length);
                return bytesRead;
			}
		}
		
		/// <summary> Returns an attribute from the reader as an int value. If the attribute specified by attributeName can not
        /// be converted to an int value. Default value(-1) will be returned.
        /// 
        /// </summary>
        /// <param name="attributeName">Attribute name.
        /// 
        /// </param>
        /// <returns> The attribute value.
        /// </returns>
        /// <exception cref="BasicReaderException">
		/// @throws  BasicBRIReaderException 
		/// @throws  BRIParserException 
		/// The attributeName)</exception>
        public int GetAttributeInt(string attributeName)
        {
            int result = -1;
            string response = GetAttribute(attributeName);
            // Only the first line of the reply is used. Split never returns null, so the null
            // check below always passes.
            string[] tmpResponse = response.Split(new[] {'\n', '\r'});
            if (tmpResponse != null)
            {
                try
                {
                    // Non-numeric text gives -1, the same value the deprecated getters use for
                    // failure. Only FormatException is caught here, so an out-of-range number
                    // still throws.
                    result = System.Convert.ToInt32(tmpResponse[0]);
                }
                catch (System.FormatException)
                {
                    result = -1;
                }
            }
            return result;
        }
		/// <summary> Returns an attribute from the reader as an int value.
		/// 
		/// </summary>
		/// <param name="attributeName">Attribute name.
        /// @return
        ///
		/// </param>
		/// <exception cref=" BasicReaderException"> 
		/// @throws  BRIParserException 
		/// @throws  BasicBRIReaderException 
		/// If the attribute specified by attributeName can
		/// not be converted to an int value. Default value(-1) will be
		/// returned.
		/// 
		/// </exception>
		/// <deprecated> You shouldn't use this method anymore. Use
		/// GetAttributeInt(string) instead.
		/// 
		/// </deprecated>
		[System.Obsolete("You shouldn't use this method anymore. Use GetAttributeInt(string) instead.")]
		public virtual int GetAttributeInt(sbyte[] attributeName)
		{
			return GetAttributeInt(SupportClassAdv.ToString(attributeName));
		}
		
		/// <summary> Sets an attribute value on the reader.
		/// 
		/// </summary>
		/// <param name="attributeName">Three letter attribute name.
		/// </param>
		/// <param name="attributeValue">String with the value you want to set in the attribute.
		/// 
		/// </param>
		/// <returns> Returns true if the OK response is received from the reader and false if
		/// something else is received.
		/// 
		/// </returns>
		/// <exception cref=" BasicReaderException"> 
		/// @throws  BRIParserException 
		/// @throws  BasicBRIReaderException 
		/// </exception>
		public bool SetAttribute(string attributeName, string attributeValue)
		{
			var setAttribCmd = new System.Text.StringBuilder(BRIConstants.ATTRIB_COMMAND);
			setAttribCmd.Append(BRIConstants.s_SPACE_CHAR);
			setAttribCmd.Append(attributeName);
			setAttribCmd.Append(BRIConstants.s_EQUAL_CHAR);
			setAttribCmd.Append(attributeValue);
			// The return reports only whether the reader answered OK. Transport and parser
			// exceptions propagate.
			return BRIParser.IsOK(m_Reader.Execute(setAttribCmd.ToString()));
		}
		/// <summary> Sets an attribute value on the reader.
		/// 
		/// </summary>
		/// <param name="attributeName">three letter attribute name.
		/// 
		/// </param>
		/// <param name="attributeValue">Integer with the value you want to set in the attribute.
		/// 
		/// </param>
		/// <returns> Returns true if the OK response is received from the reader and
		/// false if something else is received.
		/// </returns>
		/// <exception cref="BasicReaderException">
        /// @throws  BasicBRIReaderException 
        /// @throws  BRIParserException 
        /// The attributeValue)</exception>
        public bool SetAttributeInt(string attributeName, int attributeValue)
        {
            // The number is written in the current culture's integer format.
            return SetAttribute(attributeName, System.Convert.ToString(attributeValue));
        }
		
        private bool SetAttributeOnOff(string AttributeName, EnableDisable _EnableDisable)
        {
            return SetAttribute(AttributeName, ConvertBool2OnOff(_EnableDisable));
        }
		
		private EnableDisable GetAttributeOnOff(string AttributeName)
		{
			var resultStr = GetAttribute(AttributeName);
			if (resultStr.IndexOf("ON") >= 0)
				return EnableDisable.Enabled;
			return EnableDisable.Disabled;
		}

		internal EnableDisable IDReport
		{
			get
			{
                return GetAttributeOnOff(BRIConstants.ATTRIBUTE_IDREPORT);
			}
			set
			{
                SetAttributeOnOff(BRIConstants.ATTRIBUTE_IDREPORT, value);
			}
		}

		internal string ConvertBool2OnOff(bool OnOffVal)
		{
			if (OnOffVal == false)
				return BRIConstants.VALUE_OFF;
			return BRIConstants.VALUE_ON;
		}
		
		internal string ConvertBool2OnOff(EnableDisable _EnabledDisabled)
		{
			if (_EnabledDisabled == EnableDisable.Enabled)
				return BRIConstants.VALUE_ON;
			return BRIConstants.VALUE_OFF;
		}
		
		internal bool SetFIELDSEP(string aSeparator)
		{
			// The value is quoted on the wire, and the FieldSeparator getter strips these quotes
			// again.
			return SetAttribute(BRIConstants.ATTRIBUTE_FIELDSEP, "\"" + aSeparator + "\"");
		}
		
        #region Deprecated stuff
		/// <summary> Sets/Gets the sequence of antennas which are going to be used by the reader when searching.
		/// 
		/// </summary>
		/// <returns> Returns the array. Null if all attributes could not be found.
        /// @return
        ///
		/// </returns>
		/// <deprecated> You shouldn't use this property anymore. Use the AntennaSequence property instead.
		/// 
		/// </deprecated>
		[System.Obsolete("You shouldn't use this property anymore. Use the AntennaSequence property instead.")]
		public int[] ANTS
		{
			get
			{
				int[] result = null;
				try
				{
					// sample string "1,2,2,1"
					var tmpStr = GetAttribute(BRIConstants.ATTRIBUTE_ANTS);
					if (tmpStr != null)
					{
						// Unlike the newer getters, this splits on commas only. A non-numeric
						// token makes the whole result null.
						SupportClassAdv.Tokenizer st = new SupportClassAdv.Tokenizer(tmpStr, BRIConstants.s_COMMA_CHAR);
						int nofVal = st.Count;
						if (nofVal > 0)
						{
							result = new int[nofVal];
							for (int j = 0; j < nofVal; j++)
							{
								try
								{
									result[j] = System.Int32.Parse(st.NextToken());
								}
								catch (System.FormatException)
								{
									result = null;
									break;
								}
							}
						}
					}
				}
				catch (BasicReaderException)
				{
				}
				catch (BRIParserException)
				{
				}

				return result;
			}
			
		}
		
		/// <summary> Sets the antennas which are going to be used by the reader when searching.
		/// 
		/// </summary>
		/// <param name="">aNewSequence the new sequence.
        /// @return
        ///
		/// </param>
		/// <deprecated> You shouldn't use this method anymore. Use the Antennas property instead.
		///  
		/// </deprecated>
		[System.Obsolete("You shouldn't use this method anymore. Use the Antennas property instead.")]
		public bool SetANTS(int[] aNewSequence)
		{
			bool bRet = false;
			// A null or empty sequence returns false without contacting the reader. No range check
			// is made on the values.
			if (aNewSequence == null || aNewSequence.Length == 0)
				return false;
			
			int len = aNewSequence.Length;
			System.Text.StringBuilder strArr = new System.Text.StringBuilder();
			
			for (int j = 0; j < len; j++)
			{
				strArr.Append(aNewSequence[j]);
				if (j != (len - 1))
					strArr.Append(BRIConstants.s_COMMA_CHAR);
			}
			try
			{
				bRet = SetAttribute(BRIConstants.ATTRIBUTE_ANTS, strArr.ToString());
			}
			catch (BasicReaderException)
			{
				bRet = false;
			}
			return bRet;
		}
		
		/// <summary> Sets the if antenna tries which the reader are going to use when it repeat a command.
		/// 
		/// </summary>
		/// <param name="">aNewValue the new antenna tries value.
        /// @return
        ///
		/// </param>
		/// <deprecated> You shouldn't use this method anymore. Use the AntennaTries property instead.
		/// 
		/// </deprecated>
		[System.Obsolete("You shouldn't use this method anymore. Use the AntennaTries property instead.")]
		public bool SetANTTRIES(int aNewValue)
		{
			bool bRet = false;
			try
			{
				// No range check is made here, unlike AntennaTries. The reader's answer decides.
				bRet = SetAttributeInt(BRIConstants.ATTRIBUTE_ANTTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{
			}
			return bRet;
		}
		
		/// <summary> Sets the if identify tries which the reader are going to
		/// use when it repeat a identify command.
		/// 
		/// </summary>
		/// <param name="">aNewValue the new identify tries value.
		/// </param>
        /// <returns>
        /// @return
        /// </returns>
		/// <deprecated> You shouldn't use this method anymore. Use the IdentifyTries property instead.
		/// 
		/// </deprecated>
		[System.Obsolete("You shouldn't use this method anymore. Use the IdentifyTries property instead.")]
		public bool SetIDTRIES(int aNewValue)
		{
			bool bRet = false;
			try
			{
				bRet = SetAttributeInt(BRIConstants.ATTRIBUTE_IDTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{
			}
			return bRet;
		}
		
		/// <summary> Sets the if initialization tries which the reader are
		/// going to use when it repeat a initialization command.
		/// 
		/// </summary>
		/// <param name="">aNewValue the new initialization tries value.
		/// </param>
        /// <returns>
        /// @return
        /// </returns>
		/// <deprecated> You shouldn't use this method anymore. Use the InitializationTries property instead.
		/// 
		/// </deprecated>
		[System.Obsolete("You shouldn't use this method anymore. Use the InitializationTries property instead.")]
		public bool SetINITTRIES(int aNewValue)
		{
			bool bRet = false;
			try
			{
				bRet = SetAttributeInt(BRIConstants.ATTRIBUTE_INITTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{
			}
			return bRet;
		}

        /// <summary> Gets or sets the antenna tries value (range 1-254). This value determine how many times the reader
        /// will resend any outstanding RF command for the antennas in this reader before indicating an
        /// error.
        /// 
        /// </summary>
        /// <returns> The antenna tries value.
        /// </returns>
        /// <deprecated> You shouldn't use this property anymore. Use the AntennaTries property instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this property anymore. Use the AntennaTries property instead.")]
		public int ANTTRIES
		{
			get
			{
				// -1 is returned both for reader or parser failures and for a non-numeric reply.
				int result = - 1;
				try
				{
					result = GetAttributeInt(BRIConstants.ATTRIBUTE_ANTTRIES);
				}
				catch (BasicReaderException)
				{
				}
				catch (BRIParserException)
				{
				}

				return result;
			}

		}
		
		/// <summary> Gets or sets the identify tries value (range 1-254). This value determine how many times the reader
        /// will resend any RF identification command in op mode 1 before it indicates failure.
        /// </summary>
        /// <returns> 
        /// @return The identify tries value.
        /// 
        /// </returns>
        /// <deprecated> You shouldn't use this property anymore. Use the IdentifyTries property instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this property anymore. Use the IdentifyTries property instead.")]
		public int IDTRIES
		{
			get
			{
				int result = - 1;
				try
				{
					result = GetAttributeInt(BRIConstants.ATTRIBUTE_IDTRIES);
				}
				catch (BasicReaderException)
				{
				}
				catch (BRIParserException)
				{
				}
				return result;
			}
		}

        /// <summary> Gets or sets the initialization tries value (range 1-254). This value determine how
        /// many times the reader will resend any outstanding RF initialization command.
        /// </summary>
        /// <returns> The initialization attribute value.
        /// 
        /// </returns>
        /// <deprecated> You shouldn't use this property anymore. Use the InitializationTries property instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this property anymore. Use the InitializationTries property instead.")]
		public int INITTRIES
		{
			get
			{
				int result = - 1;
				try
				{
					result = GetAttributeInt(BRIConstants.ATTRIBUTE_INITTRIES);
				}
				catch (BasicReaderException)
				{
				}
				catch (BRIParserException)
				{
				}
				return result;
			}
		}

        /// <summary> Gets or sets the lock tries value (range 1-254). This value determine how many times
        /// the reader will resend an RF "Lock" tag type command before it indicates
        /// failure.
        /// </summary>
        /// <returns> The lock tries value.
        /// 
        /// </returns>
        /// <deprecated> You shouldn't use this property anymore. Use the LockTries property instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this property anymore. Use the LockTries property instead.")]
		public int LOCKTRIES
		{
			get
			{
				int result = - 1;
				try
				{
					result = GetAttributeInt(BRIConstants.ATTRIBUTE_LOCKTRIES);
				}
				catch (BasicReaderException)
				{
				}
				catch (BRIParserException)
				{
				}
				return result;
			}
		}

        /// <summary> Sets the lock tries value (range 1-254).This value determine how
        /// many times the reader will resend an RF "Lock" tag type command before it indicates
        /// failure. </summary>
        /// <param name="aNewValue"> </param>
        /// <returns> result </returns>
        /// <deprecated> You shouldn't use this method anymore. Use the LockTries property instead.
        ///  </deprecated>
        [System.Obsolete("You shouldn't use this method anymore. Use the LockTries property instead.")]
		public bool SetLOCKTRIES(int aNewValue)
		{
			bool bRet = false;
			try
			{
				bRet = SetAttributeInt(BRIConstants.ATTRIBUTE_LOCKTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{
			}
			return bRet;
		}

        /// <summary> Sets the read tries value (range 1-254). This value will determine how many times the reader will resend an RF
        /// "Read" tag type command before it indicates failure.
        /// </summary>
        /// <param name="aNewValue"> New value in the range 1-254 </param>
        /// <returns> True if command was accepted, false if another exception occurs.
        /// </returns>
        /// <deprecated> You shouldn't use this method anymore. Use the ReadTries property instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this method anymore. Use the ReadTries property instead.")]
		public bool SetRDTRIES(int aNewValue)
		{
			bool bRet = false;
			try
			{
				bRet = SetAttributeInt(BRIConstants.ATTRIBUTE_RDTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{
			}
			return bRet;
		}

        /// <summary> Gets the read tries value (range 1-254). This value will determine how many times the reader will resend an RF
        /// "Read" tag type command before it indicates failure.
        /// </summary>
        /// <returns> A value in the range 1-254 or -1 if failed.
        /// </returns>
        /// <deprecated> You shouldn't use this property anymore. Use the ReadTries property instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this property anymore. Use the ReadTries property instead.")]
		public int RDTRIES
		{
			get
			{
				int result = - 1;
				try
				{
					result = GetAttributeInt(BRIConstants.ATTRIBUTE_RDTRIES);
				}
				catch (BasicReaderException)
				{
				}
				catch (BRIParserException)
				{
				}
				return result;
			}
		}

        /// <summary> Gets the select tries value (range 1-254).This value determine how
        /// many times the reader will resend an RF "Select" tag type command before it indicates
        /// failure.
        /// </summary>
        /// <returns> A value in the range 1-254 or -1 if failed.
        /// </returns>
        /// <deprecated> You shouldn't use this property anymore. Use the SelectTries property instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this property anymore. Use the SelectTries property instead.")]
		public int SELTRIES
		{
			get
			{
				int result = - 1;
				try
				{
					result = GetAttributeInt(BRIConstants.ATTRIBUTE_SELTRIES);
				}
				catch (BasicReaderException)
				{
				}
				catch (BRIParserException)
				{
				}
				return result;
			}
		}

        /// <summary> Sets the select tries value (range 1-254).This value determine how
        /// many times the reader will resend an RF "Select" tag type command before it indicates
        /// failure.
        /// </summary>
        /// <param name="aNewValue"> New value in the range 1-254 </param>
        /// <returns> True if command was accepted, false if another exception occurs.
        /// </returns>
        /// <deprecated> You shouldn't use this method anymore. Use the SelectTries property instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this method anymore. Use the SelectTries property instead.")]
		public bool SetSELTRIES(int aNewValue)
		{
			bool bRet = false;
			try
			{
				bRet = SetAttributeInt(BRIConstants.ATTRIBUTE_SELTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{
			}
			return bRet;
		}

        /// <summary> Gets the unselect tries value (range 0-254).This value determine how
        /// many times the reader will resend an RF "Unselect" tag type command before it indicates
        /// failure.
        /// </summary>
        /// <returns> A value in the range 0-254 or -1 if failed.
        /// </returns>
        /// <deprecated> You shouldn't use this property anymore. Use the UnselectTries property instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this property anymore. Use the UnselectTries property instead.")]
		public int UNSELTRIES
		{
			get
			{
				int result = - 1;
				try
				{
					result = GetAttributeInt(BRIConstants.ATTRIBUTE_UNSELTRIES);
				}
				catch (BasicReaderException)
				{
				}
				catch (BRIParserException)
				{
				}
				return result;
			}

		}

        /// <summary> Sets the unselect tries value (range 0-254).This value determine how
        /// many times the reader will resend an RF "Unselect" tag type command before it indicates
        /// failure.
        /// </summary>
        /// <param name="aNewValue"> New value in the range 0-254 </param>
        /// <returns> True if command was accepted, false if another exception occurs.
        /// </returns>
        /// <deprecated> You shouldn't use this method anymore. Use the UnselectTries property instead.</deprecated>
        [System.Obsolete("You shouldn't use this method anymore. Use the UnselectTries property instead.")]
		public bool SetUNSELTRIES(int aNewValue)
		{
			bool bRet = false;
			try
			{
				// Zero is passed straight to the reader, just like any other value.
				bRet = SetAttributeInt(BRIConstants.ATTRIBUTE_UNSELTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{
			}
			return bRet;
		}

        /// <summary> Sets the write tries value (range 1-254).This value determines how
        /// many times the reader will resend an RF "Write" tag type command before it indicates
        /// failure.
        /// </summary>
        /// <param name="aNewValue"> New value in the range 1-254 </param>
        /// <returns> True if command was accepted, false if another exception occurs.
        /// </returns>
        /// <deprecated> You shouldn't use this method anymore. Use the WriteTries property instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this method anymore. Use the WriteTries property instead.")]
		public bool SetWRTRIES(int aNewValue)
		{
			bool bRet = false;
			try
			{
				bRet = SetAttributeInt(BRIConstants.ATTRIBUTE_WRTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{
			}
			return bRet;
		}

        /// <summary> Gets the write tries value (range 1-254).This value determine how
        /// many times the reader will resend an RF "Write" tag type command before it indicates
        /// failure.
        /// </summary>
        /// <returns> A value in the range 0-254 or -1 if failed.
        /// </returns>
        /// <deprecated> You shouldn't use this property anymore. Use the WriteTries property instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this property anymore. Use the WriteTries property instead.")]
		public int WRTRIES
		{
			get
			{
				int result = - 1;
				try
				{
					result = GetAttributeInt(BRIConstants.ATTRIBUTE_WRTRIES);
				}
				catch (BasicReaderException)
				{
				}
				catch (BRIParserException)
				{
				}
				return result;
			}
		}

		/// <summary> Sets the RFID tag type.
		///  
		/// </summary>
		/// <param name="aNewValue">the new tag type(GENERIC,G1,G2,ICODE119,V119,EPCC1G2,MIXED).
        /// @return
        ///
		/// </param>
		/// <deprecated> You shouldn't use this method anymore. Use the RFIDTagType property instead.
		/// 
		/// </deprecated>
		[System.Obsolete("You shouldn't use this method anymore. Use the RFIDTagType property instead.")]
		public bool SetTAGTYPE(string aNewValue)
		{
			bool bRet = false;
			try
			{
				bRet = SetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE, aNewValue);
			}
			catch (BasicReaderException)
			{
			}
			return bRet;
		}

        /// <summary> Sets the widh RFID tag type on the reader.
        /// </summary>
        /// <param name="aTagTypeMask"/>
        /// <returns>True if the tag type was set.</returns>
        /// <deprecated> You shouldn't use this method anymore. Use the RFIDTagType property instead.</deprecated>
        [System.Obsolete("You shouldn't use this method anymore. Use the RFIDTagType property instead.")]
		public bool SetTagTypes(int aTagTypeMask)
		{
			BRIReader.RFIDTagTypes aTagTypes = BRIReader.RFIDTagTypes.None;
			// When the MIXED bit is set, the G1, G2 and V119 bits are ignored, since the reader's
			// MIXED type stands for them. ICODE119 and EPC Class 1 Gen 2 bits are added either
			// way.
			if ((aTagTypeMask & TagTypeMask.MIXED) != 0)
				aTagTypes |= BRIReader.RFIDTagTypes.MIXED;
			else
			{
				if ((aTagTypeMask & TagTypeMask.ISO6B_G1) != 0)
					aTagTypes |= BRIReader.RFIDTagTypes.ISO6BG1;
				if ((aTagTypeMask & TagTypeMask.ISO6B_G2) != 0)
					aTagTypes |= BRIReader.RFIDTagTypes.ISO6BG2;
				if ((aTagTypeMask & TagTypeMask.V119) != 0)
					aTagTypes |= BRIReader.RFIDTagTypes.V119;
			}
			if ((aTagTypeMask & TagTypeMask.ICODE119) != 0)
				aTagTypes |= BRIReader.RFIDTagTypes.ICODE119;
			if ((aTagTypeMask & TagTypeMask.EPC_CLASS1_G2) != 0)
				aTagTypes |= BRIReader.RFIDTagTypes.EPCC1G2;

            try
            {
                // The setter's result is not checked. True means only that no exception was
                // thrown, not that the reader answered OK.
                RFIDTagType = aTagTypes;
                return true;
            }
            catch
            {
                return false;
            }
		}

        /// <summary> Gets the RFID tag type attribute from the reader.
        /// 
        /// </summary>
        /// <returns> Returns the tag type attribute(GENERIC,G1,G2,ICODE119,V119,EPCC1G2,MIXED). If the
        /// attribute TAGTYPE could not be found an empty string is returned.
        /// 
        /// </returns>
        /// <deprecated> You shouldn't use this property anymore. Use the RFIDTagType property instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this property anymore. Use the RFIDTagType property instead.")]
		public string TAGTYPE
		{
			get
			{
				string result = "";
				try
				{
					result = GetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE);
				}
				catch (BasicReaderException)
				{
				}
				catch (BRIParserException)
				{
				}
				catch (System.SystemException)
				{
				}
				return result;
			}
		}

        /// <summary> Gets the widh RFID tag type on the reader.
        /// 
        /// </summary>
        /// <returns> Returns the mask indicating the current tag types. You can check the result by doing an
        /// AND(&amp;) on the returned value with the tag type masks defined in the
        /// ReaderAttributes.TagTypeMask class.
        /// 
        /// </returns>
        /// <deprecated> You shouldn't use this property anymore. Use the RFIDTagType property instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this property anymore. Use the RFIDTagType property instead.")]
		public int TagTypes
		{
			get
			{
				BRIReader.RFIDTagTypes tagTypes = RFIDTagType;

				int tagTypesStrIdx = 0;

                if ((tagTypes & BRIReader.RFIDTagTypes.ISO6BG1) > 0)
					tagTypesStrIdx |= TagTypeMask.ISO6B_G1;
                if ((tagTypes & BRIReader.RFIDTagTypes.ISO6BG2) > 0)
					tagTypesStrIdx |= TagTypeMask.ISO6B_G2;
                if ((tagTypes & BRIReader.RFIDTagTypes.V119) > 0)
					tagTypesStrIdx |= TagTypeMask.V119;
                if ((tagTypes & BRIReader.RFIDTagTypes.ICODE119) > 0)
					tagTypesStrIdx |= TagTypeMask.ICODE119;
                // MIXED is reported together with the G1, G2 and V119 bits, so masks tested
                // against any of those still match. This mirrors SetTagTypes, which folds those
                // bits into MIXED.
                if ((tagTypes & BRIReader.RFIDTagTypes.MIXED) > 0)
				{
					tagTypesStrIdx |= TagTypeMask.MIXED;
					tagTypesStrIdx |= TagTypeMask.ISO6B_G1;
					tagTypesStrIdx |= TagTypeMask.ISO6B_G2;
					tagTypesStrIdx |= TagTypeMask.V119;
				}
                if ((tagTypes & BRIReader.RFIDTagTypes.EPCC1G2) > 0)
					tagTypesStrIdx |= TagTypeMask.EPC_CLASS1_G2;

				return tagTypesStrIdx;
			}
		}

		/// <summary> Sets an attribute value on the reader.
		/// 
		/// </summary>
		/// <param name="attributeName">Three letter attribute name.
		/// </param>
		/// <param name="attributeValue">Integer with the value you want to set in the attribute.
		/// 
		/// </param>
		/// <returns> Returns true if the OK response is received from the reader and
		/// false if something else is received.
		/// </returns>
		/// <exception cref="BasicReaderException">
		/// </exception>
		/// <deprecated> You shouldn't use this method anymore. Use SetAttributeInt(string,int) instead.
        /// </deprecated>
        [System.Obsolete("You shouldn't use this method anymore. Use SetAttributeInt(string,int) instead.")]
        public virtual bool SetAttributeInt(sbyte[] attributeName, int attributeValue)
		{
            return SetAttribute(SupportClassAdv.ToString(attributeName), attributeValue.ToString());
		}
		
		/// <summary> Sets an attribute value on the reader.
		/// 
		/// </summary>
		/// <param name="attributeName">Three letter attribute name.
		/// </param>
		/// <param name="attributeValue">Integer with the value you want to set in the attribute.
		/// 
		/// </param>
		/// <returns> Returns true if the OK response is received from the reader and
		/// false if something else is received.
		/// </returns>
		/// <exception cref="BasicReaderException">
		/// </exception>
		/// <deprecated> You shouldn't use this method anymore. Use SetAttributeInt(string,int) instead.
		/// 
		/// </deprecated>
		[System.Obsolete("You shouldn't use this method anymore. Use SetAttributeInt(string,int) instead.")]
		private bool SetAttributeInt(byte[] attributeName, int attributeValue)
		{
            return SetAttribute(SupportClassAdv.ToString(attributeName), attributeValue.ToString());
		}
		
		/// <summary> Sets an attribute value on the reader.
		/// 
		/// </summary>
		/// <param name="attributeName">Three letter attribute name.
		/// </param>
		/// <param name="attributeValue">Byte array witch the value to set in the attribute
		/// 
		/// </param>
        /// <returns>result If OK was received.
        /// </returns>
        /// <deprecated> You shouldn't use this method anymore, Use SetAttribute(string,string) instead.
        ///  
        /// </deprecated>
        [System.Obsolete("You shouldn't use this method anymore, Use SetAttribute(string,string) instead.")]
		public bool SetAttribute(byte[] attributeName, byte[] attributeValue)
		{
			var setAttribCmd = new System.Text.StringBuilder(BRIConstants.ATTRIB_COMMAND);
			setAttribCmd.Append(BRIConstants.s_SPACE_CHAR);
			setAttribCmd.Append(SupportClassAdv.ToString(attributeName));
			setAttribCmd.Append(BRIConstants.s_EQUAL_CHAR);
			setAttribCmd.Append(SupportClassAdv.ToString(attributeValue));
			return BRIParser.IsOK(m_Reader.Execute(setAttribCmd.ToString()));
		}
		
		/// <summary> Sets an attribute value on the reader.
		/// 
		/// </summary>
		/// <param name="attributeName">Three letter attribute name.
		/// </param>
		/// <param name="attributeValue">String with the value you want to set in the attribute.
		/// 
		/// </param>
        /// <returns>result
        /// Returns true if the OK response is received from the reader and
		/// false if something else is received.
		/// </returns>
		/// <exception cref="BasicReaderException">
		/// @throws  BRIParserException 
		/// @throws  BasicBRIReaderException 
		/// </exception>
		/// <deprecated> You shouldn't use this method anymore, Use SetAttribute(string,string) instead.
		/// 
		/// </deprecated>
		[System.Obsolete("You shouldn't use this method anymore, Use SetAttribute(string,string) instead.")]
        public virtual bool SetAttribute(sbyte[] attributeName, sbyte[] attributeValue)
		{
			return SetAttribute(SupportClassAdv.ToString(attributeName), SupportClassAdv.ToString(attributeValue));
		}

        /// <summary> Class tp identify tag type masks.</summary>
        /// <deprecated> You shouldn't use this class anymore. Use the RFIDTagType property instead.</deprecated>
        [System.Obsolete("You shouldn't use this class anymore. Use the RFIDTagType property instead.")]
        public class TagTypeMask
        {
            /// <summary>
            /// These are single-bit values, so they can be combined with OR and tested with AND.
            /// </summary>
            public const int ISO6B_G1 = 1;
            public const int ISO6B_G2 = 2;
            public const int ISO6C = 4;
            public const int ICODE119 = 8;
            public const int EPC_CLASS1_G2 = 16;
            public const int MIXED = 32;
            public const int V119 = 64;
        }
        #endregion
		
		/// <summary>Used to separate the transmit and receive antenna on
		/// bistatic antennas
		/// </summary>
		private static readonly string BISTATIC_ANT_SEPARATOR = ":";

		/// <summary> Class tp identify antenna pairs</summary>
		public class AntennaPair
		{
			/// <summary> The transmitting antenna id
			/// </summary>
			public int TransmitID;
			
			/// <summary> The receving antenna id</summary>
			public int ReceiveID;

            internal AntennaPair()
			{
			}
			
			/// <summary>
			/// No range check is made here. The AntennaSequence setter checks both IDs against 1 to
			/// 4.
			/// </summary>
			public AntennaPair(int aTransmitID, int aReceiveID)
			{
				this.TransmitID = aTransmitID;
 				this.ReceiveID = aReceiveID;
			}
			
			public override string ToString()
			{
				// Equal IDs are written as one number, the form the getter reads as a shared
				// antenna. Unequal IDs give "t:r", for example 1 and 3 give "1:3".
				if (TransmitID == ReceiveID)
					return TransmitID.ToString();
				return TransmitID + BISTATIC_ANT_SEPARATOR + ReceiveID;
			}
		}

        /// <summary> Enabled/disabled state of a reader attribute</summary>
        public enum EnableDisable
        {
            /// <summary>
            /// There is no zero member, so a default-initialised value is neither Enabled nor
            /// Disabled. ConvertBool2OnOff maps anything but Enabled to off.
            /// </summary>
            Enabled = 1,
            Disabled = 2
        }
	}
}
