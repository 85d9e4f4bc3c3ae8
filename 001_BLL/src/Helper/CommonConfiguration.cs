/*
 * Supplies static lookups: the current UI language, taken from the thread's culture, and fixed key
 * strings plus a SQL template for reading config parameters. Each key property returns its own
 * name as text, so the returned string, not the property name, is what must match the stored key.
 */
namespace BLL.Helper
{
    public static class CommonConfiguration
    {
        #region === Languages ===

        /// <summary> The current language </summary>
        public static Languages CurrentLanguage
        {
            // Only the culture name ar-EG, in any letter case, gives Arabic; ar-SA or plain ar
            // gives English.
            get { return System.Globalization.CultureInfo.CurrentCulture.Name.ToLower() == "ar-eg" ? Languages.Arabic : Languages.English; }
        }

        #endregion
    }

    public static class ConfigParametersKeys
    {
        /// <summary>Query used to get value of config parameter using the provided config key</summary>
        public static string QueryGetConfigParameterValueByKey
        {
            // The {0} slot already sits inside single quotes, so callers fill it with
            // string.Format and the bare key text.
            get { return "SELECT ConfigValue FROM ConfigParameter WHERE ConfigKey='{0}'"; }
        }
        #region === Config Parameters ===
        /// <summary>ShowEmployeesSubContracts page Key</summary>
        public static string ShowEmployeesSubContracts
        {
            get { return "ShowEmployeesSubContracts"; }
        }
        public static string ReadTimeAttandancePayRoll
        {
            get { return "ReadTimeAttandancePayRoll"; }
        }
        public static string DisplayPaySlipAfterSendNotif
        {
            get { return "DisplayPaySlipAfterSendNotif"; }
        }
        public static string DisplayPaySlipAfterClosingMonth
        {
            get { return "DisplayPaySlipAfterClosingMonth"; }
        }
        public static string WFMonthOfEndYear
        {
            get { return "WFMonthOfEndYear"; }
        }

        public static string RoundSalaryDetailsToInteger
        {
            get { return "RoundSalaryDetailsToInteger"; }
        }

        public static string WFStartPeriodTransaction => "WFStartPeriodTransaction";
        #endregion
    }
}
