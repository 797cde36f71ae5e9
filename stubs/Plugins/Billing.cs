// Plain stand-in for the app-store billing service (in-app purchases), which is not rebuilt here.
// It answers unpaid: a purchase always fails and a restore finds nothing. Only a test's own call
// to SetAnswerPaid makes it answer paid; nothing in src or the host calls it.
using System.Collections.Generic;

public static class Billing
{
	private static bool answerPaid;
	private static readonly List<string> owned = new List<string>();

	/// <summary>
	/// For tests only: paid makes each purchase succeed and be kept for a restore. Either way the
	/// products bought so far are forgotten.
	/// </summary>
	public static void SetAnswerPaid(bool paid)
	{
		answerPaid = paid;
		owned.Clear();
	}

	/// <summary>
	/// True when the product is paid for.
	/// </summary>
	public static bool Purchase(string productId)
	{
		if (answerPaid && !owned.Contains(productId))
		{
			owned.Add(productId);
		}
		return answerPaid;
	}

	/// <summary>
	/// The products paid for earlier.
	/// </summary>
	public static string[] RestorePurchases()
	{
		return owned.ToArray();
	}
}
