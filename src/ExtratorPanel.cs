/*
 * Shows one extractor's product and the progress of its cycle in an animated panel. OpenPanel
 * stores the extractor, fills both labels and raises the Animator's Show flag. Update then
 * refreshes the progress each frame while that flag is on. ClosePanel only lowers the flag and
 * keeps the extractor reference.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of an extractor: what it extracts and the progress of the cycle.
/// </summary>
public class ExtratorPanel : MonoBehaviour
{
    public static ExtratorPanel Shared;
    public Text LabelProduct;
    public Text LabelProgress;
    public Image ProgressBar;

    private Animator _animator;
    private Extractor _extractor;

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
        if (_extractor != null && _animator.GetBool("Show"))
        {
            UpdateProgress();
        }
    }

    public void OpenPanel(Extractor extractor)
    {
        _extractor = extractor;
        LabelProduct.text = "+" + extractor.ResourceToExtract.Amount + " " + LanguageLoader.GetString(ResourceToExtract.ConvertToString(extractor.ResourceToExtract.Type));
        UpdateProgress();
        _animator.SetBool("Show", true);
    }

    public void ClosePanel()
    {
        _animator.SetBool("Show", false);
    }

    private void UpdateProgress()
    {
        // Clamped to 0..1 so the bar and label never pass full. For example, 0.456 fills 45.6% of
        // the bar, and RoundToInt(45.6) makes the label read 46%.
        float progress = Mathf.Clamp01(_extractor.GetProductionValue());
        ProgressBar.fillAmount = progress;
        LabelProgress.text = Mathf.RoundToInt(progress * 100f) + "%";
    }
}
