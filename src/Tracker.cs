using UnityEngine;

public class Tracker : MonoBehaviour
{
    private GameObject player;
    private GameObject deer;

    public void SetObjects(GameObject newPlayer, GameObject newDeer)
    {
        player = newPlayer;
        deer = newDeer;
    }

    /// <summary>
    /// Turns about z to point from the player to the deer on the ground plane, 0 degrees along x.
    /// </summary>
    private void Update()
    {
        if (player != null && deer != null)
        {
            Vector3 d = deer.transform.position - player.transform.position;
            transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(d.z, d.x) * Mathf.Rad2Deg);
        }
    }
}
