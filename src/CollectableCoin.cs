/*
 * Coin pickup. Touching the coin's MeshButton plays a sound, gives the current user one coin when
 * a user exists, and destroys the coin. If it is left untouched for timeToBeCollected seconds, it
 * turns on its Flickering component.
 */
using UnityEngine;

public class CollectableCoin : MonoBehaviour {

	private MeshButton button;
	public AudioClip soundTake;
	public float timeToBeCollected = 5.0f;

	private void Awake()
	{
		button = GetComponent<MeshButton>();
	}
	
	private void OnEnable()
	{
		// Awake runs before OnEnable, so button is already set when the handler subscribes.
		button.onTouchDown += CoinTouched;
	}

	private void OnDisable()
	{
		button.onTouchDown -= CoinTouched;
	}

	private void CoinTouched (DeviceInput _input, GameObject _sender)
	{
		RetroOlimpicUser user = App.Instance.GetUser();

		SoundManager.Instance.Play2DSound(soundTake);

		if(user != null)
		{
			user.AddCoins(1);
		}
		Destroy(gameObject);
	}

	private void Update()
	{
		// Once the countdown reaches zero the coin only starts flickering; nothing in this class
		// removes it for timing out.
		if(timeToBeCollected <= 0.0f)
		{
			if(!GetComponent<Flickering>().enabled)
			{
				GetComponent<Flickering>().enabled = true;
			}
		} else
		{
			timeToBeCollected -= Time.deltaTime;
		}
	}
}
