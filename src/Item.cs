/*
 * Base component that tags an object with a category. Player.scoreWeights and Player.itemAmounts
 * are keyed by these categories.
 */
using UnityEngine;

public abstract class Item : MonoBehaviour
{
    public enum ItemType
    {
        Social,
        InteriorDesign,
        Pet,
        Garden,
        Family,
        Entertainment,
        Decoration,
        Bed,
        Generic
    }

    public ItemType itemType;
}
