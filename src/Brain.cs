/*
 * Runs a state machine: each frame the current state's Update returns the next state, and if it
 * differs, the old state's Exit runs and then the new state's Enter. Each pool spawn resets it to
 * StateIdle.
 */
using UnityEngine;

public class Brain : MonoBehaviour 
{

    public State CurrentState;

    void Awake()
    {
        PoolItem poolItem = transform.GetComponent<PoolItem>();
        if (poolItem != null)
        {
            poolItem.OnSpawnDelegate += ResetComponent;
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (CurrentState != null)
        {
            State nextState = CurrentState.Update();
            if (nextState != CurrentState)
            {
                CurrentState.Exit();
                CurrentState = nextState;
                CurrentState.Enter();
            }
        }
    }

    public void ResetComponent()
    {
        CurrentState = new StateIdle(gameObject);
    }
}
