using UnityEngine;

/// <summary>
/// Localizable fixed text.
/// 
/// Works together with a FixedText class.
/// </summary>
[RequireComponent(typeof(FixedSpriteFont))]
[RequireComponent(typeof(exSpriteFont))]
public class LocalizableFixedText : MonoBehaviour
{
    //=============================
    // Attribute Declarations
    //=============================

    /// <summary>
    /// Key text to be translated
    /// </summary>
    public string keyText;

    /// <summary>
    /// Cached text.
    /// </summary>
    private FixedText cachedText;

    /// <summary>
    /// For tutorial
    /// </summary>
    public bool deactivateOnNotFound = true;

    //=============================
    // Method Declarations
    //=============================
    void Awake()
    {
        // FixedTextMesh is tried first and wins over FixedSpriteFont when both are present.
        cachedText = GetComponent<FixedTextMesh>();
        if( cachedText == null )
        {
            cachedText = GetComponent<FixedSpriteFont>();
            if( cachedText == null )
            {
                // cachedText stays null, so updateText will throw once a language is loaded.
                Logger.LogError("LocalizableFixedText.Awake(): FixedText couldn't be find on '"+gameObject.name+"'.");
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Start runs after every Awake, so cachedText has already been looked up.
        updateText();
    }

    /// <summary>
    /// Sets the key for translation
    /// </summary>
    /// <param name="_key">New key for translation</param>
    public void setKey(string _key)
    {
        keyText = _key;
        updateText();
    }

    /// <summary>
    /// Updates the text.
    /// </summary>
    public void updateText()
    {
        // With no language loaded, the old text remains until the next language change refreshes
        // it.
        if( LocalizationManager.getInstance().hasLanguageLoaded() )
        {
            cachedText.text = LocalizationManager.getInstance().GetText(keyText);
            cachedText.updateScale();
        }
        else
        {
            Logger.LogWarning("LocalizableFixedText.updateText(): text '"+keyText+"' couldn't be find. Localization manager has no Language loaded");
        }
    }

    void OnEnable()
    {
        // OnEnable does not refresh the text. A language change made while disabled shows only
        // after the next change or setKey.
        LocalizationManager.getInstance().onLanguageChanged += new LocalizationManager.LanguageChangedHandler(onLanguageChanged);
    }

    void OnDisable()
    {
        // A new delegate instance still unsubscribes, because delegates compare equal by target
        // and method.
        LocalizationManager.getInstance().onLanguageChanged -= new LocalizationManager.LanguageChangedHandler(onLanguageChanged);
    }

    public void onLanguageChanged()
    {
        updateText();
    }
}
