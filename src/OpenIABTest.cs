/*
 * Runs in-app purchases through OpenIAB for the Google store and records what it can about each
 * purchase. Start maps every coin and booster SKU to itself for Google and initializes the
 * library. OnEnable and OnDisable attach and detach the eight billing handlers. The public Buy and
 * Booster methods start purchases, and results come back through those handlers. The handlers
 * update the log label, flag booster purchases in PlayerPrefs and BackController, and write the
 * purchase text to a file under persistentDataPath only when that file does not exist yet.
 */
using UnityEngine;
using OnePF;
using System;
using System.Collections.Generic;
using System.IO;
using Random = System.Random;

public class OpenIABTest : MonoBehaviour
{
	/// <summary>
	/// Each coin SKU is mapped to the same Google product id in Start and bought by the matching
	/// Buy method.
	/// </summary>
	private const string SKU_20 	= "coins_20";
	private const string SKU_100 	= "coins_100";
	private const string SKU_200 	= "coins_200";
	private const string SKU_500 	= "coins_500";
    private const string SKU_1000 	= "coins_1000";

	/// <summary>
	/// Booster SKUs share the "booster_" prefix that purchaseSucceededEvent tests for.
	/// </summary>
	private const string SKU_BOOSTER_2X 	= "booster_2x";
	private const string SKU_BOOSTER_3X 	= "booster_3x";
	private const string SKU_BOOSTER_5X 	= "booster_5x";
	

	/// <summary>
	/// Only billingSupportedEvent sets this to true.
	/// </summary>
	private bool _isInitialized = false;
	
	/// <summary>
	/// Holds the last non-null inventory from a successful query.
	/// </summary>
	private Inventory _inventory;

	
	// Constants
	private const float X_OFFSET = 10f;
	private const float Y_OFFSET = 10f;

	/// <summary>
	/// If either screen dimension is at least this many pixels, Button uses LARGE_HEIGHT.
	/// </summary>
	private const int SMALL_SCREEN_SIZE = 800;

	private const int LARGE_FONT_SIZE = 34;
	private const int SMALL_FONT_SIZE = 24;

	private const int LARGE_WIDTH = 380;
	private const int SMALL_WIDTH = 160;

	private const int LARGE_HEIGHT = 100;
	private const int SMALL_HEIGHT = 40;

	// Counters for button layout
	private int _column;
	/// <summary>
	/// Only Button changes these: _column alternates 0 and 1, and _row grows after every second
	/// button.
	/// </summary>
	private int _row;

	// Label to display log info
	private string _label = string.Empty;

	/// <summary>
	/// These must match the removals in OnDisable, or a re-enabled object would receive each
	/// callback twice.
	/// </summary>
	void OnEnable()
	{
		OpenIABEventManager.billingSupportedEvent 			+= billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent 		+= billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent 	+= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent 		+= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent 			+= purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent 			+= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent 	+= consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent 		+= consumePurchaseFailedEvent;
	}
	
	// Unsubscribe when closed
	void OnDisable()
	{
		OpenIABEventManager.billingSupportedEvent 			-= billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent 		-= billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent 	-= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent 		-= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent 			-= purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent 			-= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent 	-= consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent 		-= consumePurchaseFailedEvent;
	}

	// Map SKUs and initialize in app
	void Start()
	{
		// SKU mappings are registered before init is called.
		try
		{
			// Map all your SKUs for desired stores
			OpenIAB.mapSku(SKU_20, OpenIAB_Android.STORE_GOOGLE, SKU_20);
			OpenIAB.mapSku(SKU_100, OpenIAB_Android.STORE_GOOGLE, SKU_100);
			OpenIAB.mapSku(SKU_200, OpenIAB_Android.STORE_GOOGLE, SKU_200);
			OpenIAB.mapSku(SKU_500, OpenIAB_Android.STORE_GOOGLE, SKU_500);
			OpenIAB.mapSku(SKU_1000, OpenIAB_Android.STORE_GOOGLE, SKU_1000);

			OpenIAB.mapSku(SKU_BOOSTER_2X, OpenIAB_Android.STORE_GOOGLE, SKU_BOOSTER_2X);
			OpenIAB.mapSku(SKU_BOOSTER_3X, OpenIAB_Android.STORE_GOOGLE, SKU_BOOSTER_3X);
			OpenIAB.mapSku(SKU_BOOSTER_5X, OpenIAB_Android.STORE_GOOGLE, SKU_BOOSTER_5X);


			// Passed to init as the Google entry in storeKeys.
			String _base64EncodedPublicKey =  "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			
			// Initialize
			OpenIAB.init(new Options {checkInventoryTimeoutMs = 20000, discoveryTimeoutMs = 10000, checkInventory = false,  verifyMode = OptionsVerifyMode.VERIFY_SKIP,  storeKeys =  new Dictionary<string, string> {{OpenIAB_Android.STORE_GOOGLE, _base64EncodedPublicKey}},  storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT});
			
			// Billing support is reported later and separately through billingSupportedEvent.
			_label = "Done Bro";
			if(!_isInitialized)
				return;
		}
		catch(Exception e)
		{

		}
		
	}
	
