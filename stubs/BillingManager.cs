// Stand-in for the billing plug-in (in-app purchases through the store): no store. It answers
// unpaid; only a test's own call to MarkPaid marks a purchase paid, as the store's answer would.
using UnityEngine;

public class BillingManager
{
	public static BillingManager Instance = new BillingManager();

	public void MapSKU() { Debug.Log( "billing: sku admob mapped" ); }
	public void Init() { Debug.Log( "billing: init" ); }
	public void Purchase( string sku ) { Debug.Log( "billing: " + sku + " not bought, unpaid" ); }

	public void MarkPaid( string sku )
	{
		if ( sku == "admob" )
			ManagerGoogle.Instance.DisableAdmob();
	}
}
