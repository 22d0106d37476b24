// Stand-in for the app store behind Muneris purchases (not this project's code): nobody pays
// here, so every purchase answers unpaid, unless a test's own call has made the next one paid.
using UnityEngine;

public static class AppStore
{
	static bool payNext;

	/// <summary>For tests only: the next purchase is paid.</summary>
	public static void PayNext()
	{
		payNext = true;
	}

	/// <summary>Printed as "store: purchase SKU -> paid|unpaid"; says whether it was paid.</summary>
	public static bool Purchase(string sku)
	{
		bool paid = payNext;
		payNext = false;
		Engine.Print("store: purchase " + sku + " -> " + (paid ? "paid" : "unpaid"));
		return paid;
	}
}
