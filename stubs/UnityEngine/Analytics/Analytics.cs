// Stand-in for Unity Analytics (UnityEngine.Analytics): keeps and prints each event instead of sending it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static void CustomEvent(string name, IDictionary<string, object> values)
		{
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(name, values));
			Console.WriteLine("Analytics: " + name + (values == null ? "" : " {" + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)) + "}"));
		}

		public static void Transaction(string productId, decimal amount, string currency, string receipt, string signature)
		{
			// Drops the receipt and signature and logs a custom event, whereas Unity sends a real
			// transaction event with them.
			CustomEvent("Transaction", new Dictionary<string, object> { { "product", productId }, { "amount", amount }, { "currency", currency } });
		}
	}
}
