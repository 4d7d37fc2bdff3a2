using System;
using System.Threading;
using System.Windows.Forms;
using System.Text;
using System.Runtime.CompilerServices;

//========================================================================================

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// The AdvBRIReader class provides access to the basic BRI features.  This class also
	/// provides event subscription.
	/// </summary>
	public class BRIReader
	{
		#region Advanced Event Declarations

		/// <summary>
		/// Occurs when a DCE event is received.
		/// </summary>
		public event DCE_EventHandlerAdv EventHandlerDCE = null;

		/// <summary>
		/// Occurs when an RFID button event is received.
		/// </summary>
		public event DCE_BUTTON_EventHandlerAdv EventHandlerRFIDButton = null;

		/// <summary>
		/// Occurs when a device connect state event is received.
		/// </summary>
		public event DCE_DeviceConnectStateEventHandlerAdv EventHandlerDeviceConnectState = null;

		/// <summary>
		/// Occurs when a center trigger event is received.
		/// </summary>
		public event CenterTrigger_EventHandlerAdv EventHandlerCenterTrigger = null;

		/// <summary>
		/// Occurs when a radio event is received.
		/// </summary>
		public event Radio_EventHandlerAdv EventHandlerRadio = null;

		/// <summary>
		/// Occurs when a GPIO event is received.
		/// </summary>
		public event GPIO_EventHandlerAdv EventHandlerGPIO = null;

		/// <summary>
		/// Occurs when a tag event is received.
		/// </summary>
		public event Tag_EventHandlerAdv EventHandlerTag = null;

		/// <summary>
		/// Occurs when an overflow event is received.
		/// </summary>
		public event Overflow_EventHandlerAdv EventHandlerOverflow = null;

		#endregion Advanced Event Declarations

		/// <summary>
		/// The comma separates field assignments inside one WRITE command and is separate from the
		/// read field separator.
		/// </summary>
		internal const char BRI_WRITE_FIELD_SEPARATOR = ',';

		internal static readonly byte[] FIELD_SEPARATOR                = BRIConstants.SPACE_CHAR;
		internal static readonly string BRI_STRING_FIELD_KEYWORD       = new string( SupportClassAdv.ToCharArray( BRIConstants.STRING_KEYWORD ) );
		internal static readonly string BRI_WRITE_COMMAND_STR          = new string( SupportClassAdv.ToCharArray( BRIConstants.WRITE_COMMAND ) );
		internal static readonly string BRI_SPACE_STR                  = new string( SupportClassAdv.ToCharArray( BRIConstants.SPACE_CHAR ) );
		internal static readonly string BRI_EQUAL_STR                  = new string( SupportClassAdv.ToCharArray( BRIConstants.EQUAL_CHAR ) );
		internal static readonly string BRI_WHERE_KEYWORD_STR          = new string( SupportClassAdv.ToCharArray( BRIConstants.WHERE_KEYWORD ) );
		internal static readonly string BRI_TAGID_KEYWORD_STR          = new string( "TAGID".ToCharArray() );
		internal static readonly string BRI_EPCID_KEYWORD_STR          = new string( "EPCID".ToCharArray() );

		/// <summary>
		/// These bytes are a space, a carriage return and a line feed, meaning the whitespace that
		/// can end a field in a response.
		/// </summary>
		private static readonly byte[] PARSE_FIELD_DELIMITERS          = { 32, 13, 10 };
		private static readonly string PARSE_FIELD_DELIMITERS_STR      = new string( SupportClassAdv.ToCharArray( PARSE_FIELD_DELIMITERS ) );

		private static readonly byte[] BRI_TAG_REPORT_EVENT            = SupportClassAdv.ToByteArray( "REPORT=EVENT" );
		private static readonly byte[] BRI_TAG_REPORT_NO               = SupportClassAdv.ToByteArray( "REPORT=NO" );
		private static readonly string BRI_READ_POLL_STR               = new string( "READ POLL".ToCharArray() );
		private static readonly string BRI_READ_STOP_STR               = new string( "READ STOP".ToCharArray() );

		private object				m_TagsLock;
		private TagReportOptions	m_iTagReportOption;
		internal Tag[]				m_Tags					= null;
		private String				m_sDefaultFieldSchema	= null;
		private BasicBRIReader		m_BasicBRIReader		= null;
		private String[]			m_sSchemaFields			= null;
		private bool				m_fStartContinuousRead	= false;

		private void InitBlock()
		{
			// The lock object must exist before any member that locks on it runs, which is why
			// every constructor calls InitBlock first.
			m_TagsLock = new object();
		}

		#region Advanced Properties Implementation
		/// <summary>
		/// Specifies the default schema for read and write operations. This can always be
		/// superseded by a non-null schema specified by the calling application.
		/// </summary>
		/// <remarks>See the BRI documentation for field schema syntax and options.</remarks>
		public virtual String	DefaultFieldSchema
		{
			get
			{
				return m_sDefaultFieldSchema;
			}
			// Only the setter is synchronized. The read paths also assign m_sDefaultFieldSchema
			// while holding lock(this).
			[MethodImpl( MethodImplOptions.Synchronized )]
			set
			{
				m_sDefaultFieldSchema = value;
			}
		}
		#endregion Advanced Properties Implementation

		/// <summary>
		/// Contains the wireless reader attributes object.
		/// </summary>
		public ReaderAttributes Attributes = null;

		/// <summary>
		/// Contains the number of tags currently stored in the tag array.
		/// </summary>
		/// <remarks>Calling a basic or polling read operation, or calling ClearData, will clear the tag array.</remarks>
		public virtual int	TagCount
		{
			get
			{
				lock( m_TagsLock )
				{
					// The count is taken under m_TagsLock, the same lock populateTags holds while
					// it replaces the array, so a count is never taken from a half-replaced array.
					return ( Tags != null ) ? Tags.Length : 0;
				}
			}
		}

		/// <summary>
		/// Contains the timeout in milliseconds for BRI operations, including write operations and those specified in the Read method.  
		/// The default and maximum allowed value is 30000ms.  Read polling does not use the timeout property.
		/// </summary>
		/// <remarks>
		/// The default value of 30000ms (30 seconds) is recommended.  This allows adequate time for the reader to execute a RF read/write 
		/// command with operations spanning multiple tags, based on the worst case reader specification.
		/// </remarks>
		public virtual int	DefaultResponseTimeout
		{ 
			get
			{
				// The timeout is stored in the basic reader, so setting it here applies to every
				// command this class sends.
				return m_BasicBRIReader.DefaultResponseTimeout;
			}
			set
			{
				m_BasicBRIReader.DefaultResponseTimeout = value;
			}
		}

		/// <summary>
		/// Returns the tag ID keyword used in write commands, based on the tag types of the reader.
		/// </summary>
		private String TagIDKeyword
		{
			get
			{
				int aTagTypes = Attributes.TagTypes;

				// Either of these two tag-type bits selects the EPCID keyword; any other
				// combination falls back to TAGID. Attributes must already exist, which init
				// ensures.
				if( ( aTagTypes & 16 ) != 0 || ( aTagTypes & 8 ) != 0 )
					return BRI_EPCID_KEYWORD_STR;
				else
					return BRI_TAGID_KEYWORD_STR;
			}
		}

		//------------------------------------------------------------------------------------
		
		/// <summary>
		/// Convenience constructors for simple debug with Tracer class.
		/// </summary>
		/// <param name="Owner">
		/// The owner of this BRIReader.
		/// </param>
		public BRIReader( Control Owner ) : this( Owner, null, (LoggerOptionsAdv)null ) { }

		/// <summary>
		/// Convenience constructors for simple debug with Tracer class.
		/// </summary>
		/// <param name="Owner">
		/// The owner of this BRIReader.
		/// </param>
		/// <param name="aReaderURI">
		/// The URI for the wireless port.
		/// </param>
		public BRIReader( Control Owner, String aReaderURI ) : this( Owner, aReaderURI, (LoggerOptionsAdv)null ) { }

		//------------------------------------------------------------------------------------

		/// <summary>
		/// The advanced BRIReader class for Compact Framework.
		/// </summary>
		/// <param name="Owner">
		/// The owner of this BRIReader.
		/// </param>
		/// <param name="aReaderURI">
		/// The URI for the wireless port.
		/// </param>
		/// <param name="LogOpts">
		/// The logger options class.  Set to null for no logging.
		/// </param>
		public BRIReader( Control Owner, String aReaderURI, LoggerOptionsAdv LogOpts )
		{
			InitBlock();

			// The basic reader is created before init, which opens the port and sends settings to
			// it. A failure to open throws out of the constructor.
			m_BasicBRIReader = new BasicBRIReader( Owner, LogOpts );
			
			init( aReaderURI );
		}

		/// <summary>
		/// The advanced BRIReader class for Compact Framework.
		/// The BRIReader will read the specified schema after the ResponseTimeout elapses, 
		/// or the event queue has filled, whichever comes first.
		/// </summary>
		/// <param name="Owner">
		/// The owner of this BRIReader.
		/// </param>
		/// <param name="aReaderURI">
		/// The URI for the wireless port.
		/// </param>
		/// <param name="aFieldSchema">
		/// The default field schema for all read and write operations. This can be 
		/// superseded by a non-null schema specified by the calling application.
		/// </param>
		public BRIReader
			(
			Control	Owner,
			String	aReaderURI,
			String	aFieldSchema
			) : this( Owner, aReaderURI, aFieldSchema, null ) {}

		/// <summary>
		/// The advanced BRIReader class for Compact Framework.
		/// The BRIReader will read the specified schema after the ResponseTimeout elapses, 
		/// or the event queue has filled, whichever comes first.
		/// </summary>
		/// <param name="Owner">
		/// The owner of this BRIReader.
		/// </param>
		/// <param name="aReaderURI">
		/// The URI for the wireless port.
		/// </param>
		/// <param name="aFieldSchema">
		/// The default field schema for all read and write operations. This can be 
		/// superseded by a non-null schema specified by the calling application.
		/// </param>
		/// <param name="LogOpts">
		/// The logger options class.  Set to null for no logging.
		/// </param>
		public BRIReader
			(
			Control				Owner,
			String				aReaderURI,
			String				aFieldSchema,
			LoggerOptionsAdv	LogOpts
			) : this( Owner, aReaderURI, LogOpts ) => m_sDefaultFieldSchema = aFieldSchema;

		/// <summary>
		/// The advanced BRIReader class for Compact Framework.
		/// The BRIReader will read the specified schema after the ResponseTimeout elapses, 
		/// or the event queue has filled, whichever comes first.
		/// </summary>
		/// <param name="Owner">
		/// The owner of this BRIReader.
		/// </param>
		/// <param name="aReaderURI">
		/// The URI for the wireless port.
		/// </param>
		/// <param name="aReadBufferSize">
		/// The size, in bytes, of the read buffer and polling event queue.  Recommended: 4096.
		/// </param>
		public BRIReader
			(
			Control Owner,
			String	aReaderURI,
			int		aReadBufferSize
			) : this( Owner, aReaderURI, aReadBufferSize, (LoggerOptionsAdv)null ) {}

		/// <summary>
		/// The advanced BRIReader class for Compact Framework.
		/// The BRIReader will read the specified schema after the ResponseTimeout elapses, 
		/// or the event queue has filled, whichever comes first.
		/// </summary>
		/// <param name="Owner">
		/// The owner of this BRIReader.
		/// </param>
		/// <param name="aReaderURI">
		/// The URI for the wireless port.
		/// </param>
		/// <param name="aReadBufferSize">
		/// The size of the read buffer and polling event queue.  Recommended: 4096.
		/// </param>
		/// <param name="LogOpts">
		/// The logger options class.  Set to null for no logging.
		/// </param>
		public BRIReader
			(
			Control				Owner,
			String				aReaderURI,
			int					aReadBufferSize,
			LoggerOptionsAdv	LogOpts
			)
		{
			InitBlock();

			m_BasicBRIReader = new BasicBRIReader( Owner, aReadBufferSize, LogOpts );
			
			init( aReaderURI );
		}

		/// <summary>
		/// The advanced BRIReader class for Compact Framework.
		/// The BRIReader will read the specified schema after the ResponseTimeout elapses, 
		/// or the event queue has filled, whichever comes first.
		/// </summary>
		/// <param name="Owner">
		/// The owner of this BRIReader.
		/// </param>
		/// <param name="aReaderURI">
		/// The URI for the wireless port.
		/// </param>
		/// <param name="aReadBufferSize">
		/// The size and unit count of the read buffer and polling event queue.
		/// </param>
		/// <param name="aEventQueueSize">
		/// The size and unit count of the poll event queue.
		/// </param>
		public BRIReader
			(
			Control Owner,
			String	aReaderURI,
			int		aReadBufferSize,
			int		aEventQueueSize
			) : this( Owner, aReaderURI, aReadBufferSize, aEventQueueSize, null ) {}

		/// <summary>
		/// The advanced BRIReader class for Compact Framework.
		/// The BRIReader will read the specified schema after the ResponseTimeout elapses, 
		/// or the event queue has filled, whichever comes first.
		/// </summary>
		/// <param name="Owner">
		/// The owner of this BRIReader.
		/// </param>
		/// <param name="aReaderURI">
		/// The URI for the wireless port.
		/// </param>
		/// <param name="aReadBufferSize">
		/// The size and unit count of the read buffer and polling event queue.
		/// </param>
		/// <param name="aEventQueueSize">
		/// The size and unit count of the poll event queue.
		/// </param>
		/// <param name="LogOpts">
		/// The logger options class.  Set to null for no logging.
		/// </param>
		public BRIReader
			(
			Control				Owner,
			String				aReaderURI,
			int					aReadBufferSize,
			int					aEventQueueSize,
			LoggerOptionsAdv	LogOpts
			)
		{
			InitBlock();

			m_BasicBRIReader = new BasicBRIReader( Owner, aReadBufferSize, aEventQueueSize, LogOpts );
			
			init( aReaderURI );
		}

		/// <summary>
		/// Gets the connection state of the reader. In the advanced BRI API, this will remain set to true even
		/// if an error occurs while trying to reconnect.
		/// </summary>
		/// <value>
		/// Contains the connection state (exists/volatile)
		/// </value>
		public bool IsConnected
		{ get { return m_BasicBRIReader.IsConnected; } }

		//------------------------------------------------------------------------------------
		/// <summary>
		/// A readable property that checks all tag objects to see if any tag error has occurred.
		/// </summary>
		public bool IsTagError
		{
			get
			{
				bool aTagError = false;

				// Any exception raised while walking the tags, such as a tag with null TagFields,
				// is reported as a tag error rather than passed on.
				try
				{
					if( Tags != null )
					{
						//Parse through the tags to see if any of them had an error.
						foreach( Tag aTag in Tags )
							if( aTag.TagFields.FieldArray != null )
								foreach( TagField aTagField in aTag.TagFields.FieldArray )
									if( aTagField.Status != 0 )
										return true;
					}
				}
				catch
				{
					aTagError = true;
				}

				return aTagError;
			}
		}

		//------------------------------------------------------------------------------------
		// PROPERTIES
		//------------------------------------------------------------------------------------
		/// <summary>
		/// A readable property that will return the tags currently in the tag array.
		/// </summary>
		public Tag[] Tags
		{
			// This returns the live array reference with no lock, so a later read or poll can
			// replace it while a caller still holds the old one.
			get { return m_Tags; }
		}

		//------------------------------------------------------------------------------------
		/// <summary>
		/// Copies the input tag array elements into the end of the tag array.
		/// </summary>
		/// <param name="aTagArray">
		/// Contains an array of tags to add to the end of the tag array.
		/// </param>
		public virtual void AddTags( Tag[] aTagArray )
		{
			// When there are no tags yet, the caller's array is stored directly rather than
			// copied, so later changes to that array show up in Tags. AddTags does not take
			// m_TagsLock.
			if( Tags == null )
				m_Tags = aTagArray;
			else
			{
				// For example, 3 existing tags plus 2 new ones give a 5-element array, with the
				// new tags at indexes 3 and 4.
				int aSeedingSize = Tags.Length + aTagArray.Length;

				Tag[] aNewTagArray = new Tag[aSeedingSize];

				//Seed the new tag array with existing tags.
				Array.Copy( Tags, 0, aNewTagArray, 0, Tags.Length );

				//Copy the new tags into the array.
				Array.Copy( aTagArray, 0, aNewTagArray, Tags.Length, aTagArray.Length );

				//Replace the existing tag array.
				m_Tags = aNewTagArray;
			}
		}

		//
		// Execute
		//
		/// <summary>
		/// Executes a BRI command.
		/// </summary>
		/// <param name="aCommand">
		/// A BRI command represented as a String.
		/// </param>
		/// <returns>
		/// The BRI response as a String.
		/// </returns>
		/// <example>
		/// <code>
		/// byte[] resp;
		/// tracer = null;
		/// responseTout = 15000;
		/// eventQSize = 256;
		/// readBuffSize = 4096;
		/// aCloseBRICmd = SupportClass.ToByteArray("CLOSE");
		/// aHelloBRICmd = SupportClass.ToByteArray("HELLO");
		///
		/// try
		/// {
		///     mReader = new BasicBRIReader(null, readBuffSize, eventQSize, tracer);
		///     mReader.DefaultResponseTimeout = responseTout;
		///
		///     //Open URI
		///     mReader.Open(uri);
		///
		///     //Send "HELLO" to test connection.
		///     mReader.Execute(new string(SupportClass.ToCharArray(aHelloBRICmd)));
		/// }
		/// catch(Exception aException)
		/// {
		///     (recover here)
		/// }
		/// finally
		/// {
		///     resp = null;
		///
		///     //close the reader if not already closed
		///     if (mReader.IsConnected == true)
		///     {
		///         resp = mReader.Execute(new string(SupportClass.ToCharArray(aCloseBRICmd)));
		///     }
		/// }
		/// </code>
		/// </example>
		// NOTES
		// The command is passed to the wrapped BasicBRIReader; this method does not modify
		// any state of this object.
		public virtual string Execute( string aCommand )
		{
			return m_BasicBRIReader.Execute(aCommand);
		}

		//
		// Execute
		//
		/// <summary>
		/// Executes a BRI command.
		/// </summary>
		/// <param name="aCmdBuffer">
		/// A buffer containing the BRI command.
		/// </param>
		/// <param name="aResponseBuffer">
		/// The reader's response is stored in this buffer.
		/// </param>
		/// <returns>
		/// The number of bytes read by the Read operation
		/// </returns>
		// NOTES
		// The command is passed to the wrapped BasicBRIReader; this method does not modify
		// any state of this object.
		public virtual int Execute( byte[] aCmdBuffer, byte[] aResponseBuffer )
		{
			return m_BasicBRIReader.Execute(aCmdBuffer, aResponseBuffer);
		}

		//------------------------------------------------------------------------------------

		// Basic Read (read all tags)
		/// <summary>
		/// Reads all the tag fields defined by the schema on all tags within range.
		/// The response timeout is set in the DefaultResponseTimeout property.
		/// </summary>
		/// <returns>
		/// Returns the true if the read was successful or false otherwise.
		/// </returns>
		/// <example>
		/// <code>
		/// String eventData;
		/// 
		/// EvtArgs = new Tag_EventArgs(tagInfo.Data, tagInfo.DataString);
		/// 
		/// //allocate new struct to store tag results
		/// newTag = new EVTADV_Tag_EventArgs(4096);
		/// 
		/// //get tag type --> if != 0, then escape error occurred
		/// tagType = SupportClass.UrShiftByte(EvtArgs.Data[sizeof(int)], offset);
		/// 
		/// //get tag ID
		/// eventData = SupportClass.ToCharArray(EvtArgs.Data, sizeof(int), EvtArgs.Data.Length - sizeof(int));
		/// newTag.tagID = new string(eventData).Trim();
		/// 
		/// //get RAW event data
		/// newTag.tagData = EvtArgs.DataString[EvtArgs.DataString.Length - 1];
		/// 
		/// //get signal strength
		/// sigStr = 2 * (SupportClass.UrShiftByte(EvtArgs.Data[sizeof(int)+1], offset) - 200);
		/// newTag.strSignalStrength = sigStr.ToString();
		/// </code>
		/// </example>
		// NOTES
		// This method is thread-safe as follows.  The BRIParser.GetTag method accesses the tag array.
		// It is protected by the monitor in this method.  The BRIParser.GetTag method accesses other object data
		// internally, such as the BasicBRIReader response data.  In order for this method's operation to be
		// thread-safe, these other members must not change until after this method has completed.  There is
		// exactly to one way that these member variables are set before this method has completed (CTOR), so
		// this method will return a tag data set that is protected during the copy.
		public virtual bool Read()
		{
			// R21 : thread-safe
			lock(this)
			{
				// The overloads chain while holding lock(this). Monitors in .NET are reentrant, so
				// the inner locks taken on the same thread do not block.
				return Read( null );
			}
		}
		// Query Read (read all tags, filtered)
		/// <summary>
		/// Reads all the tag fields defined by the schema, filtered by the query string specified in the input parameters, 
		/// on all tags within range.
		/// The response timeout is set in the DefaultResponseTimeout property.
		/// </summary>
		/// <param name="aFilter">
		/// The query string to filter the read from the specified tags.
		/// </param>
		/// <returns>
		/// Returns the true if the read was successful or false otherwise.
		/// </returns>
		// NOTES
		// This method is thread-safe as follows.  The BRIParser.GetTag method accesses the tag array.
		// It is protected by the monitor in this method.  The BRIParser.GetTag method accesses other object data
		// internally, such as the BasicBRIReader response data.  In order for this method's operation to be
		// thread-safe, these other members must not change until after this method has completed.  There is
		// exactly to one way that these member variables are set before this method has completed (CTOR), so
		// this method will return a tag data set that is protected during the copy.
		public virtual bool Read( String aFilter )
		{
			// R21 : thread-safe
			lock(this)
			{
				return Read( aFilter, m_sDefaultFieldSchema );
			}
		}

		// Query Read (read filtered fields of all tags)
		/// <summary>
		/// Reads all the tag fields defined by the schema, filtered by the query string specified in the input parameters, 
		/// on all tags within range.
		/// The response timeout is set in the DefaultResponseTimeout property.
		/// </summary>
		/// <param name="aFilter">
		/// The query string to filter the read from the specified tags.
		/// </param>
		/// <param name="aFieldSchema">
		/// The schema containing the fields to be read from the tag.
		/// </param>
		/// <returns>
		/// Returns the true if the read was successful or false otherwise.
		/// </returns>
		// NOTES
		// This method is thread-safe as follows.  The BRIParser.GetTag method accesses the tag array.
		// It is protected by the monitor in this method.  The BRIParser.GetTag method accesses other object data
		// internally, such as the BasicBRIReader response data.  In order for this method's operation to be
		// thread-safe, these other members must not change until after this method has completed.  There is
		// exactly to one way that these member variables are set before this method has completed (CTOR), so
		// this method will return a tag data set that is protected during the copy.
		public virtual bool Read( String aFilter, String aFieldSchema )
		{
			// R21 : thread-safe
			lock(this)
			{
				// Every read replaces the default schema with the one passed in, including null.
				// Read(filter) then carries that schema forward to later calls.
				m_sDefaultFieldSchema = aFieldSchema;

				// start basic read operation, not polling
				m_fStartContinuousRead = false;

				//create READ command
				byte[] cmd = createReadCommand(aFilter, aFieldSchema, 0);

				// execute the command
				String sResp = m_BasicBRIReader.Execute( new string( SupportClassAdv.ToCharArray(cmd) ) );

				// The text response is turned into signed bytes because that is the form the
				// parser takes.
				sbyte[] resp = SupportClassAdv.ToSByteArray( sResp );

				//each tag is stored in tag object
				return populateTags(resp);
			}
		}

		// Dispose
		/// <summary>
		/// Disposes the object.
		/// </summary>
		public virtual void Dispose()
		{
			try
			{
				// A close failure from the basic reader is ignored, so Dispose does not throw for
				// that exception type.
				m_BasicBRIReader.Close();
			}
			catch(BasicReaderException)
			{
			}
		}

		//==================================================================================
		// WRITE METHODS
		//==================================================================================

		/// <summary>
		/// Updates the tag object parameters to the hardware.
		/// </summary>
		/// <remarks>
		/// Iterates through the tags and fields, and checks to see which need to be written to the hardware.
		/// For each tag and field that need to be written, this method contructs a write command, sends it
		/// to the reader, and records the results in the field write status variable.
		/// </remarks>
		/// <returns>
		/// Returns the true if the write was successful or false otherwise.
		/// </returns>
		/// <example>
		/// The "numfields" parameter represents the number of fields in the field schema.
		/// The "numtags parameter represents the number of tags stored in the AdvBRIReader class.
		/// 
		/// If an individual tag update failes, then the field.IsWriteSuccess() should be called to 
		/// determine which field caused the failure.
		/// </example>
		// NOTES
		// This method is thread-safe as follows.  The method accesses the tag array it is protected by 
		// the monitor in this method.  The method accesses other object data
		// internally, such as the BasicBRIReader response data.  In order for this method's operation to be
		// thread-safe, these other members must not change until after this method has completed.
		public virtual bool Update()
		{
			// R21 : thread-safe
			lock(this)
			{
				// WRITE

				// start write operation, not polling
				m_fStartContinuousRead = false;

				bool retCode = true;
				bool localStatus = false;

				//Check to see if a read operation has been executed
				if( Tags == null || m_sSchemaFields == null )
					return false;

				// The keyword is read once per Update, because every tag in this call uses the
				// same reader attributes.
				String tagIDKeyword = TagIDKeyword;

				int numSchemaFields = m_sSchemaFields.Length;

				//Check to see if any tags are dirty
				for( int tagCount = 0; tagCount < Tags.Length; ++tagCount )
					if( Tags[tagCount].Dirty )
					{
						//Build the write string here
						bool addSeparatorFlag = true;

						int tagFieldCount = Tags[tagCount].TagFields.ItemCount;

						TagField[] aTagFieldArray = Tags[tagCount].TagFields.FieldArray;

						StringBuilder tmpWriteString = new StringBuilder( 100 );

						tmpWriteString.Append( BRI_WRITE_COMMAND_STR );
						tmpWriteString.Append( BRI_SPACE_STR );

						// The loop stops at whichever is shorter, the tag's field count or the
						// schema field count. This assumes field i of each tag lines up with
						// schema field i, and any fields past the shorter list are never written.
						for( int fieldCount = 0; !(fieldCount >= tagFieldCount || fieldCount >= numSchemaFields); fieldCount++ )
						{
							//Check for special fields, such as counters and passwords
							bool quotedRequiredFlag = false;

							//will only write dirty fields
							if( aTagFieldArray[fieldCount].Dirty )
							{
								// The flag is true only until the first dirty field is appended.
								// The comma separator therefore goes between fields and never
								// before the first one.
								if( false == addSeparatorFlag )	//add separator if at least one field has been added
									tmpWriteString.Append( BRI_WRITE_FIELD_SEPARATOR );
								else
									addSeparatorFlag = false;	//reset the separator flag

								//check for quotes needed on string data -- assumes that if string
								//data is required in the schema string topology, then it will be set 
								//in the tag fields.
								quotedRequiredFlag = m_sSchemaFields[fieldCount].ToUpper().StartsWith( BRI_STRING_FIELD_KEYWORD );

								tmpWriteString.Append( m_sSchemaFields[fieldCount]	);
								tmpWriteString.Append( BRI_EQUAL_STR );
								if( quotedRequiredFlag )
									tmpWriteString.Append( '"' );
								tmpWriteString.Append( aTagFieldArray[fieldCount].DataString );
								if( quotedRequiredFlag )
									tmpWriteString.Append( '"' );
							}//end of if dirty
						}//end of for 

						// The WHERE clause targets one tag by its key, so each dirty tag gets its
						// own WRITE command and its own reader round trip.
						tmpWriteString.Append( BRI_SPACE_STR );
						tmpWriteString.Append( BRI_WHERE_KEYWORD_STR );
						tmpWriteString.Append( BRI_SPACE_STR );
						tmpWriteString.Append( tagIDKeyword );
						tmpWriteString.Append( BRI_EQUAL_STR );
						// The tag key goes through a byte and back to chars, as the other command
						// strings in this class do.
						tmpWriteString.Append( new string( SupportClassAdv.ToCharArray( SupportClassAdv.ToByteArray( Tags[tagCount].TagKey ) ) ) );

						// execute the command
						String writeResp = m_BasicBRIReader.Execute( tmpWriteString.ToString() );

						sbyte[] writeRespArray = SupportClassAdv.ToSByteArray( writeResp );

						//each tag is stored in tag object
						localStatus = BRIParser.setWriteStatus( Tags[tagCount], writeRespArray, FIELD_SEPARATOR );

						//set the retCode to false if write was unsuccessful
						if( retCode && !localStatus )
							retCode = false;
					}

				return retCode;
			}
		}

		//==================================================================================
		//  STARTREADINGTAGS
		//----------------------------------------------------------------------------------
		/// <summary>
		/// Reads all tags within range continuously, using the schema or field schema specified in 
		/// in the respective field schema properties.
		/// The continuous read operation continues until the program calls StopReadingTags or the 
		/// program exits.
		/// </summary>
		/// <param name="aReportOption">
		/// The reporting option for tags.
		/// </param>
		/// <returns>
		/// Returns the true if the read was successful or false otherwise.
		/// </returns>
		// NOTES
		// This method is thread-safe.
		public virtual bool StartReadingTags( TagReportOptions aReportOption )
		{
			return StartReadingTags( null, m_sDefaultFieldSchema, aReportOption );
		}

		/// <summary>
		/// Reads all tags within range continuously, filtered on the query specified in the input parameters,
		/// using the schema or field schema specified in the respective field schema properties.
		/// The continuous read operation continues until the program calls StopReadingTags or the 
		/// program exits.
		/// </summary>
		/// <param name="aFilter">
		/// Contains a query string to filter the read from the specified tags.
		/// </param>
		/// <param name="aReportOption">
		/// The reporting option for tags.
		/// </param>
		/// <returns>
		/// Returns the true if the read was successful or false otherwise.
		/// </returns>
		// NOTES
		// This method is thread-safe.
		public virtual bool StartReadingTags( String aFilter, TagReportOptions aReportOption )
		{
			return StartReadingTags( aFilter, m_sDefaultFieldSchema, aReportOption );
		}

		/// <summary>
		/// Reads all tags within range continuously, filtered on the query specified in the input parameters,
		/// using the schema or field schema specified in the respective field schema properties.
		/// The continuous read operation continues until the program calls StopReadingTags or the 
		/// program exits.
		/// </summary>
		/// <param name="aFilter">
		/// Contains a query string to filter the read from the specified tags.
		/// </param>
		/// <param name="aFieldSchema">
		/// Contains the schema containing the fields to be read from the tag.
		/// </param>
		/// <param name="aReportOption">
		/// The reporting option for tags.
		/// </param>
		/// <returns>
		/// Returns the true if the read was successful or false otherwise.
		/// </returns>
		// NOTES
		// This method is thread-safe as follows.  All methods that access the tag array use the monitor in
		// this method.
		public virtual bool StartReadingTags( String aFilter, String aFieldSchema, TagReportOptions aReportOption )
		{
			// Only EVENT and POLL start a continuous read. Any other value returns false without
			// sending anything or changing state.
			switch( aReportOption )
			{
				case TagReportOptions.EVENT:
				case TagReportOptions.POLL:
				{
					lock(this)
					{
						// The schema and report option are stored before the command is sent, so
						// PollTags sees the POLL mode as soon as the flag below is set.
						m_sDefaultFieldSchema = aFieldSchema;

						m_iTagReportOption = aReportOption;

						// start polling read operation
						m_fStartContinuousRead = true;

						//create READ command
						byte[] aCmd = createReadCommand( aFilter, aFieldSchema, aReportOption );

						// execute the command
						string sResp = m_BasicBRIReader.Execute( new string( SupportClassAdv.ToCharArray( aCmd ) ) );

						sbyte[] resp = SupportClassAdv.ToSByteArray( sResp );

						// Success here only means the reader accepted the command. Tags arrive
						// later, either by event or through PollTags.
						return BRIParser.IsOK( resp );
					}
				}
			}

			return false;
		}

		//==================================================================================
		// POLLTAGS
		//
		// Performs a polling read of the tags
		//----------------------------------------------------------------------------------
		/// <summary>
		/// Polls the event queue to see if any events have arrived since the last poll.  
		/// </summary>
		/// <returns>
		/// Returns true if all of the tags returned from the event queue have been read successfully,
		/// or false otherwise.
		/// </returns>
		/// <example>
		/// <code>
		/// String eventData;
		/// 
		/// EvtArgs = new Tag_EventArgs(tagInfo.Data, tagInfo.DataString);
		/// 
		/// //allocate new struct to store tag results
		/// newTag = new  EVTADV_Tag_EventArgs(4096);
		/// 
		/// //get tag type --> if != 0, then escape error occurred
		/// tagType = SupportClass.UrShiftByte(EvtArgs.Data[sizeof(int)], offset);
		/// 
		/// //get tag ID
		/// eventData = SupportClass.ToCharArray(EvtArgs.Data, sizeof(int), EvtArgs.Data.Length - sizeof(int));
		/// newTag.tagID = new string(eventData).Trim();
		/// 
		/// //get RAW event data
		/// newTag.tagData = EvtArgs.DataString[EvtArgs.DataString.Length - 1];
		/// 
		/// //get signal strength
		/// sigStr = 2 * (SupportClass.UrShiftByte(EvtArgs.Data[sizeof(int)+1], offset) - 200);
		/// newTag.strSignalStrength = sigStr.ToString();
		/// </code>
		/// </example>
		// NOTES
		// This method is thread-safe.
		public virtual bool PollTags()
		{
			// Polling sends READ POLL only while a continuous read started in POLL mode is active.
			// In EVENT mode, or after a stop, it returns false and leaves the tag array as it is.
			if( m_fStartContinuousRead )
				if( TagReportOptions.POLL == m_iTagReportOption )
				{
					lock(this)
					{
						// polling read
						string sResp = m_BasicBRIReader.Execute( BRI_READ_POLL_STR );

						return populateTags( SupportClassAdv.ToSByteArray( sResp ) );
					}
				}

			return false;
		}

		//==================================================================================
		//  STOPREADINGTAGS
		//----------------------------------------------------------------------------------
		/// <summary>
		/// Stops the continuous read operation on the reader.
		/// </summary>
		// NOTES
		// This method is thread-safe.
		public virtual void StopReadingTags()
		{
			// R12 : thread-safe
			lock(this)
			{
				// The flag is cleared after the stop command returns. If Execute throws, the flag
				// stays set.
				String resp = m_BasicBRIReader.Execute( BRI_READ_STOP_STR );

				m_fStartContinuousRead = false;
			}
		}
		//==================================================================================
		// SETAUTOPOLLTRIGGEREVENTS
		//
		// BasicBRIReader interface
		//----------------------------------------------------------------------------------
		/// <summary>
		/// Automatically polls the event queue when Center Trigger or RFID Button events occur.  Otherwise,
		/// the user application has to poll the event queue manually.
		/// </summary>
		/// <param name="fEnabled">
		/// True to enable automatic polling.  False to disable automatic polling.
		/// </param>
		// NOTES
		// This property is thread-safe.
		public void SetAutoPollTriggerEvents( bool fEnabled )
		{
			// R21 : thread-safe
			m_BasicBRIReader.SetAutoPollTriggerEvents( fEnabled );
		}

		//------------------------------------------------------------------------------------
		// PRIVATE METHODS
		//------------------------------------------------------------------------------------

		//==================================================================================
		//  CREATEREADCOMMAND
		//
		//	Builds a READ command to be sent to the reader.
		//----------------------------------------------------------------------------------
		/// <summary>
		/// Returns the read command with the field and query strings attached.
		/// </summary>
		/// <param name="aFilter">
		/// Contains a query string to match tags to.
		/// </param>
		/// <param name="aFieldSchema">
		/// Contains the string that specifies the schema fields to read.
		/// </param>
		/// <param name="aReportOption">
		/// The reporting option for tags.
		/// </param>
		/// <returns>
		/// Returns the read command with the field and query strings attached.
		/// </returns>
		private byte[] createReadCommand( String aFilter, String aFieldSchema, TagReportOptions aReportOption )
		{
			// The buffer is sized in two passes: this first pass adds up every piece that will be
			// copied, and the second pass copies them in the same order. Any clause added to one
			// pass must be added to the other, or the copies will overrun or leave unused bytes at
			// the end.
			int totalBytes = BRIConstants.READ_COMMAND.Length;
			int spacesBytes = BRIConstants.SPACE_CHAR.Length;

			String fieldString = null;
			String whereString = null;

			if( aFieldSchema != null && aFieldSchema.Length > 0 )
			{
				// Each optional clause costs one separator plus its own length. For example, with
				// a 9-character schema, no filter and POLL, the total is READ_COMMAND.Length +
				// spacesBytes + 9 + spacesBytes + 9, the last 9 being "REPORT=NO".
				totalBytes	+= spacesBytes + aFieldSchema.Length;
				// Only the upper-cased copy is parsed into schema field names, but the schema
				// bytes actually sent to the reader are taken from the caller's original string.
				fieldString	= aFieldSchema.ToUpper();
			}
			
			// An empty or null filter leaves out the whole WHERE clause, keyword included, rather
			// than sending a WHERE with nothing after it.
			if( aFilter != null && aFilter.Length > 0 )
			{
				totalBytes += spacesBytes + BRIConstants.WHERE_KEYWORD.Length + spacesBytes + aFilter.Length;
				whereString = aFilter.ToUpper();
			}

			// A report option of 0, which the basic Read path passes, matches neither branch, so
			// no REPORT clause is added.
			if( TagReportOptions.EVENT == aReportOption )
				totalBytes += spacesBytes + BRI_TAG_REPORT_EVENT.Length;
			
			else if( TagReportOptions.POLL == aReportOption )
				totalBytes += spacesBytes + BRI_TAG_REPORT_NO.Length;

			byte[] finalString = new byte[totalBytes];

			//issue read tags here
			totalBytes = BRIConstants.READ_COMMAND.Length;
			
			Array.Copy( BRIConstants.READ_COMMAND, 0, finalString, 0, totalBytes );

			if( fieldString != null )
			{
				//Set the schema fields here so that they can be used later during the write operation.
				m_sSchemaFields = BRIParser.parseFieldSchema( SupportClassAdv.ToSByteArray( fieldString ) );

				Array.Copy( BRIConstants.SPACE_CHAR, 0, finalString, totalBytes, spacesBytes );
				
				totalBytes += spacesBytes;

				// The copy length is the character count of the schema, which matches the length
				// reserved in the sizing pass.
				Array.Copy( SupportClassAdv.ToByteArray( aFieldSchema ), 0, finalString, totalBytes, aFieldSchema.Length );
				
				totalBytes += aFieldSchema.Length;
			}

			if( whereString != null )
			{
				//validate the where expression first
				BRIParser.validateReadFilter( SupportClassAdv.ToSByteArray( whereString ) );

				//now, modify the string
				Array.Copy( BRIConstants.SPACE_CHAR, 0, finalString, totalBytes, spacesBytes );
				
				totalBytes += spacesBytes;

				Array.Copy( BRIConstants.WHERE_KEYWORD, 0, finalString, totalBytes, BRIConstants.WHERE_KEYWORD.Length );
				
				totalBytes += BRIConstants.WHERE_KEYWORD.Length;
				
				// space after WHERE keyword
				Array.Copy( BRIConstants.SPACE_CHAR, 0, finalString, totalBytes, spacesBytes );
				totalBytes += spacesBytes;
				
				Array.Copy( SupportClassAdv.ToByteArray( aFilter ), 0, finalString, totalBytes, aFilter.Length );
				
				totalBytes += aFilter.Length;
			}

			if( TagReportOptions.EVENT == aReportOption )
			{
				Array.Copy( BRIConstants.SPACE_CHAR, 0, finalString, totalBytes, spacesBytes );
				
				totalBytes += spacesBytes;

				Array.Copy( BRI_TAG_REPORT_EVENT, 0, finalString, totalBytes, BRI_TAG_REPORT_EVENT.Length );
				totalBytes += BRI_TAG_REPORT_EVENT.Length;
			}
			else if( TagReportOptions.POLL == aReportOption )
			{
				Array.Copy( BRIConstants.SPACE_CHAR, 0, finalString, totalBytes, spacesBytes );
				
				totalBytes += spacesBytes;

				Array.Copy( BRI_TAG_REPORT_NO, 0, finalString, totalBytes, BRI_TAG_REPORT_NO.Length );
				totalBytes += BRI_TAG_REPORT_NO.Length;
			}

			// The buffer is returned whole. It has no terminator, so its length is exactly the
			// command length.
			return finalString;
		}

		//==================================================================================
		//  POPULATETAGS
		//
		//	Parses the tag information from an array of bytes.
		//----------------------------------------------------------------------------------
		/// <summary>
		/// Populates the tag array based on the array of bytes passed into this method.
		/// </summary>
		/// <param name="bResp">
		/// The array of bytes containing the tag information from the read operation.
		/// </param>
		/// <returns>
		/// Returns the true if the read was successful or false otherwise.
		/// </returns>
		// NOTES
		// This method is thread-safe.
		private bool populateTags( sbyte[] bResp )
		{
			// The result stays false when the reader returns no tags at all, so an empty read
			// counts as unsuccessful even if nothing went wrong.
			bool	fNoErr = false;

			// R21 : thread-safe
			// protects m_Tags
			lock(m_TagsLock)
			{
				//create tag objects
				m_Tags = null;

				//each tag is stored in tag object
				m_Tags = BRIParser.GetTags( bResp, SupportClassAdv.ToSByteArray( FIELD_SEPARATOR ) );

				//populate BasicBRIReader array with tags, check for read errors
				if( m_Tags != null && m_Tags.Length > 0 )
					fNoErr = !IsTagError;
			}

			return fNoErr;
		}

		//==================================================================================
		//  INIT
		//----------------------------------------------------------------------------------
		/// <summary>
		/// Initializes the BasicBRIReader class, creates a ReaderAttributes class, 
		/// sets the field separator character for read operations, and enables ID reporting.
		/// </summary>
		/// <param name="aReaderURI">
		/// The URI of the reader to open.
		/// </param>
		private void init( String aReaderURI )
		{
			bool rCode = false;

			// R21 : thread-safe
			m_BasicBRIReader.Open( aReaderURI );

			Attributes = new ReaderAttributes( m_BasicBRIReader );

			// enable ID field output mode
			rCode = Attributes.SetIDREPORT(true);

			// BRIv3 : set field separator for read operations because field values can contain internal spaces!
			rCode = Attributes.SetFIELDSEP( FIELD_SEPARATOR );

			// The EventHandlerCenterTrigger and EventHandlerRFIDButton events are handled 
			// by the base object.
			m_BasicBRIReader.EventHandlerCenterTrigger += new CenterTrigger_EventHandler( m_BasicBRIReader_EventHandlerCenterTrigger );	
			// The handlers are attached after the port is opened and the settings are sent, so
			// events can only be forwarded from this point on.
			m_BasicBRIReader.EventHandlerDCE += new DCE_EventHandler( m_BasicBRIReader_EventHandlerDCE );	
			m_BasicBRIReader.EventHandlerGPIO += new GPIO_EventHandler( m_BasicBRIReader_EventHandlerGPIO );

			//EventHandlerInventory event is sent from the polling read operations.
			m_BasicBRIReader.EventHandlerRadio		+= new Radio_EventHandler(     m_BasicBRIReader_EventHandlerRadio		);
			m_BasicBRIReader.EventHandlerTag		+= new Tag_EventHandler(       m_BasicBRIReader_EventHandlerTag			);
			m_BasicBRIReader.EventHandlerOverflow	+= new Overflow_EventHandler(  m_BasicBRIReader_EventHandlerOverflow	);
		}

		/// <summary>
		/// Returns the enabled state of an RFID button.
		/// </summary>
		public bool IsRFIDButtonEnabled( RFIDButtonIDs ButtonID )
		{
			bool RetVal = false;

			try
			{
				if( IsConnected )
				{
					// The button name is searched for in the response first, and "=ON" is looked
					// for only after that point. The method is false when not connected, when the
					// name is missing, or on any exception.
					string sResp = Execute( "DCE BUTTON " + TranslateButtonID( ButtonID ) );
					// TranslateButtonID throws for an undefined enum value. The catch below turns
					// that into false.
					int SearchStart = sResp.IndexOf( TranslateButtonID( ButtonID ) );
					if( SearchStart != -1 )
						RetVal = ( ( sResp.IndexOf( "=ON", SearchStart ) == -1 ) ? false : true );
				}
			}
			catch
			{
				RetVal = false;
			}

			return RetVal;
		}

		/// <summary>
		/// Enables an RFID button and its associated events.  All RFID buttons are enabled 
		/// default when the BRI reader connects to a terminal.
		/// </summary>
		/// <returns>True if the returned string has no error, otherwise false.</returns>
		public bool RFIDButtonEnable( RFIDButtonIDs ButtonID )
		{
			bool RetVal = false;

			try
			{
				if( IsConnected )
				{
					string sResp = Execute( "DCE BUTTON " + TranslateButtonID( ButtonID ) + "=ON" );
					// Success means only that "ERR" does not appear anywhere in the response.
					if( sResp.IndexOf( "ERR" ) == -1 )
						RetVal = true;
				}
			}
			catch
			{
				RetVal = false;
			}

			return RetVal;
		}

		/// <summary>
		/// Disables an RFID button and its associated events.  All RFID buttons are enabled 
		/// default when the BRI reader connects to a terminal.
		/// </summary>
		/// <returns>True if the returned status string has no error, otherwise false.</returns>
		public bool RFIDButtonDisable( RFIDButtonIDs ButtonID )
		{
			bool RetVal = false;

			try
			{
				if( IsConnected )
				{
					string Resp = Execute( "DCE BUTTON " + TranslateButtonID( ButtonID ) + "=OFF" );
					if( Resp.IndexOf( "ERR" ) == -1 )
						RetVal = true;
				}
			}
			catch
			{
				RetVal = false;
			}

			return RetVal;
		}

	    private string TranslateButtonID( RFIDButtonIDs ButtonID )
		{
			string RetStr;

			switch( ButtonID )
			{
				case RFIDButtonIDs.LEFT:
					RetStr = "LEFT";
					break;
				case RFIDButtonIDs.RIGHT:
					RetStr = "RIGHT";
					break;
				case RFIDButtonIDs.CENTER:
					RetStr = "CENTER";
					break;
				default:
					// An enum value outside LEFT, RIGHT and CENTER throws. The public button
					// methods catch this and return false.
					throw new Exception( "Invalid button ID" );
			}

			return RetStr;
		}

		
		//------------------------------------------------------------------------------------

		/// <summary>
		/// Translates full button names to RFIDButtonIDs enumeration ID.
		/// </summary>
		private RFIDButtonIDs TranslateButtonID( string sButtonID )
		{
			RFIDButtonIDs RetBtnID;

            // Matching is exact and case-sensitive, so only the upper-case names are accepted.
            switch( sButtonID )
            {
				case "LEFT":
					RetBtnID = RFIDButtonIDs.LEFT;
					break;
				case "RIGHT":
					RetBtnID = RFIDButtonIDs.RIGHT;
					break;
				case "CENTER":
					RetBtnID = RFIDButtonIDs.CENTER;
					break;
				default:
					throw new Exception( "Invalid button ID" );
            }

			return RetBtnID;
		}

		//==================================================================================
		// m_BasicBRIReader EVENTS
		//----------------------------------------------------------------------------------
		private void m_BasicBRIReader_EventHandlerCenterTrigger( object sender, EVT_CenterTrigger_EventArgs CenterTrigger_EvtArgs )
		{
			// Each forwarder checks for subscribers first, so no event-args object is built when
			// nobody is listening.
			if( EventHandlerCenterTrigger != null )
			{
				EVTADV_CenterTrigger_EventArgs CenterTriggerEvtArgs 
					= new EVTADV_CenterTrigger_EventArgs( (int)CenterTrigger_EvtArgs.CenterTriggerState );

				EventHandlerCenterTrigger( this, CenterTriggerEvtArgs );
			}
		}

		private void m_BasicBRIReader_EventHandlerDCE( object sender, EVT_DCE_EventArgs DCE_EvtArgs )
		{
			//Set up seperate events for RFID button events.
			if( EVTADV_DCE_EventArgs.IsRFIDButtonEvent( DCE_EvtArgs.EventType ) )
			{
				if( EventHandlerRFIDButton != null )
				{
					EVTADV_RFIDButton_EventArgs RFIDButtonEvent = null;
					try
					{
						RFIDButtonEvent = new EVTADV_RFIDButton_EventArgs( DCE_EvtArgs );
					}
					catch
					{
						// If the button event data cannot be parsed into arguments, the event is
						// dropped silently instead of throwing on the basic reader's event path.
						return;
					}

					EventHandlerRFIDButton( this, RFIDButtonEvent );
				}
			}
			else if( EVTADV_DCE_EventArgs.IsDeviceConnectEvent( DCE_EvtArgs.EventType ) )
				{
					if( EventHandlerDeviceConnectState != null )
					{
						EVTADV_DeviceConnectStateEventArgs DeviceConnectStateEvent = null;
						try
						{
							DeviceConnectStateEvent = new EVTADV_DeviceConnectStateEventArgs( DCE_EvtArgs );
						}
						catch( BRIParserException )
						{
							// Connect-state events with data that cannot be parsed are likewise
							// dropped without being raised.
							return;
						}
						catch( Exception )
						{
							return;
						}

						EventHandlerDeviceConnectState( this, DeviceConnectStateEvent );
					}
				}
				else if( EventHandlerDCE != null )
				{
					// Only DCE events that are neither button nor connect events reach here. They
					// are passed on with their raw data and type.
					EVTADV_DCE_EventArgs DCE_EvtArgs2 = new EVTADV_DCE_EventArgs( DCE_EvtArgs.Data, DCE_EvtArgs.DataString, (int)DCE_EvtArgs.EventType );
					EventHandlerDCE( this, DCE_EvtArgs2 );
				}
		}
	
		private void m_BasicBRIReader_EventHandlerGPIO( object sender, EVT_GPIO_EventArgs GPIO_EvtArgs )
		{
			if( EventHandlerGPIO != null )
			{
				EVTADV_GPIO_EventArgs GPIO_EvtAdv = new EVTADV_GPIO_EventArgs( 
									GPIO_EvtArgs.TriggerName, 
									GPIO_EvtArgs.TriggerNameString,
									GPIO_EvtArgs.GPIOstate );
				EventHandlerGPIO( this, GPIO_EvtAdv );
			}
		}
		
		private void m_BasicBRIReader_EventHandlerRadio( object sender, EVT_Radio_EventArgs Radio_EvtArgs )
		{
			if( EventHandlerRadio != null )
			{
				EVTADV_Radio_EventArgs EVTadv_Radio_Args = new EVTADV_Radio_EventArgs( 
									Radio_EvtArgs.RadioDutyCycleTimeleft );
				EventHandlerRadio( this, EVTadv_Radio_Args );
			}
		}

		private void m_BasicBRIReader_EventHandlerTag( object sender, EVT_Tag_EventArgs Tag_EvtArgs )
		{
			if( EventHandlerTag != null )
			{
				EVTADV_Tag_EventArgs EvtTagArgs = 
					new EVTADV_Tag_EventArgs(
						Tag_EvtArgs.Data,
						Tag_EvtArgs.DataString );

				EventHandlerTag( this, EvtTagArgs );
			}
		}

		private void m_BasicBRIReader_EventHandlerOverflow( object sender, EVT_Overflow_EventArgs EvtArgs )
		{
			if( EventHandlerOverflow != null )
			{
				EVTADV_Overflow_EventArgs EvtOverflowArgs =
					new EVTADV_Overflow_EventArgs( 
						 EvtArgs.EventType );

				EventHandlerOverflow( this, EvtOverflowArgs );
			}
		}

		/// <summary>
		/// The advanced RFID button events for Compact Framework.
		/// </summary>
		public enum RFIDButtonIDs
		{
			/// <summary>
			/// Selects all RFID button events.
			/// </summary>
			CENTER = 1,

			/// <summary>
			/// Selects LEFT RFID button events.
			/// </summary>
			LEFT = 2,

			/// <summary>
			/// Selects RIGHT RFID button events.
			/// </summary>
			RIGHT = 3
		}
		
		/// <summary>
		/// The advanced RFID button states for Compact Framework.
		/// </summary>
		public enum RFIDButtonStates
		{
			/// <summary>
			/// RFID button in the RELEASED state.
			/// If specified in enable or disable RFD button state field, enables release state events for the RFID button specified.
			/// If enabled, event is included in the event list returned from an ENABLE or DISABLE operation.
			/// </summary>
			RELEASED = 0,
			
			/// <summary>
			/// RFID button in the PRESSED state.
			/// If specified in enable or disable RFD button state field, enables pressed state events for the RFID button specified.
			/// If enabled, event is included in the event list returned from an ENABLE or DISABLE operation.
			/// </summary>
			PRESSED = 1
		}
		
		/// <summary>
		/// The advanced tag report options for Compact Framework.
		/// </summary>
		public enum TagReportOptions
		{
			/// <summary>
			/// Tags are read based on EventQueue size or Timeout--whichever occurs first.
			/// </summary>
			EVENT = 1,

			/// <summary>
			/// Tags are read when the reader gets a NXT from the host application.
			/// </summary>
			POLL = 2
		}

		/// <summary>
		/// The advanced logger options class for Compact Framework.
		/// </summary>
		public class LoggerOptionsAdv : BasicBRIReader.LoggerOptions { }
	}
}
