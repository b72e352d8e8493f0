/*
 * Holds a reference to an app-info text label; Start and Update do nothing.
 */
using UnityEngine;
using SelbeRix;
using UnityEngine.UI;

public class AppInfoView : MonoBehaviour
{
    public Text m_AppInfo;
    // Use this for initialization
    void Start()
    {
        
    }
    void Update()
    {
        
    }

}
