using UnityEngine;

public class Movement : MonoBehaviour
{
    public float speed;

    [HideInInspector]
    public GameObject deer;
    [HideInInspector]
    public float timestampAction;

    /// <summary>
    /// Moves by the stick on the ground plane while the day is in progress.
    /// </summary>
    private void Update()
    {
        if (!GameController.instance.gameInProgress)
        {
            return;
        }

        Vector3 direction = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        if (direction.magnitude > 0)
        {
            transform.position = transform.position + direction * (speed * Time.deltaTime);
            timestampAction = Time.time;
        }
    }
}
