using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using UnityEngine.UI;

/// <summary>
/// All the text inside the game is loaded from XML files. This class handles all calls to load or
/// change the text.
/// </summary>
public class TextManager : MonoBehaviour
{
    /// <summary>
    /// Path is relative to a Resources folder; Load appends the scene or file name and no
    /// extension, e.g. "Texts/" + "Level1".
    /// </summary>
    public const string textDefPath = "Texts/";
    public const string languageKey = "Language";

    /// <summary>
    /// Set in Awake to the surviving instance; XMLText.GetText reads Language through it, so no
    /// text lookup may run before this is assigned.
    /// </summary>
    public static TextManager textManager;
    public XMLTextsContainer currentlevelTexts;

    private Languages _language;
    public Languages Language
    {
        get
        {
            return _language;
        }
        set
        {
            _language = value;
            // Stored as the enum name; Start compares it with ToString, so renaming an enum member
            // makes a saved choice fall back to English.
            PlayerPrefs.SetString(languageKey, value.ToString());
            // Every assignment, even of the same language, reloads every Text in the scene and
            // parses the XML again.
            ReloadTexts();
        }
    }

    /// <summary>
    /// There has to be only instance of TextManager class in whole game. This method also
    /// initialize static instance of this class to itself and setups event which is watching
    /// whenever new level scene is loaded so all texts from the new level can be immidiately loaded.
    /// </summary>
    private void Awake()
    {
        // Destroy self if self is not only instance of this class in the game.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            // FindObjectsOfType counts this instance too, so more than one means another
            // TextManager already exists.
            Destroy(gameObject);
        }
        else
        {
            textManager = this;
            // Setup event; the first scene's load event comes after Awake and before Start.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Loads the saved language.
    /// </summary>
    private void Start()
    {
        // Language setup.
        if (PlayerPrefs.HasKey(languageKey))
        {
            // Any stored value other than the two enum names falls back to English.
            string languageString = PlayerPrefs.GetString(languageKey);
            if (languageString == Languages.English.ToString())
            {
                Language = Languages.English;
            }
            else if (languageString == Languages.Česky.ToString())
            {
                Language = Languages.Česky;
            }
            else
            {
                Language = Languages.English;
            }
        }
        else
        {
            Language = Languages.English;
        }
    }

    /// <summary>
    /// Returns text of a specified ID from specified file.
    /// If there's no file name specified, it returns text from a current level scene.
    /// </summary>
    /// <param name="id">Text id</param>
    /// <param name="fileName">File name with texts without any extension.</param>
    /// <returns>Text as a string.</returns>
    private string GetText(int id, string fileName = "– CurrentLevelName –")
    {
        // The default is a sentinel compared by value, so a real file with that exact name would
        // be read as the active scene.
        if (fileName == "– CurrentLevelName –")
        {
            fileName = SceneManager.GetActiveScene().name;
        }

        // Parses the whole file on every call; for several lookups use the overload that takes a
        // loaded container.
        XMLTextsContainer levelTexts = XMLTextsContainer.Load(fileName);
        // Find returns null when no entry has this id, so every id asked for must exist in the
        // file or this throws.
        return levelTexts.strings.Find(text => text.id == id).GetText();
        
    }

    /// <summary>
    /// Faster version of GetText method, use it when you need to get loaded XMLTextsContainer
    /// to get more than one text out of it, so it doesn't have to reload every time you need
    /// load text.
    /// </summary>
    /// <param name="id">Text id</param>
    /// <param name="levelTexts">XMLTextsContainer container with loaded texts.</param>
    /// <returns>Text as a string.</returns>
    string GetText(int id, XMLTextsContainer levelTexts)
    {
        return levelTexts.strings.Find(text => text.id == id).GetText();
    }

    /// <summary>
    /// Event called when new scene is loaded. Only the level scene trigger this event.
    /// </summary>
    /// <param name="scene">Instance of a scene.</param>
    /// <param name="loadSceneMode">Scene mode.</param>
    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Only the registered instance reacts, so a second subscriber does not repeat the reload.
        if (this != textManager)
        {
            return;
        }

        // This cached container is the one LoadNextText reads, and it is only filled here.
        currentlevelTexts = XMLTextsContainer.Load(SceneManager.GetActiveScene().name);
        ReloadTexts();
    }

    // Something like setter for language.
    public void ChangeLanguage(Languages newLanguage)
    {
        Language = newLanguage;
    }

    // Switch to the oppositle language.
    public void EnCzSwitch()
    {
        if (Language == Languages.English)
        {
            Language = Languages.Česky;
        } else if (Language == Languages.Česky)
        {
            Language = Languages.English;
        }
    }

