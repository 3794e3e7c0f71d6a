/*
 * Runs subscription purchases, price lookups and purchase checks through the cross-platform in-app
 * billing plugin. Each store operation connects, makes its requests and disconnects in a finally
 * block, so no store connection is kept between calls. PlaceInAppPurchase builds a
 * ClassPurchasedItem record, fills it from the store result and reports it to the server through
 * SavePurchase, whether the purchase succeeded or not. Price lookups write localized prices into
 * the shared ClassGlobal.InAppPurchase list. The verification methods walk
 * ClassGlobal.PurchasedItem at most once a day per item, reset validity after the no-change date,
 * restore it when the store still lists the purchase, and report each checked item through
 * SavePurchaseVerification.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Globalization;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
namespace norriTo {
	//***************************
	//***************************
	public class ClassInAppPurchaseUtils {
		/// <summary>
		/// Returns true only when the store hands back a purchase; the failed, cancelled and
		/// exception cases still send a record to the server, with the reason in strServerMessage.
		/// </summary>
		public async Task<bool> PlaceInAppPurchase(ClassInAppPurchase clsIap){
			bool _ok = false;

			// The record starts as a failed attempt: empty store ids, validity false, duration 0
			// and valid-until equal to the purchase time. Only the success branch overwrites these
			// fields.
			ClassPurchasedItem _pi = new ClassPurchasedItem ();
			_pi.strUid = Guid.NewGuid ().ToString();
			_pi.strSku = clsIap.strSku;
			_pi.strOS = ClassGlobal.DeviceInfo.strOS;
			_pi.strPurchaseId = "";
			_pi.strPurchaseToken = "";
			_pi.strPurchaseState = "";
			_pi.IapType = clsIap.IapType;
			_pi.intSubscriptionDurationInMonth = 0;
			_pi.datePurchaseDate = DateTime.Now;
			_pi.dateValidUntil = DateTime.Now;
			_pi.boolPurchaseWasValid = false;
			_pi.strServerMessage = "";

			try
			{
				string productId = clsIap.strSku;

				//. Create an IInAppBilling Instance connected to the Store.
				var connected = await CrossInAppBilling.Current.ConnectAsync ();

				if (!connected) {
					_pi.strServerMessage = "Couldn't connect to billing, could be offline!";
					//. IAP Objekt an Server melden, speichern
					var okW = await SavePurchase (_pi);
					ShowMsg (_pi.strServerMessage );
					// This early return skips the SavePurchase call at the end, so the record is
					// still sent exactly once; the finally block still disconnects.
					return _ok ;
				}

				// The store is always asked for a subscription, whatever clsIap.IapType holds.
				InAppBillingPurchase purchase = await CrossInAppBilling.Current.PurchaseAsync (productId, ItemType.Subscription, "apppayload");

				// A null result counts as not purchased. _ok stays false, but the record is still
				// saved below.
				if (purchase == null) {
					_pi.strServerMessage = "Not purchased.";
					ShowMsg (_pi.strServerMessage );
				} else {
					var purchaseIdentifier = purchase.Id;
					var purchaseToken = purchase.PurchaseToken;
					var purchaseState = purchase.State;

					_pi.intSubscriptionDurationInMonth = clsIap.intSubscriptionDurationInMonth;
					_pi.strPurchaseId = purchase.Id;
					_pi.strPurchaseToken = purchase.PurchaseToken;
					_pi.strPurchaseState = purchase.State.ToString ();
					// AddMonths clamps to the month's last day. For example, a 1-month purchase on
					// 31 January is valid until 28 or 29 February, at the same time of day.
					_pi.dateValidUntil = _pi.datePurchaseDate.AddMonths (_pi.intSubscriptionDurationInMonth);
					_pi.boolPurchaseWasValid = true;
					_pi.strServerMessage = "Purchased... (" + purchaseIdentifier + ")(" + purchaseToken + ")(" + purchaseState + ")";
					_ok = true;
				}
			}
			catch (Exception ex)
			{
				//Something bad has occurred, alert user
				ShowMsg("Following error occured: (" + ex.Message + ")");
				// The exception text travels to the server in the saved record.
				_pi.strServerMessage = ex.Message;
			}
			finally
			{
				//Disconnect, it is okay if we never connected, this will never throw an exception
				await CrossInAppBilling.Current.DisconnectAsync();
			}

			//. IAP Objekt an Server melden, speichern
			var ok = await SavePurchase (_pi);

			return  _ok;
		}

		//***************************
		public async Task<String> GetSingleProducIntormation (string productId){
			string _strPrice = "";
			try
			{
				//. Create an IInAppBilling Instance connected to the Store.
				var connected = await CrossInAppBilling.Current.ConnectAsync ();

				if (!connected) {
					return "";
				}

				var productIds = new [] { productId };
				var itemType = ItemType.Subscription;
				IEnumerable<InAppBillingProduct> items = await CrossInAppBilling.Current.GetProductInfoAsync(itemType, productIds);

				// If the store returns several items, the last one's price wins.
				foreach (var item in items) {
					_strPrice = item.LocalizedPrice;
				}
			}
			catch (Exception e)
			{
			}
			finally
			{
				//Disconnect, it is okay if we never connected, this will never throw an exception
				await CrossInAppBilling.Current.DisconnectAsync();
			}

			return _strPrice;
		}
		//***************************
		public async Task<bool> GetProducIntormation (string[] productIds){
			bool _ok = false;
			try
			{
				//. Create an IInAppBilling Instance connected to the Store.
				var connected = await CrossInAppBilling.Current.ConnectAsync ();

				if (!connected) {
					return _ok ;
				}

				var itemType = ItemType.Subscription;
				// Prices arrive only through this lookup. The method's result comes from the side
				// effect on ClassGlobal.InAppPurchase.
				IEnumerable<InAppBillingProduct> items = await CrossInAppBilling.Current.GetProductInfoAsync(itemType, productIds);

				foreach (var item in items) {
					// Every store item is compared with every configured product, so all entries
					// that share a SKU receive the same price.
					foreach(ClassInAppPurchase o in ClassGlobal.InAppPurchase){
						if (o.strSku == item.ProductId) {
							o.strCurrency = item.LocalizedPrice;
						}
					}
				}

			}
			catch (Exception e)
			{
			}
			finally
			{
				//Disconnect, it is okay if we never connected, this will never throw an exception
				await CrossInAppBilling.Current.DisconnectAsync();
			}

			return _ok;
		}

		//***************************
		//. sollte beim App Start aufgerufen werden
		//. jedesmal 
		public async Task<bool> VerifyAllPurchaseStatus(){
			/*
			- check if it was last verified within this day... if yes, nothing
			- apply changes if needed -  if there was no change yet in this day, set to false
			- check for new purchases weher boolPurchaseWasValid ist false
			*/
			bool _ok = false;
			try
			{

				var connected = await CrossInAppBilling.Current.ConnectAsync ();

				if (!connected) {
					return _ok ;
				}

				// An item is due once more than a day has passed since its last check. For
				// example, if it was last checked yesterday at 10:00, it is due from 10:00 today.
				// Its default 1900 date makes it due at once. Due items past their no-change date
				// are set invalid here, before the store is queried.
				foreach (ClassPurchasedItem o in ClassGlobal.PurchasedItem){
					if (DateTime.Now > o.dateLastVerifiedDate.AddDays(1)) {
						// While the no-change date lies in the future, the item's validity is left
						// as it is.
						if (o.dateNoChangeUntilDate > DateTime.Now) {
							//. frist läuft noch
						} else {
							//. frist ist vorbei, das heißt, ein ungeprüfter Kauf = ungültig, da er nicht in Android/IOS vorhanden war
							//. "true" kommt später von der überprüfung vom Server
							o.boolPurchaseWasValid = false; 
						}
					}
				}

				// Fetched once and reused for every item below.
				var purchases = await CrossInAppBilling.Current.GetPurchasesAsync (ItemType.Subscription);

				foreach (ClassPurchasedItem o in ClassGlobal.PurchasedItem){
					if (DateTime.Now > o.dateLastVerifiedDate.AddDays(1)) {
						// Stamped before matching, so an item the store doesn't list is not
						// checked again for another day.
						o.dateLastVerifiedDate = DateTime.Now;
						//******************
						if (o.dateNoChangeUntilDate > DateTime.Now) {
							//. frist läuft noch
						} else {
							//. frist ist vorbei, das heißt, ein ungeprüfter Kauf = ungültig, da er nicht in Android/IOS vorhanden war
							//. "true" kommt später von der überprüfung vom Server
							o.boolPurchaseWasValid = false; 

							//. verifizieren
							foreach (InAppBillingPurchase p in purchases){
								//. wg. Zugriff auf Objektvariablen von Thread aus:
								bool bla = false;
								// A match needs both the SKU and the purchase id stored by
								// PlaceInAppPurchase, which ties the record to one particular
								// store transaction.
								if (o.strSku.ToString().Equals(p.ProductId) && o.strPurchaseId.ToString().Equals(p.Id)) {
									bla = true;
								}
								if (bla) {
									o.boolPurchaseWasValid = true;
									break;
								}
							}
						}
						//********** IAP Objekt speichern
						var ok = await SavePurchaseVerification (o);
					}
				}
			}
			catch (Exception e)
			{
			}
			finally
			{
				//Disconnect, it is okay if we never connected, this will never throw an exception
				await CrossInAppBilling.Current.DisconnectAsync();
			}
			return _ok;

		}


		//*****************************
		public async Task<bool> SetValuesInPurchasedItemAfterValidation (InAppBillingPurchase iapFromStore){
			/*
			- check if it was last verified within this day... if yes, nothing
			- apply changes if needed -  if there was no change yet in this day, set to false
			- check for new purchases weher boolPurchaseWasValid ist false
			*/
			bool _ok = true;
			// Applies the same daily rule as VerifyAllPurchaseStatus, but against a single store
			// purchase, and matches on the SKU only.
			foreach (ClassPurchasedItem o in ClassGlobal.PurchasedItem){
				if (DateTime.Now > o.dateLastVerifiedDate.AddDays(1)) {
					o.dateLastVerifiedDate = DateTime.Now;
					//******************
					if (o.dateNoChangeUntilDate > DateTime.Now) {
						//. frist läuft noch
					} else {
						//. frist ist vorbei, das heißt, ein ungeprüfter Kauf = ungültig, da er nicht in Android/IOS vorhanden war
						//. "true" kommt später von der überprüfung vom Server
						o.boolPurchaseWasValid = false; 

						//. verifizieren
						if (o.strSku.ToString().Equals(iapFromStore.ProductId)) {
							o.boolPurchaseWasValid = true;
						}
					}
					// Overwritten for each due item, so the result reflects the last item checked.
					// It is true when no item was due.
					_ok = o.boolPurchaseWasValid;
					//********** IAP Objekt speichern
					var ok = await SavePurchaseVerification (o);
				}
			}
			return _ok;
		}

		//***************************
		//. läd alle Währungseinheiten, welche dem Kunden angezeigt werden sollen
		public async Task<bool> LoadCurrencyFromServer(){
			bool _ok = true;
			// With an empty product list no store call is made and true is returned.
			if (ClassGlobal.InAppPurchase.Count > 0) {
				// This class keeps no state, so the fresh instance behaves as this one would.
				ClassInAppPurchaseUtils _iap = new ClassInAppPurchaseUtils ();

				// The SKUs are collected in the list's order for a single price query.
				string[] _strIds = new string[ClassGlobal.InAppPurchase.Count];
				for (int i = 0;i<ClassGlobal.InAppPurchase.Count;i++){
					_strIds [i] = ClassGlobal.InAppPurchase [i].strSku.ToString ();
				}

				var ok = await _iap.GetProducIntormation(_strIds);
			}
			return _ok;
		}
		//***********************************
		public void ShowMsg(string strMessage){
			var progressConfig = new Acr.UserDialogs.AlertConfig ();

			progressConfig.SetTitle(Resx.AppResources.Alert_Info);
			progressConfig.SetOkText(Resx.AppResources.Alert_Ok);
			progressConfig.SetMessage(strMessage);

			// AlertAsync is not awaited, so the caller carries on (disconnecting, saving) while
			// the dialog is still open.
			Acr.UserDialogs.UserDialogs.Instance.AlertAsync(progressConfig);
		}

		//***********************************
		public async Task<bool> SavePurchase(ClassPurchasedItem pi) {
			bool _ok = true;

			//. IAP Objekt an Server melden
			DataHandler data = new DataHandler ();

			dataRequest request = new dataRequest ();
			request.clsPurchasedItem = pi;
			// The type code tells the server this is a new purchase record. Verification reports
			// use R1012.
			request.strType = "R1010";
			// The server response is not inspected; the method returns true either way.
			var result = await data.RequestGenericResponse (request);

			return _ok;
		}

		//*********************************
		public async Task<bool> SavePurchaseVerification(ClassPurchasedItem pi) {
			bool _ok = true;

			//. IAP Objekt an Server melden
			DataHandler data = new DataHandler ();

			dataRequest request = new dataRequest ();
			request.clsPurchasedItem = pi;
			request.strType = "R1012";

			// The response is ignored, just as in SavePurchase.
			var result = await data.RequestGenericResponse (request);

			return _ok;
		}
	}

	//*********************************
	public class ClassPurchasedItem {
		/// <summary>
		/// Defaults are empty strings, so string comparisons on a new record never meet null.
		/// </summary>
		public string strUid {
			get;set;
		} = "";
		public string strSku{
			get;set;
		}= "";
		public string strOS {
			get;set;
		} = "";
		public string strPurchaseId{
			get;set;
		}= "";
		public string strPurchaseToken{
			get;set;
		}= "";
		public string strPurchaseState {
			get;set;
		} = "";
		public ClassUtils.enuIapType IapType {
			get;set;
		} = ClassUtils.enuIapType.SubscriptionRenew;
		/// <summary>
		/// Defaults to 1 month, but PlaceInAppPurchase sets 0 until a purchase succeeds.
		/// </summary>
		public int intSubscriptionDurationInMonth {
			get;set;
		} = 1;
		public DateTime datePurchaseDate{
			get;set;
		}= DateTime.ParseExact("01/01/1900", "dd/MM/yyyy", CultureInfo.InvariantCulture);
		public DateTime dateValidUntil{
			get;set;
		}= DateTime.ParseExact("01/01/1900", "dd/MM/yyyy", CultureInfo.InvariantCulture);
		public bool boolPurchaseWasValid{
			get;set;
		}
		public string strCurrency{
			get;set;
		}="";
		public double doublePrice{
			get;set;
		}
		public string strServerMessage{
			get;set;
		}="";
		public DateTime dateNoChangeUntilDate{
			// While this date lies in the future, the daily checks leave boolPurchaseWasValid
			// unchanged.
			get;set;
		}= DateTime.ParseExact("01/01/1900", "dd/MM/yyyy", CultureInfo.InvariantCulture);
		/// <summary>
		/// The 1900 default makes a new record due for its first store check right away.
		/// </summary>
		public DateTime dateLastVerifiedDate{
			get;set;
		}= DateTime.ParseExact("01/01/1900", "dd/MM/yyyy", CultureInfo.InvariantCulture);
	}
}
