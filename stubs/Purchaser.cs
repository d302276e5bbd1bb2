// A plain stand-in for in-app billing: there is no store here, so every purchase answers unpaid and
// grants nothing. The saved flags "purchase_no_ads" and "purchaseallcars" record an earlier purchase;
// only a test sets them.
using UnityEngine;

public class Purchaser : MonoBehaviour
{
    public void BUY_10k_GOLD() => unpaid("10k gold");

    public void BUY_50k_GOLD() => unpaid("50k gold");

    public void BUY_100k_GOLD() => unpaid("100k gold");

    public void BUY_NO_ADS() => unpaid("no ads");

    public void BUY_ALL_CARS() => unpaid("all cars");

    public void BUY_ALL_LEVELS() => unpaid("all levels");

    private void unpaid(string product)
    {
        Debug.Log("purchase " + product + " asked: unpaid, nothing granted");
    }
}
