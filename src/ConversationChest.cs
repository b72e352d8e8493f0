/*
 * Fills a reward panel with two booster icons and their counts, taken from a player task's sheet.
 * The counts are written at once. Each icon is requested from the booster config manager in its
 * own coroutine and is assigned only after that request yields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SelbeRix;
using SelbeRix.Match3;

public class ConversationChest : MonoBehaviour {
    public RawImage m_MapPiece;
    public Image m_Booster1;
    public Text m_Booster1Count;
    public Image m_Booster2;
    public Text m_Booster2Count;
	
	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetContent(int booster1,int booster1Count,int booster2,int booster2Count)
    {
        m_Booster1Count.text = booster1Count.ToString();
        m_Booster2Count.text = booster2Count.ToString();
    }

    public void SetContent(PlayerTask task)
    {
        StartCoroutine(LoadBoosterProduct(task.m_TaskSheet.m_BoosterId1, m_Booster1));
        StartCoroutine(LoadBoosterProduct(task.m_TaskSheet.m_BoosterId2, m_Booster2));

        m_Booster1Count.text = task.m_TaskSheet.m_BoosterCount1.ToString();
        m_Booster2Count.text = task.m_TaskSheet.m_BoosterCount2.ToString();
    }
    /// <summary>
    /// Waits on the icon request before reading Tex, so the image keeps its old sprite until
    /// loading finishes.
    /// </summary>
    IEnumerator LoadBoosterProduct(int id, Image image)
    {
        var request = BoostersConfigManager.Instance.GetBoostersIcon((uint)id);
        yield return request;
        image.sprite = request.Tex;        
    }
}
