using UnityEngine;

public class swirlRotate : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Turns 75 degrees per second about z, negative direction, independent of frame rate.
        transform.Rotate(new Vector3(0, 0, -75) * Time.deltaTime);
    }
}
