using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of a residence: its level and how much of each good it needs is in stock; its button
/// calls Residence.Upgrade.
/// </summary>
public class ResidencePanel : MonoBehaviour
{
    public static ResidencePanel Shared;
    public Text LabelLevel;
    /// <summary>
    /// One label for each good, in the order of GoodsType.
    /// </summary>
    public Text[] LabelNeeds;

    private Animator _animator;
    private Residence _residence;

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
        if (_residence != null && _animator.GetBool("Show"))
        {
            UpdateNeeds();
        }
    }

    public void OpenPanel(Residence residence)
    {
        _residence = residence;
        UpdateNeeds();
        _animator.SetBool("Show", true);
    }

    public void ClosePanel()
    {
        _animator.SetBool("Show", false);
    }

    private void UpdateNeeds()
    {
        LabelLevel.text = LanguageLoader.GetString("STRING_LEVEL") + " " + _residence.Level;
        int[] demands = _residence.Consumer.Demands[_residence.Level - 1].GoodsDemands;

        // Only the goods this level asks for are shown.
        for (int i = 0; i < LabelNeeds.Length; i++)
        {
            LabelNeeds[i].gameObject.SetActive(demands[i] > 0);
            LabelNeeds[i].text = LanguageLoader.GetString(Goods.ConvertToString((GoodsType)i)) + " " +
                                 Mathf.RoundToInt(_residence.Consumer.GetNeedsLevel((GoodsType)i) * 100f) + "%";
        }
    }
}
