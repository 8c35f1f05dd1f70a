/*
 * Tracks popularity from 0 to 100 and shows it on a fill bar, and sets the game to lose once
 * popularity reaches 0 while it runs. Residence levels are turned into popularity penalties and
 * rewards built from three per-level point values.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopularityManager : MonoBehaviour
{
    public static PopularityManager Shared;
    public float UpdateTime = 1.0f;
    public Image PopularityBar;
    public float Level1NeedsPoints = 5.0f;
    public float Level2NeedsPoints = 10.0f;
    public float Level3NeedsPoints = 20.0f;

    public float PopularityLevel = 100;

    private float _popularityBarLevel;

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(this.gameObject);
            return;
        }
        Shared = this;
    }
    void Update()
    {
        if ((PopularityLevel <= 0) && GameManager.IsRunning)
        {
            GameManager.CurrentGameCondition = GameCondition.Lose;
        }
    }

    public void UpdatePopularityLevel(float value)
    {
        PopularityLevel += value;
        // Clamped to 0–100: 95 plus 10 gives 100, and 3 minus 10 gives 0.
        PopularityLevel = (PopularityLevel <= 0) ? 0 : PopularityLevel;
        PopularityLevel = (PopularityLevel >= 100) ? 100 : PopularityLevel;
        UpdateBarLevel();
    }

    public void UpdateBarLevel()
    {
        if (_popularityBarLevel != PopularityLevel/100)
        {
            // Fill never goes below 0.001, so at popularity 0 the bar is set to 0.001 rather than
            // empty.
            _popularityBarLevel = (PopularityLevel/100 >= 0.001f) ? PopularityLevel/100 : 0.001f;
            PopularityBar.fillAmount = _popularityBarLevel;
        }
    }

    /// <summary>
    /// Adds the points of every level up to the given one and negates the sum: with the defaults,
    /// level 2 gives -(5+10) = -15, and level 0 or below gives 0.
    /// </summary>
    public float CalculateNegativePopularity(int residenceLevel)
    {
        float value = 0;
        if (residenceLevel >= 1)
            value += Level1NeedsPoints;
        if (residenceLevel >= 2)
            value += Level2NeedsPoints;
        if (residenceLevel >= 3)
            value += Level3NeedsPoints;
        return value *= -1;
    }

    /// <summary>
    /// Uses the same levels at 1.5 times the points: with the defaults, level 2 gives 7.5 + 15 =
    /// 22.5.
    /// </summary>
    public float CalculatePositivePopularity(int residenceLevel)
    {
        float value = 0;
        if (residenceLevel >= 1)
            value += Level1NeedsPoints + (Level1NeedsPoints/2);
        if (residenceLevel >= 2)
            value += Level2NeedsPoints + (Level2NeedsPoints / 2);
        if (residenceLevel >= 3)
            value += Level3NeedsPoints + (Level3NeedsPoints / 2);
        return value;
    }
}
