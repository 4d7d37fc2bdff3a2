namespace Intermec.DataCollection.RFID
{
	using System;
	
	///<summary>Wrapper class used to hold the data associated with a tag.</summary>
	public class Tag
	{
		#region Members

		//The identifier of the tag's type and it's unique serial number.
		//m_TagKey[0] = tag type
		//m_TagKey[1-15] = tag's unique serial number
		private sbyte[] m_TagKey = null;

		//The data fields associated with a tag.
		public TagFields TagFields;
		#endregion

		#region Constructors
		///<summary>Constructs a lightweight object encapsulating data about a tag.</summary>
		///<param name="aTagKey">The identifier of the tag's type and it's unique serial number. The first byte is
		///the type of tag and next N bytes is the unique tag id. For instance: "u720184849714801" holds the type "u",
		///which is a UCode tag and the unique tag id "7201848497148015".</param>
		public Tag(sbyte[] aTagKey)
		{
			m_TagKey = aTagKey;
			this.TagFields = new TagFields();
		}
		#endregion

		#region Object Methods
		///<summary>Returns a string representation of the Tag.</summary>
		///<returns>a string representation of the Tag.</returns>
		public override string ToString()
		{
			byte[] temp;
			temp = SupportClassAdv.ToByteArray(m_TagKey);
			
			// The first byte is the type and is dropped; a key of one byte or less gives "".
			if(m_TagKey.Length > 1)
				return (System.Text.Encoding.ASCII.GetString(temp,1,m_TagKey.Length-1));
			
			return "";
		}
		#endregion

		#region Properties
		///<summary>Returns the identifier of the tag's type and it's unique serial number. The first byte is
		///the type of tag and next N bytes is the unique tag id. For example: "u720184849714801" holds the type "u",
		///which is a UCode tag and the unique tag id "7201848497148015".</summary>
		public virtual sbyte[] TagKey
		{
			get
			{
				return m_TagKey;
			}
		}

		///<returns>boolean indicating whetherone or more data fields have been modified since the last read/write/execute operation.</returns>
		public virtual System.Boolean Dirty
		{
			get
			{
				return this.TagFields.Dirty;
			}
		}

		///<returns>boolean indicating whether there has been an error with the execution based on the field status.</returns>
		public bool IsError
		{
			get
			{
				bool bIsError = false;
				try
				{
					if (this.TagFields != null && this.TagFields.FieldArray != null)
					{
						foreach(TagField field in this.TagFields.FieldArray)
						{
							if (field.Status != 0)
							{
								// Any field with a non-zero status marks the whole tag as failed.
								return true;
							}
						}
					}
				}
				catch
				{
					// Any fault while scanning the fields counts as an error instead of escaping
					// the getter.
					bIsError = true;
				}
				return bIsError;
			}
		}

		#endregion
	}
}
