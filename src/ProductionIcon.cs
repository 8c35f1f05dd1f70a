using UnityEngine;
using UnityEngine.UI;

/**
 * Class representing and object that appers when new resource or material
 * is taken. It contains material/resource amount change and an icon.
 */
public class ProductionIcon : MonoBehaviour
{
    public Image Icon;
    public Text AmountProduce;
    public Color Green;
    public Color Blue;
    public Sprite ResourceIcon;

    private Animator _iconAnimator;

    private void Awake() {
        // Taken in Awake, so ShowIcon needs an Animator on this same object.
        _iconAnimator = transform.GetComponent<Animator>();
    }

    /* Function that setups icon for material */
    public void SetupProductionIcon(RawMaterialToProduce material) {
        // The enum value is used as the array index, so the sprite arrays must follow the enum
        // order.
        Icon.sprite = GoodsProducerPanel.Shared.MaterialsSprites[(int) material.Type];
        AmountProduce.text = "+" + material.Amount;
    }

    /* Function that setups icon for goods */
    public void SetupProductionIcon(GoodsToProduce goods) {
        Icon.sprite = GoodsProducerPanel.Shared.GoodsSprites[(int) goods.Type];
        AmountProduce.text = "+" + goods.Amount;
    }

    /* Function that setups icon for resource */
    public void SetupProductionIcon(ResourceToExtract resource) {
        Icon.sprite = ResourceIcon;
        // Any resource type other than Green gets the Blue tint. Only the resource overload sets
        // the color, so a pooled icon reused for materials or goods keeps its last tint.
        Icon.color = resource.Type == ResourceType.Green ? Green : Blue;
        AmountProduce.text = "+" + resource.Amount;
    }

    /* Function that raises up an icon */
    public void ShowIcon() {
        // The animator needs a "Show" trigger parameter.
        _iconAnimator.SetTrigger("Show");
    }
}
