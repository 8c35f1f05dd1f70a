/*
 * Holds a building's per-cycle raw material needs, indexed by MaterialType, and checks or deducts
 * them from the shared stock while keeping the warning icon in step.
 */
using UnityEngine;

public class MaterialsConsumer : MonoBehaviour
{
    public int[] MaterialsDemands;

    private Warning _warning;

    void Awake ()
    {
        _warning = transform.FindChild("Warnings").GetComponent<Warning>();
    }

    public bool HasMaterials ()
    {
        for (int i = 0; i < MaterialsDemands.Length; i++)
        {
            // Stops at the first shortfall and shows the exclamation; the icon is touched only
            // when its state must change.
            if (MaterialsDemands[i] > 0 && !ResourcesManager.HasMaterial((MaterialType)i, MaterialsDemands[i]))
            {
                if(!_warning.ExclamationStatus)
                {
                    _warning.SetExclamation(true);
                }
                return false;
            }
        }

        if(_warning.ExclamationStatus)
        {
            _warning.SetExclamation(false);
        }
        return true;
    }

    /// <summary>
    /// Deducts every positive demand; callers check HasMaterials first, as GoodsProducer does.
    /// </summary>
    public void Consume ()
    {
        for (int i = 0; i < MaterialsDemands.Length; i++)
        {
            if(MaterialsDemands[i] > 0)
            {
                ResourcesManager.GetRawMaterial((MaterialType)i, MaterialsDemands[i]);
            }
        }
    }
}
