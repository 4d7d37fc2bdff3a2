using System;

namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Represents a GPI Trigger, which is defined by a combination of one or more input lines and the assigned action.
    /// For any event that matches the InputLineStates value, the specified action will be triggered.
    /// </summary>
    public class GPITrigger
    {
        #region Command format strings

        private const string m_sFormatSetTrigger = "TRIGGER \"{0}\" GPIOEDGE {1} {2} FILTER {3}";
        private const string m_sFormatAction = " ACTION \"{0}\"";
        private const string m_sFormatDeleteTrigger = "TRIGGER \"{0}\"";

        #endregion

        #region Private members

        private string m_sTriggerName;
        private string m_sActionName = string.Empty;

        private int m_iInputLineStates;
        private int m_iDelay;

        #endregion

        /// <summary>
        /// Constructs a new GPITrigger object that has a default input line setting (INPUT_1_LOW).
        /// TriggerName parameter must not be null, as the Connector uses that to group Triggers together.
        /// </summary>
        /// <param name="triggerName"></param>
        public GPITrigger(string triggerName)
        {
            m_sTriggerName = triggerName;

            m_iInputLineStates = GPITrigger.GPILineStates.INPUT_1_LOW;
        }

        /// <summary>
        /// Constructs a new GPITrigger object that will trigger only on the specified input line and its state.
        /// TriggerName parameter must not be null, as the Connector uses that to group Triggers together.
        /// </summary>
        /// <param name="triggerName"></param>
        /// <param name="inputLineStates"></param>
        public GPITrigger(string triggerName, int inputLineStates)
        {
            m_sTriggerName = triggerName;
            m_iInputLineStates = inputLineStates;
        }

        #region Public properties

        /// <summary>
        /// Get or Set the name of the Trigger.
        /// 
        /// The Trigger name is used by the GPIOConnector for grouping GPITrigger instancesets per port.
        /// This property is read/write.
        /// </summary>
        public string TriggerName
        {
            get { return m_sTriggerName; }
            set { m_sTriggerName = value; }
        }

        /// <summary>
        /// Get or Set the states of GPI input lines that cause this Trigger to change to "state 1". 
        /// 
        /// Combine GPILineStates members with the bitwise operator OR to specify 
        /// this setting, for example: (GPILineStates.INPUT_1_HIGH | GPILineStates.INPUT_3_HIGH).
        /// This property is read/write.
        /// </summary>
        public int InputLineStates
        {
            get { return m_iInputLineStates; }
            set { m_iInputLineStates = value; }
        }

        /// <summary>
        /// Get or Set the debouncing delay (in milliseconds) applied to the triggering event to remove bouncing 
        /// due to input line electrical noise.
        /// 
        /// In particular, when the input line goes high, and falls low within the Delay time, this is considered 
        /// bouncing (caused by electrical noise) and is filtered out. If the line stays high past the delay, then
        /// the action associated with the event is triggered.
        /// 
        /// This property is read/write.
        /// </summary>
        public int Delay
        {
            get { return m_iDelay; }
            set { m_iDelay = value; }
        }

        /// <summary>
        /// Get or Set the Action associated with the Trigger.
        /// 
        /// When the trigger event occurs, this Action will be published.
        /// 
        /// This property is read/write.
        /// </summary>
        public string ActionName
        {
            get { return m_sActionName; }
            set { m_sActionName = value; }
        }

        #endregion

        /// <summary>
        /// Override for getting the string representation of this Trigger, suitable for use in command strings.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Builds the GPIOEDGE arguments from the line-state flags. polarity has one bit per
            // input line used by this trigger, and state0 holds the level each of those lines must
            // reach, with 1 for high and 0 for low.
            int state0 = 0;
            int polarity = 0;

            // Each line is checked HIGH first, then LOW. The LOW mask clears only that line's bit
            // in state0, so if both flags are set for one line, LOW wins. Reordering the checks
            // would change that outcome.
            if ((m_iInputLineStates & GPITrigger.GPILineStates.INPUT_1_HIGH) > 0)
            {
                state0 |= GPITrigger.GPILineMasks.INPUT_1_HIGH;
                // Each line's polarity bit matches its GPILines value: 0x1, 0x2, 0x4, 0x8.
                polarity |= 0x1;
            }
            if ((m_iInputLineStates & GPITrigger.GPILineStates.INPUT_1_LOW) > 0)
            {
                state0 &= GPITrigger.GPILineMasks.INPUT_1_LOW;
                polarity |= 0x1;
            }

            if ((m_iInputLineStates & GPITrigger.GPILineStates.INPUT_2_HIGH) > 0)
            {
                state0 |= GPITrigger.GPILineMasks.INPUT_2_HIGH;
                polarity |= 0x2;
            }
            if ((m_iInputLineStates & GPITrigger.GPILineStates.INPUT_2_LOW) > 0)
            {
                state0 &= GPITrigger.GPILineMasks.INPUT_2_LOW;
                polarity |= 0x2;
            }

            if ((m_iInputLineStates & GPITrigger.GPILineStates.INPUT_3_HIGH) > 0)
            {
                state0 |= GPITrigger.GPILineMasks.INPUT_3_HIGH;
                polarity |= 0x4;
            }
            if ((m_iInputLineStates & GPITrigger.GPILineStates.INPUT_3_LOW) > 0)
            {
                state0 &= GPITrigger.GPILineMasks.INPUT_3_LOW;
                polarity |= 0x4;
            }

            if ((m_iInputLineStates & GPITrigger.GPILineStates.INPUT_4_HIGH) > 0)
            {
                state0 |= GPITrigger.GPILineMasks.INPUT_4_HIGH;
                polarity |= 0x8;
            }
            if ((m_iInputLineStates & GPITrigger.GPILineStates.INPUT_4_LOW) > 0)
            {
                state0 &= GPITrigger.GPILineMasks.INPUT_4_LOW;
                polarity |= 0x8;
            }
            
            // Example: INPUT_1_HIGH | INPUT_3_LOW (0x11 | 0x20 = 0x31) gives polarity 0x5 and
            // state0 0x1. With name "T" and Delay 0 this produces: TRIGGER "T" GPIOEDGE 5 1 FILTER
            // 0. The numbers are written in decimal.
            string cmd =  string.Format(m_sFormatSetTrigger, m_sTriggerName, polarity, state0, m_iDelay);
            
            // The ACTION clause is only appended when a name is set. A null ActionName is not
            // equal to string.Empty, so it appends an empty quoted action.
            if (m_sActionName != string.Empty)
            {
                cmd += string.Format(m_sFormatAction, m_sActionName);

            }
            return cmd;

        }

        internal string GetDeleteTriggerCommand()
        {
            // Deletion is keyed by trigger name only, so renaming a trigger after it has been set
            // means this command targets the new name.
            return string.Format(m_sFormatDeleteTrigger, m_sTriggerName);
        }

        /// <summary>
        /// Internal enumeration for GPI input lines.
        /// </summary>
        class GPILines
        {
            public const int INPUT_1 = 0x1;
            public const int INPUT_2 = 0x2;
            public const int INPUT_3 = 0x4;
            public const int INPUT_4 = 0x8;
        }
        
        /// <summary>
        /// Enumeration for supported GPI line states which define what causes a Trigger to change state to 'state 1'.
        /// Combine with bitwise OR operator to specify multiple lines. 
        ///
        /// If a specified line changes from a non-specified state to a specified state, this Trigger is considered 'state 1'.
        /// </summary>
        public class GPILineStates
        {
            /// <summary>
            /// Each input line uses two adjacent bits, the low one for HIGH and the high one for
            /// LOW. A line counts as used when either of its bits is set.
            /// </summary>
            public const int INPUT_1_HIGH = 0x1;
            public const int INPUT_1_LOW = 0x2;

            public const int INPUT_2_HIGH = 0x4;
            public const int INPUT_2_LOW = 0x8;

            public const int INPUT_3_HIGH = 0x10;
            public const int INPUT_3_LOW = 0x20;

            public const int INPUT_4_HIGH = 0x40;
            public const int INPUT_4_LOW = 0x80;

            private GPILineStates()
            {
            }
        }

        /// <summary>
        /// Masks for forming the GPI line commmands.
        /// </summary>
        class GPILineMasks
        {
            /// <summary>
            /// The HIGH masks are ORed into state0 to set that line's bit. The LOW masks are the
            /// 4-bit complement and are ANDed to clear only that line's bit, for example 0xE clears
            /// 0x1.
            /// </summary>
            public const int INPUT_1_HIGH = 0x1;
            public const int INPUT_1_LOW = 0xE;

            public const int INPUT_2_HIGH = 0x2;
            public const int INPUT_2_LOW = 0xD;

            public const int INPUT_3_HIGH = 0x4;
            public const int INPUT_3_LOW = 0xB;

            public const int INPUT_4_HIGH = 0x8;
            public const int INPUT_4_LOW = 0x7;
        }
    }
}