	/// Button with auto step
	bool Button(String text)
	{
		// The width fits two columns with margins, e.g. Screen.width 1080 gives 520; column 1 then
		// starts at 10 + 20 + 520 = 550 and ends at 1070.
		float width  = Screen.width / 2f - X_OFFSET * 2f;
		// Rows are placed at Y_OFFSET + row*(Y_OFFSET + height), e.g. row 2 with height 100 is at
		// y = 230.
		float height = Screen.width >= SMALL_SCREEN_SIZE || Screen.height >= SMALL_SCREEN_SIZE ?  LARGE_HEIGHT : SMALL_HEIGHT;
		var ret = GUI.Button(new Rect(
			X_OFFSET + _column*X_OFFSET*2f + _column*width, 
			Y_OFFSET + _row*Y_OFFSET + _row*height, 
			width, height),
			text);
		
		_column++;
		
		// After the second button in a row, layout wraps to column 0 of the next row.
		if (_column > 1) {
			_column = 0;
			_row++;
		}
		
		return ret;
	}
	
	private void billingSupportedEvent() {
		_isInitialized = true;
		Debug.Log("billingSupportedEvent");
	}
	
	private void billingNotSupportedEvent(string error) {
		Debug.Log("billingNotSupportedEvent: " + error);
	}
	
	private void queryInventorySucceededEvent(Inventory inventory) {
		Debug.Log("queryInventorySucceededEvent: " + inventory);
		// A null inventory leaves the previous label and inventory in place.
		if (inventory != null) {
			_label = inventory.ToString();
			_inventory = inventory;
		}
	}
	
	private void queryInventoryFailedEvent(string error) {
		Debug.Log("queryInventoryFailedEvent: " + error);
		_label = error;
	}
	
	private void purchaseSucceededEvent(Purchase purchase) {
		Debug.Log("purchaseSucceededEvent: " + purchase);
		_label = "PURCHASED:" + purchase.ToString();
		// Only booster purchases store their SKU under "Product_ID" and raise the static flag;
		// coin purchases skip this.
		if (purchase.Sku.StartsWith("booster_"))
		{
			PlayerPrefs.SetString("Product_ID", purchase.Sku);
			BackController.isPurchased = true;
		}
		


		// consumePurchaseSucceededEvent uses the same path, so whichever handler runs first
		// creates the file and later calls return early without writing.
		string path = Application.persistentDataPath + "/MYFILENAME.txt";

		if(File.Exists(path))
		{
			
			Debug.Log(path + " already exists.");

			return;
		}

		// Reached only when the file is missing; Close flushes the single line to disk.
		StreamWriter sr = File.CreateText(path);
		sr.WriteLine ( string.Empty + purchase.ToString());
		sr.Close();
		


	}
	
	private void purchaseFailedEvent(int errorCode, string errorMessage) {
		Debug.Log("purchaseFailedEvent: " + errorMessage);
		// Only the message is shown; errorCode is not included.
		_label = "Purchase Failed: " + errorMessage;
	}

	
	private void consumePurchaseSucceededEvent(Purchase purchase) {
		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
		// The rest of this handler follows the same write-once file rule as
		// purchaseSucceededEvent.
		_label = "CONSUMED: " + purchase.ToString();


		string path = Application.persistentDataPath + "/MYFILENAME.txt";
        
		if(File.Exists(path))
		{
			
			Debug.Log(path + " already exists.");
			
			return;
		}
		
		StreamWriter sr = File.CreateText(path);
		sr.WriteLine ( string.Empty + purchase.ToString());
		sr.Close();
		
		
	}
	
	private void consumePurchaseFailedEvent(string error) {
		Debug.Log("consumePurchaseFailedEvent: " + error);
		_label = "Consume Failed: " + error;
	}

	/// <summary>
	/// Each Buy method passes an empty second argument, and its result arrives through
	/// purchaseSucceededEvent or purchaseFailedEvent.
	/// </summary>
	public void Buy20Coins() {

		OpenIAB.purchaseProduct(SKU_20, string.Empty);

	}

	public void Buy100Coins() {

		OpenIAB.purchaseProduct(SKU_100, string.Empty);

	}

	public void Buy200Coins() {

		OpenIAB.purchaseProduct(SKU_200, string.Empty);

	}

	public void Buy500Coins() {

		OpenIAB.purchaseProduct(SKU_500, string.Empty);

	}

	public void Buy1000Coins() {

		OpenIAB.purchaseProduct(SKU_1000, string.Empty);

	}


	/// <summary>
	/// A successful booster purchase also goes through the "booster_" branch in
	/// purchaseSucceededEvent.
	/// </summary>
	public void Booster_2x() {
		
		OpenIAB.purchaseProduct(SKU_BOOSTER_2X, string.Empty);
		
	}
	
	public void Booster_3x() {
		
		OpenIAB.purchaseProduct(SKU_BOOSTER_3X, string.Empty);
		
	}
	
	public void Booster_5x() {
		
		OpenIAB.purchaseProduct(SKU_BOOSTER_5X, string.Empty);
		
	}


}
