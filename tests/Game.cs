using UnityEngine;

// Opens the example's scene at a level, as the game starts it, and plays it.
static class Game
{
    public static GameManager Open(int level, bool lost = false, System.Action prefs = null)
    {
        // Clearing first means level 0 leaves LevelNo unset.
        PlayerPrefs.DeleteAll();
        if (level > 0) PlayerPrefs.SetInt("LevelNo", level);
        prefs?.Invoke();
        GameManager.LostLevel = lost;
        AndroidJavaObject.calls.Clear();
        Engine.Open(Scene.Build);
        // One frame lets the scripts set up the level before the caller reads it.
        Engine.Frame();
        return Object.FindObjectOfType<GameManager>();
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    // What a button, or the Android activity's message, does.
    public static void Click(string name, string method, object value = null)
    {
        GameObject.Find(name).SendMessage(method, value);
        Engine.Frame();
    }

    public static string Text(string name) => GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;

    /// <summary>
    /// Model's child 1 is the character, because child 0 is the crown.
    /// </summary>
    public static Animator Animator(GameObject racer) => racer.transform.GetChild(0).GetChild(1).GetComponent<Animator>();
}
