/*
 * Trigger volume that tracks collectibles inside it. On entry it raises the per-type count in
 * Player.itemAmounts and passes the item's value to CalculateScore. On exit it lowers the count
 * and passes the negated value.
 */
using UnityEngine;

public class Home : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        CollectibleItem item = other.GetComponent<CollectibleItem>();
        if (item)
        {
            if (Player.instance.itemAmounts.ContainsKey(item.itemType))
            {
                // A type seen for the first time is added with a count of 1.
                Player.instance.itemAmounts[item.itemType] += 1;

            }
            else 
            { 
                Player.instance.itemAmounts.Add(item.itemType, 1);
            }
            Player.instance.CalculateScore(item.itemType, item.itemValue);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        CollectibleItem item = other.GetComponent<CollectibleItem>();
        if (item)
        {
            // The count never drops below zero, but the score call below runs even when this guard
            // fails.
            if (Player.instance.itemAmounts.ContainsKey(item.itemType) && Player.instance.itemAmounts[item.itemType] > 0)
            {
                Player.instance.itemAmounts[item.itemType] -= 1;
            }
            Player.instance.CalculateScore(item.itemType, -item.itemValue);
        }
    }
}
