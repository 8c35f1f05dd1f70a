/*
 * Picks a citizen's next activity each frame. It rests when stamina is spent and works when it has
 * a workplace. Otherwise it wanders to a random nearby spot at most once per movement cooldown,
 * and stays idle in between.
 */
using UnityEngine;

public class StateIdle : State
{

    delegate State ActionsDelegate();

    private Citizen _citizen;

    public StateIdle(GameObject gameObject)
        : base(gameObject)
    {
        _citizen = gameObject.GetComponent<Citizen>();
    }

    public override State Update()
    {
        if (_citizen.Stamina <= 0)
        {
            return Rest();
        }
        if (_citizen.Stamina >= 1 && _citizen.Workplace != null)
        {
            return MoveToWorkplace();
        }
        if (!_citizen.MovementComponent.RandomMovementCooldown)
        {
            _citizen.MovementComponent.EnterInRandomMovementCooldown();

            return MoveToRandomPosition();
        }
        
        return this;
    }

    private State MoveToRandomPosition()
    {
        return new StateMoving(gameObject);
    }

    private State MoveToWorkplace()
    {
        Workplace place = CitizenManager.GetCitizenWorkplace(gameObject);

        if (place == null)
        {
            // If no workplace is found, the citizen stays idle this frame and tries again on the
            // next.
            return this;
        }
        Vector3 workDoor = place.GetComponent<Building>().Door;
        // Within 1.5 units of the door counts as arrived. Otherwise a StateMoving heads for the
        // door, and its return to idle repeats this check.
        if (Vector3.Distance(gameObject.transform.position, workDoor) <= 1.5f)
        {
            return new StateWorking(gameObject);
        }
        else
        {	
            StateMoving moveToWorkplace = new StateMoving(gameObject);
            moveToWorkplace.MovementTarget = workDoor;
            return moveToWorkplace;
        }

    }

    private State Rest()
    {
        return new StateResting(gameObject);
    }

}
