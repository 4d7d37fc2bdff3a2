/*
 * Wraps two native configuration interfaces for an 802.11 radio: a profile-manager DLL that is
 * read from, and the ITCSS API that takes XML setting strings. The nested constant classes supply
 * the field names, fallback profile names and value strings that callers pass in. GetProfileNames
 * sizes a buffer with a first native call, fills it with a second and splits the result. If
 * anything fails, it returns four fixed names. SetField wraps a value in an XML fragment whose
 * shape depends on the field name, sends it through ITCSSSetW and reduces the outcome to 0 or -1.
 * The class keeps no state between calls.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Intermec.Communication.WLAN
{
    // managed wrappers
    public class WLAN80211pm
    {
        
        #region Field names

        /// <summary>
        /// Names used as the FieldName argument of SetField and GetField. SetField gives
        /// ZERO_CONFIG and five of the later names their own XML layout, and places every other
        /// name inside a per-profile group.
        /// </summary>
        public class FieldNames
        {
            public const string PROFILE_NAME = "ProfileName";
            public const string PROFILE_LABEL = "ProfileLabel";
            public const string SSID_VALUE = "SSID";
            public const string KEY1 = "Key1";
            public const string KEY2 = "Key2";
            public const string KEY3 = "Key3";
            public const string KEY4 = "Key4";
            public const string USER_PWD = "UserPassword";
            public const string USER_NAME = "UserName";
            public const string SUBJECT_NAME = "SubjectName";
            public const string COMMON_NAME1 = "CN1";
            public const string COMMON_NAME2 = "CN2";
            public const string PRESHARED_KEY = "PreSharedKey";
            public const string TTLS_OUTERNAME = "TTLSOuterName";

            public const string DEFAULT_KEY = "DefaultKeyID";
            public const string NETWORK_TYPE = "NetworkType";
            public const string PSMODE = "PSMode";
            public const string ASSOCIATION = "Association";
            public const string ENCRYPTION = "Encryption";
            public const string INNER_TTLS = "InnerAuthenticationTTLS";
            public const string PASSWORD_PROMPT = "PasswordPrompt";
            public const string VALIDATE_SERVER = "ValidateServerCert";
            public const string MIXED_CELL = "MixedCell";
            public const string LOGGING = "Logging";
            public const string DSCHANNEL = "DSChannel";
            public const string DETECT_ROGUE_AP = "DetectRogueAPs";

            public const string AUTH_8021X = "8021x";
            public const string INNER_EAP = "InnerEAP";
            public const string INNER_PEAP = "InnerAuthenticationPEAP";

            public const string CERT_IMPORT_ROOT = "ImportRoot";
            public const string CERT_IMPORT_USER = "ImportUser";

            /// <summary>
            /// SetField writes these three, like the two certificate-import names, directly under
            /// the security subsystem, so any profile name passed with them is ignored.
            /// </summary>
            public const string ACTIVE_PROFILE = "ActiveProfile";
            public const string CONFIGURE_PROFILE = "ConfigureProfile";
            public const string APPLY_SETTINGS = "ApplySettings";

            /// <summary>
            /// This is the only name SetField routes to the Communications subsystem instead of the
            /// security subsystem.
            /// </summary>
            public const string ZERO_CONFIG = "ZeroConfig";

        }

        #endregion

        #region Profile Names
        /// <summary>
        /// These are the four names GetProfileNames returns when native enumeration gives no usable
        /// result.
        /// </summary>
        public class ProfileNames
        {
            public const string PROFILE1 = "Profile_1";
            public const string PROFILE2 = "Profile_2";
            public const string PROFILE3 = "Profile_3";
            public const string PROFILE4 = "Profile_4";
        }
        #endregion

        #region Field values
        /// <summary>
        /// Value strings for SetField's szValue argument. Several of them share the text "On" or
        /// "Off", so the field name alone decides their meaning. None of them contain characters
        /// that SetField's XML escaping would change.
        /// </summary>
        public class FieldValues
        {
            //Authentication
            public const string NONE_STR = "None";
            public const string PEAP_STR = "PEAP";
            public const string TLS_STR = "TLS";
            public const string TTLS_STR = "TTLS";
            public const string LEAP_STR = "LEAP";
            public const string MD5_STR = "MD5";
            public const string TOKEN_CARD_STR = "Token Card";
            public const string MSCHAPV2_STR = "MS-Chapv2";
            //Association and encryption
            public const string OPEN_STR = "Open";
            public const string SHARED_STR = "Shared";
            public const string WPA_STR = "WPA";
            public const string NETWORK_EAP_STR = "Network EAP";
            public const string WEP_STR = "Wep";
            public const string TKIP_STR = "TKIP";
            public const string AES_STR = "Aes";
            public const string CKIP_STR = "CKIP";
            //Inner Authentication TTLS
            public const string PAP_STR = "Pap";
            public const string CHAP_STR = "Chap";
            public const string MSCHAP_STR = "MS-Chap";
            public const string PAP_TOKEN_STR = "Pap/Token Card";
            public const string EAP_STR = "EAP";
            public const string EAP_MSCHAPV2_STR = "EAP/MS-Chapv2";
            public const string EAP_TOKEN_STR = "EAP/Token Card";
            public const string EAP_MD5_STR = "EAP/MD5";

            public const string PWD_PROMPT_TRUE_STR = "Enabled";
            public const string PWD_PROMPT_FALSE_STR = "Disabled";

            public const string VALIDATE_SERVER_CERT_YES_STR = "Yes";
            public const string VALIDATE_SERVER_CERT_NO_STR = "No";

            public const string NETWORK_TYPE_INFRASTRUCTURE_STR = "Infrastructure";
            public const string NETWORK_TYPE_ADHOC_STR = "AdHoc";

            public const string POWER_MODE_CAM_STR = "Disabled(CAM)";
            public const string POWER_MODE_PSP_STR = "Enabled(PSP)";
            public const string POWER_MODE_FAST_PSP_STR = "Enabled(Fast PSP)";

            public const string MIXED_CELL_ON_STR = "On";
            public const string MIXED_CELL_OFF_STR = "Off";

            public const string IMPORT_CERT_FALSE_STR = "False";
            public const string IMPORT_CERT_TRUE_STR = "True";

            public const string LOGGING_ON_STR = "On";
            public const string LOGGING_OFF_STR = "Off";

            public const string ZERO_CONFIG_ON_STR = "On";
            public const string ZERO_CONFIG_OFF_STR = "Off";

            public const string ROGUE_AP_ON_STR = "On";
            public const string ROGUE_AP_OFF_STR = "Off";


        }
        #endregion
        
        #region Publicized Methods

        /***
         *
         * network card driver API
         *
         **/
        // get the value of the specified field
        [DllImport("80211pm.dll")]
        public static extern int GetField([MarshalAs(UnmanagedType.LPWStr)] string FieldName,
            [MarshalAs(UnmanagedType.LPWStr)] string ProfileName, uint dwMaxChars,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder szValue, out uint pdwValueChars);

        // get all the profile names
        [DllImport("80211pm.dll")]
        private static extern int GetProfileNamesMultiSZ(byte[] szInBuffer, out uint dwNumProfiles, ref uint dwBufferSize);

        /***
         * 
         * ITCSS API
         * 
         ***/

        [DllImport("ITCSSApi.DLL")]
        private static extern UInt32 ITCSSGetW ([MarshalAs(UnmanagedType.LPWStr)] string pszGetData,
                                                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszReturnedData,
                                                ref Int32 iDataSize,
                                                Int32 iTimeout);

        /// <summary>
        /// SetField counts only a return value of 0 as success. The returned-data buffer is sized
        /// by the caller and passed by reference with its capacity.
        /// </summary>
        [DllImport("ITCSSApi.DLL")]
        private static extern UInt32 ITCSSSetW ([MarshalAs(UnmanagedType.LPWStr)] string pszSetData,
                                                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszReturnedData,
                                                ref Int32 iDataSize,
                                                Int32 iTimeout);


 
        /// <summary>
        /// Returns the profile names reported by the native layer, or the four ProfileNames
        /// constants. It never returns null or an empty array.
        /// </summary>
        public static string[] GetProfileNames()
        {
            string[] profileNames = null;

            try
            {
                int ret = 0;

                uint dwNumProfiles = 0;

                uint dwBufferSize = 0;

                // get the proper buffer size
                ret = GetProfileNamesMultiSZ(null, out dwNumProfiles, ref dwBufferSize);

                // The first call passes no buffer and only reports the required size. The code
                // goes on only when that call returns 111 with a non-zero size. Any other result
                // falls through to the default list.
                if ((ret == 111) && (dwBufferSize > 0))
                {
                    // The reported size is used as a byte count, and the whole array is later
                    // decoded as UTF-16, two bytes per character.
                    byte[] pbData = new byte[dwBufferSize];

                    ret = GetProfileNamesMultiSZ(pbData, out dwNumProfiles, ref dwBufferSize);

                    if (ret == 0)
                    {
                        // parse the profile names buffer. Profile names are separated with \0
                        string pns = Encoding.Unicode.GetString(pbData, 0, pbData.Length);
                        // Trailing terminators are removed first so the split yields no empty
                        // entries. For example, the bytes for "A\0B\0\0" become "A\0B", which
                        // splits into {"A","B"}.
                        string pnsTrimmed = (pns.TrimEnd(new char[] { '\0' }));
                        // A buffer made up only of terminators leaves profileNames null, so the
                        // defaults are used.
                        if (pnsTrimmed.Length > 0)
                            profileNames = pnsTrimmed.Split(new char[] { '\0' });
                    }
                }
            }
            catch
            {
                // Any exception, including a DllNotFoundException when the native DLL cannot be
                // loaded, also ends in the default list.
                profileNames = null;
            }
            // if enumeration fails, just return 4 default profile names
            if (profileNames == null)
            {
                profileNames = new string[] { ProfileNames.PROFILE1, ProfileNames.PROFILE2,
                                                ProfileNames.PROFILE3, ProfileNames.PROFILE4 };
            }

            return profileNames;
        }

        /// <summary>
        /// Builds one XML setting for ITCSS and applies it. Returns 0 only when ITCSSSetW reports
        /// 0, and -1 for a non-zero status or an exception.
        /// </summary>
        public static int SetField(string FieldName, string ProfileName, string szValue)
        {
            int retval = -1;

            string strSetData;

            // The value and the profile name are XML-escaped, so characters such as < or & in
            // them are sent as text.
            szValue = System.Security.SecurityElement.Escape(szValue);
            // The escaped profile name is used only in the per-profile branch below. The field
            // name is inserted as given and is not escaped.
            ProfileName = System.Security.SecurityElement.Escape(ProfileName);

            // prepare XML configuration setting string
            if (FieldName == FieldNames.ZERO_CONFIG)
            {
                // For example, SetField(ZERO_CONFIG, anything, "On") sends <Subsystem
                // Name="Communications"><Group Name="802.11 Radio"><Field
                // Name="ZeroConfig">On</Field></Group></Subsystem>.
                strSetData = "<Subsystem Name=\"Communications\"><Group Name=\"802.11 Radio\">";
                strSetData += "<Field Name=\"ZeroConfig\">" + szValue + "</Field>";
                strSetData += "</Group></Subsystem>";
            }
            else
            {
                strSetData = "<Subsystem Name=\"Funk Security\">";
                // Each branch below compares the field name exactly, with case-sensitive string
                // equality. A name that matches none of them falls to the profile-group case at
                // the end.
                if (FieldName == FieldNames.ACTIVE_PROFILE)
                {
                    strSetData = strSetData + "<Field Name=\"ActiveProfile\">" + szValue + "</Field>";
                }
                else if (FieldName == FieldNames.APPLY_SETTINGS)
                {
                    strSetData = strSetData + "<Field Name=\"ApplySettings\">" + szValue + "</Field>";
                }
                else if (FieldName == FieldNames.CERT_IMPORT_ROOT)
                {
                    strSetData = strSetData + "<Field Name=\"ImportRoot\">" + szValue + "</Field>";
                }
                else if (FieldName == FieldNames.CERT_IMPORT_USER)
                {
                    strSetData = strSetData + "<Field Name=\"ImportUser\">" + szValue + "</Field>";
                }
                else if (FieldName == FieldNames.CONFIGURE_PROFILE)
                {
                    strSetData = strSetData + "<Field Name=\"ConfigureProfile\">" + szValue + "</Field>";
                }
                else
                {
                    // For example, SetField("SSID", "Profile_1", "a&b") produces <Subsystem
                    // Name="Funk Security"><Group Name="Profile" Instance="Profile_1"><Field
                    // Name="SSID">a&amp;b</Field></Group></Subsystem>.
                    strSetData = strSetData + "<Group Name=\"Profile\" Instance=\"" + ProfileName + "\">";
                    strSetData = strSetData + "<Field Name=\"" + FieldName + "\">" + szValue + "</Field>";
                    strSetData += "</Group>";
                }
                strSetData += "</Subsystem>";
            }

            // setup return buffer for ITCSSSetW. It always returns an empty string.
            Int32 dwReturnDataSize = 1024;
            // The StringBuilder capacity matches the size passed by reference to ITCSSSetW.
            // Whatever comes back in the buffer or the size is never read afterwards.
            StringBuilder strReturnedData = new StringBuilder(dwReturnDataSize);

            // make call to ITCSS
            try
            {
                // A timeout of 0 is passed to the native call. The call's result is the only thing
                // SetField inspects.
                UInt32 itcssret = ITCSSSetW(strSetData, strReturnedData, ref dwReturnDataSize, 0);

                // Any non-zero status leaves retval at its initial -1, so callers do not get the
                // native code.
                if (itcssret == 0)
                {
                    retval = 0;
                }
            }
            catch
            {
                // An exception from the call, such as a failure to load the DLL, gives the same -1
                // as a rejected setting, so callers cannot tell the two apart.
                retval = -1;
            }

            return retval;
        }

        #endregion
    }
}
