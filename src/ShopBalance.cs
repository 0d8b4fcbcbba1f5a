/*
 * Indexes shop item settings by name. The constructor adds each array entry through AddItem, which
 * keeps the first item for a repeated name, and GetItem returns null for an unknown name rather
 * than throwing. ShopItemBalance is a serializable record of name, price and value whose ToString
 * wraps them in Unity rich-text colors.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ShopBalance
{
    public Dictionary<string, ShopItemBalance> items;

    public ShopBalance(ShopItemBalance[] itemsList)
    {
        items = new Dictionary<string, ShopItemBalance>();

        for( int i = 0; i < itemsList.Length; i++ )
        {
            AddItem(itemsList[i]);
        }
    }

    public void AddItem(ShopItemBalance item)
    {
        if( !items.ContainsKey(item.name) )
        {
            items.Add(item.name, item);
        }
    }

    public ShopItemBalance GetItem(string name)
    {
        if( items.ContainsKey(name) )
        {
            return items[name];
        }
        return null;
    }

}

[Serializable]
public class ShopItemBalance
{
    public string name;
    public int price;
    public float value;

    public ShopItemBalance() 
    {
    }

    public override string ToString()
    {
        return string.Format("<color=green>ShopItem</color> Name:<color=yellow>{0}</color> Price:<color=yellow>{1}</color> Value:<color=yellow>{2}</color>", name, price, value);
    }
} 
