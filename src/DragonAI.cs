/*
 * Drives a flying attacker that patrols waypoints until attack is set. It then flies to a random
 * "Human" target, breathes fire and drains that target's DamageManager hp, and picks another
 * random target after each kill. Update schedules MovePoint or MoveToPlayer through Invoke, and
 * MoveToPlayer cancels any pending MovePoint. A repeating coroutine drives the fire particles and
 * sounds. At 10 health or less the object dies, gains a Rigidbody and is destroyed 4 seconds
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
public class DragonAI : MonoBehaviour
{
    public GameObject[] WayPoints;
    public GameObject []A;
    public List<GameObject> targets = new List<GameObject>();
    public float speed = 2f;
    int waypoint_Number;
    public int Health = 100;
    public Transform final_Target;
    public Transform Target;
    public bool attack;
    public bool dragon;
    public bool civilen;
    bool CheckAttack;
    bool once;
    bool dieonce;
    public float AttackingDistance;
    public static DragonAI instance;
    public GameObject ParticalFir;
    int j;
    bool ONCEPANL;
    bool onceparticl;
    public AudioSource audiosource;
    public AudioClip []sounds;

    private void Awake()
    {
        WayPoints = GameObject.FindGameObjectsWithTag("waypoint");
         A = GameObject.FindGameObjectsWithTag("Human");

        // targets starts with every Human-tagged object that exists at Awake; Update later drops
        // any that are destroyed.
        for (int i = 0; i < A.Length; i++)
        {
            targets.Add(A[i]);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        audiosource.GetComponent<AudioSource>();
        instance = this;
        onceparticl = ONCEPANL = dieonce = once = CheckAttack = false;
        // With no Human targets, final_Target stays unset and MoveToPlayer does nothing.
        if(targets.Count!=0)
        final_Target = targets[Random.Range(0, targets.Count)].transform;

    }
    // Update is called once per frame
    void Update()
    {

        // Removing duplicates and destroyed objects each frame keeps the random picks in
        // MoveToPlayer off dead entries.
        targets = targets.Distinct().ToList();
        targets = targets.Where(item => item != null).ToList();
        
        
        if (CheckAttack == false) { Invoke("MovePoint", 0.001f); }
        if (attack == true)
        {
            // CheckAttack is set to false only in Start, so once attack is set, patrolling is not
            // scheduled again.
            CheckAttack = true;
            Invoke("MoveToPlayer", 0.1f);
        }


        if (Health <= 10)
        {
            attack = false;
            gameObject.GetComponent<playerControlTB>().Die();
            // dieonce limits the death sound, diecount and Rigidbody to the first dying frame.
            // Destroy is rescheduled every frame, and the first of these calls fires after 4
            // seconds.
            if (dieonce == false)
            {
                audiosource.clip = sounds[0];
                audiosource.Play();
                gamemanager.diecount++;
                gameObject.AddComponent<Rigidbody>().mass = 40f;
                dieonce = true;

            }
            Invoke("TargetAsign", 4.00f);
        }



    }

    void TargetAsign()
    {
        Destroy(gameObject);


    }
    void MoveToPlayer()
    {
        CancelInvoke("MovePoint");


        if (final_Target != null)
        {
            Target = final_Target;

            float dist = Vector3.Distance(transform.position, Target.position);


            // once holds the dragon in place for 5 seconds after an attack begins: while it is
            // true and the target is beyond AttackingDistance, neither branch runs. At exactly
            // AttackingDistance the approach branch wins if once is false.
            if (dist >= AttackingDistance && Health > 10 && once == false)
            {
                
                gameObject.GetComponent<playerControlTB>().FlyForward();

                // Flies at a fixed height of 40 and follows only the target's x and z.
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(Target.position.x,40, Target.position.z), speed * Time.deltaTime);
                transform.LookAt(new Vector3(Target.position.x, 40, Target.position.z));
            }
            else if (dist <= AttackingDistance && Health > 10)
            {

                once = true;
                Invoke("oncemove", 5f);

                transform.LookAt(new Vector3(Target.position.x, 38, Target.position.z));

                gameObject.GetComponent<playerControlTB>().FlyFlameAttack();

                // civilen guards the fire coroutine so it starts only once. Setting it also makes
                // MovePoint broadcast wakeplay.
                if (civilen == false)
                {
                    StartCoroutine(particalactiv(1.5f));
                    civilen = true;

                }

                if (Target.gameObject.GetComponent<DamageManager>() != null && Target.gameObject.GetComponent<DamageManager>().hp > 0)
                {
                    // Drains 30 hp per second of attack frames; for example, a target with 100 hp
                    // lasts about 3.3 seconds.
                    Target.gameObject.GetComponent<DamageManager>().hp -= 30 * Time.deltaTime;
                    if (Target.gameObject.GetComponent<DamageManager>().hp <= 0)
                    {
                        gamemanager.Kill++;
                        targets.Remove(Target.gameObject);
                        // If the list is empty, final_Target stays on the killed target, and its
                        // hp of 0 or less blocks further damage.
                        if(targets.Count!=0)
                        final_Target = targets[Random.Range(0, targets.Count)].transform;

                    }
                }


            }

        }



    }
    void oncemove()
    {
        once = false;
    }

    //Finding Target Points Acording To Race

    void MovePoint()
    {
        if (dragon == true)
        {
            // BroadcastMessage reaches this object and its children. DontRequireReceiver lets
            // objects without the method ignore the call.
            BroadcastMessage("FlyForward", SendMessageOptions.DontRequireReceiver);
        }
        if (civilen == true)
        {
            BroadcastMessage("wakeplay", SendMessageOptions.DontRequireReceiver);


        }
        Target = WayPoints[waypoint_Number].transform;

        float dist = Vector3.Distance(transform.position, Target.position);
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

        // Wraps after index 2, so the patrol cycles through the first three waypoints.
        if (waypoint_Number >= 3)
        {

            waypoint_Number = 0;
        }


    }
   /// <summary>
   /// Each cycle waits, shows the fire and plays sounds[1], waits again, plays sounds[2] and hides
   /// the fire. With 1.5 this takes 3 seconds, and it repeats while Health stays above 10.
   /// </summary>
   private IEnumerator particalactiv(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        ParticalFir.SetActive(true);
        audiosource.clip = sounds[1];
        audiosource.Play();
        yield return new WaitForSeconds(waitTime);
        audiosource.clip = sounds[2];
        audiosource.Play();
        if (onceparticl == false)
        {
            onceparticl = true;

            // Because of onceparticl, only the first cycle enables the first child of whatever
            // Target is at that moment.
            Target.GetChild(0).gameObject.SetActive(true);

        }

        ParticalFir.SetActive(false);

        if (Health > 10)
        {
            yield return StartCoroutine(particalactiv(1.5f));
        }
    }

}
