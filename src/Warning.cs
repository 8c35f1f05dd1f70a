using UnityEngine;

/// <summary>
/// The signs over a building (its "Warnings" child): the exclamation when something is missing and
/// the upgrade sign of a residence.
/// </summary>
public class Warning : MonoBehaviour
{
    public GameObject Exclamation;
    public GameObject Upgrade;

    public bool ExclamationStatus { get { return Exclamation.activeSelf; } }

    public void SetExclamation(bool value)
    {
        Exclamation.SetActive(value);
    }

    public void SetUpgrade(bool value)
    {
        Upgrade.SetActive(value);
    }
}
