/*
 * Fills a text box with the player's likes and dislikes, read from the sign of each category's
 * score weight. Positive weights go under "like", negative ones under "hate", and a weight of zero
 * appears in neither list. InteriorDesign lists one opposite entry in each list. Family, Bed and
 * Generic are not shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Help : MonoBehaviour
{
    public Text text;
    // Start is called before the first frame update
    void Start()
    {
        string like = "Things I like:\n";
        if (Player.instance.scoreWeights[Item.ItemType.Social] > 0.0f)
            like += "-Neighbors\n";
        if (Player.instance.scoreWeights[Item.ItemType.InteriorDesign] > 0.0f)
            like += "-Nice furnitures\n";
        // A negative InteriorDesign weight lists modest furniture as liked. The dislike checks
        // below mirror this, so either sign puts one entry in each list.
        if (Player.instance.scoreWeights[Item.ItemType.InteriorDesign] < 0.0f)
            like += "-Modest furnitures\n";
        if (Player.instance.scoreWeights[Item.ItemType.Pet] > 0.0f)
            like += "-Animals\n";
        if (Player.instance.scoreWeights[Item.ItemType.Garden] > 0.0f)
            like += "-Flowers\n";
        if (Player.instance.scoreWeights[Item.ItemType.Decoration] > 0.0f)
            like += "-Decorations\n";
        if (Player.instance.scoreWeights[Item.ItemType.Entertainment] > 0.0f)
            like += "-Electronics\n";

        string dislike = "Things I hate:\n";
        if (Player.instance.scoreWeights[Item.ItemType.Social] < 0.0f)
            dislike += "-Neighbors\n";
        if (Player.instance.scoreWeights[Item.ItemType.InteriorDesign] < 0.0f)
            dislike += "-Nice furnitures\n";
        if (Player.instance.scoreWeights[Item.ItemType.InteriorDesign] > 0.0f)
            dislike += "-Modest furnitures\n";
        if (Player.instance.scoreWeights[Item.ItemType.Pet] < 0.0f)
            dislike += "-Animals\n";
        if (Player.instance.scoreWeights[Item.ItemType.Garden] < 0.0f)
            dislike += "-Flowers\n";
        if (Player.instance.scoreWeights[Item.ItemType.Decoration] < 0.0f)
            dislike += "-Decorations\n";
        if (Player.instance.scoreWeights[Item.ItemType.Entertainment] < 0.0f)
            dislike += "-Electronics\n";

        // Two blank lines separate the lists, on top of the newline that ends the last entry.
        text.text = like + "\n\n" + dislike;
    }
}
