/*
 * Classifies 32-bit status codes by the severity held in their top two bits, starting at bit 30: 0
 * is success, 1 informational, 2 warning and 3 error. Each check either masks the status with the
 * error value, which covers both bits, or shifts it right by 30.
 */
namespace Intermec
{
    class ErrorHandling
    {
        public const int ITC_WARNING_SEVERITY = 2;
        public const int ITC_SUCCESS_SEVERITY = 0;
        public const int ITC_INFORMATIONAL_SEVERITY = 1;
        public const int ITC_ERROR_SEVERITY = 3;


        public const byte ITC_SEVERITY_BITPOS = 30;

        /// <summary>
        /// 3 shifted left by 30 sets both top bits, so this value is also the mask for the whole
        /// severity field.
        /// </summary>
        public const int ITC_SEVERITYVALUE_ERROR = (ITC_ERROR_SEVERITY << ITC_SEVERITY_BITPOS);
        public const int ITC_SEVERITYVALUE_WARN = (ITC_WARNING_SEVERITY << ITC_SEVERITY_BITPOS);
        public const int ITC_SEVERITYVALUE_INFO = (ITC_INFORMATIONAL_SEVERITY << ITC_SEVERITY_BITPOS);
        public const int ITC_SEVERITYVALUE_SUCCESS = (ITC_SUCCESS_SEVERITY << ITC_SEVERITY_BITPOS);

        public static bool IsOK(int dwStatus)
        {
            // anything that is not an error -> ok
            if (((dwStatus) & ITC_SEVERITYVALUE_ERROR) != ITC_SEVERITYVALUE_ERROR)
                return true;

            return false;
        }

        public static bool IsSuccess(int dwStatus)
        {
            // The right shift on an int keeps the sign bit, so only statuses with the top bit
            // clear can give 0 or 1 here; for example 0x40000001 shifts to 1 and counts as
            // informational.
            if (((dwStatus) >> ITC_SEVERITY_BITPOS) == ITC_SUCCESS_SEVERITY)
                return true;

            return false;
        }

        public static bool IsInfo(int dwStatus)
        {
            if (((dwStatus) >> ITC_SEVERITY_BITPOS) == ITC_INFORMATIONAL_SEVERITY)
                return true;

            return false;
        }

        public static bool IsWarning(int dwStatus)
        {
            // The mask keeps only the severity bits; for example 0x80000005 masks to 0x80000000,
            // so it is a warning, and IsOK still returns true for it.
            if (((dwStatus) & ITC_SEVERITYVALUE_ERROR) == ITC_SEVERITYVALUE_WARN)
                return true;

            return false;
        }

        public static bool IsError(int dwStatus)
        {
            if (((dwStatus) & ITC_SEVERITYVALUE_ERROR) == ITC_SEVERITYVALUE_ERROR)
                return true;

            return false;
        }
    }
}
