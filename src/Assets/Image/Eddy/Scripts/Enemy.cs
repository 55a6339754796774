/*
 * Drives a self-running racer with a Rigidbody each physics step. Rays cast forward, down, right
 * and left classify nearby objects by name, layer and distance, and the results choose between
 * running forward, jumping, climbing, vaulting, wall running and respawning. A set of boolean
 * flags shared by FixedUpdate and the helper methods keeps each action from firing every step.
 * Onetime is the main gate: it is cleared when an action starts and set again on landing, after
 * timers, or when a wall run changes. The child Animator is kept in step with every physics action
 * through its Climb, On Air, Wall Run and Jump parameters.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    private Rigidbody _rigidbody;
public float Speed;
    public GameObject player;
    private int layerMask = 9;
    /// <summary>
    /// Set by every jump and by the start of a wall run; the next grounded down-ray uses it to
    /// detect landing and re-arm Onetime.
    /// </summary>
    private bool JumpCheck = false;
    /// <summary>
    /// Stops the forward-wall jump from repeating; it is cleared only when a ground-edge jump
    /// fires.
    /// </summary>
    private bool JumpCheckForward=false;
    /// <summary>
    /// Left and Right mark which side's wall run is active, so the opposite side's ray is ignored
    /// meanwhile.
    /// </summary>
    private bool Left = false;
    private bool Right = false;
    /// <summary>
    /// Scales the forward ground push and jump heights; it follows MoveSpeed after IncSpeed and is
    /// reset to 1 by BoostJump.
    /// </summary>
    private float multiplier=1;
    /// <summary>
    /// True while scaling a wall; it blocks forward and edge jumps until the lower forward ray
    /// finds the top.
    /// </summary>
    private bool ClimbCheck;
    /// <summary>
    /// Speed level fed to the Animator Move float, kept between 1 and 4.
    /// </summary>
    private float MoveSpeed=1;
    // Start is called before the first frame update
    void Start()
    {
        // Difficulty scales with the saved level: each level adds 4, so LevelNo 3 adds 12.
        // PlayerPrefs yields 0 when the key is absent, which leaves Speed unchanged.
        Speed += PlayerPrefs.GetInt("LevelNo") *4;
        // The Animator owner must sit at child index 1 of the first child; every animation call
        // goes through this object.
        player = gameObject.transform.GetChild(0).GetChild(1).gameObject;
		_rigidbody = GetComponent<Rigidbody>();
    }
    /// <summary>
    /// After a climb ends, timeCheck starts a one-second timer in timecheckCount that blocks edge
    /// jumps and then re-arms Onetime.
    /// </summary>
    bool timeCheck;
    float timecheckCount;

    /// <summary>
    /// Onetime is the shared one-shot gate for jumps, vaults and boosts; Onetime2 lets a wall run's
    /// start-up code run only on its first step.
    /// </summary>
    bool Onetime = true;
    bool Onetime2 = true;
    /// <summary>
    /// Name prefixes that NameContains treats as climbable or runnable surfaces.
    /// </summary>
    string []ClimbObjects = new string[]{ "Building","grilling","SC_Prop_Construction","SC_Prop_Roof_Entrance"};
    
    void FixedUpdate()
    {
         // Re-fetches the animated child if it has been destroyed or replaced, using the same path
         // as Start.
         if(player==null)
         player = gameObject.transform.GetChild(0).GetChild(1).gameObject;
        // Turns off collisions between objects on layer 8 for the whole physics scene, not just
        // for this racer.
        Physics.IgnoreLayerCollision(8,8);
        RaycastHit hit;
        // Forward ray along world +Z, not along the racer's own facing.
        if (Physics.Raycast(transform.position, Vector3.forward, out hit,200f))
        {
            // A wall 1 to 3 units ahead triggers one jump. At 2 units it jumps, at 0.8 neither
            // branch runs, and at 0.5 the racer climbs instead.
            if (NameContains("Building",hit.collider.transform) && Vector3.Distance(transform.position, hit.point) < 3 && Vector3.Distance(transform.position, hit.point) > 1)
            {
                if (!JumpCheckForward&&!ClimbCheck)
                {
                    Jump();
                    JumpCheckForward = true;
                }
            }
            else if (NameContains("Building",hit.collider.transform) && Vector3.Distance(transform.position, hit.point) < 0.6f)
            {
                
        ClimbCheck =true;
                 
              
                // Velocity is replaced, not added, so gravity and forward motion are cancelled
                // while climbing; in FixedUpdate, Time.deltaTime is the fixed step.
                _rigidbody.velocity = transform.up*200f*Time.deltaTime;
                
               player.GetComponent<Animator>().SetBool("Climb",true);
            }
           
            
            // Vault obstacles are matched by exact name plus layer. Each branch clears Onetime so
            // it fires once, and IncSpeed re-arms it after half a second.
            if (Onetime&&hit.collider.gameObject.name == "Slide"&&hit.collider.gameObject.layer==12 && Vector3.Distance(transform.position, hit.point) < 5)
            {
                Onetime = false;
                
               
                player.GetComponent<Animator>().SetTrigger("Jump Over");
                player.GetComponent<Animator>().SetFloat("Jump Over Float", 0);
                IncSpeed(0.05f);
            }
            else if (Onetime&&hit.collider.gameObject.name == "MeshCollider" && hit.collider.gameObject.layer==13 && Vector3.Distance(transform.position, hit.point) <7)
            {
                Onetime = false;
                _rigidbody.AddForce(transform.up*Time.deltaTime*10f*1,ForceMode.Impulse);
               
                player.GetComponent<Animator>().SetTrigger("Jump Over");
                // Integer Random.Range excludes the upper bound, so this picks a vault variant
                // from 3 to 7.
                player.GetComponent<Animator>().SetFloat("Jump Over Float", Random.Range(3,8));
                IncSpeed(0.05f);
            }
            else if (Onetime &&hit.collider.gameObject.name == "JumpBoost" && hit.collider.gameObject.layer==11 && Vector3.Distance(transform.position, hit.point) <2)
            {

                BoostJump();

            }
        }
        
        // The downward ray decides between grounded running and jumping off an edge.
        if (Physics.Raycast(transform.position, -Vector3.up, out hit,200))
        {
            
            if (NameContains("Building",hit.collider.transform) && Vector3.Distance(transform.position, hit.point) < 1.5f)
            {
                // JumpCheck still being set means this is the first grounded step after a jump, so
                // landing resets the gate and the On Air flag.
                if (JumpCheck)
                {
                    Onetime = true;
                    JumpCheck = false;
                    player.GetComponent<Animator>().SetBool("On Air", false);
                }
                if (Onetime && hit.collider.gameObject.name == "JumpBoost" && hit.collider.gameObject.layer == 11 && Vector3.Distance(transform.position, hit.point) < 2)
                {
                    BoostJump();
                }

                else
                {
                    // Normal running: a forward push scaled by Speed and the current multiplier,
                    // applied on every grounded step.
                    _rigidbody.AddForce(transform.forward * (Speed * multiplier) * Time.deltaTime);
                }
            }
            else if (!ClimbCheck && Onetime && !timeCheck && !player.GetComponent<Animator>().GetBool("On Air"))
            {
                JumpCheckForward = false;
                Jump();
            }
            else if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y, transform.position.z + 1), -Vector3.up, out RaycastHit hitAhead,200) &&
                    player.GetComponent<Animator>().GetBool("On Air") &&
                    Vector3.Distance(new Vector3(transform.position.x, transform.position.y, transform.position.z + 1), hitAhead.point) < 1)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 0.02f);
                    _rigidbody.AddForce(transform.up * 200 * Time.deltaTime);
                    _rigidbody.AddForce(transform.forward * 400 * Time.deltaTime);
                    Debug.Log("IFElse");
                }
                // Runs whenever the down ray hit, independent of the branches above; fog within
                // 1.5 units sends the racer to the nearest spawn.
                if (hit.collider.name=="VerticalFog" && Vector3.Distance(transform.position,hit.point)<1.5f)
                {
                    FogCollide();
                }
            
        }
        else
        {
           
               // Nothing below within 200 units also counts as an edge; Jump itself does nothing
               // unless Onetime is set.
               Jump();
               
        }
        // A second forward ray 0.1 lower detects the top of a climbed wall. Once the wall is over
        // 1 unit away, or the ray misses, climbing ends with a forward and upward impulse and the
        // one-second timer starts.
        if (Physics.Raycast(new Vector3(transform.position.x,transform.position.y-0.1f,transform.position.z), Vector3.forward, out hit,200f))
        {

                if(Vector3.Distance(new Vector3(transform.position.x,transform.position.y-0.1f,transform.position.z),hit.point)>1 && ClimbCheck)
                {
                timeCheck=true;
                ClimbCheck=false;
               
                    _rigidbody.AddForce(transform.forward*50f*Time.deltaTime,ForceMode.Impulse);
                    _rigidbody.AddForce(transform.up*50f*Time.deltaTime,ForceMode.Impulse);
                  player.GetComponent<Animator>().SetBool("Climb",false);
                  player.GetComponent<Animator>().SetBool("On Air",false);
                }

        }
        else
        {
        if(ClimbCheck)
        {
                 
                timeCheck=true;
                ClimbCheck=false;
               
                _rigidbody.AddForce(transform.forward*50f*Time.deltaTime,ForceMode.Impulse);
                _rigidbody.AddForce(transform.up*50f*Time.deltaTime,ForceMode.Impulse);
                player.GetComponent<Animator>().SetBool("Climb",false);
                player.GetComponent<Animator>().SetBool("On Air",false);
        }
        }

        // Right-side wall run: only names starting with Building count here, and a wall within 1
        // unit starts or continues the run.
        if(Physics.Raycast(transform.position, Vector3.right, out hit,400f))
        {
            if(!Left && NameContain("Building",hit.collider.transform) && Vector3.Distance(transform.position,hit.point)<1f)
            {
                // Start-up runs once per wall run; JumpCheck is set so the next grounded down-ray
                // treats the return to ground as a landing.
                if(Onetime2)
                {
                Onetime=true;
                Right=true;
                LeftRight=true;
                JumpCheck=true;
                Onetime2=false;
                player.GetComponent<Animator>().SetBool("On Air", true);
                player.GetComponent<Animator>().SetBool("Wall Run R", true); 
                }
                // Each step of the run adds a small downward force and a forward push of Speed,
                // without the multiplier.
                _rigidbody.AddForce(-transform.up*20f*Time.deltaTime);
                _rigidbody.AddForce(transform.forward*Speed*Time.deltaTime);
            }
             else if(!Left && NameContain("Building",hit.collider.transform) && Vector3.Distance(transform.position,hit.point)>1f && LeftRight)
            {
                
                    
                    Onetime=true;
                     Right=false;
                    Onetime2=true;
                    LeftRight=false;
                      LeftRightJump();
              
            }
        }
        else
        {
               // The ray found nothing within 400 units, so an active right run ends the same way.
               if(Right)
               {
                   Right=false;
                     Onetime2=true;
                    LeftRight=false;
                    LeftRightJump();
               }
            
        }
        // Mirror of the right-side check, for walls on world -X.
        if(Physics.Raycast(transform.position,-Vector3.right,out hit,400))
        {
            if(!Right && NameContain("Building",hit.collider.transform) && Vector3.Distance(transform.position,hit.point)<1f)
            {
                 if(Onetime2)
                {
                Onetime=true;
                Left=true;
                LeftRight=true;
                JumpCheck=true;
                Onetime2=false;
                player.GetComponent<Animator>().SetBool("On Air", true);
                player.GetComponent<Animator>().SetBool("Wall Run L", true); 
                }
                _rigidbody.AddForce(-transform.up*20f*Time.deltaTime);
                _rigidbody.AddForce(transform.forward*Speed*Time.deltaTime);
            }
        
             else if(!Right && NameContain("Building",hit.collider.transform) && Vector3.Distance(transform.position,hit.point)>1f&&LeftRight )
            {
                Onetime=true;
                     Left=false;
                LeftRight=false;
                    Onetime2=true;
                  LeftRightJump();
              
             }
        }
        else
        {

            
               if(Left)
               {
                   Left=false;
                   LeftRight=false;
                     Onetime2=true;
                  LeftRightJump();
               }
            
        }
        // Cool-down after a climb: with a 0.02 s fixed step, about 50 steps pass before Onetime is
        // re-armed.
        if(timeCheck)
        {
            timecheckCount+=Time.deltaTime;
            if(timecheckCount>=1)
            {
                Onetime=true;
                timeCheck=false;
                timecheckCount=0;
            }
        }
    }
    bool LeftRight;
    /// <summary>
    /// Launch-pad jump: multiplier is reset to 1 first, so the impulses use base strength; IncSpeed
    /// then raises speed by 0.1 and sets multiplier to the new MoveSpeed.
    /// </summary>
    void BoostJump()
    {
        Onetime = false;
        multiplier = 1;
        JumpCheck = true;

        _rigidbody.AddForce(transform.up * Time.deltaTime * (Speed / 2) * multiplier, ForceMode.Impulse);
        _rigidbody.AddForce(transform.forward * Time.deltaTime * 100 * multiplier, ForceMode.Impulse);
        player.GetComponent<Animator>().SetTrigger("Jump");
        player.GetComponent<Animator>().SetFloat("Jump Float", Random.Range(1,9));
        player.GetComponent<Animator>().SetBool("On Air", true);
        IncSpeed(0.1f);
     
    }
    /// <summary>
    /// Ends either wall run with an upward impulse scaled by Speed and multiplier, and clears both
    /// wall-run animation flags.
    /// </summary>
    void LeftRightJump()
    {
        _rigidbody.AddForce(transform.up*Time.deltaTime*Speed*multiplier,ForceMode.Impulse);
        player.GetComponent<Animator>().SetBool("Wall Run L", false);
                player.GetComponent<Animator>().SetBool("Wall Run R", false);
    }

    /// <summary>
    /// Clamped add: MoveSpeed 3.98 plus 0.05 gives 4, not 4.03. The half-second Invoke re-arms
    /// Onetime for the callers that cleared it.
    /// </summary>
    void IncSpeed(float speed)
    {
        MoveSpeed=Mathf.Clamp(MoveSpeed+speed,1f,4f);
        multiplier=MoveSpeed;
        player.GetComponent<Animator>().SetFloat("Move", MoveSpeed);
       Invoke("OneTimeTrue",0.5f);
    }
     void OneTimeTrue()
    {
        Onetime = true;
    }
    /// <summary>
    /// Does nothing unless Onetime is set. Random.Range(0,5) returns 0 to 4, so 1 adds a push to
    /// the right, 2 a push to the left, and the other three values none.
    /// </summary>
    private void Jump()
    {
        if (Onetime)
        {
            
            int num = Random.Range(0,5);
            if(num == 1) {
                _rigidbody.AddForce(transform.right*Speed*12f*Time.deltaTime);
            }
            if(num == 2) {
                _rigidbody.AddForce(-transform.right*Speed*12f*Time.deltaTime);
            }
            Onetime = false;
            JumpCheck = true;
            // Height scales with Speed over 2.2 and with the multiplier; Speed 22, multiplier 1
            // and a 0.02 s step give an impulse of 0.2.
            _rigidbody.AddForce(transform.up * Time.deltaTime * (Speed / 2.2f) * multiplier, ForceMode.Impulse);
            player.GetComponent<Animator>().SetTrigger("Jump");
            player.GetComponent<Animator>().SetFloat("Jump Float", Random.Range(1,9));
           player.GetComponent<Animator>().SetBool("On Air", true);
          
        }
    }

   
    /// <summary>
    /// True when the name starts with any ClimbObjects prefix, ignoring case under the current
    /// culture.
    /// </summary>
    bool NameContains(string start,Transform transform)
    {
        for (int i = 0; i < ClimbObjects.Length; i++)
        {
            if (transform.name.StartsWith(ClimbObjects[i], System.StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Case-insensitive prefix test against the single given start string.
    /// </summary>
    bool NameContain(string start, Transform transform)
    {
        if (transform.name.StartsWith(start, System.StringComparison.CurrentCultureIgnoreCase))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Leaving contact with a grilling object forces a fresh jump; Onetime is set first so Jump is
    /// not blocked.
    /// </summary>
    private void OnCollisionExit(Collision col)
    {
        if (NameContain("grilling",col.transform))
        {
            Onetime=true;
            _rigidbody.AddForce(transform.forward*(Speed/2)*Time.deltaTime,ForceMode.Impulse);
            Jump();
        }
    }
    /// <summary>
    /// Billboards give a one-time speed gain. Objects on layer 14 count a lost position in the
    /// shared GameManager counter and remove this script, which stops all steering while the
    /// GameObject stays.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if(Onetime &&col.gameObject.name=="billboard_mesh")
        {
            Onetime=false;
            Debug.Log(col.transform.parent.gameObject.name);
            IncSpeed(0.05f);
        }
        if(col.gameObject.layer==14)
        {
            GameManager.PositionsLost++;
            Destroy(GetComponent<Enemy>());
        }
    }
    /// <summary>
    /// Needs a GameObject named Spawns with at least one child. Distances are kept in spawn order
    /// in Tempdistance, and the smallest value from the sorted copy is looked up there, so ties go
    /// to the first such spawn.
    /// </summary>
    void FogCollide()
    {
        distance.Clear();
        Tempdistance.Clear();
        SpawnPositions.Clear();
        var objs = GameObject.Find("Spawns");
        
        int index;
        for (int i = 0; i < objs.transform.childCount ; i++)
        {
            SpawnPositions.Add(objs.transform.GetChild(i).gameObject);
        }
        for (int j = 0 ; j < SpawnPositions.Count ; j++)
        {
            distance.Add(Vector3.Distance(transform.position, SpawnPositions[j].transform.position));
            Tempdistance.Add(distance[j]);
        }
        distance.Sort();
        index = Tempdistance.IndexOf(distance[0]);
        transform.position = SpawnPositions[index].transform.position;
    }

    /// <summary>
    /// Scratch lists rebuilt on each FogCollide call.
    /// </summary>
    List<float> distance=new List<float>();
    List<float> Tempdistance=new List<float>();
    public List<GameObject> SpawnPositions=new List<GameObject>();
    
}
