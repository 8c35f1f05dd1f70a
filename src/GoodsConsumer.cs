/*
 * Runs one residence's consumption cycle. Update adds frame time to the owner's Progress, and
 * every UpdateTime seconds (45 by default) it takes goods from the shared stock and rescores
 * needs. Demands are picked by residence level minus one, and each entry is read by its GoodsType
 * index. A good counts as met when stock covers 80% of its demand. Each good adds weighted
 * popularity, and the owner may upgrade only when every demand is fully in stock. The popularity
 * sum feeds a running debt that sends popularity updates only while it stays below zero.
 */
using UnityEngine;

public class GoodsConsumer : MonoBehaviour
{
    public Residence Owner;
    public NeedsDemands[] Demands;
    public bool InWarning = false;
    public float UpdateTime = 45f;

    /// <summary>
    /// Stays at or below zero; SetTotalOfDebt lets it be restored directly.
    /// </summary>
    public float TotalOfDebt { get { return _totalOfDebt; } }

    private float _negativePopularity;
    private float _positivePopularity;
    private float _totalOfDebt;

    void Start ()
    {
        if(GameManager.Shared == null || !GameManager.IsRunning)
        {
            return;
        }

        StopAllCoroutines();    
	}

    void Update ()
    {
        if(GameManager.Shared == null || !GameManager.IsRunning)
        {
            return;
        }

        DoConsumptionUpdates();
    }

    public void SetTotalOfDebt (float value)
    {
        _totalOfDebt = value;
    }

    private void DoConsumptionUpdates ()
    {
        Owner.Progress += Time.deltaTime;

        if(Owner.Progress >= UpdateTime)
        {
            Owner.Progress = 0f;
            Consume();
            CalculateDemands();
        }
    }

    public float GetNeedsLevel (GoodsType goodsType)
    {
        // Needs Owner.Level from 1 to Demands.Length.
        int _demands = Demands[Owner.Level - 1].GoodsDemands[(int)goodsType];
        int _current = ResourcesManager.Shared.CurrentGoods[(int)goodsType];

        // No stock gives 0 even for a zero demand, a zero demand with stock gives 1, and otherwise
        // the result is stock over demand: 15 held against a demand of 10 gives 1.5.
        if(_current == 0)
        {
            return 0f;
        }
        else if (_demands == 0)
        {
            return 1f;
        }

        return (float)_current / _demands;
    }

    private void CalculateDemands ()
    {
        int[] _goodsDemands = Demands[Owner.Level - 1].GoodsDemands;
        bool _hasMoreGoods = true;
        _negativePopularity = 0f;
        _positivePopularity = 0f;

        for (int i = 0; i < _goodsDemands.Length; i++)
        {
            // The int cast truncates the 80% threshold, so a demand of 7 is met by 5 in stock.
            if(_goodsDemands[i] > 0 && !ResourcesManager.HasGoods((GoodsType)i, (int)(_goodsDemands[i] * 0.8f)))
            {
                // Weight by goods index: 0 to 2 get 1, 3 gets 2, and any higher index gets 3.
                if (i <= 2)
                {
                    _negativePopularity += PopularityManager.Shared.CalculateNegativePopularity(1);
                }
                else if(i == 3)
                {
                    _negativePopularity += PopularityManager.Shared.CalculateNegativePopularity(2);
                }
                else
                {
                    _negativePopularity += PopularityManager.Shared.CalculateNegativePopularity(3);
                }

                _hasMoreGoods = false;
            }
            else if(_goodsDemands[i] > 0 && ResourcesManager.HasGoods((GoodsType)i, (int)(_goodsDemands[i] * 0.8f)))
            {
                if (i <= 2)
                {
                    _positivePopularity += PopularityManager.Shared.CalculatePositivePopularity(1);
                }
                else if (i == 3)
                {
                    _positivePopularity += PopularityManager.Shared.CalculatePositivePopularity(2);
                }
                else
                {
                    _positivePopularity += PopularityManager.Shared.CalculatePositivePopularity(3);
                }

                // A good met only at the 80% level still blocks upgrading.
                if (_hasMoreGoods && _goodsDemands[i] > 0 && !ResourcesManager.HasGoods((GoodsType)i, _goodsDemands[i]))
                {
                    _hasMoreGoods = false;
                }
            }
        }

        // The Residence setter also shows or hides the upgrade icon.
        Owner.CanUpgrade = _hasMoreGoods;
    }

    private void Consume ()
    {
        int[] _goodsDemands = Demands[Owner.Level - 1].GoodsDemands;

        for (int i = 0; i < _goodsDemands.Length; i++)
        {
            // The full demand is taken whenever 80% is in stock, so a demand of 10 with 8 held
            // requests 10.
            if (_goodsDemands[i] > 0 && ResourcesManager.HasGoods((GoodsType)i, (int)(_goodsDemands[i] * 0.8f)))
            {
                Debug.Log("Consumindo: " + _goodsDemands[i] + " de " + ((GoodsType)i));
                ResourcesManager.GetGoods((GoodsType)i, _goodsDemands[i]);
            }
        }

        CalculateDemands();

        // Debt -3 with a round sum of -1 becomes -4 and sends -1 to the popularity level; a round
        // sum of +5 gives 2, which is clamped to 0 and sends no update.
        _totalOfDebt = (_totalOfDebt + (_negativePopularity + _positivePopularity)) >= 0f ? 0f : _totalOfDebt + (_negativePopularity + _positivePopularity);

        if (_totalOfDebt < 0f)
        {
            PopularityManager.Shared.UpdatePopularityLevel(_negativePopularity + _positivePopularity);
        }
    }
}

[System.Serializable]
public class NeedsDemands
{
    public int[] GoodsDemands;
}
