using System;

namespace Intermec.DataCollection.RFID{


	/// <summary> This class represents the Event arguments for the EVENT_THERMAL (Thermal state) event.
	///</summary>
	///

	public class Thermal_EventArgs : EventArgs
	{
		#region Properties
		private ThermalState _State;
		/// <summary>
		/// The current state of the Thermal as interpreted from the string returned by the module.
		/// </summary>
		public ThermalState State
		{
			get
			{
				return _State;
			}
		}

		private String _StateString = "";

		public string StateString
		{
			get 
			{
				return this._StateString;
			}
		}

		/// <summary>
		/// Stays -1 when the event carries only a state word.
		/// </summary>
		private int _Temperature = -1;
		public int Temperature
		{
			get
			{
				return _Temperature;
			}
		}
		#endregion

		#region Constructors
		internal Thermal_EventArgs(System.String ThermalData)
		{
			// ThermalData should look like one of the following:
			// OVERTEMP
			// OVERTEMP 75C
			// NORMAL
			// NORMAL 50C

			string[] StrFrags = ThermalData.Split(' ');
			// Split always returns at least one element, so for non-null input this check always
			// passes.
			if( StrFrags.Length > 0)
			{
				_StateString = StrFrags[0];
				// Pull out the current state
				if(_StateString == ThermalState.NORMAL.ToString())
				{
					_State = ThermalState.NORMAL;
				}
				else if (_StateString == ThermalState.OVERTEMP.ToString())
				{
					_State = ThermalState.OVERTEMP;
				}
				else
				{
					_State = ThermalState.UNKNOWN;
				}

				// Pull out the temperature
				if(StrFrags.Length > 1)
				{
					try
					{
						// The temperature is the number before the 'C'. For example, "75C" gives
						// 75.
						int idx = StrFrags[1].IndexOf('C');
						if (idx > 0)
						{
							_Temperature = System.Convert.ToInt32(StrFrags[1].Substring(0, idx));
						}
						else
						{
							// -1 means no usable temperature: the 'C' is missing, the 'C' comes
							// first, or the text is not numeric.
							_Temperature = -1;
						}
					}
					catch
					{
						_Temperature = -1;
					}
				}
			}
		}
		#endregion

		#region Public enumerations
		/// <summary> Enumeration of thermal states.
		/// </summary>
		public enum ThermalState 
		{
			/// <summary>Unknown State </summary>
			UNKNOWN,
			/// <summary>Thermal state is NORMAL </summary>
			NORMAL,
			/// <summary>Thermal state is OVERTEMP </summary>
			OVERTEMP
		};
		#endregion

	}// end class

}// end namespace
