/*
 * A component with a purchase API that never purchases anything. Initialize ignores its product
 * ids, and BuyProduct only writes the product id to the Unity log.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

//-----------------------------------------------------------------------------	
public class SoomlaPayment : MonoBehaviour
{
	/// <summary>
	/// Purchase stub: these events are declared but never raised, so subscribers never hear back.
	/// </summary>
	public event EventHandler<SoomlaMarketPurchaseEventArgs> OnSoomlaPurchase;

	public event EventHandler<ErrorEventArgs> OnSoomlaError;

	public event EventHandler<SoomlaMarketPurchaseEventArgs> OnSoomlaPurchaseCanceled;

	//--------------------------------------------------------------------------	
	public void Initialize(IEnumerable<string> ids)
	{
	}

	//--------------------------------------------------------------------------	
	public void BuyProduct(string id)
	{
		Debug.Log("id " + id);
	}
}

//-----------------------------------------------------------------------------	
public class SoomlaMarketPurchaseEventArgs : EventArgs
{
}
