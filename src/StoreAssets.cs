/*
 * Holds store catalog data in public lists and hands it to Soomla through IStoreAssets. Callers
 * fill the lists. Each getter returns a fresh array copy, so later changes to a list don't reach
 * arrays already handed out.
 */
using System.Collections.Generic;
using Soomla.Store;

public class StoreAssets : IStoreAssets
{
    public List<VirtualCurrency> VirtualCurrencyList;
    public List<VirtualGood> VirtualGoodList;
    public List<VirtualCurrencyPack> VirtualCurrencyPackList;
    public List<VirtualCategory> VirtualCategoryList;

    public StoreAssets()
    {
        VirtualCurrencyList = new List<VirtualCurrency>();
        VirtualGoodList = new List<VirtualGood>();
        VirtualCurrencyPackList = new List<VirtualCurrencyPack>();
        VirtualCategoryList = new List<VirtualCategory>();
    }

    public int GetVersion()
    {
        // The catalog version is fixed at 0.
        return 0;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return VirtualCurrencyList.ToArray();
    }

    public VirtualGood[] GetGoods()
    {
        return VirtualGoodList.ToArray();
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return VirtualCurrencyPackList.ToArray();
    }

    public VirtualCategory[] GetCategories()
    {
        return VirtualCategoryList.ToArray();
    }
}
