/*
 * Calls Spawn after startSpawnDelay seconds and then every spawnTime seconds. Each call clones a
 * random enemies prefab here and aims it at the tagged player with gravity on. Each prefab needs
 * SkullSpider and Rigidbody2D.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {
	public float spawnTime = 5f;  
	public float startSpawnDelay = 3f;          
	public GameObject[] enemies;                
	
	
	void Start () {
		InvokeRepeating ("Spawn", startSpawnDelay, spawnTime);
	}
	
	
	void Spawn () {
		int enemyIndex = Random.Range (0, enemies.Length);
		GameObject bug = Instantiate (enemies[enemyIndex], transform.position, transform.rotation)as GameObject;
		bug.GetComponent<SkullSpider>().target = GameObject.FindWithTag("Player").transform;
		bug.GetComponent<Rigidbody2D>().gravityScale = 1;
	}
}
