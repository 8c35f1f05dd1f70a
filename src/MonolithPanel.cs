/*
 * Shows how far the monolith's excavation has come. OpenPanel stores the monolith and raises the
 * Show flag, and Update refreshes the bar and label every frame while that flag stays on.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of the monolith: how far the excavation has come.
/// </summary>
public class MonolithPanel : MonoBehaviour
{
    public static MonolithPanel Shared;
    public Text LabelProgress;
    public Image ProgressBar;

    private Animator _animator;
    private Monolith _monolith;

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
        if (_monolith != null && _animator.GetBool("Show"))
        {
            UpdateProgress();
        }
    }

    public void OpenPanel(Monolith monolith)
    {
        _monolith = monolith;
        UpdateProgress();
        _animator.SetBool("Show", true);
    }

    public void ClosePanel()
    {
        _animator.SetBool("Show", false);
    }

    private void UpdateProgress()
    {
        ProgressBar.fillAmount = _monolith.Progress;
        // Shown with two decimals and without clamping. For example, a Progress of 0.0731 reads
        // 7.31%.
        LabelProgress.text = (_monolith.Progress * 100f).ToString("0.00") + "%";
    }
}
