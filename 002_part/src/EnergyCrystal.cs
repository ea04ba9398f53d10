/*
 * A crystal with 6 HP that cycles its sprite color and sets the health bar's width from the HP
 * left. Once HP runs out, it grows an explosion and then reloads the current scene. In scene 22 it
 * also spawns an enemy every 2 s at a random spawner. In the same scene it counts down 60 s, shown
 * through a material's "_Cutoff", and then loads scene 23.
 */
using UnityEngine;

public class EnergyCrystal : MonoBehaviour {
	float phase;
	SpriteRenderer spriteRenderer;
	bool exploding;
	public GameObject healthBar;
	public GameObject explosion;
	
	/// <summary>
	/// HP also serves as the health bar's x scale, so 6 HP draws a width of 6.
	/// </summary>
	float HP = 6, timer = 60;
	public float speed;
	public GameObject timerGradient;
	public GameObject[] enemy;
	
	void Start() {
		spriteRenderer = GetComponent<SpriteRenderer>();
		if(Application.loadedLevel == 22){
			InvokeRepeating("Spawn", 3, 2);
		}
	}
	
	void Spawn(){
		GameObject Sline;
		// The integer overload of Random.Range excludes the upper bound, so the result is 1 or 2
		// with equal odds.
		var Srand = Random.Range(1,3);
		if(Srand == 1){
			Sline = GameObject.Find("SpawnerL");
		}
		else{
			Sline = GameObject.Find("SpawnerR");
		}
		
		// Picks one of the first three enemy prefabs, so enemy needs at least three entries.
		GameObject newEnemy = Instantiate(enemy[(int)Random.Range(0,3)], Sline.transform.position, Quaternion.identity) as GameObject;
	}
	
	void DealDamage(){
		HP --;
		if(HP <= 0){
			exploding = true;
			healthBar.transform.localScale = new Vector3(0, 3.960376f, 1);
		}
		else{
			healthBar.transform.localScale = new Vector3(HP , 3.960376f , 1);
		}
	}
	
	void Update() {
		if(exploding){
			explosion.transform.localScale = Vector3.Lerp(explosion.transform.localScale, new Vector3(16, 16, 1), Time.deltaTime * 5);
			// Lerp only approaches 16 and never lands on it exactly. Rounding lets the scene
			// reload once x reaches about 15.5.
			if(Mathf.Round(explosion.transform.localScale.x) == 16){
				Application.LoadLevel(Application.loadedLevel);
			}
		}
	
		// Eight-step color cycle: red, blue, clear, cyan, gray, green, white, yellow, then back to
		// red. Each step advances only when the color compares equal to its target. The checks are
		// separate ifs, so a phase that finishes can start the next one in the same frame.
		if(phase == 0){
			spriteRenderer.color = Color.Lerp(spriteRenderer.color, Color.red, Time.deltaTime * speed);
		
			if(spriteRenderer.color == Color.red){
				phase = 1;
			}
		}
		if(phase == 1){
			spriteRenderer.color = Color.Lerp(spriteRenderer.color, Color.blue, Time.deltaTime * speed);
		
			if(spriteRenderer.color == Color.blue){
				phase = 2;
			}
		}
		if(phase == 2){
			spriteRenderer.color = Color.Lerp(spriteRenderer.color, Color.clear, Time.deltaTime * speed);
		
			if(spriteRenderer.color == Color.clear){
				phase = 3;
			}
		}
		if(phase == 3){
			spriteRenderer.color = Color.Lerp(spriteRenderer.color, Color.cyan, Time.deltaTime * speed);
		
			if(spriteRenderer.color == Color.cyan){
				phase = 4;
			}
		}
		if(phase == 4){
			spriteRenderer.color = Color.Lerp(spriteRenderer.color, Color.gray, Time.deltaTime * speed);
		
			if(spriteRenderer.color == Color.gray){
				phase = 5;
			}
		}
		if(phase == 5){
			spriteRenderer.color = Color.Lerp(spriteRenderer.color, Color.green, Time.deltaTime * speed);
		
			if(spriteRenderer.color == Color.green){
				phase = 6;
			}
		}
		if(phase == 6){
			spriteRenderer.color = Color.Lerp(spriteRenderer.color, Color.white, Time.deltaTime * speed);
		
			if(spriteRenderer.color == Color.white){
				phase = 7;
			}
		}
		if(phase == 7){
			spriteRenderer.color = Color.Lerp(spriteRenderer.color, Color.yellow, Time.deltaTime * speed);
		
			if(spriteRenderer.color == Color.yellow){
				phase = 0;
			}
		}
		
		if(Application.loadedLevel == 22){
			timer -= Time.deltaTime;
			if(timer <= 0.01){
				Application.LoadLevel(23);
			}
			// The cutoff is the fraction of time left. For example, 30 s remaining gives 0.5.
			timerGradient.GetComponent<Renderer>().material.SetFloat("_Cutoff", timer / 60);
		}
	}
}
