using UnityEngine;

/// <summary>
/// Weight chooser of the weightlifting event, shown before each try: its slide bar, set from 240
/// to 290, picks the weight and its button confirms it and hides the selector. The weight is kept
/// as the user's last used weight and is where the bar starts the next time.
/// </summary>
public class WeightSelector : MonoBehaviour
{
	/// <summary>
	/// The chosen weight, from Pesas.MIN_WEIGHT to Pesas.MAX_WEIGHT.
	/// </summary>
	public static float currentWeight = Pesas.MIN_WEIGHT;

	public SlideBar slideBar;
	public MeshButton confirmButton;

	private void OnEnable()
	{
		slideBar.OnSlideBarValueChangeEvent += SlideBarValueChanged;
		confirmButton.onTouch += ConfirmButton;
	}

	private void OnDisable()
	{
		slideBar.OnSlideBarValueChangeEvent -= SlideBarValueChanged;
		confirmButton.onTouch -= ConfirmButton;
	}

	/// <summary>
	/// Goes back to the user's last used weight, or to the lightest when there is none.
	/// </summary>
	public void Restart()
	{
		RetroOlimpicUser user = App.Instance.GetUser();
		currentWeight = Pesas.MIN_WEIGHT;
		if (user != null && user.lastUsedWeight >= Pesas.MIN_WEIGHT && user.lastUsedWeight <= Pesas.MAX_WEIGHT)
		{
			currentWeight = user.lastUsedWeight;
		}
	}

	/// <summary>
	/// Puts the bar's anchor on the current weight.
	/// </summary>
	public void InitializeSliderBarAnchor()
	{
		slideBar.SetValue(currentWeight);
	}

	private void SlideBarValueChanged(SlideBar _slideBar)
	{
		currentWeight = _slideBar.GetRoundedCurrentValue();
	}

	/// <summary>
	/// The user is saved with the weight when the event saves its records.
	/// </summary>
	private void ConfirmButton(DeviceInput _input, MeshButton _sender)
	{
		RetroOlimpicUser user = App.Instance.GetUser();
		if (user != null)
		{
			user.lastUsedWeight = (int)currentWeight;
		}
		gameObject.SetActiveRecursively(false);
	}
}
