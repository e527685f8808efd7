/*
 * Moves one enemy and handles its damage and death. While GameManager's gameOver and levelComplate
 * flags are both false, it steers a NavMeshAgent toward the object tagged Player and sets Animator
 * parameters from the distance. Once either flag is set, it disables the agent. Hits arrive as a
 * text string, and when health runs out the enemy's GameManager counter is decremented.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.AI;

public class EnemyMovement : MonoBehaviour
{
	GameObject player;
	NavMeshAgent nav;
	public GameObject ragdoll;
	public GameObject blood;
	public float speed = 2f;
	public float currentHealth = 10f;

	void Awake()
	{
		player = GameObject.FindGameObjectWithTag("Player");
		nav = GetComponent<NavMeshAgent>();
		// Speed is copied to the agent only here, so changing speed after Awake does not change
		// movement.
		nav.speed = speed;
	}

	void Update()
	{
		if (!GameManager.Instance.gameOver && !GameManager.Instance.levelComplate)
		{
			// A distance of exactly 2 matches neither branch, so that frame leaves the agent and
			// animator as they were.
			if (Vector3.Distance(player.transform.position, this.transform.position) < 2f)
			{
				transform.LookAt(player.transform);
				nav.SetDestination(player.transform.position);

				GetComponent<Animator>().SetBool("Move", true);

				GetComponent<Animator>().SetTrigger("PlayerDead");

			}
			else if (Vector3.Distance(player.transform.position, this.transform.position) > 2f)
			{
				nav.SetDestination(player.transform.position);
				GetComponent<Animator>().SetBool("Move", false);
			}
		}
		else
		{
			GetComponent<Animator>().SetBool("Move", true);
			nav.enabled = false;
		}
	}

	public void DamagePlayer(float damage)
	{

		if (Vector3.Distance(player.transform.position, this.transform.position) < 2.3f)
		{
			player.GetComponent<vp_FPPlayerDamageHandler>().Damage(damage);
		}

	}

	public virtual void Damage(string damageAndPosition)
	{
		// Expects at least four comma-separated parts: damage, then x, y and z of the hit point.
		// For example, "5,1.2,0.5,3" removes 5 health and places blood at (1.2, 0.5, 3). The
		// invariant culture keeps '.' as the decimal separator.
		string[] damageParts = damageAndPosition.Split(',');
		float damage = float.Parse(damageParts[0], CultureInfo.InvariantCulture);
		float x = float.Parse(damageParts[1], CultureInfo.InvariantCulture);
		float y = float.Parse(damageParts[2], CultureInfo.InvariantCulture);
		float z = float.Parse(damageParts[3], CultureInfo.InvariantCulture);

		currentHealth -= damage;
		if (blood)
		{
			GameObject b = Instantiate(blood, new Vector3(x, y, z), Quaternion.identity);
			Destroy(b, 1f);
		}
		if (currentHealth <= 0)
		{
			// Deactivating first stops Update from running again before Die destroys the object.
			gameObject.SetActive(false);
			Die();
		}
	}

	void Die()
	{
		GameManager.Instance.ad.clip = GameManager.Instance.zombieDeathclip[UnityEngine.Random.Range(0, GameManager.Instance.zombieDeathclip.Length)];
		GameManager.Instance.ad.Play();

		GameObject rag = Instantiate(ragdoll, transform.position, transform.rotation);
		GameManager.Instance.enemyDeathCount--;
		GameManager.Instance.TotalEnemyText.text = GameManager.Instance.enemyDeathCount.ToString();
		if (GameManager.Instance.enemyDeathCount <= 0)
		{
			GameManager.Instance.LevelCompleteDelay();
		}
		Destroy(gameObject);
		Destroy(rag, 3f);
	}
}
