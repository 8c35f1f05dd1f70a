/*
 * Shows a materials producer's output and the progress of its cycle. OpenPanel takes its icon from
 * GoodsProducerPanel's MaterialsSprites, so GoodsProducerPanel.Shared must already be set when it
 * runs. Update keeps the bar current only while the Show flag is set, and ClosePanel just lowers
 * that flag.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of a materials producer: its material and the progress of the cycle.
/// </summary>
public class MaterialsProducerPanel : MonoBehaviour
{
    public static MaterialsProducerPanel Shared;
    public Image ProductIcon;
    public Text LabelProduct;
    public Text LabelProgress;
    public Image ProgressBar;

    private Animator _animator;
    private MaterialsProducer _producer;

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
            UpdateProgress();
        }
    }

    public void OpenPanel(MaterialsProducer producer)
    {
        _producer = producer;
        // The material's enum value is the sprite index, so MaterialsSprites must follow the order
        // of MaterialType.
        ProductIcon.sprite = GoodsProducerPanel.Shared.MaterialsSprites[(int)producer.Production.Type];
        LabelProduct.text = "+" + producer.Production.Amount + " " + LanguageLoader.GetString(RawMaterial.ConvertToString(producer.Production.Type));
        UpdateProgress();
        _animator.SetBool("Show", true);
    }

    public void ClosePanel()
    {
        _animator.SetBool("Show", false);
    }

    private void UpdateProgress()
    {
        // Clamped so that a value past 1 shows as a full bar reading 100%.
        float progress = Mathf.Clamp01(_producer.GetProductionValue());
        ProgressBar.fillAmount = progress;
        LabelProgress.text = Mathf.RoundToInt(progress * 100f) + "%";
    }
}
