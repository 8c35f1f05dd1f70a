/*
 * Base state: Update returns the next state, and Enter and Exit do nothing unless overridden.
 */
using UnityEngine;

public abstract class State
{
    public GameObject gameObject;

    protected State(GameObject gameObject)
    {
        this.gameObject = gameObject;

    }

    public virtual void Enter() { }

    public virtual void Exit() { }

    public abstract State Update();

}
