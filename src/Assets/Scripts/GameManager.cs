using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class GameManager : MonoBehaviour
{
    [Header("Manges Data of Game GameObjects")]
    public GameObject FinishLine;
    public GameObject FinishLineBuildings;
    public GameObject canvas;
    public GameObject GamePanel;
    public GameObject EndPanel;
    public GameObject WinPanel;
    public GameObject LosePanel;
    public GameObject PatternPosition;
    public GameObject Enemies;
    public GameObject ChasedEnemy;
    public GameObject WinInstantLootButton;
    public GameObject WinLootButton;
    public GameObject WinChestBox;
    public GameObject WinContinueButton;
    public GameObject RatePanel;
    public GameObject playeButton;
    public GameObject CompleteGame;

    [Header("Manges Data of Game UI.TEXT")]
    public Text PlayerPositiontext;
    public Text FinatPositionText;
    public Text FinalThText;
    public Text FinalPlaceText;
    public Text StageText;
    public Text CompletepanelStageText;
    

    [Header("Stage Progress")]
    public Image ProgressImage;

    [Header("Particle")]
    public ParticleSystem completeparticle;

    [Header("To manage patterns")]
    public GameObject[] Patterns;
    public GameObject[] Keys;
    public static GameObject LastPattern;

    [Header("To manage Coins")]
    public Text coinstext;

    // set Enemies variables separated from method
    private Enemy[] enemies; 

    // set Player variables separated from method
    private Player player;

    public List<GameObject> TotalPlayer = new List<GameObject>(); 
    List<float> distance = new List<float>(); 
    List<float> tempdistance = new List<float>();
    int Playerindex = 1; 

    // This variable responsible for Progress bar Image
    private float TotalDistance;

    public static int PositionsLost = 0;

    // This public to avoid repetaion search to get the pattern and avoid make pattern magic by checking the current level and what patterns he has
    public static List<int> patternNum = new List<int>(); 

    // This becuase I need it on diffrent methods
    private GameObject pattern;
    public GameObject pattern1;
    public static bool LostLevel = false;

    string[] names = new string[] { "丹尼尔", "詹姆斯", "艾米莉", "杰克", "蔻娜", "阿美利亚", "亚当", "利亚姆", "诺亚", "埃玛", "米亚", "安娜", "欧丽薇亚", "希里安", "汉娜", "奥利弗", "苏菲", "奥菲", "哈利", "查理", "格瑞斯", "艾娃", "纷纷", "莉莉", "芬恩", "帕特里克", "克洛艾", "大卫", "卢克", "麦克", "奇安", "萨拉", "迪伦", "艾拉", "鲁西", "亚历克斯", "亚历山大", "马太", "茱莉亚", "里安", "本", "圣奥尔塞", "伊桑", "伊辛", "塞恩", "塞缪尔", "约瑟", "席亚拉", "约翰", "欧斯卡", "罗伦", "纳珍", "索非亚", "察拉", "塔赫格", "达拉格", "里奥", "罗宾", "本杰明", "里昂", "亚伦", "莉娜", "佐薇", "飞利浦", "马克思", "玛雅" };

    bool iswin, islose;


    public GameObject PausePanel;
    void Start()
    {
        if (PlayerPrefs.GetInt("LevelNo") == 101)
        {
            playeButton.SetActive(false);
            CompleteGame.SetActive(true);
        }
        coinstext.text = "" + PlayerPrefs.GetInt("Coins");
        PositionsLost = 0;
        Time.timeScale = 1f;
        if (PlayerPrefs.GetInt("LevelNo", 1) < 10)
        {
            StageText.text = "0" + PlayerPrefs.GetInt("LevelNo", 1);
        }
        else
        {
            StageText.text = "" + PlayerPrefs.GetInt("LevelNo", 1);
        }
        if (PlayerPrefs.GetInt("LevelNo", 1) == 1)
        {
            PlayerPrefs.SetInt("LevelNo", 1);
            GameObject PlacedPattern = Instantiate(Patterns[0], PatternPosition.transform, false);
            FinishLine.transform.position = PlacedPattern.transform.Find("END").position;
            FinishLineBuildings.transform.position = FinishLine.transform.position;
            Enemies.SetActive(false);
            ChasedEnemy.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("LevelNo", 1) == 2)
        {
            Enemies.SetActive(false);
            ChasedEnemy.SetActive(false);
            GameObject PlacedPattern = Instantiate(Patterns[1], PatternPosition.transform, false);
            FinishLine.transform.position = PlacedPattern.transform.Find("END").position;
            FinishLineBuildings.transform.position = FinishLine.transform.position;
        }
        else
        {
            SetPattrens();
        }
        SetNames();
        Invoke("SetEnemiesPositions", .1f); // This invoke to avoid position clean up 
        enemies = FindObjectsOfType<Enemy>();
        player = FindObjectOfType<Player>();
        InvokeRepeating("SetCurrentPostion", 0f, 1f);
        OffScripts(false);
        TotalDistance = Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.z), new Vector2(FinishLine.transform.position.x, FinishLine.transform.position.z));
        InvokeRepeating("ProgressBar", 0f, .5f);
    }
    void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.A))
        {
            PlayerPrefs.DeleteAll();
        }
