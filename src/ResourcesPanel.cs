using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The labels of green, grey and yellow, and the yellow balance of each tax cycle with its progress.
/// </summary>
public class ResourcesPanel : MonoBehaviour
{
    /// <summary>
    /// One label for each resource, in the order of ResourceType.
    /// </summary>
    public Text[] LabelResources;
    public Text LabelBalance;
    public Image TaxProgress;

    void Update()
    {
        int balance = ResourcesManager.Shared.YellowBalance;
        LabelBalance.text = (balance > 0 ? "+" : "") + balance;
        LabelBalance.color = balance >= 0 ? ResourcesManager.Shared.PositiveValueColor : ResourcesManager.Shared.NegativeValueColor;
        TaxProgress.fillAmount = ResourcesManager.Shared.YellowCurrentProduction;
    }

    public void UpdateResourceLabel(ResourceType resource, int amount)
    {
        LabelResources[(int)resource].text = amount.ToString();
    }
}
