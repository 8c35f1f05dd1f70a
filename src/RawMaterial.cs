/*
 * Serializable pair of a raw material type and an amount, with a static lookup from MaterialType
 * to a string key; any type outside the five listed cases gives an empty string.
 */
using System;
using UnityEngine;

[Serializable]
public class RawMaterial  {

    public MaterialType Type;
    public int Amount;

    public static string ConvertToString(MaterialType type)
    {
        switch (type)
        {
            case MaterialType.Grain:
                return "STRING_GRAIN";
            case MaterialType.Ink:
                return "STRING_INK";
            case MaterialType.Marble:
                return "STRING_MARBLE";
            case MaterialType.Paper:
                return "STRING_PAPER";
            case MaterialType.Water:
                return "STRING_WATER";
        }
        return string.Empty;
    }
}
