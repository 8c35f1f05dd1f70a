using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of a goods producer: its product, the progress of the cycle and the stock of each
/// material it needs. Also holds the sprites of the materials and goods.
/// </summary>
public class GoodsProducerPanel : MonoBehaviour
{
    public static GoodsProducerPanel Shared;
    public Sprite[] MaterialsSprites;
    public Sprite[] GoodsSprites;
    public Image ProductIcon;
    public Text LabelProduct;
    public Text LabelProgress;
    public Image ProgressBar;
    /// <summary>
    /// One slot for each material a producer can need.
    /// </summary>
    public NeedsIcon[] Needs;

    private Animator _animator;
    private GoodsProducer _producer;

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }
        Shared = this;

        _animator = transform.GetComponent<Animator>();
    }

    void Update()
    {
        if (_producer != null && _animator.GetBool("Show"))
        {
            UpdatePanel();
        }
    }

    public void OpenPanel(GoodsProducer producer)
    {
        _producer = producer;
        ProductIcon.sprite = GoodsSprites[(int)producer.Production.Type];
        LabelProduct.text = "+" + producer.Production.Amount + " " + LanguageLoader.GetString(Goods.ConvertToString(producer.Production.Type));
        UpdatePanel();
        _animator.SetBool("Show", true);
    }

    public void ClosePanel()
    {
        _animator.SetBool("Show", false);
    }

    private void UpdatePanel()
    {
        // The value passes 1 while the cycle waits on materials.
        float progress = Mathf.Clamp01(_producer.GetProductionValue());
        ProgressBar.fillAmount = progress;
        LabelProgress.text = Mathf.RoundToInt(progress * 100f) + "%";

        int slot = 0;
        int[] demands = _producer.Materials.MaterialsDemands;
        for (int i = 0; i < demands.Length && slot < Needs.Length; i++)
        {
            if (demands[i] > 0)
            {
                Needs[slot].gameObject.SetActive(true);
                Needs[slot].HideIcons();
                Needs[slot].SetupMaterial((MaterialType)i, Mathf.Clamp01((float)ResourcesManager.Shared.CurrentRawMaterial[i] / demands[i]));
                slot++;
            }
        }

        for (; slot < Needs.Length; slot++)
        {
            Needs[slot].gameObject.SetActive(false);
        }
    }
}
