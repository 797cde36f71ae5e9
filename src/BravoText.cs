using UnityEngine;

/// <summary>
/// Adds auto font size or resizing functions to Localizable and Fixed (NGUI UILabel or ex2dFont) text components.
/// Resizes texts to specified dimensions.
/// </summary>
public abstract class BravoText : MonoBehaviour 
{

	public bool localizable; // is translated in your language
	public bool fixedText; // fixed text and center pivot

	public bool multiline; 
	public bool keepAspectRatio = true;
	public Vector2 maxScale = Vector2.one;
	
	public Vector2 dimensions;

	/// <summary>
	/// When localizable, this holds the localization key; the visible text is the translation.
	/// </summary>
	private string originalText; // text defined in each prefab component
	private string[] tags;
	private string[] values;

	[HideInInspector] public string noManipulableText;
	
	protected abstract void SetTextWithoutUpdateScale(string _newText);
	public abstract string GetText();
	
	protected abstract Vector2 GetSize(); //Actual size in screen
	protected abstract Vector2 GetOffset();
	
	public abstract void SetMultiLine(bool _isMultiline);

	protected abstract void SetScale(float _xscale, float _yscale);
	public abstract Vector2 GetScale();
	protected abstract void ResetScale();
	
	void Awake()
	{
		// English is loaded when no language is, so the key can be translated here. originalText is
		// read before translating, so it keeps the key and not the translation.
		if(!LocalizationManager.getInstance().hasLanguageLoaded())
			LocalizationManager.getInstance().LoadLanguage(SystemLanguage.English);
		originalText = GetText();
		if(localizable)TranslateText();
		SetMultiLine(multiline);		
	}	
	
	/// <summary>
	/// Subscribes under the same condition OnDisable uses, so the handler is removed exactly as it
	/// was added.
	/// </summary>
	void OnEnable() //listening for language changed
	{
		if (localizable)
			LocalizationManager.getInstance().onLanguageChanged += OnLanguageChanged;
	}

	void OnDisable() //stop listening for language changed
	{
		if (localizable)
			LocalizationManager.getInstance().onLanguageChanged -= OnLanguageChanged;
	}
	
	public void AppendText(string _textToAppend)
	{
		SetText(GetText()+_textToAppend);
	}
	
	public void OnLanguageChanged() //change text to new language
	{ 
		// tags is null unless the key was set with placeholder tags and values.
		if (tags == null)
		{
			TranslateText(); 
		}
		else
		{
			TranslateText(tags, values); 
		}
	}
	
	void TranslateText() //search term in language string for actual language selected
	{
		if(LocalizationManager.getInstance().hasLanguageLoaded())
		{
			SetText( LocalizationManager.getInstance().GetText(originalText));
		}
		else
		{
			Logger.LogWarning("LocalizableFixedText.hasLanguageLoaded(): text '" + originalText + "' couldn't be find. Localization manager has no Language loaded");
		}
	}
	
	void TranslateText(string[] _tags, string[] _values) //search term in language string for actual language selected
	{
		if(LocalizationManager.getInstance().hasLanguageLoaded())
		{
			SetText( LocalizationManager.getInstance().GetText(originalText, _tags, _values));

		}
		else
		{
			Logger.LogWarning("LocalizableFixedText.hasLanguageLoaded(): text '" + originalText + "' couldn't be find. Localization manager has no Language loaded");
		}
	}	
	
	public void SetKey(string _newKey)
	{
		originalText = _newKey;
		TranslateText();
	}
	
	public void SetKey(string _newKey, string[] _tags, string[] _values) //use to change key
	{
		originalText = _newKey;
		tags = _tags;
		values = _values;
		TranslateText(_tags, _values);
	}
		
	public string GetKey()
	{
		return originalText;
	}
	
	public void ToggleFixedText(bool _isFixed)
	{		
		fixedText=_isFixed;
		// A zero dimension means unset; it is taken from the current rendered size.
		if(dimensions.x==0 || dimensions.y==0)
		{
			Vector2 size = GetSize();
			dimensions = size;
		}
	}