#endif

    }


    //This is For know generate and change patterns that no need to add any Instantiate every Stage we just add it to scene to it generate and sequence totaly Randomaly  
    private void SetPattrens()
    {
        // a lost level rebuilds the same patterns in the same order
        if (LostLevel)
        {
            for (int i = 0; i < patternNum.Count; i++)
            {
                if (i == 0)
                {
                    pattern = Instantiate(Patterns[patternNum[i]], PatternPosition.transform, false);
                  
                    pattern1 = pattern;
                }
                else if(i == 1)
                {
                    
                    pattern = Instantiate(Patterns[patternNum[i]], pattern.transform.Find("END"), false);
                }
                else
                {
                  
                    pattern = Instantiate(Patterns[patternNum[i]], pattern.transform.Find("END"), false);
                }
            }
            FinishLine.transform.position = pattern.transform.Find("END").position;
            FinishLineBuildings.transform.position = FinishLine.transform.position;
        }
        else
        {
            patternNum.Clear();
            int r;
            r = UnityEngine.Random.Range(2, Patterns.Length);
            patternNum.Add(r);
            GameObject PlacedPattern = Instantiate(Patterns[r], PatternPosition.transform, false);
            if (PlayerPrefs.GetInt("LevelNo") <= 10)
            {
                r = UnityEngine.Random.Range(2, Patterns.Length);
                patternNum.Add(r);
                PlacedPattern = Instantiate(Patterns[r], PlacedPattern.transform.Find("END"), false);
            }
            if (PlayerPrefs.GetInt("LevelNo") >= 10)
            {
                r = UnityEngine.Random.Range(2, Patterns.Length);
                patternNum.Add(r);
                PlacedPattern = Instantiate(Patterns[r], PlacedPattern.transform.Find("END"), false);
            }
            LastPattern = PlacedPattern;
            FinishLine.transform.position = PlacedPattern.transform.Find("END").position;
            FinishLineBuildings.transform.position = FinishLine.transform.position;
        }


    }

    /* This method responsible to update the Progress bar with every distance change so the player knows 
     How close/ far he from Goal */

    private void ProgressBar()
    {
        float Distance = Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.z), new Vector2(FinishLine.transform.position.x, FinishLine.transform.position.z));

        ProgressImage.fillAmount = (TotalDistance - Distance) / TotalDistance;

    }

    //This function stops or starts any moves from Player or Enemies
    public void OffScripts(bool active)
    {

        if (!active)
        {

            for (int i = 0; i < enemies.Length; i++)
            {
                enemies[i].GetComponent<Enemy>().enabled = false;
            }
            player.GetComponent<Player>().enabled = false;

        }
        else
        {
            for (int i = 0; i < enemies.Length; i++)
            {
                enemies[i].GetComponent<Enemy>().enabled = true;
                enemies[i].transform.GetChild(0).GetChild(1).GetComponent<Animator>().SetFloat("Move", 2f);
            }
            player.GetComponent<Player>().enabled = true;
            player.transform.GetChild(0).GetChild(1).GetComponent<Animator>().SetFloat("Move", 2f);
        }
    }

    // Called with a short delay so the chased enemies are placed on the blocks after the patterns exist
    private void SetEnemiesPositions()
    {
        if (PlayerPrefs.GetInt("LevelNo") >= 3)
        {
            GameObject EnemesGameobjects = GameObject.Find("ChasedEnemies");
            GameObject BlocksGameobjects = GameObject.Find("Blocks");
            for (int i = 0; i < EnemesGameobjects.transform.childCount; i++)
            {
                EnemesGameobjects.transform.GetChild(i).position = BlocksGameobjects.transform.GetChild(i).GetChild(0).position;
                EnemesGameobjects.transform.GetChild(i).position = new Vector3(EnemesGameobjects.transform.GetChild(i).position.x, EnemesGameobjects.transform.GetChild(i).position.y - 2, EnemesGameobjects.transform.GetChild(i).position.z);
                EnemesGameobjects.transform.GetChild(i).gameObject.SetActive(true);
               
            }
        }
    }

    // To get names from random pool to give each round a different experience
    private void SetNames()
    {
        Enemy[] AllEnemies = FindObjectsOfType<Enemy>();
        foreach (var item in AllEnemies)
        {
            item.transform.GetChild(2).GetChild(1).gameObject.GetComponent<Text>().text = names[UnityEngine.Random.Range(0, names.Length)];
        }
    }


    /* This method responsible to get the poistion of Player and enemies for every second to check Who Win  */
    private void SetCurrentPostion()
    {

        distance.Clear();
        tempdistance.Clear();
        TotalPlayer.Clear();
       
        Enemy[] enemies = FindObjectsOfType<Enemy>();
        for (int i = 0; i < enemies.Length; i++)
        {
            TotalPlayer.Add(enemies[i].gameObject);
        }
        TotalPlayer.Add(player.gameObject);

        //To generate chasers and player positions
        for (int i = 0; i < TotalPlayer.Count; i++)
        {

            distance.Add(Vector3.Distance(TotalPlayer[i].transform.position, FinishLine.transform.position));
        }
        for (int i = 0; i < TotalPlayer.Count; i++)
        {
            tempdistance.Add(distance[i]);

        }
        distance.Sort();
        for (int i = 0; i < distance.Count; i++)
        {
            int Index = tempdistance.IndexOf(distance[i]);
            int TrueIndex = i + 1 + PositionsLost;
            if (TotalPlayer[Index].transform.name == "Player")
            {
                PlayerPositiontext.text = "" + TrueIndex;
                Playerindex = TrueIndex;
                if (TrueIndex == 1)
                {
                    player.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    PlayerPositiontext.text += " 名次";
                }
                else if (TrueIndex == 2)
                {
                    PlayerPositiontext.text += " 名次";
                    player.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
                else if (TrueIndex == 3)
                {
                    PlayerPositiontext.text += " 名次";
                    player.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    PlayerPositiontext.text += " 名次";
                    player.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
            }
            else
            {
                TotalPlayer[Index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text = "" + TrueIndex;
                if (TrueIndex == 1)
                {
                    TotalPlayer[Index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text += " 名次";
                    TotalPlayer[Index].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                }
                else if (TrueIndex == 2)
                {
                    TotalPlayer[Index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text += " 名次";
                    TotalPlayer[Index].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
                else if (TrueIndex == 3)
                {
                    TotalPlayer[Index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text += " 名次";
                    TotalPlayer[Index].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    TotalPlayer[Index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text += " 名次";
                    TotalPlayer[Index].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
            }




        }
    }

    public void CompleteStage()
    {
        SetCurrentPostion();
        CompletepanelStageText.text = "关卡 " + PlayerPrefs.GetInt("LevelNo") + "/100";
        GamePanel.SetActive(false);
        EndPanel.SetActive(true);
        CancelInvoke("SetCurrentPostion");
        Time.timeScale = 0f;
        Camera.main.transform.parent.GetComponent<CameraFollow>().enabled = false;
        Camera.main.transform.parent.position = new Vector3(player.transform.position.x + 1.7f, player.transform.position.y - 4f, Camera.main.transform.parent.position.z);
        Camera.main.transform.parent.GetComponent<Animator>().enabled = true;
        FinatPositionText.text = "" + Playerindex;
        if (Playerindex == 1)
        {
            PlayerPrefs.SetInt("LevelNo", PlayerPrefs.GetInt("LevelNo") + 1);
            LostLevel = false;
            completeparticle.Play();
            FinatPositionText.text = " " + Playerindex;
            WinPanel.SetActive(true);
            if (!iswin)
            {
                Debug.LogError("winwinwin");
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("ShowWin");
                }
                iswin = true;
                
            }
            FinalThText.text = "ST";
            if (PlayerPrefs.GetInt("Keys") == 0)
            {
                PlayerPrefs.SetInt("Keys", 1);
                Keys[0].transform.GetChild(1).gameObject.SetActive(true);
                Keys[0].transform.GetChild(2).gameObject.SetActive(true);
                Keys[0].GetComponent<Animator>().SetBool("unlock", true);
            }
            else if (PlayerPrefs.GetInt("Keys") == 1)
            {
                PlayerPrefs.SetInt("Keys", 2);
                Keys[0].transform.GetChild(1).gameObject.SetActive(true);
                Keys[0].transform.GetChild(2).gameObject.SetActive(true);
                Keys[1].transform.GetChild(1).gameObject.SetActive(true);
                Keys[1].transform.GetChild(2).gameObject.SetActive(true);
                Keys[1].GetComponent<Animator>().SetBool("unlock", true);
            }
            else if (PlayerPrefs.GetInt("Keys") == 2)
            {
                PlayerPrefs.SetInt("Keys", 0);
                Keys[0].transform.GetChild(1).gameObject.SetActive(true);
                Keys[0].transform.GetChild(2).gameObject.SetActive(true);
                Keys[1].transform.GetChild(1).gameObject.SetActive(true);
                Keys[1].transform.GetChild(2).gameObject.SetActive(true);
                Keys[2].transform.GetChild(1).gameObject.SetActive(true);
                Keys[2].transform.GetChild(2).gameObject.SetActive(true);
                Keys[2].GetComponent<Animator>().SetBool("unlock", true);
                WinInstantLootButton.SetActive(false);
                WinLootButton.SetActive(true);
                WinChestBox.GetComponent<Animator>().SetBool("unlock", true);
                WinChestBox.transform.GetChild(0).gameObject.SetActive(true);
                WinContinueButton.SetActive(false);
            }
        }
        else
        {
            // a lost level keeps its patterns so the same sequence is rebuilt on the next try
            LostLevel = true; 
            if (Playerindex == 2)
            {
                FinalThText.text = "名次";
            }
            else if (Playerindex == 3)
            {
                FinalThText.text = "名次";
            }
            else
            {
                FinalThText.text = "名次";
            }
            if (Playerindex == 10)
            {
                FinalThText.transform.position = new Vector3(FinalThText.transform.position.x + 40, FinalThText.transform.position.y, FinalThText.transform.position.z);
                FinalPlaceText.transform.position = new Vector3(FinalPlaceText.transform.position.x + 40, FinalPlaceText.transform.position.y, FinalPlaceText.transform.position.z);
            }
            LosePanel.SetActive(true);
            if (!islose)
            {
                Debug.LogError("lose");
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("ShowLose");
                }
                islose = true;

            }
        }

    }

    public void Restart()
    {
        SceneManager.LoadScene(0);
    }



    public void Skip()
    {
       
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("SkipVideo");
        }


    }
    public void Pause()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("ShowPause");
        }
        Time.timeScale = 0f;
        AudioListener.pause = true;
        PausePanel.SetActive(true);
    }
    public void Resume()
    {
        Time.timeScale = 1f;
        AudioListener.pause = false;
        PausePanel.SetActive(false);
    }
    public void Exit()
    {
        Time.timeScale = 1f;
        AudioListener.pause = false;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("U3DToAndroidExit");
        }
    }
    public void Skip_CallBack()
    {
     
        PlayerPrefs.SetInt("LevelNo", PlayerPrefs.GetInt("LevelNo") + 1);
        LostLevel = false;
        SceneManager.LoadScene(0);

    }
    void SkipMethod(bool completed, string advertiser)
    { 
        Debug.Log("Closed rewarded from: " + advertiser + " -> Completed " + completed);
        if (completed)
        {
            PlayerPrefs.SetInt("LevelNo", PlayerPrefs.GetInt("LevelNo") + 1);
            LostLevel = false;
            SceneManager.LoadScene(0);
        }
        else
        {
            LosePanel.SetActive(true);
        }

    }

}
