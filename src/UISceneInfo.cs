/*
 * Registers itself as the shared current instance and sets up its canvas on Awake, and clears
 * current on destroy only if it still points here; StartGame does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISceneInfo : HView
{
    public static bool DEBUG_MODE = false;

    public static UISceneInfo current;
    private DataManager.AppData m_appData = null;

    void Awake()
    {
        m_appData = DataManager.shared().appData;
        current = this;
        InitCanvas();
    }
    
    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
        if (current == this)
            current = null;
    }


    void Update()
    {
    }

    public void StartGame(int a_heroNum)
    {
    }
}