	/// <summary>
	/// Gets the text component local center based on pivot position.
	/// </summary>
	/// <returns>
	/// The local center.
	/// </returns>
	public Vector3 GetLocalCenter()
	{
		Vector2 offset = GetOffset();
		
		float xoffset = 0;
		float yoffset = 0;
		
		float xSign = Mathf.Sign(offset.x);
		float ySign = Mathf.Sign(offset.y);
		
		// Example: offset.x 10 with dimensions.x 100 gives xoffset -50; offset.x -60 gives 60. The
		// x result is negated, y is not.
		if(Mathf.Abs(offset.x) < dimensions.x/2 && offset.x != 0)
			xoffset = ((dimensions.x/2) * xSign) * -1;
		else 
			xoffset = offset.x*-1;
		
		if(Mathf.Abs(offset.y) < dimensions.y/2 && offset.y != 0)
			yoffset = ((dimensions.y/2) * ySign);
		else
			yoffset = offset.y;
			
		
		return Vector3.zero  + Vector3.right*xoffset + Vector3.up*yoffset;
	}

	/// <summary>
	/// Measures the width of the given text without changing the current text.
	/// </summary>
	private float GetWordLength(string _word)
	{
		float returnValue = 0;
		
		// The local variable shadows the key field. The displayed text is restored after
		// measuring, without rescaling.
		string originalText = GetText();
		SetTextWithoutUpdateScale(_word);
		returnValue = GetSize().x;
		SetTextWithoutUpdateScale(originalText);
		
		return returnValue;
	}

	/// <summary>
	/// Resizes the text to fit within the specified dimensions keeping the pivot point in the center.
	/// </summary>
	public void UpdateScale()
	{
		// Fitting is skipped while either dimension is zero.
		if(dimensions.x != 0 && dimensions.y != 0)
		{
			if(fixedText && !multiline)
			{
				// Scale is reset first so the measured size is unscaled.
				ResetScale();
				Vector2 size = GetSize();
				float newScaleX = 1;
				float newScaleY = 1;
			
				if(size.x > dimensions.x)
				{
						// Example: width 200 in a box 100 wide gives 0.5. Only overflow shrinks
						// text; after that maxScale clamps both axes.
						newScaleX = dimensions.x/size.x;
				}
				
				if(size.y > dimensions.y)
				{
						newScaleY = (dimensions.y/size.y);
				}
				
				if(keepAspectRatio && newScaleX!=newScaleY)
				{
					newScaleY = newScaleX = System.Math.Min(newScaleX,newScaleY);
				}
				
				newScaleX = Mathf.Clamp(newScaleX, 0, maxScale.x);
				newScaleY = Mathf.Clamp(newScaleY, 0, maxScale.y);
				                
				SetScale(newScaleX,newScaleY);
			}
			else if(fixedText && multiline)
			{
				//Spaced words
				string[] words = GetText().Replace("\n"," ").Split(' ');
				string returnValue = string.Empty;
				string lastString = string.Empty;
				// Existing newlines were flattened to spaces so all text is rewrapped; repeated
				// spaces give empty words.
				foreach(string word in words)
				{
					// The line is measured with the candidate word added. A single word wider than
					// the box still gets its own line.
					float wordComplexSize = GetWordLength(lastString+" "+word);
					if(wordComplexSize > dimensions.x && !string.IsNullOrEmpty(lastString)) 
					{
						returnValue += lastString+"\n";
						lastString = word;
					}
					else
					{
						if(string.IsNullOrEmpty(lastString))
						{
							lastString = word;
						} 
						else 
						{
							lastString = lastString +" "+word;
						}
						
					}
				}
				
				if(!string.IsNullOrEmpty(lastString))
				{
					returnValue += lastString;
				}
				
				SetTextWithoutUpdateScale(returnValue);
				// Height is taken from the wrapped result, so only the width constrains the wrap.
				dimensions = new Vector2(dimensions.x, GetSize().y);
			}
		}
	}
	
	public void SetText(string _newText)
	{
		SetTextWithoutUpdateScale(_newText);
		UpdateScale();
	}	
}
