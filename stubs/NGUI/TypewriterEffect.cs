// Stands in for the typewriter effect on a UI Text: StartType reveals the text a few characters a frame
// (charsPerSecond) and fires myEvent when all is shown; clearing isActive stops it.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;
    public bool isActive;
    public UnityEvent myEvent = new UnityEvent();
    Text mText;
    string mFullText = "";
    float mElapsed;

    public bool IsWritting() => isActive;

    public void StartType()
    {
        mText = GetComponent<Text>();
        mFullText = mText.text ?? "";
        mText.text = "";
        mText.enabled = true;
        mElapsed = 0;
        isActive = true;
    }

    void Update()
    {
        if (!isActive || mText == null) return;
        mElapsed += Time.deltaTime;
        int shown = Mathf.Min(mFullText.Length, (int)(mElapsed * charsPerSecond));
        mText.text = mFullText.Substring(0, shown);
        if (shown < mFullText.Length) return;
        isActive = false;
        myEvent.Invoke();
    }
}
