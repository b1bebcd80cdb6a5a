// Stand-in for the Partytrack analytics plug-in: nothing is sent anywhere; a reported payment is
// printed as one log line.

using UnityEngine;

public class Partytrack {

	public static void sendPayment (string item_name, float item_num, string item_price_currency, double item_price) {
		Debug.Log("Partytrack.sendPayment: " + item_name + " x" + item_num + ", " + item_price + " " + item_price_currency);
	}
}
