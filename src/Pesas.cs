/*
 * Places this object at heights taken from per-phase tables, one entry per frame. It maps a weight
 * to one of five sprite states, with a sound and a shake when the state changes. Start records the
 * start position and hides barra. SoltarBarra shows barra and lets Update drop the object under
 * gravity, bouncing it until it comes to rest at the start height.
 */
using UnityEngine;

public class Pesas : MonoBehaviour
{
	public const int MIN_WEIGHT = 240;
	public const int MAX_WEIGHT = 290;
	private const int TOTAL_PESAS = 5;
	
	private ToggleSpriteButton sprite;
	
	private float weight;
	private Vector3 posInit;

	public exSprite barra;
	
	public AudioClip moreWeightAudioClip;
	public AudioClip lessWeightAudioClip;
	public AudioClip caidaAudioClip;

	[HideInInspector]
	public bool soltado = false;
	private float velY = 0;
	
	/// <summary>
	/// Phases 0 to 4 use their own tables. Every other phase value, negative ones included, falls
	/// through to the phase 5 table.
	/// </summary>
	private static float[] POS_Y_PESAS_0 = new float[] {-4.5f,-4.5f};
	private static float[] POS_Y_PESAS_1 = new float[] {-4.5f,-4.5f,-0.5f,3.4f,10.8f,8.1f};
	private static float[] POS_Y_PESAS_2 = new float[] {8.1f,7.1f,8.9f,11f,13.1f,14.8f,16.8f,14.9f,14.8f};
	private static float[] POS_Y_PESAS_3 = new float[] {16.8f,14.8f};
	private static float[] POS_Y_PESAS_4 = new float[] {16.7f,14.5f,14.5f,22.1f,22.1f,21.3f};
	private static float[] POS_Y_PESAS_5 = new float[] {22.1f,23.2f};
	
	public void SetFramePhase(int _frame, int _phase)
	{	
		// Moves only by the gap between the current y and the table height, so x and z stay as
		// they are.
		transform.Translate(0, GetHeightFramePhase(_frame, _phase)-transform.position.y, 0);
	}
	
	public int GetPhaseFrames(int _phase)
	{
		return _phase == 0 ? POS_Y_PESAS_0.Length : _phase == 1 ? POS_Y_PESAS_1.Length : 
			   _phase == 2 ? POS_Y_PESAS_2.Length : _phase == 3 ? POS_Y_PESAS_3.Length :
			   _phase == 4 ? POS_Y_PESAS_4.Length : POS_Y_PESAS_5.Length;
	}
	
	public float GetHeightFramePhase(int _frame, int _phase)
	{
		float[] heights = _phase == 0 ? POS_Y_PESAS_0 : _phase == 1 ? POS_Y_PESAS_1 :
			   _phase == 2 ? POS_Y_PESAS_2 : _phase == 3 ? POS_Y_PESAS_3 :
			   _phase == 4 ? POS_Y_PESAS_4 : POS_Y_PESAS_5;
	
		
		// Frames past the end stay on the last height, so frame 10 of phase 3 gives 14.8.
		return heights[Mathf.Min(_frame, heights.Length - 1)];
	}
	
	public void SetWeight(float _weight)
	{
		// The child sprite is looked up on every call rather than once in Start.
		sprite = (ToggleSpriteButton) GetComponentInChildren(typeof(ToggleSpriteButton));
		
		weight = _weight;
		// For example, weight 265 gives 0.8*5*25/50 = 2 and weight 290 gives 4. Weights below 240
		// give negative states, which the next line clamps to 0.
		int state = (int) ( 0.8f*(TOTAL_PESAS * (weight - MIN_WEIGHT ))/(MAX_WEIGHT-MIN_WEIGHT));
		state = Mathf.Max(Mathf.Min(TOTAL_PESAS-1, state), 0);
		
		// The sound and shake happen only when the state changes. Moving to a higher state plays
		// the more-weight clip.
		if (state != sprite.currentStateIndex) {
			if (state > sprite.currentStateIndex) {
				SoundManager.Instance.Play2DSound(moreWeightAudioClip);
			} else {
				SoundManager.Instance.Play2DSound(lessWeightAudioClip);
			}
			
			iTween.ShakePosition(sprite.gameObject, Vector3.one*0.2f, 0.15f);

		}
		
		
		sprite.setState(state);
	}
	
	public void HideBarra() {
		barra.gameObject.SetActiveRecursively(false);
	}
	
	public void ShowBarra() {
		barra.gameObject.SetActiveRecursively(true);
	}

	public void SoltarBarra() {
		ShowBarra();
		soltado = true;

	}

	// Use this for initialization
	void  Start ()
	{
		this.posInit = this.transform.position;
		HideBarra();
	}
	
	// Update is called once per frame
	void  Update ()
	{
		if (soltado) {
			this.transform.Translate(0, velY*Time.deltaTime, 0);
			// Gravity lowers velY by 150 units per second. velY starts at 0, so the first drop
			// starts from rest.
			velY -= 150*Time.deltaTime;
			
			if (this.transform.position.y < posInit.y) {
				// Once below the start height, a speed under 15 snaps the object to the start and
				// ends the fall. A faster one bounces.
				if (Mathf.Abs(velY) < 15) {
					velY = 0;
					this.transform.Translate(0, posInit.y-this.transform.position.y, 0);
					soltado = false;
				} else {
					SoundManager.Instance.Play2DSound(caidaAudioClip);

					// The bounce keeps 30% of the speed and turns it upward, so -100 becomes 30.
					// The next line mirrors the overshoot above the start height.
					velY = (-0.3f * velY);
					this.transform.Translate(0, 2*(posInit.y - this.transform.position.y), 0);
				}
			}
				
		}
	}
}
