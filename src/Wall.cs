/*
 * Moves a wall left each frame while the round is playing. One of its three doors, chosen at
 * random, is hidden to leave a gap. The wall is destroyed when it touches an object named
 * Destroyer.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{

    [SerializeField] public GameObject[] doors = new GameObject[3];    
    Vector3 speed;    

    public void SetSpeed(float _speed)
    {
        speed = new Vector3(_speed, 0, 0);    
    }

    private void Start()
    {
        SetHole();    
    }

    //Randomly sets the hole    
    void SetHole()
    {
        doors[Random.Range(0, 3)].SetActive(false);    
    }

    private void Update()
    {
        if(GameManager.instance.IsPlaying)    
            transform.position -= speed * Time.deltaTime * 60f;    
    }

    //Destroy when colliding with destroyer    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == "Destroyer")    
            Destroy(this.gameObject);    
    }
}
