// Stand-in for the plug-in's ModuleManager: records which game module was entered and whether ads may show.
using UnityEngine;

public class ModuleManager
{
    static ModuleManager instance;

    public static ModuleManager Instance => instance ?? (instance = new ModuleManager());

    public string lastModule;
    public bool lastShowAds;

    public void EnterModule(string name, bool showAds)
    {
        lastModule = name;
        lastShowAds = showAds;
        Debug.Log("module " + name + " ads=" + (showAds ? "true" : "false"));
    }
}
