using UnityEngine;

/// <summary>
/// Rolls the player's cube to the touched tile; Locked holds it still until the game starts.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    public bool Locked = true;
    public GameObject Grid;

    private Movement _movement;

    void Awake()
    {
        _movement = transform.GetComponent<Movement>();
    }

    public void GoToTouchPosition(Vector3 position)
    {
        if (Locked)
        {
            return;
        }

        // The cube is two units wide, so targets snap to even tiles at the cube's own height.
        position.x = Mathf.Round(position.x / 2f) * 2f;
        position.y = transform.position.y;
        position.z = Mathf.Round(position.z / 2f) * 2f;
        _movement.MoveTo(position);
    }

    public void SetGrid(bool value)
    {
        Grid.SetActive(value);
    }
}
