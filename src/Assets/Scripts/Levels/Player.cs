/*
 * Drives an auto-running character with physics, using raycasts forward, down and to each side
 * each step. They decide whether to run, jump a roof edge, climb a facing wall, wall-run or leap
 * off, and whether a boost, ledge or fog plane is near. The Onetime flag lets only one jump or
 * boost fire at a time, and landing, side-wall contact, the post-climb timer and delayed
 * OneTimeTrue calls re-arm it. IncSpeed raises the multiplier that scales run and jump forces.
 * LateUpdate adds pull while falling, and FogCollide moves the player to the nearest respawn
 * point.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour {
    private int layerMask = 9;
    Rigidbody _rigidbody;
    public float Speed;
    /// <summary>
    /// IncSpeed keeps MoveSpeed within 2 to 4 and sets multiplier to MoveSpeed minus 1, so after
    /// the first speed-up multiplier is 1 to 3.
    /// </summary>
    private float multiplier = 1, MoveSpeed=1;
    public GameObject player;
    /// <summary>
    /// JumpCheck makes the next ground hit count as a landing, and JumpCheckForward stops the
    /// wall-ahead jump from repeating. Onetime2 limits wall-run setup to the first step of contact,
    /// LeftRight marks an active wall run so leaving the wall launches a jump, and timeCheck starts
    /// the wait after a climb.
    /// </summary>
    private bool JumpCheck, JumpCheckForward, Left, Right,
        Onetime = true,wasclimb=true, ClimbCheck, timeCheck, LeftRight, Onetime2 = true;
    public static bool Leftflag = true, Rightflag = true;
    float timecheckCount;
    public ParticleSystem Run, jump, land, jumpleft,jumpright, Speedup, speedlines,bigjump;
    public GameObject [] players,Breclets;
    private float screenCenterX;
    string[] ClimbObjects = new string[] { "Building", "grilling", "SC_Prop_Construction", "SC_Prop_Roof_Entrance"};
    private List<float> distance = new List<float>();
    private List<float> Tempdistance = new List<float>();
    public List <GameObject> SpawnPositions = new List<GameObject>();
    public List <GameObject> Spawns = new List<GameObject>(); 
    public GameObject lefthand, righthand;

    // Start is called before the first frame update
    void Start() {
        ChangeCH();
        height = transform.position.y;
        // ChangeCH's Destroy takes effect only at the end of the frame, so this lookup still finds
        // the model being removed.
        player = gameObject.transform.GetChild(0).GetChild(1).gameObject;
        _rigidbody = GetComponent<Rigidbody>();
        screenCenterX = Screen.width * 0.5f;
    }

    // Update is called once per frame
    void Update() {
    }
    private void FixedUpdate()
    {
        // After that model is destroyed it compares equal to null, so the child at that index is
        // looked up again.
        if (!player)
        {
            player = gameObject.transform.GetChild(0).GetChild(1).gameObject;
        }
        Physics.IgnoreLayerCollision(8,8);
        RaycastHit hit2;
        // A building-family surface 1 to 3 units ahead triggers one jump, and JumpCheckForward
        // blocks repeats until the player next leaves a roof edge. A surface closer than 0.6 units
        // starts a climb, and between 0.6 and 1 neither branch runs.
        if (Physics.Raycast(transform.position, Vector3.forward, out hit2, 200))
        {
            if (NameContains("Building", hit2.collider.transform) && Vector3.Distance(transform.position, hit2.point) < 3f && Vector3.Distance(transform.position, hit2.point) > 1)
            {
                if (!JumpCheckForward && !ClimbCheck)
                {
                    Jump();
                    wasclimb = false;
                    JumpCheckForward = true;
                }
            }
            else if (NameContains("Building", hit2.collider.transform) && Vector3.Distance(transform.position, hit2.point) < 0.6f)
            {
                ClimbCheck = true;
                wasclimb = true;
                Run.Stop();
                // Sets rather than adds velocity. Time.deltaTime inside FixedUpdate is the fixed
                // step, so a 0.02 second step gives 4 units per second upward.
                _rigidbody.velocity = transform.up * 200 * Time.deltaTime;
                player.GetComponent<Animator>().SetBool("Climb", true);
            }
            if (Onetime)
            {
                if (hit2.collider.gameObject.name == "SliderBoost 1" ||
                    hit2.collider.gameObject.name == "SliderBoost" ||
                    hit2.collider.gameObject.name == "Slide" ||
                    hit2.collider.gameObject.name == "SliderBoost 2")
                {
                    // IncSpeed re-arms Onetime 0.5 seconds after this vault.
                    if (hit2.collider.gameObject.layer == 12
                        && Vector3.Distance(transform.position, hit2.point) < 5)
                    {
                        Onetime = false;
                        player.GetComponent<Animator>().SetTrigger("Jump Over");
                        player.GetComponent<Animator>().SetFloat("Jump Over Float",0);
                        if (!Speedup.isPlaying)
                        {
                            Speedup.Play();
                        }
                        IncSpeed(0.1f);
                    }
                }
            }
            if (Onetime
                && hit2.collider.gameObject.name == "MeshCollider"
                && hit2.collider.gameObject.layer == 13
                && Vector3.Distance(transform.position, hit2.point) < 7)
            {
                Onetime = false;
                _rigidbody.AddForce(transform.up * Time.deltaTime*10*1f, ForceMode.Impulse);
                Debug.Log(hit2.collider.transform.parent.gameObject.name);
                player.GetComponent<Animator>().SetTrigger("Jump Over");
                player.GetComponent<Animator>().SetFloat("Jump Over Float",Random.Range(3,8));
                if (!Speedup.isPlaying)
                {
                    Speedup.Play();
                }
                IncSpeed(0.1f);
            }
            else if (Onetime
                && hit2.collider.gameObject.name == "JumpBoost"
                && hit2.collider.gameObject.layer == 11
                && Vector3.Distance(transform.position, hit2.point) < 2)
            {
                BoostJump();
            }
        }
        RaycastHit hit;
        // A building-family surface within 1.5 units below counts as ground; otherwise the player
        // is at an edge or airborne.
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, 200))
        {
            if (NameContains("Building", hit.collider.transform) && Vector3.Distance(transform.position, hit.point) < 1.5f)
            {
                if (Onetime
                && hit.collider.gameObject.name == "JumpBoost"
                && hit.collider.gameObject.layer == 11
                && Vector3.Distance(transform.position, hit.point) < 2)
                {
                    BoostJump();
                }
                else
                {
                    // Landing after a jump re-arms Onetime; the land effect is skipped when the
                    // player arrived by climbing.
                    if (JumpCheck)
                    {
                        Onetime = true;
                        JumpCheck = false;
                        if (!land.isPlaying && !wasclimb)
                        {
                            land.Play();
                        }
                        player.GetComponent<Animator>().SetBool("On Air", false);
                    }

                    if (!Run.isPlaying)
                    {
                        Run.Play();
                    }
                    _rigidbody.AddForce(transform.forward * (Speed * multiplier) * Time.deltaTime);
                }
            }
            else
            {
                // Leaving a roof edge jumps automatically only when the player is not climbing,
                // not airborne, not in the post-climb wait, and Onetime is armed.
                if (!ClimbCheck && Onetime && !timeCheck && !player.GetComponent<Animator>().GetBool("On Air")) {
                    JumpCheckForward = false;
                    wasclimb = false;
                    if (!jump.isPlaying)
                    {
                        jump.Play();
                        speedlines.Play();
                        Run.Stop();
                    }
                    Jump();
                }else
                if (Physics.Raycast(new Vector3(transform.position.x,transform.position.y , transform.position.z + 1),-Vector3.up, out RaycastHit hitAhead, 200) 
                && Onetime && player.GetComponent<Animator>().GetBool("On Air") 
                && Vector3.Distance(new Vector3(transform.position.x, transform.position.y, transform.position.z +1), hitAhead.point) < 1f)
                {
                    // Ground within 1 unit below a point 1 unit ahead, while airborne, means a
                    // ledge is in front, so the player is nudged forward and pushed up onto it.
                    transform.position = new Vector3(transform.position.x, transform.position.y ,transform.position.z +0.02f);
                    _rigidbody.AddForce(transform.up * 200 * Time.deltaTime);
                    _rigidbody.AddForce(transform.forward * 400 * Time.deltaTime);
                    Debug.Log("IFElse");
                }
            }
            if (hit.collider.name == "VerticalFog" &&
                Vector3.Distance(transform.position, hit.point) < 1.5f)
            {
                FogCollide();
            }
        }
        else
        {
            // With nothing within 200 units below, Jump is tried; it does nothing unless Onetime
            // is armed.
            Debug.Log("Else");
            Jump();
        }
        // This ray starts 0.1 below the pivot. Once the wall ahead is more than 1 unit away or
        // gone, the top is reached: the climb ends with forward and up impulses and starts the
        // one-second wait before Onetime re-arms.
        if (Physics.Raycast(new Vector3(transform.position.x,transform.position.y-0.1f,transform.position.z), Vector3.forward, out hit, 200))
        {
            if (Vector3.Distance(new Vector3(transform.position.x,transform.position.y-0.1f,transform.position.z),hit.point) > 1
                && ClimbCheck)
            {
                timeCheck = true;
                ClimbCheck = false;
                _rigidbody.AddForce(transform.forward * 50 * Time.deltaTime,ForceMode.Impulse);
                _rigidbody.AddForce(transform.up * 50 * Time.deltaTime,ForceMode.Impulse);
                player.GetComponent<Animator>().SetBool("Climb", false);
                player.GetComponent<Animator>().SetBool("On Air", false);
            }
        }
        else
        {
            if (ClimbCheck)
            {
                timeCheck = true;
                ClimbCheck = false;
                _rigidbody.AddForce(transform.forward * 50 * Time.deltaTime, ForceMode.Impulse);
                _rigidbody.AddForce(transform.up * 50 * Time.deltaTime, ForceMode.Impulse);
                player.GetComponent<Animator>().SetBool("Climb", false);
                player.GetComponent<Animator>().SetBool("On Air", false);
            }
        }
        // A wall within 1 unit on the right starts a right wall run unless a left one is active. A
        // collider within 1 unit whose parent is named "Left" sends the player to respawn, and the
        // left-side block below mirrors all of this.
        RaycastHit hit1;
        /*Right*/
        if (Physics.Raycast(transform.position, Vector3.right, out hit1, 400))
        {
            if (hit1.collider.transform.parent.name == "Left"
                && Vector3.Distance(transform.position, hit1.point) < 1)
            {
                FogCollide();
            }
            if (!Left && NameContain("Building", hit1.collider.transform)
                && Vector3.Distance(transform.position, hit1.point) < 1)
            {
                // Runs only on the first step of contact, arming Onetime and setting JumpCheck for
                // the later landing.
                if (Onetime2)
                {
                    Onetime = true;
                    Right = true;
                    LeftRight = true;
                    JumpCheck = true;
                    Onetime2 = false;
                    player.GetComponent<Animator>().SetBool("On Air", true);
                    player.GetComponent<Animator>().SetBool("Wall Run R", true);
                }
                // The forward force on the wall scales with Speed but not with multiplier.
                _rigidbody.AddForce(-transform.up * 20 * Time.deltaTime);
                _rigidbody.AddForce(transform.forward * Speed * Time.deltaTime);
            }
            else
            {
                // A wall more than 1 unit away, or losing the ray entirely, ends the wall run with
                // a jump off.
                if (!Left && NameContain("Building", hit1.collider.transform)
                 && Vector3.Distance(transform.position, hit1.point) > 1 && LeftRight)
                {
                    Onetime = true;
                    Right = false;
                    Onetime2 = true;
                    LeftRight = false;
                    LeftRightJump();
                    if (!jumpright.isPlaying)
                    {
                        jumpright.Play();
                    }
                }
            }
        }
        else
        {
            if (Right)
            {
                Right = false;
                Onetime2 = true;
                LeftRight = false;
                LeftRightJump();
            }
        }
        /*Left*/
        if (Physics.Raycast(transform.position, -Vector3.right, out hit1, 400))
        {
            if (hit1.collider.transform.parent.name=="Right"
                && Vector3.Distance(transform.position, hit1.point) < 1)
            {
                FogCollide();
            }
            if (!Right && NameContain("Building", hit1.collider.transform)
                && Vector3.Distance(transform.position, hit1.point) < 1)
            {
                if (Onetime2)
                {
                    Onetime = true;
                    Left = true;
                    LeftRight = true;
                    JumpCheck = true;
                    Onetime2 = false;
                    player.GetComponent<Animator>().SetBool("On Air", true);
                    player.GetComponent<Animator>().SetBool("Wall Run L", true);
                }
                _rigidbody.AddForce(-transform.up * 20 * Time.deltaTime);
                _rigidbody.AddForce(transform.forward * Speed * Time.deltaTime);
            }
            else
            {
                if (!Right && NameContain("Building", hit1.collider.transform) 
                    && Vector3.Distance(transform.position, hit1.point) > 1 && LeftRight)
                {
                    Onetime = true;
                    Left = false;
                    LeftRight = false;
                    Onetime2 = true;
                    LeftRightJump();
                    if (!jumpleft.isPlaying)
                    {
                        jumpleft.Play();
                    }
                }
            }
        }
        else
        {
            if (Left)
            {
                Left = false;
                LeftRight = false;
                Onetime2 = true;
                LeftRightJump();
            }
        }

        // At a 0.02 second step the counter reaches 1 after 50 steps, and then Onetime re-arms.
        if (timeCheck)
        {
            timecheckCount += Time.deltaTime;
            if (timecheckCount >= 1)
            {
                Onetime = true;
                timeCheck = false;
                timecheckCount = 0;
            }
        }
    }
    float height;
    private void LateUpdate()
    {
        // Height is saved in both branches, so each frame compares with the previous one. Falling
        // while in the air and not wall-running adds a downward and a forward impulse.
        if(height > transform.position.y && player.GetComponent<Animator>().GetBool("On Air") && !Left && !Right)
        {
            _rigidbody.AddForce(-transform.up * 25 * Time.deltaTime, ForceMode.Impulse);
            _rigidbody.AddForce(transform.forward * 20 * Time.deltaTime, ForceMode.Impulse);
            height = transform.position.y;
        }
        else
        {
            height = transform.position.y;
        }
    }
    /// <summary>
    /// Impulses are the step times Speed over 12 upward and Speed over 4 forward, both times
    /// multiplier: Speed 600, multiplier 1 and a 0.02 step give 1 up and 3 forward. The bigjump and
    /// speedlines effects start only if Speedup was not already playing.
    /// </summary>
    private void BoostJump()
    {
        if (Onetime)
        {
            Onetime = false;
            if (!Speedup.isPlaying)
            {
                Speedup.Play();
                bigjump.Play();
                speedlines.Play();
            }
            Debug.Log("BOOOSSSSSTSTT");
            _rigidbody.AddForce(transform.up * Time.deltaTime * ((Speed / 12) * multiplier), ForceMode.Impulse);
            _rigidbody.AddForce(transform.forward * Time.deltaTime * ((Speed / 4) * multiplier), ForceMode.Impulse);
            player.GetComponent<Animator>().SetTrigger("Jump");
            player.GetComponent<Animator>().SetFloat("Jump Float",Random.Range(1,9));
            player.GetComponent<Animator>().SetBool("On Air",true);
            JumpCheck = true;
            IncSpeed(0.2f);
        }
    }
    /// <summary>
    /// Clears velocity so the jump off a wall does not depend on current motion; it neither checks
    /// nor changes Onetime.
    /// </summary>
    private void LeftRightJump()
    {
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.AddForce(transform.up * Time.deltaTime * ((Speed / 2) * multiplier), ForceMode.Impulse);
        _rigidbody.AddForce(transform.forward * Time.deltaTime * (Speed * multiplier), ForceMode.Impulse);
        player.GetComponent<Animator>().SetBool("Wall Run L", false);
        player.GetComponent<Animator>().SetBool("Wall Run R", false);
    }
    /// <summary>
    /// From MoveSpeed 2, IncSpeed(0.2) gives 2.2, multiplier 1.2 and Move 3, and the first call
    /// from 1 is clamped up to 2.
    /// </summary>
    private void IncSpeed(float speed)
    {
        MoveSpeed = Mathf.Clamp(MoveSpeed + speed,2,4);
        multiplier = MoveSpeed - 1;
        player.GetComponent<Animator>().SetFloat("Move", Mathf.Round(MoveSpeed + 1));
        Invoke("OneTimeTrue", 0.5f);
    }
    void OneTimeTrue()
    {
        Onetime = true;
    }
    /// <summary>
    /// Applies upward Speed over 3.5 and forward Speed over 2, each times multiplier and the step,
    /// then re-arms Onetime 0.2 seconds later, even before landing.
    /// </summary>
    private void Jump()
    {
        if (Onetime)
        {
            Onetime = false;
            JumpCheck = true;
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.AddForce(transform.up * Time.deltaTime * ((Speed / 3.5f) * multiplier), ForceMode.Impulse);
            _rigidbody.AddForce(transform.forward * ((Speed/2) * multiplier) * Time.deltaTime, ForceMode.Impulse);
            
            player.GetComponent<Animator>().SetTrigger("Jump");
            player.GetComponent<Animator>().SetBool("On Air", true);
            Invoke("OneTimeTrue", 0.2f);
        }
    }
    /// <summary>
    /// Returns true if the name starts with any ClimbObjects prefix; the start argument does not
    /// change the result.
    /// </summary>
    bool NameContains(string start,Transform transform)
    {
        for (int i = 0; i < ClimbObjects.Length; i++)
        {
            if (transform.name.StartsWith(ClimbObjects[i], System.StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }
    bool NameContain(string start, Transform transform)
    {
        if (transform.name.StartsWith(start, System.StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Forcing Onetime on makes the following Jump fire even in the middle of another action.
    /// </summary>
    void OnCollisionExit(Collision col)
    {
        if (NameContain("grilling", col.transform))
        {
            Onetime = true;
            _rigidbody.AddForce(transform.forward * (Speed/2) * Time.deltaTime,ForceMode.Impulse);
            Jump();
        }
    }
    /// <summary>
    /// The billboard speed-up needs Onetime armed, but a layer 14 trigger completes the stage
    /// either way.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (Onetime)
        {
            if (col.gameObject.name == "billboard_mesh")
            {
                Onetime = false;
                if (!Speedup.isPlaying)
                {
                    Speedup.Play();
                }
                Debug.Log(col.transform.parent.gameObject.name);

                IncSpeed(0.1f);
            }
        }
        if (col.gameObject.layer == 14)
        {
            FindObjectOfType<GameManager>().CompleteStage();
        }
    }

    /// <summary>
    /// Teleports to the nearest child of any object tagged Respawn. The distances are copied and
    /// sorted, and the smallest value is found in the unsorted copy: [5, 2, 8] sorts to [2, 5, 8],
    /// and IndexOf(2) picks spawn 1. Ties pick the first spawn found, and at least one spawn child
    /// must exist because distance[0] is always read.
    /// </summary>
    void FogCollide()
    {
        player.GetComponent<Animator>().SetBool("Wall Run L", false);
        player.GetComponent<Animator>().SetBool("Wall Run R", false);
        distance.Clear();
        Tempdistance.Clear();
        SpawnPositions.Clear();
        Spawns.Clear();
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Respawn");
        for (int i = 0; i < objs.Length; i++)
        {
            for (int j = 0; j < objs[i].transform.childCount; j++)
            {
                Spawns.Add(objs[i].transform.GetChild(j).gameObject);
            }
        }
        for (int i = 0; i < Spawns.Count; i++)
        {
            SpawnPositions.Add(Spawns[i]);
        }
        
        for (int i = 0; i < SpawnPositions.Count; i++)
        {
            distance.Add(Vector3.Distance(transform.position, SpawnPositions[i].transform.position));
            Tempdistance.Add(distance[i]);
        }
        distance.Sort();
        var indexselected = Tempdistance.IndexOf(distance[0]);
        transform.position = SpawnPositions[indexselected].transform.position;
    }
    public void ChangeCH()
    {
        // Spawns the "Selected" prefab under the first child with its local transform kept and
        // removes the model at index 1 there. It then attaches the "Selectedbrec" bracelet to both
        // hand bones, which the prefab must contain at these rig paths.
        GameObject character = Instantiate(players[PlayerPrefs.GetInt("Selected")], transform.GetChild(0), false);
        Destroy(transform.GetChild(0).GetChild(1).gameObject);
        lefthand= character.transform.Find("mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:LeftShoulder/mixamorig:LeftArm/mixamorig:LeftForeArm/mixamorig:LeftHand").gameObject;
        
        righthand= character.transform.Find("mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/mixamorig:RightHand").gameObject;
        Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")], lefthand.transform, false);
        Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")], righthand.transform, false);
    }
}
