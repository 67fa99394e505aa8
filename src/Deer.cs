using UnityEngine;

public class Deer : MonoBehaviour
{
    public float speed;
    public float reach;

    [HideInInspector]
    public Vector3 carriagePos;

    private Movement player;
    private bool home;

    /// <summary>
    /// Found when the player comes within reach; it then follows the player, staying half its reach
    /// behind, and once it is within reach of the carriage the three join.
    /// </summary>
    private void Update()
    {
        GameController game = GameController.instance;
        if (!game.gameInProgress || home)
        {
            return;
        }

        if (player == null)
        {
            Movement movement = FindObjectOfType<Movement>();
            if (game.alone && movement != null && Vector3.Distance(movement.transform.position, transform.position) < reach)
            {
                player = movement;
                player.deer = gameObject;
                game.FoundDeer();
            }
            return;
        }

        if (Vector3.Distance(transform.position, player.transform.position) > reach / 2)
        {
            transform.position = Vector3.MoveTowards(transform.position, player.transform.position, speed * Time.deltaTime);
        }

        if (Vector3.Distance(transform.position, carriagePos) < reach)
        {
            home = true;
            game.AllTogether();
        }
    }
}
