using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public float speed;
    public Vector2 changeDirectionRange;

    private GameObject player;
    private Vector3 aim;
    private float nextTurn;

    public void ChangePlayer(GameObject newPlayer)
    {
        player = newPlayer;
        nextTurn = Time.time;
    }

    /// <summary>
    /// Moves toward where the followed object was last seen, and looks again only after a random
    /// delay within changeDirectionRange seconds, so the camera lags behind.
    /// </summary>
    private void Update()
    {
        if (player == null)
        {
            return;
        }

        if (Time.time >= nextTurn)
        {
            aim = player.transform.position;
            nextTurn = Time.time + Random.Range(changeDirectionRange.x, changeDirectionRange.y);
        }

        transform.position = Vector3.MoveTowards(transform.position, aim, speed * Time.deltaTime);
    }
}
