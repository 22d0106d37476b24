// Stand-in for the ad network behind Muneris's offer count and takeovers (not this project's
// code): the offers it has for this device are the entries of a JSON array in its offers file,
// by default Muneris/offers.json beside the program, which lists one offer.
using System;
using System.IO;
using System.Text.Json.Nodes;

public static class AdNetwork
{
	static int offers = -1;

	/// <summary>Reads the offers from this file from now on.</summary>
	public static void Open(string offersFile)
	{
		offers = JsonNode.Parse(File.ReadAllText(offersFile)).AsArray().Count;
	}

	public static int GetOfferCount()
	{
		if (offers < 0) Open(Path.Combine(AppContext.BaseDirectory, "Muneris", "offers.json"));
		return offers;
	}
}