    /// <summary>
    /// Reload all texts in a current scene to current language. UnityEngine.UI. Text component
    /// called name of gameobject must have specified id in its name. Id is indicated by an integer
    /// usually at the start of the gameobject's name.
    /// </summary>
    private void ReloadTexts()
    {
        Text[] texts = FindObjectsOfType<Text>();
        // Without any Text the XML is not loaded; a scene that has Text components needs a
        // matching file under Texts/.
        if (texts.Length == 0)
        {
            return;
        }

        XMLTextsContainer xml = XMLTextsContainer.Load(SceneManager.GetActiveScene().name);
        foreach (Text text in texts)
        {
            // The first run of digits is the id: "3: Text" gives 3, and "Label2 12" gives 2.
            string id = Regex.Match(text.name, @"\d+").Value; // Find a number in a GameOject's name.
            if (id == string.Empty)
            {
                Debug.LogWarningFormat("Text <color=blue>{0}</color> in scene <color=green>{1}</color> should have an ID number in its gameobject's name.\n",
                    text.text, 
                    SceneManager.GetActiveScene().name);

                continue;
            }
            
            text.text = GetText(int.Parse(id), xml);
        }
    }

    /// <summary>
    /// Loads next text from next id starting from id of this text.
    /// </summary>
    /// <param name="text">UI text to which next text will be loaded.</param>
    public void LoadNextText(Text text)
    {
        if (text == null)
        {
            Debug.LogWarning("UI text field is null");
            return;
        }

        string id = Regex.Match(text.name, @"\d+").Value; // Find a number in a GameOject's name.
        if (id == string.Empty)
        {
            Debug.LogWarningFormat("Text <color=blue>{0}</color> in scene <color=green>{1}</color> should have an ID number in its gameobject's name.\n",
                text.text,
                SceneManager.GetActiveScene().name);
            return;
        }

        int currentId = int.Parse(id);
        // Assumes ids run from 0 to Count-1 with no gaps: with 5 entries, id 3 advances to 4 and
        // id 4 is the last.
        if (currentId + 1 > (currentlevelTexts.strings.Count - 1))
        {
            Debug.LogWarning("There is no more text to load");
            return;
        }

        // The new id is written into the name so the next call and ReloadTexts find it; the suffix
        // holds no digits.
        text.name = (currentId + 1) + ": Text";
        text.text = GetText(currentId + 1, currentlevelTexts);
    }
}

/// <summary>
/// XML object that specifies one text.
/// </summary>
public class XMLText
{
    /// <summary>
    /// Text ID.
    /// </summary>
    [XmlAttribute("id")]
    public int id { get; set; }

    /// <summary>
    /// English text.
    /// </summary>
    [XmlElement("en")]
    public string enText { get; set; }

    /// <summary>
    /// Czech text.
    /// </summary>
    [XmlElement("cs")]
    public string csText { get; set; }

    public override string ToString() // For debug
    {
        return string.Format("<color=blue>{0}</color>: {1}", id, GetText());
    }

    /// <summary>
    /// Return text in a current language in this game.
    /// </summary>
    /// <returns>Text.</returns>
    public string GetText()
    {
        // Any language other than Česky reads the English text.
        switch (TextManager.textManager.Language)
        {
            case Languages.Česky:
                return csText;
            default:
                return enText;
        }
    }
}

/// <summary>
/// XML object that holds texts from one file(usually one level).
/// </summary>
[XmlRoot("StringCollection")]
public class XMLTextsContainer
{
    /// <summary>
    /// Expected layout: StringCollection &gt; Strings &gt; String with an id attribute and en and
    /// cs child elements.
    /// </summary>
    [XmlArray("Strings")]
    [XmlArrayItem("String")]
    public List<XMLText> strings = new List<XMLText>();

    /// <summary>
    /// Load XMLTextContainer. Usually one file(level) per one container.
    /// </summary>
    /// <param name="path">File name excluding .xml extension.</param>
    /// <returns>XMLTextsContainer with all loaded texts.</returns>
    public static XMLTextsContainer Load(string path)
    {
        path = TextManager.textDefPath + path;
        // Resources.Load returns null for a missing file, so reading _xml.text then throws.
        TextAsset _xml = Resources.Load<TextAsset>(path);

        XmlSerializer serializer = new XmlSerializer(typeof(XMLTextsContainer));

        StringReader reader = new StringReader(_xml.text);
        XMLTextsContainer texts = serializer.Deserialize(reader) as XMLTextsContainer;
        reader.Close();
        return texts;
    }
}
