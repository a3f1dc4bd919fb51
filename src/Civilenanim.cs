/*
 * Moves a character around the "waypoint"-tagged objects in a loop: each frame it steers toward
 * the current waypoint and moves on to the next once it is within 10 units. Start must fill
 * WayPoints and anim before Update calls MovePoint.
 */
using UnityEngine;

public class Civilenanim : MonoBehaviour
{

    public Animation anim;
    public Transform Target;
    public GameObject[] WayPoints;
    public float speed = 2f;
    int waypoint_Number;
    public bool car;
  
    void Start()
    {
        WayPoints = GameObject.FindGameObjectsWithTag("waypoint");
        anim = GetComponent<Animation>();

    }

   
    void Update()
    {
        MovePoint();
    }
    //Animatiomns
    void idale()
    {
        anim.Play("idle");
    }
    /// <summary>
    /// runplay plays the "wake" clip and wakeplay plays "run"; MovePoint calls wakeplay every frame
    /// unless car is set.
    /// </summary>
    void runplay()
    {
        anim.Play("wake");
    }
    void wakeplay()
    {
        anim.Play("run");
    }
    void dieplay()
    {
        anim.Play("die");
    }

    void MovePoint()
    {
        if (car == false)
        {
            wakeplay();
        }
        Target = WayPoints[waypoint_Number].transform;

        float dist = Vector3.Distance(transform.position, Target.position);
        // A distance of exactly 10 matches neither branch, so the index does not advance on that
        // frame.
        if (dist > 10)
        {
            transform.position = Vector3.MoveTowards(transform.position, Target.position, speed * Time.deltaTime);

            Quaternion lookRotation = Quaternion.LookRotation(Target.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * speed);

        }
        else
        if (dist < 10)
        {
            Target = WayPoints[waypoint_Number++].transform;

        }

        // The index goes back to 0 after reaching 5, so the loop covers only the first five
        // waypoints found (indices 0 to 4).
        if (waypoint_Number >= 5)
        {

            waypoint_Number = 0;
        }


    }
    
}
