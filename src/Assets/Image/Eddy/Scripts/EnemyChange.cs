using UnityEngine;

public class EnemyChange : MonoBehaviour
{
    public GameObject[] Enemies;
    // Start is called before the first frame update
    void Awake()
    {
        
        Instantiate(Enemies[Random.Range(0, Enemies.Length)],transform.parent, false);
        Destroy(gameObject);
    }
 // Update is called once per frame
    void Update()
    {
        
    }

}
