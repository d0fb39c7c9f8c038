/*
 * A singleton with purchase and spent-credit logging methods. Each one builds a string-keyed
 * parameter dictionary holding the package name or purchased item.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelperFacebookTracking : Singleton<HelperFacebookTracking>
{
    public void LogPurchase(float priceAmount, string priceCurrency, string packageName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["tanoojump_packagename"] = packageName;
    }

    public void LogSpentCredits(int numGold, string storeItem)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["tanoojump_purchased_item"] = storeItem;
    }
}
