/*
 * Keeps per-platform development build counters in a ScriptableObject asset, tied to the current
 * bundle version. Each OnNew...Build call first resets both counters when the bundle version
 * differs from the stored one, then increments only its own platform's counter.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BuildVersionControlInfo", menuName = "Settings/BuildVersionInfo", order = 3)]
[System.Serializable]
public class BuildVersionControl : ScriptableObject
{
    [SerializeField] private int iOSDevelopmentVersion;
    [SerializeField] private int androidDevelopmentVersion;
    [SerializeField] private string currentBundleVersion = string.Empty;

    public int DevelopmentVersion
    {
        get { return androidDevelopmentVersion; }
    }

    public string BundleVersion
    {
        get { return currentBundleVersion; }
    }

    public void OnNewIOSBuild(string bundleVersion)
    {
        resetDevelopmentCodeOnNewVersion(bundleVersion);
        iOSDevelopmentVersion++;
    }

    public void OnNewAndroidBuild(string bundleVersion)
    {
        resetDevelopmentCodeOnNewVersion(bundleVersion);
        androidDevelopmentVersion++;
    }

    void resetDevelopmentCodeOnNewVersion(string bundleVersion)
    {
        // An empty stored version also resets. Example: stored "1.2" with OnNewAndroidBuild("1.3")
        // sets both counters to 0 and stores "1.3", then the Android counter becomes 1.
        if (string.IsNullOrEmpty(currentBundleVersion) || (currentBundleVersion != bundleVersion))
        {
            currentBundleVersion = bundleVersion;
            androidDevelopmentVersion = 0;
            iOSDevelopmentVersion = 0;
        }
    }
}
