// Stand-in for the purchase plug-in's IapPopUp: the shop popup never opens and nothing is bought unless a
// test's own call says so.
using System.Collections.Generic;
using UnityEngine;

public class IapPopUp
{
    public enum IapShopType { Full_Level, All_Content }

    static readonly HashSet<IapShopType> purchased = new HashSet<IapShopType>();

    static IapPopUp()
    {
        Host.Resetting += purchased.Clear;
    }

    public static IapPopUp Instance => null;

    public static bool IsPurchased(IapShopType type) => purchased.Contains(type);

    // Test hook (not plug-in API).
    public static void SetPurchasedForTest(IapShopType type, bool bought)
    {
        if (bought) purchased.Add(type);
        else purchased.Remove(type);
    }
}
