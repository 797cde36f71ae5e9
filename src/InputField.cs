/*
 * Editable text field that toggles a writing session on touch-up, or only via an optional edit
 * button when one is set. On iPhone and Android it opens the on-screen keyboard and mirrors its
 * text every frame until done; elsewhere it reads typed characters from Input.inputString.
 * currentText holds the real text while the display may show asterisks. Cancelling restores the
 * text from session start; confirming raises OnInputFieldEvent with the final text.
 */
using UnityEngine;

	
[RequireComponent (typeof(exSpriteFont))][RequireComponent (typeof(FixedSpriteFont))][AddComponentMenu ("Bravo/Text/InputField")]
public class InputField : UIControl {
	
	public delegate void OnInputFieldHandler(string _inputFieldText);		
	public event OnInputFieldHandler OnInputFieldEvent;
	
	public bool 						allowEmptyStrings = false;
	public bool 						isPassword = false;
	public TouchScreenKeyboardType 		keyboardType = TouchScreenKeyboardType.Default;
	
	private FixedSpriteFont 			textComponent = null;
	private TouchScreenKeyboard 		openedKeyboard = null;
	private bool 						opened = false;
	private string 						originalText = string.Empty;
	private string 						currentText = string.Empty;
	
	public SpriteButton					OptionalEditButton = null;			//By default InputField will open on touch up; when this button is set, only the button opens it.
	
	public void Awake ()
	{
		textComponent = GetComponent<FixedSpriteFont>();
	}
	
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps one handler attached across repeated
	/// enable and disable.
	/// </summary>
	void OnEnable(){
		if(OptionalEditButton!=null){
			OptionalEditButton.onTouch += HandleOptionalEditButtononTouch;
		}
		
		if (textComponent == null) 
		{
			textComponent = (FixedSpriteFont)GetComponent (typeof(FixedSpriteFont));
		}
		
		currentText = textComponent.text;
	}
	
	
	void OnDisable(){
		// Closing the keyboard and clearing opened lets a re-enabled field start idle.
		if (openedKeyboard != null) {
			openedKeyboard.active = false;
			openedKeyboard = null;
			opened = false;
		}
		if(OptionalEditButton!=null){
			OptionalEditButton.onTouch -= HandleOptionalEditButtononTouch;
		}
	}
	
	
	// Called when a touch is detected over the GUI element
	public override void OnTouchUp (
		DeviceInput _touchInfo/* Information about where is the touch*/,
		GameObject _sender/* The GameObject which receives this touch*/) 
	{
		// When an edit button is set, touches on the field itself do nothing.
		if(OptionalEditButton==null){
			
			base.OnTouchUp(_touchInfo, _sender);
			
			if (opened) {
				// A second touch while writing cancels, restoring the text from session start.
				StopWritting (true);
			}
			else {
				StartWritting();
			}
		}
	}
	
	void HandleOptionalEditButtononTouch (DeviceInput _input, GameObject _sender)
	{
		if (opened) {
			StopWritting (true);
		}
		else {
			StartWritting();
		}
		
	}
	
	void Update () {
		if (openedKeyboard != null && (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)) {
			if (opened && openedKeyboard.done){
				StopWritting(false);
			}
			else if(opened && !openedKeyboard.done){
				// Rewriting the whole keyboard text each frame also mirrors deletions.
				Write(openedKeyboard.text);
			}
		}
		else if (opened && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
			string inputString = Input.inputString;
	        for (int i = 0; i < inputString.Length; i++) {
				char c = inputString[i];
	            if (c == "\b"[0]) {
	                // Backspace on empty text is ignored.
	                if (GetCurrentText().Length > 0) {
	                    Write(GetCurrentText().Substring(0, GetCurrentText().Length - 1));
	                }
	            }
	            else if (c == "\n"[0] || c == "\r"[0]) {
						// Enter or return confirms the session.
						StopWritting(false);
	            }else{
					Append(c + "");
				}
	        }
		}
	}
	
	public void StartWritting()
	{	
		Debug.Log ("STARTT");
		openedKeyboard = TouchScreenKeyboard.Open(GetCurrentText(), keyboardType);
		// Kept so a cancel, or an empty confirm, can restore it.
		originalText = GetCurrentText();
		
		opened = true;
	}
	
	private void StopWritting(bool cancel)
	{
		opened = false;
		Debug.Log ("STOP");
		
		if(cancel){
			Write(originalText);
		}else{
			// An empty confirm reverts when empty strings are disallowed; the event then fires
			// with the restored text.
			if ( string.IsNullOrEmpty(GetCurrentText()) && !allowEmptyStrings ) {
				Write(originalText);
			}
			
			if (OnInputFieldEvent != null){
				OnInputFieldEvent(GetCurrentText());
			}
		}
		
		if(collider!=null){
			collider.bounds.Encapsulate(textComponent.renderer.bounds);
		}
	}
	
	public string GetCurrentText ()
	{
		return currentText;
	}
	
	public void Write(string _text)
	{
		currentText = _text;
		if ( isPassword ) 
		{
			string tmpPass = string.Empty;
			// One asterisk per character, e.g. "abc" shows as "***".
			for ( int i = 0; i < _text.Length; i++ ) 
			{
				tmpPass += "*";
			}
			textComponent.setText( tmpPass );
		}
		else 
		{
			textComponent.setText( _text );
		}
	}
	
	private void Append(string _textToAdd)
	{
		Write (GetCurrentText () + _textToAdd);
	}
}
