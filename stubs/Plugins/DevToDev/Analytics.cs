// Stand-in for DevToDev: DevToDev.Analytics. Nothing is sent.
namespace DevToDev
{
    public static class Analytics
    {
        public static void CustomEvent(string eventName)
        {
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
        }

        public static void Tutorial(int step)
        {
        }

        public static void CurrencyAccrual(int amount, string currencyName, AccrualType accrualType)
        {
        }
    }
}
