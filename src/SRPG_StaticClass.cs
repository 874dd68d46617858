/*
 * Static test purchase flags. IsBuyThisProduct checks the code for "NOAD", then "5th", then "6th",
 * returning the first matching flag, otherwise false.
 */
using System;
using UnityEngine;



public static class SRPG_StaticClass
{
	public static bool m_buyTest_5th = false;
	public static bool m_buyTest_6th = false;

	public static bool ConnectionIsAlive()
	{
		return true;
	}
	

	public static bool m_buyTest_NoAD = false;

	public static bool IsBuyThisProduct(string purchaseCode)
	{
		if (purchaseCode.Contains("NOAD"))
		{
			return m_buyTest_NoAD;
		}

		if (purchaseCode.Contains("5th"))
		{
			return m_buyTest_5th;
		}

		if (purchaseCode.Contains("6th"))
		{
			return m_buyTest_6th;
		}


		return false;
	}
	
}
