// Stand-in for the analytics package (com.adjust.sdk): prints each event tracked, with its revenue.
using System.Globalization;
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        internal readonly string m_token;
        internal string m_revenue = "";
        public AdjustEvent(string eventToken) { m_token = eventToken; }
        public void setRevenue(double amount, string currency) => m_revenue = " revenue " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency;
    }

    public static class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent) => EngineHost.Print("adjust event " + adjustEvent.m_token + adjustEvent.m_revenue);
    }
}
