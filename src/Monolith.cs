/*
 * Raises a monolith mesh as workers explore it. Progress climbs from 0 to 1 at a speed set by the
 * share of worker slots filled, and at 1 the game is marked as won.
 */
using UnityEngine;

public class Monolith : Workplace {
    
    public Transform MonolithMesh;
    [Range(0f, 1f)]
    public float Progress;

    private float _explorationSpeed;
    private float _elapsedTime = 0f;
    private float _explorationTick = 0.000028f;
    private float _lastPosition;

   private  void Start ()
    {
        // The mesh starts sunk at -2.6, the bottom of the range used by
        // UpdateMonolithMeshProgress.
        MonolithMesh.localPosition = new Vector3(0f, -2.6f, 0f);
        _lastPosition = MonolithMesh.position.y;

        SetupWorkplace(WorkplaceType.Monolith);
    }

    void Update()
    {
        if (Progress <= 1f && MaxWorkers > 0 && onWork.Count > 0)
        {
            UpdateExploration();
        }

        if(Progress >= 1f)
        {
            GameManager.CurrentGameCondition = GameCondition.Win;
        }
    }

    private void UpdateExploration()
    {
        // Speed runs from 0 to 100 with the filled share: 5 of 10 workers gives 50.
        _explorationSpeed = Mathf.Lerp(0f, 100f, Mathf.InverseLerp(0f, MaxWorkers, onWork.Count));
        _elapsedTime += Time.deltaTime * _explorationSpeed;

        // Each whole unit of accumulated time adds one tick. At speed 100 that is 100 ticks a
        // second, so the roughly 35,714 ticks to reach 1 take about 357 s, and twice that at half
        // staffing.
        while (_elapsedTime > 1f)
        {
            _elapsedTime -= 1f;
            Progress += _explorationTick;
            if (Progress >= 1f)
            {
                Progress = 1f;
            }

            UpdateMonolithMeshProgress();
        }
    }

    private void UpdateMonolithMeshProgress()
    {
        // Height follows Progress from -2.6 to 0.2; Progress 0.5 gives -1.2.
        float newPosition = Mathf.Lerp(-2.6f, 0.2f, Progress);

        if(_lastPosition != newPosition)
        {
            _lastPosition = newPosition;
            MonolithMesh.localPosition = new Vector3(0f, _lastPosition, 0f);
        }
    }
}
