using UnityEngine;

public class chk_point : MonoBehaviour
{
    // Where game_handling puts the car back; the rotation is kept as Euler angles.
    public static Vector3 tempPosition;

    public static Vector3 tempRotation;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            tempPosition = transform.position;
            tempRotation = transform.eulerAngles;
        }
    }
}
