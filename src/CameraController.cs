using UnityEngine;

public class CameraController : MonoBehaviour
{
    float xDifference; //Difference of player.transform.position.x and camera transform.position.x
    float yDifference; //Difference of player.transform.position.y and camera transform.position.y
    //Camera movement speed (public to change it inside of unity editor)
    public float speed = 3;
    //How far away does the camera need to be from the player to start moving (public to change it inside of unity editor)
    public float movementTreshold = 3;
    
    GameObject player; //We need reference to main player and his Rigidbody2D
    Rigidbody2D rbody;
    Vector3 moveTemp; //Camera doesnt move 3D space. Vector3 is camera position, Vector2 is player position
    void Start()
    {
        // An object tagged Player with a Rigidbody2D must exist when Start runs, because every
        // later frame reads both.
        player = GameObject.FindGameObjectWithTag("Player"); //Assigns the right player to main player
        rbody = player.GetComponent<Rigidbody2D>(); //Assigns the right ribid body to main player
    }
    private void LateUpdate() //Calls MoveCamera() method after Update method
    {
        MoveCamera();
    }

    void MoveCamera()
    {
        xDifference = Mathf.Abs(player.transform.position.x - gameObject.transform.position.x); //Difference of player.transform.position.x and camera transform.position.x
        yDifference = Mathf.Abs(player.transform.position.y - gameObject.transform.position.y); //Difference of player.transform.position.y and camera transform.position.y

        // The camera stays still until the player is at least movementTreshold away on either
        // axis. With the default 3, an offset of 2.9 on both axes leaves it in place.
        if (xDifference >= movementTreshold || yDifference >= movementTreshold) //If the difference is greater than the tresholds (called at the beginning)
        {
            moveTemp = player.transform.position; //Vector3 is camera position, Vector2 is player position
            moveTemp.z = -10; //All orthographic camera positions need to have -10 in z index to be visible (this shifts the camera to the right position in z space. again camera doesnt move in 3D)

            // Only half of yDifference is compared, so x 2 and y 3 still counts as horizontal.
            // Otherwise the step is the player's own speed, so a player at rest leaves the camera
            // where it is.
            if (xDifference > yDifference / 2) //Type of movement - fixed speed (horizontal movement) or player speed (vertical/diagonal movement)
            {
                gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, moveTemp, speed * Time.deltaTime);
            }
            else
            {
                gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, moveTemp, rbody.velocity.magnitude * Time.deltaTime);
            }
        }
    }
}
