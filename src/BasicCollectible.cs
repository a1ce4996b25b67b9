/*
 * Adds a highlight child only to items whose type weight times value is positive, meaning
 * collecting them raises the score. OnCollect does nothing.
 */
using UnityEngine;

public class BasicCollectible : CollectibleItem
{
    [SerializeField]
    private Transform hilightPrefab;

    private void Start()
    {
        if (hilightPrefab)
        {
            // For example, weight -1 and value 3 give -3, so no highlight is added.
            if(Player.instance.scoreWeights[itemType] * itemValue > 0f)
            {
                var hilight = Instantiate(hilightPrefab);
                hilight.SetParent(this.transform, false);
            }
        }
        else
        {
            Debug.Log(this.name + " doesn't have highlight prefab");
        }
    }

    public override void OnCollect()
    {
        return;
    }
}
