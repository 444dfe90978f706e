/*
 * Gives scenes one shared place to play hit effects through the static instance. Start creates
 * reusable systems at x -20 under this object. Each method then moves a system to the hit point
 * and calls Emit instead of creating objects. Special brick, snow and sand systems are created on
 * first use and kept in fields. Glass instead spawns a new object each time and destroys it after
 * three seconds.
 */
using UnityEngine;

public class ParticleManager: MonoBehaviour
{

	public static ParticleManager instance;
	/// <summary>
	/// breakbrick, fireworks, fireboom and breakcoin start as prefabs and are replaced in Start by
	/// their scene instances. Later Instantiate(breakbrick) calls therefore copy that instance.
	/// </summary>
	public GameObject breakbrick, breakbrick2, breakglass, breakcoin;
	public ParticleSystem breakcoinInstance;
	public GameObject fireworks;
	ParticleSystem fireworksInstance;
    public GameObject fireboom;
    ParticleSystem fireboomInstance;
	public GameObject normal;
	ParticleSystem normalInstance;

	ParticleSystem breakbrickInstance, whiteInstance, goldInstance, brownInstance;
	ParticleSystem steelInstance;

    public GameObject snow;
    ParticleSystem snowInstance;

    public GameObject sand;
    ParticleSystem sandInstance;

    /// <summary>
    /// Renderer of the shared brick system. setBrickColor tints its material, and the special brick
    /// systems set their own sharedMaterial.
    /// </summary>
    ParticleSystemRenderer breakbrickRenderer;
    public Mesh altbrick;

	/// <summary>
	/// Indexed by brick type in spawnSpecial, so type 4 uses mats[4]. The array must reach index 7.
	/// </summary>
	public Material[] mats;

	public Color[] colors;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{

		//normal spawn
		GameObject a = (GameObject)Instantiate (normal, new Vector3 (-20, 0, 0), Quaternion.identity);
		normalInstance = a.GetComponent<ParticleSystem> ();
        a.transform.SetParent(transform);

		breakbrick = (GameObject)Instantiate (breakbrick, new Vector3 (-20, 0, 0), Quaternion.identity);
		breakbrickInstance = breakbrick.GetComponent<ParticleSystem> ();
		breakbrickRenderer = breakbrick.GetComponent<ParticleSystemRenderer> ();
        breakbrick.transform.SetParent(transform);

		fireworks = (GameObject)Instantiate (fireworks, new Vector3 (-20, 0, 0), Quaternion.identity);
		fireworksInstance = fireworks.GetComponent<ParticleSystem> ();
        fireworks.transform.SetParent(transform);

        fireboom = (GameObject)Instantiate(fireboom, new Vector3(-20, 0, 0), Quaternion.identity);
        fireboomInstance = fireboom.GetComponent<ParticleSystem>();
        fireboom.transform.SetParent(transform);

        breakcoin = (GameObject)Instantiate(breakcoin, new Vector3(-20, 0, 0), Quaternion.identity);
        breakcoinInstance = breakcoin.GetComponent<ParticleSystem>();
        breakcoin.transform.SetParent(transform);
    }


    public void setBrickColor(Color c)
    {
        if (breakbrickRenderer != null)
        {
            breakbrickRenderer.material.color = c;
        }
    }
	

	/// <summary>
	/// Types below 3 share one system and emit 3 to 5 particles, because the integer Range excludes
	/// 6. Types 3, 4, 5 and 7 each get their own system, and type 6 or above 7 shows nothing.
	/// </summary>
	public void breakBrick (Vector3 pos, int i)
	{
        if (i < 3) {
			if (breakbrickInstance != null) {
				breakbrickInstance.transform.position = new Vector3 (pos.x, pos.y, 0);
				breakbrickInstance.Emit (Random.Range (3, 6));
			}
		} else if (i == 4) {
			spawnSpecial (pos, i, ref whiteInstance);
		} else if (i == 3) {
			spawnSpecial (pos, i, ref goldInstance);
		} else if (i == 5) {
			spawnSpecial (pos, i, ref brownInstance);
		} else if (i == 7) {
			spawnSpecial (pos, i, ref steelInstance);
		}
            

    }

	/// <summary>
	/// ps is passed by ref so the new system is stored in the caller's field and reused on the next
	/// call. Until breakbrick is set up in Start, the copy source is the prefab.
	/// </summary>
	void spawnSpecial (Vector3 pos, int i, ref ParticleSystem ps)
	{
		if (ps != null) {
			ps.transform.position = pos;
			ps.Emit (3);
		} else {
			GameObject a = (GameObject)Instantiate (breakbrick, pos, Quaternion.identity);
			a.GetComponent<ParticleSystemRenderer> ().sharedMaterial = mats [i];
			ps = a.GetComponent<ParticleSystem> ();
            ps.transform.SetParent(transform);
			ps.transform.position = pos;
			ps.Emit (3);
		}
	}

    /// <summary>
    /// Same create-once pattern as spawnSpecial, with 4 particles. sand below works the same way.
    /// </summary>
    public void breakSnow(Vector3 pos)
    {
        if (snowInstance != null)
        {
            snowInstance.transform.position = pos;
            snowInstance.Emit(4);
        }
        else
        {
            GameObject a = (GameObject)Instantiate(snow, pos, Quaternion.identity);
            snowInstance = a.GetComponent<ParticleSystem>();
            snowInstance.transform.SetParent(transform);
            snowInstance.transform.position = pos;
            snowInstance.Emit(4);
        }

    }

    public void breakSand(Vector3 pos)
    {
        if (sandInstance != null)
        {
            sandInstance.transform.position = pos;
            sandInstance.Emit(4);
        }
        else
        {
            GameObject a = (GameObject)Instantiate(sand, pos, Quaternion.identity);
            sandInstance = a.GetComponent<ParticleSystem>();
            sandInstance.transform.SetParent(transform);
            sandInstance.transform.position = pos;
            sandInstance.Emit(4);
        }

    }

	/// <summary>
	/// The particle count scales with the multiplier, so 1.5 gives 30. The colour follows the
	/// multiplier text. GameplayManager.instance must exist.
	/// </summary>
	public void fireworkTrampoline (Vector2 pos)
	{
		fireworks.transform.position = pos;
        fireworksInstance.startColor = GameplayManager.instance.multiplierText.color;
        fireworksInstance.Emit ((int) (20* GameplayManager.instance.scoreMultiplier));
	}

	public void breakGlass (Vector3 pos)
	{
		GameObject a = (GameObject)Instantiate (breakglass, pos, Quaternion.identity);
		Destroy (a, 3);
	}

	/// <summary>
	/// Coin, fire and normal effects flatten z to 0 and emit nothing before Start has run.
	/// </summary>
	public void breakCoin (Vector3 pos)
	{
		if (breakcoinInstance != null) {
			breakcoinInstance.transform.position = new Vector3 (pos.x, pos.y, 0);
			breakcoinInstance.Emit (5);
		}
	}

    public void fireBoom(Vector3 pos)
    {
        if (fireboomInstance != null)
        {
            fireboomInstance.transform.position = new Vector3(pos.x, pos.y, 0);
            fireboomInstance.Emit(20);
        }
    }

    public void normalCollide(Vector2 pos)
    {
        if (normalInstance != null)
        {
            normalInstance.transform.position = new Vector3(pos.x, pos.y, 0);
            normalInstance.Emit(10);
        }
    }
}
