/*
 * Serializable pair of a goods type and an amount, with a static lookup from GoodsType to a string
 * key; any type outside the five listed cases gives an empty string.
 */
using System;
using UnityEngine;

[Serializable]
public class Goods  {

    public GoodsType Type;
    public int Amount;

    public static string ConvertToString(GoodsType type)
    {
        switch (type)
        {
            case GoodsType.Culture:
                return "STRING_CULTURE";
            case GoodsType.Drink:
                return "STRING_DRINK";
            case GoodsType.Education:
                return "STRING_EDUCATION";
            case GoodsType.Faith:
                return "STRING_FAITH";
            case GoodsType.Food:
                return "STRING_FOOD";
        }
        return string.Empty;
    }
}
