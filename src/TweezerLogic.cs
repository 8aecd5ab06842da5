/*
 * Copies the sprite of a picked scene sprite or UI image onto tweezerItemImage, which TweezerPlate
 * copies onto the plate. ClearItem empties it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the item the tweezers hold.
/// </summary>
public class TweezerLogic : MonoBehaviour
{
    public Image tweezerItemImage;

    public void AddItem(SpriteRenderer item)
    {
        tweezerItemImage.sprite = item.sprite;
    }

    public void AddItem(Image item)
    {
        tweezerItemImage.sprite = item.sprite;
    }

    public void ClearItem()
    {
        tweezerItemImage.sprite = null;
    }
}
