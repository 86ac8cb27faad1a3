/*
 * Fires a volley of copied bullet objects after a fire request, spending one unit of the parent
 * racer's supply and then waiting out a cooldown before the next shot. Callers set shouldFire, and
 * a shot that goes out clears it.
 */
using UnityEngine;

public class gameWeaponCannon : MonoBehaviour {

	public float vel = 100;
	public GameObject[] bullets;
	public int layers = 1;
	public float recoil = 10;
	public Rigidbody body;
	public float spread = 0.1f;
	public float spreadx = 0;
	public float spready = 0;
	public float spreadz = 0;
	public float fireTime = 0.25f;
	public int supplyType;

	public bool shouldFire;
	public bool isFiring;
	public float fireTimer;

	void Start () {
	}

	void FixedUpdate () 
	{
		// While cooling down, nothing else runs, so a request made now stays pending until
		// fireTime has passed.
		if (isFiring) 
		{
			fireTimer += Time.fixedDeltaTime;
			if (fireTimer > fireTime)
			{
				isFiring = false;
			}
			else
			{
				return;
			}
		}

		if (shouldFire) 
		{
			// A finished or exploded racer anywhere up the hierarchy cancels the request.
			foreach (Racer parent in GetComponentsInParent<Racer>())
			{
				if (parent.finished)
				{
					shouldFire = false;
				}
				if (parent.hasExploded)
				{
					shouldFire = false;
				}
			}
		}

		if (shouldFire && !isFiring) 
		{
			Racer racer = GetComponentInParent<Racer> ();
			if (racer.supplies [supplyType] >= 1)
			{
				racer.supplies [supplyType]--;
			} 
			else {
				shouldFire = false;
			}
		}

		if (shouldFire && !isFiring) 
		{
			shouldFire = false;

			isFiring = true;
			fireTimer = 0;

			for (int l = 0; l < layers; l++) 
			{
				foreach (GameObject bullet in bullets) 
				{
					GameObject g = Instantiate (bullet, bullet.transform.position + new Vector3 (0, l * 0.5f, 0), bullet.transform.rotation) as GameObject;
					g.transform.parent = null;
					var vec = (bullet.transform.forward * (1 + (spread + spreadz) * Random.Range (-1f, 1f)));
					vec += (bullet.transform.right * ((spread + spreadx) * Random.Range (-1f, 1f)));
					vec += (bullet.transform.up * ((spread + spready) * Random.Range (-1f, 1f)));
					g.GetComponent<Rigidbody> ().velocity = vec * vel + (body != null ? body.velocity : Vector3.zero);
					g.SetActive (true);
					if (body != null) 
					{
						body.AddForce (vec * vel * -1 * recoil * g.GetComponent<Rigidbody> ().mass, ForceMode.Impulse);
					}
				}
			}
		}

	}
}
