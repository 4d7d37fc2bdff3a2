using System;
namespace Intermec.DataCollection.RFID
{
	
	/// <summary>This class is used to get/set attributes of an RFID reader.</summary>
	/// <remarks>This class allows the user to get and set attributes of an RFID reader
	/// 	<p>
	/// The ReaderAttributes object is obtained by calling a reader's GetAttributes() method. 
	/// </p>
	/// </remarks>
	/// <since>1.0</since>
	public class ReaderAttributes
	{
		#region Public Constants
		/// <summary>
		/// Tag Type MIXED identifier.
		/// Use BRIReader.RFIDTagTypes.MIXED instead.
		/// </summary>
		[Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.MIXED instead.")]
		public const string TAG_TYPE_MIXED = "MIXED";
		/// <summary>
		/// Tag Type G1 identifier. 
		/// Use BRIReader.RFIDTagTypes.ISO6BG1 instead.
		/// </summary>
		[Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.ISO6BG1 instead.")]
		public const string TAG_TYPE_G1 = "G1";
		/// <summary>
		/// Tag Type G2 identifier. 
		/// Use BRIReader.RFIDTagTypes.ISO6BG2 instead.
		/// </summary>
		[Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.ISO6BG2 instead.")]
		public const string TAG_TYPE_G2 = "G2";
		/// <summary>
		/// Tag Type V identifier. 
		/// Use BRIReader.RFIDTagTypes.V119 instead.
		/// </summary>
		[Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.V119 instead.")]
		public const string TAG_TYPE_V119 = "V119";
		/// <summary>
		/// Tag Type ISO6C identifier. 
		/// ISO6C will be handled like EPCC1G2. Use BRIReader.RFIDTagTypes.EPCC1G2 instead.
		/// </summary>
		[Obsolete("You shouldn't use this member anymore.")]
		public const string TAG_TYPE_ISO6C = "ISO6C";
		/// <summary>
		/// Tag Type EPCC1G2 identifier. 
		/// Use BRIReader.RFIDTagTypes.EPCC1G2 instead.
		/// </summary>
		[Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.EPCC1G2 instead.")]
		public const string TAG_TYPE_EPCC1G2 = "EPCC1G2";
		/// <summary>
		/// Tag Type ICODE119 identifier. 
		/// Use BRIReader.RFIDTagTypes.ICODE119 instead.
		/// </summary>
		[Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.ICODE119 instead.")]
		public const string TAG_TYPE_ICODE119 = "ICODE119";
		/// <summary>
		/// Tag Type UCODE119 identifier. 
		/// Use BRIReader.RFIDTagTypes.UCODE119 instead.
		/// </summary>
		[Obsolete("You shouldn't use this member anymore. Use BRIReader.RFIDTagTypes.UCODE119 instead.")]
		public const string TAG_TYPE_UCODE119 = "UCODE119";
		#endregion
		#region Constructors and Destructors
		/// <summary>
		/// Create a new object with the specified reader associated to it.
		/// </summary>
		/// <param name="aReader">The reader to associate with this object.</param>
		[Obsolete("You shouldn't use this constructor anymore.")]
		public ReaderAttributes(BasicBRIReader aReader):this(aReader, 1.0) { ;}
		#endregion
		#region Fields
		/// <summary>
		/// The reader associated with this attribute object.
		/// </summary>
		private IBasicRFIDReader m_Reader;
		/// <summary>
		/// Reusable byte array for responses.
		/// </summary>
		private byte[] m_bResponseBuffer;
		private int[] m_iMaxFieldStrengthDBValues = null;
		private static readonly string STR_DB = "DB";
		private static readonly int DEFAULT_MAX_FIELDSTRENGTH_DB = 30;
		private static readonly int DEFAULT_MIN_FIELDSTRENGTH_DB = 15;
		#endregion

		private double BRIversion = 1.0;
		/// <summary>
		/// The version decides whether FieldStrengthDB writes percents (below 2) or "DB"-suffixed
		/// values (2 and above). The public legacy constructor fixes it at 1.0.
		/// </summary>
		internal ReaderAttributes(BasicBRIReader aReader, double _BRIversion)
		{
			if (aReader == null)
			{
				throw new NullReferenceException("Invalid attempt to create a ReaderAttributes object using a null BasicBRIReader argument.");
			}
			m_Reader = aReader;
			BRIversion = _BRIversion;
			// The 512-byte buffer is shared by the legacy byte-array GetAttribute overloads, which
			// serialise on this object.
			m_bResponseBuffer = new byte[512];
		}

		/// <summary>
		/// Specifies the array of antennas the Sport reader will use to detect tags.
		/// Use AntennaSequence instead
		/// </summary>
		/// <returns> An array of Antenna IDs</returns>
		/// <seealso cref="AntennaSequence" />
		[Obsolete("You shouldn't use this property anymore. Use AntennaSequence instead.")]
		public int[] Antennas
		{
			get
			{
				var st = GetAttribute(BRIConstants.ATTRIBUTE_ANTS);
				// Any empty or non-numeric item, including a "t:r" pair, makes the whole result
				// null. Values are not range-checked when read.
				string[] items = st.Split(new char[] { ',', '\n', '\r' });
				System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

				bool IsOK = true;

				for (int i = 0; i < items.Length; i++)
				{
					try
					{
						if (items[i].Length > 0)
						{
							arrayList.Add(System.Convert.ToInt32(items[i]));
						}
						else
						{
							IsOK = false;
							break;
						}
					}
					catch
					{
						IsOK = false;
						break;
					}

				}
				if (!IsOK)
				{
					return null;
				}
				else
				{
					return (int[])arrayList.ToArray(typeof(int));
				}
			}
			set
			{
				string strValues = "";

				// Between 1 and 8 antennas are allowed, each numbered 1 to 4, and they are written
				// as a comma-separated list.
				if (value.Length < 1 || value.Length > 8)
				{
					throw new ArgumentException("This property takes minimal 1 value or maximal 8 values");
				}
				int i=0;
				for (;i<value.Length;i++)
				{
					if (value[i] < 1 || value[i] > 4)
					{
						throw new System.ArgumentOutOfRangeException("value range is 1 - 4");
					}
				}
				for (i=0; i<value.Length-1; i++)
				{
					strValues += value[i].ToString()+",";
				}
				strValues += value[i].ToString();

				SetAttribute(BRIConstants.ATTRIBUTE_ANTS, strValues);
			}
		}


		public class AntennaPair
		{
			public int TransmitID;
			public int ReceiveID;
		
			internal AntennaPair()
			{
			}
			public AntennaPair(int aTransmitID, int aReceiveID)
			{
				TransmitID = aTransmitID;
				ReceiveID = aReceiveID;
			}
			public override string ToString()
			{
				// Equal IDs are written as a single number, so a pair such as (2,2) is sent as "2"
				// and (1,3) as "1:3". This matches the format the AntennaSequence getter parses.
				if (TransmitID == ReceiveID)
				{
					return TransmitID.ToString();
				}
				else
				{
					return TransmitID.ToString() + ANT_SEPARATOR + ReceiveID.ToString();
				}
			}
		}
		static string ANT_SEPARATOR = ":";
		static string ATTRIB_VAL_SEPARATOR = ",";

		/// <summary>
		/// Specifies the array of antennas the Sport reader will use to detect tags.
		/// </summary>
		/// <returns> An array of AntennaPairIDs</returns>
		/// <seealso cref="AntennaSequence" />
		public AntennaPair[] AntennaSequence
		{
			get
			{
				bool IsOK = true;
				AntennaPair[] result = null;

				string st = GetAttribute(BRIConstants.ATTRIBUTE_ANTS);
				// An item of the form "t:r" becomes a pair with separate transmit and receive
				// antennas. A single number sets both IDs. Any empty, non-numeric or non-positive
				// item makes the whole result null.
				string[] items = st.Split(new char[] { ',', '\n', '\r' });
				// Split always returns at least one element, so this branch is always taken. An
				// empty reply produces one empty item and so a null result.
				if (items.Length > 0)
				{
					result = new AntennaPair[items.Length];
					for (int i = 0; IsOK && i < items.Length; i++)
					{
						result[i] = new AntennaPair();
						string item = items[i];
						try
						{
							if (item.Length > 0)
							{
								string[] subItems = item.Split(new char[] {':'});
								int val, ind;

								if (subItems.Length > 1)
								{							
									ind = 0;
									val = System.Convert.ToInt32(subItems[ind]);
									if (val > 0)
									{
										result[i].TransmitID = val;
									}
									else
									{
										IsOK = false;
										break;
									}

									ind = 1;
									val = System.Convert.ToInt32(subItems[ind]);
									if (val > 0)
									{
										result[i].ReceiveID = val;
									}
									else
									{
										IsOK = false;
										break;
									}
								}
								else
								{							
									val = System.Convert.ToInt32(item);
									if (val > 0)
									{
										result[i].ReceiveID = result[i].TransmitID = val;
									}
									else
									{
										IsOK = false;
										break;
									}
								}
							}
							else
							{
								IsOK = false;
								break;
							}
						}
						catch
						{
							IsOK = false;
							break;
						}

					}
				}

				if (!IsOK)
				{
					return null;
				}
				else
				{
					return result;
				}
			}
			set
			{
				System.Text.StringBuilder strValues = new System.Text.StringBuilder();

				// Between 1 and 8 pairs are allowed, and each ID must be in 1 to 4. A pair whose
				// IDs are equal is written as a single number through AntennaPair.ToString.
				if (value.Length < 1 || value.Length > 8)
				{
					throw new ArgumentException("This property takes minimal 1 value or maximal 8 values");
				}
				for (int i = 0; i < value.Length; i++)
				{
					if (value[i].TransmitID < 1 || value[i].TransmitID > 4)
					{
						throw new System.ArgumentOutOfRangeException("TransmitID value range is 1 - 4");
					}
					if (value[i].ReceiveID < 1 || value[i].ReceiveID > 4)
					{
						throw new System.ArgumentOutOfRangeException("ReceiveID value range is 1 - 4");
					}
					if (i > 0) 
					{
						strValues.Append(ATTRIB_VAL_SEPARATOR);
					}
					strValues.Append(value[i].ToString());
				}

				SetAttribute(BRIConstants.ATTRIBUTE_ANTS, strValues.ToString());
			}
		}

		private int ConvertFieldStrengthDBToPercent(int aDBValue, int aMaxDBValue)
		{
			// Maps a decibel value to percent at 5 percent per dB below the given maximum, floored
			// at 0. With max 30: 30 dB gives 100, 25 dB gives 75, and anything at or below 10 dB
			// gives 0.
			int result = 100 - (((aMaxDBValue - aDBValue) * 5));
			if (result < 0) 
			{
				result = 0;
			}
			return result;
		}
		private int ConvertFieldStrengthPercentToDB(int aPercentValue, int aMaxDBValue, int aMinDBValue)
		{
			// Inverse of the percent mapping, using integer division, so percents that are not a
			// multiple of 5 round toward the maximum. With max 30: 100 gives 30, 75 gives 25, 73
			// gives 30 - 27/5 = 25. The result is clamped up to aMinDBValue, so 0 percent with min
			// 15 gives 15, not 10.
			int result = aMaxDBValue - ((100-aPercentValue) / 5);
			if (result < aMinDBValue) 
			{
				result = aMinDBValue;
			}
			return result;
		}
		private int[] ConvertCAPFieldStrengthStringToArray(string aFieldStrengthStr)
		{
			int val;
			bool IsOK = true;

			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			// Only the text before the success marker is parsed. An index of 0 counts as failure
			// too, because that means there is no value text ahead of the marker.
			int ind = aFieldStrengthStr.IndexOf(SupportClassAdv.ToString(BRIConstants.BRI_COMMAND_SUCCESS));
			if (ind > 0)
			{
				string st = aFieldStrengthStr.Substring(0, ind);
				// Each non-empty line must contain "DB" after at least one leading character, and
				// the digits before it are parsed. One bad line makes the whole result null rather
				// than a partial array.
				string[] items = st.Split(new char[] { '\r', '\n' });
				int len = items.Length;
				if (len > 0)
				{
					for (int i = 0; i < len; i++)
					{
						if (items[i].Length > 0)
						{
							ind = items[i].IndexOf(STR_DB);
							if (ind > 0)
							{
								try 
								{
									val = Int32.Parse(items[i].Substring(0, ind));
									arrayList.Add(val);
								}
								catch (Exception)
								{
										IsOK = false;
										break;
								}
							} 
							else 
							{
								IsOK = false;
								break;
							}
						}
					}
				} 
				else
				{
					IsOK = false;
				}
			}
			else
			{
				IsOK = false;
			}
			if (!IsOK)
			{
				return null;
			}
			else
			{
				return (int[])arrayList.ToArray(typeof(int));
			}
		}

		public int[] MaxFieldStrengthDB
		{
			get
			{
				int[] result = null;
				try 
				{
					// Reader exceptions are swallowed, so callers get null both when the command
					// fails and when its reply cannot be parsed.
					string strMaxDBValues = m_Reader.Execute("CAP FIELDSTRENGTH MAX");
					result = ConvertCAPFieldStrengthStringToArray(strMaxDBValues);
				}
				catch(BasicReaderException)
				{
				}
				return result;
			}
		}
		public int[] MinFieldStrengthDB
		{
			get
			{
				int[] result = null;
				try 
				{
					string strMinDBValues = m_Reader.Execute("CAP FIELDSTRENGTH MIN");
					result = ConvertCAPFieldStrengthStringToArray(strMinDBValues);
				}
				catch(BasicReaderException)
				{
				}
				return result;
			}
		}

																	 
		/// <summary>
		/// Specifies the array of Field strengths the Sport reader will use to detect "Listen" RFID tags.
		/// </summary>
		/// <returns> An array of integers.</returns>
		public int[] FieldStrength
		{
			get
			{
				int val;
				// The per-antenna maxima are fetched once and cached. If the query returns null,
				// the cache stays null and the query is repeated on the next read.
				if (m_iMaxFieldStrengthDBValues == null)  // Find out the max field strength values.
				{
					m_iMaxFieldStrengthDBValues = MaxFieldStrengthDB;
				}

				string st = GetAttribute(BRIConstants.ATTRIBUTE_FIELDSTRENGTH);
				string[] items = st.Split(new char[] { ',', '\n', '\r' });
				System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
				int i = 0;


				for (i = 0; i < items.Length; i++)
				{
					try
					{
						if (items[i].Length > 0)
						{
							// The reader may report either plain percent values or values with a
							// "DB" suffix. Suffixed values are converted to percent against that
							// antenna's maximum, or against the default of 30 when no maximum is
							// known for that index.
							if (items[i].EndsWith(STR_DB)) 
							{
								val = System.Convert.ToInt32(items[i].Replace(STR_DB,""));
								if ((m_iMaxFieldStrengthDBValues != null) && (i < m_iMaxFieldStrengthDBValues.Length))
								{
									val = ConvertFieldStrengthDBToPercent(val, m_iMaxFieldStrengthDBValues[i]);
								} 
								else 
								{
									val = ConvertFieldStrengthDBToPercent(val, DEFAULT_MAX_FIELDSTRENGTH_DB);
								}
							} 
							else 
							{
								val = System.Convert.ToInt32(items[i]);
							}
							arrayList.Add(val);
						}
						else
						{
							// An empty item or a parse failure ends the list early and returns the
							// values read so far; unlike AntennaSequence, this never returns null.
							break;
						}
					}
					catch
					{
						break;
					}

				}
				return (int[])arrayList.ToArray(typeof(int));
			}
			set
			{

				string strValues="";

				// Values written here are always sent as plain percents (0 to 100), with no "DB"
				// suffix.
				if (value.Length < 1 || value.Length > 4)
				{
					throw new ArgumentException("This property takes minimal 1 value or maximal 4 values");
				}
				int i=0;
				for (;i<value.Length;i++)
				{
					if (value[i] < 0 || value[i] > 100)
					{
						throw new System.ArgumentOutOfRangeException("value range is 0 - 100");
					}
				}
				for (i=0; i<value.Length-1; i++)
				{
					strValues += value[i].ToString()+",";
				}
				strValues += value[i].ToString();

				SetAttribute(BRIConstants.ATTRIBUTE_FIELDSTRENGTH, strValues);
			}
		}

		public int[] FieldStrengthDB
		{
			get
			{
				int val;

				string st = GetAttribute(BRIConstants.ATTRIBUTE_FIELDSTRENGTH);
				string[] items = st.Split(new char[] { ',', '\n', '\r' });
				System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
				int i = 0;

				for (i = 0; i < items.Length; i++)
				{
					try
					{
						if (items[i].Length > 0)
						{
							if (items[i].EndsWith(STR_DB)) 
							{
								val = System.Convert.ToInt32(items[i].Replace(STR_DB,""));
							}
							else
							{
								val = System.Convert.ToInt32(items[i]);
								// Plain values are taken as percents and converted with the fixed
								// 30/15 defaults, not the reader's reported maxima, so the result
								// can differ from what FieldStrength would show for the same
								// reading.
								val = ConvertFieldStrengthPercentToDB(val, DEFAULT_MAX_FIELDSTRENGTH_DB, DEFAULT_MIN_FIELDSTRENGTH_DB);
							}
							arrayList.Add(val);
						}
						else
						{
							break;
						}
					}
					catch
					{
						break;
					}

				}
				return (int[])arrayList.ToArray(typeof(int));
			}
			set
			{
				if (value.Length < 1 || value.Length > 4)
				{
					throw new ArgumentException("This property takes minimal 1 value or maximal 4 values");
				}
				int i=0;
				for (;i<value.Length;i++)
				{
					// The accepted range is 1 to 30 for every antenna, whatever maximum the reader
					// reports.
					if (value[i] < 1 || value[i] > 30)
					{
						throw new System.ArgumentOutOfRangeException("value range is 1 - 30");
					}
				}
				string strValues="";
				int newval;
				for (i=0; i<value.Length-1; i++)
				{
					// When BRIversion is below 2, the dB values are converted to percent before
					// they are sent; from version 2 on they are sent with the "DB" suffix. For
					// example, on the old path 20 dB is sent as 50; on the new path it is sent as
					// "20DB".
					if (BRIversion < 2)
					{
						newval = ConvertFieldStrengthDBToPercent(value[i], DEFAULT_MAX_FIELDSTRENGTH_DB);
						strValues += newval.ToString()+",";
					}
					else
					{
						strValues += value[i].ToString() + STR_DB + ",";
					}
				}
				if (BRIversion < 2)
				{
					newval = ConvertFieldStrengthDBToPercent(value[i], DEFAULT_MAX_FIELDSTRENGTH_DB);
					strValues += newval.ToString();
				}
				else
				{
					strValues += value[i].ToString() + STR_DB;
				}
				SetAttribute(BRIConstants.ATTRIBUTE_FIELDSTRENGTH, strValues);
			}
		}

		
		public int AntennaTries
		{
			get
			{
				return GetAttributeInt(BRIConstants.ATTRIBUTE_ANTTRIES);
			}
			set
			{
				// The same 1 to 254 limit applies to each of the retry-count setters below, except
				// UnselectTries.
				if (value < 1 || value > 254)
				{
					throw new System.ArgumentOutOfRangeException("Value for AntennaTries is 1 to 254");
				}
				else
				{
					SetAttributeInt(BRIConstants.ATTRIBUTE_ANTTRIES, value);
				}
			}
		}
		public int IdentifyTries
		{
			get
			{
				return GetAttributeInt(BRIConstants.ATTRIBUTE_IDTRIES);
			}
			set
			{
				if (value < 1 || value > 254)
				{
					throw new System.ArgumentOutOfRangeException("Value for IdentifyTries is 1 to 254");
				}
				else
				{
					SetAttributeInt(BRIConstants.ATTRIBUTE_IDTRIES, value);
				}

			}
		}
		public int InitializationTries
		{
			get
			{
				return GetAttributeInt(BRIConstants.ATTRIBUTE_INITTRIES);
			}
			set
			{
				if (value < 1 || value > 254)
				{
					throw new System.ArgumentOutOfRangeException("Value for InitializationTries is 1 to 254");
				}
				else
				{
					SetAttributeInt(BRIConstants.ATTRIBUTE_INITTRIES, value);
				}

			}
		}
		public int LockTries
		{
			get
			{
				return GetAttributeInt(BRIConstants.ATTRIBUTE_LOCKTRIES);
			}
			set
			{
				if (value < 1 || value > 254)
				{
					throw new System.ArgumentOutOfRangeException("Value for LockTries is 1 to 254");
				}
				else
				{
					SetAttributeInt(BRIConstants.ATTRIBUTE_LOCKTRIES, value);
				}

			}
		}
		public int ReadTries
		{
			get
			{
				return GetAttributeInt(BRIConstants.ATTRIBUTE_RDTRIES);
			}
			set
			{
				if (value < 1 || value > 254)
				{
					throw new System.ArgumentOutOfRangeException("Value for ReadTries is 1 to 254");
				}
				else
				{
					SetAttributeInt(BRIConstants.ATTRIBUTE_RDTRIES, value);
				}

			}
		}
		public int SelectTries
		{
			get
			{
				return GetAttributeInt(BRIConstants.ATTRIBUTE_SELTRIES);
			}
			set
			{
				if (value < 1 || value > 254)
				{
					throw new System.ArgumentOutOfRangeException("Value for SelectTries is 1 to 254");
				}
				else
				{
					SetAttributeInt(BRIConstants.ATTRIBUTE_SELTRIES, value);
				}

			}
		}
		public int UnselectTries
		{
			get
			{
				return GetAttributeInt(BRIConstants.ATTRIBUTE_UNSELTRIES);
			}
			set
			{
				if (value < 0 || value > 254)
				{
					throw new System.ArgumentOutOfRangeException("Value for UnselectTries is 0 or 1 to 254");
				}
				// A value of 0 passes the local range check but is kept only if the reader accepts
				// it. A rejection is reported as out of range. For values from 1 to 254, the
				// reader's result is ignored.
				if (value == 0)
				{
					if (! SetAttributeInt(BRIConstants.ATTRIBUTE_UNSELTRIES, value))
					{
						throw new System.ArgumentOutOfRangeException("Value for UnselectTries is 1 to 254");

					}
				}
				else
				{
					SetAttributeInt(BRIConstants.ATTRIBUTE_UNSELTRIES, value);
				}

			}
		}
		public int WriteTries
		{
			get
			{
				return GetAttributeInt(BRIConstants.ATTRIBUTE_WRTRIES);
			}
			set
			{
				if (value < 1 || value > 254)
				{
					throw new System.ArgumentOutOfRangeException("Value for WriteTries is 1 to 254");
				}
				else
				{
					SetAttributeInt(BRIConstants.ATTRIBUTE_WRTRIES, value);
				}

			}
		}
		public enum EnableDisable : int { Enabled=1, Disabled=2 }

		public EnableDisable NoTagReport
		{
			get
			{
				return GetAttributeOnOff(BRIConstants.ATTRIBUTE_NOTAGRPT);
			}
			set
			{
				SetAttributeOnOff(BRIConstants.ATTRIBUTE_NOTAGRPT, value);
			}
		}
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
		public BRIReader.RFIDTagTypes RFIDTagType
		{
			get
			{
				int index;
				string aGetValue = GetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE);
				BRIReader.RFIDTagTypes TagTypes = BRIReader.RFIDTagTypes.None;

				if (aGetValue.IndexOf(BRIReader.RFIDTagTypes.EPCC1G2.ToString()) >= 0) 
				{
					TagTypes |= BRIReader.RFIDTagTypes.EPCC1G2;
				}
				if (aGetValue.IndexOf(BRIReader.RFIDTagTypes.ICODE119.ToString()) >= 0) 
				{
					TagTypes |= BRIReader.RFIDTagTypes.ICODE119;
				}
				if (aGetValue.IndexOf(BRIReader.RFIDTagTypes.ISO6BG1.ToString()) >= 0) 
				{
					TagTypes |= BRIReader.RFIDTagTypes.ISO6BG1;
				}
				if (aGetValue.IndexOf(BRIReader.RFIDTagTypes.ISO6BG2.ToString()) >= 0) 
				{
					TagTypes |= BRIReader.RFIDTagTypes.ISO6BG2;
				}
				if (aGetValue.IndexOf(BRIReader.RFIDTagTypes.MIXED.ToString()) >= 0) 
				{
					TagTypes |= BRIReader.RFIDTagTypes.MIXED;
				}
				if (aGetValue.IndexOf(BRIReader.RFIDTagTypes.UCODE119.ToString()) >= 0) 
				{
					TagTypes |= BRIReader.RFIDTagTypes.UCODE119;
				}
				if (aGetValue.IndexOf(BRIReader.RFIDTagTypes.V119.ToString()) >= 0) 
				{
					TagTypes |= BRIReader.RFIDTagTypes.V119;
				}
				// ATA is matched only when it is followed by the end of the string or a comma.
				// This keeps a longer name that starts with "ATA", such as ATAHALF, from also
				// setting the ATA flag. The other tag names are plain substring matches.
				if ((index =aGetValue.IndexOf(BRIReader.RFIDTagTypes.ATA.ToString())) >= 0) 
				{
					index += BRIReader.RFIDTagTypes.ATA.ToString().Length;  // Just to check the last character
					if (aGetValue.Length <= index)
					{
						TagTypes |= BRIReader.RFIDTagTypes.ATA;
					}
					else
					{
						if (aGetValue[index] == ',')
						{
							TagTypes |= BRIReader.RFIDTagTypes.ATA;
						}
					}
				}
				if (aGetValue.IndexOf(BRIReader.RFIDTagTypes.ATAHALF.ToString()) >= 0) 
				{
					TagTypes |= BRIReader.RFIDTagTypes.ATAHALF;
				}
				return TagTypes;
			}
			set
			{
				// The flags enum's ToString output is sent unchanged as the attribute value, so
				// the reader has to accept that formatting of combined flags.
				string aGetValue = value.ToString();
				SetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE, aGetValue);
			}
		}

		public string FieldSeparator
		{
			get
			{
				string FIELDSEP = GetAttribute(BRIConstants.ATTRIBUTE_FIELDSEP);
				// This strips the first and last characters, which are the quotes that SetFIELDSEP
				// wraps around the value. A reply shorter than two characters throws.
				return FIELDSEP.Substring(1,FIELDSEP.Length-2);
			}
		}

		#region GetAttribute2
		public string GetAttribute(string attributeName)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(BRIConstants.ATTRIB_COMMAND);
			sb.Append(BRIConstants.s_SPACE_CHAR);
			sb.Append(attributeName);

			string response = m_Reader.Execute(sb.ToString());

			return SupportClassAdv.ToString(BRIParser.GetAttributeValue(SupportClassAdv.ToByteArray(response)));
		}

		/// <summary>
		/// Attempts to get the value of a reader attribute
		/// </summary>
		/// <param name="attributeName">Name of the attribute being queried.</param>
		/// <returns>An array of characters that hold the value of the requested attribute.</returns>
		[Obsolete("You shouldn't use this method anymore. Use GetAttribute(string) instead.")]
		public virtual sbyte[] GetAttribute(sbyte[] attributeName)
		{
			// BRI command to get an attribute.
			lock(this)
			{
				
				byte[] org = SupportClassAdv.ToByteArray(BRIConstants.ATTRIB_COMMAND);
				// The command is ATTRIB, one space, then the raw name bytes. The lock keeps
				// concurrent callers from overwriting the shared 512-byte response buffer.
				int commandLength = org.Length + BRIConstants.SPACE_CHAR.Length + attributeName.Length;
				byte[] getCommand = new byte[commandLength];
				
				commandLength = org.Length;
				Array.Copy(org,0,getCommand,0,commandLength);
				Array.Copy(BRIConstants.SPACE_CHAR,0,getCommand,commandLength,BRIConstants.SPACE_CHAR.Length);
				commandLength += BRIConstants.SPACE_CHAR.Length;
				Array.Copy(SupportClassAdv.ToByteArray(attributeName),0,getCommand,commandLength,attributeName.Length);
				
				// Execute the ATTRIB command.
				
				m_Reader.Execute(getCommand, m_bResponseBuffer);
				
				// Return the attribute value.
				return 
					SupportClassAdv.ToSByteArray(BRIParser.GetAttributeValue(m_bResponseBuffer));
				
			}
		}
		
		/// <summary>
		/// Attempts to get the value of a reader attribute
		/// </summary>
		/// <param name="attributeName">Name of the attribute being queried.
		/// </param>
		/// <param name="attributeValue">An array of characters to hold the attribute value.
		/// 
		/// </param>
		/// <returns> The number of characters in the attribute value.
		/// </returns>
		[Obsolete("You shouldn't use this method anymore. Use GetAttribute(string) instead.")]
		public virtual int GetAttribute(sbyte[] attributeName, sbyte[] attributeValue)
		{
			// Synchronized ensures that only one thread should ever call this method at a time.
			lock(this)
			{
				// BRI command to get an attribute.
				
				byte[] org = SupportClassAdv.ToByteArray(BRIConstants.ATTRIB_COMMAND);
				int commandLength = org.Length + BRIConstants.SPACE_CHAR.Length + attributeName.Length;
				byte[] getCommand = new byte[commandLength];
				
				commandLength = org.Length;
				Array.Copy(org, 0, getCommand, 0, commandLength);
				Array.Copy(BRIConstants.SPACE_CHAR, 0, getCommand, commandLength, BRIConstants.SPACE_CHAR.Length);
				commandLength += BRIConstants.SPACE_CHAR.Length;
				Array.Copy(SupportClassAdv.ToByteArray(attributeName), 0, getCommand, commandLength, attributeName.Length);
				
				// Execute the ATTRIB command.
				
				m_Reader.Execute(getCommand, m_bResponseBuffer);
				
				// Return the attribute value.
				byte[] val = new byte[attributeValue.Length];
				// The value is copied into a temporary buffer the size of the caller's array, and
				// then the whole buffer is copied back, so bytes past the returned count may be
				// left as zeros.
				int retVal = BRIParser.GetAttributeValue(m_bResponseBuffer, val);
				System.Buffer.BlockCopy(val,0,attributeValue,0,val.Length);
				return retVal;
			}
		}
		#endregion
		#region GetAttribute
		public int GetAttributeInt(string attributeName)
		{
			int val = -1;
			string strVal = GetAttribute(attributeName);
			// Only the first line of the reply is parsed. A non-numeric value gives -1, but an
			// overflowing value throws OverflowException, which is not caught here.
			string[] tokens = strVal.Split(new char[] { '\n', '\r' });
			// Split never returns null, so the check always passes. An empty reply gives an empty
			// first token, and Convert.ToInt32 then throws FormatException, which is caught and
			// gives -1.
			if (tokens != null)
			{
				try
				{
					val = System.Convert.ToInt32(tokens[0]);
				}
				catch (FormatException)
				{
					val = -1;
				}
			}
			return val;
		}

		[Obsolete("You shouldn't use this method anymore. Use GetAttributeInt(string) instead.")]
		public virtual int GetAttributeInt(sbyte[] attributeName)
		{
			return GetAttributeInt(SupportClassAdv.ToString(attributeName));
		}
		#endregion
		#region SetAttribute
		public bool SetAttribute(string attributeName, string attributeValue)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(BRIConstants.ATTRIB_COMMAND);
			sb.Append(BRIConstants.s_SPACE_CHAR);
			sb.Append(attributeName);
			sb.Append(BRIConstants.s_EQUAL_CHAR);
			sb.Append(attributeValue);

			return BRIParser.IsOK(m_Reader.Execute(sb.ToString()));
		}
		public bool SetAttributeInt(string attributeName,int attributeValue)
		{
			return SetAttribute(attributeName, System.Convert.ToString(attributeValue));
		}
		#endregion
		#region Extra methods
		private bool SetAttributeOnOff(string AttributeName, EnableDisable _EnableDisable)
		{
			return SetAttribute(AttributeName, ConvertBool2OnOff(_EnableDisable));
		}
		private EnableDisable GetAttributeOnOff(string AttributeName)
		{
			string response = GetAttribute(AttributeName);
			// Any reply containing "ON" counts as Enabled. Everything else, including an error
			// text or an empty reply, reads as Disabled.
			if (response.IndexOf("ON") >=0)
			{
				return EnableDisable.Enabled;
			}
			else
			{
				return EnableDisable.Disabled;
			}
			
		}

		// Used by sport ReaderAttributes Stuff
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
			return OnOffVal ? BRIConstants.VALUE_ON : BRIConstants.VALUE_OFF;
		}
		internal string ConvertBool2OnOff(EnableDisable _EnabledDisabled)
		{
			switch (_EnabledDisabled)
			{
				case EnableDisable.Enabled:
					return BRIConstants.VALUE_ON;
				// Any value other than Enabled, including undefined numeric values of the enum, is
				// sent as OFF.
				default:
				
					return BRIConstants.VALUE_OFF;
			}
		}

		internal bool SetFIELDSEP(string aSeparator)
		{
			// The separator is wrapped in double quotes, and the FieldSeparator getter strips them
			// again.
			return SetAttribute(BRIConstants.ATTRIBUTE_FIELDSEP, "\"" + aSeparator + "\"");
		}
		#endregion

		#region Obsolete methods
		/// <summary>
		/// Get the set of Antennas to reader on the reader. (up to 8)
		/// </summary>
		/// <returns> An array of antenna numbers in the form of integer values.</returns>
		/// <seealso cref="Antennas"/>
		[Obsolete("You shouldn't use this property anymore. Use the AntennaSequence property instead.")]
		public int[] ANTS
		{
			get
			{
				int[] result = null;
				try
				{
					string tagList =  GetAttribute(BRIConstants.ATTRIBUTE_ANTS);
					
					if (tagList != null)
					{
						// This legacy reader splits on commas only. A FormatException gives null,
						// while a pair entry such as "1:2" also fails to parse and so gives null.
						SupportClassAdv.Tokenizer st = new SupportClassAdv.Tokenizer(tagList, BRIConstants.s_COMMA_CHAR);
						int tokenCount = st.Count;
						
						if (tokenCount > 0)
						{
							result = new int[tokenCount];
							
							for (int i = 0; i < tokenCount; i++)
							{
								try
								{
									result[i] = System.Int32.Parse(st.NextToken());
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

		/// <summary>
		/// Set the antenna sequence on the reader. (up to 8)
		/// </summary>
		/// <param name="aNewSequence">An array of integers representing the sequence of antennas to be applied.</param>
		/// <returns> True if the operation was successful; otherwise, false.</returns>
		/// <seealso cref="Antennas"/>
		[Obsolete("You shouldn't use this method anymore. Use the Antennas property instead.")]
		public bool SetANTS(int[] aNewSequence)
		{
			// Null or empty input returns false without contacting the reader. The values are not
			// range-checked here, unlike in the Antennas setter.
			if (aNewSequence == null || aNewSequence.Length == 0)
			{
				return false;
			}
			
			bool result = false;
			int size = aNewSequence.Length;
			int i;
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			
			for (i = 0; i < size; i++)
			{
				sb.Append(aNewSequence[i]);
				if (i != size - 1)
				{
					sb.Append(BRIConstants.s_COMMA_CHAR);
				}
			}
			
			try
			{
				result = SetAttribute(BRIConstants.ATTRIBUTE_ANTS, sb.ToString());
			}
			catch (BasicReaderException)
			{
                result = false;
			}
			return result;
		}
		
		/// <summary>
		/// Set the number of antenna attempts the reader uses before hopping to the next antenna in the sequence.
		/// </summary>
		/// <param name="aNewValue">The number of attempts the reader will use for each antenna.</param>
		/// <returns> True if the attribute is set succesfully</returns>
		/// <seealso cref="AntennaTries"/>
		[Obsolete("You shouldn't use this method anymore. Use the AntennaTries property instead.")]
		public bool SetANTTRIES(int aNewValue)
		{
			bool ret = false;
            try
			{
				ret = SetAttributeInt(BRIConstants.ATTRIBUTE_ANTTRIES, aNewValue);
			}
	        catch (BasicReaderException)
	        {
	        }
			return ret; 
		}
		
		/// <summary>
		/// Set the number of identify attempts the reader will make before failing.
		/// </summary>
		/// <param name="aNewValue">The number of attempts the reader will use for each identify attempt.</param>
		/// <returns> True if the attribute is set succesfully.</returns>
		/// <seealso cref="IdentifyTries"/>
		[Obsolete("You shouldn't use this method anymore. Use the IdentifyTries property instead.")]
		public bool SetIDTRIES(int aNewValue)
		{
			bool ret = false;
			try
			{
				ret = SetAttributeInt(BRIConstants.ATTRIBUTE_IDTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{
			}
			return ret;
		}
		
		/// <summary>
		/// Set the number of Initialization attempts the reader will make before failing.
		/// </summary>
		/// <param name="aNewValue">The number of attempts the reader will use for each initialization attempt.</param>
		/// <returns> True if the attribute is set succesfully.</returns>
		/// <seealso cref="InitializationTries"/>
		[Obsolete("You shouldn't use this method anymore. Use the InitializationTries property instead.")]
		public bool SetINITTRIES(int aNewValue)
		{
			bool ret = false;
			try
			{
				ret = SetAttributeInt(BRIConstants.ATTRIBUTE_INITTRIES, aNewValue);
			}
			catch (BasicReaderException)
			{
			}
			return ret;
		}
		
		/// <summary>
		/// Gets the number of transmission attempts the reader will use for a single Antenna before it tries the next one in the sequence.
		/// </summary>
		/// <returns> Returns the number of transmission attempts.</returns>
		[Obsolete("You shouldn't use this property anymore. Use the AntennaTries property instead.")]
		public int ANTTRIES
		{
			get
			{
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
		
		/// <summary>
		/// Gets the number of ID attempts the reader will use before falling back to the Full Anticollision Algorithm.
		/// </summary>
		/// <returns> Returns the number of ID attempts.</returns>
		[Obsolete("You shouldn't use this property anymore. Use the IdentifyTries property instead.")]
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

		/// <summary>
		/// Gets the number of initialization attempts the reader will use before failing.
		/// </summary>
		/// <returns> Returns the number of initialization attempts.</returns>
		[Obsolete("You shouldn't use this property anymore. Use the InitializationTries property instead.")]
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

		/// <summary>Gets the number of lock attempts the reader will use before failing.</summary>
		/// <returns> Returns the number of lock attempts.</returns>
		[Obsolete("You shouldn't use this property anymore. Use the LockTries property instead.")]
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
		
		/// <summary>
		/// Set the number of Lock attempts the reader will make before failing.
		/// </summary>
		/// <param name="aNewValue">The number of attempts the reader will use for each lock attempt.</param>
		/// <returns> True if the attribute is set succesfully</returns>
		/// <seealso cref="LockTries"/>
		[Obsolete("You shouldn't use this method anymore. Use the LockTries property instead.")]
		public bool SetLOCKTRIES(int aNewValue)
		{
			bool ret = false;
			try
			{
				ret = SetAttributeInt(BRIConstants.ATTRIBUTE_LOCKTRIES, aNewValue);
			}
            catch (BasicReaderException)
            {
            }
			return ret;
		}
		
		/// <summary>Gets the number of read attempts the reader will use before failing.</summary>
		/// <returns> Returns the number of read attempts.</returns>
		[Obsolete("You shouldn't use this property anymore. Use the ReadTries property instead.")]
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
		/// <summary>
		/// Set the number of read attempts the reader will make before failing.
		/// </summary>
		/// <param name="aNewValue">The number of attempts the reader will use for each read attempt.</param>
		/// <returns> True if the attribute is set succesfully</returns>
		/// <seealso cref="ReadTries"/>
		[Obsolete("You shouldn't use this method anymore. Use the ReadTries property instead.")]
		public bool SetRDTRIES(int aNewValue)
		{
			bool ret = false;
			try
			{
				ret = SetAttributeInt(BRIConstants.ATTRIBUTE_RDTRIES, aNewValue);
			}
            catch (BasicReaderException)
            {
            }
			return ret;
		}
		/// <summary>Gets the number of select and unselect attempts the reader will use before failing.</summary>
		/// <returns> Returns the number of select attempts.</returns>
		[Obsolete("You shouldn't use this property anymore. Use the SelectTries property instead.")]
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
		/// <summary>
		/// Set the number of select or unselect attempts the reader will make before failing.
		/// </summary>
		/// <param name="aNewValue">The number of attempts the reader will use for each select or unselect attempt.</param>
		/// <returns> True if the attribute is set succesfully</returns>
		/// <seealso cref="SelectTries"/>
		[Obsolete("You shouldn't use this method anymore. Use the SelectTries property instead.")]
		public bool SetSELTRIES(int aNewValue)
		{
			bool ret = false;
			try
			{
				ret = SetAttributeInt(BRIConstants.ATTRIBUTE_SELTRIES, aNewValue);
			}
            catch (BasicReaderException)
            {
            }
			return ret;
		}

		/// <summary>Gets the number of unselect attempts the reader will use in compliance mode.</summary>
		/// <returns> Returns the number of unselect attempts.</returns>
		[Obsolete("You shouldn't use this property anymore. Use the UnselectTries property instead.")]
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
		/// <summary>
		/// Set the number of unselect attempts the reader will make in Gen-2 Compliance Mode before failing.
		/// </summary>
		/// <param name="aNewValue">The number of attempts the reader will use for each unselect attempt.</param>
		/// <returns> True if the attribute is set succesfully</returns>
		/// <seealso cref="UnselectTries"/>
		[Obsolete("You shouldn't use this method anymore. Use the UnselectTries property instead.")]
		public bool SetUNSELTRIES(int aNewValue)
		{
			bool ret = false;
			try
			{
				ret = SetAttributeInt(BRIConstants.ATTRIBUTE_UNSELTRIES, aNewValue);
			}
            catch (BasicReaderException)
            {
            }
			return ret;
		}
		
		/// <summary>
		/// Set the number of write attempts the reader will make before failing.
		/// </summary>
		/// <param name="aNewValue">The number of attempts the reader will use for each write attempt.</param>
		/// <returns> True if the attribute is set succesfully</returns>
		/// <seealso cref="WriteTries"/>
		[Obsolete("You shouldn't use this method anymore. Use the WriteTries property instead.")]
		public bool SetWRTRIES(int aNewValue)
		{
			bool ret = false;
			try
			{
				ret = SetAttributeInt(BRIConstants.ATTRIBUTE_WRTRIES, aNewValue);
			}
            catch(BasicReaderException)
            {
            }
			return ret;
		}
		/// <summary>Gets the number of write attempts the reader will use before failing.</summary>
		/// <returns> Returns the number of write attempts.</returns>
		[Obsolete("You shouldn't use this property anymore. Use the WriteTries property instead.")]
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

		#region Tag Types
		/// <summary>
		/// Use the RFIDTagType property instead
		/// </summary>
		[Obsolete("You shouldn't use this method anymore. Use the RFIDTagType property instead.")]
		public bool SetTAGTYPE(string aNewValue)
		{
			bool ret = false;
			try
			{
				ret = SetAttribute(BRIConstants.ATTRIBUTE_TAGTYPE, aNewValue);
			}
			catch (BasicReaderException)
			{
			}
			return ret;
		}

		/// <summary>
		/// Use the RFIDTagType property instead
		/// </summary>
		[Obsolete("You shouldn't use this class anymore. Use the RFIDTagType property instead.")]
		public class TagTypeMask
		{
			public const int ISO6B_G1 = 0x0001;
			public const int ISO6B_G2 = 0x0002;
			/// <summary>
			/// The ISO6C bit is never mapped in SetTagTypes or TagTypes, so it is dropped on both
			/// paths.
			/// </summary>
			public const int ISO6C = 0x0004; // will be replaced by EPC_CLASS1_G2(this value).
			public const int ICODE119 = 0x0008;
			public const int EPC_CLASS1_G2 = 0x0010;
			public const int MIXED = 0x0020;
			public const int V119 = 0x0040;

			public TagTypeMask(){}
		}
		/// <summary>
		/// Use the RFIDTagType property instead
		/// </summary>
		[Obsolete("You shouldn't use this method anymore. Use the RFIDTagType property instead.")]
		public bool SetTagTypes(int aTagTypeMask)
		{
			BRIReader.RFIDTagTypes newMask = BRIReader.RFIDTagTypes.None;

			// MIXED takes priority over the separate G1, G2 and V119 bits, which are then ignored.
			// ICODE119 and EPC_CLASS1_G2 are added either way.
			if ((aTagTypeMask & TagTypeMask.MIXED) != 0)
			{
                newMask |= BRIReader.RFIDTagTypes.MIXED;
			}
			else
			{
				if ((aTagTypeMask & TagTypeMask.ISO6B_G1) != 0)
				{
	                newMask |= BRIReader.RFIDTagTypes.ISO6BG1;
				}
				if ((aTagTypeMask & TagTypeMask.ISO6B_G2) != 0)
				{
	                newMask |= BRIReader.RFIDTagTypes.ISO6BG2;
				}
				if ((aTagTypeMask & TagTypeMask.V119) != 0)
				{
	                newMask |= BRIReader.RFIDTagTypes.V119;
				}
			}
			if ((aTagTypeMask & TagTypeMask.ICODE119) != 0)
			{
                newMask |= BRIReader.RFIDTagTypes.ICODE119;
			}
			if ((aTagTypeMask & TagTypeMask.EPC_CLASS1_G2) != 0)
			{
                newMask |= BRIReader.RFIDTagTypes.EPCC1G2;
			}
			try 
			{
                RFIDTagType = newMask;
				return true;
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		/// Use the RFIDTagType property instead
		/// </summary>
		[Obsolete("You shouldn't use this property anymore. Use the RFIDTagType property instead.")]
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

		/// <summary>
		/// Use the RFIDTagType property instead
		/// </summary>
		[Obsolete("You shouldn't use this property anymore. Use the RFIDTagType property instead.")]
		public int TagTypes
		{
			get
			{
				BRIReader.RFIDTagTypes aGetValue = this.RFIDTagType;
				
				int TagTypes = 0;
				
				// The newer tag types, ATA and ATAHALF, have no legacy bit and are omitted here.
				if ((aGetValue & BRIReader.RFIDTagTypes.ISO6BG1) > 0) 
				{
					TagTypes |= TagTypeMask.ISO6B_G1;
				}
				if ((aGetValue & BRIReader.RFIDTagTypes.ISO6BG2) > 0) 
				{
					TagTypes |= TagTypeMask.ISO6B_G2;
				}
				if ((aGetValue & BRIReader.RFIDTagTypes.V119) > 0) 
				{
					TagTypes |= TagTypeMask.V119;
				}
				if ((aGetValue & BRIReader.RFIDTagTypes.ICODE119) > 0) 
				{
					TagTypes |= TagTypeMask.ICODE119;
				}
				// MIXED reads back as MIXED plus G1, G2 and V119. As a result, a mask written
				// through SetTagTypes will not always read back identically.
				if ((aGetValue & BRIReader.RFIDTagTypes.MIXED) > 0) 
				{
					TagTypes |= TagTypeMask.MIXED;
					TagTypes |= TagTypeMask.ISO6B_G1;
					TagTypes |= TagTypeMask.ISO6B_G2;
					TagTypes |= TagTypeMask.V119;
				}
				if ((aGetValue & BRIReader.RFIDTagTypes.EPCC1G2) > 0) 
				{
					TagTypes |= TagTypeMask.EPC_CLASS1_G2;
				}

				return TagTypes;
			}
		}
		#endregion Tag Types

		/// <summary>
		/// Attempts to set a reader attribute
		/// </summary>
		/// <param name="attributeName">The name of the attribute to be set.
		/// 
		/// </param>
		/// <param name="attributeValue">The value to set the attribute to.
		/// 
		/// </param>
		/// <returns> true if the attribute value was set successfully, false otherwise.
		/// </returns>
		/// <seealso cref="GetAttribute(SByte[])"></seealso>
        /// <seealso cref="GetAttributeInt(SByte[])"></seealso>
        [Obsolete("You shouldn't use this method anymore. Use SetAttributeInt(string,int) instead.")]
        public virtual bool SetAttributeInt(sbyte[] attributeName, int attributeValue)
		{
			return SetAttribute(SupportClassAdv.ToString(attributeName), attributeValue.ToString());
		}
		[Obsolete("You shouldn't use this method anymore. Use SetAttributeInt(string,int) instead.")]
		private bool SetAttributeInt(byte[] attributeName, int attributeValue)
		{
			return SetAttribute(SupportClassAdv.ToString(attributeName), attributeValue.ToString());
		}
		
		/// <summary>
		/// Attempts to set a reader attribute
		/// </summary>
		/// <param name="attributeName">The name of the attribute to be set.
		/// 
		/// </param>
		/// <param name="attributeValue">The value to set the attribute to.
		/// 
		/// </param>
		/// <returns> true if the attribute value was set successfully, false otherwise.
		/// </returns>
		/// <seealso cref="GetAttribute(SByte[])"></seealso>
		[Obsolete("You shouldn't use this method anymore, Use SetAttribute(string,string) instead.")]
		public bool SetAttribute(byte[] attributeName, byte[] attributeValue)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(BRIConstants.ATTRIB_COMMAND);
			sb.Append(BRIConstants.s_SPACE_CHAR);
			sb.Append(SupportClassAdv.ToString(attributeName));
			sb.Append(BRIConstants.s_EQUAL_CHAR);
			sb.Append(SupportClassAdv.ToString(attributeValue));

			return BRIParser.IsOK(m_Reader.Execute(sb.ToString()));
		}

		[Obsolete("You shouldn't use this method anymore, Use SetAttribute(string,string) instead.")]
		public virtual bool SetAttribute(sbyte[] attributeName, sbyte[] attributeValue)
		{
			return SetAttribute(SupportClassAdv.ToString(attributeName), SupportClassAdv.ToString(attributeValue));
		}
		#endregion
	}
}
