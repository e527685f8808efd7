// Stand-in for the first-person player's damage handler: its health, and the death that ends the game.
using UnityEngine;

public class vp_FPPlayerDamageHandler : MonoBehaviour
{
	public float health = 10f;

	public void Damage(float damage)
	{
		health -= damage;
		if (health <= 0)
		{
			GameManager.Instance.GameOverDelay();
		}
	}
}
